using System;
using System.Collections;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{

#region File IO

/// <summary>
/// Storage types.
/// </summary>
public enum StorageType
{
  /// <summary>
  /// Column-major storage.
  /// </summary>
  ColumnMajor = 0,
  /// <summary>
  /// Row-major storage.
  /// </summary>
  RowMajor
};

#endregion

  /// <summary>
  /// Used to indicate type of matrix or vector norm.
  /// </summary>
public enum NormType
{
  /// <summary>
  /// The "infinity" norm.
  /// </summary>
  InfinityNorm = 0,

  /// <summary>
  /// The "one" norm.
  /// </summary>
  OneNorm
}

#region Enumerators for NMath collections

  /// <summary>
  /// Interface for enumerators over float vectors, matrices, and 
  /// multi-dimensional arrays.
  /// </summary>
public interface IFloatEnumerator : IEnumerator {
  /// <summary>
  /// Current item for enumerators.
  /// </summary>
  new float Current { get; }
}

  /// <summary>
  /// Interface for enumerators over float complex vectors, matrices, and 
  /// multi-dimensional arrays.
  /// </summary>
public interface IFloatComplexEnumerator : IEnumerator {
  /// <summary>
  /// Current item for enumerators.
  /// </summary>
  new FloatComplex Current { get; }
}

  /// <summary>
  /// Interface for enumerators over double vectors, matrices, and 
  /// multi-dimensional arrays.
  /// </summary>
public interface IDoubleEnumerator : IEnumerator {
  /// <summary>
  /// Current item for enumerators.
  /// </summary>
  new double Current { get; }
}

  /// <summary>
  /// Interface for enumerators over double complex vectors, matrices, and 
  /// multi-dimensional arrays.
  /// </summary>
public interface IDoubleComplexEnumerator : IEnumerator {
  /// <summary>
  /// Current item for enumerators.
  /// </summary>
  new DoubleComplex Current { get; }
}

#endregion

#region General function interfaces

  /// <summary>
  /// Interface for integrators
  /// </summary>
  public interface IIntegrator : ICloneable,ISerializable {
    /// <summary>
    /// Compute the integral of <paramref name="function"/> from <paramref name="a"/>
    /// to <paramref name="b"/>.
    /// </summary>
    /// <param name="function">The integrand.</param>
    /// <param name="a">Lower limit of the integral.</param>
    /// <param name="b">Upper limit of the integral.</param>
    /// <returns>The value of the integral.</returns>
    double Integrate(OneVariableFunction function, double a, double b);
  }

  /// <summary>
  /// Interface for differentiators
  /// </summary>
  public interface IDifferentiator : ICloneable,ISerializable {
    /// <summary>
    /// Compute the derivative of <paramref name="function"/> at <paramref name="x"/>.
    /// </summary>
    /// <param name="function">The function to differentiate.</param>
    /// <param name="x">The point at which to differentiate.</param>
    /// <returns>The value of the derivative.</returns>
    double Differentiate(OneVariableFunction function, double x);
  }
#endregion
}
