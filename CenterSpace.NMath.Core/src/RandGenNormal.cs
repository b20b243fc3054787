using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// A class for working with Normal distributions.
  /// </summary>
  /// <seealso cref="NormalProperties">NormalProperties Class</seealso>
  /// <seealso cref="NormalDistribution">NormalDistribution Class</seealso>
  ///
  /// <remarks>
  /// Uses the Marsaglia polar method.
  ///</remarks>

  [Serializable]
  public class RandGenNormal : RandomNumberGenerator
  {

    /// <summary>
    /// Constructs a random number generator for the normal distribution using
    /// the Mersenne Twister algorithm for generating uniform random numbers.
    /// </summary>
    /// <remarks>
    /// The default mean is 0.0, and the default variance is 1.0.
    /// </remarks>
    /// 
    public RandGenNormal( ) : this( DEFAULT_MEAN, DEFAULT_VARIANCE )
    {
    }

    /// <summary>
    /// Constructs a random number generator for the normal distribution
    /// with the given seed.
    /// </summary>
    /// <param name="seed">The given seed.</param>
    /// <remarks>
    /// <para>
    /// The default mean is 0.0, and the default variance is 1.0.
    /// </para>
    /// </remarks>
    /// 
    public RandGenNormal( int seed ) : this( DEFAULT_MEAN, DEFAULT_VARIANCE, seed )
    {
    }

    /// <summary>
    /// Constructs a random number generator for the normal distribution using
    /// the given mean and variance values and the Mersenne Twister algorithm
    /// for generating uniform random numbers.
    /// </summary>
    /// <param name="mean">The mean.</param>
    /// <param name="variance">The variance.</param>
    /// <exception cref="InvalidArgumentException">If the variance is less
    /// than zero.</exception>
    /// 
    public RandGenNormal( double mean, double variance ) :
      this( mean, variance,
      new RandomNumberGenerator.UniformRandomNumber( new RandGenMTwist( ).NextDouble ) )
    {
    }

    /// <summary>
    /// Constructs a random number generator for the normal distribution using
    /// the given mean, variance, and seed with the Mersenne Twister algorithm
    /// for generating uniform random numbers.
    /// </summary>
    /// <param name="mean">The mean.</param>
    /// <param name="variance">The variance.</param>
    /// <param name="seed">The seed.</param>
    /// <exception cref="InvalidArgumentException">If the variance is less
    /// than zero.</exception>
    /// 
    public RandGenNormal( double mean, double variance, int seed )
      : this( mean, variance,
      new RandomNumberGenerator.UniformRandomNumber( new RandGenMTwist( seed ).NextDouble ) )
    {
    }

    /// <summary>
    /// Constructs a random number generator for the normal distribution using
    /// the given random number generator.
    /// </summary>
    /// <param name="rand">Method for generating uniform random numbers on the
    /// interval [0, 1].</param>
    /// <remarks>
    /// The default mean is 0.0, and the default variance is 1.0.
    /// </remarks>
    /// 
    public RandGenNormal( RandomNumberGenerator.UniformRandomNumber rand ) :
      this( DEFAULT_MEAN, DEFAULT_VARIANCE, rand )
    {
    }

    /// <summary>
    /// Constructs a random number generator for the normal distribution using
    /// the given mean, variance and uniform random number generator.
    /// </summary>
    /// <param name="mean">The mean.</param>
    /// <param name="variance">The variance.</param>
    /// <param name="rand">Method for generating uniform random numbers on the
    /// interval [0, 1].</param>
    /// <exception cref="InvalidArgumentException">If the variance is less
    /// than zero.</exception>
    public RandGenNormal( double mean, double variance,
      RandomNumberGenerator.UniformRandomNumber rand ) : base( rand )
    {
      // A variance of 0 is accepted, and every draw then equals the mean.
      if( variance < 0 )
      {
        throw new InvalidArgumentException( string.Format(
        "Negative variance {0} not allowed.", variance ) );
      }

      mean_ = mean;
      variance_ = variance;
      stdDeviation_ = Math.Sqrt( variance_ );
    }


    #region ISerializable Implementation

    /// <summary>
    /// Serialization constructor.
    /// </summary>
    public RandGenNormal( SerializationInfo si, StreamingContext ctx )
      : base( si, ctx )
    {
      mean_ = si.GetDouble( MeanName );

      // Use the Variance property so that stdDeviation_ is set correctly. 
      Variance =  si.GetDouble( VarianceName );

      // The cached second value is restored here so a deserialized generator keeps the same
      // sequence.
      haveNextRandom_ = si.GetBoolean( HaveNextRandomName );
      if( haveNextRandom_ )
      {
        nextRandom_ = si.GetDouble( NextRandomName );
      }
    }

    #endregion ISerializable Implementation

    /// <summary>
    /// Gets or Sets the mean.
    /// </summary>
    /// <value>The value returned is the mean of the random
    /// numbers produced by this random number generator.</value>
    /// <seealso cref="NormalProperties.Mean"/>
    public double Mean
    {
      get
      {
        return mean_;
      }

      set
      {
        mean_ = value;
        // The cached second value was made with the old mean, so it is thrown away.
        haveNextRandom_ = false;
      }
    }

    /// <summary>
    /// Gets or Sets the variance.
    /// </summary>
    /// <value>The value returned is the variance of the random
    /// numbers produced by this random number generator.</value>
    /// <seealso cref="NormalProperties.Variance"/>
    /// 
    public double Variance
    {
      get
      {
        return variance_;
      }

      set
      {
        variance_ = value;
        stdDeviation_ = Math.Sqrt( variance_ );
        // The cached value used the old standard deviation, so it is discarded. This setter does
        // not repeat the constructor's check for a negative variance.
        haveNextRandom_ = false;
      }
    }

    /// <summary>
    /// Returns a deep copy of the <see cref="RandGenNormal"/>.
    /// </summary>
    /// <returns>A deep copy of the <see cref="RandGenNormal"/>.</returns>
    public override object Clone( )
    {
      RandGenNormal c = new RandGenNormal( );

      c.mean_ = mean_;
      c.variance_ = variance_;

      c.haveNextRandom_ = haveNextRandom_;
      c.nextRandom_ = nextRandom_;
      c.UniformDeviateMethod = CloneUniform( rand_ );
      // The standard deviation is recomputed from variance_ because the default constructor set it
      // up for variance 1.
      c.stdDeviation_ = Math.Sqrt( variance_ );

      return c;
    }

    /// <summary>
    /// Invokes the read-only interface of the <see cref="ISerializable"/>
    /// interface with the data necessary to serialize an
    /// <see cref="RandGenNormal"/> object.
    /// </summary>
    /// <param name="si">The <see cref="SerializationInfo"/> to populate with
    /// data.
    /// </param>
    /// <param name="ctx">Unused.
    /// </param>

    public override void GetObjectData( SerializationInfo si,
      StreamingContext ctx )
    {
      base.GetObjectData( si, ctx );

      si.AddValue( MeanName, mean_ );
      si.AddValue( VarianceName, variance_ );

      si.AddValue( HaveNextRandomName, haveNextRandom_ );
      // NextRandom is only written when a value is cached, and the serialization constructor reads
      // it only under the same flag.
      if( haveNextRandom_ )
      {
        si.AddValue( NextRandomName, nextRandom_ );
      }
    }

    /// <summary>
    /// Fills the given vector with normally distributed random numbers.
    /// </summary>
    /// <param name="v">The given vector.</param>

    public override void Fill( double [] v )
    {
      for( int i = 0; i < v.Length; ++i )
      {
        v[ i ] = Next( );
      }
    }


    /// <summary>
    /// Fills the given vector with normally distributed random numbers.
    /// </summary>
    /// <param name="v">The given vector.</param>

    public override void Fill( DoubleComplex [] v )
    {
      for( int i = 0; i < v.Length; ++i )
      {
        v[ i ] = new DoubleComplex( Next( ), Next( ) );
      }
    }

    /// <summary>
    /// Generates normally distributed random numbers.
    /// </summary>
    /// <returns>A normally distributed random number.</returns>
    /// <remarks>
    /// <para>
    /// Since the Marsaglia method must be calculated in pairs, the second value
    /// is stored in this instance.  If Next is called again, the
    /// previously calculated value is returned. When Next is called after that,
    /// new U and V values are calculated.
    /// </para>
    /// </remarks>
    /// 
    public double Next( )
    {
      // The polar method makes two values per accepted pair of uniforms; the second one is
      // returned on the next call.
      if( haveNextRandom_ )
      {
        haveNextRandom_ = false;
        return nextRandom_;
      }

      double u1;
      double u2;
      double s;

      do
      {
        u1 = 2 * rand_( ) - 1;
        u2 = 2 * rand_( ) - 1;
        s = u1 * u1 + u2 * u2;
      } while( ( s >= 1 ) || ( s == 0 ) );




      // This is sqrt(-2 ln s / s). For example, s = 0.5 gives sqrt(2 * 0.693 / 0.5), about 1.665.
      double multiplier = Math.Sqrt( -2 * Math.Log( s ) / s );

      nextRandom_ = mean_ + ( stdDeviation_ * u1 * multiplier );
      haveNextRandom_ = true;

      // The standard-normal case returns the raw value directly. The cached value above is still
      // scaled, which gives the same result when the mean is 0 and the standard deviation is 1.
      if( ( mean_ == 0 ) && ( variance_ == 1 ) )
      {
        return (u2 * multiplier);
      }
      else
      {
        return (mean_ + (stdDeviation_ * u2 * multiplier));
      }
    }

    public override double NextDouble()
    {
      return Next();
    }

    public override DoubleComplex NextDoubleComplex()
    {
      // Each complex value takes two successive draws, and these may come from the same polar
      // pair.
      return new DoubleComplex(Next(), Next());
    }

    #region Private Data Members

    private const string MeanName = "Mean";
    private const string VarianceName = "Variance";
    private const string HaveNextRandomName = "HaveNextRandom";
    private const string NextRandomName = "NextRandom";

    /// <summary>
    /// These are static fields, not consts, so changing them at run time would change the defaults
    /// for every later instance.
    /// </summary>
    private static double DEFAULT_MEAN = 0.0;
    private static double DEFAULT_VARIANCE = 1.0;

    private double mean_;
    private double variance_;
    private double stdDeviation_;
    private double nextRandom_;
    private bool haveNextRandom_;

    #endregion Private Data Members

  }
}
