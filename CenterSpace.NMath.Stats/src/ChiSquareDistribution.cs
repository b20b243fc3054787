using CenterSpace.NMath.Core;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace CenterSpace.NMath.Stats
{
  /// <summary>Encapsulates the Chi-Square distribution.</summary>
  [Serializable]
  public class ChiSquareDistribution : ProbabilityDistribution,
    IRandomVariableMoments
  {
    /// <summary>Default constructor.  Creates a one degree of freedom
    /// distribution.</summary>
    public ChiSquareDistribution()
      : this( 1 ) { }
    private const string dfName_ = "degreesOfFreedom";
    private double df_;
    /// <summary>
    /// Chi-square with k degrees of freedom is the gamma distribution with shape k/2 and scale 2.
    /// The 2 here is never changed. The shape of 1 is overwritten by the DegreesOfFreedom setter in
    /// every constructor.
    /// </summary>
    private GammaDistribution distribution_ = new GammaDistribution( 1, 2 );


    /// <summary>Constructs a chi-square distribution with the given degrees of
    /// freedom.</summary>
    /// <param name="df">Degrees of freedom.</param>
    /// <exception cref="InvalidArgumentException">If the degrees of freedom are
    /// non-positive.</exception>
    public ChiSquareDistribution( double df )
    {
      DegreesOfFreedom = df;
    }

    /// <summary>Serialization Constructor.</summary>
    public ChiSquareDistribution( SerializationInfo si, StreamingContext ctx )
    {
      // Goes through the setter rather than df_, so a stored value is checked again and the gamma
      // shape follows it instead of staying at the initializer's 1.
      DegreesOfFreedom = si.GetDouble( dfName_ );
    }
    #region Public properties

    /// <summary>Gets or sets the degrees of freedom.</summary>
    /// <exception cref="InvalidArgumentException">If the degrees of freedom are
    /// non-positive.</exception>
    public double DegreesOfFreedom
    {
      get { return df_; }
      set
      {
        if ( value <= 0 )
        {
          string msg = string.Format( "Expected positive degrees of freedom " +
            "in ChiSquareDistribution, found df = {0}.", value );
          throw new InvalidArgumentException( msg );
        }
        df_ = value;
        // PDF, CDF and InverseCDF read only the gamma, so its shape must change with df_: df = 5
        // gives Alpha = 2.5.
        distribution_.Alpha = df_ / 2;
      }
    }
    #endregion Public properties

    #region IRandomVariableMoments Members

    /// <summary>Returns the mean.</summary>
    public double Mean
    {
      get { return df_; }
    }

    /// <summary>Returns the variance.</summary>
    public double Variance
    {
      get { return 2 * df_; }
    }

    /// <summary>Returns the skewness.</summary>
    public double Skewness
    {
      // For df = 2 the skewness is sqrt(4) = 2.
      get { return Math.Sqrt( 8 / df_ ); }
    }

    /// <summary>Returns the kurtosis.</summary>
    public double Kurtosis
    {
      // This is excess kurtosis, measured relative to the normal: df = 4 gives 3.
      get { return 12 / df_; }
    }
    #endregion

    #region ProbabilityDistribution Members

    /// <summary>Returns the probability density at <paramref name="x" />.</summary>
    public override double PDF( double x )
    {
      return distribution_.PDF( x );
    }

    /// <summary>Returns the cumulative probability at <paramref name="x" />.
    /// </summary>
    public override double CDF( double x )
    {
      return distribution_.CDF( x );
    }

    /// <summary>Returns the inverse cumulative probability at <paramref name="p" />
    /// .</summary>
    public override double InverseCDF( double p )
    {
      return distribution_.InverseCDF( p );
    }
    #endregion ProbabilityDistribution Members

    #region Serialization

    /// <summary>Implements <see cref="ISerializable" />.</summary>
    public override void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      si.AddValue( dfName_, df_ );
    }
    #endregion

    #region ICloneable Members

    /// <summary>Creates a copy of this ChiSquareDistribution.</summary>
    public override object Clone()
    {
      // Builds through the constructor, so the copy gets its own gamma instead of sharing this
      // one.
      return new ChiSquareDistribution( df_ );
    }

    /// <summary>Returns a string that represents the current object.</summary>
    public override string ToString()
    {
      return string.Format( "Chi-square distribution, degrees of freedom = {0}", df_ );
    }
    #endregion ICloneable Members
  }
}
