using System;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Kernel;

namespace CenterSpace.NMath.Stats
{
  ///<exclude/>
  internal class PLSFunctions
  {
    /// <summary>Returns a <see cref="DoubleMatrix" />which is X with each
    /// column centered.</summary>
    /// <param name="X">The matrix to center.</param>
    /// <seealso cref="CenterData(DoubleVector)" />
    public static DoubleMatrix CenterData(DoubleMatrix X)
    {
      // The input is cloned so the caller's matrix is left unchanged; means are taken from X, not
      // from the copy being modified.
      DoubleMatrix X1 = (DoubleMatrix)X.Clone();

      for (int i = 0; i < X.Cols; i++)
      {
        // The mean of each column comes from the original X, so subtracting from X1 never changes
        // a later mean. For a column holding 1, 2 and 6 the mean is 3, which leaves -2, -1 and 3.
        double mean = NMathFunctions.Mean(X.Col(i));

        for (int j = 0; j < X.Rows; j++)
        {
          X1[j, i] -= mean;
        }
      }

      return X1;
    }

    /// <summary><c>Decrement</c> subtracts the elements of matrix B from the
    /// corresponding elements of matrix A.</summary>
    /// <param name="A">The matrix being subtracted from.</param>
    /// <param name="B">The matrix being subtracted.</param>
    ///
    /// <exception cref="MismatchedSizeException">Thrown if <c>A</c> and
    /// <c>B</c> are not the same size.</exception>

    public static void Decrement( DoubleMatrix A, DoubleMatrix B )
    {
      // Both dimensions must match, because the subtraction walks every column of A and reads the
      // same column of B.
      if (A.Cols != B.Cols || A.Rows != B.Rows)
      {
        throw new MismatchedSizeException("Decrement Matrix",
          A.Rows, A.Cols, B.Rows, B.Cols);
      }

      for (int i = 0; i < A.Cols; i++)
      {
        // Works in place on A, one column at a time, with each column's stride, so a matrix stored
        // in either row or column order is handled. B is not modified.
        DotNetBlas.Subtract(A.Rows,
          A.Col(i).DataBlock, A.Col(i).Stride,
          B.Col(i).DataBlock, B.Col(i).Stride);
      }
    }

    /// <summary>Centers the input vector. Upon completion of the
    /// method, the input vector v is centered: <c>sum(v) = 0.</c></summary>
    /// <param name="v">The vector to center.</param>
    public static void CenterData(DoubleVector v)
    {
      // Centers in place. For v = (1, 2, 6) the mean is 3 and v becomes (-2, -1, 3), which sums to
      // 0.
      double mean = NMathFunctions.Mean(v);

      for (int i = 0; i < v.Length; i++)
      {
        v[i] -= mean;
      }
    }

    /// <summary>Normalizes the input vector. Upon completion of the method,
    /// the input vector x is normalized: <c> x <sup>T </sup> x = 1.</c></summary>
    /// <param name="x">The vector to normalize.</param>
    /// <returns>The normalized vector (a reference to the input vector).</returns>
    public static DoubleVector Normalize(DoubleVector x)
    {
      // A null or empty vector is returned as it is, with no scaling.
      if (x == null || x.Length == 0)
      {
        return x;
      }

      // A zero vector has a TwoNorm of 0, so this factor is infinite and the scaled elements
      // become NaN. For x = (3, 4) the norm is 5 and x becomes (0.6, 0.8).
      double norm = 1.0/x.TwoNorm();
      x.Scale(norm);
      return x;
    }

    /// <summary>Computes the Euclidean distance between the two vectors.</summary>
    /// <param name="v">A vector.</param>
    /// <param name="w">Another vector.</param>
    /// <returns>The Euclidean distance between the two vectors.</returns>
    /// <exception cref="MismatchedSizeException">Thrown if <c>v</c> and
    /// <c>w</c> are not the same size.</exception>
    public static double EuclideanDistance(DoubleVector v, DoubleVector w)
    {
      if (v.Length != w.Length)
      {
        // The size check comes before the loop so that a longer w is never read only in part.
        throw new MismatchedSizeException("NormSqr", v.Length, w.Length);
      }

      double normSqr = 0.0;
      double diff;
      for (int i = 0; i < v.Length; i++)
      {
        diff = v[i] - w[i];
        normSqr += diff*diff;
      }
      // For v = (0, 0) and w = (3, 4) the squared differences sum to 25, which gives a distance of
      // 5.
      return Math.Sqrt(normSqr);
    }

    /// <summary>Multiplies the matrix <c>A</c> by the vector <c>x</c>  and stores
    /// the product in <c>result</c>. <c>A</c> must have the same number of columns
    /// as <c>x</c> has length. <c>result</c> must be the size of <c>A</c>'s rows.</summary>
    ///
    /// <param name="A">Matrix.</param>
    /// <param name="x">Vector.</param>
    /// <param name="result">Storage for the product.</param>
    ///
    /// <exception cref="MismatchedSizeException">
    ///   Thrown if <c>A</c> has a different number of columns then the length of
    ///   <c>x</c> or if the number of rows in <c>A</c> is not the same as the
    ///   length of <c>result</c>.
    /// </exception>

    public static void Product(DoubleMatrix A, DoubleVector x, DoubleVector result)
    {
      // Bounds checking
      if (A.Cols != x.Length)
      {
        throw new MismatchedSizeException("Matrix/Vector multiply",
          A.Cols, x.Length);
      }

      if (A.Rows != result.Length)
      {
        throw new MismatchedSizeException("Matrix/Vector multiply",
          A.Rows, result.Length);
      }

      // The result is cleared first, because the product is accumulated into it and any earlier
      // contents would otherwise be added in.
      result.Set(Slice.All, 0);
      DotNetBlas.Product(A.Rows, A.Cols,
        A.DataBlock, A.RowStride, A.ColStride,
        x.DataBlock, x.Stride,
        result.DataBlock, result.Stride);
    }
  }
}
