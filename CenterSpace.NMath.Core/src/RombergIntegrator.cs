using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// Integration by Romberg's method: the trapezoid rule with the step halved
  /// each pass, and Richardson extrapolation of the results.
  /// </summary>
  /// <remarks>
  /// This is the default integrator of every <see cref="OneVariableFunction"/>.
  /// Passes stop when two successive extrapolated estimates agree to a relative
  /// tolerance, or after a maximum number of passes.
  /// </remarks>
  [Serializable]
  public class RombergIntegrator : IIntegrator, ICloneable, ISerializable
  {
    #region Constants

    // Relative agreement of two successive diagonal estimates that ends the passes.
    private const double TOLERANCE = 1.0e-10;
    // The last pass uses 2^(MAX_ORDER-1) + 1 points.
    private const int MAX_ORDER = 20;
    // Passes made before agreement is tested, so that a function that happens to vanish at the
    // first few points is still sampled finely enough.
    private const int MIN_ORDER = 5;

    #endregion

    #region Constructors

    /// <summary>
    /// Constructs a Romberg integrator.
    /// </summary>
    public RombergIntegrator()
    {
    }

    /// <summary>
    /// Constructor for deserialization.
    /// </summary>
    /// <param name="si">Serialization info.</param>
    /// <param name="ctx">Streaming context.</param>
    public RombergIntegrator( SerializationInfo si, StreamingContext ctx )
      : this()
    {
    }

    #endregion

    #region IIntegrator Members

    /// <summary>
    /// Returns the integral of <paramref name="function"/> from <paramref name="a"/>
    /// to <paramref name="b"/>.
    /// </summary>
    /// <param name="function">The integrand.</param>
    /// <param name="a">Lower limit of the integral.</param>
    /// <param name="b">Upper limit of the integral.</param>
    /// <returns>The value of the integral. For <paramref name="a"/> greater than
    /// <paramref name="b"/> it is the negated integral over [b, a].</returns>
    public double Integrate( OneVariableFunction function, double a, double b )
    {
      NMathFunctions.DoubleUnaryFunction f = function.Function;
      double[] previous = new double[MAX_ORDER];
      double[] current = new double[MAX_ORDER];

      double h = b - a;
      previous[0] = 0.5 * h * ( f( a ) + f( b ) );
      int points = 1;

      for ( int i = 1; i < MAX_ORDER; i++ )
      {
        // The trapezoid rule with half the step reuses the previous sum and adds the midpoints.
        h *= 0.5;
        double sum = 0.0;
        for ( int k = 0; k < points; k++ )
        {
          sum += f( a + ( 2 * k + 1 ) * h );
        }
        points *= 2;
        current[0] = 0.5 * previous[0] + h * sum;

        // Richardson extrapolation: column j removes the h^(2j) error term.
        double factor = 1.0;
        for ( int j = 1; j <= i; j++ )
        {
          factor *= 4.0;
          current[j] = current[j - 1] + ( current[j - 1] - previous[j - 1] ) / ( factor - 1.0 );
        }

        double change = Math.Abs( current[i] - previous[i - 1] );
        if ( i >= MIN_ORDER && ( change <= TOLERANCE * Math.Abs( current[i] ) || change == 0.0 ) )
        {
          return current[i];
        }

        double[] tmp = previous;
        previous = current;
        current = tmp;
      }

      // Not converged within MAX_ORDER passes: the last estimate is the best there is.
      return previous[MAX_ORDER - 1];
    }

    #endregion

    #region ICloneable and ISerializable Members

    /// <summary>
    /// Returns a copy of this integrator.
    /// </summary>
    public object Clone()
    {
      // The class holds no state, so a new instance is an exact copy.
      return new RombergIntegrator();
    }

    /// <summary>
    /// Serializes the object. There is no state to write.
    /// </summary>
    /// <param name="si">Serialization info.</param>
    /// <param name="ctx">Streaming context.</param>
    public virtual void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
    }

    #endregion
  }
}
