using System;
using System.Runtime.InteropServices;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// A double-precision complex number. The layout {Real, Imag} is the one the
  /// Fortran routines expect, so values and arrays of them are passed to LAPACK by reference.
  /// </summary>
  [Serializable]
  [StructLayout( LayoutKind.Sequential )]
  public struct DoubleComplex
  {
    private double real_;
    private double imag_;

    /// <summary>Constructs a complex number from its real and imaginary parts.</summary>
    public DoubleComplex( double real, double imag )
    {
      real_ = real;
      imag_ = imag;
    }

    /// <summary>The real part.</summary>
    public double Real
    {
      get { return real_; }
    }

    /// <summary>The imaginary part.</summary>
    public double Imag
    {
      get { return imag_; }
    }

    public static DoubleComplex operator +( DoubleComplex a, DoubleComplex b )
    {
      return new DoubleComplex( a.real_ + b.real_, a.imag_ + b.imag_ );
    }

    public static DoubleComplex operator -( DoubleComplex a, DoubleComplex b )
    {
      return new DoubleComplex( a.real_ - b.real_, a.imag_ - b.imag_ );
    }

    public static DoubleComplex operator *( DoubleComplex a, DoubleComplex b )
    {
      return new DoubleComplex( a.real_ * b.real_ - a.imag_ * b.imag_,
                                a.real_ * b.imag_ + a.imag_ * b.real_ );
    }

    public static DoubleComplex operator *( double a, DoubleComplex b )
    {
      return new DoubleComplex( a * b.real_, a * b.imag_ );
    }

    public static DoubleComplex operator /( DoubleComplex a, DoubleComplex b )
    {
      // (a.re + i a.im)(b.re - i b.im) / |b|^2
      double d = b.real_ * b.real_ + b.imag_ * b.imag_;
      return new DoubleComplex( ( a.real_ * b.real_ + a.imag_ * b.imag_ ) / d,
                                ( a.imag_ * b.real_ - a.real_ * b.imag_ ) / d );
    }

    public static DoubleComplex operator /( DoubleComplex a, double b )
    {
      return new DoubleComplex( a.real_ / b, a.imag_ / b );
    }

    /// <summary>A real number is the complex number with no imaginary part.</summary>
    public static implicit operator DoubleComplex( double x )
    {
      return new DoubleComplex( x, 0.0 );
    }

    /// <summary>Widens a single-precision complex number.</summary>
    public static implicit operator DoubleComplex( FloatComplex x )
    {
      return new DoubleComplex( x.Real, x.Imag );
    }
  }
}
