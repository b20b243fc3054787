using System;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// A matrix of double-precision complex numbers in column-major storage. Element (i,j) is stored at
  /// <c>DataBlock[i*rowStride + j*colStride]</c>.
  /// </summary>
  /// <remarks>
  /// New and cloned matrices are compact (element (i,j) at i + j*Rows), so they can
  /// be handed to LAPACK with a leading dimension of Rows. Rows, columns, diagonals and sub-matrices are views that
  /// share the data and write through to it.
  /// </remarks>
  [Serializable]
  public class DoubleComplexMatrix : ICloneable
  {
    private DoubleComplexDataBlock data_;
    private int rows_;
    private int cols_;
    private int rowStride_;
    private int colStride_;

    /// <summary>A rows x cols matrix of zeros.</summary>
    public DoubleComplexMatrix( int rows, int cols )
      : this( new DoubleComplexDataBlock( new DoubleComplex[ rows * cols ], 0 ), rows, cols, 1, rows ) { }

    /// <summary>An n x 1 matrix holding a copy of the vector.</summary>
    public DoubleComplexMatrix( DoubleComplexVector v )
      : this( new DoubleComplexDataBlock( v.ToArray(), 0 ), v.Length, 1, 1, v.Length ) { }

    /// <summary>A view on data.</summary>
    internal DoubleComplexMatrix( DoubleComplexDataBlock data, int rows, int cols, int rowStride, int colStride )
    {
      data_ = data;
      rows_ = rows;
      cols_ = cols;
      rowStride_ = rowStride;
      colStride_ = colStride;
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
    public DoubleComplexDataBlock DataBlock
    {
      get { return data_; }
    }

    /// <summary>Element (i,j).</summary>
    private DoubleComplex this[int i, int j]
    {
      get { return data_[i * rowStride_ + j * colStride_]; }
      set { data_[i * rowStride_ + j * colStride_] = value; }
    }

    /// <summary>
    /// Get: a view of the rows and columns the slices select. Set: copies the
    /// values into that region.
    /// </summary>
    public DoubleComplexMatrix this[Slice rowSlice, Slice colSlice]
    {
      get
      {
        int r0 = rowSlice.Begin( rows_ );
        int c0 = colSlice.Begin( cols_ );
        return new DoubleComplexMatrix( Block( r0, c0 ),
                          Math.Max( 0, rowSlice.Length( rows_ ) ),
                          Math.Max( 0, colSlice.Length( cols_ ) ),
                          rowStride_ * rowSlice.Stride, colStride_ * colSlice.Stride );
      }
      set
      {
        DoubleComplexMatrix view = this[rowSlice, colSlice];
        if ( view.rows_ != value.rows_ || view.cols_ != value.cols_ )
          throw new MismatchedSizeException( "Matrix slice assignment",
                                             view.rows_, view.cols_, value.rows_, value.cols_ );
        // The values are read out first, so a source that overlaps the view is copied right.
        DoubleComplexMatrix source = (DoubleComplexMatrix)value.Clone();
        for ( int j = 0; j < view.cols_; j++ )
          for ( int i = 0; i < view.rows_; i++ )
            view[i, j] = source[i, j];
      }
    }

    /// <summary>A view of row i.</summary>
    public DoubleComplexVector Row( int i )
    {
      return new DoubleComplexVector( Block( i, 0 ), cols_, colStride_ );
    }

    /// <summary>A view of the main diagonal.</summary>
    public DoubleComplexVector Diagonal()
    {
      return Diagonal( 0 );
    }

    /// <summary>
    /// A view of diagonal k: k &gt; 0 is above the main diagonal, k &lt; 0 below it.
    /// </summary>
    public DoubleComplexVector Diagonal( int k )
    {
      int i0 = k < 0 ? -k : 0;
      int j0 = k > 0 ? k : 0;
      int n = Math.Max( 0, Math.Min( rows_ - i0, cols_ - j0 ) );
      return new DoubleComplexVector( Block( i0, j0 ), n, rowStride_ + colStride_ );
    }

    /// <summary>The largest column sum of moduli.</summary>
    public double OneNorm()
    {
      double norm = 0;
      for ( int j = 0; j < cols_; j++ )
      {
        double sum = 0;
        for ( int i = 0; i < rows_; i++ )
          sum += Modulus( this[i, j] );
        norm = Math.Max( norm, sum );
      }
      return norm;
    }

    /// <summary>The largest row sum of moduli.</summary>
    public double InfinityNorm()
    {
      double norm = 0;
      for ( int i = 0; i < rows_; i++ )
      {
        double sum = 0;
        for ( int j = 0; j < cols_; j++ )
          sum += Modulus( this[i, j] );
        norm = Math.Max( norm, sum );
      }
      return norm;
    }

    private static double Modulus( DoubleComplex c )
    {
      return Math.Sqrt( c.Real * c.Real + c.Imag * c.Imag );
    }

    /// <summary>A view of column j.</summary>
    public DoubleComplexVector Col( int j )
    {
      return new DoubleComplexVector( Block( 0, j ), rows_, rowStride_ );
    }

    /// <summary>A compact deep copy.</summary>
    public object Clone()
    {
      DoubleComplexMatrix copy = new DoubleComplexMatrix( rows_, cols_ );
      for ( int j = 0; j < cols_; j++ )
        for ( int i = 0; i < rows_; i++ )
          copy[i, j] = this[i, j];
      return copy;
    }

    private DoubleComplexDataBlock Block( int i, int j )
    {
      return new DoubleComplexDataBlock( data_.Data, data_.Offset + i * rowStride_ + j * colStride_ );
    }
  }
}
