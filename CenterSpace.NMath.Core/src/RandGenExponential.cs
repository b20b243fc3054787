using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
  /// <summary>A random number generator which generates exponentially distributed  
  /// random numbers with parameter lambda.</summary>
  /// <remarks>
  /// <para>
  /// This random number generator generates exponential random numbers with the
  /// distribution, p, defined by,
  /// <pre>
  ///     p(x) = lambda * exp( -lambda * x )    (Equation 1)
  ///
  /// Thus,
  ///
  ///            Exp( -lambda * x ), if x >=0 and zero otherwise,
  /// P(x) = 
  ///            0,                  otherwise.
  /// </pre>
  /// </para>
  /// <para>
  /// <b>algorithm. </b>
  /// The algorithm used is to invert the cumulative distribution
  /// function. Take a uniformly distributed random variable, <c>U</c>
  /// on <c>(0, 1)</c>(our mean zero generator). Then we need to find <c>x</c>
  /// such that <c>U = integral from {-infin} to {x}{ p(y) dy }</c>. After 
  /// calculating the integral in equation 1 we get  
  /// <pre>
  ///                  x = -ln( U ) / lambda.
  /// </pre>
  /// One can show that <c>U</c> and <c>1-U</c> have the same distribution, so we 
  /// interpret as follows; Let <c>R</c> be a uniformly distributed random 
  /// variable on the interval <c>(-1, 1)</c>, then
  /// <pre>
  ///                  x = -ln( (U+1)/2 ) / lambda
  /// </pre>
  /// is a an exponential random variable with parameter lambda. This version
  /// is used because the period of <see cref="RandGenMinStd"/> plus the
  /// period of <see cref="RandGenMinStdShuffle"/> is just under <c>2^31</c>,
  /// whereas if we used the standard inversion method, we would need to take
  /// random numbers very close to zero, which would reduce the period of the 
  /// generator. So <c>(U+1)/2</c> is a mean 0.5, uniformly distributed random 
  /// variable on the interval <c>(0, 1)</c> just like <c>U</c>. But we can get 
  /// it without taking values close to zero.  
  /// </para>
  /// <para>
  /// <b>random numbers. </b>
  /// There are four basic ways to get exponential variates, i.e. one can call any
  /// of the following methods:
  ///   <list type="bullet">
  ///     <item><description>Next()</description></item>
  ///     <item><description>NextDouble()</description></item>
  ///     <item><description>NextDoubleComplex()</description></item>
  ///     <item><description>Fill(double[] v)</description></item>
  ///     <item><description>Fill(DoubleComplex[] v)</description></item>
  ///   </list>
  /// </para>
  /// <para>
  /// <b>related iterators. </b>
  /// <see cref="RandomNumberGenerator.NextDoubleFunction()"/> is derived from
  /// the <see cref="RandomNumberGenerator"/> base class.
  /// </para>
  /// <para>
  /// <b>references. </b>
  /// For further reference, refer to the following web address containing an
  /// article about exponential random number generation and the Ziggurat
  /// algorithm, as well as implementation source code.
  /// <pre>
  ///     http://www.jstatsoft.org/v05/i08     
  /// </pre>
  /// </para>
  /// </remarks> 
  [Serializable]
  public class RandGenExponential : RandomNumberGenerator
  {
    // for serialization...
    private const string LambdaName = "Lambda";

    /// <summary>
    /// Constructs a random number generator with the default parameter,
    /// <paramref name="lambda" />.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The default number generator for the uniform variate upon which this 
    /// exponential generator is built is <see cref="RandGenMTwist"/>.
    /// </para>
    /// <para>
    /// The random number generator chosen must provide the <c>NextDouble()</c> 
    /// method. If one wishes to use a different mean zero uniform number generator,
    /// refer to <see cref="RandGenExponential(double)"/>.
    /// </para>
    /// </remarks>
    public RandGenExponential()
      : this( DEFAULT_LAMBDA ) { }

    /// <summary>
    /// Constructs a random number generator with the default parameter
    /// and seeds from a given seed.
    /// </summary>
    /// <param name="seed">The seed value for the default mean zero
    /// uniform generator. </param>
    ///
    /// <remarks>
    /// <para>
    /// The default number generator for the uniform variate upon which this 
    /// exponential generator is built is <see cref="RandGenMTwist"/>, The seed
    /// is passed on to <c>RandGenMTwist</c> and overrides the default seed of the
    /// mean-zero uniform generator that is used in the generation of the exponential
    /// numbers.
    /// </para>
    /// <para>
    /// The random number generator chosen must provide a constructor with an int seed
    /// argument and the <c>NextDouble()</c> method.  If one wishes to use a different
    /// mean zero uniform number generator, refer to
    /// <see cref="RandGenExponential(double)"/>.
    /// </para>
    /// </remarks>
    public RandGenExponential( int seed )
      : this( DEFAULT_LAMBDA, seed ) { }

    /// <summary>Constructs a random number generator with a given 
    /// parameter, <paramref name="lambda" />. </summary>
    ///
    /// <param name="lambda">The value of the parameter of the exponential
    /// random number generator. </param>
    /// 
    /// <remarks>
    /// <para>
    /// The default number generator for the uniform variate upon which this 
    /// exponential generator is built is <see cref="RandGenMTwist"/>.
    /// </para>
    /// <para>
    /// The random number generator chosen must provide the <c>NextDouble()</c> 
    /// method. If one wishes to use a different mean zero uniform number generator,
    /// refer to <see cref="RandGenExponential(double, RandomNumberGenerator.UniformRandomNumber)"/>.
    /// </para>
    /// </remarks>
    public RandGenExponential( double lambda )
      : this( lambda, new UniformRandomNumber( new RandGenMTwist().NextDouble ) ) { }

    /// <summary>Constructs a random number generator with a given 
    /// parameter, <paramref name="lambda" />, and gives a seed to the internal
    /// mean-zero uniform generator. </summary>
    ///
    /// <param name="lambda">The value of the parameter of the exponential
    /// random number generator. </param>
    /// <param name="seed">The seed value for the default uniform generator.</param>
    /// 
    /// <remarks>
    /// <para>
    /// The default number generator for the uniform variate upon which this 
    /// exponential generator is built is <see cref="RandGenMTwist"/>. The seed
    /// is passed on to <c>RandGenMTwist</c> and overrides the default seed
    /// of the mean-zero uniform generator that is used in the generation of the standard
    /// normal numbers.
    /// </para>
    /// <para>
    /// The random number generator chosen must provide a constructor with an int seed
    /// argument and the <c>NextDouble()</c> method.  If one wishes to use a different
    /// mean zero uniform number generator, refer to
    /// <see cref="RandGenExponential(double, RandomNumberGenerator.UniformRandomNumber)"/>.
    /// </para>
    /// </remarks>
    public RandGenExponential( double lambda, int seed )
      : this( lambda, new UniformRandomNumber( new RandGenMTwist( seed ).NextDouble ) ) { }

    /// <summary>Constructs a random number generator with the default parameter,
    /// <paramref name="lambda"/>, and a user given mean-zero uniform distributed 
    /// random number generator.</summary>
    /// <param name="rand">User specified mean-zero uniform random number generator.</param>
    /// <remarks>
    /// <para>
    /// The default number generator for the uniform variate upon which this 
    /// exponential generator is built is <see cref="RandGenMTwist"/>. If you
    /// wish to use a different uniform external random number generator, use this
    /// constructor.
    /// </para>
    /// <para>
    /// The random number generator chosen must provide the <c>NextDouble()</c> 
    /// method. If one wishes to use a different mean zero uniform number generator,
    /// refer to <see cref="RandGenExponential(double)"/>.
    /// </para>
    /// </remarks>
    public RandGenExponential( UniformRandomNumber rand )
      : this( DEFAULT_LAMBDA, rand ) { }

    // default lambda parameter
    private static double DEFAULT_LAMBDA = 1.0;

    // the exponential's lambda parameter
    private double lambda_ = 1.0;

    /// <summary>Constructs an exponentially distributed random number generator given 
    /// a value for the parameter, <paramref name="lambda" />, and a user given mean-zero 
    /// uniform random number generator. </summary>
    /// <param name="lambda">The parameter for the exponential distribution.</param>
    /// <param name="rand">User specified mean-zero uniform random number generator.</param>
    /// <remarks>
    /// <para>
    /// The default number generator for the uniform variate upon which this 
    /// exponential generator is built is <see cref="RandGenMTwist"/>. If you
    /// wish to use a different uniform external random number generator, use this
    /// constructor.
    /// </para>
    /// <para>
    /// The random number generator chosen must provide the <c>NextDouble()</c> 
    /// method. If one wishes to use a different mean zero uniform number generator,
    /// refer to <see cref="RandGenExponential(double)"/>.
    /// </para>
    /// </remarks>
    public RandGenExponential( double lambda,
                               UniformRandomNumber rand )
      : base( rand )
    {
      // Lambda is stored unchecked. Next divides by it, so zero gives infinite values and a
      // negative value gives non-positive ones.
      lambda_ = lambda;
    }

    /// <summary>Deserializes a random number generator.</summary> 
    public RandGenExponential( SerializationInfo si,
                               StreamingContext ctx )
      : base( si, ctx )
    {
      // The base constructor restores the uniform generator state, and this line adds only lambda.
      lambda_ = si.GetDouble( LambdaName );
    }

    /// <summary>The exponential distribution parameter, lambda. </summary>
    ///
    /// <remarks>
    /// <para> Lambda must be greater than zero. </para>
    /// </remarks>
    public double Lambda
    {
      get
      {
        return lambda_;
      }
      set
      {
        // This setter does no check either, so keeping Lambda greater than zero is up to the
        // caller.
        lambda_ = value;
      }
    }

    /// <summary>Creates a copy of this RandGenExponential object.@</summary>
    /// 
    /// <remarks>
    /// <para>This method allocates memory for a <c>RandGenExponential</c> object 
    /// and initializes it to the values of this random number generator.
    /// It returns the allocated copy.</para>
    ///
    /// <para>If the external random number generator (if supplied) implements
    /// <c>IClnoeable</c> interface then the cloned version of the this
    /// distribution's random number generator is also assigned to the clone.
    /// Otherwise, both <c>RandGenExponential</c> objects will share the same 
    /// simulator.</para>
    /// 
    /// <para>This member function overrides <c>Object.Clone( )</c>.</para>
    /// </remarks>
    public override object Clone()
    {
      // The default constructor creates its own RandGenMTwist, which is replaced below by a
      // generator derived from this one.
      RandGenExponential result = new RandGenExponential();

      // Save the parameter
      result.lambda_ = lambda_;

      // Clone the distribution's uniform number generator

      // There is only a problem if the uniform number generator is not a
      // static method and happens to hold a random number generator data
      // member.
      if ( rand_.Target != null && rand_.Target is ICloneable )
      {
        // The delegate is rebound by method name to a clone of its target, so the copy draws from
        // independent state that starts where this generator stands. The method name must exist on
        // the cloned target's type.
        result.UniformDeviateMethod =
              (UniformRandomNumber) Delegate.CreateDelegate
             (
                typeof( UniformRandomNumber ),
                ( (ICloneable) ( rand_.Target ) ).Clone(),
                rand_.Method.Name
             );
      }
      else
      {
        // For a static method or a target that cannot be cloned, the cloned delegate still points
        // at the same target, so both generators consume one shared stream.
        result.UniformDeviateMethod = (UniformRandomNumber) rand_.Clone();
      }

      return result;
    }

    /// <summary>Collects the state of this Object and returns it.</summary> 
    /// <param name="si">A SerializationInfo to fill with data.</param>
    /// <param name="ctx">A StreamingContext specifying the source or
    /// destination.</param>  
    public override void GetObjectData( SerializationInfo si,
                                        StreamingContext ctx )
    {
      base.GetObjectData( si, ctx );
      si.AddValue( LambdaName, lambda_ );
    }

    /// <summary> Create a fixed size vector of pseudo-random numbers
    /// from an exponential distribution with a given &lambda;. </summary>
    ///
    /// <remarks>
    /// <para>
    /// The length of the passed vector might not be a multiple of two, that
    /// is, it may have a fractional part. In that case, if one were to ask for
    /// the next quantity of pseudo-random numbers, the second calculated deviate
    /// will not be discarded upon each two calls to the
    /// <c>RandGenExponential::Next(void)</c> function. In contrast, If one
    /// asked for a <c>DoubleComplex</c> valued vector, the second deviate would
    /// be discarded after each two deviates are returned.</para>
    /// </remarks>         
    public override void Fill( double[] v )
    {
      for ( int i = 0; i < v.Length; i++ )
      {
        // Each element takes exactly one uniform draw, so filling n doubles advances the uniform
        // generator n times.
        v[ i ] = Next();
      }
    }

    /// <summary> Create a fixed size vector of pseudo-random numbers
    /// from an exponential distribution with a given &lambda;. </summary>
    ///
    /// <remarks>
    /// <para>The return is a complex vector of pseudo-random numbers.
    /// The <c>DoubleComlex</c> return value is <c>x + i * y</c>, where x and y
    /// are pseudo-random numbers. That is, <c>Re(DoubleComplex) = x,
    /// Im(cDoubleComplexomplex) = y</c>. Thus, <c>x</c> and <c>y</c> are
    /// <c>NOT</c> dependent random variables. Rather, they are just two numbers
    /// pulled from the sequence of <c>RandGenExponential::Next()</c> random 
    /// numbers.</para>
    /// </remarks>
    public override void Fill( DoubleComplex[] v )
    {
      for ( int i = 0; i < v.Length; i++ )
      {
        // C# evaluates arguments left to right, so the real part always takes the earlier draw.
        // Each element uses two draws.
        v[ i ] = new DoubleComplex( Next(), Next() );
      }
    }

    /// <summary>Next pseudo-random number from exponential distribution.</summary>
    /// 
    /// <remarks> This function takes a pseudo-random number from a standard
    /// exponential distribution with parameter
    /// <see cref="RandGenExponential.Lambda"/> (<c>lambda</c>).
    /// For details of the algorithm, see 
    /// <see cref="RandGenExponential"/></remarks>
    public double Next()
    {
      // uniform deviate on (-1, 1)
      double rand = 2.0 * rand_() - 1.0;

      // transform to uniform deviate on (0, 1)
      double u01 = ( rand + 1.0 ) / 2.0;

      // return exponential deviate
      return -Math.Log( u01 ) / lambda_;
    }

    /// <summary>Generate pseudo-random numbers from an exponential
    /// distribution.</summary>
    ///
    /// <returns>The pseudo-random number in the form of a <c>double</c>.
    /// </returns>
    ///
    /// <remarks>This function operates at the same speed as the function
    /// <see cref="Next"/>. It is implemented because this is one of the types
    /// of basic sampling, see <see cref="RandGenExponential"/>.</remarks>
    public override double NextDouble()
    {
      // This is the same draw as Next, exposed through the base-class contract.
      return Next();
    }

    /// <summary>Generate pseudo-random numbers from an exponential
    /// distribution.</summary> 
    ///
    /// <returns>The pseudo-random number in the form of a
    /// <c>DoubleComplex</c>.</returns>
    ///
    /// <remarks>This function operates at approximately twice the speed as
    /// the function <see cref="Next"/>. It is implemented because this is 
    /// one of the types of basic sampling, see <see cref="RandGenExponential"/>.
    /// The exponential deviate <c>Next()</c> is calculated twice, and the 
    /// two normal deviates are used in the construction of the complex number
    /// which is returned. For example,
    /// <pre>
    ///  NextDoubleComplex().Re = Next();
    ///  NextDoubleComplex().Im = Next();
    /// </pre>
    /// <c>Exponential[ Re( NextDoubleComplex() ) ]</c> and
    /// <c>Exponential[ Im( NextDoubleComplex() ) ]</c> are independent pseudo-random
    /// numbers.</remarks>
    public override DoubleComplex NextDoubleComplex()
    {
      // The real part comes first and the imaginary part second. The two are consecutive draws
      // from one stream.
      return new DoubleComplex( Next(), Next() );
    }
  }
}
