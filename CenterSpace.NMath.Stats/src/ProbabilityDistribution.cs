using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// Abstract base class for probability distributions: density, cumulative distribution
  /// function and its inverse.
  /// </summary>
  [Serializable]
  public abstract class ProbabilityDistribution : ICloneable, ISerializable
  {
    /// <summary>
    /// The distance from 1.0 to the next larger double.
    /// </summary>
    protected const double MACHINE_EPSILON = 2.2204460492503131e-16;

    /// <summary>
    /// Returns the probability density (or, for a discrete distribution, the probability) at x.
    /// </summary>
    public abstract double PDF( double x );

    /// <summary>
    /// Returns the probability of a value less than or equal to x.
    /// </summary>
    public abstract double CDF( double x );

    /// <summary>
    /// Returns the value x at which CDF(x) reaches p.
    /// </summary>
    public abstract double InverseCDF( double p );

    /// <summary>
    /// Serializes the distribution's parameters.
    /// </summary>
    public abstract void GetObjectData( SerializationInfo si, StreamingContext ctx );

    /// <summary>
    /// Creates a deep copy of the distribution.
    /// </summary>
    public abstract object Clone();

    /// <summary>
    /// Solves CDF(x) = p for x inside the bracket [lowerBound, upperBound] by bisection.
    /// </summary>
    /// <remarks>
    /// The search keeps CDF(lower) &lt; p &lt;= CDF(upper) and returns the lower end once the
    /// bracket has shrunk to machine precision, so for a step-shaped CDF the result lies just
    /// below the step where p is reached. If CDF(lowerBound) already reaches p, lowerBound is
    /// returned.
    /// </remarks>
    protected double InverseCdfUsingBracket( double p, double lowerBound, double upperBound )
    {
      double lower = lowerBound;
      double upper = upperBound;
      if ( CDF( lower ) >= p )
        return lower;
      for ( int i = 0; i < 2000; i++ )
      {
        double middle = lower + 0.5 * ( upper - lower );
        if ( middle <= lower || middle >= upper )
          break;
        if ( CDF( middle ) < p )
          lower = middle;
        else
          upper = middle;
        if ( upper - lower <= MACHINE_EPSILON * Math.Max( Math.Abs( lower ), Math.Abs( upper ) ) )
          break;
      }
      return lower;
    }
  }
}
