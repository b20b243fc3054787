using System;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// Abstract base class for functionals defined by a vector of parameters
  /// applied to domain values.
  /// </summary>
	[Serializable]
	public abstract partial class DoubleParameterizedFunctional : ICloneable
	{
    int xDimension_;
    /// <summary>
    /// Floor for the central-difference step. The step actually used is the larger of this value
    /// and 0.0001 times the parameter's magnitude.
    /// </summary>
    double centralDifferenceDelta_ = 1e-6;

    /// <summary>Constructor with domain dimensionality of X specified.</summary>
    /// <param name="xDimension">dimensionality of domain X</param>
    public DoubleParameterizedFunctional( int xDimension )
    {
      this.xDimension_ = xDimension;
    }
        
    #region public properties

    /// <summary>Dimension of domain for this cost functional.</summary>
    public int XDimension
    {
      get{ return this.xDimension_; }
      set{ this.xDimension_ = value; }
    }

    /// <summary>Gets or sets the step size used to compute the central difference.<p>
    /// CentralDifferenceDelta is the percentage of the parameter value that
    /// will be used in the central difference. If the percentage of the 
    /// parameter is less than <see cref="CentralDifferenceDelta"/> then
    /// <see cref="CentralDifferenceDelta"/> will be used.</p></summary>
    /// <value>The percentage of the parameter to use in the calculation
    /// of the central differences.</value>
    public double CentralDifferenceDelta
    {
      get{ return centralDifferenceDelta_; }
      set{ centralDifferenceDelta_ = value; }
    }
    #endregion public

    /// <summary>Evaluate functional for given parameters and domain values.</summary>
    /// <param name="parameters">paramater values</param>
    /// <param name="x">domain values</param>
    /// <returns>value of function defined by parameters applied to x</returns>
    abstract public double Evaluate( DoubleVector parameters, DoubleVector x );

    /// <summary>Evaluate functional for given vector of parameters and matrix of
    /// domain values.
    /// </summary>
    /// <param name="parameters">paramater values</param>
    /// <param name="X">domain values</param>
    /// <param name="y">output vector of function values</param>
    virtual public void Evaluate( DoubleVector parameters,
      DoubleMatrix X, ref DoubleVector y )
    {
      // Each row of X is one domain point, so its column count must equal XDimension.
      if ( this.xDimension_ != X.Cols )
        throw new InvalidArgumentException(
          string.Format("Domain values x has wrong dimension. Expected {0} but found {1}",
          this.xDimension_, X.Cols ) );

      // The caller must allocate y with one entry per row. It is filled in place and never
      // resized, and zero rows leave it untouched.
      if ( X.Rows != y.Length )
        throw new InvalidArgumentException( string.Format(
          "The number of rows in X must equal the length of the output vector y. Found X rows = {0}, y length = {1}",
          X.Rows, y.Length ) );

      for ( int i = 0; i < X.Rows; i++ )
        y[i] = this.Evaluate( parameters, X.Row( i ) );
    }

    /// <summary>Computes the derivative of functional with respect to parameters.</summary>
    /// <param name="parameters">parameters used to evaluate functional</param>
    /// <param name="x">domain vector</param>
    /// <param name="grad">gradient of functional with respect to parameters</param>
    virtual public void GradientWithRespectToParams( DoubleVector parameters,
      DoubleVector x, ref DoubleVector grad )
    {
      if ( this.xDimension_ != x.Length )
        throw new InvalidArgumentException(
          string.Format("Domain values x has wrong dimension. Expected {0} but found {1}",
          this.xDimension_, x.Length ) );

      // The loop below shifts one entry of parameters at a time in place. If Evaluate throws, that
      // entry is left shifted by -delta or +delta.
      if ( parameters == null || parameters.Length != grad.Length )
        throw new InvalidArgumentException(
          string.Format("Dimension of parameters incorrect. Expected {0}, but found {1}",
          grad.Length, parameters == null ? 0 : parameters.Length ) );

			double valueA, valueB, param, delta;

      // compute grad using central difference
      for ( int i = 0; i < parameters.Length; i++ )
      {
        // The step scales with the parameter. p = 50 gives 0.005, while p = 0.002 gives 2e-7,
        // which is then raised to the 1e-6 floor.
        delta = 0.0001 * parameters[i];
        delta = Math.Abs( delta );
        if ( delta < this.centralDifferenceDelta_ )
          delta = this.centralDifferenceDelta_;

        param = parameters[i];

        parameters[i] -= delta;
        valueB = Evaluate( parameters, x );

        // Computed from the saved value rather than by adding 2*delta to the shifted one, so
        // roundoff from the first shift does not carry over.
        parameters[i] = param + delta;
        valueA = Evaluate( parameters, x );

        // restore value in parameters vector
        parameters[i] = param;

        // delta now holds 1/(2d), so the next line computes (f(p+d) - f(p-d)) / (2d). For example,
        // values 3.02 and 2.98 with d = 0.01 give 2.
        delta = 0.5/delta;
        grad[i] = (valueA - valueB)*delta;
      }
    } 
	}
}
