using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// Generator of uniform deviates.
  /// </summary>
  [Serializable]
  public class RandGenUniform : RandomNumberGenerator
  {
  /// <summary>Default lower bound.</summary>
  private static double DEFAULT_LOWER_BOUND = 0.0;
  /// <summary>Default upper bound.</summary>
  private static double DEFAULT_UPPER_BOUND = 1.0;
    /// <summary>
    /// Keys for the bounds in serialized data. They must match between GetObjectData and the
    /// deserialization constructor.
    /// </summary>
    private const string LowerBoundName = "LowerBound";
    private const string UpperBoundName = "UpperBound";
    
    double lowerBound_;
    double upperBound_;
    /// <summary>
    /// Cached as upperBound_ - lowerBound_. Next relies on it, so every path that changes a bound
    /// recomputes it.
    /// </summary>
    double intervalLength_;
    #region Constructors

    /// <summary>
    /// Default Constructor
    /// </summary>
    /// <remarks>
    /// Default lower bound is <see cref="DEFAULT_LOWER_BOUND"/>, but can be changed.
    /// Default upper bound is <see cref="DEFAULT_UPPER_BOUND"/>, but can be changed.
    /// </remarks>
    public RandGenUniform() 
      : this(DEFAULT_LOWER_BOUND, DEFAULT_UPPER_BOUND) { }

    /// <summary>
    /// Seed constructor.
    /// </summary>
    /// <param name="seed">Seed to pass to <see cref="RandGenMTwist"/>.</param>
    /// <remarks>
    /// Default lower bound is <see cref="DEFAULT_LOWER_BOUND"/>, but can be changed.
    /// Default upper bound is <see cref="DEFAULT_UPPER_BOUND"/>, but can be changed.
    /// </remarks>
    public RandGenUniform(int seed)
      : this(DEFAULT_LOWER_BOUND, DEFAULT_UPPER_BOUND, seed) { }

    /// <summary>
    /// Bounds constructor.
    /// </summary>
    /// <param name="lowerBound">Lower bound.</param>
    /// <param name="upperBound">Upper bound.</param>
    public RandGenUniform(double lowerBound, double upperBound)
      : this(lowerBound, upperBound, new UniformRandomNumber(new RandGenMTwist().NextDouble))
    {  }

    /// <summary>
    /// Bounds with seed constructor.
    /// </summary>
    /// <param name="lowerBound">Lower bound.</param>
    /// <param name="upperBound">Upper bound.</param>
    /// <param name="seed">Seed to pass to <see cref="RandGenMTwist"/>.</param>
    public RandGenUniform(double lowerBound, double upperBound, int seed )
      : this(lowerBound, upperBound, new UniformRandomNumber(new RandGenMTwist(seed).NextDouble))
    { }

    /// <summary>
    /// Interval constructor.
    /// </summary>
    /// <param name="interval">Interval defining range.</param>
    public RandGenUniform(Interval interval)
      :
      base(new UniformRandomNumber(new RandGenMTwist().NextDouble))
    {
      // The base constructor has already set the engine. The three range fields stay zero until
      // SetRange fills them here.
      this.SetRange(interval);
    }

    /// <summary>
    /// Interval with seed constructor.
    /// </summary>
    /// <param name="interval">Interval defining range.</param>
    /// <param name="seed">Seed to pass to <see cref="RandGenMTwist"/>.</param>
    public RandGenUniform(Interval interval, int seed)
      :
      base(new UniformRandomNumber(new RandGenMTwist(seed).NextDouble))
    {
      this.SetRange(interval);
    }
    
    /// <summary>
    /// Random number engine constructor.
    /// </summary>
    /// <param name="rand">Delegate to a random number engine.</param>
    public RandGenUniform(UniformRandomNumber rand)
      : this(DEFAULT_LOWER_BOUND, DEFAULT_UPPER_BOUND, rand) { }

    /// <summary>
    /// All purpose constructor.
    /// </summary>
    /// <param name="lowerBound">Lower bound.</param>
    /// <param name="upperBound">Upper bound.</param>
    /// <param name="rand">Delegate to a random number engine.</param>
    public RandGenUniform(double lowerBound, double upperBound, UniformRandomNumber rand)
      :
      base(rand)
    {
      // SetRange throws when the bounds are equal and swaps them when given in reverse order. For
      // example, (5, 2) gives the range [2, 5].
      this.SetRange(lowerBound, upperBound);
    }
    /// <summary>
    /// Constructs an instance of RandGenUniform by deserializing a 
    /// previously serialized RandGenUniform.
    /// </summary>
    /// <param name="si">Serialization info.</param>
    /// <param name="ctx">Streaming context.</param>
    public RandGenUniform(SerializationInfo si, StreamingContext ctx) : base(si, ctx)
    {
      // Goes through SetRange, so a stream holding equal bounds fails to load with an
      // InvalidArgumentException.
      this.SetRange(si.GetDouble(LowerBoundName), si.GetDouble(UpperBoundName));
    }
    #endregion // Constructors

    #region Properties

    /// <summary>
    /// Gets and sets the lower bound of range.
    /// </summary>
    public double LowerBound
    {
      get { return lowerBound_; }
      set
      {
        // The old lower bound is discarded. With range [0, 1], setting LowerBound to 3 yields [1,
        // 3].
        if ( value > upperBound_ )
        {
          // The supplied lower bound is above the upper bound, so the
          // bounds are swapped
          double temp = upperBound_;
          upperBound_ = value;
          lowerBound_ = temp;
        }
        else
        {
          lowerBound_ = value;
        }
        // Unlike SetRange, this setter accepts a value equal to the upper bound and leaves a zero
        // length, so Next then always returns that bound.
        intervalLength_ = upperBound_ - lowerBound_;
      }
    }

    /// <summary>
    /// Gets and sets the upper bound of range.
    /// </summary>
    public double UpperBound
    {
      get { return upperBound_; }
      set
      {
        // With range [0, 1], setting UpperBound to -2 yields [-2, 0]. A value equal to the lower
        // bound gives zero length without an exception.
        if ( value > lowerBound_ )
        {
          upperBound_ = value;
        }
        else
        {
          // The supplied upper bound is not above the lower bound, so the
          // bounds are swapped
          double temp = lowerBound_;
          lowerBound_ = value;
          upperBound_ = temp;
        }
        intervalLength_ = upperBound_ - lowerBound_;
      }
    }
    #endregion // Properties

    #region Public Methods
    #region Cloneable Interface

    /// <summary>
    /// Returns a deep copy of the <see cref="RandGenUniform"/>. The delegate
    /// to the random number engine is copied.
    /// </summary>
    /// <returns>A deep copy of the instance.</returns>
    public override object Clone()
    {
      // cast if you need the type
      RandGenUniform cgen = new RandGenUniform();
      // Replaces the fresh engine made by the default constructor with a copy of this
      // instance's engine, so both generators draw their own sequences.
      cgen.UniformDeviateMethod = CloneUniform( rand_ );
      // Runs after the engine is set, so the clone's range replaces the [0, 1] the default
      // constructor applied.
      cgen.SetRange(lowerBound_, upperBound_);
      return cgen;
    }
    #endregion

    #region Fill

    /// <summary>
    /// Fills the vector with double precision random numbers uniformly 
    /// distributed on the half-open interval [<see cref="LowerBound"/>,
    /// <see cref="UpperBound"/>). This method is equivalent to using the
    /// <see cref="Next"/> method <c>v.Length</c> times.
    /// </summary>
    /// <param name="v">The vector to fill.</param>
    public override void Fill(double[]  v)
    {
      for (int i = 0; i < v.Length; i++)
      {
        // Draws in index order, so with a seeded engine the values match repeated calls to Next.
        v[i] = this.Next();
      }
    }

    /// <summary>
    /// Fills the vector with double precision complex random numbers. Real
    /// and imaginary parts are independently, uniformly distributed on the 
    /// interval [<see cref="LowerBound"/>, <see cref="UpperBound"/>). This 
    /// method is equivalent to using the <see cref="Next"/> method 
    /// <c>2*v.Length</c> times.
    /// </summary>
    /// <param name="v">The vector to fill.</param>
    public override void Fill(DoubleComplex[] v)
    {
      for (int i = 0; i < v.Length; i++)
      {
        // The real part takes the earlier draw, because arguments are evaluated left to right.
        v[i] = new DoubleComplex(this.Next(), this.Next());
      }
    }
    #endregion

    #region ISerializable Members

    /// <summary>
    /// Serializes the <see cref="RandGenUniform"/>.
    /// </summary>
    /// <param name="si">Serialization info.</param>
    /// <param name="ctx">Streaming context.</param>
    public override void GetObjectData(SerializationInfo si, 
      StreamingContext ctx)
    {
      // The base writes the engine delegate first, and the bounds follow under their own keys.
      base.GetObjectData(si, ctx);
      si.AddValue(LowerBoundName, this.lowerBound_);
      si.AddValue(UpperBoundName, this.upperBound_);
    }
    #endregion

    #region Next

    /// <summary>
    /// Returns a double precision random number uniformly distributed on the
    /// half-open interval [<see cref="LowerBound"/>, 
    /// <see cref="UpperBound"/>).
    /// </summary>
    /// <returns>A double precision random number.</returns>
    public double Next()
    {
      // Maps the engine output linearly onto the range. With range [2, 5], a draw of 0.4 gives
      // 3*0.4 + 2 = 3.2.
      double v = intervalLength_ * rand_() + lowerBound_;

      // Rounding in the multiply-add can leave v slightly outside the range. The clamping keeps
      // every result within [lowerBound_, upperBound_].
      if (v > upperBound_)
      {
        // Protect against roundoff
        return upperBound_;
      }
      else if (v < lowerBound_)
      {
        return lowerBound_;
      }

      return v;
    }

    /// <summary>
    /// Returns a double precision random number uniformly distributed on the
    /// half-open interval [<see cref="LowerBound"/>, 
    /// <see cref="UpperBound"/>).
    /// </summary>
    /// <returns>A double precision random number.</returns>
    public override double NextDouble()
    {
      return this.Next();
    }

    /// <summary>
    /// Returns a double precision complex random number. Real and imaginary 
    /// parts are independently, uniformly distributed on the interval
    /// [<see cref="LowerBound"/>, <see cref="UpperBound"/>).
    /// </summary>
    /// <returns>A double precision complex random number.</returns>
    public override DoubleComplex NextDoubleComplex()
    {
      return new DoubleComplex(this.Next(), this.Next());
    }
    #endregion
    #region Range Setters

    /// <summary>
    /// Sets the range that the random numbers are distributed uniformly 
    /// over. Results in an <see cref="InvalidArgumentException"/>
    /// if the lower and upper bounds are equal.
    /// </summary>
    /// <param name="lowerBound">The lower bound of the interval.</param>
    /// <param name="upperBound">The upper bound of the interval.</param>
    /// <returns>This instance of a RandGenUniform random number generator.</returns>
    public RandGenUniform SetRange(double lowerBound, double upperBound)
    {
      // Normalizes order, so lowerBound_ < upperBound_ holds whenever this method returns.
      if (lowerBound < upperBound)
      {
        lowerBound_ = lowerBound;
        upperBound_ = upperBound;
      }
      else if (upperBound < lowerBound)
      {
        lowerBound_ = upperBound;
        upperBound_ = lowerBound;
      }
      else
      {
        // Reached for equal bounds, including two equal infinities. It is also reached when either
        // bound is NaN, since every comparison with NaN is false.
        throw new InvalidArgumentException("Upper and lower bounds for uniform " +
          "deviates are equal.");
      }

      intervalLength_ = upperBound_ - lowerBound_;
      return this;
    }

    /// <summary>
    /// Sets the range of the <see cref="Interval"/> specified.
    /// </summary>
    /// <param name="interval">Interval defining the range.</param>
    /// <returns>This instance of a RandGenUniform random number generator.</returns>
    public RandGenUniform SetRange(Interval interval)
    {
      // Every branch ends in SetRange, so a closed interval whose Min equals its Max throws
      // InvalidArgumentException.
      if (interval.IntervalType.Equals(Interval.Type.Closed))
      {
        return (this.SetRange(interval.Min, interval.Max));
      }
      else if (interval.IntervalType.Equals(Interval.Type.ClosedOpen))
      {
        return (this.SetRange(interval.Min, interval.Max - double.Epsilon));
      }
      else if (interval.IntervalType.Equals(Interval.Type.OpenClosed))
      {
        return (this.SetRange(interval.Min + double.Epsilon, interval.Max));
      }

      // else the interval is open or NullInterval
      return (this.SetRange(interval.Min + double.Epsilon,
        interval.Max - double.Epsilon));
    }
    #endregion
    #endregion // Public Methods
  }
}
