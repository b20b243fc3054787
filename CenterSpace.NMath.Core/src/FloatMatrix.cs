using System;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// A matrix of floats in column-major storage. Element (i,j) is stored at
  /// <c>DataBlock[i*rowStride + j*colStride]</c>.
  /// </summary>
  /// <remarks>
  /// New and cloned matrices are compact (element (i,j) at i + j*Rows), so they can
  /// be handed to LAPACK with a leading dimension of Rows. Columns are views that
  /// share the data and write through to it.
  /// </remarks>
  [Serializable]
  public class FloatMatrix : ICloneable
  {
    private FloatDataBlock data_;
    private int rows_;
    private int cols_;
    private int rowStride_;
    private int colStride_;

    /// <summary>A rows x cols matrix of zeros.</summary>
    public FloatMatrix( int rows, int cols )
      : this( new FloatDataBlock( new float[ rows * cols ], 0 ), rows, cols, 1, rows ) { }

    /// <summary>A view on data.</summary>
    internal FloatMatrix( FloatDataBlock data, int rows, int cols, int rowStride, int colStride )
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
    public FloatDataBlock DataBlock
    {
      get { return data_; }
    }

    /// <summary>Element (i,j).</summary>
    public float this[int i, int j]
    {
      get { return data_[i * rowStride_ + j * colStride_]; }
      set { data_[i * rowStride_ + j * colStride_] = value; }
    }

    /// <summary>
    /// Changes the size in place, keeping the elements that still fit and setting
    /// new ones to zero.
    /// </summary>
    public FloatMatrix Resize( int rows, int cols )
    {
      FloatMatrix m = new FloatMatrix( rows, cols );
      for ( int j = 0; j < Math.Min( cols, cols_ ); j++ )
        for ( int i = 0; i < Math.Min( rows, rows_ ); i++ )
          m[i, j] = this[i, j];
      Become( m );
      return this;
    }

    /// <summary>Changes the size in place; all elements become zero.</summary>
    public FloatMatrix ResizeAndClear( int rows, int cols )
    {
      Become( new FloatMatrix( rows, cols ) );
      return this;
    }

    /// <summary>A new compact matrix holding the transpose.</summary>
    public FloatMatrix Transpose()
    {
      FloatMatrix t = new FloatMatrix( cols_, rows_ );
      for ( int j = 0; j < cols_; j++ )
        for ( int i = 0; i < rows_; i++ )
          t[j, i] = this[i, j];
      return t;
    }

    /// <summary>Element-wise product.</summary>
    public static FloatMatrix operator *( FloatMatrix a, FloatMatrix b )
    {
      if ( a.rows_ != b.rows_ || a.cols_ != b.cols_ )
        throw new MismatchedSizeException( "Matrix element-wise multiplication",
                                           a.rows_, a.cols_, b.rows_, b.cols_ );
      FloatMatrix result = new FloatMatrix( a.rows_, a.cols_ );
      for ( int j = 0; j < a.cols_; j++ )
        for ( int i = 0; i < a.rows_; i++ )
          result[i, j] = a[i, j] * b[i, j];
      return result;
    }

    public static FloatMatrix operator *( FloatMatrix a, float s )
    {
      FloatMatrix result = new FloatMatrix( a.rows_, a.cols_ );
      for ( int j = 0; j < a.cols_; j++ )
        for ( int i = 0; i < a.rows_; i++ )
          result[i, j] = a[i, j] * s;
      return result;
    }

    private void Become( FloatMatrix m )
    {
      data_ = m.data_;
      rows_ = m.rows_;
      cols_ = m.cols_;
      rowStride_ = m.rowStride_;
      colStride_ = m.colStride_;
    }

    /// <summary>A view of column j.</summary>
    public FloatVector Col( int j )
    {
      return new FloatVector( Block( 0, j ), rows_, rowStride_ );
    }

    /// <summary>A compact deep copy.</summary>
    public object Clone()
    {
      FloatMatrix copy = new FloatMatrix( rows_, cols_ );
      for ( int j = 0; j < cols_; j++ )
        for ( int i = 0; i < rows_; i++ )
          copy[i, j] = this[i, j];
      return copy;
    }

    private FloatDataBlock Block( int i, int j )
    {
      return new FloatDataBlock( data_.Data, data_.Offset + i * rowStride_ + j * colStride_ );
    }
  }
}
