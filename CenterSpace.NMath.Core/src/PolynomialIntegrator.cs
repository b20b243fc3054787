using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core {
  /// <summary>
  /// <para>Integrates a polynomial function on an interval.</para>
  ///
  /// <para>Returns
  /// F(<paramref name="b"/>) - F(<paramref name="a"/>), where
  /// F is a function (expressed as a polynomial) whose derivative is the
  /// polynomial <paramref name="function"/>. F is the antiderivative (also
  /// called the indefinite integral) of <paramref name="function"/>.</para>
  ///
  /// <param name="function">Polynomial function to integrate.</param>
  /// <param name="a">lower bound of the integration interval.</param>
  /// <param name="b">upper bound of the integration interval.</param>
  /// <returns>Integral of polynomial <paramref name="function"/> (a polynomial
  /// anti-derivative) evaluated on the interval
  /// [<paramref name="a"/>, <paramref name="b"/>]</returns>
  ///
  /// </summary>
  [Serializable]
  public class PolynomialIntegrator
    : IIntegrator,
      ICloneable,
      ISerializable {
    #region Constructors

    public PolynomialIntegrator() {
    }

    //serialization support

    public PolynomialIntegrator( SerializationInfo si, StreamingContext ctx )
      : this() {
    }

    #endregion Constructors

    #region IIntegrator Members

    public double Integrate( OneVariableFunction function, double a, double b ) {
      string msg;

      // Any OneVariableFunction that is not a Polynomial is rejected, since only a Polynomial
      // supplies the antiderivative used below. A null function also fails this test and ends up
      // here.
      if ( !( function is Polynomial ) ) {
        msg = "Cannot use PolynomialIntegrator on non-polynomial function " +
              "object.";
        throw new InvalidArgumentException( msg );
      }

      // Any constant of integration cancels in the difference below, so the choice of constant in
      // F does not affect the result.
      Polynomial F = ( (Polynomial)function ).AntiDerivative();

      // Bounds are not reordered, so a > b yields the negated integral. For f(x) = 2x, a = 1, b =
      // 3: F(3) - F(1) = 9 - 1 = 8.
      return F.Evaluate( b ) - F.Evaluate( a );
    }

    #endregion IIntegrator Members

    #region Implementation of ICloneable

    /// <summary>
    /// The integrator holds no state, so a new instance is a full copy.
    /// </summary>
    public Object Clone() {
      return new PolynomialIntegrator();
    }

    #endregion Implementation of ICloneable

    #region Implementation of ISerializable

    /// <summary>
    /// Nothing is written because there are no fields, and the deserializing constructor reads
    /// nothing back.
    /// </summary>
    public virtual void GetObjectData( SerializationInfo si,
                                       StreamingContext ctx ) {
    }

    #endregion Implementation of ISerializable
  }
}
