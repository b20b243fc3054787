using System;
using System.Runtime.InteropServices;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// A single-precision complex number. The layout {Real, Imag} is the one the
  /// Fortran routines expect, so values and arrays of them are passed to LAPACK by reference.
  /// </summary>
  [Serializable]
  [StructLayout( LayoutKind.Sequential )]
  public struct FloatComplex
  {
    private float real_;
    private float imag_;

    /// <summary>Constructs a complex number from its real and imaginary parts.</summary>
    public FloatComplex( float real, float imag )
    {
      real_ = real;
      imag_ = imag;
    }

    /// <summary>Constructs a complex number from double parts, rounded to float.</summary>
    public FloatComplex( double real, double imag )
    {
      real_ = (float)real;
      imag_ = (float)imag;
    }

    /// <summary>The real part.</summary>
    public float Real
    {
      get { return real_; }
    }

    /// <summary>The imaginary part.</summary>
    public float Imag
    {
      get { return imag_; }
    }

    public static FloatComplex operator +( FloatComplex a, FloatComplex b )
    {
      return new FloatComplex( a.real_ + b.real_, a.imag_ + b.imag_ );
    }

    public static FloatComplex operator -( FloatComplex a, FloatComplex b )
    {
      return new FloatComplex( a.real_ - b.real_, a.imag_ - b.imag_ );
    }

    public static FloatComplex operator *( FloatComplex a, FloatComplex b )
    {
      return new FloatComplex( a.real_ * b.real_ - a.imag_ * b.imag_,
                               a.real_ * b.imag_ + a.imag_ * b.real_ );
    }

    public static FloatComplex operator *( float a, FloatComplex b )
    {
      return new FloatComplex( a * b.real_, a * b.imag_ );
    }

    public static FloatComplex operator /( FloatComplex a, FloatComplex b )
    {
      // (a.re + i a.im)(b.re - i b.im) / |b|^2
      float d = b.real_ * b.real_ + b.imag_ * b.imag_;
      return new FloatComplex( ( a.real_ * b.real_ + a.imag_ * b.imag_ ) / d,
                               ( a.imag_ * b.real_ - a.real_ * b.imag_ ) / d );
    }

    /// <summary>A real number is the complex number with no imaginary part.</summary>
    public static implicit operator FloatComplex( float x )
    {
      return new FloatComplex( x, 0.0f );
    }
  }
}
