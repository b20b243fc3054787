using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// Triangular random number generator.
  /// </summary>
  /// <remarks>
  /// This random number generator returns pseudo-random numbers 
  /// with triangular distribution between a given lower bound, upper
  /// bound, and mode.
  /// <para>
  /// The triangular distribution can be 
  /// thought of as a roof with the vertices at a minimum, maximum and mode.  
  /// The mode specifies the location of highest density of results and
  /// the interval between the lower and upper bounds 
  /// determines the range of possible values.
  /// </para>
  /// <para>
  /// Here <i>u</i> is a uniformly distributed 
  /// random number in <i>[0,1]</i>, <i>m</i> is the
  /// specified mode, <i>l</i> is the lower bound, <i>r</i> is
  /// the upper bound, <i>c = (m - l)/(r - l)</i>, and
  /// <i>d = (r - l)</i>.
  /// <code>
  /// if u &lt;= c then 
  ///    X = l + Sqrt( u * c ) * d 
  /// else 
  ///    X = r - Sqrt( (1-u)(1-c) ) * d
  /// </code>
  /// </para>
  /// </remarks>
  /// <example>
  /// This example demonstrates how to create a triangular random
  /// number generator with a specified seed.  It shows how 
  /// to fill a vector with five numbers and how to create a
  /// new vector with five numbers.
  /// <code>
  /// // Create a triangular random number generator with
  /// // lower bound 2, upper bound 7, mode 4 and seed 8765309.
  /// <see cref="RandGenTriangular">RandGenTriangular</see> randGen = 
  ///   new <see cref="RandGenTriangular" />( 2, 7, 4, 8765309 );
  /// 
  /// // Fill a DoubleVector with five numbers.
  /// DoubleVector v = new DoubleVector( 5 );
  /// randGen.Fill( v );
  /// Console.WriteLine( v.ToString( "F2" ) );
  /// 
  /// // Create a new DoubleVector with five numbers
  /// v = randGen.Next( 5 );
  /// Console.WriteLine( v.ToString( "F2" ) );
  /// </code>
  /// <i>Note that the ToString("F2") converts the numbers to a string representation
  /// that displays numbers with two places to the right of the decimal point.</i>
  /// </example>

  [Serializable]
  public class RandGenTriangular : RandomNumberGenerator
  {
    //Default values

    private static double DEFAULT_LOWER_BOUND = -1.0;
    private static double DEFAULT_UPPER_BOUND = 1.0;
    private static double DEFAULT_MODE = 0.0;

    #region Constructors
    /// <summary>
    /// Construct a triangular random number generator with lower bound -1,
    /// upper bound 1, mode 0, and a "random" seed.
    /// </summary>
    public RandGenTriangular()
      : this( DEFAULT_LOWER_BOUND, DEFAULT_UPPER_BOUND, DEFAULT_MODE )
    {
    }

    /// <summary>
    /// Construct a triangular random number generator with lower bound -1,
    /// upper bound 1, mode 0, and a specified seed.
    /// </summary>
    /// <param name="seed">The seed.</param>
    public RandGenTriangular( int seed )
      : this( DEFAULT_LOWER_BOUND, DEFAULT_UPPER_BOUND, DEFAULT_MODE, seed )
    {
    }

    /// <summary>
    /// Construct a triangular random number generator with the specified lower 
    /// bound, upper bound, mode, and a "random" seed.
    /// </summary>
    /// <param name="lb">The lower bound.</param>
    /// <param name="ub">The upper bound.</param>
    /// <param name="m">The mode.</param>
    public RandGenTriangular( double lb, double ub, double m )
      : this( lb, ub, m, new UniformRandomNumber( new RandGenMTwist().NextDouble ) )
    {
    }

    /// <summary>
    /// Construct a triangular random number generator with the specified
    /// lower bound, upper bound, mode and seed.
    /// </summary>
    /// <param name="lb">The lower bound.</param>
    /// <param name="ub">The upper bound.</param>
    /// <param name="m">The mode.</param>
    /// <param name="seed">The seed.</param>
    public RandGenTriangular( double lb, double ub, double m, int seed )
      : this( lb, ub, m, new UniformRandomNumber( new RandGenMTwist( seed ).NextDouble ) )
    {
    }

    /// <overloads>
    /// Construct a triangular random number generator.
    /// </overloads>
    /// <summary>
    /// Construct a triangular random number generator with lower bound -1,
    /// upper bound 1, mode 0 and the specified uniform random number 
    /// function.
    /// </summary>
    /// <param name="rand">
    /// The uniform random number function.
    /// </param>
    public RandGenTriangular( UniformRandomNumber rand )
      : this( DEFAULT_LOWER_BOUND, DEFAULT_UPPER_BOUND, DEFAULT_MODE, rand )
    {
    }

    /// <summary>
    /// Construct a triangular random number generator with specified 
    /// lower bound, upper bound, mode and the specified uniform random number 
    /// function.
    /// </summary>
    /// <param name="lb">The lower bound.</param>
    /// <param name="ub">The upper bound.</param>
    /// <param name="m">The mode.</param>
    /// <param name="rand">
    /// The uniform random number function.
    /// </param>
    public RandGenTriangular( double lb, double ub, double m, 
      UniformRandomNumber rand )
      : base( rand )
    {
      // The bounds are checked and may be swapped before the sampling constants are derived.
      SetParameters( lb, ub, m );
    }
    
    /// <summary>
    /// Deserializing constructor.
    /// </summary>
    /// <param name="si">The SerializationInfo that holds the serialized
    /// object data about the class being deserialized. </param>
    /// <param name="ctx">The StreamingContext that contains contextual
    /// information about the source or destination.</param>
    public RandGenTriangular( SerializationInfo si, StreamingContext ctx )
      : base( si, ctx )
    {
      // range_ and modeStd_ are not serialized but rebuilt by SetParameters from the three stored
      // values.
      SetParameters( si.GetDouble( LowerBoundName ),
        si.GetDouble( UpperBoundName ), si.GetDouble( ModeName ) );
    }
    #endregion // Constructors

    #region Properties

    /// <summary>
    /// Gets the lower bound.
    /// </summary>
    public double LowerBound
    {
      get { return lowerBound_; }
    }
    
    /// <summary>
    /// Gets the upper bound.
    /// </summary>
    public double UpperBound
    {
      get { return upperBound_; }
    }
    
    /// <summary>
    /// Gets the mode.
    /// </summary>
    public double Mode
    {
      get { return mode_; }
    }

    #endregion // Properties

    #region ICloneable Members

    /// <summary>
    /// Returns a new random number generator object with the same seed and sequence 
    /// as this random number generator.
    /// </summary>
    /// <returns>
    /// A new random number generator with the same seed and sequence  
    /// as this random number generator.
    /// </returns>
    public override object Clone()
    {
      // The default constructor sets up its own uniform source, which is then replaced with a
      // clone of this one.
      RandGenTriangular generator = new RandGenTriangular();
      generator.SetParameters( lowerBound_, upperBound_, mode_ );
      generator.UniformDeviateMethod = CloneUniform( rand_ );

      return generator;
    }
    #endregion
    
    #region IRandomNumberGenerator Members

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
    /// imaginary parts have a triangular distribution with the specified
    /// lower bound, upper bound and mode.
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

    #region ISerializable Members

    /// <summary>
    /// Serializes this RandGenTriangular.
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
      si.AddValue( LowerBoundName, lowerBound_ );
      si.AddValue( UpperBoundName, upperBound_ );
      si.AddValue( ModeName, mode_ );
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Returns a random number.
    /// </summary>
    public double Next()
    {
      double browsian = rand_();
      double number;
      // modeStd_ is the CDF at the mode, so u up to that value falls on the rising side of the
      // triangle.
      if( browsian <= modeStd_ )
      {
          // Inverse CDF on the rising side, sqrt(c·u); for lb 2, ub 7, mode 4, c = 0.4 and u = 0.1
          // give 0.2, so X = 2 + 5·0.2 = 3.
          number = Math.Sqrt( modeStd_ * browsian );
      }
      else
      {
          // Inverse CDF on the falling side, measured back from the upper bound.
          number = 1.0 - Math.Sqrt( ( 1.0-modeStd_ ) * ( 1.0 - browsian ) );
      }

      return lowerBound_ + range_ * number;
    }

    /// <summary>
    /// Returns a random number.
    /// </summary>
    public override double NextDouble()
    {
      return Next();
    }

    /// <summary>
    /// Sets the lower bound, upper bound and mode for the distribution.
    /// </summary>
    /// <remarks>
    /// If <paramref name="ub"/> is less than <paramref name="lb"/> then
    /// the values of <paramref name="ub"/> and <paramref name="lb"/> are
    /// swapped.
    /// </remarks>
    /// <param name="lb">The lower bound.</param>
    /// <param name="ub">The upper bound.</param>
    /// <param name="m">The mode.</param>
		public void SetParameters(double lb, double ub, double m)
    {
      // Equal values would give range_ = 0 or a zero-width side, and modeStd_ would then be a
      // division by zero or an edge case of the sampler.
      if (ub == lb || ub == m || m == lb)
        throw new InvalidArgumentException(string.Format(
          "Lower bound, {0}, upper bound, {1}, and mode, {2}, must all be distinct.",
          lb, ub, m));

      // The swap happens before the mode check so the check runs against the ordered bounds.
      if (ub < lb)
      {
        double tempbound = ub;
        ub = lb;
        lb = tempbound;
      }

      if (m < lb || m > ub)
        throw new InvalidArgumentException(string.Format(
          "Mode, {0}, must be between the lower bound, {1}, and the upper bound, {2}.",
          m, lb, ub));
        
      lowerBound_ = lb;
      upperBound_ = ub;
      mode_ = m;

			// Pre-compute some constants needed for sampling
      range_ = upperBound_ - lowerBound_;
      // modeStd_ lies strictly between 0 and 1, because the mode is distinct from and between the
      // bounds.
      modeStd_ = ( mode_ - lowerBound_ ) / range_;
    }

    /// <summary>
    /// Returns a complex random number whose real and imaginary parts
    /// have a triangular distribution.
    /// </summary>
    public override DoubleComplex NextDoubleComplex()
    {
      return new DoubleComplex( Next(), Next() );
    }

    #endregion // Public methods

    #region Private Constants

    // Serialization names. 	  
    private const string LowerBoundName = "LowerBound";
    private const string UpperBoundName = "UpperBound";
    private const string ModeName = "Mode";

    // The lower bound
    private double lowerBound_;
    // The upper bound
    private double upperBound_;
    // The mode
    private double mode_;

    // Pre-compute constants for sampling
    private double modeStd_, range_;

    #endregion // Private Constants
  }

}
