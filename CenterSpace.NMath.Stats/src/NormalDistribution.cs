using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// Class NormalDistribution represents the normal (Gaussian) distribution with a given mean
  /// and variance.
  /// </summary>
  [Serializable]
  public class NormalDistribution : ProbabilityDistribution, IRandomVariableMoments
  {
    private const string meanName_ = "mean";
    private const string varianceName_ = "variance";

    private double mean_;
    private double variance_;
    private double sigma_;

    /// <summary>
    /// Constructs a normal distribution.
    /// </summary>
    /// <param name="mean">The mean.</param>
    /// <param name="variance">The variance (the square of the standard deviation).</param>
    /// <exception cref="InvalidArgumentException">The variance is not positive.</exception>
    public NormalDistribution( double mean, double variance )
    {
      if ( variance <= 0 )
      {
        string msg = string.Format( "Expected positive variance in NormalDistribution, " +
          "found variance = {0}.", variance );
        throw new InvalidArgumentException( msg );
      }
      mean_ = mean;
      variance_ = variance;
      sigma_ = Math.Sqrt( variance );
    }

    /// <summary>
    /// Deserialization constructor.
    /// </summary>
    public NormalDistribution( SerializationInfo si, StreamingContext ctx )
      : this( si.GetDouble( meanName_ ), si.GetDouble( varianceName_ ) )
    {
    }

    #region IRandomVariableMoments Members

    /// <summary>Gets the mean.</summary>
    public double Mean
    {
      get { return mean_; }
    }

    /// <summary>Gets the variance.</summary>
    public double Variance
    {
      get { return variance_; }
    }

    /// <summary>Gets the skewness, 0.</summary>
    public double Skewness
    {
      get { return 0; }
    }

    /// <summary>Gets the excess kurtosis, 0.</summary>
    public double Kurtosis
    {
      get { return 0; }
    }

    #endregion

    #region ProbabilityDistribution Members

    /// <summary>
    /// Returns the density at x.
    /// </summary>
    public override double PDF( double x )
    {
      double z = ( x - mean_ ) / sigma_;
      return Math.Exp( -0.5 * z * z ) / ( sigma_ * Math.Sqrt( 2 * Math.PI ) );
    }

    /// <summary>
    /// Returns the probability of a value less than or equal to x.
    /// </summary>
    public override double CDF( double x )
    {
      double z = ( x - mean_ ) / sigma_;
      if ( Double.IsNaN( z ) )
        return Double.NaN;
      if ( Double.IsInfinity( z ) )
        return z < 0 ? 0.0 : 1.0;
      // The upper tail of the standard normal beyond |z| is Q(1/2, z^2/2) / 2, which keeps
      // precision far out in either tail.
      double tail = 0.5 * StatsFunctions.IncompleteGammaComplement( 0.5, 0.5 * z * z );
      return z < 0 ? tail : 1.0 - tail;
    }

    /// <summary>
    /// Returns the value x at which CDF(x) reaches p; NaN for p outside [0, 1].
    /// </summary>
    public override double InverseCDF( double p )
    {
      if ( p < 0 || p > 1 )
        return Double.NaN;
      if ( p == 0 )
        return Double.NegativeInfinity;
      if ( p == 1 )
        return Double.PositiveInfinity;
      return mean_ + sigma_ * StandardInverse( p );
    }

    #endregion ProbabilityDistribution Members

    /// <summary>
    /// Serializes the mean and variance.
    /// </summary>
    public override void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      si.AddValue( meanName_, mean_ );
      si.AddValue( varianceName_, variance_ );
    }

    /// <summary>
    /// Creates a deep copy of this distribution.
    /// </summary>
    public override object Clone()
    {
      return new NormalDistribution( mean_, variance_ );
    }

    /// <summary>
    /// Returns a description of the distribution.
    /// </summary>
    public override string ToString()
    {
      return string.Format( "Normal distribution, mean = {0}, variance = {1}", mean_, variance_ );
    }

    // Quantile of the standard normal for 0 < p < 1: a rational approximation (relative error
    // about 1e-9) refined by one Halley step on the exact CDF.
    private static double StandardInverse( double p )
    {
      double[] a = { -3.969683028665376e+01, 2.209460984245205e+02, -2.759285104469687e+02,
                     1.383577518672690e+02, -3.066479806614716e+01, 2.506628277459239e+00 };
      double[] b = { -5.447609879822406e+01, 1.615858368580409e+02, -1.556989798598866e+02,
                     6.680131188771972e+01, -1.328068155288572e+01 };
      double[] c = { -7.784894002430293e-03, -3.223964580411365e-01, -2.400758277161838e+00,
                     -2.549732539343734e+00, 4.374664141464968e+00, 2.938163982698783e+00 };
      double[] d = { 7.784695709041462e-03, 3.224671290700398e-01, 2.445134137142996e+00,
                     3.754408661907416e+00 };
      const double pLow = 0.02425;
      double q, r, x;
      if ( p < pLow )
      {
        q = Math.Sqrt( -2 * Math.Log( p ) );
        x = ( ( ( ( ( c[0] * q + c[1] ) * q + c[2] ) * q + c[3] ) * q + c[4] ) * q + c[5] ) /
            ( ( ( ( d[0] * q + d[1] ) * q + d[2] ) * q + d[3] ) * q + 1 );
      }
      else if ( p <= 1 - pLow )
      {
        q = p - 0.5;
        r = q * q;
        x = ( ( ( ( ( a[0] * r + a[1] ) * r + a[2] ) * r + a[3] ) * r + a[4] ) * r + a[5] ) * q /
            ( ( ( ( ( b[0] * r + b[1] ) * r + b[2] ) * r + b[3] ) * r + b[4] ) * r + 1 );
      }
      else
      {
        q = Math.Sqrt( -2 * Math.Log( 1 - p ) );
        x = -( ( ( ( ( c[0] * q + c[1] ) * q + c[2] ) * q + c[3] ) * q + c[4] ) * q + c[5] ) /
             ( ( ( ( d[0] * q + d[1] ) * q + d[2] ) * q + d[3] ) * q + 1 );
      }
      // Halley refinement: e is the CDF error, u the Newton step.
      double tail = 0.5 * StatsFunctions.IncompleteGammaComplement( 0.5, 0.5 * x * x );
      double cdf = x < 0 ? tail : 1.0 - tail;
      double e = cdf - p;
      double u = e * Math.Sqrt( 2 * Math.PI ) * Math.Exp( 0.5 * x * x );
      return x - u / ( 1 + 0.5 * x * u );
    }
  }
}
