using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats {
	/// <summary>
	/// Implements the triangular distribution.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The triangular distribution is commonly used as a rough approximation to an unknown distribution.
	/// The distribution is defined by a lower limit a, an upper limit b, and midpoint
	/// c: a &lt;= x &lt;= b, a &lt;= c &lt;= b.  Constructors which specifiy only the lower and
	/// upper limited will default the mode to (lower + upper)/2.
	/// The triangular distribution is also called the Simpson distribution.
	/// </para>
	/// Serialzation
	/// <para>The <see cref="System.IFormattable.ToString(string,IFormatProvider)"/>, <see cref="System.ICloneable.Clone"/> 
	/// and serialization methods are all defined and documented on the generic <see cref="ProbabilityDistribution"/> 
	/// class from which this class derives. Please look at <see cref="ProbabilityDistribution"/> for documentation 
	/// of those methods and more examples.
	/// </para></remarks>
	[Serializable]
	public class TriangularDistribution : ProbabilityDistribution, IRandomVariableMoments {
		#region Construction

		/// <summary>
		/// Constructs an instance of TriangularDistribution providing a lower and upper limit.
		/// </summary>
        /// <param name="lowerLimit">The lower limit <c>a</c>.</param>
        /// <param name="upperLimit">The upper limit <c>b</c>.</param>
        public TriangularDistribution( double lowerLimit, double upperLimit) {
			// Only two limits are given, so the mode is set to their midpoint.
			SetParameters( lowerLimit, upperLimit );
		}
    
		/// <summary>
		/// Constructs an instance of TriangularDistribution with default parameters.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The default parameters are <c>Lower limit = 0.0</c>, <c>UpperLimit = 1.0</c>,
		/// <c>Mode = 0.5</c>.
		/// </para>
		/// </remarks>
		public TriangularDistribution() : this( 0.0, 1.0 ) {}
    
		/// <summary>
		/// Constructs an instance of TriangularDistribution providing a lower limit, upper
		/// limit and mode.
		/// </summary>
		/// <param name="lowerLimit">The lower limit.</param>
		/// <param name="upperLimit">The upper limit.</param>
		/// <param name="mode">The mode.</param>
		/// <exception cref="InvalidArgumentException">
		/// If the lower and upper limits are equal, or if the mode lies outside the lower and
		/// upper limits.
		/// </exception>
		public TriangularDistribution( double lowerLimit, double upperLimit, double mode ) {
			SetParameters( lowerLimit, upperLimit, mode );
		}
    
		#endregion
    
		#region Serialization
    
		/// <summary>
		/// Deserialization constructor for TriangularDistribution.
		/// </summary>
		/// 
		/// <param name="si">The SerializationInfo to populate with data.</param>
		/// <param name="ctx">The destination for this serialization.</param>
		public TriangularDistribution( SerializationInfo si, StreamingContext ctx ) {
			double a = si.GetDouble( aName_ );
			double b = si.GetDouble( bName_ );
			double c = si.GetDouble( cName_ );

			// Deserialized values are checked again and the derived fields are rebuilt, so they
			// never go stale.
			SetParameters( a, b, c );
		}
    
		#endregion
    
		#region TrainglularDistribution Properties

		/// <summary>
		/// Gets the mean of the triangular distribution.
		/// </summary>
		public double Mean {
			get {return mean_;}
		}

		/// <summary>
		///  Gets the variance of the triangular distribution.
		/// </summary>
		public double Variance {
			get {return variance_;}
		}

		/// <summary>
		/// Gets the kurtosis of the triangular distribution.
		/// </summary>
		public double Kurtosis {
			get { return kurtosis_; }
		}

		/// <summary>
		///  Gets the skewness of the triangular distribution.
		/// </summary>
		public double Skewness {
			get {return skewness_;}
		}

		/// <summary>
		///  Gets the lower limit.
		/// </summary>
		public double LowerLimit {
			get {return a_;}
		}

		/// <summary>
		///  Gets the upper limit.
		/// </summary>
		public double UpperLimit {
			get {return b_;}
		}

		/// <summary>
		///  Gets the mode.
		/// </summary>
		public double Mode {
			get {return c_;}
		}

		#endregion

		#region TriangularDistribution Methods

		/// <summary>
		/// Computes the cumulative distrubution function for the triangular distribution.
		/// </summary>
		/// <param name="x">The point at which to evaluate the distribution.</param>
		/// <returns>The value of the distribution function at <paramref name="x" />.</returns>
		/// <remarks>
		/// <para>
		/// The distribution function is the integral of the probability distribution function.
		/// </para>
		/// </remarks>
		public override double CDF( double x ) {
			if ( x <= a_ ) {
				return 0.0;
			}
			else if ( x >= b_ ) {
				return 1.0;
			}

			double y;
			if ( x <= c_ ) {
				y = x - a_;
				// d_left_ = (b-a)(c-a), so the CDF reaches (c-a)/(b-a) at the mode.
				return y*y/d_left_;
			}
			else {
				y = b_ - x;
				return 1.0 - y*y/d_right_;
			}
		}

		/// <summary>
		/// Computes the inverse of the cumulative distributin function.
		/// </summary>
		/// <param name="p">The value at which to evaluate the inverse.</param>
		/// <returns>The value of the inverse distribution function at <paramref name="p" />.</returns>
		public override double InverseCDF( double p ) {
			if ( p < 0.0 || p > 1.0 ) {
				return double.NaN;
			}
			else if ( p <= CDF( c_ ) ) {
				// Example: a = 0, b = 1, c = 0.5, p = 0.125 gives sqrt(0.5*0.125) = 0.25.
				return Math.Sqrt( d_left_*p ) + a_;
			}
			else {
				return b_ - Math.Sqrt( d_right_*(1.0 - p) );
			}
		}

		/// <summary>
		/// Computes the probability density function for the triangular distribution.
		/// </summary>
		/// <param name="x">The point at which to evaluate the distribution.</param>
		/// <returns>The value of the probability distribution function at <paramref name="x" />.</returns>
		public override double PDF( double x ) {
			if ( x < a_ || x > b_ ) {
				return 0.0;
			}
			else if ( x == c_ ) {
				// The peak height 2/(b-a) is returned directly. This avoids dividing by a zero
				// d_left_ or d_right_ when the mode sits on a limit.
				return 2.0/intervalLength_;
			}
			else if ( x < c_ ) {
				return 2.0*(x - a_)/d_left_;
			}
			else {
				return 2.0*(b_ - x)/d_right_;
			}
		}

		/// <summary>
		/// Returns the serialized data for the TriangluarDistribution instance.
		/// </summary>
		/// <param name="si">The SerializationInfo to populate with data.</param>
		/// <param name="ctx">The destination for this serialization.</param>
		/// <remarks>
		/// <para>This function supports .NET's binary serialziation.  It is not intended to be called directly.
		/// The serialization is done in such a way that the entire state of the object is restored upon deserialization.</para>
		/// </remarks>
		public override void GetObjectData( SerializationInfo si, StreamingContext ctx ) {
			si.AddValue( aName_, a_ );
			si.AddValue( bName_, b_ );
			si.AddValue( cName_, c_ );
		}

		/// <summary>
		/// Creates a deep copy of TriangularDistribution.
		/// </summary>
		/// <returns>A new TriangularDistribution that is a deep copy of this one.</returns>
		public override object Clone() {
			return new TriangularDistribution( a_, b_, c_ );
		}
     
		/// <summary>
		/// Returns a printable string that describes this trainglular distribution.
		/// </summary>
		/// <returns>String describing this instance.</returns>
		public override string ToString() {
			string printString = String.Format(
				"Triangular distribution, a = {0}, b = {1}, c = {2}", a_, b_, c_ );

			return printString;
		}

		/// <summary>
		/// Reset the parameters A (lower), B(upper), and C(middle) of the triangular distribution.
		/// </summary>
		/// <param name="lowerLimit">The left most point of the pdf.</param>
		/// <param name="upperLimit">The right most point of the pdf.</param>
		/// <param name="mode">The apex of the triangle.</param>
		/// <exception cref="InvalidArgumentException">
		/// If the lower and upper limits are equal, or if the mode lies outside the lower and
		/// upper limits.
		/// </exception>
		public void SetParameters( double lowerLimit, double upperLimit, double mode ) {
			
			// Sets a_ and b_ first, because the mode check and the derived values below read them.
			SetUpperLowerLimits( lowerLimit, upperLimit );

			if ( mode < a_ || mode > b_ ) {
				string msg = string.Format(
					"The mode, {0}, is outside the lower and upper limits {1} and {2}",
					mode, a_, b_ );
				throw new InvalidArgumentException( msg );
			}

			c_ = mode;

			// Interval widths and both side denominators are kept, so PDF and CDF need no
			// recomputation.
			intervalLength_ = b_ - a_;
			intervalLengthSqr_ = intervalLength_*intervalLength_;

			d_left_ = intervalLength_*(c_ - a_);
			d_right_ = intervalLength_*(b_ - c_);

			// The moments depend on the final a, b and c, so they are computed last.
			ComputeMoments();
		}
		#endregion

		#region Not In Object Documentation

		/// <summary>
		/// Computes all moments.
		/// </summary>
		private void ComputeMoments() {
			mean_ = (a_ + b_ + c_)/3.0;

			double tmp1 = a_*a_ + b_*b_ + c_*c_;
			double tmp2 = a_*b_ + c_*(a_ + b_);
			// Example: a = 0, b = 1, c = 0.5 gives (1.25 - 0.5)/18, about 0.0417.
			variance_ = (tmp1 - tmp2)/18.0;

			tmp1 = Math.Sqrt( 2.0 )*(a_ + b_ - 2.0*c_)*(2.0*a_ - b_ - c_)*
				(a_ - 2.0*b_ + c_);
			tmp2 = 18.0*variance_;
			// tmp2 is 18*variance, so tmp3 is 5*(18*variance)^1.5, the skewness denominator.
			double tmp3 = 5.0*Math.Sqrt( tmp2*tmp2*tmp2 );

			skewness_ = tmp1/tmp3;
		}

		/// <summary>
		/// Set two limits, a bigger and a smaller, ignoring what parameter was entered as the lower and upper limits.
		/// <para>If the limits are the same, an exception is thrown.</para>
		/// </summary>
		/// <param name="limit1">One limit to set.</param>
		/// <param name="limit2">Other limit to set.</param>
		private void SetUpperLowerLimits( double limit1, double limit2 ) {
			// The limits may come in either order. Equal limits are rejected, because the interval
			// width would be zero and every density term would divide by it.
			if ( limit1 < limit2 ) {
				a_ = limit1;
				b_ = limit2;
			}
			else if ( limit2 < limit1 ) {
				a_ = limit2;
				b_ = limit1;
			}
			else {
				throw new InvalidArgumentException(
					"Lower and upper limits for triangular distrubtion cannot be the same.");
			}
		}

		/// <summary>
		///  Sets the lower and upper limit of the distribution.
		///  The mode is placed midway between the limits.
		/// </summary>
		private void SetParameters( double limit1, double limit2 ) { 
			double median = (limit1 + limit2)/2.0;
			SetParameters( limit1, limit2, median );
		}

		#endregion Done with members to be documented.

		#region Object Data

		private const string aName_ = "Lower";
		private const string bName_ = "Upper";
		private const string cName_ = "Mode";

		private double a_;
		private double b_;
		private double c_;
		private double intervalLength_;
		private double intervalLengthSqr_;
		private double d_left_;
		private double d_right_;
		private double mean_;
		private double variance_;
		private double skewness_;
		/// <summary>
		/// The excess kurtosis is the same for every triangle, so it is never recomputed.
		/// </summary>
		private double kurtosis_ = -0.6;

		#endregion
	}
}
