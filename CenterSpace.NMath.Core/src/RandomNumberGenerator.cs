using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{

  /// <summary>
  /// Random number generating delegate.
  /// </summary>
  [Serializable]
  public abstract class RandomNumberGenerator :
    ICloneable, ISerializable
  {
    #region Delegates

    /// <summary>
    /// A delegate for a method that returns a double precision random number
    /// distributed uniformly over the interval (0,1).
    /// </summary>
    /// <returns>An uniform random number.</returns>
    public delegate double UniformRandomNumber();


    /// <summary>
    /// Both Reset overloads look up this public method by reflection on the engine's target. The
    /// method must be named Initialize, take (int) or no arguments, and return void.
    /// </summary>
    private const string ResetMethodName = "Initialize";
    /// <summary>
    /// Key for the engine delegate in serialized data. GetObjectData and the deserialization
    /// constructor must use the same key, or streams written earlier no longer load.
    /// </summary>
    private const string RandName = "Random";

    #endregion // Delegates

    #region Instance data and Constructors
/// <summary>
/// The engine that every draw comes from. It is expected to return values in (0,1). The protected
/// parameterless constructor leaves it null, and then Reset and any draw throw until it is set.
/// </summary>
protected UniformRandomNumber rand_;

    /// <summary>
    /// Protected constructor.
    /// </summary>
    protected RandomNumberGenerator()
    {
    }

    /// <summary>
    /// Protected constructor that sets the random number engine.
    /// </summary>
    /// <param name="r">The random number engine.</param>
    protected RandomNumberGenerator(UniformRandomNumber r)
    {
      this.UniformDeviateMethod = r;
    }

    /// <summary>
    /// Constructs an instance of RandomNumberGenerator by
    /// deserializing a previously serialized RandGenUniform.
    /// </summary>
    /// <param name="si">Serialization info.</param>
    /// <param name="ctx">Streaming context.</param>
    public RandomNumberGenerator(SerializationInfo si,
      StreamingContext ctx)
    {
      // Deserializing the delegate also restores the object it points to, so that target must have
      // been serializable when it was written.
      this.UniformDeviateMethod = 
        (UniformRandomNumber) si.GetValue(RandName,
        typeof(UniformRandomNumber));
    }
    #endregion  // Instance data and Constructors

    #region Properties

    /// <summary>
    /// Gets and sets the uniform random number delegate.
    /// </summary>
    public UniformRandomNumber UniformDeviateMethod
    {
      get { return this.rand_; }
      set { this.rand_ = value; }
    }

    #endregion // Properties

    #region Public Methods

    #region Abstract Methods

    /// <summary>
    /// Returns a deep copy of the instance.
    /// </summary>
    /// <returns>A deep copy of the instance.</returns>
    public abstract object Clone();

    /// <summary>
    /// Copies a uniform source together with the generator object it draws from, when that object
    /// can be cloned, so that a cloned generator draws its own sequence.
    /// </summary>
    protected static UniformRandomNumber CloneUniform( UniformRandomNumber rand )
    {
      ICloneable source = rand.Target as ICloneable;
      if ( source == null )
      {
        return (UniformRandomNumber)rand.Clone();
      }
      return (UniformRandomNumber)Delegate.CreateDelegate( typeof( UniformRandomNumber ), source.Clone(), rand.Method );
    }

    /// <summary>
    /// Returns a double precision random number.
    /// </summary>
    /// <returns>A double precision random number.</returns>
    public abstract double NextDouble();
    #endregion // Abstract Methods

    #region Fill

    /// <summary>
    /// Fills the vector with single precision, random number distributed
    /// according to the random number generator.
    /// </summary>
    /// <param name="v">The vector to fill.</param>
    public void Fill(float[] v)
    {
      for (int i = 0; i < v.Length; i++)
      {
        v[i] = this.NextFloat();
      }
    }

    /// <summary>
    /// Fills the vector with double precision, random number distributed
    /// according to the random number generator.
    /// </summary>
    /// <param name="v">The vector to fill.</param>
    public virtual void Fill(double[] v)
    {
      for (int i = 0; i < v.Length; i++)
      {
        v[i] = this.NextDouble();
      }
    }

    /// <summary>
    /// Fills the vector with single precision complex, random numbers.
    /// Real and imaginary parts are separately distributed according to the
    /// random number generator.
    /// </summary>
    /// <param name="v">The vector to fill.</param>
    public void Fill(FloatComplex[] v)
    {
      for (int i = 0; i < v.Length; i++)
      {
        v[i] = this.NextFloatComplex();
      }
    }

    /// <summary>
    /// Fills the vector with double precision complex, random numbers.
    /// Real and imaginary parts are separately distributed according to the
    /// random number generator.
    /// </summary>
    /// <param name="v">The vector to fill.</param>
    public virtual void Fill(DoubleComplex[] v)
    {
      for (int i = 0; i < v.Length; i++)
      {
        v[i] = this.NextDoubleComplex();
      }
    }
    #endregion

    #region ISerializable Members

    /// <summary>
    /// Serializes the RandGenUniform.
    /// </summary>
    /// <param name="si">Serialization info.</param>
    /// <param name="ctx">Streaming context.</param>
    public virtual void GetObjectData(SerializationInfo si, 
      StreamingContext ctx)
    {
      si.AddValue(RandName, rand_, typeof(UniformRandomNumber));
    }
    #endregion

    #region Next

    /// <summary>
    /// Returns a single precision random number.
    /// </summary>
    /// <returns>A single precision random number.</returns>
    public virtual float NextFloat()
    {
      // Narrowing to float rounds to nearest, so a double just below 1, such as 0.99999999,
      // becomes exactly 1.0f.
      return (float) this.NextDouble();
    }

    /// <summary>
    /// Returns a single precision complex random number.
    /// </summary>
    /// <returns>A single precision complex random number.</returns>
    public FloatComplex NextFloatComplex()
    {
      // C# evaluates arguments left to right, so with a seeded engine the real part always takes
      // the earlier of the two draws.
      return new FloatComplex(this.NextFloat(), this.NextFloat());
    }

    /// <summary>
    /// Returns a double precision complex random number.
    /// </summary>
    /// <returns>A double precision complex random number.</returns>
    public virtual DoubleComplex NextDoubleComplex()
    {
      return new DoubleComplex(this.NextDouble(), this.NextDouble());
    }
    #endregion
    #region Resetting the Seed

    /// <summary>
    /// Reset the seed of the Random Number Generator using the specified value.
    /// </summary>
    /// <param name="seed">An integer seed value.</param>
    /// <returns>True: if the seed was successfully reset.
    /// <para>False: if the seed can not be reset using this method (due to
    /// a class not having an appropriate <c>Initialize</c> method).</para></returns>
    public bool Reset(int seed)
    {
      // Get an object of the appropriate type.
      Object obj = rand_.Target;

      // Target is null when the delegate wraps a static method, so there is no instance to reseed.
      if (obj == null)
      {
        return false;
      }

      // Now get the type of this object.
      Type t = obj.GetType();

      // Get a method by name using the right type.
      Type[] type_args = { typeof(int) };

      // GetMethod without binding flags finds only public methods, so a non-public Initialize(int)
      // is not found and false is returned.
      MethodInfo mi = t.GetMethod(ResetMethodName, type_args);

      if (mi == null)
      {
        return false;
      }

      // Make sure there is no return value.
      Type ret_type = mi.ReturnType;
      if (!ret_type.Equals(typeof(void)))
      {
        return false;
      }

      // Set up actual arguments.
      object[] args = { seed };

      // Do the call.
      mi.Invoke(obj, args);

      // Reaching this line means Initialize returned normally. An exception thrown inside it
      // reaches the caller wrapped in a TargetInvocationException instead.
      return true;
    }

    /// <summary>
    /// Reset the seed of the Random Number Generator using an internal
    /// source of seeds.
    /// </summary>
    /// <returns>True: if the seed was successfully reset.
    /// <para>False: if the seed can not be reset using this method (due to
    /// a class not having an appropriate <c>Initialize</c> method).</para></returns>
    public bool Reset()
    {
      // Get an object of the appropriate type.
      Object obj = rand_.Target;

      if (obj == null)
      {
        return false;
      }

      // Now get the type of this object.
      Type t = obj.GetType();

      // Get a method by name using the right type.
      Type[] type_args = { };

      // An empty type array matches only the parameterless overload, so a target that declares
      // just Initialize(int) makes this method return false.
      MethodInfo mi = t.GetMethod(ResetMethodName, type_args);

      if (mi == null)
      {
        return false;
      }

      // Make sure there is no return value.
      Type ret_type = mi.ReturnType;
      if (!ret_type.Equals(typeof(void)))
      {
        return false;
      }

      // Do the call with no arguments.
      mi.Invoke(obj, null);

      return true;
    }
    #endregion
    #endregion // Public Methods

    #region Protected Methods and Static Methods

    /// <summary>
    /// Returns the natural logarithm of the gamma function.
    /// </summary>
    /// <param name="xx">The argument.</param>
    /// <returns>The logarithm of the gamma function at <c>xx</c>.</returns>
    protected static double gammln( double xx )
    {
      // Requires xx > 0. For zero or negative arguments the logarithms below give NaN or
      // infinities.
      double x = xx;
      double tmp = xx + 5.5;
      tmp -= (x+0.5)*Math.Log( tmp );
      double ser=1.000000000190015;
      // x is incremented before each division, so the six coefficients are divided by xx+1 through
      // xx+6 in turn.
      for ( int j=0; j<=5; j++ )
        ser += cof[j]/(++x);
      return -tmp+Math.Log(2.5066282746310007*ser/xx);
    }

    /// <summary>Cofs</summary>
    private static double[] cof = new double[6] {
      76.18009172947146, -86.50532032941678,
      24.01409824083091, -1.231739572450155,
      0.001208650973866179, -5.395239384953e-6};
    #endregion // Protected Methods and Static Methods
  }
}
