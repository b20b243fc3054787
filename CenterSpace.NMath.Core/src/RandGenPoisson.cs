using System;
using System.Runtime.Serialization;
using static CenterSpace.NMath.Core.NMathFunctions;

namespace CenterSpace.NMath.Core {
  /// <summary>
  /// Generate Poisson distributed random numbers.
  /// </summary>
  ///
  /// <remarks>
  /// <para>
  /// A random number distribution function object generates Poisson
  /// distributed random numbers.
  /// </para>
  /// <para>
  /// This class is based upon the version of <c>poidev</c> from 
  /// <cite>Numerical Recipes in C++</cite> pg. 296-7 (1988).
  /// </para>
  /// </remarks>
  ///
  /// <example>
  /// The following example generates Poisson distributed random numbers
  /// with a mean 1.0.
  /// <code>
  /// RandGenPoisson random = new RandGenPoisson(); 
  /// random.Mean = 1.0 ; 
  /// double result = random.Next(); 
  /// </code>
  /// </example>
  [Serializable]
  public class RandGenPoisson : RandomNumberGenerator {
    #region Constructors

    /// <summary>
    /// Construct a <c>RandGenPoisson</c> object with the default mean.
    /// </summary>
    public RandGenPoisson() : this( DEFAULT_MEAN ) {
    }

    /// <summary>
    /// Construct a <c>RandGenPoisson</c> object with the default mean and a
    /// given seed.
    /// </summary>
    /// <param name="seed">The seed value for the uniform random number
    /// generator.</param>
    public RandGenPoisson( int seed ) : this( DEFAULT_MEAN, seed ) {
    }

    /// <summary>
    /// Construct a <c>RandGenPoisson</c> object with a given mean.
    /// </summary>
    /// <param name="mean">Mean of distribution.</param>
    public RandGenPoisson( double mean ) :
      this( mean, new UniformRandomNumber( new RandGenMTwist().NextDouble ) ) {
    }

    /// <summary>
    /// Construct a <c>RandGenPoisson</c> object with a given mean and seed.
    /// </summary>
    /// <param name="mean">Mean of distribution.</param>
    /// <param name="seed">The seed value for the uniform random number
    /// generator.</param>
    public RandGenPoisson( double mean, int seed ) :
      this( mean,
            new UniformRandomNumber( new RandGenMTwist( seed ).NextDouble ) ) {
    }

    /// <summary>
    /// Construct a <c>RandGenPoisson</c> with a given uniform random
    /// number generator.
    /// </summary>
    /// <param name="rand">The uniform random number generator.</param>
    public RandGenPoisson( UniformRandomNumber rand ) : this( DEFAULT_MEAN, rand ) {
    }

    /// <summary>
    /// Construct a <c>RandGenPoisson</c> object with a given mean and
    /// uniform random number generator.
    /// </summary>
    /// <param name="mean">Mean of distribution.</param>
    /// <param name="rand">The uniform random number generator.</param> 
    public RandGenPoisson( double mean, UniformRandomNumber rand ) :
      base( rand ) {
      mean_ = mean;
    }
    private double mean_ = 1;
    /// <summary>
    /// -1 never equals a valid mean, so the first Next call always computes the cached constants.
    /// </summary>
    private double oldm_ = -1;

    /// <summary>
    /// Deserialize a <c>RandGenPoisson</c> object.
    /// </summary>
    public RandGenPoisson( SerializationInfo si, StreamingContext ctx ) :
      base( si, ctx ) {
      mean_ = si.GetDouble( MeanName );
      g_ = si.GetDouble( GName );
      sq_ = si.GetDouble( SQName );
      alxm_ = si.GetDouble( ALXMName );
      oldm_ = si.GetDouble( OldMName );
    }

    #endregion Constructors

    #region Random Number Generator

    /// <summary>
    /// The mean of the distribution.
    /// </summary>
    public double Mean {
      get { return mean_; }
      set { mean_ = value; }
    }

    #endregion

    #region Cloneable and Serializable Interface

    /// <summary>
    /// Creates a deep copy of a <c>RandGenPoisson</c> object.
    /// </summary>
    public override object Clone() {
      // Cached constants are copied together with oldm_ so the clone does not need to recompute
      // them.
      RandGenPoisson result = new RandGenPoisson();
      result.mean_ = mean_;
      result.g_ = g_;
      result.sq_ = sq_;
      result.alxm_ = alxm_;
      result.oldm_ = oldm_;
      result.UniformDeviateMethod = CloneUniform( rand_ );
      return result;
    }

    /// <summary>
    /// Fills a <c>double</c> array with Poisson distributed random
    /// numbers using the current Poisson distribution parameter values.
    /// </summary>
    public override void Fill( double[] v ) {
      for ( int i = 0; i < v.Length; i++ )
        v[i] = this.Next();
    }

    /// <summary>
    /// Fills a <c>DoubleComplex</c> array with Poisson distributed random
    /// numbers using the current Poisson distribution parameter values.
    /// </summary>
    public override void Fill( DoubleComplex[] v ) {
      for ( int i = 0; i < v.Length; i++ )
        v[i] = new DoubleComplex( this.Next(), this.Next() );
    }

    /// <summary>
    /// Serialize a <c>RandGenPoisson</c> object.
    /// </summary>
    public override void GetObjectData( SerializationInfo si, StreamingContext ctx ) {
      base.GetObjectData( si, ctx );
      si.AddValue( MeanName, mean_ );
      si.AddValue( GName, g_ );
      si.AddValue( SQName, sq_ );
      si.AddValue( ALXMName, alxm_ );
      si.AddValue( OldMName, oldm_ );
    }
    #endregion

    #region Randon Distribution Methods

    /// <summary>
    /// Returns Poisson distributed random integer values as <c>double</c>.
    /// </summary>
    public double Next() {
      double result;
      double t, y;

      // Below 12 the product of uniforms is used; its cost grows with the mean, so larger means
      // use rejection.
      if ( mean_ < 12.0 ) // Use direct method.
      {
        if ( mean_ != oldm_ ) {
          oldm_ = mean_;
          g_ = Math.Exp( -mean_ );
        }
        result = -1;
        t = 1.0;
        // Counts how many uniforms can be multiplied before the product falls to e^-mean or below;
        // that count minus one is the result.
        do {
          ++result;
          t *= rand_();
        } while ( t > g_ );
      } else // Use rejection method.
       {
        // Cached by mean because the log and GammaLn calls cost more than a single draw.
        if ( mean_ != oldm_ ) {
          oldm_ = mean_;
          sq_ = Math.Sqrt( 2.0 * mean_ );
          alxm_ = Math.Log( mean_ );
          g_ = mean_ * alxm_ - GammaLn( mean_ + 1.0 );
        }
        while ( true ) {
          // The tangent of a uniform angle is Cauchy distributed, giving a Lorentzian comparison
          // function of width sqrt(2*mean) centred at the mean.
          double angle = Math.PI * rand_();
          y = Math.Tan( angle );
          t = sq_ * y + mean_;
          if ( !( t < 0.0 ) ) // Treat fractions by rejection.
           {
            t = Math.Floor( t );
            result = t;
            // The 0.9 factor keeps the acceptance ratio below 1 over the whole range.
            double em = 0.9 * ( 1.0 + y * y ) *
                        Math.Exp( t * alxm_ - GammaLn( t + 1.0 ) - g_ );
            if ( !( rand_() > em ) )
              break;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Returns a double precision random Poisson number.
    /// </summary>
    /// <returns>
    /// The next random Poisson number as a double precision value.
    /// </returns>
    public override double NextDouble() {
      return Next();
    }

    /// <summary>
    /// Returns a <c>DoubleComplex</c> type random Poisson number.
    /// </summary>
    /// <returns>
    /// The next random Poisson number as a <c>DoubleComplex</c> value.
    /// </returns>
    public override DoubleComplex NextDoubleComplex() {
      return new DoubleComplex( this.Next(), this.Next() );
    }

    #endregion

    #region Private Constants

    // default mean of RandGenPoisson
    private static double DEFAULT_MEAN = 1.0;

    #endregion Private Constants

    #region Names for serialization

    private const string MeanName = "Mean";
    private const string GName = "G";
    private const string SQName = "SQ";
    private const string ALXMName = "ALXM";
    private const string OldMName = "OldM";

    #endregion
    #region Private Fields

    private double g_;
    private double sq_;
    private double alxm_;
    #endregion Private Fields
  }
} // end namespace CenterSpace.NMath.Core
