using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// One Variable Functions.
  /// </summary>
  [Serializable]
  public class OneVariableFunction : ICloneable, ISerializable
  {
    #region Class data and methods

    /// <summary>
    /// Keys for the serialized members. Integrator and Differentiator keys are protected so
    /// subclasses can write and read the same entries.
    /// </summary>
    private const string FunctionName = "Function";
    protected const string IntegratorName = "Integrator";
    protected const string DifferentiatorName = "Differentiator";

    /// <summary>
    /// One shared instance. Every function built without an explicit integrator references this
    /// object itself, so mutating it affects all of them.
    /// </summary>
    private static IIntegrator DEFAULT_INTEGRATOR = new RombergIntegrator();

    /// <summary>
    /// Gets and sets the default integrator. Integration algorithms will be of
    /// this type unless a different one is set with the 
    /// <see cref="OneVariableFunction.Integrator"/> property. Changing the
    /// default integrator will break the current integrator link of existing
    /// one variable functions.
    /// </summary>
    public static IIntegrator DefaultIntegrator
    {
      get { return DEFAULT_INTEGRATOR; }
      // Stores a clone, so later changes to the caller's object do not reach the default.
      // Functions created earlier keep the previous instance, and a null value throws
      // NullReferenceException.
      set { DEFAULT_INTEGRATOR = (IIntegrator)value.Clone(); }
    }

    private static IDifferentiator DEFAULT_DIFFERENTIATOR = new RiddersDifferentiator();

    /// <summary>
    /// Gets and sets the default differentiator. Differentiation algorithms 
    /// when created will be of this type unless a different one is set with
    /// the <see cref="OneVariableFunction.Differentiator"/> property.
    /// Changing the default differentiator will break the current 
    /// differentiator link of existing one variable functions.
    /// </summary>
    public static IDifferentiator DefaultDifferentiator
    {
      get { return DEFAULT_DIFFERENTIATOR; }
      // Same rule as DefaultIntegrator: a clone is stored, and earlier functions keep referencing
      // the old differentiator.
      set { DEFAULT_DIFFERENTIATOR = (IDifferentiator)value.Clone(); }
    }

    #endregion

    #region Instance data and Constructors

    /// <summary>Delegate to evaluate the function at a given input.</summary>
    protected NMathFunctions.DoubleUnaryFunction function_;
    /// <summary>Integrator to be used for definite integrals.</summary>
    protected IIntegrator integrator_;
    /// <summary>Differentiator to be used for derivatives.</summary>
    protected IDifferentiator differentiator_;


    /// <summary>
    /// Creates an instance of a OneVariableFunction from the specified
    /// <see cref="NMathFunctions.DoubleUnaryFunction">DoubleUnaryFunction</see> 
    /// delegate.
    /// </summary>
    /// <param name="function">Delegate efficiently evaluates the function.</param>
    public OneVariableFunction(NMathFunctions.DoubleUnaryFunction function)
    {
      // A null delegate is accepted here and fails only when the function is evaluated.
      this.function_ = function;
      this.integrator_ = DEFAULT_INTEGRATOR;
      // The defaults are read at construction time, so changing the static defaults later does not
      // affect this instance.
      this.differentiator_ = DEFAULT_DIFFERENTIATOR;
    }

    /// <summary>
    /// Constructs an instance of OneVariableFunction by
    /// deserializing a previously serialized OneVariableFunction.
    /// </summary>
    /// <param name="si">Serialization info.</param>
    /// <param name="ctx">Streaming context.</param>
    public OneVariableFunction(SerializationInfo si, StreamingContext ctx)
    {
      // Entries are read by key, so their order in the stream does not matter.
      this.function_ = (NMathFunctions.DoubleUnaryFunction)si.GetValue(
        FunctionName, typeof(NMathFunctions.DoubleUnaryFunction));
      this.integrator_ = (IIntegrator)si.GetValue(IntegratorName, typeof(IIntegrator));
      this.differentiator_ = (IDifferentiator)si.GetValue(DifferentiatorName,
        typeof(IDifferentiator));
    }

    /// <summary>
    /// Protected null constructor. Useful for composite functions where the
    /// <see cref="function_"/> delegate needs to be set directly. A constructor
    /// like this will not pass any checks for validity.
    /// </summary>
    protected OneVariableFunction()
    {
      // function_ stays null until a subclass or caller sets it, and Evaluate and Clone throw
      // until then.
      this.integrator_ = DEFAULT_INTEGRATOR;
      this.differentiator_ = DEFAULT_DIFFERENTIATOR;
    }
    #endregion

    #region Properties

    /// <summary>
    /// Gets the underlying  
    /// <see cref="NMathFunctions.DoubleUnaryFunction">function delegate</see>.
    /// Useful for passing a <c>OneVariableFunction</c> to methods that accept
    /// only delegates.
    /// </summary>
    public NMathFunctions.DoubleUnaryFunction Function
    {
      get { return this.function_; }
    }

    /// <summary>
    /// Gets and sets the integrator used for integrating this function. Can be
    /// changed for different algorithms.
    /// </summary>
    public IIntegrator Integrator
    {
      get { return this.integrator_; }
      set { this.integrator_ = value; }
    }

    /// <summary>
    /// Gets and sets the differentiator used for differentiating this function.
    /// Can be changed for different algorithms.
    /// </summary>
    public IDifferentiator Differentiator
    {
      get { return this.differentiator_; }
      set { this.differentiator_ = value; }
    }
    #endregion

    #region Public Methods
    #region ICloneable Interface

    /// <summary>
    /// Gets a copy of the <c>OneVariableFunction</c>. The function delegate,
    /// the differentiator and the integrator are each cloned.
    /// </summary>
    /// <returns>
    /// A copy of the <c>OneVariableFunction</c>. 
    /// </returns>
    public virtual object Clone()
    {
      // Uses the protected constructor and then overwrites all three fields, so the current
      // defaults do not leak into the copy. A subclass that does not override Clone gets back a
      // plain OneVariableFunction.
      OneVariableFunction f = new OneVariableFunction();
      // A cloned delegate points at the same target object, so any state held by that target is
      // shared with the original.
      f.function_ = (NMathFunctions.DoubleUnaryFunction)this.function_.Clone();
      f.differentiator_ = (IDifferentiator)this.differentiator_.Clone();
      f.integrator_ = (IIntegrator)this.integrator_.Clone();

      return f;
    }
    #endregion

    #region Derivatives

    /// <summary>
    /// Returns the derivative of the <c>OneVariableFunction</c>.
    /// </summary>
    /// <returns>
    /// The first derivative of the One Variable Function.
    /// </returns>
    public OneVariableFunction Derivative()
    {
      // The delegate is bound to this instance, so replacing Differentiator afterwards changes
      // what the derivative returns. The result carries the default differentiator, so calling
      // Derivative on it differentiates the numeric first derivative.
      return new OneVariableFunction(new
        NMathFunctions.DoubleUnaryFunction(this.Differentiate));
    }

    /// <summary>
    /// Returns the derivative value for the given value of the 
    /// One Variable Function.
    /// </summary>
    /// <param name="x">
    /// The point to calculate the derivative.
    /// </param>
    /// <returns>
    /// The value of the derivative at the given point.
    /// </returns>
    public virtual double Differentiate(double x)
    {
      // Passes this, so the differentiator can test the runtime type, as PolynomialDifferentiator
      // does.
      return this.differentiator_.Differentiate(this, x);
    }
    #endregion

    #region Evaluation

    /// <summary>
    /// Returns the value of the One Variable Function at the given point.
    /// </summary>
    /// <param name="x">
    /// The point to calculate the value.
    /// </param>
    /// <returns>
    /// The value of the One Variable Function at the given point.
    /// </returns>
    public double Evaluate(double x)
    {
      // Throws NullReferenceException when function_ was never set.
      return this.function_(x);
    }

    /// <summary>
    /// Returns the One Variable Function that represents the composition 
    /// f(g(x)).
    /// </summary>
    /// <param name="g">
    /// The One Variable Function g(x) to compose with this function f(x).
    /// </param>
    /// <returns>
    /// The One Variable Function that represents the composition f(g(x)).
    /// </returns>
    public OneVariableFunction Evaluate(OneVariableFunction g)
    {
      // The helper captures the delegates of both functions now. A later change to either
      // function's function_ field is not seen by the result.
      OneVariableFunctionComposite composite =
        new OneVariableFunctionComposite(this, g);

      // The result is a plain OneVariableFunction with the default integrator and differentiator,
      // whatever the types of this and g.
      return new OneVariableFunction(new
        NMathFunctions.DoubleUnaryFunction(composite.Evaluate));
    }

    /// <summary>
    /// Evaluates the One Variable Function for all the points in the given 
    /// vector.
    /// </summary>
    /// <param name="x">
    /// The vector containing the points to use to calculate the value of 
    /// the One Variable function.
    /// </param>
    /// <returns>
    /// The vector of values of the One Variable Function at each point.
    /// </returns>
    public DoubleVector Evaluate(DoubleVector x)
    {
      // Uses the same delegate as Evaluate(double), so each element matches a single-point call.
      return x.Apply(this.function_);
    }
    #endregion

    #region ISerializable Members

    /// <summary>
    /// Serializes the <c>OneVariableFunction</c>.
    /// </summary>
    /// <param name="si">Serialization info.</param>
    /// <param name="ctx">Streaming context.</param>
    public virtual void GetObjectData(SerializationInfo si,
      StreamingContext ctx)
    {
      si.AddValue(FunctionName, this.function_,
        typeof(NMathFunctions.DoubleUnaryFunction));
      si.AddValue(DifferentiatorName, this.differentiator_,
        typeof(IDifferentiator));
      si.AddValue(IntegratorName, this.integrator_, typeof(IIntegrator));
    }
    #endregion

    #region Integration

    /// <summary>
    /// Integrates the <c>OneVariableFunction</c> over the given range.
    /// </summary>
    /// <remarks>Integrates using the current <see cref="Integrator"/>.</remarks>
    /// <param name="a">Lower bound.</param>
    /// <param name="b">Upper bound.</param>
    /// <returns> The value of the integral over the given range.</returns>
    public virtual double Integrate(double a, double b)
    {
      // Passes this, so the integrator evaluates through this function. a and b are forwarded
      // unchanged.
      return integrator_.Integrate(this, a, b);
    }
    #endregion
    #endregion

    #region Operators


    /// <summary>
    /// Defines an implicit conversion of a DoubleUnaryFunction to a 
    /// OneVariableFunction. Useful so you can pass delegates into methods that
    /// require OneVariableFunctions.
    /// </summary>
    /// <param name="f">The DoubleUnaryFunction delegate.</param>
    /// <returns>
    /// The OneVariableFunction that encapsulates the DoubleUnaryFunction.
    /// </returns>
    public static implicit operator OneVariableFunction(
      NMathFunctions.DoubleUnaryFunction f)
    {
      // Each conversion creates a new object that picks up the static defaults current at that
      // moment.
      return new OneVariableFunction(f);
    }

    #region Negation

    /// <summary>
    /// The negation of the given OneVariableFunction.
    /// </summary>
    /// <param name="f">One Variable Function to negate.</param>
    /// <returns>
    /// The negation -f(x) of the given OneVariableFunction.
    /// </returns>
    public static OneVariableFunction Negate(OneVariableFunction f)
    {
      return -f;
    }

    /// <summary>
    /// The negation of a OneVariableFunction.
    /// </summary>
    /// <param name="f">One Variable Function to negate.</param>
    /// <returns>
    /// The negation -f(x) of the given OneVariableFunction.
    /// </returns>
    public static OneVariableFunction operator -(OneVariableFunction f)
    {
      // As with every operator here, the helper keeps only the delegate. The result loses the
      // operand's integrator, differentiator and subclass type.
      OneVariableFunctionNegation negation =
        new OneVariableFunctionNegation(f);

      return new OneVariableFunction(new
        NMathFunctions.DoubleUnaryFunction(negation.Evaluate));
    }

    /// <summary>
    /// Private helper class enabling the creation of composite functions 
    /// that have the evaluation method called Evaluate(x),
    /// so they can be used as a DoubleUnaryFuncion delegate.
    /// </summary>
    private class OneVariableFunctionNegation
    {
      NMathFunctions.DoubleUnaryFunction f_;
      /// <summary>
      /// Reads through the public Function property, which returns function_.
      /// </summary>
      internal OneVariableFunctionNegation(OneVariableFunction f)
      {
        this.f_ = f.Function;
      }

      internal double Evaluate(double x)
      {
        // For f(x) = 0 this gives -0.0, the same as unary minus.
        return -1.0*f_(x);
      }
    }
    #endregion

    #region Addition

    /// <summary>
    /// The sum of the given OneVariableFunctions.
    /// </summary>
    /// <param name="f">One Variable Function.</param>
    /// <param name="g">One Variable Function.</param>
    /// <returns>
    /// The sum of f(x) + g(x) of the given OneVariableFunctions.
    /// </returns>
    public static OneVariableFunction Add(OneVariableFunction f,
      OneVariableFunction g)
    {
      return f+g;
    }

    /// <summary>
    /// The sum of a OneVariableFunction and a double scalar. The function 
    /// plus the scalar.
    /// </summary>
    /// <param name="f">One Variable Function.</param>
    /// <param name="s">Double scalar.</param>
    /// <returns>
    /// The sum of f(x) and a double scalar of the OneVariableFunction.
    /// </returns>
    public static OneVariableFunction Add(OneVariableFunction f, double s)
    {
      return f+s;
    }

    /// <summary>
    /// The sum of a OneVariableFunction and a double scalar. The scalar plus
    /// the function.
    /// </summary>
    /// <param name="s">Double scalar.</param>
    /// <param name="f">One Variable Function.</param>
    /// <returns>
    /// The sum of the double scalar and f(x) of the OneVariableFunction.
    /// </returns>
    public static OneVariableFunction Add(double s, OneVariableFunction f)
    {
      return s+f;
    }

    /// <summary>
    /// The sum of two OneVariableFunctions.
    /// </summary>
    /// <param name="f">One Variable Function.</param>
    /// <param name="g">One Variable Function.</param>
    /// <returns>
    /// The sum of f(x) + g(x) of the OneVariableFunctions.
    /// </returns>
    public static OneVariableFunction operator +(OneVariableFunction f,
      OneVariableFunction g)
    {
      OneVariableFunctionSum sum =
        new OneVariableFunctionSum(f, g);

      // The result has the default differentiator, so the sum of two Polynomial objects is not a
      // Polynomial and PolynomialDifferentiator rejects it.
      return new OneVariableFunction(new
        NMathFunctions.DoubleUnaryFunction(sum.Evaluate));
    }

    /// <summary>
    /// The sum of a OneVariableFunction and a double scalar. The function 
    /// plus the scalar.
    /// </summary>
    /// <param name="f">One Variable Function.</param>
    /// <param name="s">Double scalar.</param>
    /// <returns>
    /// The sum of f(x) and a double scalar of the OneVariableFunction.
    /// </returns>
    public static OneVariableFunction operator +(OneVariableFunction f,
      double s)
    {
      OneVariableFunctionScalarSum scalarSum =
        new OneVariableFunctionScalarSum(f, s);

      return new OneVariableFunction(new
        NMathFunctions.DoubleUnaryFunction(scalarSum.Evaluate));
    }

    /// <summary>
    /// The sum of a OneVariableFunction and a double scalar. The scalar plus
    /// the function.
    /// </summary>
    /// <param name="s">Double scalar.</param>
    /// <param name="f">One Variable Function.</param>
    /// <returns>
    /// The sum of the double scalar and f(x) of the OneVariableFunction.
    /// </returns>
    public static OneVariableFunction operator +(double s,
      OneVariableFunction f)
    {
      // Both operand orders use one helper, because s + f and f + s both compute s + f(x).
      OneVariableFunctionScalarSum scalarSum =
        new OneVariableFunctionScalarSum(f, s);

      return new OneVariableFunction(new
        NMathFunctions.DoubleUnaryFunction(scalarSum.Evaluate));
    }

    /// <summary>
    /// Private helper class enabling the creation of composite functions 
    /// that have the evaluation method called Evaluate(x),
    /// so they can be used as a DoubleUnaryFuncion delegate.
    /// </summary>
    private class OneVariableFunctionSum
    {
      NMathFunctions.DoubleUnaryFunction lhs_, rhs_;
      internal OneVariableFunctionSum(OneVariableFunction f, OneVariableFunction g)
      {
        this.lhs_ = f.function_;
        this.rhs_ = g.function_;
      }

      internal double Evaluate(double x)
      {
        // Both operands are evaluated at the same x on every call, and nothing is cached.
        return lhs_(x) + rhs_(x);
      }
    }

    /// <summary>
    /// Private helper class enabling the creation of composite functions 
    /// that have the evaluation method called Evaluate(x),
    /// so they can be used as a DoubleUnaryFuncion delegate.
    /// </summary>
    private class OneVariableFunctionScalarSum
    {
      double s_;
      NMathFunctions.DoubleUnaryFunction f_;
      internal OneVariableFunctionScalarSum(OneVariableFunction f, double s)
      {
        this.f_ = f.function_;
        this.s_ = s;
      }

      internal double Evaluate(double x)
      {
        return s_ + f_(x);
      }
    }
    #endregion

    #region Subtraction

    /// <summary>
    /// The difference of the given OneVariableFunctions.
    /// </summary>
    /// <param name="f">One Variable Function.</param>
    /// <param name="g">One Variable Function.</param>
    /// <returns>
    /// The difference of f(x) - g(x) of the given OneVariableFunctions.
    /// </returns>
    public static OneVariableFunction Subtract(OneVariableFunction f,
      OneVariableFunction g)
    {
      return f-g;
    }

    /// <summary>
    /// The difference of a OneVariableFunction and a double scalar. The 
    /// function minus the scalar.
    /// </summary>
    /// <param name="f">One Variable Function.</param>
    /// <param name="s">Double scalar.</param>
    /// <returns>
    /// The difference of f(x) and a double scalar of the OneVariableFunction.
    /// </returns>
    public static OneVariableFunction Subtract(OneVariableFunction f, 
      double s)
    {
      return f-s;
    }

    /// <summary>
    /// The difference of a OneVariableFunction and a double scalar. The scalar 
    /// minus the function.
    /// </summary>
    /// <param name="s">Double scalar.</param>
    /// <param name="f">One Variable Function.</param>
    /// <returns>
    /// The subtraction of the double scalar and f(x) of the OneVariableFunction.
    /// </returns>
    public static OneVariableFunction Subtract(double s, 
      OneVariableFunction f)
    {
      return s-f;
    }

    /// <summary>
    /// The difference of two OneVariableFunctions.
    /// </summary>
    /// <param name="f">One Variable Function.</param>
    /// <param name="g">One Variable Function.</param>
    /// <returns>
    /// The difference of f(x) - g(x) of the OneVariableFunctions.
    /// </returns>
    public static OneVariableFunction operator -(OneVariableFunction f,
      OneVariableFunction g)
    {
      OneVariableFunctionDifference difference =
        new OneVariableFunctionDifference(f, g);

      return new OneVariableFunction(new
        NMathFunctions.DoubleUnaryFunction(difference.Evaluate));
    }

    /// <summary>
    /// The difference of a OneVariableFunction and a double scalar. The 
    /// function minus the scalar.
    /// </summary>
    /// <param name="f">One Variable Function.</param>
    /// <param name="s">Double scalar.</param>
    /// <returns>
    /// The difference of f(x) and a double scalar of the OneVariableFunction.
    /// </returns>
    public static OneVariableFunction operator -(OneVariableFunction f,
      double s)
    {
      // f - s reuses the scalar-sum helper with -s, so f(x) - 3 is evaluated as -3 + f(x).
      OneVariableFunctionScalarSum scalarDifference =
        new OneVariableFunctionScalarSum(f, -s);

      return new OneVariableFunction(new
        NMathFunctions.DoubleUnaryFunction(scalarDifference.Evaluate));
    }

    /// <summary>
    /// The difference of a OneVariableFunction and a double scalar. The scalar 
    /// minus the function.
    /// </summary>
    /// <param name="s">Double scalar.</param>
    /// <param name="f">One Variable Function.</param>
    /// <returns>
    /// The subtraction of the double scalar and f(x) of the OneVariableFunction.
    /// </returns>
    public static OneVariableFunction operator -(double s, OneVariableFunction f)
    {
      // s - f needs its own helper because subtraction does not commute. With s = 10 and f(x) = 4
      // it gives 6, not -6.
      OneVariableFunctionScalarDifference difference =
        new OneVariableFunctionScalarDifference(s, f);

      return new OneVariableFunction(new
        NMathFunctions.DoubleUnaryFunction(difference.Evaluate));
    }

    /// <summary>
    /// Private helper class enabling the creation of composite functions 
    /// that have the evaluation method called Evaluate(x),
    /// so they can be used as a DoubleUnaryFuncion delegate.
    /// </summary>
    private class OneVariableFunctionDifference
    {
      NMathFunctions.DoubleUnaryFunction lhs_, rhs_;
      internal OneVariableFunctionDifference(OneVariableFunction f, OneVariableFunction g)
      {
        this.lhs_ = f.function_;
        this.rhs_ = g.function_;
      }

      internal double Evaluate(double x)
      {
        return lhs_(x) - rhs_(x);
      }
    }

    /// <summary>
    /// Private helper class enabling the creation of composite functions 
    /// that have the evaluation method called Evaluate(x),
    /// so they can be used as a DoubleUnaryFuncion delegate.
    /// </summary>
    private class OneVariableFunctionScalarDifference
    {
      double s_;
      NMathFunctions.DoubleUnaryFunction f_;
      internal OneVariableFunctionScalarDifference(double s, 
        OneVariableFunction f)
      {
        this.f_ = f.function_;
        this.s_ = s;
      }

      internal double Evaluate(double x)
      {
        return s_ - f_(x);
      }
    }
    #endregion

    #region Multiplication

    /// <summary>
    /// The multiplication of the given OneVariableFunctions.
    /// </summary>
    /// <param name="f">One Variable Function.</param>
    /// <param name="g">One Variable Function.</param>
    /// <returns>
    /// The multiplication of f(x) * g(x) of the given OneVariableFunctions.
    /// </returns>
    public static OneVariableFunction Multiply(OneVariableFunction f,
      OneVariableFunction g)
    {
      return f*g;
    }

    /// <summary>
    /// The multiplication of a OneVariableFunction and a double scalar. The 
    /// function times the scalar.
    /// </summary>
    /// <param name="f">One Variable Function.</param>
    /// <param name="s">Double scalar.</param>
    /// <returns>
    /// The multiply of f(x) and a double scalar of the OneVariableFunction.
    /// </returns>
    public static OneVariableFunction Multiply(OneVariableFunction f, 
      double s)
    {
      return f*s;
    }

    /// <summary>
    /// The multiplication of a OneVariableFunction and a double scalar. The scalar 
    /// times the function.
    /// </summary>
    /// <param name="s">Double scalar.</param>
    /// <param name="f">One Variable Function.</param>
    /// <returns>
    /// The multiplication of the double scalar and f(x) of the OneVariableFunction.
    /// </returns>
    public static OneVariableFunction Multiply(double s, 
      OneVariableFunction f)
    {
      return s*f;
    }

    /// <summary>
    /// The multiplication of two OneVariableFunctions.
    /// </summary>
    /// <param name="f">One Variable Function.</param>
    /// <param name="g">One Variable Function.</param>
    /// <returns>
    /// The multiplication of f(x) * g(x) of the OneVariableFunctions.
    /// </returns>
    public static OneVariableFunction operator *(OneVariableFunction f,
      OneVariableFunction g)
    {
      // Each call to the result evaluates f and g once at the same point.
      OneVariableFunctionProduct product =
        new OneVariableFunctionProduct(f, g);

      return new OneVariableFunction(new
        NMathFunctions.DoubleUnaryFunction(product.Evaluate));
    }

    /// <summary>
    /// The product of a OneVariableFunction and a double scalar. The function 
    /// times the scalar.
    /// </summary>
    /// <param name="f">One Variable Function.</param>
    /// <param name="s">Double scalar.</param>
    /// <returns>
    /// The product of f(x) and a double scalar of the OneVariableFunction.
    /// </returns>
    public static OneVariableFunction operator *(OneVariableFunction f,
      double s)
    {
      OneVariableFunctionScalarProduct scalarProduct =
        new OneVariableFunctionScalarProduct(f, s);

      return new OneVariableFunction(new
        NMathFunctions.DoubleUnaryFunction(scalarProduct.Evaluate));
    }

    /// <summary>
    /// The product of a OneVariableFunction and a double scalar. The scalar 
    /// times the function.
    /// </summary>
    /// <param name="s">Double scalar.</param>
    /// <param name="f">One Variable Function.</param>
    /// <returns>
    /// The product of the double scalar and f(x) of the OneVariableFunction.
    /// </returns>
    public static OneVariableFunction operator *(double s, OneVariableFunction f)
    {
      // Reuses the f * s helper, since scalar multiplication commutes.
      OneVariableFunctionScalarProduct scalarProduct =
        new OneVariableFunctionScalarProduct(f, s);

      return new OneVariableFunction(new
        NMathFunctions.DoubleUnaryFunction(scalarProduct.Evaluate));
    }

    /// <summary>
    /// Private helper class enabling the creation of composite functions 
    /// that have the evaluation method called Evaluate(x),
    /// so they can be used as a DoubleUnaryFuncion delegate.
    /// </summary>
    private class OneVariableFunctionProduct
    {
      NMathFunctions.DoubleUnaryFunction lhs_, rhs_;
      internal OneVariableFunctionProduct(OneVariableFunction f, 
        OneVariableFunction g)
      {
        this.lhs_ = f.function_;
        this.rhs_ = g.function_;
      }

      internal double Evaluate(double x)
      {
        return lhs_(x) * rhs_(x);
      }
    }

    /// <summary>
    /// Private helper class enabling the creation of composite functions 
    /// that have the evaluation method called Evaluate(x),
    /// so they can be used as a DoubleUnaryFuncion delegate.
    /// </summary>
    private class OneVariableFunctionScalarProduct
    {
      double s_;
      NMathFunctions.DoubleUnaryFunction f_;
      internal OneVariableFunctionScalarProduct(OneVariableFunction f,
        double s)
      {
        this.f_ = f.function_;
        this.s_ = s;
      }

      internal double Evaluate(double x)
      {
        return s_*f_(x);
      }
    }
    #endregion

    #region Division

    /// <summary> 
    /// The quotient of the given OneVariableFunctions.
    /// </summary>
    /// <param name="f">One Variable Function.</param>
    /// <param name="g">One Variable Function.</param>
    /// <returns>
    /// The quotient of f(x) / g(x) of the given OneVariableFunctions.
    /// </returns>
    public static OneVariableFunction Divide(OneVariableFunction f,
      OneVariableFunction g)
    {
      return f/g;
    }

    /// <summary>
    /// The quotient of a OneVariableFunction and a double scalar. The 
    /// function divided by the scalar.
    /// </summary>
    /// <param name="f">One Variable Function.</param>
    /// <param name="s">Double scalar.</param>
    /// <returns>
    /// The quotient of f(x) and a double scalar of the OneVariableFunction.
    /// </returns>
    public static OneVariableFunction Divide(OneVariableFunction f, 
      double s)
    {
      return f/s;
    }

    /// <summary>
    /// The quotient of a OneVariableFunction and a double scalar. The scalar 
    /// divided by the function.
    /// </summary>
    /// <param name="s">Double scalar.</param>
    /// <param name="f">One Variable Function.</param>
    /// <returns>
    /// The quotient of the double scalar and f(x) of the OneVariableFunction.
    /// </returns>
    public static OneVariableFunction Divide(double s, 
      OneVariableFunction f)
    {
      return s/f;
    }

    /// <summary>
    /// The quotient of two OneVariableFunctions.
    /// </summary>
    /// <param name="f">One Variable Function.</param>
    /// <param name="g">One Variable Function.</param>
    /// <returns>
    /// The quotient of f(x) / g(x) of the OneVariableFunctions.
    /// </returns>
    public static OneVariableFunction operator /(OneVariableFunction f,
      OneVariableFunction g)
    {
      OneVariableFunctionQuotient quotient =
        new OneVariableFunctionQuotient(f, g);

      return new OneVariableFunction(new
        NMathFunctions.DoubleUnaryFunction(quotient.Evaluate));
    }

    /// <summary>
    /// The quotient of a OneVariableFunction and a double scalar. The 
    /// function divided by the scalar.
    /// </summary>
    /// <param name="f">One Variable Function.</param>
    /// <param name="s">Double scalar.</param>
    /// <returns>
    /// The quotient of f(x) and a double scalar of the OneVariableFunction.
    /// </returns>
    public static OneVariableFunction operator /(OneVariableFunction f,
      double s)
    {
      // Division by s becomes multiplication by 1/s, so s = 4 multiplies by 0.25. For s = 0 the
      // factor is infinity: f(x) = 0 then yields NaN, and other values yield plus or minus
      // infinity.
      OneVariableFunctionScalarProduct scalarProduct =
        new OneVariableFunctionScalarProduct(f, 1.0/s);

      return new OneVariableFunction(new
        NMathFunctions.DoubleUnaryFunction(scalarProduct.Evaluate));
    }

    /// <summary>
    /// The quotient of a OneVariableFunction and a double scalar. The scalar 
    /// divided by the function.
    /// </summary>
    /// <param name="s">Double scalar.</param>
    /// <param name="f">One Variable Function.</param>
    /// <returns>
    /// The quotient of the double scalar and f(x) of the OneVariableFunction.
    /// </returns>
    public static OneVariableFunction operator /(double s, OneVariableFunction f)
    {
      // Needs a separate helper, since s / f is not the reciprocal of f / s.
      OneVariableFunctionScalarQuotient scalarQuotient =
        new OneVariableFunctionScalarQuotient(s, f);

      return new OneVariableFunction(new
        NMathFunctions.DoubleUnaryFunction(scalarQuotient.Evaluate));
    }

    /// <summary>
    /// Private helper class enabling the creation of composite functions 
    /// that have the evaluation method called Evaluate(x),
    /// so they can be used as a DoubleUnaryFuncion delegate.
    /// </summary>
    private class OneVariableFunctionQuotient
    {
      NMathFunctions.DoubleUnaryFunction lhs_, rhs_;
      internal OneVariableFunctionQuotient(OneVariableFunction f, 
        OneVariableFunction g)
      {
        this.lhs_ = f.function_;
        this.rhs_ = g.function_;
      }

      internal double Evaluate(double x)
      {
        // Follows floating-point division, so g(x) = 0 gives plus or minus infinity or NaN rather
        // than an exception.
        return lhs_(x) / rhs_(x);
      }
    }

    /// <summary>
    /// Private helper class enabling the creation of composite functions 
    /// that have the evaluation method called Evaluate(x),
    /// so they can be used as a DoubleUnaryFuncion delegate.
    /// </summary>
    private class OneVariableFunctionScalarQuotient
    {
      double s_;
      NMathFunctions.DoubleUnaryFunction f_;
      internal OneVariableFunctionScalarQuotient(double s, OneVariableFunction f)
      {
        this.f_ = f.function_;
        this.s_ = s;
      }

      internal double Evaluate(double x)
      {
        // f(x) = 0 gives plus or minus infinity for nonzero s, and NaN for s = 0.
        return s_ / f_(x);
      }
    }
    #endregion

    #region Composition

    /// <summary>
    /// Private helper class enabling the creation of composite functions 
    /// that have the evaluation method called Evaluate(x),
    /// so they can be used as a DoubleUnaryFuncion delegate.
    /// </summary>
    private class OneVariableFunctionComposite
    {
      NMathFunctions.DoubleUnaryFunction f_, g_;
      internal OneVariableFunctionComposite(OneVariableFunction f, OneVariableFunction g)
      {
        this.f_ = f.function_;
        this.g_ = g.function_;
      }

      internal double Evaluate(double x)
      {
        // g is applied first and its result is passed to f. With f(x) = x*x and g(x) = x + 1,
        // evaluating at 2 gives 9.
        return f_(g_(x));
      }
    }
    #endregion
    #endregion
  }
}
