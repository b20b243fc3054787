using System;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// A vector of single-precision complex numbers. Element i is stored at <c>DataBlock[i*stride]</c>, so a
  /// vector can be a view of part of another vector or matrix: views share the
  /// data, and writing through a view writes into what it views.
  /// </summary>
  /// <remarks>
  /// Clone returns a compact deep copy (stride 1, offset 0).
  /// </remarks>
  [Serializable]
  public class FloatComplexVector : ICloneable
  {
    private FloatComplexDataBlock data_;
    private int length_;
    private int stride_;

    /// <summary>A vector of n zeros.</summary>
    public FloatComplexVector( int n )
      : this( new FloatComplexDataBlock( new FloatComplex[ n ], 0 ), n, 1 ) { }

    /// <summary>A view of length n on data, with the given stride.</summary>
    internal FloatComplexVector( FloatComplexDataBlock data, int n, int stride )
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
    public FloatComplexDataBlock DataBlock
    {
      get { return data_; }
    }

    /// <summary>Element i.</summary>
    public FloatComplex this[int i]
    {
      get { return data_[i * stride_]; }
      set { data_[i * stride_] = value; }
    }

    /// <summary>
    /// Get: a view of the elements the slice selects. Set: copies the values into
    /// those elements.
    /// </summary>
    public FloatComplexVector this[Slice s]
    {
      get
      {
        int begin = s.Begin( length_ );
        return new FloatComplexVector( new FloatComplexDataBlock( data_.Data, data_.Offset + begin * stride_ ),
                          Math.Max( 0, s.Length( length_ ) ), stride_ * s.Stride );
      }
      set
      {
        FloatComplexVector view = this[s];
        if ( view.Length != value.Length )
          throw new MismatchedSizeException( "Vector slice assignment", view.Length, value.Length );
        // The values are read out first, so a source that overlaps the view is copied right.
        FloatComplex[] v = value.ToArray();
        for ( int i = 0; i < v.Length; i++ )
          view[i] = v[i];
      }
    }

    /// <summary>Sets the elements the slice selects to v.</summary>
    public void Set( Slice s, FloatComplex v )
    {
      FloatComplexVector view = this[s];
      for ( int i = 0; i < view.length_; i++ )
        view[i] = v;
    }

    /// <summary>A compact deep copy.</summary>
    public object Clone()
    {
      return new FloatComplexVector( new FloatComplexDataBlock( ToArray(), 0 ), length_, 1 );
    }

    /// <summary>The elements, copied into a new array.</summary>
    internal FloatComplex[] ToArray()
    {
      FloatComplex[] a = new FloatComplex[ length_ ];
      for ( int i = 0; i < length_; i++ )
        a[i] = this[i];
      return a;
    }
  }
}
