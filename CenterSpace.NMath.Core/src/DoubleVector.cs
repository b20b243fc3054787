using System;
using System.Collections;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// A vector of doubles. Element i is stored at <c>DataBlock[i*Stride]</c>, so a
  /// vector can be a view of part of another vector or matrix: views share the
  /// data, and writing through a view writes into what it views.
  /// </summary>
  /// <remarks>
  /// Clone returns a compact deep copy (stride 1, offset 0).
  /// </remarks>
  [Serializable]
  public class DoubleVector : ICloneable
  {
    private DoubleDataBlock data_;
    private int length_;
    private int stride_;

    #region Constructors

    /// <summary>A vector of n zeros.</summary>
    public DoubleVector( int n )
      : this( new DoubleDataBlock( new double[ n ], 0 ), n, 1 ) { }

    /// <summary>A vector of n elements, all set to value.</summary>
    public DoubleVector( int n, double value )
      : this( n )
    {
      for ( int i = 0; i < n; i++ )
        data_.Data[i] = value;
    }

    /// <summary>A vector holding a copy of the array.</summary>
    public DoubleVector( double[] a )
      : this( new DoubleDataBlock( (double[])a.Clone(), 0 ), a.Length, 1 ) { }

    /// <summary>A view of length n on data, with the given stride.</summary>
    internal DoubleVector( DoubleDataBlock data, int n, int stride )
    {
      data_ = data;
      length_ = n;
      stride_ = stride;
    }

    #endregion

    #region Properties

    /// <summary>The number of elements.</summary>
    public int Length
    {
      get { return length_; }
    }

    /// <summary>The spacing of the elements in DataBlock.</summary>
    public int Stride
    {
      get { return stride_; }
    }

    /// <summary>The storage; its Offset points at element 0.</summary>
    public DoubleDataBlock DataBlock
    {
      get { return data_; }
    }

    /// <summary>Element i.</summary>
    public double this[int i]
    {
      get { return data_[i * stride_]; }
      set { data_[i * stride_] = value; }
    }

    /// <summary>
    /// Get: a view of the elements the slice selects. Set: copies the values into
    /// those elements.
    /// </summary>
    public DoubleVector this[Slice s]
    {
      get
      {
        int begin = s.Begin( length_ );
        return new DoubleVector( new DoubleDataBlock( data_.Data, data_.Offset + begin * stride_ ),
                                 Math.Max( 0, s.Length( length_ ) ), stride_ * s.Stride );
      }
      set
      {
        DoubleVector view = this[s];
        if ( view.Length != value.Length )
          throw new MismatchedSizeException( "Vector slice assignment", view, value );
        // The values are read out first, so a source that overlaps the view is copied right.
        double[] v = value.ToArray();
        for ( int i = 0; i < v.Length; i++ )
          view[i] = v[i];
      }
    }

    #endregion

    #region Methods

    /// <summary>Sets the elements the slice selects to v.</summary>
    public void Set( Slice s, double v )
    {
      DoubleVector view = this[s];
      for ( int i = 0; i < view.length_; i++ )
        view[i] = v;
    }

    /// <summary>A compact deep copy.</summary>
    public object Clone()
    {
      return new DoubleVector( new DoubleDataBlock( ToArray(), 0 ), length_, 1 );
    }

    /// <summary>
    /// Changes the length in place, keeping the first values that still fit and
    /// setting new elements to zero.
    /// </summary>
    public DoubleVector Resize( int n )
    {
      double[] a = new double[ n ];
      for ( int i = 0; i < Math.Min( n, length_ ); i++ )
        a[i] = this[i];
      data_ = new DoubleDataBlock( a, 0 );
      length_ = n;
      stride_ = 1;
      return this;
    }

    /// <summary>Changes the length in place; all elements become zero.</summary>
    public DoubleVector ResizeAndClear( int n )
    {
      data_ = new DoubleDataBlock( new double[ n ], 0 );
      length_ = n;
      stride_ = 1;
      return this;
    }

    /// <summary>A new vector holding f(x_i).</summary>
    public DoubleVector Apply( NMathFunctions.DoubleUnaryFunction f )
    {
      return ( (DoubleVector)Clone() ).Transform( f );
    }

    /// <summary>A new vector holding f(x_i, x).</summary>
    public DoubleVector Apply( NMathFunctions.DoubleBinaryFunction f, double x )
    {
      return ( (DoubleVector)Clone() ).Transform( f, x );
    }

    /// <summary>A new vector holding f(x_i, v_i).</summary>
    public DoubleVector Apply( NMathFunctions.DoubleBinaryFunction f, DoubleVector v )
    {
      return ( (DoubleVector)Clone() ).Transform( f, v );
    }

    /// <summary>A new vector holding f(x_i, n).</summary>
    public DoubleVector Apply( NMathFunctions.DoubleIntFunction f, int n )
    {
      return ( (DoubleVector)Clone() ).Transform( f, n );
    }

    /// <summary>Replaces each x_i by f(x_i).</summary>
    public DoubleVector Transform( NMathFunctions.DoubleUnaryFunction f )
    {
      for ( int i = 0; i < length_; i++ )
        this[i] = f( this[i] );
      return this;
    }

    /// <summary>Replaces each x_i by f(x_i, x).</summary>
    public DoubleVector Transform( NMathFunctions.DoubleBinaryFunction f, double x )
    {
      for ( int i = 0; i < length_; i++ )
        this[i] = f( this[i], x );
      return this;
    }

    /// <summary>Replaces each x_i by f(x_i, v_i).</summary>
    public DoubleVector Transform( NMathFunctions.DoubleBinaryFunction f, DoubleVector v )
    {
      CheckLengths( "Transform", this, v );
      for ( int i = 0; i < length_; i++ )
        this[i] = f( this[i], v[i] );
      return this;
    }

    /// <summary>Replaces each x_i by f(x_i, n).</summary>
    public DoubleVector Transform( NMathFunctions.DoubleIntFunction f, int n )
    {
      for ( int i = 0; i < length_; i++ )
        this[i] = f( this[i], n );
      return this;
    }

    /// <summary>The Euclidean norm.</summary>
    public double TwoNorm()
    {
      double sum = 0.0;
      for ( int i = 0; i < length_; i++ )
        sum += this[i] * this[i];
      return Math.Sqrt( sum );
    }

    /// <summary>Multiplies every element by s, in place.</summary>
    public DoubleVector Scale( double s )
    {
      for ( int i = 0; i < length_; i++ )
        this[i] *= s;
      return this;
    }

    /// <summary>Adds s to every element, in place.</summary>
    public DoubleVector Increment( double s )
    {
      for ( int i = 0; i < length_; i++ )
        this[i] += s;
      return this;
    }

    /// <summary>result_i = a_i / s, into a result of the same length.</summary>
    public static void Divide( DoubleVector a, double s, DoubleVector result )
    {
      CheckLengths( "Divide", a, result );
      for ( int i = 0; i < a.length_; i++ )
        result[i] = a[i] / s;
    }

    /// <summary>An enumerator over the elements.</summary>
    public IDoubleEnumerator GetEnumerator()
    {
      return new Enumerator( this );
    }

    /// <summary>The elements, copied into a new array.</summary>
    internal double[] ToArray()
    {
      double[] a = new double[ length_ ];
      for ( int i = 0; i < length_; i++ )
        a[i] = this[i];
      return a;
    }

    public override bool Equals( object obj )
    {
      DoubleVector v = obj as DoubleVector;
      if ( v == null || v.length_ != length_ )
        return false;
      for ( int i = 0; i < length_; i++ )
        if ( v[i] != this[i] )
          return false;
      return true;
    }

    public override int GetHashCode()
    {
      int hash = length_;
      for ( int i = 0; i < length_; i++ )
        hash = hash * 31 + this[i].GetHashCode();
      return hash;
    }

    #endregion

    #region Operators

    /// <summary>Value equality: the same length and the same elements.</summary>
    public static bool operator ==( DoubleVector a, DoubleVector b )
    {
      if ( ReferenceEquals( a, b ) )
        return true;
      if ( ReferenceEquals( a, null ) )
        return false;
      return a.Equals( b );
    }

    public static bool operator !=( DoubleVector a, DoubleVector b )
    {
      return !( a == b );
    }

    public static DoubleVector operator -( DoubleVector a )
    {
      return Map( a, x => -x );
    }

    public static DoubleVector operator ++( DoubleVector a )
    {
      return Map( a, x => x + 1.0 );
    }

    public static DoubleVector operator --( DoubleVector a )
    {
      return Map( a, x => x - 1.0 );
    }

    public static DoubleVector operator +( DoubleVector a, DoubleVector b )
    {
      return Map( "Vector addition", a, b, ( x, y ) => x + y );
    }

    public static DoubleVector operator -( DoubleVector a, DoubleVector b )
    {
      return Map( "Vector subtraction", a, b, ( x, y ) => x - y );
    }

    public static DoubleVector operator *( DoubleVector a, DoubleVector b )
    {
      return Map( "Vector multiplication", a, b, ( x, y ) => x * y );
    }

    public static DoubleVector operator /( DoubleVector a, DoubleVector b )
    {
      return Map( "Vector division", a, b, ( x, y ) => x / y );
    }

    public static DoubleVector operator +( DoubleVector a, double s )
    {
      return Map( a, x => x + s );
    }

    public static DoubleVector operator -( DoubleVector a, double s )
    {
      return Map( a, x => x - s );
    }

    public static DoubleVector operator -( double s, DoubleVector a )
    {
      return Map( a, x => s - x );
    }

    public static DoubleVector operator *( DoubleVector a, double s )
    {
      return Map( a, x => x * s );
    }

    public static DoubleVector operator *( double s, DoubleVector a )
    {
      return Map( a, x => s * x );
    }

    public static DoubleVector operator /( DoubleVector a, double s )
    {
      return Map( a, x => x / s );
    }

    public static DoubleVector operator /( double s, DoubleVector a )
    {
      return Map( a, x => s / x );
    }

    #endregion

    #region Private helpers

    private static DoubleVector Map( DoubleVector a, Func<double, double> f )
    {
      DoubleVector result = new DoubleVector( a.length_ );
      for ( int i = 0; i < a.length_; i++ )
        result[i] = f( a[i] );
      return result;
    }

    private static DoubleVector Map( string operation, DoubleVector a, DoubleVector b,
                                     Func<double, double, double> f )
    {
      CheckLengths( operation, a, b );
      DoubleVector result = new DoubleVector( a.length_ );
      for ( int i = 0; i < a.length_; i++ )
        result[i] = f( a[i], b[i] );
      return result;
    }

    private static void CheckLengths( string operation, DoubleVector a, DoubleVector b )
    {
      if ( a.length_ != b.length_ )
        throw new MismatchedSizeException( operation, a, b );
    }

    private class Enumerator : IDoubleEnumerator
    {
      private DoubleVector v_;
      private int i_ = -1;

      public Enumerator( DoubleVector v )
      {
        v_ = v;
      }

      public double Current
      {
        get { return v_[i_]; }
      }

      object IEnumerator.Current
      {
        get { return v_[i_]; }
      }

      public bool MoveNext()
      {
        return ++i_ < v_.length_;
      }

      public void Reset()
      {
        i_ = -1;
      }
    }

    #endregion
  }
}
