using System;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// A matrix of doubles in column-major storage. Element (i,j) is stored at
  /// <c>DataBlock[i*RowStride + j*ColStride]</c>.
  /// </summary>
  /// <remarks>
  /// New and cloned matrices are compact (RowStride 1, ColStride Rows), so they can
  /// be handed to LAPACK with a leading dimension of Rows. Rows, columns, diagonals
  /// and sub-matrices are views that share the data and write through to it.
  /// </remarks>
  [Serializable]
  public class DoubleMatrix : ICloneable
  {
    private DoubleDataBlock data_;
    private int rows_;
    private int cols_;
    private int rowStride_;
    private int colStride_;

    #region Constructors

    /// <summary>A rows x cols matrix of zeros.</summary>
    public DoubleMatrix( int rows, int cols )
      : this( new DoubleDataBlock( new double[ rows * cols ], 0 ), rows, cols, 1, rows ) { }

    /// <summary>An n x 1 matrix holding a copy of the vector.</summary>
    public DoubleMatrix( DoubleVector v )
      : this( new DoubleDataBlock( v.ToArray(), 0 ), v.Length, 1, 1, v.Length ) { }

    /// <summary>A view on data.</summary>
    internal DoubleMatrix( DoubleDataBlock data, int rows, int cols, int rowStride, int colStride )
    {
      data_ = data;
      rows_ = rows;
      cols_ = cols;
      rowStride_ = rowStride;
      colStride_ = colStride;
    }

    #endregion

    #region Properties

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

    /// <summary>The spacing in DataBlock between elements of one column.</summary>
    public int RowStride
    {
      get { return rowStride_; }
    }

    /// <summary>The spacing in DataBlock between elements of one row.</summary>
    public int ColStride
    {
      get { return colStride_; }
    }

    /// <summary>The storage; its Offset points at element (0,0).</summary>
    public DoubleDataBlock DataBlock
    {
      get { return data_; }
    }

    /// <summary>Element (i,j).</summary>
    public double this[int i, int j]
    {
      get { return data_[i * rowStride_ + j * colStride_]; }
      set { data_[i * rowStride_ + j * colStride_] = value; }
    }

    /// <summary>
    /// Get: a view of the rows and columns the slices select. Set: copies the
    /// values into that region.
    /// </summary>
    public DoubleMatrix this[Slice rowSlice, Slice colSlice]
    {
      get
      {
        int r0 = rowSlice.Begin( rows_ );
        int c0 = colSlice.Begin( cols_ );
        return new DoubleMatrix( Block( r0, c0 ),
                                 Math.Max( 0, rowSlice.Length( rows_ ) ),
                                 Math.Max( 0, colSlice.Length( cols_ ) ),
                                 rowStride_ * rowSlice.Stride, colStride_ * colSlice.Stride );
      }
      set
      {
        DoubleMatrix view = this[rowSlice, colSlice];
        if ( view.rows_ != value.rows_ || view.cols_ != value.cols_ )
          throw new MismatchedSizeException( "Matrix slice assignment", view, value );
        // The values are read out first, so a source that overlaps the view is copied right.
        DoubleMatrix source = (DoubleMatrix)value.Clone();
        for ( int j = 0; j < view.cols_; j++ )
          for ( int i = 0; i < view.rows_; i++ )
            view[i, j] = source[i, j];
      }
    }

    /// <summary>A view of part of column col.</summary>
    public DoubleVector this[Slice rowSlice, int col]
    {
      get { return Col( col )[rowSlice]; }
      set { Col( col )[rowSlice] = value; }
    }

    /// <summary>A view of part of row row.</summary>
    public DoubleVector this[int row, Slice colSlice]
    {
      get { return Row( row )[colSlice]; }
      set { Row( row )[colSlice] = value; }
    }

    #endregion

    #region Methods

    /// <summary>A view of row i.</summary>
    public DoubleVector Row( int i )
    {
      return new DoubleVector( Block( i, 0 ), cols_, colStride_ );
    }

    /// <summary>A view of column j.</summary>
    public DoubleVector Col( int j )
    {
      return new DoubleVector( Block( 0, j ), rows_, rowStride_ );
    }

    /// <summary>A view of the main diagonal.</summary>
    public DoubleVector Diagonal()
    {
      return Diagonal( 0 );
    }

    /// <summary>
    /// A view of diagonal k: k &gt; 0 is above the main diagonal, k &lt; 0 below it.
    /// </summary>
    public DoubleVector Diagonal( int k )
    {
      int i0 = k < 0 ? -k : 0;
      int j0 = k > 0 ? k : 0;
      int n = Math.Max( 0, Math.Min( rows_ - i0, cols_ - j0 ) );
      return new DoubleVector( Block( i0, j0 ), n, rowStride_ + colStride_ );
    }

    /// <summary>The largest column sum of absolute values.</summary>
    public double OneNorm()
    {
      double norm = 0.0;
      for ( int j = 0; j < cols_; j++ )
      {
        double sum = 0.0;
        for ( int i = 0; i < rows_; i++ )
          sum += Math.Abs( this[i, j] );
        norm = Math.Max( norm, sum );
      }
      return norm;
    }

    /// <summary>The largest row sum of absolute values.</summary>
    public double InfinityNorm()
    {
      double norm = 0.0;
      for ( int i = 0; i < rows_; i++ )
      {
        double sum = 0.0;
        for ( int j = 0; j < cols_; j++ )
          sum += Math.Abs( this[i, j] );
        norm = Math.Max( norm, sum );
      }
      return norm;
    }

    /// <summary>A compact deep copy.</summary>
    public object Clone()
    {
      DoubleMatrix copy = new DoubleMatrix( rows_, cols_ );
      for ( int j = 0; j < cols_; j++ )
        for ( int i = 0; i < rows_; i++ )
          copy[i, j] = this[i, j];
      return copy;
    }

    /// <summary>Gives a view its own compact copy of its elements.</summary>
    public void DeepenThisCopy()
    {
      Become( (DoubleMatrix)Clone() );
    }

    /// <summary>
    /// Changes the size in place, keeping the elements that still fit and setting
    /// new ones to zero.
    /// </summary>
    public DoubleMatrix Resize( int rows, int cols )
    {
      DoubleMatrix m = new DoubleMatrix( rows, cols );
      for ( int j = 0; j < Math.Min( cols, cols_ ); j++ )
        for ( int i = 0; i < Math.Min( rows, rows_ ); i++ )
          m[i, j] = this[i, j];
      Become( m );
      return this;
    }

    /// <summary>Changes the size in place; all elements become zero.</summary>
    public DoubleMatrix ResizeAndClear( int rows, int cols )
    {
      Become( new DoubleMatrix( rows, cols ) );
      return this;
    }

    /// <summary>A new compact matrix holding the transpose.</summary>
    public DoubleMatrix Transpose()
    {
      DoubleMatrix t = new DoubleMatrix( cols_, rows_ );
      for ( int j = 0; j < cols_; j++ )
        for ( int i = 0; i < rows_; i++ )
          t[j, i] = this[i, j];
      return t;
    }

    /// <summary>Multiplies every element by s, in place.</summary>
    public DoubleMatrix Scale( double s )
    {
      for ( int j = 0; j < cols_; j++ )
        for ( int i = 0; i < rows_; i++ )
          this[i, j] *= s;
      return this;
    }

    /// <summary>Sets the elements of the region to v.</summary>
    public void Set( Slice rowSlice, Slice colSlice, double v )
    {
      DoubleMatrix view = this[rowSlice, colSlice];
      for ( int j = 0; j < view.cols_; j++ )
        for ( int i = 0; i < view.rows_; i++ )
          view[i, j] = v;
    }

    #endregion

    #region Operators

    /// <summary>Element-wise product.</summary>
    public static DoubleMatrix operator *( DoubleMatrix a, DoubleMatrix b )
    {
      return Map( "Matrix element-wise multiplication", a, b, ( x, y ) => x * y );
    }

    public static DoubleMatrix operator -( DoubleMatrix a, DoubleMatrix b )
    {
      return Map( "Matrix subtraction", a, b, ( x, y ) => x - y );
    }

    public static DoubleMatrix operator *( DoubleMatrix a, double s )
    {
      return ( (DoubleMatrix)a.Clone() ).Scale( s );
    }

    public static DoubleMatrix operator *( double s, DoubleMatrix a )
    {
      return ( (DoubleMatrix)a.Clone() ).Scale( s );
    }

    #endregion

    #region Private helpers

    private DoubleDataBlock Block( int i, int j )
    {
      return new DoubleDataBlock( data_.Data, data_.Offset + i * rowStride_ + j * colStride_ );
    }

    private void Become( DoubleMatrix m )
    {
      data_ = m.data_;
      rows_ = m.rows_;
      cols_ = m.cols_;
      rowStride_ = m.rowStride_;
      colStride_ = m.colStride_;
    }

    private static DoubleMatrix Map( string operation, DoubleMatrix a, DoubleMatrix b,
                                     Func<double, double, double> f )
    {
      if ( a.rows_ != b.rows_ || a.cols_ != b.cols_ )
        throw new MismatchedSizeException( operation, a, b );
      DoubleMatrix result = new DoubleMatrix( a.rows_, a.cols_ );
      for ( int j = 0; j < a.cols_; j++ )
        for ( int i = 0; i < a.rows_; i++ )
          result[i, j] = f( a[i, j], b[i, j] );
      return result;
    }

    #endregion
  }
}
