using System;
using System.Linq;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// The base class for all the functions which are parameterized and fittable.
  /// </summary>
  /// <remarks>
  /// <para>
  /// Classes that derive from <see cref="DoubleParameterizedFunction" /> encapsulate
  /// a function that is parameterized with an array of fitting parameters.  The function
  /// has a single argument.  When defining the <term>Evaluate</term> method of
  /// the derived class, the fitting parameters are defined in a
  /// <see cref="DoubleVector" /> that is passed in as the first argument.  
  /// The second argument is the argument of the function being fit.
  /// </para>
  /// <para>
  /// There are methods for evaluating the function on a vector of 
  /// arguments.  The Clone() method is used to create a copy of a 
  /// <see cref="DoubleParameterizedFunction" /> object.  This is typically used 
  /// in nonlinear fitting procedures.
  /// </para>
  /// <para>
  /// Each method which takes a <see cref="DoubleVector"
  /// /> as an argument compares the length of that <see
  /// cref="DoubleVector" /> and throws an <see cref="InvalidArgumentException" />
  /// if the size is incompatible.
  /// </para>
  /// <para>
  /// This base class also provides a central difference approximation of the
  /// gradient with respect to a function's fitting parameters
  /// via <see cref="DoubleParameterizedFunction.GradientWithRespectToParams" />.
  /// </para>
  /// <para>
  /// To be fittable the derived classes need to define new constructors.
  /// </para>
  /// </remarks>
  [Serializable]
  public abstract class DoubleParameterizedFunction : ICloneable
  {
    /// <summary>
    /// This is a lower bound on the step; for parameters larger than 0.01 in magnitude the relative
    /// step 0.0001·|p| is larger and is used instead.
    /// </summary>
    private double centralDifferenceDelta_ = 1.0E-06;

    /// <summary>
    /// Default constructor.
    /// </summary>
    public DoubleParameterizedFunction() { }

    /// <summary>
    /// Constructs a new <see cref="DoubleParameterizedFunction" />
    /// with the specified central difference delta.
    /// </summary>
    public DoubleParameterizedFunction( double centralDifferenceDelta )
    {
      centralDifferenceDelta_ = centralDifferenceDelta;
    }

    /// <summary>
    /// Gets or sets the central difference delta.
    /// </summary>
    /// <remarks>
    /// A simple central difference scheme is used to approximate the 
    /// gradient of the function with respect to the fitting
    /// parameters.  Specifically, two function evaluations are performed
    /// for each fitting parameter being differentiated.
    /// The step used for a parameter is 0.0001 times the magnitude of the
    /// parameter, but never less than this delta.  <p/>
    /// The central difference delta effects the accuracy of the finite difference
    /// approximation to the partial derivative. The delta value should be chosen to
    /// balance truncation error and roundoff error.
    /// The default value is 1e-6.  
    /// </remarks>
    public double CentralDifferenceDelta
    {
      get
      {
        return centralDifferenceDelta_;
      }
      set
      {
        centralDifferenceDelta_ = value;
      }
    }

    /// <summary>
    /// Evaluates the function on a DoubleVector of abscissas, filling the specified result DoubleVector.
    /// </summary>
    /// <exception cref="InvalidArgumentException" />
    public virtual void Evaluate( DoubleVector parameters,
      DoubleVector x, ref DoubleVector y )
    {

      // Only x and y are compared; the length of parameters is left to the derived Evaluate.
      if ( x.Length != y.Length )
        throw new InvalidArgumentException( string.Format(
          "Input vectors x and y must have the same length. Found length x = {0} and length y = {1}", x.Length, y.Length ) );


      for ( int i = 0; i < x.Length; i++ )
      {
        y[i] = this.Evaluate( parameters, x[i] );
      }
    }

    /// <summary>
    /// Computes the gradient with respect to the parameters at the argument <paramref name="x" />.
    /// </summary>
    /// <param name="parameters">The fitting parameters.</param>
    /// <param name="x">The value of the function's argument.</param>
    /// <param name="grad">The vector that receives the gradient.</param>
    /// <remarks>
    /// The partial derivative of the fitting parameters are computed using central differences
    /// with the specified <see cref="CentralDifferenceDelta" />.
    /// </remarks>
    /// <seealso cref="CentralDifferenceDelta" />
    /// <exception cref="InvalidArgumentException" />
    public virtual void GradientWithRespectToParams( DoubleVector parameters, double x, ref DoubleVector grad )
    {
      if ( parameters.Length != grad.Length )
        throw new InvalidArgumentException( string.Format(
          "Parameter and gradient vectors do not have the same length. Parameters length = {0}, gradient length = {1}.",
          parameters.Length, grad.Length ) );

      double grad1, grad2, currentGrad, delta;

      // The caller's parameters vector is changed in place during the loop and restored after each
      // component, so it must not be shared with another thread while this runs.
      for ( int i = 0; i < parameters.Length; i++ )
      {
        // The step scales with the parameter; for p = 50 it is 0.005, and for p = 0 it falls back
        // to centralDifferenceDelta_.
        delta = 0.0001 * parameters[i];
        delta = Math.Abs( delta );
        if ( delta < centralDifferenceDelta_ )
          delta = centralDifferenceDelta_;

        currentGrad = parameters[i];
        parameters[i] = parameters[i] - delta;
        grad1 = this.Evaluate( parameters, x );

        parameters[i] = currentGrad + delta;
        grad2 = this.Evaluate( parameters, x );
        // Restores the exact original value, not current minus delta plus delta, so rounding
        // cannot drift the parameter.
        parameters[i] = currentGrad;

        // Reuses delta as 1/(2·delta), so the next line is the central difference (f(p+d) -
        // f(p-d)) / 2d.
        delta = 0.5 / delta;
        grad[i] = ( grad2 - grad1 ) * delta;
      }

    }

    /// <summary>
    /// Abstract method - must be defined in derived classes.
    /// </summary>
    /// <remarks>This abstract method must be defined in derived classes.  It is used to evaluate the
    /// function</remarks>
    ///
    /// <param name="x">The **x** value at which to evaluate the function.</param>
    /// <param name="parameters">The fitting parameters.</param>
    ///
    /// <returns>The value of the function at <paramref name="x" />.</returns>
    public abstract double Evaluate(DoubleVector parameters, double x);

    /// <summary>
    /// Clone method to clone should be defined in derived classes.
    /// </summary>
    public virtual object Clone()
    {
      // Throws here rather than being abstract, so a derived class that never clones still
      // compiles.
      throw new System.NotImplementedException( "Classes deriving from DoubleParameterizedFunction must override Clone method" );
    }



  }
}
