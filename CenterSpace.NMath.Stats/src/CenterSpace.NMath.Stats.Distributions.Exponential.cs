using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats {
    /// <summary>
    /// Implements the exponential distribution.
    /// </summary>
    /// <remarks><para>
    /// The exponential distribution, a one-parameter family of distributions, is the probability distribution
    /// underlying the Poisson process.  It has the form: 
    /// <list type= "block">
    /// <item><description>
    /// <c>PDF(x)</c> = <c>Lambda*exp(-Lambda*x)</c>, <c>Lambda &gt; 0</c>, <c>x &gt;= 0</c>
    /// </description></item> </list>
    /// The parameter <c>Lambda</c> is a rate parameter.
    /// </para> <para>
    /// <b>Examples</b>
    /// <example><para>
    /// The example below (<a href="../NMath_Examples/html/27eb876c-d9f4-23bb-2cf7-2e0039ec3f8e.htm">ExponentialDistributionEx.cs</a>)
    /// illustrates how to construct an instance of ExponentialDistribution and how to access
    /// probability and quantiles.
    /// </para> 
    /// <code lang="CS" title="Simple ExponentialDistribution Use." >
    /// <![CDATA[
    /// // Exponential distribution with Lambda = 0.64
    /// ExponentialDistribution exp = new ExponentialDistribution( 0.64 );
    /// Console.WriteLine( "Exponential distribution, Lambda = 0.64" );
    /// Console.WriteLine();
	/// 
    /// // compute some probabilities
    /// Console.WriteLine( "CDF(0.1) = {0}", exp.CDF( 0.1 ) );
    /// Console.WriteLine( "CDF(0.5) = {0}", exp.CDF( 0.5 ) );
    /// Console.WriteLine( "CDF(0.75) = {0}", exp.CDF( 0.75 ) );
    ///
    ///	// compute some probabilities
    /// Console.WriteLine( "CDF(0.1) = " + 
    ///		string.Format( "{0:F}", exp.CDF( 0.1 ) ) );
    /// Console.WriteLine( "CDF(0.5) = " + 
    ///		string.Format( "{0,8:F3}", exp.CDF( 0.5 ) ) );
    /// Console.WriteLine( "CDF(0.75) = " + 
    ///		string.Format( "{0,8:E3}\n", exp.CDF( 0.75 ) ) );
    ///
    /// // the CDF and InverseCDF functions are inverses
    /// Console.WriteLine( "CDF(InverseCDF(0.4)) = {0}", exp.CDF( exp.InverseCDF( 0.4 ) ) );
    /// Console.WriteLine( "InverseCDF(0.4) = {0}", exp.InverseCDF( 0.4 ) );
    /// Console.WriteLine();
	/// ]]>
    /// </code></example></para>
    /// <para>
    /// <b>Serialzation</b>
    /// The <see cref="System.IFormattable.ToString(string,IFormatProvider)"/>, <see cref="System.ICloneable.Clone"/> and serialization 
    /// methods are all defined and documented on the generic <see cref="ProbabilityDistribution"/> class from which 
    /// this class derives.  Please look at <see cref="ProbabilityDistribution"/> for documentation of those 
    /// methods and more examples.
    /// </para></remarks>
    [Serializable]
    public class ExponentialDistribution : ProbabilityDistribution, IRandomVariableMoments {
        #region Computate/Compare Methods

        /// <summary>
        /// Computes the probability density function for the exponential distribution.
        /// </summary>
        /// <param name="x">The point at which to evaluate the distribution.</param>
        /// <returns>The value of the probability distribution function at <paramref name="x"/>.</returns>
        public override double PDF( double x ) {
            // There is no density below zero. At x = 0 the value is lambda.
            if ( x < 0 ) {
                return 0;
            }
            else {
                double negLambdaX = -lambda_*x;
                return lambda_*Math.Exp( negLambdaX );
            }
        }

        /// <summary>
        /// Computes the cumulative distrubution function for the exponential distribution.
        /// </summary>
        /// <param name="x">The point at which to evaluate the dsitribution.</param>
        /// <returns>The value of the distribution function at <paramref name="x"/>.</returns>
        /// <remarks><para>
        /// The distribution function is the integral of the probability distribution function.
        /// </para></remarks>
        public override double CDF( double x ) {
            // domain is [0,\infty)
            if ( x <= 0 ) {
                return 0.0;
            }
            else { // x > 0
                double negLambdaX = -lambda_*x;
                // Example: lambda = 0.64, x = 0.5 gives 1 - e^-0.32, about 0.274.
                return 1.0 - Math.Exp( negLambdaX );
            }
        }

        /// <summary>
        /// Computes the inverse of the cumulative distributin function.
        /// </summary>
        /// <param name="p">The value at which to evaluate the inverse.</param>
        /// <returns>The value of the inverse distribution function at <paramref name="p"/>.</returns>
        /// <remarks>
        /// Analytically invertible.
        /// </remarks>
        public override double InverseCDF( double p ) {
            if ( p < 0.0 || p > 1.0 ) {
                return double.NaN;
            }
            else if ( p == 0.0 ) {
                return 0;
            }
            else if ( p == 1.0 ) {
                // The support is unbounded above, so p = 1 has no finite quantile.
                return double.PositiveInfinity;
            }
            else {
                // Inverts 1 - exp(-lambda*x). Example: lambda = 0.64, p = 0.4 gives -ln(0.6)/0.64,
                // about 0.798.
                return (-Math.Log( 1.0 - p ) / lambda_);
            }
        }
        #endregion
    
        #region Construction
		/// <summary>
		/// Sets lambda through the property so that the &gt; 0 check applies.
		/// </summary>
		public ExponentialDistribution(double lambda)
		{
			Lambda = lambda;
		}

		#endregion

        #region Serialization
        
		public ExponentialDistribution( SerializationInfo si, StreamingContext ctx )
        {
            // Writes the field directly, so the > 0 check is not applied to serialized data.
            lambda_ = si.GetDouble( lambdaName_ );
        }
        
		#endregion
        
		#region Exponential Distribution Properties

        /// <summary>
		/// Gets or sets the parameter Lambda.
		/// </summary>
        ///
        /// <exception cref="InvalidArgumentException">
        /// If the value passed to the property setter is <paramref name="value"/> &lt;= 0.0.
		/// </exception>
        public double Lambda
        {
            get { return lambda_; }
            set
            {
                // Lambda has to be positive because the mean, the variance and InverseCDF divide
                // by it.
                if (value <= 0.0)
                {
                    throw new InvalidArgumentException("Expected lambda > 0 in ExponentialDistribution");
                }
                lambda_ = value;
            }
        }

		/// <summary>
		/// Gets the mean of the exponential distribution.
		/// </summary>
		public double Mean 
		{
			get {return 1.0 / lambda_;}
		}

		/// <summary>
		///  Gets the variance of the exponential distribution.
		/// </summary>
		public double Variance
		{
			get {return 1.0 / (lambda_ * lambda_);}
		}

		/// <summary>
		/// Gets the kurtosis of the exponential distribution.
		/// </summary>
		public double Kurtosis
		{
			// This value is the excess kurtosis, and it does not depend on lambda.
			get { return 6.0; }
		}

		/// <summary>
		/// Gets the skewness of the exponential distribution.
		/// </summary>
		public double Skewness
		{
			get { return 2.0; }
		}

		#endregion
   
		#region Object Utilities
		public override void GetObjectData( SerializationInfo si, StreamingContext ctx )
		{
			si.AddValue( lambdaName_, lambda_ );
		}
        
		public override object Clone()
		{
			return new ExponentialDistribution( lambda_ );
		}
        
		/// <summary>
		/// Returns a printable string that describes this ExponentialDistribution instance.
		/// </summary>
		/// <returns> String describing this instance.</returns>
		public override string ToString() {
			return String.Format( "Exponential distribution, lambda = {0}", lambda_ );
		}
		#endregion 
 
		#region Object Data

		private const string lambdaName_ = "Lambda";
		private double lambda_;
		#endregion
	}
}
