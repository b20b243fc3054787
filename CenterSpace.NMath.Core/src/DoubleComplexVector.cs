using System;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// A vector of double-precision complex numbers. Element i is stored at <c>DataBlock[i*stride]</c>, so a
  /// vector can be a view of part of another vector or matrix: views share the
  /// data, and writing through a view writes into what it views.
  /// </summary>
  /// <remarks>
  /// Clone returns a compact deep copy (stride 1, offset 0).
  /// </remarks>
  [Serializable]
  public class DoubleComplexVector : ICloneable
  {
    private DoubleComplexDataBlock data_;
    private int length_;
    private int stride_;

    /// <summary>A vector of n zeros.</summary>
    public DoubleComplexVector( int n )
      : this( new DoubleComplexDataBlock( new DoubleComplex[ n ], 0 ), n, 1 ) { }

    /// <summary>A view of length n on data, with the given stride.</summary>
    internal DoubleComplexVector( DoubleComplexDataBlock data, int n, int stride )
    {
      data_ = data;
      length_ = n;
      stride_ = stride;
    }

    /// <summary>The number of elements.</summary>
    public int Length
    {
      get { return length_; }
    }

    /// <summary>The storage; its Offset points at element 0.</summary>
    public DoubleComplexDataBlock DataBlock
    {
      get { return data_; }
    }

    /// <summary>Element i.</summary>
    public DoubleComplex this[int i]
    {
      get { return data_[i * stride_]; }
      set { data_[i * stride_] = value; }
    }

    /// <summary>
    /// Get: a view of the elements the slice selects. Set: copies the values into
    /// those elements.
    /// </summary>
    public DoubleComplexVector this[Slice s]
    {
      get
      {
        int begin = s.Begin( length_ );
        return new DoubleComplexVector( new DoubleComplexDataBlock( data_.Data, data_.Offset + begin * stride_ ),
                          Math.Max( 0, s.Length( length_ ) ), stride_ * s.Stride );
      }
      set
      {
        DoubleComplexVector view = this[s];
        if ( view.Length != value.Length )
          throw new MismatchedSizeException( "Vector slice assignment", view.Length, value.Length );
        // The values are read out first, so a source that overlaps the view is copied right.
        DoubleComplex[] v = value.ToArray();
        for ( int i = 0; i < v.Length; i++ )
          view[i] = v[i];
      }
    }

    /// <summary>Sets the elements the slice selects to v.</summary>
    public void Set( Slice s, DoubleComplex v )
    {
      DoubleComplexVector view = this[s];
      for ( int i = 0; i < view.length_; i++ )
        view[i] = v;
    }

    /// <summary>A compact deep copy.</summary>
    public object Clone()
    {
      return new DoubleComplexVector( new DoubleComplexDataBlock( ToArray(), 0 ), length_, 1 );
    }

    /// <summary>The elements, copied into a new array.</summary>
    internal DoubleComplex[] ToArray()
    {
      DoubleComplex[] a = new DoubleComplex[ length_ ];
      for ( int i = 0; i < length_; i++ )
        a[i] = this[i];
      return a;
    }
  }
}
