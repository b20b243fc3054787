using System;
using System.Linq;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// Gamma random number generator.
  /// </summary>
  /// <remarks>
  /// It returns pseudo random numbers
  /// with a gamma distribution of a specified order and scale 
  /// factor.
  /// <para>
  /// Gamma distributions are most commonly used to model waiting 
  /// times.  For example, the Gamma(1,1) distribution gives the
  /// distribution of waiting times until the first change in a 
  /// Poisson process where events arrive at a rate of one per unit 
  /// time. The order represents the number of such events for
  /// which to wait before returning.  The scale is the factor
  /// by which the rate of events is scaled.
  /// </para>
  /// <para>
  /// An order of one yields an exponential deviate; other orders are
  /// generated with rejection methods.
  /// </para>
  /// </remarks>
  /// <example>
  /// This example demonstrates how to create a gamma random
  /// number generator with a specified seed.  It shows how 
  /// to fill a vector with five numbers and how to create a
  /// new vector with five numbers.
  /// <code>
  /// // Create a gamma random number generator with seed 8765309.
  /// <see cref="RandGenGamma">RandGenGamma</see> randGen = new <see cref="RandGenGamma" />( 8765309 );
  /// 
  /// // Fill a DoubleVector with five numbers.
  /// DoubleVector v = new DoubleVector( 5 );
  /// randGen.Fill( v );
  /// Console.WriteLine( v );
  /// 
  /// // Create a new DoubleVector with five numbers
  /// v = randGen.Next( 5 );
  /// Console.WriteLine( v );
  /// 
  /// </code>
  /// </example>

  [Serializable]
  public class RandGenGamma : RandomNumberGenerator
  {
    private static double DEFAULT_ORDER = 1;
    private static double DEFAULT_SCALE = 1;

    #region Constructors

    /// <summary>
    /// Construct a gamma random number generator with order 1, 
    /// scale 1 and a "random" seed.
    /// </summary>
    public RandGenGamma() : this( DEFAULT_ORDER, DEFAULT_SCALE ) { }

    /// <summary>
    /// Construct a gamma random number generator with order 1, 
    /// scale 1 and a specified seed.
    /// </summary>
    /// <param name="seed">The seed.</param>
    public RandGenGamma( int seed ) : this( DEFAULT_ORDER, DEFAULT_SCALE, seed ) { }

    /// <summary>
    /// Construct a gamma random number generator with a specified
    /// <see cref="Order">order</see>, scale 1, and a "random" seed.
    /// </summary>
    /// <param name="order">The order.</param>
    public RandGenGamma( double order ) : this( order, DEFAULT_SCALE ) { }

    /// <summary>
    /// Construct a gamma random number generator with a specified
    /// <see cref="Order">order</see>, scale 1, and a specified seed.
    /// </summary>
    /// <param name="order">The order.</param>
    /// <param name="seed">The seed.</param>
    public RandGenGamma( double order, int seed ) : this( order, DEFAULT_SCALE, seed ) { }

    /// <summary>
    /// Construct a gamma random number generator with a specified
    /// <see cref="Order">order</see>, a specified
    /// <see cref="Scale">scale factor</see>, and a "random" seed.
    /// </summary>
    /// <param name="order">The order.</param>
    /// <param name="scale">The scale factor.</param>
    public RandGenGamma( double order, double scale ) : this( order, scale, new UniformRandomNumber( new RandGenMTwist().NextDouble ) ) { }

    /// <summary>
    /// Construct a gamma random number generator with a specified
    /// <see cref="Order">order</see>, a specified
    /// <see cref="Scale">scale factor</see>, and specified seed.
    /// </summary>
    /// <param name="order">The order.</param>
    /// <param name="scale">The scale factor.</param>
    /// <param name="seed">The seed.</param>
    public RandGenGamma( double order, double scale, int seed ) : this( order, scale, new UniformRandomNumber( new RandGenMTwist( seed ).NextDouble ) ) { }

    /// <summary>
    /// Construct a gamma random number generator with the specified 
    /// uniform random number function.
    /// </summary>
    /// <param name="rand">
    /// The uniform random number function.
    /// </param>
    public RandGenGamma( UniformRandomNumber rand ) : this( DEFAULT_ORDER, rand )
    {
    }

    /// <summary>
    /// Construct a gamma random number generator with specified
    /// <see cref="Order">order</see> and the specified 
    /// uniform random number function.
    /// </summary>
    /// <param name="order">The order.</param>
    /// <param name="rand">
    /// The uniform random number function.
    /// </param>
    public RandGenGamma( double order, UniformRandomNumber rand )
      : this( order, DEFAULT_SCALE, rand )
    {
    }

    /// <summary>
    /// Construct a gamma random number generator with specified
    /// <see cref="Order">order</see>,  a specified
    /// <see cref="Scale">scale factor</see>,
    /// and specified uniform random number function.
    /// </summary>
    /// <param name="order">The order.</param>
    /// <param name="scale">The scale factor.</param>
    /// <param name="rand">
    /// The uniform random number function.
    /// </param>
    public RandGenGamma( double order, double scale, UniformRandomNumber rand )
      : base( rand )
    {
      // Order and scale must be set before SetConstants, which derives every sampling constant
      // from order_.
      order_ = order;
      scale_ = scale;

      // Compute constants
      SetConstants();
    }

    /// <summary>
    /// Deserializing constructor.
    /// </summary>
    /// <param name="si">The SerializationInfo that holds the serialized
    /// object data about the class being deserialized. </param>
    /// <param name="ctx"> The StreamingContext that contains contextual
    /// information about the source or destination.</param>
    public RandGenGamma( SerializationInfo si, StreamingContext ctx )
      : base( si, ctx )
    {
      // The derived constants are not serialized, so they are rebuilt from the restored order_.
      order_ = si.GetDouble( OrderName );
      scale_ = si.GetDouble( ScaleName );

      SetConstants();
    }

    /// <summary>
    /// Private constructor called by Clone.
    /// </summary>
    RandGenGamma( bool ignore )
    {
    }
    #endregion // Constructors

    #region Properties

    /// <summary>
    /// Get/Set the order of the gamma distribution.
    /// </summary>
    public double Order
    {
      get { return order_; }
      set
      {
        order_ = value;
        // A_, B_, Q_ and C_ depend on order_, so they are recomputed on every change.
        SetConstants();
      }
    }

    /// <summary>
    /// Get/Set the scale factor of the gamma distribution.
    /// </summary>
    public double Scale
    {
      get { return scale_; }
      set
      {
        scale_ = value;
        // No derived constant uses scale_; recomputing here only keeps the setters alike.
        SetConstants();
      }
    }


    #endregion // Properties

    #region ICloneable Members

    /// <summary>
    /// Returns a new random number generator object with the same seed 
    /// and order/scale parameters as this random number generator.
    /// </summary>
    /// <returns>
    /// A new random number generator with the same seed and sequence  
    /// as this random number generator.
    /// </returns>
    public override object Clone()
    {
      // The boolean constructor skips SetConstants and the default uniform source, both of which
      // are set below.
      RandGenGamma generator = new RandGenGamma( false );
      generator.order_ = order_;
      generator.scale_ = scale_;
      // The uniform source is cloned so the copy reproduces this generator's sequence without
      // advancing it.
      generator.UniformDeviateMethod = CloneUniform( rand_ );
      generator.SetConstants();

      return generator;
    }
    #endregion

    #region ISerializable Members

    /// <summary>
    /// Serializes this RandGenGamma.
    /// </summary>
    /// <param name="si">The SerializationInfo that holds the serialized
    /// object data about the class being deserialized. </param>
    /// <param name="ctx">The StreamingContext that contains contextual
    /// information about the source or destination.</param>
    /// <remarks>
    /// This method is not meant to be called directly.  It is part of the
    /// support for the .NET Framework's binary serialization methods.
    /// This method is used by .NET's serialization formatter to serialize the object.
    /// </remarks>
    public override void GetObjectData( SerializationInfo si,
      StreamingContext ctx )
    {
      base.GetObjectData( si, ctx );
      si.AddValue( OrderName, order_ );
      si.AddValue( ScaleName, scale_ );
    }

    #endregion

    #region IRandomNumberGeneratorImpl Member

    /// <summary>
    /// Fill the specified vector with random numbers.
    /// </summary>
    /// <param name="v">The vector to fill.</param>
    public override void Fill( double[] v )
    {
      for ( int i = 0; i < v.Length; i++ )
      {
        v[i] = Next();
      }
    }

    /// <summary>
    /// Fill the complex vector c with random numbers.
    /// </summary>
    /// <param name="v">The complex vector, c, to fill.</param>
    /// <remarks>
    /// <para>
    /// This method produces complex random numbers where the real and
    /// imaginary parts are gamma distributed with the specified order
    /// and scale factor.
    /// </para>
    /// </remarks>
    public override void Fill( DoubleComplex[] v )
    {
      for ( int i = 0; i < v.Length; i++ )
      {
        v[i] = new DoubleComplex( Next(), Next() );
      }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Returns the next gamma deviate.
    /// </summary>
    public double Next()
    {
      double randGen1, randGen2;
      // For order below 1 a rejection method splits the proposal at 1: a power law below 1 and an
      // exponential tail above.
      if ( order_ < 1 )
      {
        while ( true )
        {
          // C_ = 1 + order/e is the total mass of the two parts; for order 0.5, C_ is about 1.18,
          // so randGen1 > 1 about 15% of the time.
          randGen1 = C_ * rand_();
          if ( randGen1 > 1 )
          {
            // Inverts the tail part of the proposal so that randGen2 > 1.
            randGen2 = 1 - Math.Log( 1 + ( 1 - randGen1 ) /
              ( order_ / Math.E ) );

            // Tail acceptance uses x^(order-1), the part of the gamma density the proposal leaves
            // out there.
            if ( rand_() <= Math.Pow( randGen2, order_ - 1 ) )
            {
              break;
            }
          }
          else
          {
            // Below 1 the proposal is x^order, inverted by taking the 1/order power; acceptance
            // then uses e^(-x).
            randGen2 = Math.Pow( randGen1, 1 / order_ );
            if ( rand_() <= Math.Exp( -randGen2 ) )
            {
              break;
            }
          }
        }

        return ( scale_ * randGen2 );
      }
      else if ( order_ == 1 )
      {
        // Order 1 is the exponential distribution, sampled by inversion; rand_() returning 0 gives
        // positive infinity.
        return -scale_ * Math.Log( rand_() );
      }
      else // order > 1
      {
        // For order above 1 a rejection method proposes through a logistic transform of U2 and
        // uses two acceptance tests.
        double U2, X, Y, Z, S;

        do
        {
          U2 = rand_();
          randGen1 = rand_();
          // U2 of exactly 0 or 1 makes the log infinite, so the uniform source is expected to stay
          // inside (0, 1).
          Y = A_ * Math.Log( U2 / ( 1 - U2 ) );
          X = order_ * Math.Exp( Y );
          Z = U2 * U2 * randGen1;
          S = B_ + Q_ * Y - X;
        } while ( !( S + D_ - T_ * Z >= 0 ) && !( S >= Math.Log( Z ) ) );

        return ( scale_ * X );
      }
    }

    /// <summary>
    /// Returns a random number.
    /// </summary>
    public override double NextDouble()
    {
      return Next();
    }
    #endregion // IRandomNumberGenerator Method

    // Sets all variables needed to compute next variate that arise
    // from the order and scale parameters.
    private void SetConstants()
    {
      // A_ is used only when order exceeds 1; for order below 0.5 the square root argument is
      // negative and A_ becomes NaN, which is harmless because those orders take the other branch.
      A_ = 1.0 / Math.Sqrt( 2.0 * order_ - 1.0 );
      B_ = order_ - Math.Log( 4.0 );
      Q_ = order_ + 1.0 / A_;
      // T_ and D_ do not depend on order; D_ = 1 + ln 4.5, about 2.504.
      T_ = 4.5;
      D_ = 1.0 + Math.Log( T_ );
      // C_ is used only in the order-below-1 branch.
      C_ = 1.0 + order_ / Math.E;
    }

    /// <summary>
    /// Returns a complex random number whose real and imaginary parts
    /// are gamma distributed.
    /// </summary>
    public override DoubleComplex NextDoubleComplex()
    {
      return new DoubleComplex( Next(), Next() );
    }

    // Serialization name. 	  
    private const string OrderName = "Order";
    private const string ScaleName = "Scale";

    // The order
    private double order_;
    // The scale factor
    private double scale_;

    #region Constants

    private double A_, B_, Q_, T_, D_, C_;

    #endregion // Constants
  }

}
