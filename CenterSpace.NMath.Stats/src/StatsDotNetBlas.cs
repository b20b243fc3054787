using System;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Kernel;

namespace CenterSpace.NMath.StatsKernel {
  /// <summary>
  /// LAPACK singular value and QR routines on data blocks, for the Stats
  /// decompositions. Each factorization returns the LAPACK info (0 on success);
  /// TriangularProduct (BLAS dtrmv) returns nothing.
  /// </summary>
  /// <remarks>
  /// Workspace sizes are queried here (lwork = -1). Leading dimensions below 1 are
  /// raised to 1, and an empty block is passed as a one-element dummy, so that
  /// callers may hand over 0x0 matrices for vectors they do not want.
  /// </remarks>
  internal static class StatsDotNetBlas {

    #region SVD

    /// <summary>
    /// Singular value decomposition by divide and conquer (?gesdd).
    /// </summary>
    internal static int SVDFromGeneralDC( sbyte jobz, int m, int n, DoubleDataBlock a, int lda,
      DoubleDataBlock s, DoubleDataBlock u, int ldu, DoubleDataBlock vt, int ldvt ) {
      double[] aData; int aOff; Unpack( a, out aData, out aOff );
      double[] sData; int sOff; Unpack( s, out sData, out sOff );
      double[] uData; int uOff; Unpack( u, out uData, out uOff );
      double[] vData; int vOff; Unpack( vt, out vData, out vOff );
      lda = Ld( lda ); ldu = Ld( ldu ); ldvt = Ld( ldvt );
      int[] iwork = new int[Math.Max( 1, 8 * Math.Min( m, n ) )];
      double[] work = new double[1];
      int lwork = -1, info = 0;
      MatrixSupport.nmath_gesdd( ref jobz, ref m, ref n, ref aData[aOff], ref lda, ref sData[sOff],
        ref uData[uOff], ref ldu, ref vData[vOff], ref ldvt, ref work[0], ref lwork, ref iwork[0], ref info );
      if ( info != 0 ) return info;
      lwork = Math.Max( 1, (int)work[0] );
      work = new double[lwork];
      MatrixSupport.nmath_gesdd( ref jobz, ref m, ref n, ref aData[aOff], ref lda, ref sData[sOff],
        ref uData[uOff], ref ldu, ref vData[vOff], ref ldvt, ref work[0], ref lwork, ref iwork[0], ref info );
      return info;
    }

    /// <summary>
    /// Singular value decomposition by divide and conquer (?gesdd), single precision.
    /// </summary>
    internal static int SVDFromGeneralDC( sbyte jobz, int m, int n, FloatDataBlock a, int lda,
      FloatDataBlock s, FloatDataBlock u, int ldu, FloatDataBlock vt, int ldvt ) {
      float[] aData; int aOff; Unpack( a, out aData, out aOff );
      float[] sData; int sOff; Unpack( s, out sData, out sOff );
      float[] uData; int uOff; Unpack( u, out uData, out uOff );
      float[] vData; int vOff; Unpack( vt, out vData, out vOff );
      lda = Ld( lda ); ldu = Ld( ldu ); ldvt = Ld( ldvt );
      int[] iwork = new int[Math.Max( 1, 8 * Math.Min( m, n ) )];
      float[] work = new float[1];
      int lwork = -1, info = 0;
      MatrixSupport.nmath_gesdd( ref jobz, ref m, ref n, ref aData[aOff], ref lda, ref sData[sOff],
        ref uData[uOff], ref ldu, ref vData[vOff], ref ldvt, ref work[0], ref lwork, ref iwork[0], ref info );
      if ( info != 0 ) return info;
      lwork = Math.Max( 1, (int)work[0] );
      work = new float[lwork];
      MatrixSupport.nmath_gesdd( ref jobz, ref m, ref n, ref aData[aOff], ref lda, ref sData[sOff],
        ref uData[uOff], ref ldu, ref vData[vOff], ref ldvt, ref work[0], ref lwork, ref iwork[0], ref info );
      return info;
    }

    /// <summary>
    /// Singular value decomposition with separate options for U and V (?gesvd).
    /// </summary>
    internal static int SVDFromGeneral( sbyte jobu, sbyte jobvt, int m, int n, DoubleDataBlock a, int lda,
      DoubleDataBlock s, DoubleDataBlock u, int ldu, DoubleDataBlock vt, int ldvt ) {
      double[] aData; int aOff; Unpack( a, out aData, out aOff );
      double[] sData; int sOff; Unpack( s, out sData, out sOff );
      double[] uData; int uOff; Unpack( u, out uData, out uOff );
      double[] vData; int vOff; Unpack( vt, out vData, out vOff );
      lda = Ld( lda ); ldu = Ld( ldu ); ldvt = Ld( ldvt );
      double[] work = new double[1];
      int lwork = -1, info = 0;
      MatrixSupport.nmath_gesvd( ref jobu, ref jobvt, ref m, ref n, ref aData[aOff], ref lda, ref sData[sOff],
        ref uData[uOff], ref ldu, ref vData[vOff], ref ldvt, ref work[0], ref lwork, ref info );
      if ( info != 0 ) return info;
      lwork = Math.Max( 1, (int)work[0] );
      work = new double[lwork];
      MatrixSupport.nmath_gesvd( ref jobu, ref jobvt, ref m, ref n, ref aData[aOff], ref lda, ref sData[sOff],
        ref uData[uOff], ref ldu, ref vData[vOff], ref ldvt, ref work[0], ref lwork, ref info );
      return info;
    }

    /// <summary>
    /// Singular value decomposition with separate options for U and V (?gesvd), single precision.
    /// </summary>
    internal static int SVDFromGeneral( sbyte jobu, sbyte jobvt, int m, int n, FloatDataBlock a, int lda,
      FloatDataBlock s, FloatDataBlock u, int ldu, FloatDataBlock vt, int ldvt ) {
      float[] aData; int aOff; Unpack( a, out aData, out aOff );
      float[] sData; int sOff; Unpack( s, out sData, out sOff );
      float[] uData; int uOff; Unpack( u, out uData, out uOff );
      float[] vData; int vOff; Unpack( vt, out vData, out vOff );
      lda = Ld( lda ); ldu = Ld( ldu ); ldvt = Ld( ldvt );
      float[] work = new float[1];
      int lwork = -1, info = 0;
      MatrixSupport.nmath_gesvd( ref jobu, ref jobvt, ref m, ref n, ref aData[aOff], ref lda, ref sData[sOff],
        ref uData[uOff], ref ldu, ref vData[vOff], ref ldvt, ref work[0], ref lwork, ref info );
      if ( info != 0 ) return info;
      lwork = Math.Max( 1, (int)work[0] );
      work = new float[lwork];
      MatrixSupport.nmath_gesvd( ref jobu, ref jobvt, ref m, ref n, ref aData[aOff], ref lda, ref sData[sOff],
        ref uData[uOff], ref ldu, ref vData[vOff], ref ldvt, ref work[0], ref lwork, ref info );
      return info;
    }

    #endregion SVD

    #region QR

    /// <summary>
    /// QR factorization without pivoting (dgeqrf).
    /// </summary>
    internal static int QRDecomp( int m, int n, DoubleDataBlock a, int lda, DoubleDataBlock tau ) {
      double[] aData; int aOff; Unpack( a, out aData, out aOff );
      double[] tData; int tOff; Unpack( tau, out tData, out tOff );
      lda = Ld( lda );
      double[] work = new double[1];
      int lwork = -1, info = 0;
      MatrixSupport.nmath_geqrf( ref m, ref n, ref aData[aOff], ref lda, ref tData[tOff],
        ref work[0], ref lwork, ref info );
      if ( info != 0 ) return info;
      lwork = Math.Max( 1, (int)work[0] );
      work = new double[lwork];
      MatrixSupport.nmath_geqrf( ref m, ref n, ref aData[aOff], ref lda, ref tData[tOff],
        ref work[0], ref lwork, ref info );
      return info;
    }

    /// <summary>
    /// QR factorization with column pivoting (dgeqp3): A*P = Q*R. On entry a
    /// nonzero jpvt[j] keeps column j at the front; on exit column j of A*P is
    /// column jpvt[j] of A, counted from 0.
    /// </summary>
    internal static int QRDecompWithPivoting( int m, int n, DoubleDataBlock a, int lda,
      int[] jpvt, DoubleDataBlock tau ) {
      double[] aData; int aOff; Unpack( a, out aData, out aOff );
      double[] tData; int tOff; Unpack( tau, out tData, out tOff );
      lda = Ld( lda );
      int[] piv = new int[Math.Max( 1, n )];
      for ( int j = 0; j < n; j++ ) piv[j] = jpvt[j];
      double[] work = new double[1];
      int lwork = -1, info = 0;
      MatrixSupport.nmath_geqp3( ref m, ref n, ref aData[aOff], ref lda, ref piv[0], ref tData[tOff],
        ref work[0], ref lwork, ref info );
      if ( info != 0 ) return info;
      lwork = Math.Max( 1, (int)work[0] );
      work = new double[lwork];
      MatrixSupport.nmath_geqp3( ref m, ref n, ref aData[aOff], ref lda, ref piv[0], ref tData[tOff],
        ref work[0], ref lwork, ref info );
      // LAPACK counts columns from 1.
      for ( int j = 0; j < n; j++ ) jpvt[j] = piv[j] - 1;
      return info;
    }

    /// <summary>
    /// Forms the m by n matrix Q with orthonormal columns from the first k
    /// reflectors of a QR factorization (dorgqr), in place of a.
    /// </summary>
    internal static int GetQFromQR( int m, int n, int k, DoubleDataBlock a, int lda, DoubleDataBlock tau ) {
      double[] aData; int aOff; Unpack( a, out aData, out aOff );
      double[] tData; int tOff; Unpack( tau, out tData, out tOff );
      lda = Ld( lda );
      double[] work = new double[1];
      int lwork = -1, info = 0;
      MatrixSupport.nmath_orgqr( ref m, ref n, ref k, ref aData[aOff], ref lda, ref tData[tOff],
        ref work[0], ref lwork, ref info );
      if ( info != 0 ) return info;
      lwork = Math.Max( 1, (int)work[0] );
      work = new double[lwork];
      MatrixSupport.nmath_orgqr( ref m, ref n, ref k, ref aData[aOff], ref lda, ref tData[tOff],
        ref work[0], ref lwork, ref info );
      return info;
    }

    /// <summary>
    /// Overwrites c with Q*C, Q'*C, C*Q or C*Q' for the Q of a QR factorization (dormqr).
    /// </summary>
    internal static int MultiplyByQFromQR( sbyte side, sbyte trans, int m, int n, int k,
      DoubleDataBlock a, int lda, DoubleDataBlock tau, DoubleDataBlock c, int ldc ) {
      double[] aData; int aOff; Unpack( a, out aData, out aOff );
      double[] tData; int tOff; Unpack( tau, out tData, out tOff );
      double[] cData; int cOff; Unpack( c, out cData, out cOff );
      lda = Ld( lda ); ldc = Ld( ldc );
      double[] work = new double[1];
      int lwork = -1, info = 0;
      MatrixSupport.nmath_ormqr( ref side, ref trans, ref m, ref n, ref k, ref aData[aOff], ref lda,
        ref tData[tOff], ref cData[cOff], ref ldc, ref work[0], ref lwork, ref info );
      if ( info != 0 ) return info;
      lwork = Math.Max( 1, (int)work[0] );
      work = new double[lwork];
      MatrixSupport.nmath_ormqr( ref side, ref trans, ref m, ref n, ref k, ref aData[aOff], ref lda,
        ref tData[tOff], ref cData[cOff], ref ldc, ref work[0], ref lwork, ref info );
      return info;
    }

    /// <summary>
    /// x = op(A)*x for the n by n triangle of a, non-unit diagonal (dtrmv).
    /// </summary>
    internal static void TriangularProduct( sbyte uplo, sbyte trans, int n, DoubleDataBlock a, int lda,
      DoubleDataBlock x, int incx ) {
      if ( n <= 0 ) return;
      double[] aData; int aOff; Unpack( a, out aData, out aOff );
      double[] xData; int xOff; Unpack( x, out xData, out xOff );
      lda = Ld( lda );
      sbyte diag = (sbyte)'N';
      MatrixSupport.nmath_trmv( ref uplo, ref trans, ref diag, ref n, ref aData[aOff], ref lda,
        ref xData[xOff], ref incx );
    }

    #endregion QR

    #region Helpers

    private static int Ld( int ld ) {
      return ld < 1 ? 1 : ld;
    }

    // The array and offset to hand to LAPACK; an empty block becomes a dummy element.
    private static void Unpack( DoubleDataBlock b, out double[] data, out int offset ) {
      if ( b.Data == null || b.Offset >= b.Data.Length ) {
        data = new double[1];
        offset = 0;
      }
      else {
        data = b.Data;
        offset = b.Offset;
      }
    }

    private static void Unpack( FloatDataBlock b, out float[] data, out int offset ) {
      if ( b.Data == null || b.Offset >= b.Data.Length ) {
        data = new float[1];
        offset = 0;
      }
      else {
        data = b.Data;
        offset = b.Offset;
      }
    }

    #endregion Helpers
  }
}
