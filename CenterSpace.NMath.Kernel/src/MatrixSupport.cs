/*
 * Binds LAPACK and BLAS routines in one native library through platform invoke, and exposes them
 * as public static nmath_* overloads for float, double, FloatComplex and DoubleComplex, plus a few
 * element-wise helpers over DoubleDataBlock. The native routines take every argument by address.
 * So each public method passes its refs straight through, and a caller hands over an array by
 * passing its first element by ref, with leading dimensions and increments giving the layout.
 * Results and status come back through ref arguments, chiefly info, and the int the native
 * functions return is never read. The real-type wrappers take work arrays from the caller. Many
 * complex-type wrappers allocate work themselves, either at a size fixed from n or by a size query
 * followed by a second call. Calls share no state beyond the epsilon and BLOCKSIZE values.
 */
using System;
using System.Runtime.InteropServices;
using CenterSpace.NMath.Core;


namespace CenterSpace.NMath.Kernel {
  /// <summary>
  /// Static entry points over the native LAPACK and BLAS library, grouped by element type: float,
  /// double, FloatComplex and DoubleComplex. The nmath_* overloads let callers pick a routine by
  /// argument type alone. Complex overloads size and allocate their own work arrays, so callers do
  /// not pass them.
  /// </summary>
  public class MatrixSupport {
    
    #region Constants, fields, and attributes
    /// <summary>
    /// Used in place of an exact zero divisor in SafeDivide. Only a value equal to zero is
    /// replaced. A tiny nonzero divisor such as 1E-300 is used as it stands.
    /// </summary>
    public const double epsilon      = 1E-09; // closest to zero we consider

    /// <summary>
    /// Every DllImport below binds to this one native library. The entry point names carry a
    /// trailing underscore, as Fortran-style symbols do.
    /// </summary>
    private const string NMATH_LAPACK_DLL = "nmath_lapack.dll";
    /// <summary>
    /// Work length per row or column for nmath_unmqr, when no size comes back from a query. For
    /// example, side 'L' with n = 10 gives 10*64 = 640 elements.
    /// </summary>
    private static int    BLOCKSIZE       = 64;
    #endregion 

    #region C++ LAPACK function references

      #region Complex interfaces
      /// <summary>
      /// All scalars go by ref, following the Fortran calling convention in which every argument is
      /// an address. A ref to an array's first element hands the native side the whole array from
      /// that element onward.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="caxpy_")]
      private static extern int caxpy( ref Int32 n, 
          ref FloatComplex ca, ref FloatComplex cx, ref Int32 incx, 
          ref FloatComplex cy, ref Int32 incy );

      /// <summary>
      /// The complex result is written through the first argument rather than returned. This keeps
      /// the complex return value out of the marshaling layer.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="cdotu_")]
      private static extern void cdotu( ref FloatComplex ret_val, ref Int32 n, 
          ref FloatComplex cx, ref Int32 incx, ref FloatComplex cy, ref Int32 incy );

      /// <summary>
      /// Estimates the reciprocal condition number of a band matrix from the LU factors and pivots
      /// that cgbtrf produced, so both calls must get the same n, kl, ku, ldab and ipiv. anorm is
      /// the norm of the original, unfactored matrix, and the caller must compute it before
      /// factoring overwrites that matrix. The complex form takes a real rwork where the real forms
      /// take an integer iwork.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="cgbcon_")]
      private static extern int cgbcon( ref sbyte norm, ref Int32 n, ref Int32 kl, 
           ref Int32 ku, ref FloatComplex ab, ref Int32 ldab, ref Int32 ipiv, 
           ref Single anorm, ref Single rcond, ref FloatComplex work, 
           ref Single rwork, ref Int32 info );

      /// <summary>
      /// Computes y = alpha*op(A)*x + beta*y, where trans selects A, its transpose or its conjugate
      /// transpose, and A is m by n in band storage with kl sub- and ku superdiagonals. lda must be
      /// at least kl + ku + 1, so kl = 1 and ku = 2 need 4 rows. With beta zero, y need not be set
      /// on entry.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="cgbmv_")]
      private static extern int cgbmv( ref sbyte trans, ref Int32 m, ref Int32 n, 
          ref Int32 kl, ref Int32 ku, ref FloatComplex alpha, ref FloatComplex a, 
          ref Int32 lda, ref FloatComplex x, ref Int32 incx, ref FloatComplex beta, 
          ref FloatComplex y, ref Int32 incy );

      /// <summary>
      /// Factors the band matrix in place as P*L*U with partial pivoting. The array needs kl extra
      /// rows above the band for fill-in, so ldab is at least 2*kl + ku + 1; for kl = 1 and ku = 2
      /// that is 5. A positive info k means U(k,k) is exactly zero, and the factors cannot then be
      /// used to solve.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="cgbtrf_")]
      private static extern int cgbtrf( ref Int32 m, ref Int32 n, ref Int32 kl,
          ref Int32 ku, ref FloatComplex ab, ref Int32 ldab, ref Int32 ipiv, 
          ref Int32 info );

      /// <summary>
      /// Solves with the factors and pivots from cgbtrf, using the same kl, ku and ldab. b holds
      /// nrhs right-hand sides on entry and is overwritten by the solutions.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="cgbtrs_")]
      private static extern int cgbtrs( ref sbyte trans, ref Int32 n, ref Int32 kl,
          ref Int32 ku, ref Int32 nrhs, ref FloatComplex ab, ref Int32 ldab, ref Int32 ipiv, 
          ref FloatComplex b, ref Int32 ldb, ref Int32 info );

      /// <summary>
      /// Transforms m eigenvectors in v back after balancing, using the ilo, ihi and scale values
      /// that the balancing step returned. side picks right or left eigenvectors, and job must
      /// match the kind of balancing that was done.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="cgebak_")]
      private static extern int cgebak( ref sbyte job, ref sbyte side, ref Int32 n,
          ref Int32 ilo, ref Int32 ihi, ref Single scale, ref Int32 m,
          ref FloatComplex v, ref Int32 ldv, ref Int32 info );

      /// <summary>
      /// Complex eigen-solver with optional balancing and condition numbers. All n eigenvalues come
      /// back in the single complex array w, where the real forms split them into wr and wi. vl and
      /// vr are written only when jobvl or jobvr ask for them, and a is overwritten.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="cgeevx_")]
      private static extern int cgeevx( ref sbyte balanc, ref sbyte jobvl, ref sbyte jobvr,
          ref sbyte sense, ref Int32 n, ref FloatComplex a, ref Int32 lda, 
          ref FloatComplex w, ref FloatComplex vl, ref Int32 ldvl, ref FloatComplex vr, 
          ref Int32 ldvr, ref Int32 ilo, ref Int32 ihi, ref Single scale, 
          ref Single abnrm, ref Single rconde, ref Single rcondv, ref FloatComplex work, 
          ref Int32 lwork, ref Single rwork, ref Int32 info );

      /// <summary>
      /// QR factorization with column pivoting. jpvt is read and written: a nonzero entry on input
      /// moves that column to the front. On output, entry j holds the one-based original index of
      /// column j of A*P. rwork is a real array of 2*n elements.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="cgeqp3_")]
      private static extern int cgeqp3( ref Int32 m, ref Int32 n, ref FloatComplex a,
          ref Int32 lda, ref Int32 jpvt, ref FloatComplex tau, ref FloatComplex work, 
          ref Int32 lwork, ref Single rwork, ref Int32 info );

      /// <summary>
      /// Computes A = Q*R in place. R fills the upper triangle of a, and the Householder vectors
      /// that define Q lie below the diagonal, with their scalars in tau, which has min(m, n)
      /// entries. These outputs are exactly what cungqr and cunmqr read.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="cgeqrf_")]
      private static extern int cgeqrf( ref Int32 m, ref Int32 n, ref FloatComplex a, 
          ref Int32 lda, ref FloatComplex tau, ref FloatComplex work, ref Int32 lwork, 
          ref Int32 info );

      /// <summary>
      /// Singular value decomposition by divide and conquer, with jobz choosing how much of U and
      /// V^H is formed. The singular values come back in s as real numbers in descending order.
      /// iwork needs 8*min(m, n) integers, so a 6 by 4 matrix needs 32.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="cgesdd_")]
      private static extern int cgesdd( ref sbyte jobz, ref Int32 m, ref Int32 n, 
          ref FloatComplex a, ref Int32 lda, ref Single s, ref FloatComplex u, 
          ref Int32 ldu, ref FloatComplex vt, ref Int32 ldvt, ref FloatComplex work, 
          ref Int32 lwork, ref Single rwork, ref Int32 iwork, ref Int32 info );

      /// <summary>
      /// Singular value decomposition with separate choices for U (jobu) and V^H (jobvt). a is
      /// overwritten in every case. A positive info means the iteration did not converge for some
      /// values.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="cgesvd_")]
      private static extern int cgesvd( ref sbyte jobu, ref sbyte jobvt, ref Int32 m,
          ref Int32 n, ref FloatComplex a, ref Int32 lda, ref Single s, ref FloatComplex u,
          ref Int32 ldu, ref FloatComplex vt, ref Int32 ldvt, ref FloatComplex work, 
          ref Int32 lwork, ref Single rwork, ref Int32 info );

      /// <summary>
      /// Condition estimate for a tridiagonal matrix factored by cgttrf. It reads dl, d, du, du2
      /// and ipiv exactly as cgttrf left them, and the complex form needs no real or integer
      /// workspace.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="cgtcon_")]
      private static extern int cgtcon( ref sbyte norm, ref Int32 n, ref FloatComplex dl, 
          ref FloatComplex d, ref FloatComplex du, ref FloatComplex du2, ref Int32 ipiv, 
          ref Single anorm, ref Single rcond, ref FloatComplex work, ref Int32 info );

      /// <summary>
      /// LU factorization with partial pivoting of a tridiagonal matrix, done in place on its three
      /// diagonals: dl has n-1 entries, d has n and du has n-1. du2 receives the n-2 fill-in
      /// entries of the second superdiagonal that row swaps create, so n = 5 needs 3 elements.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="cgttrf_")]
      private static extern int cgttrf( ref Int32 n, ref FloatComplex dl, ref FloatComplex d, 
          ref FloatComplex du, ref FloatComplex du2, ref Int32 ipiv, ref Int32 info );

      /// <summary>
      /// Solves with the tridiagonal factors from cgttrf. b is overwritten by the solutions, and
      /// ldb must be at least max(1, n).
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="cgttrs_")]
      private static extern int cgttrs( ref sbyte trans, ref Int32 n, ref Int32 nrhs, 
          ref FloatComplex dl, ref FloatComplex d, ref FloatComplex du, ref FloatComplex du2,
          ref Int32 ipiv, ref FloatComplex b, ref Int32 ldb, ref Int32 info );

      /// <summary>
      /// Hermitian band product y = alpha*A*x + beta*y. Only the triangle named by uplo is read,
      /// with k off-diagonals, so lda must be at least k + 1.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="chbmv_")]
      private static extern int chbmv( ref sbyte uplo, ref Int32 n, ref Int32 k, 
          ref FloatComplex alpha, ref FloatComplex a, ref Int32 lda, ref FloatComplex x, 
          ref Int32 incx, ref FloatComplex beta, 
          ref FloatComplex y, ref Int32 incy );

      /// <summary>
      /// Condition estimate for a packed Hermitian matrix after chptrf has factored it. ipiv must
      /// be the pivots from that same factorization.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="chpcon_")]
      private static extern int chpcon( ref sbyte uplo, ref Int32 n, ref FloatComplex ap, 
          ref Int32 ipiv, ref Single anorm, ref Single rcond, ref FloatComplex work, 
          ref Int32 info );

      /// <summary>
      /// Computes selected eigenvalues of a packed Hermitian matrix, and eigenvectors if jobz asks.
      /// range picks all of them, those in the half-open interval (vl, vu], or indices il through
      /// iu. m receives the count found, w holds them in ascending order, ifail lists eigenvectors
      /// that did not converge, and ap is destroyed.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="chpevx_")]
      private static extern int chpevx( ref sbyte jobz, ref sbyte range, ref sbyte uplo,
          ref Int32 n, ref FloatComplex ap, ref Single vl, ref Single vu, ref Int32 il,
          ref Int32 iu, ref Single abstol, ref Int32 m, ref Single w, ref FloatComplex z,
          ref Int32 ldz, ref FloatComplex work, ref Single rwork, ref Int32 iwork,
          ref Int32 ifail,  ref Int32 info );

      /// <summary>
      /// Hermitian product in packed storage. ap holds n*(n+1)/2 elements of one triangle, so n = 4
      /// gives 10.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="chpmv_")]
      private static extern int chpmv( ref sbyte uplo, ref Int32 n, ref FloatComplex alpha,
          ref FloatComplex ap, ref FloatComplex x, ref Int32 incx, ref FloatComplex beta,
          ref FloatComplex y, ref Int32 incy );

      /// <summary>
      /// Factors a packed Hermitian matrix in place by Bunch-Kaufman diagonal pivoting. The pivots
      /// and block structure go to ipiv, which must be passed unchanged to chptrs, chptri and
      /// chpcon.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="chptrf_")]
      private static extern int chptrf( ref sbyte uplo, ref Int32 n, ref FloatComplex ap, 
          ref Int32 ipiv, ref Int32 info );

      /// <summary>
      /// Replaces the chptrf factors in ap with the inverse of the original Hermitian matrix, in
      /// the same packed layout.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="chptri_")]
      private static extern int chptri( ref sbyte uplo, ref Int32 n, ref FloatComplex ap, 
          ref Int32 ipiv, ref FloatComplex work, ref Int32 info );

      /// <summary>
      /// Solves with the packed factors and pivots from chptrf. b is overwritten by the nrhs
      /// solutions.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="chptrs_")]
      private static extern int chptrs( ref sbyte uplo, ref Int32 n, ref Int32 nrhs, 
          ref FloatComplex ap, ref Int32 ipiv, ref FloatComplex b, ref Int32 ldb,
          ref Int32 info );

      /// <summary>
      /// Condition estimate for a Hermitian positive definite band matrix, from its Cholesky factor
      /// as cpbtrf leaves it.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="cpbcon_")]
      private static extern int cpbcon( ref sbyte uplo, ref Int32 n, ref Int32 kd,
          ref FloatComplex ab, ref Int32 ldab, ref Single anorm, ref Single rcond, 
          ref FloatComplex work, ref Single rwork, ref Int32 info );

      /// <summary>
      /// Cholesky factorization in place of a Hermitian positive definite band matrix with kd
      /// off-diagonals, so ldab is at least kd + 1. A positive info k means the leading minor of
      /// order k is not positive definite.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="cpbtrf_")]
      private static extern int cpbtrf( ref sbyte uplo, ref Int32 n, ref Int32 kd,
          ref FloatComplex ab, ref Int32 ldab, ref Int32 info );

      /// <summary>
      /// Solves with the band Cholesky factor from cpbtrf, using the same kd and ldab. b is
      /// overwritten.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="cpbtrs_")]
      private static extern int cpbtrs( ref sbyte uplo, ref Int32 n, ref Int32 kd, 
          ref Int32 nrhs, ref FloatComplex ab, ref Int32 ldab, 
          ref FloatComplex b, ref Int32 ldb,
          ref Int32 info );


      /// <summary>
      /// Condition estimate for a packed Hermitian positive definite matrix from its cpptrf factor.
      /// anorm again comes from the unfactored matrix.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="cppcon_")]
      private static extern int cppcon( ref sbyte uplo, ref Int32 n, ref FloatComplex ap,
          ref Single anorm, ref Single rcond, ref FloatComplex work, ref Single rwork,
          ref Int32 info );

      /// <summary>
      /// Packed Cholesky factorization done in place in ap. A positive info has the same meaning as
      /// for the band form.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="cpptrf_")]
      private static extern int cpptrf( ref sbyte uplo, ref Int32 n, 
          ref FloatComplex ap, ref Int32 info );

      /// <summary>
      /// Overwrites the packed Cholesky factor from cpptrf with the inverse of the original matrix.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="cpptri_")]
      private static extern int cpptri( ref sbyte uplo, ref Int32 n, 
          ref FloatComplex ap, ref Int32 info );

      /// <summary>
      /// Solves with the packed Cholesky factor from cpptrf. b is overwritten.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="cpptrs_")]
      private static extern int cpptrs( ref sbyte uplo, ref Int32 n, ref Int32 nrhs, 
          ref FloatComplex ap, ref FloatComplex b, ref Int32 ldb, ref Int32 info );

      /// <summary>
      /// Condition estimate for a positive definite tridiagonal matrix from cpttrf output. d is
      /// real because such a matrix has a real diagonal, while the off-diagonal e is complex.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="cptcon_")]
      private static extern int cptcon( ref Int32 n, ref Single d, ref FloatComplex e,
          ref Single anorm, ref Single rcond, ref Single rwork, ref Int32 info );

      /// <summary>
      /// Factors a positive definite tridiagonal matrix as L*D*L^H in place. d receives D and e
      /// receives the subdiagonal of the unit bidiagonal L.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="cpttrf_")]
      private static extern int cpttrf( ref Int32 n, ref Single d, ref FloatComplex e, 
          ref Int32 info );

      /// <summary>
      /// Solves with cpttrf output. The complex form takes uplo to say whether e is read as the
      /// superdiagonal or the subdiagonal, while spttrs and dpttrs take no uplo.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="cpttrs_")]
      private static extern int cpttrs( ref sbyte uplo, ref Int32 n, ref Int32 nrhs,
          ref Single d, ref FloatComplex e, ref FloatComplex b, ref Int32 ldb,
          ref Int32 info );

      /// <summary>
      /// Product with a complex symmetric matrix in packed storage. It is not Hermitian, so no
      /// element is conjugated.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="cspmv_")]
      private static extern int cspmv( ref sbyte uplo, ref Int32 n, ref FloatComplex alpha,
          ref FloatComplex ap, ref FloatComplex x, ref Int32 incx, ref FloatComplex beta,
          ref FloatComplex y, ref Int32 incy );

      /// <summary>
      /// Bunch-Kaufman factorization of a complex symmetric packed matrix, with no conjugation. Its
      /// ipiv feeds csptrs.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="csptrf_")]
      private static extern int csptrf( ref sbyte uplo, ref Int32 n, ref FloatComplex ap,
          ref Int32 ipiv, ref Int32 info );

      /// <summary>
      /// Solves with the csptrf factors and pivots. b is overwritten.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="csptrs_")]
      private static extern int csptrs( ref sbyte uplo, ref Int32 n, ref Int32 nrhs, 
          ref FloatComplex ap, ref Int32 ipiv, ref FloatComplex b, ref Int32 ldb, ref Int32 info );

      /// <summary>
      /// Condition estimate of a packed triangular matrix. No anorm is passed because the routine
      /// computes the norm itself. diag 'U' treats the diagonal as all ones and does not read it.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="ctpcon_")]
      private static extern int ctpcon( ref sbyte norm, ref sbyte uplo, ref sbyte diag,
          ref Int32 n, ref FloatComplex ap, ref Single rcond, ref FloatComplex work, 
          ref Single rwork, ref Int32 info );
  
      /// <summary>
      /// Forms x := op(A)*x for a packed triangular A. The product overwrites x, so the input
      /// vector is lost.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="ctpmv_")]
      private static extern int ctpmv( ref sbyte uplo, ref sbyte trans, ref sbyte diag,
          ref Int32 n, ref FloatComplex ap, ref FloatComplex x, ref Int32 incx );

      /// <summary>
      /// Inverts a packed triangular matrix in place. A positive info k means A(k,k) is zero and
      /// the inverse was not computed.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="ctptri_")]
      private static extern int ctptri( ref sbyte uplo, ref sbyte diag, ref Int32 n, 
          ref FloatComplex ap, ref Int32 info );
 
      /// <summary>
      /// Solves with a packed triangular matrix. Like the inverse, it reports a zero diagonal
      /// element k as info = k and leaves b without a solution.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="ctptrs_")]
      private static extern int ctptrs( ref sbyte uplo, ref sbyte trans, ref sbyte diag, ref Int32 n,
          ref Int32 nrhs, ref FloatComplex ap, ref FloatComplex b, ref Int32 ldb,
          ref Int32 info );

      /// <summary>
      /// Triangular product x := op(A)*x with A in full storage with leading dimension lda. Only
      /// the triangle named by uplo is read.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="ctrmv_")]
      private static extern int ctrmv( ref sbyte uplo, ref sbyte trans, ref sbyte diag,
          ref Int32 n, ref FloatComplex a, ref Int32 lda, ref FloatComplex x, 
          ref Int32 incx );

      /// <summary>
      /// Builds the m by n matrix Q with orthonormal columns from the first k reflectors that
      /// cgeqrf left in a and tau. It requires m &gt;= n &gt;= k, and a is overwritten by Q.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="cungqr_")]
      private static extern int cungqr( ref Int32 m, ref Int32 n, ref Int32 k, ref FloatComplex a,
          ref Int32 lda, ref FloatComplex tau, ref FloatComplex work, ref Int32 lwork,
          ref Int32 info );

      /// <summary>
      /// Applies the Q from cgeqrf to C without forming Q. Side 'L' gives Q*C or Q^H*C, side 'R'
      /// gives C*Q or C*Q^H, and trans 'N' or 'C' chooses. C is overwritten.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="cunmqr_")]
      private static extern int cunmqr( ref sbyte side, ref sbyte trans, ref Int32 m, ref Int32 n,
          ref Int32 k, ref FloatComplex a, ref Int32 lda, ref FloatComplex tau, ref FloatComplex c, 
          ref Int32 ldc, ref FloatComplex work, ref Int32 lwork, ref Int32 info );

      #endregion Complex interfaces

      #region Real interfaces
      /// <summary>
      /// Computes y := alpha*x + y, with x only read. Increments are strides in elements: incx = 2
      /// reads x[0], x[2], x[4] and so on from the element passed.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="daxpy_")]
      private static extern int daxpy( ref Int32 n, ref Double da, ref Double dx, 
          ref Int32 incx, ref Double dy, ref Int32 incy );

      /// <summary>
      /// ddot returns its result directly, unlike cdotu and zdotu.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="ddot_")]
      private static extern Double ddot( ref Int32 n, ref Double dx, ref Int32 xStride, 
          ref Double dy, ref Int32 yStride );

      /// <summary>
      /// Real form of the band condition estimate. The caller supplies work with 3*n doubles and
      /// iwork with n integers through nmath_gbcon.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dgbcon_")]
      private static extern int dgbcon( ref sbyte norm, ref Int32 n, ref Int32 kl, 
           ref Int32 ku, ref Double ab, ref Int32 ldab, ref Int32 ipiv, 
           ref Double anorm, ref Double rcond, ref Double work, 
           ref Int32 iwork, ref Int32 info );

      /// <summary>
      /// With trans 'N', x has n elements and y has m. With 'T' those lengths swap.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dgbmv_")]
      private static extern int dgbmv( ref sbyte trans, ref Int32 m, ref Int32 n, 
          ref Int32 kl, ref Int32 ku, ref Double alpha, ref Double a, 
          ref Int32 lda, ref Double x, ref Int32 incx, ref Double beta, 
          ref Double y, ref Int32 incy );

      /// <summary>
      /// ipiv entries are one-based row indices, so the value 1 names the first row. There are
      /// min(m, n) of them.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dgbtrf_")]
      private static extern int dgbtrf( ref Int32 m, ref Int32 n, ref Int32 kl,
          ref Int32 ku, ref Double ab, ref Int32 ldab, ref Int32 ipiv, 
          ref Int32 info );

      /// <summary>
      /// kl, ku and ldab must be the values given to dgbtrf for the same factors.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dgbtrs_")]
      private static extern int dgbtrs( ref sbyte trans, ref Int32 n, ref Int32 kl,
          ref Int32 ku, ref Int32 nrhs, ref Double ab, ref Int32 ldab, ref Int32 ipiv, 
          ref Double b, ref Int32 ldb, ref Int32 info );

      /// <summary>
      /// Real-valued eigenvectors are back-transformed in place in v. m is the number of columns to
      /// transform.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dgebak_")]
      private static extern int dgebak( ref sbyte job, ref sbyte side, ref Int32 n,
          ref Int32 ilo, ref Int32 ihi, ref Double scale, ref Int32 m,
          ref Double v, ref Int32 ldv, ref Int32 info );

      /// <summary>
      /// Real eigenvalues are split into wr and wi. A complex conjugate pair sits in consecutive
      /// entries, with the positive imaginary part first, so 1+2i and 1-2i give wr = (1, 1) and wi
      /// = (2, -2).
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dgeevx_")]
      private static extern int dgeevx( ref sbyte balanc, ref sbyte jobvl, ref sbyte jobvr,
          ref sbyte sense, ref Int32 n, ref Double a, ref Int32 lda, 
          ref Double wr, ref Double wi, ref Double vl, ref Int32 ldvl, 
          ref Double vr, ref Int32 ldvr, ref Int32 ilo, ref Int32 ihi, 
          ref Double scale, ref Double abnrm, ref Double rconde, 
          ref Double rcondv, ref Double work, ref Int32 lwork, 
          ref Int32 iwork, ref Int32 info );

      /// <summary>
      /// Least squares or minimum norm solve, assuming A has full rank. b must have max(m, n) rows:
      /// the right-hand sides go in, and the solutions come out in the leading rows. a is
      /// overwritten by its QR or LQ factors.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dgels_")]
      private static extern int dgels( ref sbyte trans, ref Int32 m, ref Int32 n, ref Int32 nrhs,
          ref Double a, ref Int32 lda, ref Double b, ref Int32 ldb, 
          ref Double work, ref Int32 lwork, ref Int32 info );

      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dgelsd_")]
      private static extern int dgelsd( ref Int32 m, ref Int32 n, ref Int32 nrhs,
          ref Double a, ref Int32 lda, ref Double b, ref Int32 ldb, 
          ref Double s, ref Double rcond, ref Int32 rank, 
          ref Double work, ref Int32 lwork, ref Int32 iwork, 
          ref Int32 info );

      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dgelss_")]
      private static extern int dgelss( ref Int32 m, ref Int32 n, ref Int32 nrhs,
          ref Double a, ref Int32 lda, ref Double b, ref Int32 ldb, 
          ref Double s, ref Double rcond, ref Int32 rank, 
          ref Double work, ref Int32 lwork,  
          ref Int32 info );

      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dgelsx_")]
      private static extern int dgelsx( ref Int32 m, ref Int32 n, ref Int32 nrhs,
          ref Double a, ref Int32 lda, ref Double b, ref Int32 ldb, 
          ref Int32 jpvt, ref Double rcond, ref Int32 rank, 
          ref Double work, ref Int32 info );

      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dgelsy_")]
      private static extern int dgelsy( ref Int32 m, ref Int32 n, ref Int32 nrhs,
          ref Double a, ref Int32 lda, ref Double b, ref Int32 ldb, 
          ref Int32 jpvt, ref Double rcond, ref Int32 rank, 
          ref Double work, ref Int32 lwork, ref Int32 info );
 
      /// <summary>
      /// Real form of pivoted QR. It needs no rwork, and jpvt follows the same in-and-out rule as
      /// cgeqp3.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dgeqp3_")]
      private static extern int dgeqp3( ref Int32 m, ref Int32 n, ref Double a,
          ref Int32 lda, ref Int32 jpvt, ref Double tau, ref Double work, 
          ref Int32 lwork, ref Int32 info );

      /// <summary>
      /// With lwork = -1, no factoring is done and the optimal work length is written to work[0].
      /// The float and double wrappers pass lwork through, so a caller can make that query.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dgeqrf_")]
      private static extern int dgeqrf( ref Int32 m, ref Int32 n, ref Double a, 
          ref Int32 lda, ref Double tau, ref Double work, ref Int32 lwork, 
          ref Int32 info );

      /// <summary>
      /// Real divide-and-conquer SVD. It needs no rwork, only work and the integer iwork.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dgesdd_")]
      private static extern int dgesdd( ref sbyte jobz, ref Int32 m, ref Int32 n, 
          ref Double a, ref Int32 lda, ref Double s, ref Double u, 
          ref Int32 ldu, ref Double vt, ref Int32 ldvt, ref Double work, 
          ref Int32 lwork, ref Int32 iwork, ref Int32 info );

      /// <summary>
      /// Real SVD with separate jobu and jobvt. A positive info means some values did not converge.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dgesvd_")]
      private static extern int dgesvd( ref sbyte jobu, ref sbyte jobvt, ref Int32 m,
          ref Int32 n, ref Double a, ref Int32 lda, ref Double s, ref Double u,
          ref Int32 ldu, ref Double vt, ref Int32 ldvt, ref Double work, 
          ref Int32 lwork, ref Int32 info );

      /// <summary>
      /// Real tridiagonal condition estimate. The caller supplies work with 2*n doubles and iwork
      /// with n integers.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dgtcon_")]
      private static extern int dgtcon( ref sbyte norm, ref Int32 n, ref Double dl, 
          ref Double d, ref Double du, ref Double du2, ref Int32 ipiv, 
          ref Double anorm, ref Double rcond, ref Double work, 
          ref Int32 iwork, ref Int32 info );

      /// <summary>
      /// Same in-place tridiagonal LU as cgttrf, in double precision.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dgttrf_")]
      private static extern int dgttrf( ref Int32 n, ref Double dl, ref Double d, 
          ref Double du, ref Double du2, ref Int32 ipiv, ref Int32 info );

      /// <summary>
      /// For real data, trans 'T' and 'C' both solve with the transpose.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dgttrs_")]
      private static extern int dgttrs( ref sbyte trans, ref Int32 n, ref Int32 nrhs, 
          ref Double dl, ref Double d, ref Double du, ref Double du2,
          ref Int32 ipiv, ref Double b, ref Int32 ldb, ref Int32 info );

      /// <summary>
      /// Real counterpart of cungqr: it overwrites a with the explicit orthogonal Q.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dorgqr_")]
      private static extern int dorgqr( ref Int32 m, ref Int32 n, ref Int32 k, ref Double a,
          ref Int32 lda, ref Double tau, ref Double work, ref Int32 lwork,
          ref Int32 info );

      /// <summary>
      /// Real counterpart of cunmqr, with trans 'T' applying Q^T.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dormqr_")]
      private static extern int dormqr( ref sbyte side, ref sbyte trans, ref Int32 m, ref Int32 n,
          ref Int32 k, ref Double a, ref Int32 lda, ref Double tau, ref Double c, 
          ref Int32 ldc, ref Double work, ref Int32 lwork, ref Int32 info );

      /// <summary>
      /// Band positive definite condition estimate, with real work and integer iwork from the
      /// caller.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dpbcon_")]
      private static extern int dpbcon( ref sbyte uplo, ref Int32 n, ref Int32 kd,
          ref Double ab, ref Int32 ldab, ref Double anorm, ref Double rcond, 
          ref Double work, ref Int32 iwork, ref Int32 info );

      /// <summary>
      /// Real band Cholesky. A positive info k reports a leading minor that is not positive
      /// definite.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dpbtrf_")]
      private static extern int dpbtrf( ref sbyte uplo, ref Int32 n, ref Int32 kd,
          ref Double ab, ref Int32 ldab, ref Int32 info );

      /// <summary>
      /// Solves with the dpbtrf factor. b is overwritten.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dpbtrs_")]
      private static extern int dpbtrs( ref sbyte uplo, ref Int32 n, ref Int32 kd, 
          ref Int32 nrhs, ref Double ab, ref Int32 ldab, 
          ref Double b, ref Int32 ldb,
          ref Int32 info );


      /// <summary>
      /// Reads a Cholesky factor of a full matrix, such as the one dposv leaves in a, plus anorm of
      /// the original matrix.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dpocon_")]
      private static extern int dpocon( ref sbyte uplo, ref Int32 n, ref Double a, 
          ref Int32 lda, ref Double anorm, ref Double rcond, 
          ref Double work, ref Int32 iwork, ref Int32 info );

      /// <summary>
      /// Factors A as U^T*U or L*L^T and solves with it in one call. SolveSymPd calls this
      /// directly.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dposv_")]
      private static extern int dposv( ref sbyte uplo, ref Int32 n, ref Int32 nrhs,
          ref Double a, ref Int32 lda, ref Double b, ref Int32 ldb, 
          ref Int32 info );

      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dposvx_")]
      private static extern int dposvx( ref sbyte fact, ref sbyte uplo, ref Int32 n, ref Int32 nrhs,
          ref Double a, ref Int32 lda, ref Double af, ref Int32 ldaf, ref sbyte equed,
          ref Double s, ref Double b, ref Int32 ldb, ref Double x, ref Int32 ldx,
          ref Double rcond, ref Double ferr, ref Double berr, ref Double work,
          ref Int32 iwork, ref Int32 info );

      /// <summary>
      /// Packed positive definite condition estimate from the dpptrf factor.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dppcon_")]
      private static extern int dppcon( ref sbyte uplo, ref Int32 n, ref Double ap,
          ref Double anorm, ref Double rcond, ref Double work, ref Int32 iwork,
          ref Int32 info );

      /// <summary>
      /// Packed real Cholesky, in place in ap.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dpptrf_")]
      private static extern int dpptrf( ref sbyte uplo, ref Int32 n, 
          ref Double ap, ref Int32 info );

      /// <summary>
      /// Replaces the dpptrf factor with the packed inverse.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dpptri_")]
      private static extern int dpptri( ref sbyte uplo, ref Int32 n, 
          ref Double ap, ref Int32 info );

      /// <summary>
      /// Solves with the dpptrf factor. b is overwritten.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dpptrs_")]
      private static extern int dpptrs( ref sbyte uplo, ref Int32 n, ref Int32 nrhs, 
          ref Double ap, ref Double b, ref Int32 ldb, ref Int32 info );


      /// <summary>
      /// Real tridiagonal positive definite condition estimate. work holds n doubles.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dptcon_")]
      private static extern int dptcon( ref Int32 n, ref Double d, ref Double e,
          ref Double anorm, ref Double rcond, ref Double work, ref Int32 info );

      /// <summary>
      /// In-place L*D*L^T factorization of a positive definite tridiagonal matrix. d and e are both
      /// real here.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dpttrf_")]
      private static extern int dpttrf( ref Int32 n, ref Double d, ref Double e, 
          ref Int32 info );

      /// <summary>
      /// Real form with no uplo argument, unlike cpttrs.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dpttrs_")]
      private static extern int dpttrs( ref Int32 n, ref Int32 nrhs, ref Double d,
          ref Double e, ref Double b, ref Int32 ldb, ref Int32 info );


 
      /// <summary>
      /// Symmetric band product. Only the triangle named by uplo is read, and lda is at least k +
      /// 1.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dsbmv_")]
      private static extern int dsbmv( ref sbyte uplo, ref Int32 n, ref Int32 k, 
          ref Double alpha, ref Double a, ref Int32 lda, ref Double x, 
          ref Int32 incx, ref Double beta, 
          ref Double y, ref Int32 incy );

      /// <summary>
      /// Condition estimate for a packed symmetric indefinite matrix from the dsptrf factors and
      /// pivots.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dspcon_")]
      private static extern int dspcon( ref sbyte uplo, ref Int32 n, ref Double ap, 
          ref Int32 ipiv, ref Double anorm, ref Double rcond, ref Double work, 
          ref Int32 iwork, ref Int32 info );

      /// <summary>
      /// Selected eigenvalues of a packed symmetric matrix. Through nmath_spevx the caller supplies
      /// work with 8*n doubles and iwork with 5*n integers; for n = 3 that is 24 and 15.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dspevx_")]
      private static extern int dspevx( ref sbyte jobz, ref sbyte range, ref sbyte uplo,
          ref Int32 n, ref Double ap, ref Double vl, ref Double vu, ref Int32 il,
          ref Int32 iu, ref Double abstol, ref Int32 m, ref Double w, ref Double z,
          ref Int32 ldz, ref Double work, ref Int32 iwork, ref Int32 ifail,
          ref Int32 info );

      /// <summary>
      /// Symmetric packed product. ap has n*(n+1)/2 elements.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dspmv_")]
      private static extern int dspmv( ref sbyte uplo, ref Int32 n, ref Double alpha,
          ref Double ap, ref Double x, ref Int32 incx, ref Double beta,
          ref Double y, ref Int32 incy );

      /// <summary>
      /// Bunch-Kaufman factorization of a packed symmetric matrix. A negative ipiv entry marks a
      /// 2-by-2 diagonal block.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dsptrf_")]
      private static extern int dsptrf( ref sbyte uplo, ref Int32 n, ref Double ap, 
          ref Int32 ipiv, ref Int32 info );

      /// <summary>
      /// Replaces the dsptrf factors with the packed inverse. It needs n doubles of work.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dsptri_")]
      private static extern int dsptri( ref sbyte uplo, ref Int32 n, ref Double ap,
          ref Int32 ipiv, ref Double work, ref Int32 info );

      /// <summary>
      /// Solves with the dsptrf factors. b is overwritten.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dsptrs_")]
      private static extern int dsptrs( ref sbyte uplo, ref Int32 n, ref Int32 nrhs, 
          ref Double ap, ref Int32 ipiv, ref Double b, ref Int32 ldb, ref Int32 info );


      /// <summary>
      /// Packed triangular condition estimate. It computes the norm itself, so no anorm is passed.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dtpcon_")]
      private static extern int dtpcon( ref sbyte norm, ref sbyte uplo, ref sbyte diag,
          ref Int32 n, ref Double ap, ref Double rcond, ref Double work, 
          ref Int32 iwork, ref Int32 info );
  
      /// <summary>
      /// Packed triangular product in place in x.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dtpmv_")]
      private static extern int dtpmv( ref sbyte uplo, ref sbyte trans, ref sbyte diag,
          ref Int32 n, ref Double ap, ref Double x, ref Int32 incx );

      /// <summary>
      /// Packed triangular inverse in place. A zero diagonal element is reported in info.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dtptri_")]
      private static extern int dtptri( ref sbyte uplo, ref sbyte diag, ref Int32 n, 
          ref Double ap, ref Int32 info );
 
      /// <summary>
      /// Packed triangular solve. A positive info k means A(k,k) is zero and no solution is
      /// computed.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dtptrs_")]
      private static extern int dtptrs( ref sbyte uplo, ref sbyte trans, ref sbyte diag, ref Int32 n,
          ref Int32 nrhs, ref Double ap, ref Double b, ref Int32 ldb,
          ref Int32 info );
  
      /// <summary>
      /// Triangular condition estimate in full storage, with no anorm argument.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dtrcon_")]
      private static extern int dtrcon( ref sbyte norm, ref sbyte uplo, ref sbyte diag,
          ref Int32 n, ref Double a, ref Int32 lda, ref Double rcond, 
          ref Double work, ref Int32 iwork, ref Int32 info );
  
      /// <summary>
      /// Triangular product in full storage, in place in x.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="dtrmv_")]
      private static extern int dtrmv( ref sbyte uplo, ref sbyte trans, ref sbyte diag,
          ref Int32 n, ref Double a, ref Int32 lda, ref Double x, 
          ref Int32 incx );

      /// <summary>
      /// Single-precision y := alpha*x + y.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="saxpy_")]
      private static extern int saxpy( ref Int32 n, ref Single sa, ref Single sx,
          ref Int32 incx, ref Single sy, ref Int32 incy );

      /// <summary>
      /// Declared as returning Double. nmath_dot narrows the result back to float.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="sdot_")]
      private static extern Double sdot( ref Int32 n, ref Single sx, ref Int32 xStride, 
          ref Single sy, ref Int32 yStride );

      /// <summary>
      /// Single-precision band condition estimate, with the same argument order and workspace sizes
      /// as dgbcon.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="sgbcon_")]
      private static extern int sgbcon( ref sbyte norm, ref Int32 n, ref Int32 kl, 
           ref Int32 ku, ref Single ab, ref Int32 ldab, ref Int32 ipiv, 
           ref Single anorm, ref Single rcond, ref Single work, 
           ref Int32 iwork, ref Int32 info );

      /// <summary>
      /// Single-precision band matrix-vector product.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="sgbmv_")]
      private static extern int sgbmv( ref sbyte trans, ref Int32 m, ref Int32 n, 
          ref Int32 kl, ref Int32 ku, ref Single alpha, ref Single a, 
          ref Int32 lda, ref Single x, ref Int32 incx, ref Single beta, 
          ref Single y, ref Int32 incy );

      /// <summary>
      /// Single-precision band LU, with the same ldab rule of at least 2*kl + ku + 1.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="sgbtrf_")]
      private static extern int sgbtrf( ref Int32 m, ref Int32 n, ref Int32 kl,
          ref Int32 ku, ref Single ab, ref Int32 ldab, ref Int32 ipiv, 
          ref Int32 info );

      /// <summary>
      /// Solves with the sgbtrf factors.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="sgbtrs_")]
      private static extern int sgbtrs( ref sbyte trans, ref Int32 n, ref Int32 kl,
          ref Int32 ku, ref Int32 nrhs, ref Single ab, ref Int32 ldab, ref Int32 ipiv, 
          ref Single b, ref Int32 ldb, ref Int32 info );

      /// <summary>
      /// Single-precision back-transformation after balancing.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="sgebak_")]
      private static extern int sgebak( ref sbyte job, ref sbyte side, ref Int32 n,
          ref Int32 ilo, ref Int32 ihi, ref Single scale, ref Int32 m,
          ref Single v, ref Int32 ldv, ref Int32 info );

      /// <summary>
      /// Single-precision eigen-solver. It shares the wr and wi layout of dgeevx.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="sgeevx_")]
      private static extern int sgeevx( ref sbyte balanc, ref sbyte jobvl, ref sbyte jobvr,
          ref sbyte sense, ref Int32 n, ref Single a, ref Int32 lda, 
          ref Single wr, ref Single wi, ref Single vl, ref Int32 ldvl, 
          ref Single vr, ref Int32 ldvr, ref Int32 ilo, ref Int32 ihi, 
          ref Single scale, ref Single abnrm, ref Single rconde, 
          ref Single rcondv, ref Single work, ref Int32 lwork, 
          ref Int32 iwork, ref Int32 info );

      /// <summary>
      /// Single-precision pivoted QR.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="sgeqp3_")]
      private static extern int sgeqp3( ref Int32 m, ref Int32 n, ref Single a,
          ref Int32 lda, ref Int32 jpvt, ref Single tau, ref Single work, 
          ref Int32 lwork, ref Int32 info );

      /// <summary>
      /// Single-precision QR, which also supports the lwork = -1 size query.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="sgeqrf_")]
      private static extern int sgeqrf( ref Int32 m, ref Int32 n, ref Single a, 
          ref Int32 lda, ref Single tau, ref Single work, ref Int32 lwork, 
          ref Int32 info );

      /// <summary>
      /// Single-precision divide-and-conquer SVD.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="sgesdd_")]
      private static extern int sgesdd( ref sbyte jobz, ref Int32 m, ref Int32 n, 
          ref Single a, ref Int32 lda, ref Single s, ref Single u, 
          ref Int32 ldu, ref Single vt, ref Int32 ldvt, ref Single work, 
          ref Int32 lwork, ref Int32 iwork, ref Int32 info ); 

      /// <summary>
      /// Single-precision SVD.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="sgesvd_")]
      private static extern int sgesvd( ref sbyte jobu, ref sbyte jobvt, ref Int32 m,
          ref Int32 n, ref Single a, ref Int32 lda, ref Single s, ref Single u,
          ref Int32 ldu, ref Single vt, ref Int32 ldvt, ref Single work, 
          ref Int32 lwork, ref Int32 info );

      /// <summary>
      /// Single-precision tridiagonal condition estimate.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="sgtcon_")]
      private static extern int sgtcon( ref sbyte norm, ref Int32 n, ref Single dl, 
          ref Single d, ref Single du, ref Single du2, ref Int32 ipiv, 
          ref Single anorm, ref Single rcond, ref Single work, 
          ref Int32 iwork, ref Int32 info );

      /// <summary>
      /// Single-precision tridiagonal LU.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="sgttrf_")]
      private static extern int sgttrf( ref Int32 n, ref Single dl, ref Single d, 
          ref Single du, ref Single du2, ref Int32 ipiv, ref Int32 info );

      /// <summary>
      /// Single-precision tridiagonal solve.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="sgttrs_")]
      private static extern int sgttrs( ref sbyte trans, ref Int32 n, ref Int32 nrhs, 
          ref Single dl, ref Single d, ref Single du, ref Single du2,
          ref Int32 ipiv, ref Single b, ref Int32 ldb, ref Int32 info );

      /// <summary>
      /// Forms Q explicitly in single precision.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="sorgqr_")]
      private static extern int sorgqr( ref Int32 m, ref Int32 n, ref Int32 k, ref Single a,
          ref Int32 lda, ref Single tau, ref Single work, ref Int32 lwork,
          ref Int32 info );

      /// <summary>
      /// Applies Q in single precision without forming it.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="sormqr_")]
      private static extern int sormqr( ref sbyte side, ref sbyte trans, ref Int32 m, ref Int32 n,
          ref Int32 k, ref Single a, ref Int32 lda, ref Single tau, ref Single c, 
          ref Int32 ldc, ref Single work, ref Int32 lwork, ref Int32 info );

      /// <summary>
      /// Single-precision band positive definite condition estimate.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="spbcon_")]
      private static extern int spbcon( ref sbyte uplo, ref Int32 n, ref Int32 kd,
          ref Single ab, ref Int32 ldab, ref Single anorm, ref Single rcond, 
          ref Single work, ref Int32 iwork, ref Int32 info );

      /// <summary>
      /// Single-precision band Cholesky.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="spbtrf_")]
      private static extern int spbtrf( ref sbyte uplo, ref Int32 n, ref Int32 kd,
          ref Single ab, ref Int32 ldab, ref Int32 info );

      /// <summary>
      /// Solves with the spbtrf factor.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="spbtrs_")]
      private static extern int spbtrs( ref sbyte uplo, ref Int32 n, ref Int32 kd, 
          ref Int32 nrhs, ref Single ab, ref Int32 ldab, 
          ref Single b, ref Int32 ldb,
          ref Int32 info );


      /// <summary>
      /// Single-precision positive definite condition estimate in full storage.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="spocon_")]
      private static extern int spocon( ref sbyte uplo, ref Int32 n, ref Single a, 
          ref Int32 lda, ref Single anorm, ref Single rcond, 
          ref Single work, ref Int32 iwork, ref Int32 info );

      /// <summary>
      /// Single-precision packed positive definite condition estimate.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="sppcon_")]
      private static extern int sppcon( ref sbyte uplo, ref Int32 n, ref Single ap,
          ref Single anorm, ref Single rcond, ref Single work, ref Int32 iwork,
          ref Int32 info );

      /// <summary>
      /// Single-precision packed Cholesky.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="spptrf_")]
      private static extern int spptrf( ref sbyte uplo, ref Int32 n, 
          ref Single ap, ref Int32 info );

      /// <summary>
      /// Single-precision packed inverse from the Cholesky factor.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="spptri_")]
      private static extern int spptri( ref sbyte uplo, ref Int32 n, 
          ref Single ap, ref Int32 info );

      /// <summary>
      /// Solves with the spptrf factor.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="spptrs_")]
      private static extern int spptrs( ref sbyte uplo, ref Int32 n, ref Int32 nrhs, 
          ref Single ap, ref Single b, ref Int32 ldb, ref Int32 info );


      /// <summary>
      /// Single-precision tridiagonal positive definite condition estimate.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="sptcon_")]
      private static extern int sptcon( ref Int32 n, ref Single d, ref Single e,
          ref Single anorm, ref Single rcond, ref Single work, ref Int32 info );

      /// <summary>
      /// Single-precision L*D*L^T tridiagonal factorization.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="spttrf_")]
      private static extern int spttrf( ref Int32 n, ref Single d, ref Single e, 
          ref Int32 info );

      /// <summary>
      /// Solves with the spttrf factors. It takes no uplo.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="spttrs_")]
      private static extern int spttrs( ref Int32 n, ref Int32 nrhs, ref Single d,
          ref Single e, ref Single b, ref Int32 ldb, ref Int32 info );


 
      /// <summary>
      /// Single-precision symmetric band product.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="ssbmv_")]
      private static extern int ssbmv( ref sbyte uplo, ref Int32 n, ref Int32 k, 
          ref Single alpha, ref Single a, ref Int32 lda, ref Single x, 
          ref Int32 incx, ref Single beta, 
          ref Single y, ref Int32 incy );

      /// <summary>
      /// Single-precision packed symmetric indefinite condition estimate.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="sspcon_")]
      private static extern int sspcon( ref sbyte uplo, ref Int32 n, ref Single ap, 
          ref Int32 ipiv, ref Single anorm, ref Single rcond, ref Single work, 
          ref Int32 iwork, ref Int32 info );

      /// <summary>
      /// Single-precision selected eigenvalues of a packed symmetric matrix.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="sspevx_")]
      private static extern int sspevx( ref sbyte jobz, ref sbyte range, ref sbyte uplo,
          ref Int32 n, ref Single ap, ref Single vl, ref Single vu, ref Int32 il,
          ref Int32 iu, ref Single abstol, ref Int32 m, ref Single w, ref Single z,
          ref Int32 ldz, ref Single work, ref Int32 iwork, ref Int32 ifail,
          ref Int32 info );

      /// <summary>
      /// Single-precision symmetric packed product.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="sspmv_")]
      private static extern int sspmv( ref sbyte uplo, ref Int32 n, ref Single alpha,
          ref Single ap, ref Single x, ref Int32 incx, ref Single beta,
          ref Single y, ref Int32 incy );

      /// <summary>
      /// Single-precision packed Bunch-Kaufman factorization.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="ssptrf_")]
      private static extern int ssptrf( ref sbyte uplo, ref Int32 n, ref Single ap, 
          ref Int32 ipiv, ref Int32 info );

      /// <summary>
      /// Single-precision packed symmetric inverse.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="ssptri_")]
      private static extern int ssptri( ref sbyte uplo, ref Int32 n, ref Single ap,
          ref Int32 ipiv, ref Single work, ref Int32 info );

      /// <summary>
      /// Solves with the ssptrf factors.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="ssptrs_")]
      private static extern int ssptrs( ref sbyte uplo, ref Int32 n, ref Int32 nrhs, 
          ref Single ap, ref Int32 ipiv, ref Single b, ref Int32 ldb, ref Int32 info );


      /// <summary>
      /// Single-precision packed triangular condition estimate.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="stpcon_")]
      private static extern int stpcon( ref sbyte norm, ref sbyte uplo, ref sbyte diag,
          ref Int32 n, ref Single ap, ref Single rcond, ref Single work, 
          ref Int32 iwork, ref Int32 info );
  
      /// <summary>
      /// Single-precision packed triangular product.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="stpmv_")]
      private static extern int stpmv( ref sbyte uplo, ref sbyte trans, ref sbyte diag,
          ref Int32 n, ref Single ap, ref Single x, ref Int32 incx );

      /// <summary>
      /// Single-precision packed triangular inverse.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="stptri_")]
      private static extern int stptri( ref sbyte uplo, ref sbyte diag, ref Int32 n, 
          ref Single ap, ref Int32 info );
 
      /// <summary>
      /// Single-precision packed triangular solve.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="stptrs_")]
      private static extern int stptrs( ref sbyte uplo, ref sbyte trans, ref sbyte diag, ref Int32 n,
          ref Int32 nrhs, ref Single ap, ref Single b, ref Int32 ldb,
          ref Int32 info );
  
      /// <summary>
      /// Single-precision triangular condition estimate.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="strcon_")]
      private static extern int strcon( ref sbyte norm, ref sbyte uplo, ref sbyte diag,
          ref Int32 n, ref Single a, ref Int32 lda, ref Single rcond, 
          ref Single work, ref Int32 iwork, ref Int32 info );
  
      /// <summary>
      /// Single-precision triangular product.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="strmv_")]
      private static extern int strmv( ref sbyte uplo, ref sbyte trans, ref sbyte diag,
          ref Int32 n, ref Single a, ref Int32 lda, ref Single x, 
          ref Int32 incx );
      #endregion Real interfaces

      #region DoubleComplex interfaces
      /// <summary>
      /// Double-complex y := alpha*x + y, with x only read.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zaxpy_")]
      private static extern int zaxpy( ref Int32 n, 
                   ref DoubleComplex za, ref DoubleComplex zx, ref Int32 incx, 
                   ref DoubleComplex zy, ref Int32 incy );

      /// <summary>
      /// Like cdotu, it writes the unconjugated sum of x[i]*y[i] into its first argument.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zdotu_")]
      private static extern void zdotu( ref DoubleComplex ret_val, ref Int32 n, 
          ref DoubleComplex cx, ref Int32 incx, ref DoubleComplex cy, ref Int32 incy );

      /// <summary>
      /// Double-complex band condition estimate. It takes 2*n complex work and n real rwork.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zgbcon_")]
      private static extern int zgbcon( ref sbyte norm, ref Int32 n, ref Int32 kl, 
           ref Int32 ku, ref DoubleComplex ab, ref Int32 ldab, ref Int32 ipiv, 
           ref Double anorm, ref Double rcond, ref DoubleComplex work, 
           ref Double rwork, ref Int32 info );

      /// <summary>
      /// Double-complex band matrix-vector product. trans 'C' uses the conjugate transpose.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zgbmv_")]
      private static extern int zgbmv( ref sbyte trans, ref Int32 m, ref Int32 n, 
          ref Int32 kl, ref Int32 ku, ref DoubleComplex alpha, ref DoubleComplex a, 
          ref Int32 lda, ref DoubleComplex x, ref Int32 incx, ref DoubleComplex beta, 
          ref DoubleComplex y, ref Int32 incy );

      /// <summary>
      /// Double-complex band LU.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zgbtrf_")]
      private static extern int zgbtrf( ref Int32 m, ref Int32 n, ref Int32 kl,
          ref Int32 ku, ref DoubleComplex ab, ref Int32 ldab, ref Int32 ipiv, 
          ref Int32 info );

      /// <summary>
      /// Solves with the zgbtrf factors.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zgbtrs_")]
      private static extern int zgbtrs( ref sbyte trans, ref Int32 n, ref Int32 kl,
          ref Int32 ku, ref Int32 nrhs, ref DoubleComplex ab, ref Int32 ldab, ref Int32 ipiv, 
          ref DoubleComplex b, ref Int32 ldb, ref Int32 info );

      /// <summary>
      /// Double-complex back-transformation, reading the scale that zgebal produced.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zgebak_")]
      private static extern int zgebak( ref sbyte job, ref sbyte side, ref Int32 n,
          ref Int32 ilo, ref Int32 ihi, ref Double scale, ref Int32 m,
          ref DoubleComplex v, ref Int32 ldv, ref Int32 info );

      /// <summary>
      /// Balances a general matrix. It permutes to isolate eigenvalues, which fixes ilo and ihi,
      /// and scales rows and columns. scale records both steps, and zgebak later reads it. a is
      /// overwritten by the balanced matrix.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zgebal_")]
      private static extern int zgebal( ref sbyte job, ref Int32 n,
          ref DoubleComplex a, ref Int32 lda, ref Int32 ilo, ref Int32 ihi,
          ref Double scale, ref Int32 info );

      /// <summary>
      /// Double-complex eigen-solver, with rwork holding 2*n doubles.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zgeevx_")]
      private static extern int zgeevx( ref sbyte balanc, ref sbyte jobvl, ref sbyte jobvr,
          ref sbyte sense, ref Int32 n, ref DoubleComplex a, ref Int32 lda, 
          ref DoubleComplex w, ref DoubleComplex vl, ref Int32 ldvl, ref DoubleComplex vr, 
          ref Int32 ldvr, ref Int32 ilo, ref Int32 ihi, ref Double scale, 
          ref Double abnrm, ref Double rconde, ref Double rcondv, ref DoubleComplex work, 
          ref Int32 lwork, ref Double rwork, ref Int32 info );

      /// <summary>
      /// Reduces rows and columns ilo through ihi of a to upper Hessenberg form by a unitary
      /// similarity. The reflectors stay below the first subdiagonal, with n-1 scalars in tau.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zgehrd_")]
      private static extern int zgehrd( ref Int32 n, ref Int32 ilo, ref Int32 ihi,
          ref DoubleComplex a, ref Int32 lda, ref DoubleComplex tau, ref DoubleComplex work, 
          ref Int32 lwork, ref Int32 info );

      /// <summary>
      /// Double-complex pivoted QR, with a real rwork of 2*n.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zgeqp3_")]
      private static extern int zgeqp3( ref Int32 m, ref Int32 n, ref DoubleComplex a,
          ref Int32 lda, ref Int32 jpvt, ref DoubleComplex tau, ref DoubleComplex work, 
          ref Int32 lwork, ref Double rwork, ref Int32 info );

      /// <summary>
      /// Double-complex QR.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zgeqrf_")]
      private static extern int zgeqrf( ref Int32 m, ref Int32 n, ref DoubleComplex a, 
          ref Int32 lda, ref DoubleComplex tau, ref DoubleComplex work, ref Int32 lwork, 
          ref Int32 info );

      /// <summary>
      /// Double-complex divide-and-conquer SVD.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zgesdd_")]
      private static extern int zgesdd( ref sbyte jobz, ref Int32 m, ref Int32 n, 
          ref DoubleComplex a, ref Int32 lda, ref Double s, ref DoubleComplex u, 
          ref Int32 ldu, ref DoubleComplex vt, ref Int32 ldvt, ref DoubleComplex work, 
          ref Int32 lwork, ref Double rwork, ref Int32 iwork, ref Int32 info );

      /// <summary>
      /// Double-complex SVD.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zgesvd_")]
      private static extern int zgesvd( ref sbyte jobu, ref sbyte jobvt, ref Int32 m,
          ref Int32 n, ref DoubleComplex a, ref Int32 lda, ref Double s, ref DoubleComplex u, 
          ref Int32 ldu, ref DoubleComplex vt, ref Int32 ldvt, ref DoubleComplex work, 
          ref Int32 lwork, ref Double rwork, ref Int32 info );

      /// <summary>
      /// Double-complex tridiagonal condition estimate.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zgtcon_")]
      private static extern int zgtcon( ref sbyte norm, ref Int32 n, ref DoubleComplex dl, 
          ref DoubleComplex d, ref DoubleComplex du, ref DoubleComplex du2, ref Int32 ipiv, 
          ref Double anorm, ref Double rcond, ref DoubleComplex work, ref Int32 info );

      /// <summary>
      /// Double-complex tridiagonal LU.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zgttrf_")]
      private static extern int zgttrf( ref Int32 n, ref DoubleComplex dl, ref DoubleComplex d, 
          ref DoubleComplex du, ref DoubleComplex du2, ref Int32 ipiv, ref Int32 info );

      /// <summary>
      /// Solves with the zgttrf factors.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zgttrs_")]
      private static extern int zgttrs( ref sbyte trans, ref Int32 n, ref Int32 nrhs, 
          ref DoubleComplex dl, ref DoubleComplex d, ref DoubleComplex du, ref DoubleComplex du2,
          ref Int32 ipiv, ref DoubleComplex b, ref Int32 ldb, ref Int32 info );

      /// <summary>
      /// Double-complex Hermitian band product.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zhbmv_")]
      private static extern int zhbmv( ref sbyte uplo, ref Int32 n, ref Int32 k, 
          ref DoubleComplex alpha, ref DoubleComplex a, ref Int32 lda, ref DoubleComplex x, 
          ref Int32 incx, ref DoubleComplex beta, 
          ref DoubleComplex y, ref Int32 incy );

      /// <summary>
      /// Double-complex packed Hermitian condition estimate.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zhpcon_")]
      private static extern int zhpcon( ref sbyte uplo, ref Int32 n, ref DoubleComplex ap, 
          ref Int32 ipiv, ref Double anorm, ref Double rcond, ref DoubleComplex work, 
          ref Int32 info );

      /// <summary>
      /// Double-complex selected Hermitian eigenvalues. It has the same range, m, w and ifail rules
      /// as chpevx.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zhpevx_")]
      private static extern int zhpevx( ref sbyte jobz, ref sbyte range, ref sbyte uplo,
          ref Int32 n, ref DoubleComplex ap, ref Double vl, ref Double vu, ref Int32 il,
          ref Int32 iu, ref Double abstol, ref Int32 m, ref Double w, ref DoubleComplex z,
          ref Int32 ldz, ref DoubleComplex work, ref Double rwork, ref Int32 iwork,
          ref Int32 ifail,  ref Int32 info );

      /// <summary>
      /// Double-complex Hermitian packed product.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zhpmv_")]
      private static extern int zhpmv( ref sbyte uplo, ref Int32 n, ref DoubleComplex alpha,
          ref DoubleComplex ap, ref DoubleComplex x, ref Int32 incx, ref DoubleComplex beta,
          ref DoubleComplex y, ref Int32 incy );

      /// <summary>
      /// Double-complex packed Hermitian Bunch-Kaufman factorization.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zhptrf_")]
      private static extern int zhptrf( ref sbyte uplo, ref Int32 n, ref DoubleComplex ap, 
          ref Int32 ipiv, ref Int32 info );

      /// <summary>
      /// Double-complex packed Hermitian inverse, with n complex work.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zhptri_")]
      private static extern int zhptri( ref sbyte uplo, ref Int32 n, ref DoubleComplex ap, 
          ref Int32 ipiv, ref DoubleComplex work, ref Int32 info );

      /// <summary>
      /// Solves with the zhptrf factors.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zhptrs_")]
      private static extern int zhptrs( ref sbyte uplo, ref Int32 n, ref Int32 nrhs, 
          ref DoubleComplex ap, ref Int32 ipiv, ref DoubleComplex b, ref Int32 ldb,
          ref Int32 info );

      /// <summary>
      /// Eigenvalues of an upper Hessenberg matrix. job 'E' gives eigenvalues only and 'S' also
      /// leaves the Schur form in h. compz 'N', 'I' or 'V' skips the Schur vectors, forms them, or
      /// multiplies them into z. Eigenvalues go to w.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zhseqr_")]
      private static extern int zhseqr( ref sbyte job, ref sbyte compz, ref Int32 n,
          ref Int32 ilo, ref Int32 ihi, ref DoubleComplex h, ref Int32 ldh, 
          ref DoubleComplex w, ref DoubleComplex z, ref Int32 ldz, ref DoubleComplex work, 
          ref Int32 lwork, ref Int32 info );

      /// <summary>
      /// Double-complex band positive definite condition estimate.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zpbcon_")]
      private static extern int zpbcon( ref sbyte uplo, ref Int32 n, ref Int32 kd,
          ref DoubleComplex ab, ref Int32 ldab, ref Double anorm, ref Double rcond, 
          ref DoubleComplex work, ref Double rwork, ref Int32 info );

      /// <summary>
      /// Double-complex band Cholesky.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zpbtrf_")]
      private static extern int zpbtrf( ref sbyte uplo, ref Int32 n, ref Int32 kd,
          ref DoubleComplex ab, ref Int32 ldab, ref Int32 info );

      /// <summary>
      /// Solves with the zpbtrf factor.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zpbtrs_")]
      private static extern int zpbtrs( ref sbyte uplo, ref Int32 n, ref Int32 kd, 
          ref Int32 nrhs, ref DoubleComplex ab, ref Int32 ldab, 
          ref DoubleComplex b, ref Int32 ldb,
          ref Int32 info );


      /// <summary>
      /// Double-complex packed positive definite condition estimate.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zppcon_")]
      private static extern int zppcon( ref sbyte uplo, ref Int32 n, ref DoubleComplex ap,
          ref Double anorm, ref Double rcond, ref DoubleComplex work, ref Double rwork,
          ref Int32 info );

      /// <summary>
      /// Double-complex packed Cholesky.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zpptrf_")]
      private static extern int zpptrf( ref sbyte uplo, ref Int32 n, 
          ref DoubleComplex ap, ref Int32 info );

      /// <summary>
      /// Double-complex packed inverse from the Cholesky factor.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zpptri_")]
      private static extern int zpptri( ref sbyte uplo, ref Int32 n, 
          ref DoubleComplex ap, ref Int32 info );

      /// <summary>
      /// Solves with the zpptrf factor.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zpptrs_")]
      private static extern int zpptrs( ref sbyte uplo, ref Int32 n, ref Int32 nrhs, 
          ref DoubleComplex ap, ref DoubleComplex b, ref Int32 ldb, ref Int32 info );

      /// <summary>
      /// Double-complex tridiagonal positive definite condition estimate, with a real diagonal d.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zptcon_")]
      private static extern int zptcon( ref Int32 n, ref Double d, ref DoubleComplex e,
          ref Double anorm, ref Double rcond, ref Double rwork, ref Int32 info );

      /// <summary>
      /// Double-complex L*D*L^H tridiagonal factorization.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zpttrf_")]
      private static extern int zpttrf( ref Int32 n, ref Double d, ref DoubleComplex e, 
          ref Int32 info );

      /// <summary>
      /// Solves with the zpttrf factors. uplo selects how e is read.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zpttrs_")]
      private static extern int zpttrs( ref sbyte uplo, ref Int32 n, ref Int32 nrhs,
          ref Double d, ref DoubleComplex e, ref DoubleComplex b, ref Int32 ldb,
          ref Int32 info );

      /// <summary>
      /// Double-complex symmetric, non-Hermitian, packed condition estimate.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zspcon_")]
      private static extern int zspcon( ref sbyte uplo, ref Int32 n, ref DoubleComplex ap,
          ref Int32 ipiv, ref Double anorm, ref Double rcond, ref DoubleComplex work, 
          ref Int32 info );

      /// <summary>
      /// Double-complex symmetric packed product, with no conjugation.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zspmv_")]
      private static extern int zspmv( ref sbyte uplo, ref Int32 n, ref DoubleComplex alpha,
          ref DoubleComplex ap, ref DoubleComplex x, ref Int32 incx, ref DoubleComplex beta,
          ref DoubleComplex y, ref Int32 incy );

      /// <summary>
      /// Double-complex symmetric packed Bunch-Kaufman factorization.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zsptrf_")]
      private static extern int zsptrf( ref sbyte uplo, ref Int32 n, ref DoubleComplex ap, 
          ref Int32 ipiv, ref Int32 info );

      /// <summary>
      /// Double-complex symmetric packed inverse, with n complex work.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zsptri_")]
      private static extern int zsptri( ref sbyte uplo, ref Int32 n, ref DoubleComplex ap,
          ref Int32 ipiv, ref DoubleComplex work, ref Int32 info );

      /// <summary>
      /// Solves with the zsptrf factors.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zsptrs_")]
      private static extern int zsptrs( ref sbyte uplo, ref Int32 n, ref Int32 nrhs, 
          ref DoubleComplex ap, ref Int32 ipiv, ref DoubleComplex b, ref Int32 ldb,
          ref Int32 info );


      /// <summary>
      /// Double-complex packed triangular condition estimate.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="ztpcon_")]
      private static extern int ztpcon( ref sbyte norm, ref sbyte uplo, ref sbyte diag,
          ref Int32 n, ref DoubleComplex ap, ref Double rcond, ref DoubleComplex work, 
          ref Double rwork, ref Int32 info );
  
      /// <summary>
      /// Double-complex packed triangular product.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="ztpmv_")]
      private static extern int ztpmv( ref sbyte uplo, ref sbyte trans, ref sbyte diag,
          ref Int32 n, ref DoubleComplex ap, ref DoubleComplex x, ref Int32 incx );

      /// <summary>
      /// Double-complex packed triangular inverse.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="ztptri_")]
      private static extern int ztptri( ref sbyte uplo, ref sbyte diag, ref Int32 n, 
          ref DoubleComplex ap, ref Int32 info );
 
      /// <summary>
      /// Double-complex packed triangular solve.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="ztptrs_")]
      private static extern int ztptrs( ref sbyte uplo, ref sbyte trans, ref sbyte diag, ref Int32 n,
          ref Int32 nrhs, ref DoubleComplex ap, ref DoubleComplex b, 
          ref Int32 ldb, ref Int32 info );

      /// <summary>
      /// The select argument is a raw pointer passed by ref. Its memory belongs to the caller.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="ztrevc_")]
      private static extern int ztrevc( ref sbyte side, ref sbyte howmny, ref IntPtr select,
          ref Int32 n, ref DoubleComplex t, ref Int32 ldt, ref DoubleComplex vl, 
          ref Int32 ldvl, ref DoubleComplex vr, ref Int32 ldvr, ref Int32 mm,
          ref Int32 m, ref DoubleComplex work, ref Double rwork, ref Int32 info );
  
      /// <summary>
      /// Double-complex triangular product in full storage.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="ztrmv_")]
      private static extern int ztrmv( ref sbyte uplo, ref sbyte trans, ref sbyte diag,
          ref Int32 n, ref DoubleComplex a, ref Int32 lda, ref DoubleComplex x, 
          ref Int32 incx );

      /// <summary>
      /// Builds the unitary Q of order n from the reflectors that zgehrd left in a and tau,
      /// overwriting a. It must get the same ilo and ihi.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zunghr_")]
      private static extern int zunghr( ref Int32 n, ref Int32 ilo, ref Int32 ihi, 
          ref DoubleComplex a, ref Int32 lda, ref DoubleComplex tau, ref DoubleComplex work,
          ref Int32 lwork, ref Int32 info );

      /// <summary>
      /// Double-complex explicit Q from zgeqrf output.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zungqr_")]
      private static extern int zungqr( ref Int32 m, ref Int32 n, ref Int32 k, 
          ref DoubleComplex a, ref Int32 lda,  ref DoubleComplex tau, ref DoubleComplex work,
          ref Int32 lwork, ref Int32 info );

      /// <summary>
      /// Double-complex application of Q without forming it.
      /// </summary>
      [DllImport(NMATH_LAPACK_DLL, EntryPoint="zunmqr_")]
      private static extern int zunmqr( ref sbyte side, ref sbyte trans, ref Int32 m, ref Int32 n,
          ref Int32 k, ref DoubleComplex a, ref Int32 lda, ref DoubleComplex tau, 
          ref DoubleComplex c, ref Int32 ldc, ref DoubleComplex work, ref Int32 lwork, 
          ref Int32 info );
      #endregion DoubleComplex interfaces

    #endregion C++ LAPACK function references


    #region C# LAPACK stubs

      /// <summary>
      /// Float eigen-solver overload. The caller supplies work, lwork and iwork, and they reach the
      /// native routine unchanged.
      /// </summary>
      public static void nmath_geevx( ref sbyte balanc, ref sbyte jobvl, ref sbyte jobvr,
          ref sbyte sense, ref int n, ref float a, ref int lda, ref float wr, 
          ref float wi, ref float vl, ref int ldvl, ref float vr, ref int ldvr, 
          ref int ilo, ref int ihi, ref float scale, ref float abnrm, 
          ref float rconde, ref float rcondv, ref float work, ref int lwork, 
          ref int iwork, ref int info ) {

        // Because lwork passes straight through, a caller may first pass lwork = -1, read the
        // suggested length from work[0], then call again with a buffer that long.
        sgeevx( ref balanc, ref jobvl, ref jobvr, ref sense, ref n, ref a, ref lda, 
                ref wr, ref wi, ref vl, ref ldvl, ref vr, ref ldvr, ref ilo, ref ihi, 
                ref scale, ref abnrm, ref rconde, ref rcondv, ref work, ref lwork, 
                ref iwork, ref info );
      }

      /// <summary>
      /// Float back-transformation after balancing, as a plain pass-through.
      /// </summary>
      public static void nmath_gebak(
          ref sbyte job, ref sbyte side, ref int n, ref int ilo, ref int ihi, ref float scale, 
          ref int m, ref float v, ref int ldv, ref int info ) {
        sgebak( ref job, ref side, ref n, ref ilo, ref ihi, ref scale, ref m, ref v, ref ldv, ref info );
      }

      public static void nmath_spevx( ref sbyte jobz, ref sbyte range, ref sbyte uplo,
          ref int n, ref float ap, ref float vl, ref float vu, ref int il,
          ref int iu, ref float abstol, ref int m, ref float w, ref float z,
          ref int ldz, ref float work, ref int iwork, ref int ifail,
          ref int info ) {

        // The caller supplies work and iwork of 8*n and 5*n elements; no sizing happens here.
        sspevx( ref jobz, ref range, ref uplo, ref n, ref ap, ref vl, ref vu, ref il,
            ref iu, ref abstol, ref m, ref w, ref z, ref ldz, ref work, ref iwork, 
            ref ifail, ref info );
      }

      public static void nmath_tpmv( ref sbyte uplo, ref sbyte trans, ref sbyte diag,
          ref int n, ref float a, ref float x, ref int incx ) {
        // Packed triangular product in place. x is overwritten.
        stpmv( ref uplo, ref trans, ref diag, ref n, ref a, ref x, ref incx );
      }

      public static void nmath_axpy( ref int n, ref float alpha, ref float x, 
          ref int incx, ref float y, ref int incy ) {
        // With alpha = 2, x = (1, 1), y = (3, 4) and n = 2, y becomes (5, 6).
        saxpy( ref n, ref alpha, ref x, ref incx, ref y, ref incy );
      }

      public static void nmath_spmv( ref sbyte uplo, ref int n, ref float alpha,
          ref float ap, ref float x, ref int incx, ref float beta,
          ref float y, ref int incy ) {
        // With beta = 0, y is only written, so its starting values do not matter.
        sspmv( ref uplo, ref n, ref alpha, ref ap, ref x, ref incx, ref beta, 
               ref y, ref incy );
      }

      public static void nmath_gbmv( ref sbyte trans, ref Int32 m, ref Int32 n, ref Int32 kl,
          ref Int32 ku, ref float alpha, ref float a, ref Int32 lda, 
          ref float x, ref Int32 incx, ref float beta, ref float y, 
          ref Int32 incy ) {
        // Band product with the caller's strides.
        sgbmv( ref trans, ref m, ref n, ref kl, ref ku, ref alpha, ref a, ref lda, 
               ref x, ref incx, ref beta, ref y, ref incy );
      }

      /// <summary>
      /// The native result is cast to float before it is returned.
      /// </summary>
      public static float nmath_dot( ref int n, ref float x, ref int incx,
          ref float y,  ref int incy ) {
        return (float)sdot( ref n, ref x, ref incx, ref y, ref incy );
      }


      public static void nmath_sbmv( ref sbyte uplo, ref Int32 n, ref Int32 k,
          ref float alpha, ref float a, ref Int32 lda, ref float x, 
          ref Int32 incx, ref float beta, ref float y, ref Int32 incy ) {
        // Symmetric band product.
        ssbmv( ref uplo, ref n, ref k, ref alpha, ref a, ref lda, ref x, ref incx, 
               ref beta, ref y, ref incy );
      }



      public static void nmath_gttrf( ref Int32 n, ref float dl, ref float d, ref float du,
          ref float du2, ref Int32 ipiv, ref Int32 info ) {
        // Tridiagonal LU in place on dl, d and du, with du2 and ipiv filled for later solves.
        sgttrf( ref n, ref dl, ref d, ref du, ref du2, ref ipiv, ref info );
      }

      public static void nmath_gttrs( ref sbyte trans, ref Int32 n, ref Int32 nrhs,
          ref float dl, ref float d, ref float du, ref float du2,
          ref Int32 ipiv, ref float b, ref Int32 ldb, ref Int32 info ) {
        // Reads the factors from nmath_gttrf on the same n.
        sgttrs( ref trans, ref n, ref nrhs, ref dl, ref d, ref du, ref du2, ref ipiv, 
                ref b, ref ldb, ref info );
      }

      public static void nmath_gtcon( ref sbyte norm, ref int n, 
          ref float dl, ref float d, ref float du, ref float du2, 
          ref int ipiv, ref float anorm, ref float rcond, 
          ref float work, ref int iwork, ref int info ) {
        // The caller supplies work and iwork and computes anorm before factoring.
        sgtcon( ref norm, ref n, ref dl, ref d, ref du, ref du2, 
            ref ipiv, ref anorm, ref rcond, ref work, ref iwork, ref info );
      }


      public static void nmath_pttrf( ref int n, ref float d, ref float e, ref Int32 info ) {
        // Positive definite tridiagonal factorization in place.
        spttrf( ref n, ref d, ref e, ref info );
      }

      public static void nmath_pttrs( ref int n, ref int nrhs, ref float d, ref float e,
          ref float b, ref Int32 ldb, ref Int32 info ) {
        // The float overload has no uplo, unlike the complex overloads.
        spttrs( ref n, ref nrhs, ref d, ref e, ref b, ref ldb, ref info );
      }

      public static void nmath_ptcon( ref Int32 n, ref float d, ref float e,
           ref float anorm, ref float rcond, ref float work, ref Int32 info ) {
        // The caller supplies work of n floats.
        sptcon( ref n, ref d, ref e, ref anorm, ref rcond, ref work, ref info );
      }

      public static void nmath_pptrf( ref sbyte uplo, ref int n, 
          ref float ap, ref Int32 info ) {
        // Packed Cholesky in place in ap.
        spptrf( ref uplo, ref n, ref ap, ref info );
      }

      public static void nmath_pptrs( ref sbyte uplo, ref int n, ref int nrhs,
          ref float ap, ref float b, ref Int32 ldb, ref Int32 info ) {
        // Solves with the packed Cholesky factor.
        spptrs( ref uplo, ref n, ref nrhs, ref ap, ref b, ref ldb, ref info );
      }

      public static void nmath_ppcon( ref sbyte uplo, ref Int32 n, 
          ref float ap, ref float anorm, ref float rcond, ref float work,
          ref Int32 iwork, ref Int32 info ) {
        // The caller supplies both work arrays.
        sppcon( ref uplo, ref n, ref ap, ref anorm, ref rcond, ref work, 
            ref iwork, ref info );
      }

      public static void nmath_sptrf( ref sbyte uplo, ref int n, ref float ap,
          ref int ipiv, ref Int32 info ) {
        // Packed symmetric indefinite factorization. ipiv feeds nmath_sptrs, nmath_spcon and
        // nmath_sptri.
        ssptrf( ref uplo, ref n, ref ap, ref ipiv, ref info );
      }

      public static void nmath_sptrs( ref sbyte uplo, ref int n, ref int nrhs,
          ref float ap, ref int ipiv, ref float b, ref Int32 ldb, ref Int32 info ) {
        // Solves with the nmath_sptrf factors.
        ssptrs( ref uplo, ref n, ref nrhs, ref ap, ref ipiv, ref b, ref ldb, ref info );
      }

      public static void nmath_pptri( ref sbyte uplo, ref int n, 
          ref float ap, ref int info ) {
        // Replaces the Cholesky factor with the inverse.
        spptri( ref uplo, ref n, ref ap, ref info );
      }

      public static void nmath_spcon( ref sbyte uplo, ref int n, ref float ap,
          ref int ipiv, ref float anorm, ref float rcond, ref float work, 
          ref int iwork, ref int info ) {
        // Condition estimate from the nmath_sptrf output.
        sspcon( ref uplo, ref n, ref ap, ref ipiv, ref anorm, ref rcond, ref work, 
                ref iwork, ref info );
      }

      public static void nmath_sptri( ref sbyte uplo, ref int n, ref float ap,
          ref int ipiv, ref float work, ref int info ) {
        // Replaces the nmath_sptrf factors with the inverse.
        ssptri( ref uplo, ref n, ref ap, ref ipiv, ref work, ref info );
      }



      public static void nmath_gbtrf(
          ref int m, ref int n, ref int kl, ref int ku, ref float ab, 
          ref int ldab, ref int ipiv, ref int info ) {
        // Band LU in place. ab must include the kl fill-in rows.
        sgbtrf( ref m, ref n, ref kl, ref ku, ref ab, ref ldab, ref ipiv, ref info );
      }

      public static void nmath_gbtrs(
          ref sbyte trans, ref int n, ref int kl, ref int ku, ref int nrhs,
          ref float ab, ref int ldab, ref int ipiv, ref float b, ref int ldb, 
          ref int info ) {
        // Band solve with the nmath_gbtrf output.
        sgbtrs( ref trans, ref n, ref kl, ref ku, ref nrhs, ref ab, ref ldab, 
                ref ipiv, ref b, ref ldb, ref info );
      }

      public static void nmath_gbcon( 
          ref sbyte norm, ref int n, ref int kl, ref int ku, ref float ab,
          ref int ldab, ref int ipiv, ref float anorm, ref float rcond, 
          ref float work, ref int iwork, ref int info ) {
        // Band condition estimate, with caller-supplied work and iwork.
        sgbcon( ref norm, ref n, ref kl, ref ku, ref ab, ref ldab, ref ipiv, ref anorm, 
                ref rcond, ref work, ref iwork, ref info );
      }

      public static void nmath_pbtrf( ref sbyte uplo, ref int n, ref int kd, 
          ref float ab, ref int ldab, ref int info ) {
        // Band Cholesky in place.
        spbtrf( ref uplo, ref n, ref kd, ref ab, ref ldab, ref info );
      }

      public static void nmath_pbtrs( ref sbyte uplo, ref int n, ref int kd, ref int nrhs,
          ref float ab, ref int ldab, ref float b, ref int ldb, ref int info ) {
        // Band Cholesky solve.
        spbtrs( ref uplo, ref n, ref kd, ref nrhs, ref ab, ref ldab, ref b, ref ldb, ref info );
      }

      public static void nmath_pocon( ref sbyte uplo, ref int n, ref float a,
          ref int lda, ref float anorm, ref float rcond, ref float work, 
          ref int iwork, ref int info ) {
        // Condition estimate from a full-storage Cholesky factor.
        spocon( ref uplo, ref n, ref a, ref lda, ref anorm, ref rcond, ref work, 
                ref iwork, ref info );
      }


      public static void nmath_trmv(
          ref sbyte uplo, ref sbyte transa, ref sbyte diag, ref int n, ref float a, 
          ref int lda, ref float b, ref int incx ) {
        // The vector argument here is named b but plays the role of x: it is read and then
        // overwritten by the product.
        strmv( ref uplo, ref transa, ref diag, ref n, ref a, ref lda, ref b, ref incx );
      }

      public static void nmath_geqrf(
          ref int m, ref int n, ref float a, ref int lda, ref float tau, 
          ref float work, ref int lwork, ref int info ) {
        // A caller can pass lwork = -1 here to get the optimal length back in work[0] while a
        // stays untouched.
        sgeqrf( ref m, ref n, ref a, ref lda, ref tau, ref work, ref lwork, ref info );
      }

      public static void nmath_geqp3(
          ref int m, ref int n, ref float a, ref int lda, ref int jpvt,
          ref float tau, ref float work, ref int lwork, ref int info ) {
        // jpvt is read on entry and written on exit.
        sgeqp3( ref m, ref n, ref a, ref lda, ref jpvt, ref tau, ref work, ref lwork, ref info );
      }

      public static void nmath_ormqr(
          ref sbyte side, ref sbyte trans, ref int m, ref int n, ref int k, 
          ref float a, ref int lda, ref float tau, ref float c, 
          ref int ldc, ref float work, ref int lwork, ref int info ) {
        // Applies Q from nmath_geqrf to c, with the caller sizing work.
        sormqr( ref side, ref trans, ref m, ref n, ref k, ref a, ref lda, 
                ref tau, ref c, ref ldc, ref work, ref lwork, ref info );
      }

      public static void nmath_orgqr(
          ref int m, ref int n, ref int k, ref float a, ref int lda, 
          ref float tau, ref float work, ref int lwork, ref int info ) {
        // Overwrites a with Q.
        sorgqr( ref m, ref n, ref k, ref a, ref lda, ref tau, ref work, ref lwork, ref info );
      }

      public static void nmath_gesdd(
          ref sbyte jobz, ref int m, ref int n, ref float a, ref int lda, 
          ref float s, ref float u, ref int ldu, ref float vt, ref int ldvt, 
          ref float work, ref int lwork, ref int iwork, ref int info ) {
        // The caller supplies work and iwork.
        sgesdd( ref jobz, ref m, ref n, ref a, ref lda, ref s, ref u, ref ldu,
                ref vt, ref ldvt, ref work, ref lwork, ref iwork, ref info );
      }

      public static void nmath_gesvd(
          ref sbyte jobu, ref sbyte jobvt, ref int m, ref int n, ref float a, ref int lda, 
          ref float s, ref float u, ref int ldu, ref float vt, ref int ldvt, 
          ref float work, ref int lwork, ref int info ) {
        // The caller supplies work.
        sgesvd( ref jobu, ref jobvt, ref m, ref n, ref a, ref lda, ref s,
                ref u, ref ldu, ref vt, ref ldvt, ref work, ref lwork, ref info );
      }


      public static void nmath_tptrs( ref sbyte uplo, ref sbyte trans, ref sbyte diag, 
          ref int n, ref int nrhs, ref float ap, ref float b,
          ref int ldb, ref int info ) {
        // Packed triangular solve. b is overwritten.
        stptrs( ref uplo, ref trans, ref diag, ref n, ref nrhs, ref ap, ref b, ref ldb, ref info );
      }

      public static void nmath_tpcon( ref sbyte norm, ref sbyte uplo, ref sbyte diag, ref int n, 
          ref float ap, ref float rcond, ref float work, ref int iwork, ref int info ) {
        // Packed triangular condition estimate.
        stpcon( ref norm, ref uplo, ref diag, ref n, ref ap, ref rcond, ref work, ref iwork, ref info );
      }

      public static void nmath_tptri( ref sbyte uplo, ref sbyte diag, ref int n, ref float ap, ref int info ) {
        // Packed triangular inverse in place.
        stptri( ref uplo, ref diag, ref n, ref ap, ref info );
      }

      public static void nmath_trcon(
          ref sbyte norm, ref sbyte uplo, ref sbyte diag, ref int n, ref float a, ref int lda, 
          ref float rcond, ref float work, ref int iwork, ref int info ) {
        // Full-storage triangular condition estimate.
        strcon( ref norm, ref uplo, ref diag, ref n, ref a, ref lda, ref rcond, ref work, 
                ref iwork, ref info );
      }




      public static void nmath_pbcon(
          ref sbyte uplo, ref int n, ref int kd, ref float ab, ref int ldab, ref float anorm, 
          ref float rcond, ref float work, ref int iwork, ref int info ) {
        // Band positive definite condition estimate.
        spbcon( ref uplo, ref n, ref kd, ref ab, ref ldab, ref anorm, ref rcond, 
                ref work, ref iwork, ref info );
      }



      /// @name Double Precision interfaces
      // @{

      public static void nmath_tpmv( ref sbyte uplo, ref sbyte trans, ref sbyte diag,
          ref int n, ref double a, ref double x, ref int incx ) {
        // Double packed triangular product, in place in x.
        dtpmv( ref uplo, ref trans, ref diag, ref n, ref a, ref x, ref incx );
      }

      public static void nmath_axpy( ref int n, ref double alpha, ref double x, 
          ref int incx, ref double y, ref int incy ) {
        // A negative increment makes the native routine walk the vector from its far end, so incx
        // = -1 with n = 3 reads the elements in reverse.
        daxpy( ref n, ref alpha, ref x, ref incx, ref y, ref incy );
      }

      public static void nmath_spmv( ref sbyte uplo, ref int n, ref double alpha,
          ref double ap, ref double x, ref int incx, ref double beta,
          ref double y, ref int incy ) {
        // Double symmetric packed product.
        dspmv( ref uplo, ref n, ref alpha, ref ap, ref x, ref incx, ref beta, 
               ref y, ref incy );
      }

      public static void nmath_gbmv( ref sbyte trans, ref Int32 m, ref Int32 n, ref Int32 kl,
          ref Int32 ku, ref double alpha, ref double a, ref Int32 lda, 
          ref double x, ref Int32 incx, ref double beta, ref double y, 
          ref Int32 incy ) {
        // Double band product.
        dgbmv( ref trans, ref m, ref n, ref kl, ref ku, ref alpha, ref a, ref lda, 
               ref x, ref incx, ref beta, ref y, ref incy );
      }

      public static double nmath_dot( ref int n, ref double x, ref int incx,
          ref double y,  ref int incy ) {
        // The result is returned with no narrowing. For x = (1, 2, 3), y = (4, 5, 6), n = 3 and
        // unit increments it is 4 + 10 + 18 = 32.
        return ddot( ref n, ref x, ref incx, ref y, ref incy );
      }
      

      public static void nmath_sbmv( ref sbyte uplo, ref Int32 n, ref Int32 k,
          ref double alpha, ref double a, ref Int32 lda, ref double x, 
          ref Int32 incx, ref double beta, ref double y, ref Int32 incy ) {
        // Double symmetric band product.
        dsbmv( ref uplo, ref n, ref k, ref alpha, ref a, ref lda, ref x, ref incx, 
               ref beta, ref y, ref incy );
      }



      public static void nmath_gttrf( ref Int32 n, ref double dl, ref double d, ref double du,
          ref double du2, ref Int32 ipiv, ref Int32 info ) {
        // Double tridiagonal LU.
        dgttrf( ref n, ref dl, ref d, ref du, ref du2, ref ipiv, ref info );
      }

      public static void nmath_gttrs( ref sbyte trans, ref Int32 n, ref Int32 nrhs,
          ref double dl, ref double d, ref double du, ref double du2,
          ref Int32 ipiv, ref double b, ref Int32 ldb, ref Int32 info ) {
        // Double tridiagonal solve.
        dgttrs( ref trans, ref n, ref nrhs, ref dl, ref d, ref du, ref du2, ref ipiv, 
                ref b, ref ldb, ref info );
      }

      public static void nmath_gtcon( ref sbyte norm, ref Int32 n, 
          ref double dl, ref double d, ref double du, ref double du2, 
          ref Int32 ipiv, ref double anorm, ref double rcond, 
          ref double work, ref Int32 iwork, ref Int32 info ) {
        // Double tridiagonal condition estimate, with caller workspaces.
        dgtcon( ref norm, ref n, ref dl, ref d, ref du, ref du2, 
            ref ipiv, ref anorm, ref rcond, ref work, ref iwork, ref info );
      }


      public static void nmath_pttrf( ref Int32 n, ref double d, ref double e, ref Int32 info ) {
        // Double positive definite tridiagonal factorization.
        dpttrf( ref n, ref d, ref e, ref info );
      }

      public static void nmath_pttrs( ref Int32 n, ref Int32 nrhs, ref double d, ref double e,
          ref double b, ref Int32 ldb, ref Int32 info ) {
        // Double positive definite tridiagonal solve, with no uplo.
        dpttrs( ref n, ref nrhs, ref d, ref e, ref b, ref ldb, ref info );
      }

      public static void nmath_ptcon( ref Int32 n, ref double d, ref double e,
           ref double anorm, ref double rcond, ref double work, ref Int32 info ) {
        // The caller supplies work of n doubles.
        dptcon( ref n, ref d, ref e, ref anorm, ref rcond, ref work, ref info );
      }



      public static void nmath_pptrf( ref sbyte uplo, ref int n, 
          ref double ap, ref Int32 info ) {
        // Double packed Cholesky.
        dpptrf( ref uplo, ref n, ref ap, ref info );
      }

      public static void nmath_pptrs( ref sbyte uplo, ref int n, ref int nrhs,
          ref double ap, ref double b, ref Int32 ldb, ref Int32 info ) {
        // Double packed Cholesky solve.
        dpptrs( ref uplo, ref n, ref nrhs, ref ap, ref b, ref ldb, ref info );
      }

      public static void nmath_ppcon( ref sbyte uplo, ref Int32 n, 
          ref double ap, ref double anorm, ref double rcond, ref double work,
          ref Int32 iwork, ref Int32 info ) {
        // Double packed positive definite condition estimate.
        dppcon( ref uplo, ref n, ref ap, ref anorm, ref rcond, ref work, 
            ref iwork, ref info );
      }

      public static void nmath_sptrf( ref sbyte uplo, ref int n, ref double ap,
          ref int ipiv, ref Int32 info ) {
        // Double packed symmetric indefinite factorization.
        dsptrf( ref uplo, ref n, ref ap, ref ipiv, ref info );
      }

      public static void nmath_sptrs( ref sbyte uplo, ref int n, ref int nrhs,
          ref double ap, ref int ipiv, ref double b, ref Int32 ldb, ref Int32 info ) {
        // Solves with the nmath_sptrf factors.
        dsptrs( ref uplo, ref n, ref nrhs, ref ap, ref ipiv, ref b, ref ldb, ref info );
      }

      public static void nmath_pptri( ref sbyte uplo, ref int n, 
          ref double ap, ref int info ) {
        // Double packed inverse from the Cholesky factor.
        dpptri( ref uplo, ref n, ref ap, ref info );
      }

      public static void nmath_spcon( ref sbyte uplo, ref int n, ref double ap,
          ref int ipiv, ref double anorm, ref double rcond, ref double work, 
          ref int iwork, ref int info ) {
        // Double packed symmetric indefinite condition estimate.
        dspcon( ref uplo, ref n, ref ap, ref ipiv, ref anorm, ref rcond, ref work, 
                ref iwork, ref info );
      }

      public static void nmath_sptri( ref sbyte uplo, ref int n, ref double ap,
          ref int ipiv, ref double work, ref int info ) {
        // Double packed symmetric inverse. The caller supplies n doubles of work.
        dsptri( ref uplo, ref n, ref ap, ref ipiv, ref work, ref info );
      }



      public static void nmath_gbtrf(
          ref int m, ref int n, ref int kl, ref int ku, ref double ab, 
          ref int ldab, ref int ipiv, ref int info ) {
        // Double band LU.
        dgbtrf( ref m, ref n, ref kl, ref ku, ref ab, ref ldab, ref ipiv, ref info );
      }

      public static void nmath_gbtrs(
          ref sbyte trans, ref int n, ref int kl, ref int ku, ref int nrhs,
          ref double ab, ref int ldab, ref int ipiv, ref double b, ref int ldb, 
          ref int info ) {
        // Double band solve.
        dgbtrs( ref trans, ref n, ref kl, ref ku, ref nrhs, ref ab, ref ldab, 
                ref ipiv, ref b, ref ldb, ref info );
      }

      public static void nmath_gbcon( 
          ref sbyte norm, ref int n, ref int kl, ref int ku, ref double ab,
          ref int ldab, ref int ipiv, ref double anorm, ref double rcond, 
          ref double work, ref int iwork, ref int info ) {
        // Double band condition estimate.
        dgbcon( ref norm, ref n, ref kl, ref ku, ref ab, ref ldab, ref ipiv, ref anorm, 
                ref rcond, ref work, ref iwork, ref info );
      }

      public static void nmath_pbtrf( ref sbyte uplo, ref int n, ref int kd, 
          ref double ab, ref int ldab, ref int info ) {
        // Double band Cholesky.
        dpbtrf( ref uplo, ref n, ref kd, ref ab, ref ldab, ref info );
      }

      public static void nmath_pbtrs( ref sbyte uplo, ref int n, ref int kd, ref int nrhs,
          ref double ab, ref int ldab, ref double b, ref int ldb, ref int info ) {
        // Double band Cholesky solve.
        dpbtrs( ref uplo, ref n, ref kd, ref nrhs, ref ab, ref ldab, ref b, ref ldb, ref info );
      }

      public static void nmath_pocon( ref sbyte uplo, ref int n, ref double a,
          ref int lda, ref double anorm, ref double rcond, ref double work, 
          ref int iwork, ref int info ) {
        // Double condition estimate from a full-storage Cholesky factor.
        dpocon( ref uplo, ref n, ref a, ref lda, ref anorm, ref rcond, ref work, 
                ref iwork, ref info );
      }


      public static void nmath_trmv(
          ref sbyte uplo, ref sbyte transa, ref sbyte diag, ref int n, ref double a, 
          ref int lda, ref double b, ref int incx ) {
        // As in the float overload, b is the vector that is overwritten by the product.
        dtrmv( ref uplo, ref transa, ref diag, ref n, ref a, ref lda, ref b, ref incx );
      }

      public static void nmath_geqrf(
          ref int m, ref int n, ref double a, ref int lda, ref double tau, 
          ref double work, ref int lwork, ref int info ) {
        // Double QR. The lwork = -1 query is available to the caller.
        dgeqrf( ref m, ref n, ref a, ref lda, ref tau, ref work, ref lwork, ref info );
      }

      public static void nmath_geqp3(
          ref int m, ref int n, ref double a, ref int lda, ref int jpvt,
          ref double tau, ref double work, ref int lwork, ref int info ) {
        // Double pivoted QR.
        dgeqp3( ref m, ref n, ref a, ref lda, ref jpvt, ref tau, ref work, ref lwork, ref info );
      }

      public static void nmath_ormqr(
          ref sbyte side, ref sbyte trans, ref int m, ref int n, ref int k, 
          ref double a, ref int lda, ref double tau, ref double c, 
          ref int ldc, ref double work, ref int lwork, ref int info ) {
        // Double application of Q, with trans 'T' for Q^T.
        dormqr( ref side, ref trans, ref m, ref n, ref k, ref a, ref lda, 
                ref tau, ref c, ref ldc, ref work, ref lwork, ref info );
      }

      public static void nmath_orgqr(
          ref int m, ref int n, ref int k, ref double a, ref int lda, 
          ref double tau, ref double work, ref int lwork, ref int info ) {
        // Double explicit Q, overwriting a.
        dorgqr( ref m, ref n, ref k, ref a, ref lda, ref tau, ref work, ref lwork, ref info );
      }

      public static void nmath_gesdd(
          ref sbyte jobz, ref int m, ref int n, ref double a, ref int lda, 
          ref double s, ref double u, ref int ldu, ref double vt, ref int ldvt, 
          ref double work, ref int lwork, ref int iwork, ref int info ) {
        // Double divide-and-conquer SVD.
        dgesdd( ref jobz, ref m, ref n, ref a, ref lda, ref s, ref u, ref ldu,
                ref vt, ref ldvt, ref work, ref lwork, ref iwork, ref info );
      }

      public static void nmath_gesvd(
          ref sbyte jobu, ref sbyte jobvt, ref int m, ref int n, ref double a, ref int lda, 
          ref double s, ref double u, ref int ldu, ref double vt, ref int ldvt, 
          ref double work, ref int lwork, ref int info ) {
        // Double SVD.
        dgesvd( ref jobu, ref jobvt, ref m, ref n, ref a, ref lda, ref s,
                ref u, ref ldu, ref vt, ref ldvt, ref work, ref lwork, ref info );
      }


      public static void nmath_tptrs( ref sbyte uplo, ref sbyte trans, ref sbyte diag, 
          ref int n, ref int nrhs, ref double ap, ref double b,
          ref int ldb, ref int info ) {
        // Double packed triangular solve.
        dtptrs( ref uplo, ref trans, ref diag, ref n, ref nrhs, ref ap, ref b, ref ldb, ref info );
      }

      public static void nmath_tpcon( ref sbyte norm, ref sbyte uplo, ref sbyte diag, ref int n, 
          ref double ap, ref double rcond, ref double work, ref int iwork, ref int info ) {
        // Double packed triangular condition estimate.
        dtpcon( ref norm, ref uplo, ref diag, ref n, ref ap, ref rcond, ref work, ref iwork, ref info );
      }

      public static void nmath_tptri( ref sbyte uplo, ref sbyte diag, ref int n, ref double ap, ref int info ) {
        // Double packed triangular inverse.
        dtptri( ref uplo, ref diag, ref n, ref ap, ref info );
      }

      public static void nmath_trcon(
          ref sbyte norm, ref sbyte uplo, ref sbyte diag, ref int n, ref double a, ref int lda, 
          ref double rcond, ref double work, ref int iwork, ref int info ) {
        // Double full-storage triangular condition estimate.
        dtrcon( ref norm, ref uplo, ref diag, ref n, ref a, ref lda, ref rcond, ref work, 
                ref iwork, ref info );
      }




      public static void nmath_pbcon(
          ref sbyte uplo, ref int n, ref int kd, ref double ab, ref int ldab, ref double anorm, 
          ref double rcond, ref double work, ref int iwork, ref int info ) {
        // Double band positive definite condition estimate.
        dpbcon( ref uplo, ref n, ref kd, ref ab, ref ldab, ref anorm, ref rcond, 
                ref work, ref iwork, ref info );
      }


      public static void nmath_gels( ref sbyte trans, ref int m, ref int n, ref int nrhs,
          ref double a, ref int lda, ref double b, ref int ldb, 
          ref double work, ref int lwork, ref int info ) {
        // a is overwritten by its factors, and b must have max(m, n) rows, of which the solution
        // fills the leading ones. lwork = -1 queries the size.
        dgels( ref trans, ref m, ref n, ref nrhs, ref a, ref lda, ref b, ref ldb, 
               ref work, ref lwork, ref info );
      }
       

      public static void nmath_geevx( ref sbyte balanc, ref sbyte jobvl, ref sbyte jobvr,
          ref sbyte sense, ref int n, ref double a, ref int lda, ref double wr, 
          ref double wi, ref double vl, ref int ldvl, ref double vr, ref int ldvr, 
          ref int ilo, ref int ihi, ref double scale, ref double abnrm, 
          ref double rconde, ref double rcondv, ref double work, ref int lwork, 
          ref int iwork, ref int info ) {

        // The caller supplies work, lwork and iwork. The eigenvalues come back split into wr and
        // wi.
        dgeevx( ref balanc, ref jobvl, ref jobvr, ref sense, ref n, ref a, ref lda, 
                ref wr, ref wi, ref vl, ref ldvl, ref vr, ref ldvr, ref ilo, ref ihi, 
                ref scale, ref abnrm, ref rconde, ref rcondv, ref work, ref lwork, 
                ref iwork, ref info );
      }


      public static void nmath_gebak(
          ref sbyte job, ref sbyte side, ref int n, ref int ilo, ref int ihi, ref double scale, 
          ref int m, ref double v, ref int ldv, ref int info ) {
        // Double back-transformation of m eigenvectors.
        dgebak( ref job, ref side, ref n, ref ilo, ref ihi, ref scale, ref m, ref v, ref ldv, ref info );
      }


      public static void nmath_spevx( ref sbyte jobz, ref sbyte range, ref sbyte uplo,
          ref int n, ref double ap, ref double vl, ref double vu, ref int il,
          ref int iu, ref double abstol, ref int m, ref double w, ref double z,
          ref int ldz, ref double work, ref int iwork, ref int ifail,
          ref int info ) {

        // The caller supplies work of 8*n doubles and iwork of 5*n integers.
        dspevx( ref jobz, ref range, ref uplo, ref n, ref ap, ref vl, ref vu, ref il,
            ref iu, ref abstol, ref m, ref w, ref z, ref ldz, ref work, ref iwork, 
            ref ifail, ref info );
      }
     
      // @} Double Precision interfaces

      /// @name FloatComplex Precision interfaces
      // @{

      public static void nmath_geevx( ref sbyte balanc, ref sbyte jobvl, ref sbyte jobvr,
          ref sbyte sense, ref int n, ref FloatComplex a, ref int lda, 
          ref FloatComplex w, ref FloatComplex vl, ref int ldvl, 
          ref FloatComplex vr, ref int ldvr, ref int ilo, ref int ihi, 
          ref float scale, ref float abnrm, ref float rconde, ref float rcondv, 
          ref float rwork, ref int info ) {

        // The work length is computed here, not queried. For n = 3 it is 3*(3+4) = 21 elements.
        int lwork = n*(n+4);
        // The buffer is a new local array on each call. With n = 0 the length is 0, and work[0]
        // below throws IndexOutOfRangeException before the native routine runs.
        FloatComplex [] work = new FloatComplex [lwork];

        // The caller still supplies rwork, which the native routine uses as real workspace.
        cgeevx( ref balanc, ref jobvl, ref jobvr, ref sense, ref n, ref a, ref lda, 
                ref w, ref vl, ref ldvl, ref vr, ref ldvr, ref ilo, ref ihi, 
                ref scale, ref abnrm, ref rconde, ref rcondv, ref work[0], ref lwork, 
                ref rwork, ref info );
      }

      public static void nmath_gebak(
          ref sbyte job, ref sbyte side, ref int n, ref int ilo, ref int ihi, ref float scale, 
          ref int m, ref FloatComplex v, ref int ldv, ref int info ) {
        // FloatComplex back-transformation. scale is the real array from balancing.
        cgebak( ref job, ref side, ref n, ref ilo, ref ihi, ref scale, ref m, 
                ref v, ref ldv, ref info );
      }

      public static void nmath_hpevx( ref sbyte jobz, ref sbyte range, ref sbyte uplo,
          ref int n, ref FloatComplex ap, ref float vl, ref float vu, ref int il,
          ref int iu, ref float abstol, ref int m, ref float w, ref FloatComplex z,
          ref int ldz, ref float rwork, ref int iwork, ref int ifail,
          ref int info ) {
        // Fixed work length of 2*n. For n = 5 that is 10 elements.
        int lwork = 2*n;
        // Only the complex work is created here. rwork and iwork stay with the caller, who sizes
        // them for n.
        FloatComplex [] work = new FloatComplex [lwork];

        // The buffer is handed over by its first element, so the native routine sees all 2*n
        // entries.
        chpevx( ref jobz, ref range, ref uplo, ref n, ref ap, ref vl, ref vu, ref il,
            ref iu, ref abstol, ref m, ref w, ref z, ref ldz, ref work[0], ref rwork, 
            ref iwork, ref ifail, ref info );
      }

      public static void nmath_tpmv( ref sbyte uplo, ref sbyte trans, ref sbyte diag,
          ref int n, ref FloatComplex a, ref FloatComplex x, ref int incx ) {
        // FloatComplex packed triangular product in place.
        ctpmv( ref uplo, ref trans, ref diag, ref n, ref a, ref x, ref incx );
      }

      public static void nmath_axpy( ref int n, ref FloatComplex alpha, ref FloatComplex x, 
          ref int incx, ref FloatComplex y, ref int incy ) {
        // FloatComplex y := alpha*x + y.
        caxpy( ref n, ref alpha, ref x, ref incx, ref y, ref incy );
      }

      public static void nmath_spmv( ref sbyte uplo, ref int n, ref FloatComplex alpha,
          ref FloatComplex ap, ref FloatComplex x, ref int incx, ref FloatComplex beta,
          ref FloatComplex y, ref int incy ) {
        // Complex symmetric packed product, with no conjugation.
        cspmv( ref uplo, ref n, ref alpha, ref ap, ref x, ref incx, ref beta, 
               ref y, ref incy );
      }

      public static void nmath_gbmv( ref sbyte trans, ref Int32 m, ref Int32 n, ref Int32 kl,
          ref Int32 ku, ref FloatComplex alpha, ref FloatComplex a, ref Int32 lda, 
          ref FloatComplex x, ref Int32 incx, ref FloatComplex beta, 
          ref FloatComplex y, ref Int32 incy ) {
        // FloatComplex band product.
        cgbmv( ref trans, ref m, ref n, ref kl, ref ku, ref alpha, ref a, ref lda, 
               ref x, ref incx, ref beta, ref y, ref incy );
      }

      public static void nmath_dotu( ref FloatComplex pres, ref int n, ref FloatComplex x,
          ref int incx, ref FloatComplex y, ref int incy ) { 
        // There is no conjugation, so x = (i) and y = (i) with n = 1 give i*i = -1 in pres.
        cdotu( ref pres, ref n, ref x, ref incx, ref y, ref incy );
      }


      public static void nmath_gttrf( ref Int32 n, ref FloatComplex dl, ref FloatComplex d, 
          ref FloatComplex du, ref FloatComplex du2, ref Int32 ipiv, ref Int32 info ) {
        // FloatComplex tridiagonal LU.
        cgttrf( ref n, ref dl, ref d, ref du, ref du2, ref ipiv, ref info );
      }

      public static void nmath_gttrs( ref sbyte trans, ref Int32 n, ref Int32 nrhs,
          ref FloatComplex dl, ref FloatComplex d, ref FloatComplex du, ref FloatComplex du2,
          ref Int32 ipiv, ref FloatComplex b, ref Int32 ldb, ref Int32 info ) {
        // FloatComplex tridiagonal solve.
        cgttrs( ref trans, ref n, ref nrhs, ref dl, ref d, ref du, ref du2, ref ipiv, 
                ref b, ref ldb, ref info );
      }


      public static void nmath_gtcon( ref sbyte norm, ref Int32 n, 
          ref FloatComplex dl, ref FloatComplex d, ref FloatComplex du, ref FloatComplex du2, 
          ref Int32 ipiv, ref Single anorm, ref Single rcond, ref Int32 info ) {

        // Work is sized at 2*n. For n = 4 that is 8 complex elements. The same 2*n size is used by
        // the other condition-estimate wrappers below.
        FloatComplex [] work = new FloatComplex [n*2];
        // With n = 0 the buffer is empty and work[0] throws IndexOutOfRangeException. The
        // condition estimate runs only for n of at least 1.
        cgtcon( ref norm, ref n, ref dl, ref d, ref du, ref du2, 
            ref ipiv, ref anorm, ref rcond, ref work[0], ref info );
      }


      public static void nmath_pttrf( ref Int32 n, ref Single d, ref FloatComplex e, ref Int32 info ) {
        // d is real and e is complex, matching the positive definite tridiagonal layout.
        cpttrf( ref n, ref d, ref e, ref info );
      }

      public static void nmath_pttrs( ref sbyte uplo, ref Int32 n, ref Int32 nrhs, 
          ref Single d, ref FloatComplex e, ref FloatComplex b, ref Int32 ldb, 
          ref Int32 info ) {
        // uplo is forwarded and chooses how e is read.
        cpttrs( ref uplo, ref n, ref nrhs, ref d, ref e, ref b, ref ldb, ref info );
      }


      public static void nmath_ptcon( ref Int32 n, ref Single d, ref FloatComplex e,
           ref Single anorm, ref Single rcond, ref Single rwork, ref Int32 info ) {
        // The caller supplies rwork of n floats.
        cptcon( ref n, ref d, ref e, ref anorm, ref rcond, ref rwork, ref info );
      }



      public static void nmath_pptrf( ref sbyte uplo, ref int n, 
          ref FloatComplex ap, ref Int32 info ) {
        // FloatComplex packed Cholesky.
        cpptrf( ref uplo, ref n, ref ap, ref info );
      }

      public static void nmath_pptrs( ref sbyte uplo, ref int n, ref int nrhs,
          ref FloatComplex ap, ref FloatComplex b, ref Int32 ldb, ref Int32 info ) {
        // FloatComplex packed Cholesky solve.
        cpptrs( ref uplo, ref n, ref nrhs, ref ap, ref b, ref ldb, ref info );
      }

      public static void nmath_ppcon( ref sbyte uplo, ref Int32 n, 
          ref FloatComplex ap, ref float anorm, ref float rcond, ref float rwork,
          ref Int32 info ) {
        FloatComplex[] work = new FloatComplex [n*2];
        // For n = 3, the local work has 6 elements and rwork comes from the caller.
        cppcon( ref uplo, ref n, ref ap, ref anorm, ref rcond, ref work[0], ref rwork, ref info );
      }

      public static void nmath_hpcon( ref sbyte uplo, ref Int32 n, ref FloatComplex ap,
          ref Int32 ipiv, ref float anorm, ref float rcond, ref Int32 info ) {

        FloatComplex[] work = new FloatComplex [n*2];
        // ipiv must be the pivots from nmath_hptrf on the same ap.
        chpcon( ref uplo, ref n, ref ap, ref ipiv, ref anorm, ref rcond, ref work[0], ref info );
      }

      public static void nmath_hptri( ref sbyte uplo, ref Int32 n, ref FloatComplex ap,
          ref int ipiv, ref int info ) {
        // Work length is n, one complex element per row.
        FloatComplex[] work = new FloatComplex[n];
        // ap is replaced by the inverse. For n = 4 the work has 4 elements.
        chptri( ref uplo, ref n, ref ap, ref ipiv, ref work[0], ref info );
      }

      public static void nmath_sptrf( ref sbyte uplo, ref int n, ref FloatComplex ap,
          ref int ipiv, ref int info ) {
        // Complex symmetric packed factorization.
        csptrf( ref uplo, ref n, ref ap, ref ipiv, ref info );
      }

      public static void nmath_sptrs( ref sbyte uplo, ref int n, ref int nrhs,
          ref FloatComplex ap, ref int ipiv, ref FloatComplex b, ref Int32 ldb, ref Int32 info ) {
        // Complex symmetric packed solve.
        csptrs( ref uplo, ref n, ref nrhs, ref ap, ref ipiv, ref b, ref ldb, ref info );
      }

      public static void nmath_pptri( ref sbyte uplo, ref int n, 
          ref FloatComplex ap, ref int info ) {
        // FloatComplex packed inverse from the Cholesky factor.
        cpptri( ref uplo, ref n, ref ap, ref info );
      }


      public static void nmath_hbmv( ref sbyte uplo, ref Int32 n, ref Int32 k,
          ref FloatComplex alpha, ref FloatComplex a, ref Int32 lda, ref FloatComplex x, 
          ref Int32 incx, ref FloatComplex beta, ref FloatComplex y, ref Int32 incy ) {
        // FloatComplex Hermitian band product.
        chbmv( ref uplo, ref n, ref k, ref alpha, ref a, ref lda, ref x, ref incx, 
               ref beta, ref y, ref incy );
      }


      public static void nmath_hptrf( ref sbyte uplo, ref int n, ref FloatComplex ap,
          ref int ipiv, ref int info ) {
        // FloatComplex Hermitian packed factorization. Its ipiv feeds nmath_hptrs, nmath_hptri and
        // nmath_hpcon.
        chptrf( ref uplo, ref n, ref ap, ref ipiv, ref info );
      }

      public static void nmath_hpmv( ref sbyte uplo, ref int n,
          ref FloatComplex alpha, ref FloatComplex ap, ref FloatComplex x,
          ref int incx, ref FloatComplex beta, ref FloatComplex y, ref int incy ) {
        // FloatComplex Hermitian packed product.
        chpmv( ref uplo, ref n, ref alpha, ref ap, ref x, ref incx, ref beta, 
               ref y, ref incy );
      }

      public static void nmath_hptrs( ref sbyte uplo, ref int n, ref int nrhs,
          ref FloatComplex ap, ref int ipiv, ref FloatComplex b, ref Int32 ldb, ref Int32 info ) {
        // Solves with the nmath_hptrf factors.
        chptrs( ref uplo, ref n, ref nrhs, ref ap, ref ipiv, ref b, ref ldb, ref info );
      }



      public static void nmath_gbtrf(
          ref int m, ref int n, ref int kl, ref int ku, ref FloatComplex ab, 
          ref int ldab, ref int ipiv, ref int info ) {
        // FloatComplex band LU.
        cgbtrf( ref m, ref n, ref kl, ref ku, ref ab, ref ldab, ref ipiv, ref info );
      }

      public static void nmath_gbtrs(
          ref sbyte trans, ref int n, ref int kl, ref int ku, ref int nrhs,
          ref FloatComplex ab, ref int ldab, ref int ipiv, ref FloatComplex b, ref int ldb, 
          ref int info ) {
        // FloatComplex band solve.
        cgbtrs( ref trans, ref n, ref kl, ref ku, ref nrhs, ref ab, ref ldab, 
                ref ipiv, ref b, ref ldb, ref info );
      }

      public static void nmath_gbcon( 
          ref sbyte norm, ref int n, ref int kl, ref int ku, ref FloatComplex ab,
          ref int ldab, ref int ipiv, ref float anorm, ref float rcond, 
          ref float rwork, ref int info ) {

        // Complex band condition estimates need 2*n complex work. For n = 5 that is 10.
        FloatComplex[] work = new FloatComplex[n*2];

        // rwork comes from the caller, and anorm must describe the unfactored matrix.
        cgbcon( ref norm, ref n, ref kl, ref ku, ref ab, ref ldab, ref ipiv, ref anorm, 
            ref rcond, ref work[0], ref rwork, ref info );
      }

      public static void nmath_pbtrf( ref sbyte uplo, ref int n, ref int kd, 
          ref FloatComplex ab, ref int ldab, ref int info ) {
        // FloatComplex band Cholesky.
        cpbtrf( ref uplo, ref n, ref kd, ref ab, ref ldab, ref info );
      }

      public static void nmath_pbtrs( ref sbyte uplo, ref int n, ref int kd, ref int nrhs,
          ref FloatComplex ab, ref int ldab, ref FloatComplex b, ref int ldb, ref int info ) {
        // FloatComplex band Cholesky solve.
        cpbtrs( ref uplo, ref n, ref kd, ref nrhs, ref ab, ref ldab, ref b, ref ldb, ref info );
      }


      public static void nmath_trmv(
          ref sbyte uplo, ref sbyte transa, ref sbyte diag, ref int n, ref FloatComplex a, 
          ref int lda, ref FloatComplex b, ref int incx ) {
        // b is the vector that is overwritten by the product.
        ctrmv( ref uplo, ref transa, ref diag, ref n, ref a, ref lda, ref b, ref incx );
      }

      public static void nmath_geqrf(
          ref int m, ref int n, ref FloatComplex a, ref int lda, ref FloatComplex tau, 
          ref int info ) {

        // This is a workspace query. Called with lwork = -1, the routine does no factorization and
        // writes the optimal work length into work[0].Real. The second call then does the real
        // work with a buffer of that size. The query and the real call must get the same m, n and
        // lda, or the size will not match.
        FloatComplex[] work = new FloatComplex [1];
        int lwork = -1;
        cgeqrf( ref m, ref n, ref a, ref lda, ref tau, ref work[0], ref lwork, ref info );

        // The length comes back as a floating-point real part, so it is truncated to int here.
        lwork = (int) work[0].Real;
        // If the query reports 0, this array is empty and work[0] below throws
        // IndexOutOfRangeException.
        work = new FloatComplex[lwork];

        // Only the info from this call reaches the caller, because it overwrites whatever the
        // query stored there.
        cgeqrf( ref m, ref n, ref a, ref lda, ref tau, ref work[0], ref lwork, ref info );
      }

      public static void nmath_geqp3(
          ref int m, ref int n, ref FloatComplex a, ref int lda, ref int jpvt,
          ref FloatComplex tau, ref float rwork, ref int info ) {

        // Two-pass sizing, the same as nmath_geqrf: a size query first, then the real call with
        // the returned length.
        FloatComplex[] work = new FloatComplex [1];
        int lwork = -1;
        // The query returns before any column is touched, so jpvt still holds the caller's input
        // when the second call reads it.
        cgeqp3( ref m, ref n, ref a, ref lda, ref jpvt, ref tau, ref work[0], ref lwork, ref rwork, ref info );

        lwork = (int) work[0].Real;
        work = new FloatComplex[lwork];
        // jpvt and tau are written by this call. rwork needs 2*n floats from the caller.
        cgeqp3( ref m, ref n, ref a, ref lda, ref jpvt, ref tau, ref work[0], ref lwork, ref rwork, ref info );
      }

      public static void nmath_unmqr(
          ref sbyte side, ref sbyte trans, ref int m, ref int n, ref int k, 
          ref FloatComplex a, ref int lda, ref FloatComplex tau, ref FloatComplex c, 
          ref int ldc, ref int info ) {

        // Two-pass sizing. If the query reports a length of 0, the fallback below sizes the buffer
        // from BLOCKSIZE instead.
        FloatComplex[] work = new FloatComplex[1];
        int lwork = -1;
        cunmqr( ref side, ref trans, ref m, ref n, ref k, ref a, ref lda, 
                ref tau, ref c, ref ldc, ref work[0], ref lwork, ref info );

        // The cast truncates: a reported 320.0 becomes 320.
        lwork = (int) work[0].Real;
        // A zero length from the query would give an empty array, and work[0] would then throw.
        // The fallback prevents that. With side 'L' the buffer has n*BLOCKSIZE elements; with any
        // other side it has m*BLOCKSIZE.
        if ( lwork == 0 ) {
          // This compares the side character with 'L'. Any value other than 'L' takes the m-based
          // size.
          if ( side == (byte) 'L' )
            lwork = n*BLOCKSIZE;
          else
            lwork = m*BLOCKSIZE;
        }

        work = new FloatComplex[lwork];

        // side, trans, m, n and k are the values used for the query, so the buffer length fits
        // this call. c is overwritten by the product.
        cunmqr( ref side, ref trans, ref m, ref n, ref k, ref a, ref lda, 
                ref tau, ref c, ref ldc, ref work[0], ref lwork, ref info );
      }

      public static void nmath_ungqr(
          ref int m, ref int n, ref int k, ref FloatComplex a, ref int lda, 
          ref FloatComplex tau, ref int info ) {

        // Two-pass sizing: a query first, then the real call with the returned length.
        FloatComplex[] work = new FloatComplex[1];
        int lwork = -1;
        cungqr( ref m, ref n, ref k, ref a, ref lda, ref tau, ref work[0], ref lwork, 
                ref info );

        lwork = (int) work[0].Real;
        work = new FloatComplex[lwork];

        // a is overwritten by the m by n matrix Q.
        cungqr( ref m, ref n, ref k, ref a, ref lda, ref tau, ref work[0], ref lwork, 
                ref info );
      }

      public static void nmath_gesdd(
          ref sbyte jobz, ref int m, ref int n, ref FloatComplex a, ref int lda, 
          ref float s, ref FloatComplex u, ref int ldu, 
          ref FloatComplex vt, ref int ldvt, ref float rwork, ref int iwork, 
          ref int info ) {
        // Two-pass sizing. The caller supplies rwork and iwork at the sizes the routine needs for
        // the chosen jobz. Only work is sized here.
        int lwork = -1;
        FloatComplex[] work = new FloatComplex[1];
        // The query uses the caller's rwork and iwork as they are, and only the length in work[0]
        // is read afterwards.
        cgesdd( ref jobz, ref m, ref n, ref a, ref lda, ref s, ref u, ref ldu,
                ref vt, ref ldvt, ref work[0], ref lwork, ref rwork, ref iwork, ref info );

        lwork = (int) work[0].Real;
        work = new FloatComplex[lwork];
        // s, u and vt are written by this second call, and a is overwritten.
        cgesdd( ref jobz, ref m, ref n, ref a, ref lda, ref s, ref u, ref ldu,
                ref vt, ref ldvt, ref work[0], ref lwork, ref rwork, ref iwork, ref info );
      }

      public static void nmath_gesvd(
          ref sbyte jobu, ref sbyte jobvt, ref int m, ref int n, ref FloatComplex a, 
          ref int lda, ref float s, ref FloatComplex u, ref int ldu, ref FloatComplex vt, 
          ref int ldvt, ref float rwork, ref int info ) {
        // Two-pass sizing of work. The caller still supplies rwork.
        int lwork = -1;
        FloatComplex[] work = new FloatComplex[1];
        // The query writes only the length to work[0]. The matrix is left for the second call.
        cgesvd( ref jobu, ref jobvt, ref m, ref n, ref a, 
                ref lda, ref s, ref u, ref ldu, ref vt, ref ldvt, 
                ref work[0], ref lwork, ref rwork, ref info );

        lwork = (int) work[0].Real;
        work = new FloatComplex[lwork];
        // s, u and vt are written here as jobu and jobvt ask.
        cgesvd( ref jobu, ref jobvt, ref m, ref n, ref a, 
                ref lda, ref s, ref u, ref ldu, ref vt, ref ldvt, 
                ref work[0], ref lwork, ref rwork, ref info );
      }


      public static void nmath_tptrs( ref sbyte uplo, ref sbyte trans, ref sbyte diag, 
          ref Int32 n, ref Int32 nrhs, ref FloatComplex ap, ref FloatComplex b,
           ref Int32 ldb, ref Int32 info ) {
        // FloatComplex packed triangular solve.
        ctptrs( ref uplo, ref trans, ref diag, ref n, ref nrhs, ref ap, ref b, ref ldb, ref info );
      }

      public static void nmath_tpcon( ref sbyte norm, ref sbyte uplo, ref sbyte diag, ref int n, 
          ref FloatComplex ap, ref float rcond, ref float rwork, ref int info ) {
        // Work is 2*n complex elements. The caller provides rwork.
        FloatComplex[] work = new FloatComplex[n*2];
        // No anorm is needed because the packed triangular routine computes its own norm.
        ctpcon( ref norm, ref uplo, ref diag, ref n, ref ap, ref rcond, ref work[0], ref rwork, ref info );
      }

      public static void nmath_tptri( ref sbyte uplo, ref sbyte diag, ref int n, ref FloatComplex ap, ref int info ) {
        // FloatComplex packed triangular inverse.
        ctptri( ref uplo, ref diag, ref n, ref ap, ref info );
      }

      public static void nmath_pbcon(
          ref sbyte uplo, ref int n, ref int kd, ref FloatComplex ab, ref int ldab, ref float anorm, 
          ref float rcond, ref float rwork, ref int info ) {
        FloatComplex[] work = new FloatComplex[n*2];
        // rwork comes from the caller. For n = 2 the local work has 4 elements.
        cpbcon( ref uplo, ref n, ref kd, ref ab, ref ldab, ref anorm, ref rcond, 
                ref work[0], ref rwork, ref info );
      }
     
      // @} FloatComplex Precision interfaces

      #region DoubleComplex interfaces
      /// @name DoubleComplex Precision interfaces
      // @{

      public static void nmath_gebal( ref sbyte job, ref Int32 n, ref DoubleComplex a, int lda, 
          ref int ilo, ref int ihi, ref double scale, ref int info ) {
        // lda is a value parameter, so the native call is given the address of a local copy.
        zgebal( ref job, ref n, ref a, ref lda, ref ilo, ref ihi, ref scale, ref info );
      }

      /// <summary>
      /// ilo, ihi and lda are value parameters, so the native routine gets addresses of local
      /// copies, and any write to them never reaches the caller.
      /// </summary>
      public static void nmath_gehrd( ref Int32 n, int ilo, int ihi, ref DoubleComplex a, 
          int lda, ref DoubleComplex tau, ref int info ) {

        // Two-pass sizing: a query first, then the real call with the returned length.
        int lwork = -1;
        DoubleComplex[] work = new DoubleComplex[1];
        // The query uses the same n, ilo, ihi and lda as the real call below, so the length it
        // reports fits that call.
        zgehrd( ref n, ref ilo, ref ihi, ref a, ref lda, ref tau, ref work[0], ref lwork, ref info );

        lwork = (int) work[0].Real;
        work = new DoubleComplex[lwork];
        // a receives the Hessenberg form plus reflectors, and tau receives n-1 scalars for
        // nmath_unghr.
        zgehrd( ref n, ref ilo, ref ihi, ref a, ref lda, ref tau, ref work[0], ref lwork, ref info );
      }

      /// <summary>
      /// n is also a value parameter here. Every size argument is local, and only a, tau and info
      /// are returned.
      /// </summary>
      public static void nmath_unghr( int n, int ilo, int ihi, ref DoubleComplex a, 
          int lda, ref DoubleComplex tau, ref int info ) {

        // Two-pass sizing: a query first, then the real call with the returned length.
        int lwork = -1;
        DoubleComplex[] work = new DoubleComplex[1];
        // a must still hold the nmath_gehrd output, since the reflectors are read from it.
        zunghr( ref n, ref ilo, ref ihi, ref a, ref lda, ref tau, ref work[0], ref lwork, ref info );

        lwork = (int) work[0].Real;
        work = new DoubleComplex[lwork];
        // a is overwritten by the n by n unitary Q.
        zunghr( ref n, ref ilo, ref ihi, ref a, ref lda, ref tau, ref work[0], ref lwork, ref info );
      }

      /// <summary>
      /// ilo, ihi, ldh and ldz are value parameters. The native call sees local copies, and n, h,
      /// w, z and info are the values written back.
      /// </summary>
      public static void nmath_hseqr( ref sbyte job, ref sbyte compz, ref int n,
          int ilo, int ihi, ref DoubleComplex h, int ldh, ref DoubleComplex w, 
          ref DoubleComplex z, int ldz, ref int info ) {

        // Two-pass sizing: a query first, then the real call with the returned length.
        int lwork = -1;
        DoubleComplex[] work = new DoubleComplex[1];
        // The query reads job and compz too, so they must not change before the second call.
        zhseqr( ref job, ref compz, ref n, ref ilo, ref ihi, ref h, ref ldh, ref w, 
                ref z, ref ldz, ref work[0], ref lwork, ref info );

        lwork = (int) work[0].Real;
        work = new DoubleComplex[lwork];
        // w receives the eigenvalues. With job 'S', h is left in Schur form, and z gets the Schur
        // vectors when compz asks.
        zhseqr( ref job, ref compz, ref n, ref ilo, ref ihi, ref h, ref ldh, ref w, 
                ref z, ref ldz, ref work[0], ref lwork, ref info );
      }

      /// <summary>
      /// ldt, ldvl, ldvr and mm are value parameters. m is ref, so the caller learns how many of
      /// the mm columns were used.
      /// </summary>
      public static void nmath_trevc( ref sbyte side, ref sbyte howmny, IntPtr select,
          ref int n, ref DoubleComplex t, int ldt, ref DoubleComplex vl, int ldvl, 
          ref DoubleComplex vr, int ldvr, int mm, ref int m, ref int info ) {

        // rwork holds n elements and work holds 2*n. For n = 6 that is 6 doubles and 12 complex
        // values.
        double[] rwork = new double[n];
        DoubleComplex[] work = new DoubleComplex[2*n];
        // side and howmny decide whether vl, vr or both are read and written. t must be upper
        // triangular, as after nmath_hseqr with job 'S'.
        ztrevc( ref side, ref howmny, ref select, ref n, ref t, ref ldt, ref vl, ref ldvl, 
                ref vr, ref ldvr, ref mm, ref m, ref work[0], ref rwork[0], ref info );
      }


      public static void nmath_geevx( ref sbyte balanc, ref sbyte jobvl, ref sbyte jobvr,
          ref sbyte sense, ref int n, ref DoubleComplex a, ref int lda, 
          ref DoubleComplex w, ref DoubleComplex vl, ref int ldvl, 
          ref DoubleComplex vr, ref int ldvr, ref int ilo, ref int ihi, 
          ref double scale, ref double abnrm, ref double rconde, ref double rcondv, 
          ref double rwork, ref int info ) {

        // The work length is computed, not queried. For n = 3 it is 21 elements.
        int lwork = n*(n+4);
        DoubleComplex [] work = new DoubleComplex [lwork];

        // The caller supplies rwork of 2*n doubles.
        zgeevx( ref balanc, ref jobvl, ref jobvr, ref sense, ref n, ref a, ref lda, 
                ref w, ref vl, ref ldvl, ref vr, ref ldvr, ref ilo, ref ihi, 
                ref scale, ref abnrm, ref rconde, ref rcondv, ref work[0], ref lwork, 
                ref rwork, ref info );
      }

      public static void nmath_gebak(
          ref sbyte job, ref sbyte side, ref int n, ref int ilo, ref int ihi, ref double scale, 
          ref int m, ref DoubleComplex v, ref int ldv, ref int info ) {
        // Back-transforms m eigenvectors in v using the scale from nmath_gebal.
        zgebak( ref job, ref side, ref n, ref ilo, ref ihi, ref scale, ref m, 
                ref v, ref ldv, ref info );
      }

      public static void nmath_hpevx( ref sbyte jobz, ref sbyte range, ref sbyte uplo,
          ref int n, ref DoubleComplex ap, ref double vl, ref double vu, ref int il,
          ref int iu, ref double abstol, ref int m, ref double w, ref DoubleComplex z,
          ref int ldz, ref double rwork, ref int iwork, ref int ifail,
          ref int info ) {
        int lwork = 2*n;
        // With n = 5 this buffer holds 10 complex elements.
        DoubleComplex [] work = new DoubleComplex [lwork];

        // rwork and iwork come from the caller, while work is local and released after the call.
        zhpevx( ref jobz, ref range, ref uplo, ref n, ref ap, ref vl, ref vu, ref il,
            ref iu, ref abstol, ref m, ref w, ref z, ref ldz, ref work[0], ref rwork, 
            ref iwork, ref ifail, ref info );
      }

      public static void nmath_tpmv( ref sbyte uplo, ref sbyte trans, ref sbyte diag,
          ref int n, ref DoubleComplex a, ref DoubleComplex x, ref int incx ) {
        // DoubleComplex packed triangular product.
        ztpmv( ref uplo, ref trans, ref diag, ref n, ref a, ref x, ref incx );
      }

      
      public static void nmath_axpy( ref int n, ref DoubleComplex alpha, ref DoubleComplex x, 
          ref int incx, ref DoubleComplex y, ref int incy ) {
        // DoubleComplex y := alpha*x + y.
        zaxpy( ref n, ref alpha, ref x, ref incx, ref y, ref incy );
      }
      

      public static void nmath_spmv( ref sbyte uplo, ref int n, ref DoubleComplex alpha,
          ref DoubleComplex ap, ref DoubleComplex x, ref int incx, ref DoubleComplex beta,
          ref DoubleComplex y, ref int incy ) {
        // Complex symmetric packed product, with no conjugation.
        zspmv( ref uplo, ref n, ref alpha, ref ap, ref x, ref incx, ref beta, 
               ref y, ref incy );
      }

      public static void nmath_gbmv( ref sbyte trans, ref Int32 m, ref Int32 n, ref Int32 kl,
          ref Int32 ku, ref DoubleComplex alpha, ref DoubleComplex a, ref Int32 lda, 
          ref DoubleComplex x, ref Int32 incx, ref DoubleComplex beta, 
          ref DoubleComplex y, ref Int32 incy ) {
        // DoubleComplex band product.
        zgbmv( ref trans, ref m, ref n, ref kl, ref ku, ref alpha, 
               ref a, ref lda, 
               ref x, ref incx, ref beta, ref y, ref incy );
      }

      
      public static void nmath_dotu( ref DoubleComplex pres, ref int n, 
          ref DoubleComplex x, ref int incx, 
          ref DoubleComplex y, ref int incy ) { 
        // For x = (1+i, 2), y = (1-i, 3) and n = 2, pres gets (1+i)(1-i) + 2*3 = 2 + 6 = 8.
        zdotu( ref pres, ref n, ref x, ref incx, ref y, ref incy );
      }
      

      public static void nmath_gttrf( ref Int32 n, 
          ref DoubleComplex dl, ref DoubleComplex d, 
          ref DoubleComplex du, ref DoubleComplex du2, 
          ref Int32 ipiv, ref Int32 info ) {
        // DoubleComplex tridiagonal LU.
        zgttrf( ref n, ref dl, ref d, ref du, ref du2, ref ipiv, ref info );
      }

      public static void nmath_gttrs( ref sbyte trans, ref Int32 n, ref Int32 nrhs,
          ref DoubleComplex dl, ref DoubleComplex d, 
          ref DoubleComplex du, ref DoubleComplex du2,
          ref Int32 ipiv, ref DoubleComplex b, ref Int32 ldb, ref Int32 info ) {
        // DoubleComplex tridiagonal solve.
        zgttrs( ref trans, ref n, ref nrhs, ref dl, ref d, ref du, ref du2, ref ipiv, 
                ref b, ref ldb, ref info );
      }


      public static void nmath_gtcon( ref sbyte norm, ref Int32 n, 
          ref DoubleComplex dl, ref DoubleComplex d, 
          ref DoubleComplex du, ref DoubleComplex du2, 
          ref Int32 ipiv, ref Double anorm, ref Double rcond, ref Int32 info ) {

        DoubleComplex [] work = new DoubleComplex [n*2];
        // For n = 4 the work holds 8 complex elements. anorm comes from the caller.
        zgtcon( ref norm, ref n, ref dl, ref d, ref du, ref du2, 
            ref ipiv, ref anorm, ref rcond, ref work[0], ref info );
      }


      public static void nmath_pttrf( ref Int32 n, ref double d, 
          ref DoubleComplex e, ref Int32 info ) {
        // DoubleComplex positive definite tridiagonal factorization.
        zpttrf( ref n, ref d, ref e, ref info );
      }

      public static void nmath_pttrs( ref sbyte uplo, ref Int32 n, ref Int32 nrhs, 
          ref double d, ref DoubleComplex e, ref DoubleComplex b, ref Int32 ldb, 
          ref Int32 info ) {
        // uplo chooses how e is read in the solve.
        zpttrs( ref uplo, ref n, ref nrhs, ref d, ref e, ref b, ref ldb, ref info );
      }


      public static void nmath_ptcon( ref Int32 n, ref double d, ref DoubleComplex e,
          ref double anorm, ref double rcond, ref double rwork, 
          ref Int32 info ) {
        // The caller supplies rwork of n doubles.
        zptcon( ref n, ref d, ref e, ref anorm, ref rcond, ref rwork, ref info );
      }



      public static void nmath_pptrf( ref sbyte uplo, ref int n, 
          ref DoubleComplex ap, ref Int32 info ) {
        // DoubleComplex packed Cholesky.
        zpptrf( ref uplo, ref n, ref ap, ref info );
      }

      public static void nmath_pptrs( ref sbyte uplo, ref int n, ref int nrhs,
          ref DoubleComplex ap, ref DoubleComplex b, ref Int32 ldb, 
          ref Int32 info ) {
        // DoubleComplex packed Cholesky solve.
        zpptrs( ref uplo, ref n, ref nrhs, ref ap, ref b, ref ldb, ref info );
      }

      public static void nmath_ppcon( ref sbyte uplo, ref Int32 n, 
          ref DoubleComplex ap, ref double anorm, ref double rcond, ref double rwork,
          ref Int32 info ) {
        DoubleComplex[] work = new DoubleComplex [n*2];
        // Local work of 2*n. rwork comes from the caller.
        zppcon( ref uplo, ref n, ref ap, ref anorm, ref rcond, ref work[0], ref rwork, ref info );
      }

      public static void nmath_hpcon( ref sbyte uplo, ref Int32 n, 
          ref DoubleComplex ap,
          ref Int32 ipiv, ref double anorm, ref double rcond, ref Int32 info ) {

        DoubleComplex[] work = new DoubleComplex [n*2];
        // ipiv must come from nmath_hptrf on the same ap.
        zhpcon( ref uplo, ref n, ref ap, ref ipiv, ref anorm, ref rcond, ref work[0], ref info );
      }

      public static void nmath_hptri( ref sbyte uplo, ref Int32 n, 
          ref DoubleComplex ap,
          ref int ipiv, ref int info ) {
        DoubleComplex[] work = new DoubleComplex[n];
        // ap is replaced by the Hermitian inverse.
        zhptri( ref uplo, ref n, ref ap, ref ipiv, ref work[0], ref info );
      }

      public static void nmath_sptrf( ref sbyte uplo, ref int n, 
          ref DoubleComplex ap,
          ref int ipiv, ref int info ) {
        // Complex symmetric packed factorization.
        zsptrf( ref uplo, ref n, ref ap, ref ipiv, ref info );
      }

      public static void nmath_sptrs( ref sbyte uplo, ref int n, ref int nrhs,
          ref DoubleComplex ap, 
          ref int ipiv, 
          ref DoubleComplex b, ref Int32 ldb, ref Int32 info ) {
        // Complex symmetric packed solve.
        zsptrs( ref uplo, ref n, ref nrhs, ref ap, ref ipiv, ref b, ref ldb, ref info );
      }

      public static void nmath_pptri( ref sbyte uplo, ref int n, 
          ref DoubleComplex ap, ref int info ) {
        // DoubleComplex packed inverse from the Cholesky factor.
        zpptri( ref uplo, ref n, ref ap, ref info );
      }



      public static void nmath_hbmv( ref sbyte uplo, ref Int32 n, ref Int32 k,
          ref DoubleComplex alpha, 
          ref DoubleComplex a, ref Int32 lda, 
          ref DoubleComplex x, 
          ref Int32 incx, ref DoubleComplex beta, 
          ref DoubleComplex y, ref Int32 incy ) {
        // DoubleComplex Hermitian band product.
        zhbmv( ref uplo, ref n, ref k, ref alpha, 
               ref a, ref lda, ref x, ref incx, 
               ref beta, ref y, ref incy );
      }


      public static void nmath_hptrf( 
          ref sbyte uplo, ref int n, 
          ref DoubleComplex ap,
          ref int ipiv, ref int info ) {
        // DoubleComplex Hermitian packed factorization.
        zhptrf( ref uplo, ref n, ref ap, ref ipiv, ref info );
      }

      public static void nmath_hpmv( ref sbyte uplo, ref int n,
          ref DoubleComplex alpha, ref DoubleComplex ap, 
          ref DoubleComplex x,
          ref int incx, ref DoubleComplex beta, ref DoubleComplex y, ref int incy ) {
        // DoubleComplex Hermitian packed product.
        zhpmv( ref uplo, ref n, ref alpha, ref ap, ref x, ref incx, ref beta, 
               ref y, ref incy );
      }

      public static void nmath_hptrs( ref sbyte uplo, ref int n, ref int nrhs,
          ref DoubleComplex ap, 
          ref int ipiv, 
          ref DoubleComplex b, ref Int32 ldb, ref Int32 info ) {
        // Solves with the nmath_hptrf factors.
        zhptrs( ref uplo, ref n, ref nrhs, ref ap, ref ipiv, ref b, ref ldb, ref info );
      }

      public static void nmath_spcon( ref sbyte uplo, ref Int32 n, 
          ref DoubleComplex ap,
          ref Int32 ipiv, ref double anorm, ref double rcond, ref Int32 info ) {

        DoubleComplex[] work = new DoubleComplex [n*2];
        // Symmetric, not Hermitian, condition estimate. ipiv must come from nmath_sptrf.
        zspcon( ref uplo, ref n, ref ap, ref ipiv, ref anorm, ref rcond, ref work[0], ref info );
      }


      public static void nmath_sptri( ref sbyte uplo, ref Int32 n, 
          ref DoubleComplex ap,
          ref int ipiv, ref int info ) {
        DoubleComplex[] work = new DoubleComplex[n];
        // ap is replaced by the complex symmetric inverse. For n = 3 the work has 3 elements.
        zsptri( ref uplo, ref n, ref ap, ref ipiv, ref work[0], ref info );
      }



      public static void nmath_gbtrf(
          ref int m, ref int n, ref int kl, ref int ku, 
          ref DoubleComplex ab, 
          ref int ldab, ref int ipiv, ref int info ) {
        // DoubleComplex band LU.
        zgbtrf( ref m, ref n, ref kl, ref ku, ref ab, ref ldab, ref ipiv, ref info );
      }

      public static void nmath_gbtrs(
          ref sbyte trans, ref int n, ref int kl, ref int ku, ref int nrhs,
          ref DoubleComplex ab, 
          ref int ldab, ref int ipiv, ref DoubleComplex b, ref int ldb, 
          ref int info ) {
        // DoubleComplex band solve.
        zgbtrs( ref trans, ref n, ref kl, ref ku, ref nrhs, ref ab, ref ldab, 
                ref ipiv, ref b, ref ldb, ref info );
      }

      public static void nmath_gbcon( 
          ref sbyte norm, ref int n, ref int kl, ref int ku, 
          ref DoubleComplex ab,
          ref int ldab, ref int ipiv,
          ref double anorm, ref double rcond, ref double rwork, ref int info ) {

        DoubleComplex[] work = new DoubleComplex [n*2];

        // The complex band estimate uses this 2*n work and the caller's rwork.
        zgbcon( ref norm, ref n, ref kl, ref ku, ref ab, ref ldab, ref ipiv, ref anorm, 
                ref rcond, ref work[0], ref rwork, ref info );
      }

      public static void nmath_pbtrf( ref sbyte uplo, ref int n, ref int kd, 
          ref DoubleComplex ab, ref int ldab, ref int info ) {
        // DoubleComplex band Cholesky.
        zpbtrf( ref uplo, ref n, ref kd, ref ab, ref ldab, ref info );
      }

      public static void nmath_pbtrs( ref sbyte uplo, ref int n, ref int kd, 
          ref int nrhs, ref DoubleComplex ab, ref int ldab, 
          ref DoubleComplex b, ref int ldb, ref int info ) {
        // DoubleComplex band Cholesky solve.
        zpbtrs( ref uplo, ref n, ref kd, ref nrhs, ref ab, ref ldab, ref b, ref ldb, ref info );
      }


      public static void nmath_trmv(
          ref sbyte uplo, ref sbyte transa, ref sbyte diag, ref int n, ref DoubleComplex a, 
          ref int lda, ref DoubleComplex b, ref int incx ) {
        // b is the vector that is overwritten by the product.
        ztrmv( ref uplo, ref transa, ref diag, ref n, ref a, ref lda, ref b, ref incx );
      }

      public static void nmath_geqrf(
          ref int m, ref int n, ref DoubleComplex a, ref int lda, 
          ref DoubleComplex tau, 
          ref int info ) {

        DoubleComplex[] work = new DoubleComplex [1];
        int lwork = -1;
        // The first call is a size query that does no factoring.
        zgeqrf( ref m, ref n, ref a, ref lda, ref tau, ref work[0], ref lwork, ref info );

        lwork = (int) work[0].Real;
        work = new DoubleComplex[lwork];

        // Only this call's info reaches the caller.
        zgeqrf( ref m, ref n, ref a, ref lda, ref tau, ref work[0], ref lwork, ref info );
      }

      public static void nmath_geqp3(
          ref int m, ref int n, ref DoubleComplex a, ref int lda, 
          ref int jpvt,
          ref DoubleComplex tau, ref double rwork, ref int info ) {

        DoubleComplex[] work = new DoubleComplex [1];
        int lwork = -1;
        // The query leaves jpvt as the caller set it for the real call.
        zgeqp3( ref m, ref n, ref a, ref lda, ref jpvt, ref tau, ref work[0], ref lwork, 
                ref rwork, ref info );

        lwork = (int) work[0].Real;
        work = new DoubleComplex[lwork];
        // jpvt, tau and a are written here, and rwork needs 2*n doubles.
        zgeqp3( ref m, ref n, ref a, ref lda, ref jpvt, ref tau, ref work[0], ref lwork, 
                ref rwork, ref info );
      }

      public static void nmath_unmqr(
          ref sbyte side, ref sbyte trans, ref int m, ref int n, ref int k, 
          ref DoubleComplex a, ref int lda, 
          ref DoubleComplex tau, ref DoubleComplex c, 
          ref int ldc, ref int info ) {

        // No size query is made here. The buffer length comes straight from BLOCKSIZE: n*64 for
        // side 'L', otherwise m*64. The -1 set just above is always replaced before use.
        int lwork = -1;
        // Both operands are widened to int, so an sbyte holding the code of 'L' matches, while a
        // lowercase 'l' takes the m-based size. For side 'R' with m = 3 the buffer has 192
        // elements.
        if ( side == (byte) 'L' )
          lwork = n*BLOCKSIZE;
        else
          lwork = m*BLOCKSIZE;

        // A zero n or m makes this buffer empty, and work[0] below then throws
        // IndexOutOfRangeException.
        DoubleComplex[] work = new DoubleComplex[lwork];

        // c is overwritten by the product with Q or Q^H.
        zunmqr( ref side, ref trans, ref m, ref n, ref k, ref a, ref lda, 
                ref tau, ref c, ref ldc, ref work[0], ref lwork, ref info );
      }

      public static void nmath_ungqr(
          ref int m, ref int n, ref int k, ref DoubleComplex a, ref int lda, 
          ref DoubleComplex tau, ref int info ) {

        // Two-pass sizing: a query first, then the real call with the returned length.
        DoubleComplex[] work = new DoubleComplex[1];
        int lwork = -1;
        // Same query-then-call sizing as nmath_geqrf.
        zungqr( ref m, ref n, ref k, ref a, ref lda, ref tau, ref work[0], 
            ref lwork, ref info );

        lwork = (int) work[0].Real;
        work = new DoubleComplex[lwork];

        // a is overwritten by Q.
        zungqr( ref m, ref n, ref k, ref a, ref lda, ref tau, ref work[0], 
            ref lwork, ref info );
      }

      public static void nmath_gesdd(
          ref sbyte jobz, ref int m, ref int n, ref DoubleComplex a, ref int lda, 
          ref double s, ref DoubleComplex u, 
          ref int ldu, ref DoubleComplex vt, 
          ref int ldvt, ref double rwork, 
          ref int iwork, 
          ref int info ) {
        // Two-pass sizing of work. The caller supplies rwork and iwork.
        int lwork = -1;
        DoubleComplex[] work = new DoubleComplex[1];
        // The query uses the caller's rwork and iwork unchanged.
        zgesdd( ref jobz, ref m, ref n, ref a, ref lda, ref s, ref u, ref ldu,
                ref vt, ref ldvt, ref work[0], ref lwork, ref rwork, ref iwork, ref info );

        lwork = (int) work[0].Real;
        work = new DoubleComplex[lwork];
        // s, u and vt are filled here according to jobz.
        zgesdd( ref jobz, ref m, ref n, ref a, ref lda, ref s, ref u, ref ldu,
                ref vt, ref ldvt, ref work[0], ref lwork, ref rwork, ref iwork, ref info );
      }

      public static void nmath_gesvd(
          ref sbyte jobu, ref sbyte jobvt, ref int m, ref int n, ref DoubleComplex a, 
          ref int lda, ref double s, ref DoubleComplex u, 
          ref int ldu, ref DoubleComplex vt, 
          ref int ldvt, ref double rwork, ref int info ) {
        // Two-pass sizing of work. The caller supplies rwork.
        int lwork = -1;
        DoubleComplex[] work = new DoubleComplex[1];
        // The query reports only the work length.
        zgesvd( ref jobu, ref jobvt, ref m, ref n, ref a, 
                ref lda, ref s, ref u, ref ldu, ref vt, ref ldvt, 
                ref work[0], ref lwork, ref rwork, ref info );

        lwork = (int) work[0].Real;
        work = new DoubleComplex[lwork];
        // s, u and vt are filled here according to jobu and jobvt.
        zgesvd( ref jobu, ref jobvt, ref m, ref n, ref a, 
                ref lda, ref s, ref u, ref ldu, ref vt, ref ldvt, 
                ref work[0], ref lwork, ref rwork, ref info );
      }

      public static void nmath_tptrs( ref sbyte uplo, ref sbyte trans, ref sbyte diag, 
          ref Int32 n, ref Int32 nrhs, ref DoubleComplex ap, ref DoubleComplex b,
           ref Int32 ldb, ref Int32 info ) {
        // DoubleComplex packed triangular solve.
        ztptrs( ref uplo, ref trans, ref diag, ref n, ref nrhs, ref ap, ref b, ref ldb, ref info );
      }

      public static void nmath_tpcon( ref sbyte norm, ref sbyte uplo, ref sbyte diag, ref int n, 
          ref DoubleComplex ap, ref double rcond, ref double rwork, ref int info ) {
        DoubleComplex[] work = new DoubleComplex[n*2];
        // The routine computes its own norm, and rwork comes from the caller.
        ztpcon( ref norm, ref uplo, ref diag, ref n, ref ap, ref rcond, ref work[0], ref rwork, ref info );
      }

      public static void nmath_tptri( ref sbyte uplo, ref sbyte diag, ref int n, ref DoubleComplex ap, ref int info ) {
        // DoubleComplex packed triangular inverse.
        ztptri( ref uplo, ref diag, ref n, ref ap, ref info );
      }

      public static void nmath_pbcon(
          ref sbyte uplo, ref int n, ref int kd, ref DoubleComplex ab, 
          ref int ldab, ref double anorm, 
          ref double rcond, ref double rwork, ref int info ) {
        DoubleComplex[] work = new DoubleComplex[n*2];
        // Local work of 2*n. rwork comes from the caller.
        zpbcon( ref uplo, ref n, ref kd, ref ab, ref ldab, ref anorm, ref rcond, 
                ref work[0], ref rwork, ref info );
      }
     
      #endregion DoubleComplex interfaces

    #endregion C# LAPACK stubs 



    /// @name Matrix support functions

    /** @brief Solve positive definite symmetric system
     */
    public static int SolveSymPd( sbyte uplo, int n, int nrhs,
        DoubleDataBlock a, int lda, DoubleDataBlock b, int ldb ) {

      // On return, a holds the Cholesky factor of the triangle named by uplo, and b holds the
      // solution. The caller's input is overwritten. A positive info means a leading minor is not
      // positive definite, and in that case b is not a solution. A negative info flags an invalid
      // argument.
      Int32 info = 0;
      // Passing Data[Offset] by ref makes the native side start at the block's offset, not at
      // element 0 of the backing array.
      dposv( ref uplo, ref n, ref nrhs, ref a.Data[a.Offset],
          ref lda, ref b.Data[b.Offset], ref ldb, ref info );

      // dposv's own int result is not read, so info is the only status handed back. Zero means b
      // now holds the solution.
      return info;
    }
    /** @brief Safe divide
     * This function divides AData element-by-element by BData, and returns
     * the result in BData. A check is made to make sure we are not dividing
     * by zero. If we are about to divide by zero, epsilon is used instead of
     * zero.
     *
     * @param rows the number of rows to be modified
     * @param cols the number of columns to be modified
     * @param AData one handle to the data of the left side DoubleMatrix
     * @param ARowStride the increment on the AData index after each row
     * @param AColStride the increment on the AData index after each column
     * @param BData one handle to the data of the right side DoubleMatrix
     * @param BRowStride the increment on the BData index after each row
     * @param BColStride the increment on the BData index after each column
     */
    public static void SafeDivide( int rows, int cols,
        DoubleDataBlock AData, int ARowStride, int AColStride, 
        DoubleDataBlock BData, int BRowStride, int BColStride ) {

      // Element (i, j) is at i*RowStride + j*ColStride. For a column-major block with 3 rows (row
      // stride 1, column stride 3), element (1, 2) is at 1 + 6 = 7. The result overwrites B in
      // place. Each B element is read into temp before it is written, so the in-place update is
      // consistent.
      for ( int i = 0; i < rows; ++i ) {
        // With zero rows or cols the loop body never runs and nothing is written. A stride of 0
        // makes every row or column address the same elements.
        for ( int j = 0; j < cols; ++j ) {
          // B is read through its own strides, so a row-major and a column-major block can be
          // divided element by element.
          double temp = BData[i*BRowStride + j*BColStride];
          // Only exact zero is replaced, and -0.0 also compares equal here. A NaN divisor is not
          // equal to zero, so it passes through. For example, 2 divided by a zero divisor gives 2
          // / 1E-09 = 2E9, not infinity.
          if ( ( temp == 0 ) ) {
            temp = epsilon;    // This is to avoid division by zero
          }
          // The quotient can still overflow: 1E300 over a zero divisor becomes 1E300 / 1E-09 =
          // 1E309, which exceeds the double range and gives positive infinity.
          BData[i*BRowStride + j*BColStride] = 
            AData[i*ARowStride + j*AColStride] / temp;
        }
      }
    } 
    /** A version of SafeDivide that takes three DoubleMatrix references
     *
     *  This function divides AData element-by-element by BData, and returns
     * the result in CData. A check is made to make sure we are not dividing
     * by zero. If we are about to divide by zero, epsilon is used instead of
     * zero.
     *
     * @param rows the number of rows to be modified
     * @param cols the number of columns to be modified
     * @param AData one handle to the data of the left side DoubleMatrix
     * @param ARowStride the increment on the AData index after each row
     * @param AColStride the increment on the AData index after each column
     * @param BData one handle to the data of the right side DoubleMatrix
     * @param BRowStride the increment on the BData index after each row
     * @param BColStride the increment on the BData index after each column
     * @param CData one handle to the data of the result DoubleMatrix
     * @param CRowStride the increment on the CData index after each row
     * @param CColStride the increment on the CData index after each column
     */
    public static void SafeDivide( int rows, int cols,
        DoubleDataBlock AData, int ARowStride, int AColStride, 
        DoubleDataBlock BData, int BRowStride, int BColStride, 
        DoubleDataBlock CData, int CRowStride, int CColStride ) {

      // The same rule as the two-block overload, but the result goes to C, so A and B are left
      // unchanged.
      for ( int i = 0; i < rows; ++i ) {
        for ( int j = 0; j < cols; ++j ) {
          // If C shares storage with A or B under different strides, a write can change an element
          // that a later step reads, since only one B value is held at a time.
          double temp = BData[i*BRowStride + j*BColStride];
          if ( ( temp == 0 ) ) {
            temp = epsilon;    // This is to avoid division by zero
          }
          // For A = 6 and B = 3 the result is 2. For A = 6 and B = 0 it is 6 / 1E-09 = 6E9.
          CData[i*CRowStride + j*CColStride] = 
            AData[i*ARowStride + j*AColStride] / temp;
        }
      }
    } 

    /** Another version of SafeDivide to handle arrays of double values.  
      * There is no support for stride.
      * @param len number of elements to be divided
      * @param a numerator
      * @param b denominator
      * @param c result
      */
    public static void SafeDivide( int len, double[] a, 
                                   double[] b, double[] c ) {
      // This check runs before any write. An array that is too short throws, and none of c is
      // modified. A len of zero or less does nothing.
      if ( len > b.Length || len > c.Length || len > a.Length ) {
        // Each length is checked against len. With a and b of length 5, c of length 4 and len = 5,
        // this throws even though a and b are long enough.
        throw new ArgumentException( "Arrays do not have enough elements." );
      }

      // Each b[i] is read before c[i] is written. So c may be the same array as a or b.
      for ( int i = 0; i < len; ++i ) {
        // Indexing starts at 0 with no offset or stride, so only the first len elements of each
        // array take part.
        double temp = b[i];
        if ( ( temp == 0 ) ) {
          temp = epsilon;    // This is to avoid division by zero
        }
        // When c is the same array as b, c[i] replaces b[i] only after b[i] has been read into
        // temp.
        c[i] = a[i] / temp;
      }
    }     

    /** Makes all elements of matrix non-negative
     *
     * This function examines elements in Matrix A. If an element is negative
     * it is then replaced by zero.
     * 
     * @param rows the number of rows to modify
     * @param cols the number of columns to modify
     * @param AData one handle to the data of the left side DoubleMatrix
     * @param ARowStride the increment on the AData index after each row
     * @param AColStride the increment on the AData index after each column
     */
    public static void MakeNonNegative( int rows, int cols, 
                             DoubleDataBlock AData, int ARowStride, int AColStride ) {
      // Only values less than zero are set to 0. -0.0 and NaN are not less than zero, so they are
      // left as they are.
      for ( int i = 0; i < rows; ++i ) {
        // With zero rows or cols the body is skipped and the block is left as it was.
        for ( int j = 0; j < cols; ++j ) {
          double temp = AData[i*ARowStride + j*AColStride];
          if ( temp < 0 ) {
            // Only negative elements are written, and the value stored is positive zero, so -2.5
            // becomes 0 and 3 is not touched.
            AData[i*ARowStride + j*AColStride] = 0;
          }
        }
      }
    }

  }
}
