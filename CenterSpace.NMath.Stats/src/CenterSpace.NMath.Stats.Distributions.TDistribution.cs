using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats {
	/// <summary>
	/// Represents a one-parameter family of continuous distributions.
	/// </summary>
	/// <remarks><para>The t-distribution, also called Student's t-distribution, is identified by 
	/// its degrees of freedom.  The t-distibution is related to the normal distribution, but has heavier 
	/// "tails."  Its variance is always larger than 1.  As the degrees of freedom increases, the 
	/// t-distribution converges to the normal distribution with mean = 0 and variance = 1.  The
	/// t-distribution is often used in hypothesis testing.</para><para>
	/// <b>Examples</b><example><para> The example below (<a href="../NMath_Examples/html/351dd1dc-4bf3-02db-41aa-deb1811f3c94.htm">TDistributionEx.cs</a>)
	/// illustrates how to construct an instance of TDistribution and how to access probability and
	/// quantiles.</para> <code lang="CS" title="Easy TDistribution Use.">
    /// <![CDATA[
    /// // Create a Normal and T Distribution.  T-Distribution will be with 
	/// // 25 degrees of freedom, which will be highly similar to the standard
	/// // Normal Distribution.
	/// TDistribution t = new TDistribution( 25 );
	/// NormalDistribution normal = new NormalDistribution(0,1);
	///
	/// // We will use much wider color bands for the T than we will for the Normal because of the fatter tail. 
	/// double[] tColorBands = new double[] { 2.06, 4, 8};
	/// double[] normalColorBands = new double[] { .25, .5, .75};
    /// ]]>
    /// </code></example></para>
    /// <para>
    /// <b>Serialzation</b>
    /// The <see cref="System.IFormattable.ToString(string,IFormatProvider)"/>, <see cref="System.ICloneable.Clone"/> and serialization 
    /// methods are all defined and documented on the generic <see cref="ProbabilityDistribution"/> class from which 
    /// this class derives. Please look at <see cref="ProbabilityDistribution"/> for documentation of those 
    /// methods and more examples.
    /// </para></remarks>
	[Serializable]
	public class TDistribution : ProbabilityDistribution, IRandomVariableMoments {
		#region Computation/Comparison Methods

		/// <summary>
		/// Computes the probability density function for the t-distribution.
		/// </summary>
		/// <param name="t">The point at which to evaluate the distribution.</param>
		/// <returns>The value of the probability distribution function at <paramref name="t" />.</returns>
		public override double PDF( double t ) {
			double temp1 = (double)degreesOfFreedom_;
			// The density written in closed form with the Beta function. Example: df = 1, t = 0
			// gives 1/Beta(0.5, 0.5) = 1/pi.
			double temp2 = Math.Pow(temp1/(temp1 + t*t),(1.0 + temp1)/2.0);
			double temp3 = Math.Sqrt(temp1)*StatsFunctions.Beta(0.5*temp1, 0.5);
			
			return (temp2/temp3);
		}

		/// <summary>
		/// Computes the cumulative distrubution function for the t-distribution.
		/// </summary>
		/// <param name="z">The point at which to evaluate the distribution.</param>
		/// <returns>The value of the distribution function at <paramref name="z" />.</returns>
		/// <remarks><para>The distribution function is the integral of the probability distribution function.</para></remarks>
		public override double CDF( double z ) {
			double a = degreesOfFreedom_;
			double b = a/2.0;
			// c lies in (0,1], so the incomplete beta gives the two-tailed probability P(|T| >
			// |z|).
			double c = a/(a + z*z);
            double ibPred = StatsFunctions.IncompleteBeta(b, .5, c);
			double predicate = 1.0 - 0.5*ibPred;

			// Symmetry about 0 gives the lower half from the upper half.
			return ( (z >= 0.0)? predicate : (1.0 - predicate) );
		}

		/// <summary>
		/// Computes the inverse of the cumulative distribution function.
		/// </summary>
		/// <param name="p">The value at which to evaluate the inverse.</param>
		/// <returns>The value of the inverse distribution function at <paramref name="p" />.</returns>
		/// <remarks>
		/// <para>
		/// Uses the brent search method to solve, accurate to .1%.  Method:<br />
		/// 1) Pick an ititial guess around expected value.<br />
		/// 2) Calculate upper and lower bounds using the standard deviation (distance to next knot).
		/// </para>
		/// </remarks>
		public override double InverseCDF(double p) {
			// check domain
			if ( p < 0 || p > 1 ) {
				return double.NaN;
			}

			// get tails out of way first.
			else if ( p == 0 ) {
				// The support is unbounded on both sides, so the endpoints map to infinities.
				return double.NegativeInfinity;
			}
			else if ( p == 1 ) {
				return double.PositiveInfinity;
			}
			
			// standard deviation value
			double initGuess = 0;
			// The variance is NaN for df <= 2, so sqrt(3) is used as the step scale there.
			double stdDeviation = (degreesOfFreedom_ > 2) ? Math.Sqrt(Variance) : Math.Sqrt(3.0);
			double radius = 15.0 * stdDeviation;
			
			// determine mean position.
			double meanProb = CDF( initGuess );

			// our bracket for the search around the mean.
			double lBound, uBound;

			// possibility that it is below the mean
			if ( meanProb > p ) {
				// step down by the radius until the probability is no longer above p.
				while ( meanProb > p ) {
					// The search steps outward by one radius at a time until CDF crosses p. The
					// last step then brackets the root within one radius.
					initGuess -= radius;
					meanProb = CDF( initGuess );
				}
				// the lower bound is the current guess, the upper bound is one radius above it.
				uBound = initGuess + radius;
				lBound = initGuess;
			}
				// were above our mean so we go forward looking for our prob.
			else {
				while ( meanProb < p ) {
					initGuess += radius;
					meanProb = CDF( initGuess );
				}
				uBound = initGuess;
				lBound = initGuess - radius;
			}

			return InverseCdfUsingBracket( p, lBound, uBound );
		}
		#endregion
     
		#region Construction
		public TDistribution(int df) {
			DegreesOfFreedom = df;
		}

		/// <summary>
		/// Constructs a TDistribution with one degree of freedom.
		/// </summary>
		public TDistribution() : this( 1 ) {}

		#endregion

		#region Serialization

		/// <summary>
		/// Deserialization constructor
		/// </summary>
		public TDistribution( SerializationInfo si, StreamingContext ctx ) {
			// Goes through the property, so data with df <= 0 throws on deserialization.
			DegreesOfFreedom = si.GetInt32( dfName_ );
		}
		#endregion
        
		#region TDistribution Properties

		/// <summary>
		/// Gets or sets the number of degrees of freedom of the distribution.
		/// </summary>
		/// 
		/// <value>
		/// The number of degrees of freedom which must be a positive integer.
		/// </value>
		/// <exception cref="InvalidArgumentException">
		/// If the value passed to the property setter is <paramref name="value"/> &lt;= 0.
		/// </exception>
		public int DegreesOfFreedom {
			get { return degreesOfFreedom_; }
			set {
				if ( value <= 0 ) {
					string msg = String.Format( "Expected positive degrees of freedom in TDistribution, found df = {0}.", value );
					throw new InvalidArgumentException( msg );
				}

				degreesOfFreedom_ = value;
			}
		}		

		/// <summary>
		/// Gets the mean of the t-distribution.
		/// </summary>
		/// <remarks>
		///  <para> The mean of the t-distribution is 0 when degrees of freedom is at least 2, otherwise
		/// NaN.</para>
		/// </remarks>
		public double Mean {
			get {
				// The mean exists only for df >= 2, so df = 1 gives NaN.
				if ( degreesOfFreedom_ < 2 ) {
					return double.NaN;
				}
				return 0.0;
			}
		}

		/// <summary>
		/// Gets the variance of the t-distribution.
		/// </summary>
		/// <remarks>
		///  <para> We use the formula Variance = DegreesOfFreedom/(DegreesOfFreedom - 2) if DegreesOfFreedom &gt; 2,
		///  NaN otherwise.</para>
		/// </remarks>
		public double Variance {
			get {
				if ( degreesOfFreedom_ < 3 ) {
					return double.NaN;
				}
				// Example: df = 5 gives 5/3.
				return ( double )degreesOfFreedom_/( double )( degreesOfFreedom_ - 2 );
			}
		}

		/// <summary>
		/// Gets the skewness of the t-dsistribution.
		/// </summary>
		public double Skewness {
			get {
				return 0.0;
			}
		}

		/// <summary>
		/// Gets the kurtosis of the t-distribution.
		/// </summary>
		/// <remarks>
		/// <para> We use the equation Kurtosis = 6.0/(Degree of Freedom - 4) when DF is greater than 4, NaN otherwise</para>
		/// </remarks>
		public double Kurtosis {
			get {
				if ( degreesOfFreedom_ < 5 ) {
					return double.NaN;
				}
				// Excess kurtosis. Example: df = 6 gives 3.
				return 6.0/( degreesOfFreedom_ - 4 );
			}
		}		
		#endregion
    
		#region Object Utilities
		/// <summary>
		/// Returns the object data for a serialization instance of 
		/// this object.
		/// </summary>
		/// <param name="si">The data to populate in the serialization info.</param>
		/// <param name="ctx">The destination for this serialization.</param>
		/// <remarks>
		/// <para>
		/// This function supports .NET's binary serialization, and is not intended to
		/// be called directly by the user.
		/// The serialization is done in such a way that the entire state of the object is
		/// restored upon deserialization.
		/// </para>
		/// </remarks>
		public override void GetObjectData( SerializationInfo si, StreamingContext ctx ) {
			si.AddValue( dfName_, degreesOfFreedom_ );		
		}

		/// <summary>
		/// Returns a deep copy of this object.
		/// </summary>
		/// <returns>A new TDistribution that is a deep copy of the current instance.</returns>
		public override object Clone() {
			return new TDistribution( degreesOfFreedom_ );
		}

		/// <summary>
		/// Returns a printable string that describes this TDistribution instance.
		/// </summary>
		/// <returns>String describing this instance.</returns>
		public override string ToString() {
			return String.Format( "t distribution, degrees of freedom = {0}", degreesOfFreedom_ );
		}
		#endregion
   
		#region private data members

		private const string dfName_ = "degreesOfFreedom";
		private int degreesOfFreedom_;
		#endregion
	}
}
