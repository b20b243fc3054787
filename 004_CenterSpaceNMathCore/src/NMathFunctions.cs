using System;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// Functions on NMath vectors and matrices, and the delegate types that the
  /// containers' Apply and Transform methods take.
  /// </summary>
  public class NMathFunctions
  {
    public delegate double DoubleUnaryFunction( double x );
    public delegate double DoubleBinaryFunction( double x, double y );
    public delegate double DoubleIntFunction( double x, int n );
    public delegate double DoubleVectorDoubleFunction( DoubleVector v );
    public delegate string StringFunction();
    public delegate string StringUnaryFunction( string s );
    public delegate string StringBinaryFunction( string a, string b );
    public delegate DateTime DateTimeFunction();
    public delegate DateTime DateTimeUnaryFunction( DateTime d );
    public delegate DateTime DateTimeBinaryFunction( DateTime a, DateTime b );
  }
}
