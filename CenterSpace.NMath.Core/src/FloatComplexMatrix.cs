using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// A matrix of single-precision complex numbers in column-major storage. Element (i,j) is stored at
  /// <c>DataBlock[i*rowStride + j*colStride]</c>.
  /// </summary>
  /// <remarks>
  /// New and cloned matrices are compact (element (i,j) at i + j*Rows), so they can
  /// be handed to LAPACK with a leading dimension of Rows. Rows, columns, diagonals and sub-matrices are views that
  /// share the data and write through to it.
  /// </remarks>
  [Serializable]
  public class FloatComplexMatrix : ICloneable, ISerializable
  {
    private FloatComplexDataBlock data_;
    private int rows_;
    private int cols_;
    private int rowStride_;
    private int colStride_;

    /// <summary>A rows x cols matrix of zeros.</summary>
    public FloatComplexMatrix( int rows, int cols )
      : this( new FloatComplexDataBlock( new FloatComplex[ rows * cols ], 0 ), rows, cols, 1, rows ) { }

    /// <summary>An n x 1 matrix holding a copy of the vector.</summary>
    public FloatComplexMatrix( FloatComplexVector v )
      : this( new FloatComplexDataBlock( v.ToArray(), 0 ), v.Length, 1, 1, v.Length ) { }

    /// <summary>A view on data.</summary>
    internal FloatComplexMatrix( FloatComplexDataBlock data, int rows, int cols, int rowStride, int colStride )
    {
      data_ = data;
      rows_ = rows;
      cols_ = cols;
      rowStride_ = rowStride;
      colStride_ = colStride;
    }

    /// <summary>
    /// Rebuilds a matrix from serialized data, as a compact matrix.
    /// </summary>
    public FloatComplexMatrix( SerializationInfo si, StreamingContext ctx )
    {
      rows_ = si.GetInt32( RowsName );
      cols_ = si.GetInt32( ColsName );
      rowStride_ = 1;
      colStride_ = rows_;
      data_ = new FloatComplexDataBlock(
        (FloatComplex[])si.GetValue( DataName, typeof( FloatComplex[] ) ), 0 );
    }

    // The keys are prefixed, because a LU factorization stores the matrix in its own
    // SerializationInfo beside its own values.
    private const string RowsName = "FloatComplexMatrixRows";
    private const string ColsName = "FloatComplexMatrixCols";
    private const string DataName = "FloatComplexMatrixData";

    /// <summary>Stores the size and the elements, in compact column order.</summary>
    public void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      si.AddValue( RowsName, rows_ );
      si.AddValue( ColsName, cols_ );
      si.AddValue( DataName, ( (FloatComplexMatrix)Clone() ).data_.Data, typeof( FloatComplex[] ) );
    }

    /// <summary>The number of rows.</summary>
    public int Rows
    {
      get { return rows_; }
    }

    /// <summary>The number of columns.</summary>
    public int Cols
    {
      get { return cols_; }
    }

    /// <summary>The storage; its Offset points at element (0,0).</summary>
    public FloatComplexDataBlock DataBlock
    {
      get { return data_; }
    }

    /// <summary>Element (i,j).</summary>
    private FloatComplex this[int i, int j]
    {
      get { return data_[i * rowStride_ + j * colStride_]; }
      set { data_[i * rowStride_ + j * colStride_] = value; }
    }

    /// <summary>
    /// Get: a view of the rows and columns the slices select. Set: copies the
    /// values into that region.
    /// </summary>
    public FloatComplexMatrix this[Slice rowSlice, Slice colSlice]
    {
      get
      {
        int r0 = rowSlice.Begin( rows_ );
        int c0 = colSlice.Begin( cols_ );
        return new FloatComplexMatrix( Block( r0, c0 ),
                          Math.Max( 0, rowSlice.Length( rows_ ) ),
                          Math.Max( 0, colSlice.Length( cols_ ) ),
                          rowStride_ * rowSlice.Stride, colStride_ * colSlice.Stride );
      }
      set
      {
        FloatComplexMatrix view = this[rowSlice, colSlice];
        if ( view.rows_ != value.rows_ || view.cols_ != value.cols_ )
          throw new MismatchedSizeException( "Matrix slice assignment",
                                             view.rows_, view.cols_, value.rows_, value.cols_ );
        // The values are read out first, so a source that overlaps the view is copied right.
        FloatComplexMatrix source = (FloatComplexMatrix)value.Clone();
        for ( int j = 0; j < view.cols_; j++ )
          for ( int i = 0; i < view.rows_; i++ )
            view[i, j] = source[i, j];
      }
    }

    /// <summary>A view of row i.</summary>
    public FloatComplexVector Row( int i )
    {
      return new FloatComplexVector( Block( i, 0 ), cols_, colStride_ );
    }

    /// <summary>A view of the main diagonal.</summary>
    public FloatComplexVector Diagonal()
    {
      return Diagonal( 0 );
    }

    /// <summary>
    /// A view of diagonal k: k &gt; 0 is above the main diagonal, k &lt; 0 below it.
    /// </summary>
    public FloatComplexVector Diagonal( int k )
    {
      int i0 = k < 0 ? -k : 0;
      int j0 = k > 0 ? k : 0;
      int n = Math.Max( 0, Math.Min( rows_ - i0, cols_ - j0 ) );
      return new FloatComplexVector( Block( i0, j0 ), n, rowStride_ + colStride_ );
    }

    /// <summary>The largest column sum of moduli.</summary>
    public float OneNorm()
    {
      float norm = 0;
      for ( int j = 0; j < cols_; j++ )
      {
        float sum = 0;
        for ( int i = 0; i < rows_; i++ )
          sum += Modulus( this[i, j] );
        norm = Math.Max( norm, sum );
      }
      return norm;
    }

    /// <summary>The largest row sum of moduli.</summary>
    public float InfinityNorm()
    {
      float norm = 0;
      for ( int i = 0; i < rows_; i++ )
      {
        float sum = 0;
        for ( int j = 0; j < cols_; j++ )
          sum += Modulus( this[i, j] );
        norm = Math.Max( norm, sum );
      }
      return norm;
    }

    private static float Modulus( FloatComplex c )
    {
      return (float)Math.Sqrt( (double)c.Real * c.Real + (double)c.Imag * c.Imag );
    }

    /// <summary>A view of column j.</summary>
    public FloatComplexVector Col( int j )
    {
      return new FloatComplexVector( Block( 0, j ), rows_, rowStride_ );
    }

    /// <summary>A compact deep copy.</summary>
    public object Clone()
    {
      FloatComplexMatrix copy = new FloatComplexMatrix( rows_, cols_ );
      for ( int j = 0; j < cols_; j++ )
        for ( int i = 0; i < rows_; i++ )
          copy[i, j] = this[i, j];
      return copy;
    }

    private FloatComplexDataBlock Block( int i, int j )
    {
      return new FloatComplexDataBlock( data_.Data, data_.Offset + i * rowStride_ + j * colStride_ );
    }
  }
}
