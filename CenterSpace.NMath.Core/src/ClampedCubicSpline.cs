using System;
using System.Linq;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// Represents a cubic spline interpolation with specified end conditions.
  /// </summary>
  /// <remarks>
  /// <para>
  /// This class represents the cubic spline interpolating function with  
  /// specified end condition.  Specifically, the end conditions are defined 
  /// by first derivatives at the two end points.
  /// </para>
  /// <para>
  /// Use `ClampedCubicSpline` to specify the interpolant through a set of 
  /// points given in a DoubleVector object along with specified values of 
  /// the slopes at each end.  The end slopes are specified with two doubles 
  /// <a name="leftEndSlope"><b>LeftEndSlope</b></a>
  /// and <a name="rightEndSlope"><b>RightEndSlope</b></a>.  Once 
  /// constructed, a `ClampedCubicSpline` object can be used for 
  /// interpolation at arbitrary points in the range of the x-coordinates 
  /// used to create the spline.  See `IInterpolant`
  /// for other methods of using an interpolant object to compute 
  /// interpolated values.  
  /// </para>
  /// <para>
  /// The knot x-coordinates are given with a `DoubleVector` object 
  /// containing distinct x-coordinates that are in ascending order, and the 
  /// corresponding y-coordinates are given with the `DoubleVector`.  
  /// The interpolating cubic spline S will meet the following conditions:
  /// <list type="bullet">
  /// <item>
  /// S is cubic on each subinterval between xi .. xi+1 for i = 0, 1, ..., n - 1.
  /// </item>
  /// <item>
  /// S(xi) = yi for i = 0, 1, 2, ..., n.
  /// </item>
  /// <item>
  /// S has a continuous first derivative over the interval [x<sub>0</sub>, xn ].
  /// </item>
  /// <item>
  /// S'' is continuous over the interval [x<sub>0</sub>, xn ].
  /// </item>
  /// <item>
  /// S'(x0) = LeftEndSlope.
  /// </item>
  /// <item>
  /// S'(xn) = RightEndSlope.
  /// </item>
  /// </list>
  /// 
  /// You can determine the index of the interval containing a specified x value by 
  /// calling the method `DetermineInterval`.
  /// </para>
  ///
  /// </remarks>
  ///
  /// <example>
  ///
  /// The following example demonstrates how to create a cubic spline object,
  /// and use it for interpolation.  The first line fills a `DoubleVector` x 
  /// with 10 evenly spaced x-coordinates from -1 to 1.  The second line fills 
  /// a `DoubleVector` y with the 10 y-coordinates corresponding to the 
  /// points on a parabola.  The third line creates the clamped cubic spline 
  /// from these points.  The fourth line gets the y-value of the spline for 
  /// x = 0.2, and writes the result to the console.  
  /// <code>
  /// DoubleVector x = NMathFunctions.Linspace( -1, 1, 10 );
  /// DoubleVector y = x * x;
  /// ClampedCubicSpline spline = new ClampedCubicSpline( x, y, 2, 0 );
  /// Console.WriteLine( $"The spline for x = 0.2 is {spline.Evaluate( 0.2 )}" );
  /// </code> 
  /// The same example is written below using F#:
  /// <code>
  /// let x = DoubleVector.linspace(-1.0, 1.0, 10);
  /// let y = x .* x;
  /// let leftEndSlope = 2.0;
  /// let rightEndSlope = 0.0;
  /// let spline = ClampedCubicSpline(x, y, leftEndSlope, rightEndSlope);
  /// let x1 = 0.2;
  /// printfn "The spline for x = 0.2 is %f" (spline.Evaluate(x1));
  /// </code>
  /// </example>
  ///
  [Serializable]
  public class ClampedCubicSpline : CubicSpline
  {
    #region Constructors

    /// <summary>
    /// Constructs a cubic spline with specified end conditions.
    /// </summary>
    /// <param name="x">The x-coordinates of the knot points.</param>
    /// <param name="y">The y-coordinates of the knot points.</param>
    /// <param name="leftEndSlope">The slope at the left end of the spline.</param>
    /// <param name="rightEndSlope">The slope at the right end of the spline.</param>
    public ClampedCubicSpline( DoubleVector x, DoubleVector y,
      double leftEndSlope, double rightEndSlope )
      : base( x, y )
    {
      // The slopes must be stored before ProcessTabulatedValues runs, since it reads them for the
      // first and last rows of the tridiagonal system.
      leftEndSlope_ = leftEndSlope;
      rightEndSlope_ = rightEndSlope;
      ProcessTabulatedValues();
    }


    /// <summary>
    /// Deserializing constructor.
    /// </summary>
    /// <param name="si">The SerializationInfo that holds the serialized
    /// object data about the class being deserialized.</param> 
    /// <param name="ctx">The StreamingContext that contains contextual 
    /// information about the source or destination.</param>    		  
    public ClampedCubicSpline( SerializationInfo si, StreamingContext ctx )
      : base( si, ctx )
    {
      // The slopes are read before ProcessTabulatedValues because yDoublePrime_ is recomputed here
      // from the knots and slopes rather than read from the stream.
      leftEndSlope_ = si.GetDouble( leftEndSlopeName );
      rightEndSlope_ = si.GetDouble( rightEndSlopeName );
      ProcessTabulatedValues();
    }

    /// <summary>
    /// Private default constructor used by Clone;
    /// </summary>
    private ClampedCubicSpline()
      : base()
    {
    }
    #endregion

    #region Properties

    /// <summary>
    /// Gets/Sets the spline's slope at the left end.
    /// </summary>
    public double LeftEndSlope
    {
      get
      {
        return leftEndSlope_;
      }

      set
      {
        // Changing a slope changes the second derivatives at every knot, so the whole system is
        // solved again; setting both slopes is cheaper through SetEndSlopes.
        leftEndSlope_ = value;
        ProcessTabulatedValues();
      }
    }

    /// <summary>
    /// Gets/Sets the spline's slope at the right end.
    /// </summary>
    public double RightEndSlope
    {
      get
      {
        return rightEndSlope_;
      }

      set
      {
        rightEndSlope_ = value;
        ProcessTabulatedValues();
      }
    }

    #endregion // Properties

    #region Public methods

    #region Abstract methods from Object, ICloneable, ISerializable

    /// <summary>
    /// Returns a new object with the same values as this object.
    /// </summary>
    /// <returns>A new object with the same values as this object.</returns>
    public override object Clone()
    {
      // The parameterless constructor skips ProcessTabulatedValues, so every field the spline
      // depends on is copied here, including yDoublePrime_.
      ClampedCubicSpline interp = new ClampedCubicSpline();
      interp.xi_ = (DoubleVector)xi_.Clone();
      interp.differentiator_ = (IDifferentiator)differentiator_.Clone();
      interp.integrator_ = (IIntegrator)integrator_.Clone();
      interp.leftEndSlope_ = leftEndSlope_;
      interp.rightEndSlope_ = rightEndSlope_;
      // Cloned rather than shared so that a later change to one spline's slopes cannot alter the
      // other's second derivatives.
      interp.yDoublePrime_ = yDoublePrime_ == null ? null : (DoubleVector)yDoublePrime_.Clone();
      interp.yi_ = (DoubleVector)yi_.Clone();
      return interp;
    }

    /// <summary>
    /// Serializes data for this object.
    /// </summary>
    /// <param name="si">The SerializationInfo that holds the serialized
    /// object data about the class being deserialized.</param> 
    /// <param name="ctx">The StreamingContext that contains contextual 
    /// information about the source or destination.</param>     		  
    /// <remarks>
    /// This method is not meant to be called directly by user code.  It is part of
    /// the support the .Net Serialization framework.
    /// </remarks>
    public override void GetObjectData( SerializationInfo si,
      StreamingContext ctx )
    {
      base.GetObjectData( si, ctx );
      si.AddValue( leftEndSlopeName, leftEndSlope_ );
      si.AddValue( rightEndSlopeName, rightEndSlope_ );
    }

    #endregion // Abstract methods from Object, ICloneable, ISerializable
    /// <summary>
    /// Resets the slopes at the ends.
    /// </summary>
    /// <remarks>
    /// Sets the slopes at the two ends of the spline, and calls 
    /// <see cref="ProcessTabulatedValues" /> to calcuate the data needed
    /// for the new interpolant.
    /// </remarks>
    /// <param name="leftEndSlope">The slope at the left end of the spline.</param>
    /// <param name="rightEndSlope">The slope at the right end of the spline.</param>
    public void SetEndSlopes( double leftEndSlope, double rightEndSlope )
    {
      // Both slopes are assigned before a single recompute, where setting the two properties would
      // solve the system twice.
      leftEndSlope_ = leftEndSlope;
      rightEndSlope_ = rightEndSlope;
      ProcessTabulatedValues();
    }

    #endregion // Public methods

    #region Protected Methods

    /// <summary>
    /// Computes the vector yDoublePrime, which contains the values used in 
    /// computing the spline value.
    /// </summary>
    protected override void ProcessTabulatedValues()
    {
      // Make sure we have enough points to work with
      if ( xi_.Length < 4 )
      {
        // With fewer than four knots yDoublePrime_ is left as it was, and evaluation is expected
        // to fall back to the linear or parabolic methods.
        return;
      }

      int i, k;
      double p, qn, un;

      int n = xi_.Length;
      // u holds the modified right-hand side of the forward sweep; it needs only n - 1 entries
      // because the last row is handled by un.
      double[] u = new double[n - 1];
      yDoublePrime_ = new DoubleVector( n );

      // First row of the clamped system, 2h0·M0 + h0·M1 = 6((y1 - y0)/h0 - s0), divided through by
      // 2h0 gives M0 = -0.5·M1 + u[0].
      yDoublePrime_[0] = -0.5;
      // For example x0 = 0, x1 = 1, y0 = 0, y1 = 1 and leftEndSlope_ = 0 give u[0] = 3·(1 - 0) =
      // 3.
      u[0] = (3.0 / ( xi_[1] - xi_[0] )) *
        ( ( yi_[1] - yi_[0] ) / ( xi_[1] - xi_[0] ) - leftEndSlope_ );

      // Forward elimination of the tridiagonal system, with yDoublePrime_ holding the eliminated
      // coefficients until the back substitution overwrites them.
      for ( i = 1; i < n - 1; i++ )
      {
        // sig is the share of the left subinterval in the two-interval span; for equal spacing it
        // is 0.5.
        double sig = ( xi_[i] - xi_[i - 1] ) / ( xi_[i + 1] - xi_[i - 1] );
        p = sig * yDoublePrime_[i - 1] + 2.0;
        yDoublePrime_[i] = ( sig - 1.0 ) / p;
        u[i] =
          ( yi_[i + 1] - yi_[i] ) / ( xi_[i + 1] - xi_[i] ) -
          ( yi_[i] - yi_[i - 1] ) / ( xi_[i] - xi_[i - 1] );
        // Scales the second divided difference by 6 / (x[i+1] - x[i-1]) and removes the previous
        // row's contribution, as in Gaussian elimination.
        u[i] = ( 6.0 * u[i] / ( xi_[i + 1] - xi_[i - 1] ) - sig * u[i - 1] ) / p;
      }

      // Last row of the clamped system, h·M[n-2] + 2h·M[n-1] = 6(s_n - (y[n-1] - y[n-2])/h),
      // divided through by 2h.
      qn = 0.5;
      un = ( 3.0 / ( xi_[n - 1] - xi_[n - 2] ) ) *
        ( rightEndSlope_ -
        ( yi_[n - 1] - yi_[n - 2] ) / ( xi_[n - 1] - xi_[n - 2] ) );
      // Solves the final row with the eliminated row n-2, which gives the last second derivative
      // directly.
      yDoublePrime_[n - 1] = ( un - qn * u[n - 2] ) /
        ( qn * yDoublePrime_[n - 2] + 1.0 );

      // Back substitution must run from right to left because each M[k] depends on the already
      // final M[k+1].
      for ( k = n - 2; k >= 0; k-- )
      {
        yDoublePrime_[k] = yDoublePrime_[k] * yDoublePrime_[k + 1] + u[k];
      }
    } // ProcessTabulatedValues()

    /// <summary>
    /// Perform linear interpolation given a known interval.
    /// </summary>
    /// <remarks>
    /// Unlike
    /// the base class version of this method, this version of the method does not 
    /// require the specified interval to contain already have been determined.  
    /// </remarks>
    /// 
    /// <param name="x">The x-value at which to interpolate.</param>
    /// 
    /// <returns>The linear interpolation at <paramref name="x" />.</returns>
    protected override double LinearInterpolation( double x )
    {
      // Always uses the first two knots, so this is only meaningful while the spline has exactly
      // two knots.
      return LinearInterpolation( x, 0, 1 );
    }

    private double LinearInterpolation( double x, int lower, int upper )
    {
      if ( x <= xi_[lower] )
      {
        // Left of the interval the line is extended with the clamped left slope, not the chord
        // slope.
        return yi_[lower] + leftEndSlope_ * ( x - xi_[lower] );
      }
      else if ( x >= xi_[upper] )
      {
        // Right of the interval the line is extended with the clamped right slope.
        return yi_[upper] + rightEndSlope_ * ( x - xi_[upper] );
      }
      else
      {
        // The weights sum to 1; at x halfway between the knots both are 0.5.
        double w0 = ( xi_[upper] - x ) / ( xi_[upper] - xi_[lower] );
        double w1 = ( x - xi_[lower] ) / ( xi_[upper] - xi_[lower] );
        return w0 * yi_[lower] + w1 * yi_[upper];
      }
    }
    
    /// <summary>
    /// Perform parabolic interpolation.
    /// </summary>
    ///
    /// <param name="x">The x-value at which to interpolate.</param>
    ///
    /// <returns>The parabolic interpolation.</returns>
    protected override double ParabolicInterpolation( double x )
    {
      if ( x <= xi_[0] )
      {
        // Outside the three knots the value is extrapolated linearly with the clamped slopes
        // instead of the parabola.
        return LinearInterpolation( x, 0, 1 );
      }
      if ( x >= xi_[2] )
      {
        return LinearInterpolation( x, 1, 2 );
      }

      // The polynomial is built from all knots, which are expected to be exactly three in this
      // case.
      Polynomial poly = new Polynomial( xi_, yi_ );
      return poly.Evaluate( x );
    }

    #endregion // Protected Methods

    #region Private members

    // Serialization name. 	  
    private const string leftEndSlopeName = "leftEndSlope";
    private const string rightEndSlopeName = "rightEndSlope";

    /// <summary>
    /// These take part in serialization, cloning and the extrapolation in LinearInterpolation.
    /// </summary>
    private double leftEndSlope_;
    private double rightEndSlope_;
    #endregion
  }

}
