using System;
using CenterSpace.NMath.Kernel;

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

    #region Static fields

    /// <summary>
    /// The absolute value function, as a delegate.
    /// </summary>
    public static readonly DoubleUnaryFunction AbsFunction = new DoubleUnaryFunction( Math.Abs );

    #endregion

    #region Products

    /// <summary>
    /// Returns the dot product of two vectors.
    /// </summary>
    public static double Dot( DoubleVector a, DoubleVector b )
    {
      CheckSameLength( a.Length, b.Length, "Dot" );
      return DotNetBlas.dot( a.Length, a.DataBlock, a.Stride, b.DataBlock, b.Stride );
    }

    /// <summary>
    /// Returns the product of the elements of a vector.
    /// </summary>
    public static double Product( DoubleVector v )
    {
      return DotNetBlas.Product( v.Length, v.DataBlock, v.Stride );
    }

    /// <summary>
    /// Returns the product of the elements of a vector.
    /// </summary>
    public static DoubleComplex Product( DoubleComplexVector v )
    {
      DoubleComplex product = 1.0;
      for ( int i = 0; i < v.Length; i++ )
      {
        product *= v[i];
      }
      return product;
    }

    /// <summary>
    /// Returns the product of the elements of a vector.
    /// </summary>
    public static FloatComplex Product( FloatComplexVector v )
    {
      FloatComplex product = 1.0f;
      for ( int i = 0; i < v.Length; i++ )
      {
        product *= v[i];
      }
      return product;
    }

    /// <summary>
    /// Returns the matrix-vector product A x.
    /// </summary>
    public static DoubleVector Product( DoubleMatrix A, DoubleVector x )
    {
      CheckSameLength( A.Cols, x.Length, "Product" );
      DoubleVector y = new DoubleVector( A.Rows );
      if ( A.Rows > 0 && A.Cols > 0 )
      {
        // DotNetBlas adds A x to y, which starts as zeros.
        DotNetBlas.Product( A.Rows, A.Cols, A.DataBlock, A.RowStride, A.ColStride,
          x.DataBlock, x.Stride, y.DataBlock, 1 );
      }
      return y;
    }

    /// <summary>
    /// Returns the matrix-vector product A x.
    /// </summary>
    public static DoubleComplexVector Product( DoubleComplexMatrix A, DoubleComplexVector x )
    {
      CheckSameLength( A.Cols, x.Length, "Product" );
      DoubleComplexVector y = new DoubleComplexVector( A.Rows );
      for ( int i = 0; i < A.Rows; i++ )
      {
        DoubleComplexVector row = A.Row( i );
        DoubleComplex sum = 0.0;
        for ( int j = 0; j < x.Length; j++ )
        {
          sum += row[j] * x[j];
        }
        y[i] = sum;
      }
      return y;
    }

    /// <summary>
    /// Returns the matrix-vector product A x.
    /// </summary>
    public static FloatComplexVector Product( FloatComplexMatrix A, FloatComplexVector x )
    {
      CheckSameLength( A.Cols, x.Length, "Product" );
      FloatComplexVector y = new FloatComplexVector( A.Rows );
      for ( int i = 0; i < A.Rows; i++ )
      {
        FloatComplexVector row = A.Row( i );
        FloatComplex sum = 0.0f;
        for ( int j = 0; j < x.Length; j++ )
        {
          sum += row[j] * x[j];
        }
        y[i] = sum;
      }
      return y;
    }

    /// <summary>
    /// Returns the matrix product A B.
    /// </summary>
    public static DoubleMatrix Product( DoubleMatrix A, DoubleMatrix B )
    {
      CheckSameLength( A.Cols, B.Rows, "Product" );
      DoubleMatrix C = new DoubleMatrix( A.Rows, B.Cols );
      if ( C.Rows > 0 && C.Cols > 0 && A.Cols > 0 )
      {
        DotNetBlas.Product( A.Rows, B.Cols, A.Cols,
          A.DataBlock, A.RowStride, A.ColStride,
          B.DataBlock, B.RowStride, B.ColStride,
          C.DataBlock, C.RowStride, C.ColStride, true );
      }
      return C;
    }

    /// <summary>
    /// Returns the matrix product A B.
    /// </summary>
    public static FloatMatrix Product( FloatMatrix A, FloatMatrix B )
    {
      CheckSameLength( A.Cols, B.Rows, "Product" );
      FloatMatrix C = new FloatMatrix( A.Rows, B.Cols );
      for ( int i = 0; i < A.Rows; i++ )
      {
        for ( int j = 0; j < B.Cols; j++ )
        {
          double sum = 0.0;
          for ( int k = 0; k < A.Cols; k++ )
          {
            sum += (double) A[i, k] * B[k, j];
          }
          C[i, j] = (float) sum;
        }
      }
      return C;
    }

    /// <summary>
    /// Returns the product of the transpose of A with B.
    /// </summary>
    public static DoubleMatrix TransposeProduct( DoubleMatrix A, DoubleMatrix B )
    {
      CheckSameLength( A.Rows, B.Rows, "TransposeProduct" );
      DoubleMatrix C = new DoubleMatrix( A.Cols, B.Cols );
      if ( C.Rows > 0 && C.Cols > 0 && A.Rows > 0 )
      {
        DotNetBlas.TransposeProduct( A.Cols, B.Cols, A.Rows,
          A.DataBlock, A.RowStride, A.ColStride,
          B.DataBlock, B.RowStride, B.ColStride,
          C.DataBlock, C.RowStride, C.ColStride, true );
      }
      return C;
    }

    /// <summary>
    /// Returns the product of the transpose of A with the vector x.
    /// </summary>
    public static DoubleVector TransposeProduct( DoubleMatrix A, DoubleVector x )
    {
      CheckSameLength( A.Rows, x.Length, "TransposeProduct" );
      DoubleVector y = new DoubleVector( A.Cols );
      if ( A.Rows > 0 && A.Cols > 0 )
      {
        // The transpose is A with its row and column strides swapped.
        DotNetBlas.Product( A.Cols, A.Rows, A.DataBlock, A.ColStride, A.RowStride,
          x.DataBlock, x.Stride, y.DataBlock, 1 );
      }
      return y;
    }

    /// <summary>
    /// Returns the outer product u v', the matrix with elements u[i] * v[j].
    /// </summary>
    public static DoubleMatrix OuterProduct( DoubleVector u, DoubleVector v )
    {
      DoubleMatrix C = new DoubleMatrix( u.Length, v.Length );
      for ( int i = 0; i < u.Length; i++ )
      {
        for ( int j = 0; j < v.Length; j++ )
        {
          C[i, j] = u[i] * v[j];
        }
      }
      return C;
    }

    /// <summary>
    /// Returns the inverse of a square matrix, computed from its LU factorization.
    /// </summary>
    public static DoubleMatrix Inverse( DoubleMatrix A )
    {
      return new DoubleLUFact( A ).Inverse();
    }

    #endregion

    #region Copies

    /// <summary>
    /// Returns a compact copy of A in which every NaN element is replaced by 0.
    /// </summary>
    public static DoubleMatrix CopyWithNoNaN( DoubleMatrix A )
    {
      DoubleMatrix copy = (DoubleMatrix) A.Clone();
      DoubleDataBlock block = copy.DataBlock;
      int n = copy.Rows * copy.Cols;
      for ( int i = 0; i < n; i++ )
      {
        if ( double.IsNaN( block.Data[block.Offset + i] ) )
        {
          block.Data[block.Offset + i] = 0.0;
        }
      }
      return copy;
    }

    /// <summary>
    /// Returns a compact copy of A in which every element with a NaN part is replaced by 0.
    /// </summary>
    public static DoubleComplexMatrix CopyWithNoNaN( DoubleComplexMatrix A )
    {
      DoubleComplexMatrix copy = (DoubleComplexMatrix) A.Clone();
      DoubleComplexDataBlock block = copy.DataBlock;
      int n = copy.Rows * copy.Cols;
      for ( int i = 0; i < n; i++ )
      {
        DoubleComplex c = block.Data[block.Offset + i];
        if ( double.IsNaN( c.Real ) || double.IsNaN( c.Imag ) )
        {
          block.Data[block.Offset + i] = 0.0;
        }
      }
      return copy;
    }

    /// <summary>
    /// Returns a compact copy of A in which every element with a NaN part is replaced by 0.
    /// </summary>
    public static FloatComplexMatrix CopyWithNoNaN( FloatComplexMatrix A )
    {
      FloatComplexMatrix copy = (FloatComplexMatrix) A.Clone();
      FloatComplexDataBlock block = copy.DataBlock;
      int n = copy.Rows * copy.Cols;
      for ( int i = 0; i < n; i++ )
      {
        FloatComplex c = block.Data[block.Offset + i];
        if ( float.IsNaN( c.Real ) || float.IsNaN( c.Imag ) )
        {
          block.Data[block.Offset + i] = 0.0f;
        }
      }
      return copy;
    }

    #endregion

    #region Sums and means

    /// <summary>
    /// Returns the sum of the elements of a vector.
    /// </summary>
    public static double Sum( DoubleVector v )
    {
      double sum = 0.0;
      for ( int i = 0; i < v.Length; i++ )
      {
        sum += v[i];
      }
      return sum;
    }

    /// <summary>
    /// Returns the sum of the elements of a vector.
    /// </summary>
    public static float Sum( FloatVector v )
    {
      float sum = 0.0f;
      for ( int i = 0; i < v.Length; i++ )
      {
        sum += v[i];
      }
      return sum;
    }

    /// <summary>
    /// Returns a vector with the sum of each column of A.
    /// </summary>
    public static DoubleVector Sum( DoubleMatrix A )
    {
      DoubleVector sums = new DoubleVector( A.Cols );
      for ( int j = 0; j < A.Cols; j++ )
      {
        sums[j] = Sum( A.Col( j ) );
      }
      return sums;
    }

    /// <summary>
    /// Returns a vector with the sum of each column of A.
    /// </summary>
    public static FloatVector Sum( FloatMatrix A )
    {
      FloatVector sums = new FloatVector( A.Cols );
      for ( int j = 0; j < A.Cols; j++ )
      {
        sums[j] = Sum( A.Col( j ) );
      }
      return sums;
    }

    /// <summary>
    /// Returns the mean of the elements of a vector.
    /// </summary>
    public static double Mean( DoubleVector v )
    {
      return Sum( v ) / v.Length;
    }

    /// <summary>
    /// Returns a vector with the mean of each column of A.
    /// </summary>
    public static DoubleVector Mean( DoubleMatrix A )
    {
      DoubleVector means = new DoubleVector( A.Cols );
      for ( int j = 0; j < A.Cols; j++ )
      {
        means[j] = Mean( A.Col( j ) );
      }
      return means;
    }

    /// <summary>
    /// Returns a vector with the mean of each column of A.
    /// </summary>
    public static FloatVector Mean( FloatMatrix A )
    {
      FloatVector means = new FloatVector( A.Cols );
      for ( int j = 0; j < A.Cols; j++ )
      {
        means[j] = Sum( A.Col( j ) ) / A.Rows;
      }
      return means;
    }

    /// <summary>
    /// Returns the mean of the elements of a vector that are not NaN.
    /// </summary>
    public static double NaNMean( DoubleVector v )
    {
      double sum = 0.0;
      int count = 0;
      for ( int i = 0; i < v.Length; i++ )
      {
        if ( !double.IsNaN( v[i] ) )
        {
          sum += v[i];
          count++;
        }
      }
      return sum / count;
    }

    /// <summary>
    /// Returns a vector with, for each column of A, the sum of the squared deviations of its
    /// elements from the column mean.
    /// </summary>
    public static DoubleVector SumOfSquares( DoubleMatrix A )
    {
      DoubleVector result = new DoubleVector( A.Cols );
      for ( int j = 0; j < A.Cols; j++ )
      {
        DoubleVector col = A.Col( j );
        double mean = Mean( col );
        double sum = 0.0;
        for ( int i = 0; i < col.Length; i++ )
        {
          sum += ( col[i] - mean ) * ( col[i] - mean );
        }
        result[j] = sum;
      }
      return result;
    }

    /// <summary>
    /// Returns the vector of cumulative sums: element i is the sum of v[0] .. v[i].
    /// </summary>
    public static DoubleVector CumulativeSum( DoubleVector v )
    {
      DoubleVector result = new DoubleVector( v.Length );
      double sum = 0.0;
      for ( int i = 0; i < v.Length; i++ )
      {
        sum += v[i];
        result[i] = sum;
      }
      return result;
    }

    /// <summary>
    /// Returns the vector of cumulative sums: element i is the sum of v[0] .. v[i].
    /// </summary>
    public static FloatVector CumulativeSum( FloatVector v )
    {
      FloatVector result = new FloatVector( v.Length );
      float sum = 0.0f;
      for ( int i = 0; i < v.Length; i++ )
      {
        sum += v[i];
        result[i] = sum;
      }
      return result;
    }

    #endregion

    #region Element-wise functions

    /// <summary>
    /// Returns a vector of the square roots of the elements of v.
    /// </summary>
    public static DoubleVector Sqrt( DoubleVector v )
    {
      DoubleVector result = new DoubleVector( v.Length );
      for ( int i = 0; i < v.Length; i++ )
      {
        result[i] = Math.Sqrt( v[i] );
      }
      return result;
    }

    /// <summary>
    /// Returns a vector of the square roots of the elements of v.
    /// </summary>
    public static FloatVector Sqrt( FloatVector v )
    {
      FloatVector result = new FloatVector( v.Length );
      for ( int i = 0; i < v.Length; i++ )
      {
        result[i] = (float) Math.Sqrt( v[i] );
      }
      return result;
    }

    /// <summary>
    /// Returns <paramref name="x"/> raised to the power <paramref name="p"/>.
    /// </summary>
    public static double Pow( double x, double p )
    {
      return Math.Pow( x, p );
    }

    /// <summary>
    /// Returns a vector of the elements of v raised to the power p.
    /// </summary>
    public static DoubleVector Pow( DoubleVector v, double p )
    {
      DoubleVector result = new DoubleVector( v.Length );
      for ( int i = 0; i < v.Length; i++ )
      {
        result[i] = Math.Pow( v[i], p );
      }
      return result;
    }

    /// <summary>
    /// Returns a vector of the elements of v raised to the power p.
    /// </summary>
    public static FloatVector Pow( FloatVector v, float p )
    {
      FloatVector result = new FloatVector( v.Length );
      for ( int i = 0; i < v.Length; i++ )
      {
        result[i] = (float) Math.Pow( v[i], p );
      }
      return result;
    }

    /// <summary>
    /// Returns the natural logarithm of the gamma function, for x greater than 0.
    /// </summary>
    public static double GammaLn( double x )
    {
      // Lanczos approximation (g = 5, six terms); the relative error is below 2e-10.
      double tmp = x + 5.5;
      tmp -= ( x + 0.5 ) * Math.Log( tmp );
      double ser = 1.000000000190015;
      double y = x;
      for ( int j = 0; j < gammaLnCoefficients_.Length; j++ )
      {
        ser += gammaLnCoefficients_[j] / ++y;
      }
      return -tmp + Math.Log( 2.5066282746310007 * ser / x );
    }

    private static readonly double[] gammaLnCoefficients_ = {
      76.18009172947146, -86.50532032941678, 24.01409824083091,
      -1.231739572450155, 0.1208650973866179e-2, -0.5395239384953e-5 };

    #endregion

    #region Order statistics

    /// <summary>
    /// Returns the index of the first element of v with the largest absolute value.
    /// </summary>
    public static int MaxAbsIndex( DoubleVector v )
    {
      int index = 0;
      for ( int i = 1; i < v.Length; i++ )
      {
        if ( Math.Abs( v[i] ) > Math.Abs( v[index] ) )
        {
          index = i;
        }
      }
      return index;
    }

    /// <summary>
    /// Returns the smallest element of v.
    /// </summary>
    public static double MinValue( DoubleVector v )
    {
      double min = v[0];
      for ( int i = 1; i < v.Length; i++ )
      {
        if ( v[i] < min )
        {
          min = v[i];
        }
      }
      return min;
    }

    /// <summary>
    /// Returns the largest element of v.
    /// </summary>
    public static double MaxValue( DoubleVector v )
    {
      double max = v[0];
      for ( int i = 1; i < v.Length; i++ )
      {
        if ( v[i] > max )
        {
          max = v[i];
        }
      }
      return max;
    }

    /// <summary>
    /// Returns the median of the elements of v: the middle value of the sorted elements, or the
    /// mean of the two middle values when their number is even.
    /// </summary>
    public static double Median( DoubleVector v )
    {
      double[] sorted = new double[v.Length];
      for ( int i = 0; i < v.Length; i++ )
      {
        sorted[i] = v[i];
      }
      Array.Sort( sorted );
      int middle = sorted.Length / 2;
      if ( sorted.Length % 2 == 1 )
      {
        return sorted[middle];
      }
      return 0.5 * ( sorted[middle - 1] + sorted[middle] );
    }

    #endregion

    #region Private methods

    private static void CheckSameLength( int n, int m, string operation )
    {
      if ( n != m )
      {
        throw new MismatchedSizeException( String.Format(
          "{0}: sizes {1} and {2} do not match.", operation, n, m ) );
      }
    }

    #endregion
  }
}
