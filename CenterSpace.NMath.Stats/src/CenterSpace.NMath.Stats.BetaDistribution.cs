using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats {
	/// <summary>
	/// Implements the beta distribution.
	/// </summary>
	/// <remarks> Serialzation <para>The <see cref="System.IFormattable.ToString(string,IFormatProvider)"/>, <see cref="System.ICloneable.Clone"/> and serialization 
	/// methods are all defined and documented on the generic <see cref="ProbabilityDistribution"/> class from which 
	/// this class derives. Please look at <see cref="ProbabilityDistribution"/> for documentation of those 
	/// methods and more examples.</para></remarks>
	[Serializable]
	public class BetaDistribution : ProbabilityDistribution, IRandomVariableMoments {
		#region Construction

		/// <summary>
		/// Constructs an instance of BetaDistribution with default parameters.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The default parameters are <c>alpha = 1.0</c>, <c>beta = 1.0</c>, a uniform
		/// distribution.
		/// </para>
		/// </remarks>
		public BetaDistribution() : this( 1.0, 1.0 ) {}

		/// <summary>
		/// Constructs an instance of BetaDistribution providing distribution parameters.
		/// </summary>
		/// 
        /// <param name="alpha">Distribution parameter <c>alpha &gt; 0</c>.</param>
        /// <param name="beta">Distribution parameter <c>beta &gt; 0</c>.</param>
        public BetaDistribution( double alpha, double beta ) {
			Alpha = alpha;
			Beta = beta;
		}
	
		#endregion
    
		#region Serialization
    
		/// <summary>
		/// Deserialization constructor for BetaDistribution.
		/// </summary>
		/// 
		/// <param name="si">The SerializationInfo to populate with data.</param>
		/// <param name="ctx">The destination for this serialization.</param>
		public BetaDistribution( SerializationInfo si, StreamingContext ctx ) {
			// Writes the fields directly, so deserialized values skip the > 0 checks in the
			// setters.
			alpha_ = si.GetDouble( alphaName_ );
			beta_ = si.GetDouble( betaName_ );
		}
    
		#endregion
    
		#region BetaDistribution Properties

		/// <summary>
		/// Gets or sets the alpha parameter.
		/// </summary>
		///
        /// <value>
        /// This property is NOT interpreted as the significance level.
        /// </value>
        /// <exception cref="InvalidArgumentException">
        /// If the value passed to the property setter does not 
        /// satisfy <c>alpha &gt; 0</c>.       
		/// </exception>
		public double Alpha {
			get { return alpha_; }
			set {
				// Zero is rejected along with negatives, because PDF divides by Beta(alpha, beta)
				// and the moment formulas divide by alpha*beta.
				if ( value <= 0.0 ) {
					string msg = String.Format(
						"Expected alpha > 0, found alpha = {0}", value );
					throw new InvalidArgumentException( msg );
				}

				alpha_ = value;
			}
		}

		/// <summary>
		/// Gets or sets the beta parameter.
		/// </summary>
		///
        /// <value>
        /// This property is NOT interpreted as the significance level.
        /// </value>
        /// <exception cref="InvalidArgumentException">
        /// If the value passed to the property setter does not satisfy 
        /// <c>beta &gt; 0</c>.       
		/// </exception>
		public double Beta {
			get { return beta_; }
			set {
				if ( value <= 0.0 ) {
					string msg = String.Format(
						"Expected beta > 0, found beta = {0}", value );
					throw new InvalidArgumentException( msg );
				}

				beta_ = value;
			}
		}

		/// <summary>
		/// Gets the mean of the Beta distibution. <c>Mean</c> = <c>Alpha/(Alpha + Beta)</c>
		/// </summary>
		public double Mean {
			get { return Alpha/(Alpha + Beta); }
		}

		/// <summary>
		///	Gets the variance of the Beta distibution.<c>Variance</c> = <c>(Alpha*Beta)/
		///	((Alpha + Beta)^2)*(Alpha + Beta + 1)</c>
		/// </summary>
		public double Variance {
			get {
				double alpha_plus_beta = Alpha + Beta;
				// Example: alpha = 2, beta = 3 gives 6/(25*6) = 0.04.
				return Alpha*Beta/
							(alpha_plus_beta*alpha_plus_beta*(alpha_plus_beta + 1.0));
			}
		}

		/// <summary>
		/// Gets the skewness of the Beta distibution. <c>Skewness</c> =
		/// <c>2*(Beta - Alpha)*Sqrt(Alpha+Beta+1)/
		/// ((Alpha+Beta+2)*Sqrt(Alpha*Beta))</c>
		/// </summary>
		public double Skewness {
			get {
				double alpha_plus_beta = Alpha + Beta;
				return (2.0*(Beta - Alpha)*Math.Sqrt(alpha_plus_beta + 1.0))/
					((alpha_plus_beta + 2.0)*Math.Sqrt(Alpha*Beta));
			}
		}

		/// <summary>
		/// Gets the kurtosis of the Beta distibution.  <c>Kurtosis</c> =
		/// <c>(6*(Power(Alpha,3) + Alpha*Alpha*(1 - 2*Beta) + Beta*Beta*(Beta + 1) - 2*Alpha*Beta*(Beta+2)))/
		///	(Alpha*Beta*(Alpha+Beta+2)*(Alpha+Beta+3))</c>
		/// </summary>
		public double Kurtosis {
			// Example: alpha = beta = 1 (uniform) gives 6*(1 - 1 + 2 - 6)/(1*4*5) = -1.2.
			get {
				double alpha_plus_beta = Alpha + Beta;
				double alpha_times_beta = Alpha*Beta;
				return (6.0*(Math.Pow(Alpha,3.0) + Alpha*Alpha*(1.0 - 2.0*Beta) +
					Beta*Beta*(Beta + 1.0) - 2.0*alpha_times_beta*(Beta + 2.0)))/
					(alpha_times_beta*(alpha_plus_beta + 2.0)*(alpha_plus_beta + 3.0));
			}
		}

		#endregion

		#region BetaDistribution Methods
   
		/// <summary>
		/// Computes the probability density function for the beta distribution.
		/// </summary>
		/// <param name="x">The point at which to evaluate the distribution.</param>
		/// <returns>The value of the probability distribution function at <paramref name="x"/>.</returns>
		public override double PDF( double x ) {
			// The bounds are excluded. This keeps Pow from giving 0 or infinity at 0 and 1 when a
			// parameter is below 1.
			if ( x <= 0.0 || x >= 1.0 ) {
				return 0;
			}
			else {
				return ( Math.Pow(x, Alpha -1.0)*Math.Pow(1.0 - x, Beta - 1.0)/
					( StatsFunctions.Beta(Alpha, Beta) ) );
			}
		}

		/// <summary>
		/// Computes the cumulative distrubution function for the beta distribution.
		/// </summary>
		/// <param name="x">The point at which to evaluate the distribution.</param>
		/// <returns>The value of the distribution function at <paramref name="x"/>.</returns>
		/// <remarks>
		/// <para>
		/// The distribution function is the integral of the probability distribution function.
		/// </para>
		/// </remarks>
		public override double CDF( double x ) {
			if ( x <= 0.0 ) {
				return 0.0;
			}
			else if ( x >= 1.0 ) {
				return 1.0;
			}
			else {
				return ( StatsFunctions.IncompleteBeta( alpha_, beta_, x ) );
			}
		}

		/// <summary>
		/// Computes the inverse of the cumulative distribution function.
		/// </summary>
		/// <param name="p">The value at which to evaluate the inverse.
		/// </param>
		/// <returns>The value of the inverse distribution function at <paramref name="p"/>.</returns>
		/// <remarks>
		/// <para>
		/// The algorithm given here uses bracketing and Brent's method to compute the inverse distribution function.
		/// The accuracy is guaranteed (exclusive of roundoff) to machine epsilon.
		/// </para>
		/// </remarks>
		public override double InverseCDF( double p ) {
			// Values of p outside [0,1] give NaN. The endpoints are returned directly, because the
			// search below works on the open interval (0,1).
			if ( p < 0.0 || p > 1.0 ) {
				return double.NaN;
			}
			else if ( p == 0.0 ) {
				return 0.0;
			}
			else if ( p == 1.0 ) {
				return 1.0;
			}

			// The support of the distribution is [0,1], so that range always brackets the root.
			return InverseCdfUsingBracket( p, 0, 1 );
		}

		/// <summary>
		/// Returns the serialized data for the Beta distribution instance.
		/// </summary>
		/// 
		/// <param name="si">The SerializationInfo to populate with data.</param>
		/// <param name="ctx">The destination for this serialization.</param>
		/// <remarks>
		/// <para>
		/// This function supports .NET's binary serialziation.  It is not intended to be called directly.
		/// The serialization is done in such a way that the entire state of the object is restored upon deserialization.
		/// </para>
		/// </remarks>
		public override void GetObjectData( SerializationInfo si, StreamingContext ctx ) {
			si.AddValue( alphaName_, alpha_ );
			si.AddValue( betaName_, beta_ );
		}
    
		/// <summary>
		/// Creates a deep copy of BetaDistribution.
		/// </summary>
		/// <returns>A new BetaDistribution instance that is a deep copy of this one.</returns>
		public override object Clone() {
			// Only alpha and beta make up the state, so building a new instance from them is a
			// full copy.
			BetaDistribution dist = new BetaDistribution( alpha_, beta_ );    

			return dist;
		}
     
		/// <summary>
		/// Returns a printable string that describes this BetaDistribution instance.
		/// </summary>
		/// <returns>String describing this instance.</returns>
		public override string ToString() {
			string printString = String.Format( "Beta distribution, alpha = {0}, beta = {1}",
				alpha_, beta_ );

			return printString;
		}

		#endregion

		#region Object Data

		private const string alphaName_ = "alpha";
		private const string betaName_ = "beta";

		private double alpha_;
		private double beta_;

		#endregion
	}
}
