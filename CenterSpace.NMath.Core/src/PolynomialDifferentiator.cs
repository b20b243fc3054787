using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// Differentiates by computing the derivative of the polynomial function.
  /// </summary>
  [Serializable]
  public class PolynomialDifferentiator : IDifferentiator
  {
    #region Constructors

    /// <summary>
    /// Null Constructor.
    /// </summary>
    public PolynomialDifferentiator() { }

    /// <summary>
    /// Deserialization constructor.
    /// </summary>
    /// <param name="si">Serialization info.</param>
    /// <param name="ctx">Streaming context.</param>    
    public PolynomialDifferentiator(SerializationInfo si, StreamingContext ctx) : this() { }
    #endregion

    #region ICloneable Members

    /// <summary>
    /// Gets a shallow clone of this <code>PolynomialDifferentiator</code>.
    /// </summary>
    /// <returns>A shallow copy of <code>PolynomialDifferentiator</code>.</returns>
    public object Clone()
    {
      // The class holds no state, so a new instance is an exact copy.
      return new PolynomialDifferentiator();
    }
    #endregion

    #region IDifferentiator Members

    /// <summary>
    /// Computes derivative <c>f</c> at <c>x</c>.
    /// </summary>
    /// <param name="f">Function to find derivative of.</param>
    /// <param name="x">The point to find derivative at.</param>
    /// <returns>The value of the derivative at <c>x</c>.</returns>
    public double Differentiate(OneVariableFunction f, double x)
    {
      // Only the runtime type counts. A plain OneVariableFunction whose delegate computes a
      // polynomial is rejected, and so is one built from polynomials by the arithmetic operators.
      if (!(f is Polynomial))
      {
        string msg = "Cannot use PolynomialDifferentiator on non-polynomial "
          + "function object.";
        throw new InvalidArgumentException(msg);
      }

      Polynomial poly = (Polynomial)f;
      // Exact up to rounding, with no step size to choose. The derivative polynomial is rebuilt on
      // every call.
      Polynomial derivPoly = poly.Derivative();
      return derivPoly.Evaluate(x);
    }
    #endregion

    #region ISerializable Members

    /// <summary>
    /// Serializes the <c>PolynomialDifferentiator</c> instance.
    /// </summary>
    /// <param name="si">Serialization info.</param>
    /// <param name="ctx">Streaming context.</param>
    public virtual void GetObjectData(SerializationInfo si,
      StreamingContext ctx)
    {
    }
    #endregion
  }
}
