using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// Base class of cubic spline interpolants.
  /// </summary>
  /// <remarks>
  /// A derived class fills <see cref="yDoublePrime_"/>, the second derivatives of
  /// the spline at the knots, in <see cref="TabulatedFunction.ProcessTabulatedValues"/>.
  /// The spline is then the cubic on each knot interval that matches the
  /// tabulated values and these second derivatives at both ends. Below x[0] and
  /// above the last knot the cubic of the end interval is continued. With only
  /// two or three knots the spline is evaluated by <see cref="LinearInterpolation"/>
  /// and <see cref="ParabolicInterpolation"/> instead.
  /// </remarks>
  [Serializable]
  public abstract class CubicSpline : TabulatedFunction
  {
    #region Constructors

    /// <summary>
    /// Constructs a cubic spline through the points (<paramref name="x"/>[i], <paramref name="y"/>[i]).
    /// </summary>
    /// <param name="x">The strictly increasing x-coordinates of the knots.</param>
    /// <param name="y">The y-coordinates of the knots.</param>
    protected CubicSpline( DoubleVector x, DoubleVector y )
      : base( x, y )
    {
      function_ = new NMathFunctions.DoubleUnaryFunction( EvaluateSpline );
    }

    /// <summary>
    /// Used for deserialization.
    /// </summary>
    public CubicSpline( SerializationInfo si, StreamingContext ctx )
      : base( si, ctx )
    {
      function_ = new NMathFunctions.DoubleUnaryFunction( EvaluateSpline );
    }

    /// <summary>
    /// Leaves the table unset, for Clone, which fills the fields directly.
    /// </summary>
    protected CubicSpline()
    {
      function_ = new NMathFunctions.DoubleUnaryFunction( EvaluateSpline );
    }

    #endregion

    #region Protected fields and methods

    /// <summary>
    /// The second derivatives of the spline at the knots.
    /// </summary>
    protected DoubleVector yDoublePrime_;

    /// <summary>
    /// Linear interpolation through the first two knots, used when the spline has two knots.
    /// </summary>
    /// <param name="x">The x-value at which to interpolate.</param>
    /// <returns>The value at <paramref name="x"/> of the line through the two knots.</returns>
    protected virtual double LinearInterpolation( double x )
    {
      double w1 = ( x - xi_[0] ) / ( xi_[1] - xi_[0] );
      return ( 1.0 - w1 ) * yi_[0] + w1 * yi_[1];
    }

    /// <summary>
    /// Interpolation by the parabola through the knots, used when the spline has three knots.
    /// </summary>
    /// <param name="x">The x-value at which to interpolate.</param>
    /// <returns>The value at <paramref name="x"/> of the parabola through the three knots.</returns>
    protected virtual double ParabolicInterpolation( double x )
    {
      Polynomial poly = new Polynomial( xi_, yi_ );
      return poly.Evaluate( x );
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Evaluates the spline at <paramref name="x"/>.
    /// </summary>
    private double EvaluateSpline( double x )
    {
      int n = xi_.Length;
      if ( n == 2 )
      {
        return LinearInterpolation( x );
      }
      if ( n == 3 )
      {
        return ParabolicInterpolation( x );
      }

      int lower = DetermineInterval( x );
      int upper = lower + 1;
      double h = xi_[upper] - xi_[lower];
      double a = ( xi_[upper] - x ) / h;
      double b = ( x - xi_[lower] ) / h;
      // The linear interpolant plus the cubic terms that give the second derivatives at the ends
      // of the interval; both terms vanish at the knots.
      return a * yi_[lower] + b * yi_[upper] +
        ( ( a * a * a - a ) * yDoublePrime_[lower] + ( b * b * b - b ) * yDoublePrime_[upper] ) *
        ( h * h ) / 6.0;
    }

    /// <summary>
    /// Returns the index i of the knot interval [x[i], x[i+1]] that contains <paramref name="x"/>,
    /// by bisection. Values outside the knots give the first or the last interval.
    /// </summary>
    private int DetermineInterval( double x )
    {
      int lower = 0;
      int upper = xi_.Length - 1;
      while ( upper - lower > 1 )
      {
        int middle = ( upper + lower ) / 2;
        if ( xi_[middle] > x )
        {
          upper = middle;
        }
        else
        {
          lower = middle;
        }
      }
      return lower;
    }

    #endregion
  }
}
