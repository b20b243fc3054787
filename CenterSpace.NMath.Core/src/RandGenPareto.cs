using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// A class for working with Pareto distributions.
  /// </summary>
  /// <seealso cref="ParetoProperties">ParetoProperties Class</seealso>
  /// <seealso cref="ParetoDistribution">ParetoDistribution Class</seealso>
  /// 
  // The Pareto is defined as being at least 1.
  // Pareto[c] = (1/X)^(1/c) where X is uniform in [0, 1]
  // Pareto[c] = Exp[-Log[X]/c]
  // Pareto[1] = (1/X)
  // Or, equivalently, Pareto->Exp[-Log[X]/c]
  //
  // Warning: Lower values of c result in a "heavy tail".
  // For certain values of c, the Mean and Variance of
  // the distribution are infinite.
  //

  [Serializable]
  public class RandGenPareto : RandomNumberGenerator
  {

    /// <summary>
    /// Constructs a random number generator for the Pareto distribution using
    /// the Mersenne Twister algorithm for generating uniform random numbers.
    /// </summary>
    /// <remarks>
    /// The default shape parameter is 1.0.
    /// </remarks>
    public RandGenPareto( ) : this( DEFAULT_C_PARAMETER )
    {
    }

    /// <summary>
    /// Constructs a random number generator for the pareto distribution with
    /// the given seed.
    /// </summary>
    /// <param name="seed">The given seed.</param>
    /// <remarks>
    /// The default shape parameter is 1.0.
    /// </remarks>
    public RandGenPareto( int seed ) : this( DEFAULT_C_PARAMETER, seed )
    {
    }

    /// <summary>
    /// Constructs a random number generator for the Pareto distribution using
    /// the given shape parameter and the Mersenne Twister algorithm for generating
    /// uniform random numbers.
    /// </summary>
    /// <param name="c">Pareto shape parameter.</param>
    /// <exception cref="InvalidArgumentException">If the shape parameter is less
    /// than or equal to zero.</exception>
    public RandGenPareto( double c )
      : this( c, new RandomNumberGenerator.UniformRandomNumber( new RandGenMTwist( ).NextDouble ) )
    {
    }

    /// <summary>
    /// Constructs a random number generator for the Pareto distribution using
    /// the given shape and seed.
    /// </summary>
    /// <param name="c">Pareto shape parameter.</param>
    /// <param name="seed">The seed.</param>
    /// <exception cref="InvalidArgumentException">If the shape parameter is less
    /// than or equal to zero.</exception>
    public RandGenPareto( double c, int seed )
      : this( c, new RandomNumberGenerator.UniformRandomNumber( new RandGenMTwist( seed ).NextDouble ) )
    {
    }

    /// <summary>
    /// Constructs a random number generator for the Pareto distribution using
    /// the default shape parameter and the given method for generating uniform
    /// random numbers.
    /// </summary>
    /// <param name="rand">Method for generating uniform random numbers on the
    /// interval [0, 1].</param>
    /// <remarks>
    /// The default shape parameter is 1.0.
    /// </remarks>
    public RandGenPareto( RandomNumberGenerator.UniformRandomNumber rand )
      : this( DEFAULT_C_PARAMETER, rand )
    {
    }

    /// <summary>
    /// Constructs a random number generator for the Pareto distribution using
    /// the given shape parameter and the given uniform random number generator.
    /// </summary>
    /// <param name="c">Pareto shape parameter.</param>
    /// <param name="rand">Method for generating uniform random numbers on the
    /// interval [0, 1].</param>
    /// <exception cref="InvalidArgumentException">If the shape parameter is less
    /// than or equal to zero.</exception>
    public RandGenPareto(double c, 
      RandomNumberGenerator.UniformRandomNumber rand )
      : base( rand )
    {
      // A shape of c <= 0 is rejected; c = 0 would make the exponent -1/c divide by zero.
      if( c <= 0 )
      {
        throw new InvalidArgumentException( string.Format(
          "Pareto shape parameter {0} <= 0 not allowed.", c ) );
      }

      c_ = c;
    }


    #region ISerializable Implementation
    /// <summary>
    /// Serialization constructor.
    /// </summary>
    public RandGenPareto( SerializationInfo si, StreamingContext ctx )
      : base( si, ctx )
    {
      c_ = si.GetDouble( CName );
    }
    #endregion ISerializable Implementation

    /// <summary>
    /// Gets and Sets the shape parameter
    /// </summary>
    public double C
    {
      get
      {
        return c_;
      }

      set
      {
        if( value <= 0 )
        {
          throw new InvalidArgumentException( string.Format(
            "Pareto shape parameter {0} <= 0 not allowed.", value ) );
        }

        c_ = value;

      }
    }

    /// <summary>
    /// Returns a deep copy of the <see cref="RandGenPareto"/>.
    /// </summary>
    /// <returns>A deep copy of the <see cref="RandGenPareto"/>.</returns>
    public override object Clone( )
    {
      // This goes through the default constructor, which first makes a Mersenne Twister generator;
      // it is then replaced by a clone of this generator's uniform source.
      RandGenPareto c = new RandGenPareto( );

      c.c_ = c_;
      // Cloning the uniform source gives the copy its own random stream rather than sharing this
      // one.
      c.UniformDeviateMethod = CloneUniform( rand_ );

      return c;
    }

    public override void Fill( double[ ] v )
    {
      for( int i = 0; i < v.Length; ++i )
      {
        v[ i ] = Next( );
      }
    }


    public override void Fill( DoubleComplex[ ] v )
    {
      for( int i = 0; i < v.Length; ++i )
      {
        // Each complex value uses two draws, real part first and imaginary part second.
        v[ i ] = new DoubleComplex( Next( ), Next( ) );
      }
    }

    #region ISerializable Implementation

    public override void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      base.GetObjectData( si, ctx );

      si.AddValue( CName, c_ );
    }

    #endregion ISerializable Implementation

    /// <summary>
    /// Returns the next pseudo-random, Pareto distributed double-precision real number with the given
    /// shape parameter.
    /// </summary>
    /// <returns>A pseudo-random, Pareto distributed double-precision real number with the given
    /// shape parameter.</returns>
    public double Next( )
    {
      // The inverse transform gives U^(-1/c), which is at least 1 for U in (0, 1]. For example,
      // with c = 2 and U = 0.25 the result is 2. A draw of U = 0 gives positive infinity.
      return Math.Pow( rand_( ), -1 / c_ );
    }

    public override double NextDouble()
    {
      return Next();
    }

    public override DoubleComplex NextDoubleComplex()
    {
      return new DoubleComplex(Next(), Next());
    }

    #region Private Data Members
    private const string CName = "C";

    /// <summary>
    /// This is a static field, not a const, so it can be changed at run time and would change the
    /// default shape for every later instance.
    /// </summary>
    private static double DEFAULT_C_PARAMETER = 1.0;

    private double c_;
    #endregion Private Data Members

  }
}
