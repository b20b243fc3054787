using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// Class GammaDistribution represents the gamma distribution with shape alpha and scale beta:
  /// density x^(alpha-1) e^(-x/beta) / (Gamma(alpha) beta^alpha) for x &gt; 0.
  /// </summary>
  [Serializable]
  public class GammaDistribution : ProbabilityDistribution, IRandomVariableMoments
  {
    private const string alphaName_ = "alpha";
    private const string betaName_ = "beta";

    private double alpha_;
    private double beta_;

    /// <summary>
    /// Constructs a gamma distribution.
    /// </summary>
    /// <param name="alpha">The shape, positive.</param>
    /// <param name="beta">The scale, positive.</param>
    public GammaDistribution( double alpha, double beta )
    {
      Alpha = alpha;
      Beta = beta;
    }

    /// <summary>
    /// Deserialization constructor.
    /// </summary>
    public GammaDistribution( SerializationInfo si, StreamingContext ctx )
      : this( si.GetDouble( alphaName_ ), si.GetDouble( betaName_ ) )
    {
    }

    #region Public properties

    /// <summary>
    /// Gets and sets the shape parameter.
    /// </summary>
    /// <exception cref="InvalidArgumentException">The value is not positive.</exception>
    public double Alpha
    {
      get { return alpha_; }
      set
      {
        if ( value <= 0 )
        {
          string msg = string.Format( "Expected positive alpha in GammaDistribution, " +
            "found alpha = {0}.", value );
          throw new InvalidArgumentException( msg );
        }
        alpha_ = value;
      }
    }

    /// <summary>
    /// Gets and sets the scale parameter.
    /// </summary>
    /// <exception cref="InvalidArgumentException">The value is not positive.</exception>
    public double Beta
    {
      get { return beta_; }
      set
      {
        if ( value <= 0 )
        {
          string msg = string.Format( "Expected positive beta in GammaDistribution, " +
            "found beta = {0}.", value );
          throw new InvalidArgumentException( msg );
        }
        beta_ = value;
      }
    }

    #endregion Public properties

    #region IRandomVariableMoments Members

    /// <summary>Gets the mean, alpha * beta.</summary>
    public double Mean
    {
      get { return alpha_ * beta_; }
    }

    /// <summary>Gets the variance, alpha * beta^2.</summary>
    public double Variance
    {
      get { return alpha_ * beta_ * beta_; }
    }

    /// <summary>Gets the skewness, 2 / sqrt(alpha).</summary>
    public double Skewness
    {
      get { return 2 / Math.Sqrt( alpha_ ); }
    }

    /// <summary>Gets the excess kurtosis, 6 / alpha.</summary>
    public double Kurtosis
    {
      get { return 6 / alpha_; }
    }

    #endregion

    #region ProbabilityDistribution Members

    /// <summary>
    /// Returns the density at x; 0 for x &lt; 0.
    /// </summary>
    public override double PDF( double x )
    {
      if ( x < 0 )
        return 0;
      if ( x == 0 )
      {
        if ( alpha_ < 1 ) return Double.PositiveInfinity;
        if ( alpha_ == 1 ) return 1 / beta_;
        return 0;
      }
      return Math.Exp( ( alpha_ - 1 ) * Math.Log( x ) - x / beta_ -
        StatsFunctions.GammaLn( alpha_ ) - alpha_ * Math.Log( beta_ ) );
    }

    /// <summary>
    /// Returns the probability of a value less than or equal to x.
    /// </summary>
    public override double CDF( double x )
    {
      if ( x <= 0 )
        return 0;
      if ( Double.IsPositiveInfinity( x ) )
        return 1;
      return StatsFunctions.IncompleteGamma( alpha_, x / beta_ );
    }

    /// <summary>
    /// Returns the value x at which CDF(x) reaches p; NaN for p outside [0, 1].
    /// </summary>
    public override double InverseCDF( double p )
    {
      if ( p < 0 || p > 1 )
        return Double.NaN;
      if ( p == 0 )
        return 0;
      if ( p == 1 )
        return Double.PositiveInfinity;
      // The upper end starts at the mean and doubles until it brackets p.
      double upper = Mean;
      while ( CDF( upper ) < p )
        upper *= 2;
      return InverseCdfUsingBracket( p, 0, upper );
    }

    #endregion ProbabilityDistribution Members

    /// <summary>
    /// Serializes alpha and beta.
    /// </summary>
    public override void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      si.AddValue( alphaName_, alpha_ );
      si.AddValue( betaName_, beta_ );
    }

    /// <summary>
    /// Creates a deep copy of this distribution.
    /// </summary>
    public override object Clone()
    {
      return new GammaDistribution( alpha_, beta_ );
    }

    /// <summary>
    /// Returns a description of the distribution.
    /// </summary>
    public override string ToString()
    {
      return string.Format( "Gamma distribution, alpha = {0}, beta = {1}", alpha_, beta_ );
    }
  }
}
