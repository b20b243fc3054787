using System;
using System.Runtime.InteropServices;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Kernel {
	/// <summary>Direct interface to the LAPACK and BLAS routines provided in
	/// nmath_lapack.dll.  We expose a .NET style interface for the routines.
	/// Hides the interop complexities of the LAPACK and BLAS interface from developers.
	/// </summary>
	/// <remarks><para>All operations are applied only to subvectors and submatrices
	/// defined by parameters supplied to the methods.  Many methods take an offset
	/// and stride parameter, which allows you to operate on interleved subvectors
	/// (i.e. a sequence of memory locations with fixed stride between them), and
	/// Matrix methods take incrememnt parameters that allow you to operate on general
	/// non-compact submatrices.</para></remarks>
	/// <remarks><para>NOTE: The sematics of the arguments have been changed
	/// to be 0-based, while the LAPACK/BLAS routines use 1-based indexing.  For example,
	/// any arguments marked as leading dimensions in the LAPACK/BLAS docs are replaced
	/// by strides in these methods.</para></remarks>
	public class DotNetBlas {

		private const string NMATH_LAPACK_DLL = "nmath_lapack.dll";

		/// <summary>
		/// Fortran passes every argument by address, so each parameter is ref, including scalars.
		/// The trailing underscore in each entry point is the Fortran symbol name.
		/// </summary>
		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "caxpy_")]
		private static extern int caxpy(
		 ref int n, 
		 ref FloatComplex ca, 
		 ref FloatComplex cx, 
		 ref int xStride, 
		 ref FloatComplex cy, 
		 ref int yStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "ccopy_")]
		private static extern int ccopy(
			ref int n, 
			ref FloatComplex cx, 
			ref int xStride, 
			ref FloatComplex cy, 
			ref int yStride);

		/// <summary>
		/// Complex dot results are returned through a leading out-parameter (ret_val) instead of a
		/// return value, matching the Fortran calling convention used by this library.
		/// </summary>
		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "cdotc_")]
		private static extern void cdotc(
			ref FloatComplex ret_val, 
			ref int n, 
			ref FloatComplex cx, 
			ref int xStride, 
			ref FloatComplex cy, 
			ref int yStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "cdotu_")]
		private static extern void cdotu(
			ref FloatComplex ret_val, 
			ref int n, 
			ref FloatComplex cx, 
			ref int xStride, 
			ref FloatComplex cy, 
			ref int yStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "cgecon_")]
		private static extern int cgecon(
			ref sbyte norm, 
			ref int n, 
			ref FloatComplex a, 
			ref int lda, 
			ref float anorm, 
			ref float rcond, 
			ref FloatComplex work, 
			ref float rwork, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "cgelsy_")]
		private static extern int cgelsy(
			ref int m, 
			ref int n, 
			ref int nrhs, 
			ref FloatComplex a, 
			ref int lda, 
			ref FloatComplex b, 
			ref int ldb, 
			ref int jpvt, 
			ref float rcond, 
			ref int rank, 
			ref FloatComplex work, 
			ref int lwork, 
			ref float rwork, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "cgemm_")]
		private static extern int cgemm(
			ref sbyte transa, 
			ref sbyte transb, 
			ref int m, 
			ref int n, 
			ref int k, 
			ref FloatComplex alpha, 
			ref FloatComplex a, 
			ref int lda, 
			ref FloatComplex b, 
			ref int ldb, 
			ref FloatComplex beta, 
			ref FloatComplex c__, 
			ref int ldc);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "cgemv_")]
		private static extern int cgemv(
			ref sbyte trans, 
			ref int m, 
			ref int n, 
			ref FloatComplex alpha, 
			ref FloatComplex a, 
			ref int lda, 
			ref FloatComplex x, 
			ref int xStride, 
			ref FloatComplex beta, 
			ref FloatComplex y, 
			ref int yStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "cgetrf_")]
		private static extern int cgetrf(
			ref int m, 
			ref int n, 
			ref FloatComplex a, 
			ref int lda, 
			ref int ipiv, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "cgetri_")]
		private static extern int cgetri(
			ref int n, 
			ref FloatComplex a, 
			ref int lda, 
			ref int ipiv, 
			ref FloatComplex work, 
			ref int lwork, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "cgetrs_")]
		private static extern int cgetrs(
			ref sbyte trans, 
			ref int n, 
			ref int nrhs, 
			ref FloatComplex a, 
			ref int lda, 
			ref int ipiv, 
			ref FloatComplex b, 
			ref int ldb, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "clatdf_")]
		private static extern int clatdf(
			ref int ijob, 
			ref int n, 
			ref FloatComplex z__, 
			ref int ldz, 
			ref FloatComplex rhs, 
			ref float rdsum, 
			ref float rdscal, 
			ref int ipiv, 
			ref int jpiv);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "cscal_")]
		private static extern int cscal(
			ref int n, 
			ref FloatComplex ca, 
			ref FloatComplex cx, 
			ref int xStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "csscal_")]
		private static extern int csscal(
			ref int n, 
			ref float sa, 
			ref FloatComplex cx, 
			ref int xStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "ctgsy2_")]
		private static extern int ctgsy2(
			ref sbyte trans, 
			ref int ijob, 
			ref int m, 
			ref int n, 
			ref FloatComplex a, 
			ref int lda, 
			ref FloatComplex b, 
			ref int ldb, 
			ref FloatComplex c__, 
			ref int ldc, 
			ref FloatComplex d__, 
			ref int ldd, 
			ref FloatComplex e, 
			ref int lde, 
			ref FloatComplex f, 
			ref int ldf, 
			ref float scale, 
			ref float rdsum, 
			ref float rdscal, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "ctrsm_")]
		private static extern int ctrsm(
			ref sbyte side, 
			ref sbyte uplo, 
			ref sbyte transa, 
			ref sbyte diag, 
			ref int m, 
			ref int n, 
			ref FloatComplex alpha, 
			ref FloatComplex a, 
			ref int lda, 
			ref FloatComplex b, 
			ref int ldb);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dasum_")]
		private static extern double dasum(
			ref int n, 
			ref double dx, 
			ref int xStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "daxpy_")]
		private static extern int daxpy(
			ref int n, 
			ref double da, 
			ref double dx, 
			ref int xStride, 
			ref double dy, 
			ref int yStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dcopy_")]
		private static extern int dcopy(
			ref int n, 
			ref double dx, 
			ref int xStride, 
			ref double dy, 
			ref int yStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "ddot_")]
		private static extern double ddot(
			ref int n, 
			ref double dx, 
			ref int xStride, 
			ref double dy, 
			ref int yStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgecon_")]
		private static extern int dgecon(
			ref sbyte norm, 
			ref int n, 
			ref double a, 
			ref int lda,
			ref double anorm, 
			ref double rcond, 
			ref double work, 
			ref int iwork, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgels_")]
		private static extern int dgels(
			ref sbyte trans, 
			ref int m, 
			ref int n, 
			ref int nrhs, 
			ref double a, 
			ref int lda, 
			ref double b, 
			ref int ldb, 
			ref double work, 
			ref int lwork, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgelsd_")]
		private static extern int dgelsd(
			ref int m, 
			ref int n, 
			ref int nrhs, 
			ref double a, 
			ref int lda, 
			ref double b, 
			ref int ldb, 
			ref double s, 
			ref double rcond, 
			ref int rank, 
			ref double work, 
			ref int lwork, 
			ref int iwork, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgelss_")]
		private static extern int dgelss(
			ref int m, 
			ref int n, 
			ref int nrhs, 
			ref double a, 
			ref int lda, 
			ref double b, 
			ref int ldb, 
			ref double s, 
			ref double rcond, 
			ref int rank, 
			ref double work, 
			ref int lwork, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgelsx_")]
		private static extern int dgelsx(
			ref int m, 
			ref int n, 
			ref int nrhs, 
			ref double a, 
			ref int lda, 
			ref double b, 
			ref int ldb, 
			ref int jpvt, 
			ref double rcond, 
			ref int rank, 
			ref double work, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgelsy_")]
		private static extern int dgelsy(
			ref int m, 
			ref int n, 
			ref int nrhs, 
			ref double a, 
			ref int lda, 
			ref double b, 
			ref int ldb, 
			ref int jpvt, 
			ref double rcond, 
			ref int rank, 
			ref double work, 
			ref int lwork, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgemm_")]
		private static extern int dgemm(
			ref sbyte transa, 
			ref sbyte transb, 
			ref int m, 
			ref int n, 
			ref int k, 
			ref double alpha, 
			ref double a, 
			ref int lda, 
			ref double b, 
			ref int ldb, 
			ref double beta, 
			ref double c__, 
			ref int ldc);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgemv_")]
		private static extern int dgemv(
			ref sbyte trans, 
			ref int m, 
			ref int n, 
			ref double alpha, 
			ref double a, 
			ref int lda, 
			ref double x, 
			ref int xStride, 
			ref double beta, 
			ref double y, 
			ref int yStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgeqrf_")]
		private static extern int dgeqrf(
			ref int m, 
			ref int n, 
			ref double a, 
			ref int lda, 
			ref double tau, 
			ref double work, 
			ref int lwork, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgesv_")]
		private static extern int dgesv(
			ref int n, 
			ref int nrhs, 
			ref double a, 
			ref int lda, 
			ref int ipiv, 
			ref double b, 
			ref int ldb, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgesvd_")]
		private static extern int dgesvd(
			ref sbyte jobu, 
			ref sbyte jobvt, 
			ref int m, 
			ref int n, 
			ref double a, 
			ref int lda, 
			ref double s, 
			ref double u, 
			ref int ldu, 
			ref double vt, 
			ref int ldvt, 
			ref double work, 
			ref int lwork, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgesvx_")]
		private static extern int dgesvx(
			ref sbyte fact, 
			ref sbyte trans, 
			ref int n,
			ref int nrhs, 
			ref double a, 
			ref int lda, 
			ref double af,
			ref int ldaf, 
			ref int ipiv, 
			ref sbyte equed, 
			ref double r__, 
			ref double c__, 
			ref double b,
			ref int ldb, 
			ref double x, 
			ref int ldx, 
			ref double rcond,
			ref double ferr, 
			ref double berr, 
			ref double work, 
			ref int iwork,
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgetrf_")]
		private static extern int dgetrf(
			ref int m, 
			ref int n, 
			ref double a, 
			ref int lda, 
			ref int ipiv, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgetri_")]
		private static extern int dgetri(
			ref int n, 
			ref double a, 
			ref int lda, 
			ref int ipiv, 
			ref double work, 
			ref int lwork, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgetrs_")]
		private static extern int dgetrs(
			ref sbyte trans, 
			ref int n, 
			ref int nrhs, 
			ref double a, 
			ref int lda, 
			ref int ipiv, 
			ref double b, 
			ref int ldb, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgtsv_")]
		private static extern int dgtsv(
			ref int n, 
			ref int nrhs, 
			ref double dl, 
			ref double d__, 
			ref double du, 
			ref double b, 
			ref int ldb, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dgtsvx_")]
		private static extern int dgtsvx(
			ref sbyte fact, 
			ref sbyte trans, 
			ref int n, 
			ref int nrhs, 
			ref double dl, 
			ref double d__, 
			ref double du, 
			ref double dlf, 
			ref double df, 
			ref double duf, 
			ref double du2, 
			ref int ipiv, 
			ref double b,
			ref int ldb, 
			ref double x, 
			ref int ldx, 
			ref double rcond, 
			ref double ferr, 
			ref double berr, 
			ref double work, 
			ref int iwork, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dlange_")]
		private static extern double dlange(
			ref sbyte norm, 
			ref int m, 
			ref int n, 
			ref double a, 
			ref int lda, 
			ref double work);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dlatdf_")]
		private static extern int dlatdf(
			ref int ijob, 
			ref int n, 
			ref double z__, 
			ref int ldz, 
			ref double rhs, 
			ref double rdsum, 
			ref double rdscal, 
			ref int ipiv, 
			ref int jpiv);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dnrm2_")]
		private static extern double dnrm2(
			ref int n, 
			ref double x, 
			ref int xStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dormqr_")]
		private static extern int dormqr(
			ref sbyte side, 
			ref sbyte trans, 
			ref int m, 
			ref int n, 
			ref int k, 
			ref double a, 
			ref int lda, 
			ref double tau, 
			ref double c__, 
			ref int ldc, 
			ref double work, 
			ref int lwork, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dscal_")]
		private static extern int dscal(
			ref int n, 
			ref double da, 
			ref double dx, 
			ref int xStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dtgsy2_")]
		private static extern int dtgsy2(
			ref sbyte trans, 
			ref int ijob, 
			ref int m, 
			ref int n, 
			ref double a, 
			ref int lda, 
			ref double b, 
			ref int ldb, 
			ref double c__, 
			ref int ldc, 
			ref double d__, 
			ref int ldd, 
			ref double e, 
			ref int lde, 
			ref double f, 
			ref int ldf, 
			ref double scale, 
			ref double rdsum, 
			ref double rdscal, 
			ref int iwork, 
			ref int pq, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dtrsm_")]
		private static extern int dtrsm(
			ref sbyte side, 
			ref sbyte uplo, 
			ref sbyte transa, 
			ref sbyte diag, 
			ref int m, 
			ref int n, 
			ref double alpha, 
			ref double a, 
			ref int lda, 
			ref double b, 
			ref int ldb);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dzasum_")]
		private static extern double dzasum(
			ref int n,
			ref DoubleComplex zx, 
			ref int xStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "dznrm2_")]
		private static extern double dznrm2(
			ref int n,
			ref DoubleComplex x, 
			ref int xStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "icamax_")]
		private static extern int icamax(
			ref int n, 
			ref FloatComplex cx, 
			ref int xStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "idamax_")]
		private static extern int idamax(
			ref int n, 
			ref double dx, 
			ref int xStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "isamax_")]
		private static extern int isamax(
			ref int n, 
			ref float sx, 
			ref int xStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "izamax_")]
		private static extern int izamax(
			ref int n,
			ref DoubleComplex zx, 
			ref int xStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "sasum_")]
		private static extern double sasum(
			ref int n, 
			ref float sx, 
			ref int xStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "saxpy_")]
		private static extern int saxpy(
			ref int n, 
			ref float sa, 
			ref float sx, 
			ref int xStride, 
			ref float sy, 
			ref int yStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "scasum_")]
		private static extern double scasum(
			ref int n,
			ref FloatComplex cx, 
			ref int xStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "scopy_")]
		private static extern int scopy(
			ref int n, 
			ref float sx, 
			ref int xStride, 
			ref float sy, 
			ref int yStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "sdot_")]
		private static extern double sdot(
			ref int n, 
			ref float sx, 
			ref int xStride, 
			ref float sy, 
			ref int yStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "sgecon_")]
		private static extern int sgecon(
			ref sbyte norm, 
			ref int n, 
			ref float a, 
			ref int lda,
			ref float anorm, 
			ref float rcond, 
			ref float work, 
			ref int iwork, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "sgelsy_")]
		private static extern int sgelsy(
			ref int m, 
			ref int n, 
			ref int nrhs, 
			ref float a, 
			ref int lda, 
			ref float b, 
			ref int ldb, 
			ref int jpvt, 
			ref float rcond, 
			ref int rank, 
			ref float work, 
			ref int lwork, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "sgemm_")]
		private static extern int sgemm(
			ref sbyte transa, 
			ref sbyte transb, 
			ref int m, 
			ref int n, 
			ref int k, 
			ref float alpha, 
			ref float a, 
			ref int lda, 
			ref float b, 
			ref int ldb, 
			ref float beta, 
			ref float c__, 
			ref int ldc);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "sgemv_")]
		private static extern int sgemv(
			ref sbyte trans, 
			ref int m, 
			ref int n, 
			ref float alpha, 
			ref float a, 
			ref int lda, 
			ref float x, 
			ref int xStride, 
			ref float beta, 
			ref float y, 
			ref int yStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "sgetrf_")]
		private static extern int sgetrf(
			ref int m, 
			ref int n, 
			ref float a, 
			ref int lda, 
			ref int ipiv, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "sgetri_")]
		private static extern int sgetri(
			ref int n, 
			ref float a, 
			ref int lda, 
			ref int ipiv, 
			ref float work, 
			ref int lwork, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "sgetrs_")]
		private static extern int sgetrs(
			ref sbyte trans, 
			ref int n, 
			ref int nrhs, 
			ref float a, 
			ref int lda, 
			ref int ipiv, 
			ref float b, 
			ref int ldb, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "slatdf_")]
		private static extern int slatdf(
			ref int ijob, 
			ref int n, 
			ref float z__, 
			ref int ldz, 
			ref float rhs, 
			ref float rdsum, 
			ref float rdscal, 
			ref int ipiv, 
			ref int jpiv);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "sscal_")]
		private static extern int sscal(
			ref int n, 
			ref float sa, 
			ref float sx, 
			ref int xStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "stgsy2_")]
		private static extern int stgsy2(
			ref sbyte trans, 
			ref int ijob, 
			ref int m, 
			ref int n, 
			ref float a, 
			ref int lda, 
			ref float b, 
			ref int ldb, 
			ref float c__, 
			ref int ldc, 
			ref float d__, 
			ref int ldd, 
			ref float e, 
			ref int lde, 
			ref float f, 
			ref int ldf, 
			ref float scale, 
			ref float rdsum, 
			ref float rdscal, 
			ref int iwork, 
			ref int pq, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "strsm_")]
		private static extern int strsm(
			ref sbyte side, 
			ref sbyte uplo, 
			ref sbyte transa, 
			ref sbyte diag, 
			ref int m, 
			ref int n, 
			ref float alpha, 
			ref float a, 
			ref int lda, 
			ref float b, 
			ref int ldb);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zaxpy_")]
		private static extern int zaxpy(
			ref int n,
			ref DoubleComplex za, 
			ref DoubleComplex zx, 
			ref int xStride,
			ref DoubleComplex zy, 
			ref int yStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zcopy_")]
		private static extern int zcopy(
			ref int n,
			ref DoubleComplex zx, 
			ref int xStride,
			ref DoubleComplex zy, 
			ref int yStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zdotc_")]
		private static extern void zdotc(
			ref DoubleComplex ret_val, 
			ref int n,
			ref DoubleComplex zx, 
			ref int xStride,
			ref DoubleComplex zy, 
			ref int yStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zdotu_")]
		private static extern void zdotu(
			ref DoubleComplex ret_val, 
			ref int n,
			ref DoubleComplex zx, 
			ref int xStride,
			ref DoubleComplex zy, 
			ref int yStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zdscal_")]
		private static extern int zdscal(
			ref int n, 
			ref double da,
			ref DoubleComplex zx, 
			ref int xStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zgecon_")]
		private static extern int zgecon(
			ref sbyte norm, 
			ref int n,
			ref DoubleComplex a, 
			ref int lda, 
			ref double anorm,
			ref double rcond, 
			ref DoubleComplex work, 
			ref double rwork,
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zgelsy_")]
		private static extern int zgelsy(
			ref int m, 
			ref int n,
			ref int nrhs, 
			ref DoubleComplex a, 
			ref int lda,
			ref DoubleComplex b, 
			ref int ldb, 
			ref int jpvt, 
			ref double rcond,
			ref int rank, 
			ref DoubleComplex work, 
			ref int lwork,
			ref double rwork, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zgemm_")]
		private static extern int zgemm(
			ref sbyte transa, 
			ref sbyte transb, 
			ref int m, 
			ref int n,
			ref int k, 
			ref DoubleComplex alpha, 
			ref DoubleComplex a,
			ref int lda, 
			ref DoubleComplex b, 
			ref int ldb, 
			ref DoubleComplex beta, 
			ref DoubleComplex c__,
			ref int ldc);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zgemv_")]
		private static extern int zgemv(
			ref sbyte trans, 
			ref int m, 
			ref int n,
			ref DoubleComplex alpha, 
			ref DoubleComplex a, 
			ref int lda,
			ref DoubleComplex x, 
			ref int xStride, 
			ref DoubleComplex beta, 
			ref DoubleComplex y, 
			ref int yStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zgetrf_")]
		private static extern int zgetrf(
			ref int m, 
			ref int n,
			ref DoubleComplex a, 
			ref int lda, 
			ref int ipiv, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zgetri_")]
		private static extern int zgetri(
			ref int n, 
			ref DoubleComplex a,
			ref int lda, 
			ref int ipiv, 
			ref DoubleComplex work, 
			ref int lwork,
			ref int info);
	
		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zgetrs_")]
		private static extern int zgetrs(
			ref sbyte trans, 
			ref int n, 
			ref int nrhs,
			ref DoubleComplex a, 
			ref int lda, 
			ref int ipiv, 
			ref DoubleComplex b,
			ref int ldb, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zlatdf_")]
		private static extern int zlatdf(
			ref int ijob, 
			ref int n, 
			ref DoubleComplex z__,
			ref int ldz, 
			ref DoubleComplex rhs, 
			ref double rdsum, 
			ref double rdscal, 
			ref int ipiv,
			ref int jpiv);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "zscal_")]
		private static extern int zscal(
			ref int n, 
			ref DoubleComplex za, 
			ref DoubleComplex zx, 
			ref int xStride);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "ztgsy2_")]
		private static extern int ztgsy2(
			ref sbyte trans, 
			ref int ijob, 
			ref int m, 
			ref int n, 
			ref DoubleComplex a,
			ref int lda, 
			ref DoubleComplex b, 
			ref int ldb, 
			ref DoubleComplex c__,
			ref int ldc, 
			ref DoubleComplex d__, 
			ref int ldd, 
			ref DoubleComplex e,
			ref int lde, 
			ref DoubleComplex f, 
			ref int ldf, 
			ref double scale,
			ref double rdsum, 
			ref double rdscal, 
			ref int info);

		[DllImport(NMATH_LAPACK_DLL, EntryPoint = "ztrsm_")]
		private static extern int ztrsm(
			ref sbyte side, 
			ref sbyte uplo, 
			ref sbyte transa,
			ref sbyte diag, 
			ref int m, 
			ref int n, 
			ref DoubleComplex alpha,
			ref DoubleComplex a, 
			ref int lda, 
			ref DoubleComplex b, 
			ref int ldb);

		#region Methods for Numerical Class (mathematical functions)

		/// <summary>
		/// Copy values from one array to another.
		/// </summary>
		/// <param name="n">Number of values to copy.</param>
		/// <param name="x">Source FloatDataBlock.</param>
		/// <param name="xOffset">Offset to first value in the source array.</param>
		/// <param name="xStride">Stride through the source array.</param>
		/// <param name="y">Target FloatDataBlock.</param>
		/// <param name="yOffset">Offset to first value in the target array.</param>
		/// <param name="yStride">Stride through the target array.</param>
		public static void copy(
			int            n, 
			FloatDataBlock x,
			int            xOffset,
			int            xStride, 
			FloatDataBlock y,
			int            yOffset,
			int            yStride) {
			// A zero or negative count returns before indexing, so an empty block with n = 0 never
			// touches Data[...].
			if (n <= 0) {
				return;
			}
			// An explicit offset is added on top of the stride adjustment, so the first element
			// used is block offset + xOffset, moved to the far end when the stride is negative.
			xOffset += AdjustVectorOffset(n, xStride, x.Offset);
			yOffset += AdjustVectorOffset(n, yStride, y.Offset);
			scopy(ref n, ref x.Data[xOffset], ref xStride, ref y.Data[yOffset], ref yStride);
		}

		/// <summary>Copies values from one array to another.</summary>
		/// <param name="n">Number of values to copy.</param>
		/// <param name="x">Source FloatDataBlock.</param>
		/// <param name="xStride">Stride through the source array.</param>
		/// <param name="y">Target FloatDataBlock.</param>
		/// <param name="yStride">Stride through the target array.</param>
		public static void copy(int n, FloatDataBlock x, int xStride, FloatDataBlock y, int yStride) {
			if (n <= 0) {
				return;
			}
			int xOffset = AdjustVectorOffset(n, xStride,  x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride,  y.Offset);
			scopy(ref n, ref x.Data[xOffset], ref xStride, ref y.Data[yOffset], ref yStride);
		}

		/// <summary>see LAPACK 'saxpy'
		/// Computes y = ax + y where a is a float and x and y 
		/// are FloatDataBlock objects.
		/// </summary>
		public static void axpy(int n, float a, FloatDataBlock x, int xStride, FloatDataBlock y, int yStride) {
			int xOffset = AdjustVectorOffset(n, xStride,  x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride,  y.Offset);
			saxpy(ref n, ref a, ref x.Data[xOffset], ref xStride, ref y.Data[yOffset],ref yStride);
		}

		/// <summary>see LAPACK 'sscal'
		/// sscal scales a vector by a constant.  Uses unrolled loops.
		/// </summary>
		public static void Scale(int n, float a, FloatDataBlock x, int xStride) {
			if (n < 1) {
				return;
			}
			int xOffset = AdjustVectorOffset(n, xStride,  x.Offset);
			sscal(ref n, ref a, ref x.Data[xOffset], ref xStride);
		}

		/// <summary>
		/// see LAPACK 'sdot'
		/// Compute the dot product of two FloatDataBlocks.
		/// </summary>
		public static float dot(int n, FloatDataBlock x, int xStride, FloatDataBlock y, int yStride) {
			int xOffset = AdjustVectorOffset(n, xStride, x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride, y.Offset);
			return (float)sdot(ref n, ref x.Data[xOffset], ref xStride, ref y.Data[yOffset], ref yStride);
		}

		/// <summary>
		/// see LAPACK 'isamax'
		/// Returns index of element with the maximum absolute value in x
		/// </summary>
		public static int amax(int n, FloatDataBlock x, int xStride) {
			int xOffset = AdjustVectorOffset(n, xStride, x.Offset);
			// isamax returns a 1-based position, so subtracting 1 gives the 0-based logical index.
			// For example, a BLAS result of 3 becomes index 2.
			int index = isamax(ref n, ref x.Data[xOffset],ref xStride);
			return (index-1);
		}

		/// <summary>
		/// Retrieves index of the minimum value in this DataBlock.  Works on absolute value.
		/// </summary>
		/// <param name="n">Length of a vector having one element in each segment.</param>
		/// <param name="x">DataBlock to get the minimum from.</param>
		/// <param name="xStride">Number of elements between successive values.</param>
		/// <returns>index of the minimum value in this DataBlock.</returns>
		public static int amin(int n, FloatDataBlock x, int xStride) {
			// amin indexes relative to the block through x[p], starting at 0 and stepping by the
			// stride, so a negative stride walks downward from logical element 0.
			AdjustVectorOffset(n, xStride,  x.Offset);
			float tmp;
			float nm = float.MaxValue;
			int ip = 0;
			int p = 0;
			// A strict less-than keeps the first of equal minima. With n <= 0 the loop never runs
			// and 0 is returned.
			for (int i = 0; i < n; i++) {
				tmp = (x[p]>=0) ? x[p] : -x[p];
				if (tmp < nm) {
					nm = tmp;
					ip = i;
				}
				p += xStride;
			}
			return ip;
		}

		/// <summary>see LAPACK 'sasum'
		/// routine to take the absolute value sum of values in a FloatDataBlock.
		/// </summary>
		/// <param name="n">Length of a vector having one element in each segment.</param>
		/// <param name="x">DataBlock to take absolute value sum of.</param>
		/// <param name="xStride">Number of elements between successive values.</param>
		public static float asum(int n, FloatDataBlock x, int xStride) {
			int xOffset = AdjustVectorOffset(n, xStride, x.Offset);
			return (float)sasum(ref n, ref x.Data[xOffset], ref xStride);
		}

		/// <summary>see LAPACK 'saxpy'
		/// Computes yi = xi + yi (restricted to 1 if x and y are the same array)
		/// for i = 0,...,n-1 where x and y are FloatDataBlock objects.
		/// </summary>
		public static void Add(int n, FloatDataBlock x, int xStride, FloatDataBlock y, int yStride) {
			int xOffset = AdjustVectorOffset(n, xStride,  x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride,  y.Offset);
			float a = 1;
			saxpy(ref n, ref a, ref x.Data[xOffset], ref xStride, ref y.Data[yOffset], ref yStride);
		}

		/// <summary>
		/// Computes zi = xi + yi
		/// for i = 0,...,n-1 where x and y are FloatDataBlock objects.
		/// </summary>
		public static void Add(
			int n, 
			FloatDataBlock x,
			int xStride,
			FloatDataBlock y,
			int yStride,
			FloatDataBlock z,
			int zStride) {
			int xOffset = AdjustVectorOffset(n, xStride,  x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride,  y.Offset);
			int zOffset = AdjustVectorOffset(n, zStride,  z.Offset);
			float a = 1;
			// y is copied into z and then x is added. If x shares storage with z, the copy
			// overwrites x before it is read.
			scopy(ref n, ref y.Data[yOffset], ref yStride, ref z.Data[zOffset], ref zStride);
			saxpy(ref n, ref a, ref x.Data[xOffset], ref xStride, ref z.Data[zOffset], ref zStride);
		}

		/// <summary>
		/// Computes xi = xi - yi (restricted to 1 if x and y are the same array)
		/// for i = 0,...,n-1 where x and y are FloatDataBlock objects.
		/// </summary>
		public static void Subtract(int n, FloatDataBlock x, int xStride,  FloatDataBlock y, int yStride) {
			int xOffset = AdjustVectorOffset(n, xStride,  x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride,  y.Offset);
			float a = -1;
			// y is scaled by -1 and added into x, giving x = x - y without a temporary.
			saxpy(ref n, ref a, ref y.Data[yOffset], ref yStride, ref x.Data[xOffset], ref xStride);
		}

		/// <summary>
		/// Computes zi = xi - yi
		/// for i = 0,...,n-1 where x and y are FloatDataBlock objects.
		/// </summary>
		public static void Subtract(
			int n, 
			FloatDataBlock x, 
			int xStride,  
			FloatDataBlock y, 
			int yStride, 
			FloatDataBlock z,
			int zStride) {
			int xOffset = AdjustVectorOffset(n, xStride,  x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride,  y.Offset);
			int zOffset = AdjustVectorOffset(n, zStride,  z.Offset);
			float a = -1;
	
			// Have to be careful on the case when y and z are the same
			// First copy xi into zi and then update zi.
			scopy(ref n, ref x.Data[xOffset], ref xStride, ref z.Data[zOffset], ref zStride);
			saxpy(ref n, ref a, ref y.Data[yOffset], ref yStride, ref z.Data[zOffset], ref zStride);
		}

		/// <summary>
		/// Computes xi = -xi
		/// for i = 0,...,n-1 where x is a FloatDataBlock object.
		/// </summary>
		public static void Negate(int n, FloatDataBlock x, int xStride) {
			// Negation reuses scaling by -1, so it inherits the scaling's empty-input handling.
			Multiply(n, -1.0f, x, xStride);
		}

		/// <summary>
		/// Computes yi = -xi
		/// for i = 0,...,n-1 where x and y are FloatDataBlock objects.
		/// </summary>
		public static void Negate(int n, FloatDataBlock x, int xStride, FloatDataBlock y, int yStride) {
			Multiply(n, -1.0f, x, xStride, y, yStride);
		}

		/// <summary>
		/// Increments elements by 1.
		/// for i = 0,...,n-1 where x is a FloatDataBlock object.
		/// </summary>
		public static void Increment(int n, FloatDataBlock x, int stride) {
			int p = 0;
			for (int i = 0; i < n; i++) {
				++x[p];
				p += stride;
			}
		}

		/// <summary>
		/// Decrements elements by 1.
		/// for i = 0,...,n-1 where x is a FloatDataBlock object.
		/// </summary>
		public static void Decrement(int n, FloatDataBlock x, int stride) {
			int p = 0;
			for (int i = 0; i < n; i++) {
				--x[p];
				p += stride;
			}
		}

		/// <summary>
		/// Computes xi = s*xi
		/// for i = 0,...,n-1 where x is a FloatDataBlock object.
		/// </summary>
		public static void Multiply(int n, float s, FloatDataBlock x, int xStride) {
			int xOffset = AdjustVectorOffset(n, xStride, x.Offset);
			sscal(ref n, ref s, ref x.Data[xOffset],ref xStride);
		}

		/// <summary>
		/// Computes yi = s*xi
		/// for i = 0,...,n-1 where x and y are FloatDataBlock objects.
		/// </summary>
		public static void Multiply(
			int n, 
			float s, 
			FloatDataBlock x, 
			int xStride, 
			FloatDataBlock y,
			int yStride) {
			int xOffset = AdjustVectorOffset(n, xStride, x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride, y.Offset);
			scopy(ref n, ref x.Data[xOffset], ref xStride, ref y.Data[yOffset], ref yStride);
			// Copying before scaling leaves x unchanged and writes s*x only into y.
			sscal(ref n, ref s, ref y.Data[yOffset], ref yStride);
		}

		/// <summary>
		/// Computes zi = xi*yi for i = 0,...,n-1
		/// where x, y, and z are FloatDataBlock objects.
		/// </summary>
		public static void Multiply(
			int n, 
			FloatDataBlock x, 
			int xStride, 
			FloatDataBlock y, 
			int yStride, 
			FloatDataBlock z,
			int zStride) {
			int p = 0;
			int q = 0;
			int r = 0;
			for (int i = 0; i < n; i++) {
				z[r] = x[p]*y[q];
				p += xStride;
				q += yStride;
				r += zStride;
			}
		}

		/// <summary>
		/// Computes xi = xi/yi for i = 0,...,n-1
		/// where x and y are FloatDataBlock objects.
		/// </summary>
		public static void Divide(
			int n, 
			FloatDataBlock x, 
			int xStride, 
			FloatDataBlock y, 
			int yStride) {
			int p = 0;
			int q = 0;
			for (int i = 0; i < n; i++) {
				x[p] = x[p]/y[q];
				p += xStride;
				q += yStride;
			}
		}

		/// <summary>
		/// Computes zi = xi/yi for i = 0,...,n-1
		/// where x, y, and z are FloatDataBlock objects.
		/// </summary>
		public static void Divide(
			int n, 
			FloatDataBlock x, 
			int xStride, 
			FloatDataBlock y, 
			int yStride, 
			FloatDataBlock z,
			int zStride) {
			int p = 0;
			int q = 0;
			int r = 0;
			for (int i = 0; i < n; i++) {
				z[r] = x[p]/y[q];
				p += xStride;
				q += yStride;
				r += zStride;
			}                
		}

		/// <summary>
		/// Sums the values in a FloatDataBlock and returns the result.
		/// </summary>
		public static float Sum(int n, FloatDataBlock x, int stride) {
			float sum = 0;
			int p = 0;
			for (int i = 0; i < n; i++) {
				sum += x[p];
				p += stride;
			}
			return sum;
		}

		/// <summary>
		/// Cumalatively sums the values on this FloatDataBlock and writes
		/// them to a DataBlock of the same length.
		/// </summary>
		public static void CumulativeSum(int n, FloatDataBlock x, int stride, FloatDataBlock y) {
			int p = 0;
			// y is written contiguously (p steps by 1) while x is read with the given stride. For
			// example, x = {1, _, 2, _, 3} with stride 2 gives y = {1, 3, 6}. At least one element
			// is required, because x[0] and y[0] are read before the loop.
			y[p] = x[0];
			int q = 0;
			float a;
			for (int i = 1; i < n; i++) {
				q += stride;
				a = y[p];
				++p;
				y[p] = x[q] + a;
			}
		}

		/// <summary>
		/// Computes the differences between consecutive values in a
		/// FloatDataBlock and writes them to a DataBlock of the same length.
		/// </summary>
		public static void Delta(int n, FloatDataBlock x, int stride, FloatDataBlock y) {
			int p = 0;
			// The first output is the first input itself, so y has n entries with y[i] = x[i] -
			// x[i-1] for i >= 1. For example, {1, 4, 9} gives {1, 3, 5}. y is indexed
			// contiguously.
			y[0] = x[0];
			for (int i = 1; i < n; i++) {
				y[i] = x[p + stride] - x[p];
				p += stride;
			}
		}

		/// <summary>
		/// Returns the index of the maximum value in this DataBlock.
		/// </summary>
		public static int MaxIndex(int n, FloatDataBlock x, int stride) {
			int maxIdx = 0;
			int p = 0;
			// Seeding with the first element means n must be at least 1. A strict greater-than
			// keeps the first index among equal maxima.
			float max = x[p];
			for (int i = 1; i < n; i++) {
				p += stride;
				if (x[p] > max) {
					maxIdx = i;
					max = x[p];
				}
			}
			return maxIdx;
		}

		/// <summary>
		/// Returns the maximum value in this DataBlock.
		/// </summary>
		public static float MaxValue(int n, FloatDataBlock x, int stride) {
			int p = 0;
			float max = x[p];
			for (int i = 1; i < n; i++) {
				p += stride;
				if (x[p] > max) {
					max = x[p];
				}
			}
			return max;
		}

		/// <summary>
		/// Returns the index of the minimum value in this DataBlock.
		/// </summary>
		public static int MinIndex(int n, FloatDataBlock x, int stride) {
			int minIdx = 0;
			int p = 0;
			float min = x[p];
			for (int i = 1; i < n; i++) {
				p += stride;
				if (x[p] < min) {
					minIdx = i;
					min = x[p];
				}
			}
			return minIdx;
		}

		/// <summary>
		/// Returns the minimum value in a view into a FloatDataBlock.
		/// </summary>
		public static float MinValue(int n, FloatDataBlock x, int stride) {
			int p = 0;
			float min = x[p];
			for (int i = 1; i < n; i++) {
				p += stride;
				if (x[p] < min) {
					min = x[p];
				}
			}
			return min;
		}

		/// <summary>
		/// Returns index of the maximum value in this DataBlock, <b>ignoring</b>
		/// <c>float.NaN</c> values.
		/// </summary>
		/// <remarks>Returns -1 if there are no non <c>float.NaN</c> values.</remarks>
		public static int NaNMaxIndex(int n, FloatDataBlock x, int stride) {
			int maxIdx = -1; 
			int p = 0;
			// Starting from MinValue with index -1 means an all-NaN or empty input returns -1.
			float max = float.MinValue;
			for (int i = 0; i < n; i++) {
				if (!float.IsNaN(x[p]))
					if (x[p] > max) {
						maxIdx = i;
						max = x[p];
					}
				p += stride;
			}
			return maxIdx;
		}

		/// <summary>
		/// Returns maximum value in this DataBlock, <b>ignoring</b>
		/// <c>float.NaN</c> values.
		/// </summary>
		public static float NaNMaxValue(int n, FloatDataBlock x, int stride) {
			int p = 0;
			// The seed may be NaN. The IsNaN(max) test lets the first non-NaN value replace it, so
			// only an all-NaN input returns NaN.
			float max = x[p];
			float val;
			for (int i = 1; i < n; i++) {
				p += stride;
				val = x[p];
				if (!float.IsNaN(val)) {
					if (float.IsNaN(max) || val > max) {
						max = val;
					}
				}
			}
			return max;
		}

		/// <summary>
		/// Returns index of the minimum value in this DataBlock, ignoring float.NaN values.
		/// </summary>
		/// <remarks>Returns -1 if there are no non <c>float.NaN</c> values.</remarks>
		public static int NaNMinIndex(int n, FloatDataBlock x, int stride) {
			int minIdx = -1;
			int p = 0;
			float min = float.MaxValue;
			for (int i = 0; i < n; i++) {
				if (!float.IsNaN(x[p]))
					if (x[p] < min) {
						minIdx = i;
						min = x[p];
					}
				p += stride;
			}
			return minIdx;
		}

		/// <summary>
		/// Returns minimum value in this DataBlock, ignoring <c>float.NaN</c>
		/// values.
		/// </summary>
		/// <remarks>Returns <c>float.NaN</c> if there are no non
		/// <c>float.NaN</c> values.</remarks>
		public static float NaNMinValue(int n, FloatDataBlock x, int stride) {
			int p = 0;
			float min = x[p];
			float val;
			for (int i = 1; i < n; i++) {
				p += stride;
				val = x[p];
				if (!float.IsNaN(val)) {
					if (float.IsNaN(min) || val < min) {
						min = val;
					}
				}
			}
			return min;
		}

		/// <summary>
		/// Returns the product of the values in this FloatDataBlock.
		/// </summary>
		public static float Product(int n, FloatDataBlock x, int stride) {
			int p = 0;
			// The seed is the first element, so n must be at least 1. For n = 1 the element itself
			// is returned.
			float product = x[0];
			for (int i = 1; i < n; i++) {
				p += stride;
				product *= x[p];
			}
			return product;
		}

		/// <summary>
		/// Returns sum of the squared differences from the Mean for all elements in the
		/// this FloatDataBlock.
		/// </summary>
		/// <remarks><para>The variance computed in this way is sometimes referred to as the 
		/// 'sum of squares'; and should be divided by the vector length ('N') to get the
		/// traditional definition used in statistics (the 'population variance'), or by
		/// 'N-1' to get the 'sample variance'.</para>
		/// <para>This method implements an unbiased one-pass algorithm to compute
		/// the 'sum of squares' quantity.  See D. Knuth, <i>The Art of Computer
		/// Programming, Vol 2: Seminumerical Algorithms, 2e</i>, 1981, pg 232.</para>
		/// </remarks>
		public static float SumOfSquares(int n, FloatDataBlock x, int stride) {
			double sqr = 0;
			double mean = 0;
			float t;
			int p = 0;
			for (int i = 0; i < n; i++) {
				t = x[p];
				mean += t;
				sqr += t * t;
				p += stride;
			}
			// sum(t^2) - (sum t)^2 / n is the sum of squared deviations. For example, {1, 2, 3}
			// gives 14 - 36/3 = 2. The sums are kept in double to limit cancellation, and n = 0
			// gives 0/0 = NaN.
			return (float)(sqr - mean * mean / n);
		}

		/// <summary>
		/// Returns the variance for this FloatDataBlock view.
		/// </summary>
		/// <remarks>
		/// <para>This variance computed by this method is the 'population' variance; i.e.
		/// the sum of squares divided by 'N'.  For sample variance, divide the
		/// sum of squares by 'N-1'; i.e. use <see cref="SumOfSquares(int, FloatDataBlock, int)"/>.</para>
		/// </remarks>
		public static float Variance(int n, FloatDataBlock x, int stride) {
			// For example, {1, 2, 3} gives 2 / 3. n = 0 yields NaN.
			return SumOfSquares(n, x, stride) / n;
		}

		/// <summary>
		/// Returns the count the number of non <c>float.NaN</c> values in this
		/// FloatDataBlock.
		/// </summary>
		public static int NaNCount(int n, FloatDataBlock x, int stride) {
			int count = 0;
			// Walks exactly n elements by stride, so the count covers only the requested view.
			for (int i = 0, k = 0; k < n; i += stride, k++) {
				if (!float.IsNaN(x[i])) {
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Returns the sum of the values in this FloatDataBlock, ignoring
		/// <c>float.NaN</c> values.
		/// </summary>
		/// <remarks>Returns 0 if cannot find non <c>float.NaN</c> values.</remarks>
		public static float NaNSum(int n, FloatDataBlock x, int stride) {
			float sum = 0;
			// Also walks n strided elements, as NaNCount does. An all-NaN view sums to 0.
			for (int i = 0, k = 0; k < n; i += stride, k++) {
				if (!float.IsNaN(x[i])) {
					sum += x[i];
				}
			}
			return sum;
		}

		/// <summary>
		/// Returns the mean of the values in this FloatDataBlock, ignoring
		/// <c>float.NaN</c> values.
		/// </summary>
		public static float NaNMean(int n, FloatDataBlock x, int stride) {
			float sum = 0;
			int count = 0;
			for (int i = 0, k = 0; k < n; i += stride, k++) {
				if (!float.IsNaN(x[i])) {
					sum += x[i];
					count++;
				}
			}
			// With no non-NaN values, count is 0 and the result is 0/0 = NaN.
			return sum/count;
		}

		/// <summary>
		/// Returns sum of the squared differences from the Mean for all elements in the
		/// this FloatDataBlock.
		/// </summary>
		/// <remarks><para>The variance computed in this way is sometimes referred to as the 
		/// 'sum of squares'; and should be divided by the vector length ('N') to get the
		/// traditional definition used in statistics (the 'population variance'), or by
		/// 'N-1' to get the 'sample variance'.</para>
		/// <para>This method implements an unbiased one-pass algorithm to compute
		/// the 'sum of squares' quantity.  See D. Knuth, <i>The Art of Computer
		/// Programming, Vol 2: Seminumerical Algorithms, 2e</i>, 1981, pg 232.</para>
		/// </remarks>
		public static float NaNSumOfSquares(
			int n, 
			FloatDataBlock x, 
			int stride) {
			double sqr = 0;
			double mean = 0;
			int count = 0;
			float t;
			int p = 0;
			for (int i = 0; i < n; i++) {
				t = x[p];
				if (!float.IsNaN(t)) {
					mean += t;
					sqr += t * t;
					count++;
				}
				p += stride;
			}
			// Only non-NaN entries count, so the divisor is their number. For example, {1, NaN, 3}
			// gives 10 - 16/2 = 2.
			return (float)(sqr - mean * mean / count);
		}

		/// <summary>
		/// Returns the variance for this FloatDataBlock.
		/// </summary>
		/// <remarks>
		/// <para>This variance computed by this method is the 'population' variance; i.e.
		/// the sum of squares divided by 'N'.  For sample variance, divide the
		/// sum of squares by 'N-1'; i.e. use <see cref="NaNSumOfSquares(int, FloatDataBlock, int)"/>.</para>
		/// </remarks>
		public static float NaNVariance(int n, FloatDataBlock x, int stride) {
			// The mean is computed first so that deviations are squared directly (a two-pass
			// variance), dividing by the count of non-NaN entries.
			float avg = NaNMean(n, x, stride);
			float sqr = 0;
			float diff = 0;
			int count = 0;
			float t;
			int p = 0;
			for (int i = 0; i < n; i++) {
				t = x[p];
				if (!float.IsNaN(t)) {
					diff = x[p] - avg;
					sqr += diff * diff;
					count++;
				}
				p += stride;
			}
			return sqr / count;
		}

		#endregion // Methods for Numerical Class

		#region Methods for the Numerical Class

		/// <summary>paramater order for Fortran-interoped 'dcopy'
		/// Copy values from one array to another.
		/// </summary>
		/// <param name="n">Number of values to copy.</param>
		/// <param name="x">Source DoubleDataBlock.</param>
		/// <param name="xOffset">Offset to first value in the source array.</param>
		/// <param name="xStride">Stride through the source array.</param>
		/// <param name="y">Target DoubleDataBlock.</param>
		/// <param name="yOffset">Offset to first value in the target array.</param>
		/// <param name="yStride">Stride through the target array.</param>
		public static void copy(
			int             n, 
			DoubleDataBlock x,
			int             xOffset,
			int             xStride, 
			DoubleDataBlock y,
			int             yOffset,
			int             yStride) {
			if (n <= 0) {
				return;
			}
			xOffset += AdjustVectorOffset(n, xStride, x.Offset);
			yOffset += AdjustVectorOffset(n, yStride, y.Offset);
			dcopy(ref n, ref x.Data[xOffset], ref xStride, ref y.Data[yOffset], ref yStride);
		}

		/// <summary>see LAPACK 'dcopy'
		/// Copies values from one array to another.
		/// </summary>
		/// <param name="n">Number of values to copy.</param>
		/// <param name="x">Source DoubleDataBlock.</param>
		/// <param name="xStride">Stride through the source array.</param>
		/// <param name="y">Target DoubleDataBlock.</param>
		/// <param name="yStride">Stride through the target array.</param>
		public static void copy(int n, DoubleDataBlock x, int xStride, DoubleDataBlock y, int yStride) {
			if (n <= 0) {
				return;
			}
			int xOffset = AdjustVectorOffset(n, xStride,  x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride,  y.Offset);
			dcopy(ref n, ref x.Data[xOffset], ref xStride, ref y.Data[yOffset], ref yStride);
		}

		/// <summary>see LAPACK 'daxpy'
		/// Computes y = ax + y where ax and y are parameters and x and y 
		/// are DoubleDataBlock objects.
		/// </summary>
		public static void axpy(
			int n, 
			double a, 
			DoubleDataBlock x, 
			int xStride, 
			DoubleDataBlock y, 
			int yStride) {
			if (n < 1) {
				return;
			}
			int xOffset = AdjustVectorOffset(n, xStride, x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride, y.Offset);
			daxpy(ref n, ref a, ref x.Data[xOffset], ref xStride, ref y.Data[yOffset],ref yStride);
		}

		/// <summary>see LAPACK 'dscal'.
		/// dscal scales a vector by a constant.  Uses unrolled loops.
		/// </summary>
		public static void Scale(int n, double a, DoubleDataBlock x, int xStride) {
			// sscal/dscal with n < 1 is skipped before indexing, so an empty block is never
			// dereferenced.
			if (n < 1) {
				return;
			}
			int xOffset = AdjustVectorOffset(n, xStride,  x.Offset);
			dscal(ref n, ref a, ref x.Data[xOffset], ref xStride);
		}

		/// <summary>see LAPACK 'ddot'
		/// Compute the dot product of two DoubleDataBlocks.
		/// </summary>
		public static double dot(int n, DoubleDataBlock x, int xStride, DoubleDataBlock y, int yStride) {
			int xOffset = AdjustVectorOffset(n, xStride,  x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride,  y.Offset);
			return ddot(ref n, ref x.Data[xOffset], ref xStride, ref y.Data[yOffset], ref yStride);
		}

		/// <summary>see LAPACK 'idamax'.
		/// Returns index of element with the maximum absolute value in x
		/// </summary>
		public static int amax(int n, DoubleDataBlock x, int xStride) {
			int xOffset = AdjustVectorOffset(n, xStride, x.Offset);
			int index = idamax(ref n, ref x.Data[xOffset], ref xStride);
			return (index-1);
		}


		/// <summary>
		/// 1D blas amax, which computes the index of the element with
		/// the maximum absolue value.
		/// </summary>
		public static int amax(int n, double [] x) {
			// A fixed unit stride means x is treated as contiguous from index 0.
			int one = 1;
			int index = idamax(ref n, ref x[0],ref one);
			return (index-1);
		}

		/// <summary>
		/// Retrieves index of the minimum value in this DataBlock.  Works on absolute value.
		/// </summary>
		/// <param name="n">Length of a vector having one element in each segment.</param>
		/// <param name="x">DataBlock to get the minimum from.</param>
		/// <param name="xStride">Number of elements between successive values.</param>
		/// <returns>index of the minimum value in this DataBlock.</returns>
		public static int amin(int n, DoubleDataBlock x, int xStride) {
			AdjustVectorOffset(n, xStride,  x.Offset);
			double tmp;
			double nm = double.MaxValue;
			int ip = 0;
			int p = 0;
			for (int i = 0; i < n; i++) {
				tmp = (x[p]>=0) ? x[p] : -x[p];
				if (tmp < nm) {
					nm = tmp;
					ip = i;
				}
				p += xStride;
			}
			return ip;
		}

		/// <summary>
		/// Retrieves index of the minimum value in a vector.  Works on absolute value.
		/// </summary>
		/// <param name="n">Length of a vector.</param>
		/// <param name="x">Array to get the minimum from.</param>
		/// <returns>index of the minimum value .</returns>
		public static int amin(int n, double[] x) {
			double tmp;
			double nm = double.MaxValue;
			int ip = 0;
			// Ties keep the first index. n <= 0 returns 0.
			for (int i = 0, p = 0; i < n; i++, p++) {
				tmp = (x[p]>=0) ? x[p] : -x[p];
				if (tmp < nm) {
					nm = tmp;
					ip = i;
				}
			}
			return ip;
		}

		/// <summary>see LAPACK 'dasum'
		/// routine to take the absolute value sum of values in a DoubleDataBlock.
		/// </summary>
		/// <param name="n">Length of a vector having one element in each segment.</param>
		/// <param name="x">DataBlock to take absolute value sum of.</param>
		/// <param name="xStride">Number of elements between successive values.</param>
		public static double asum(int n, DoubleDataBlock x, int xStride) {
			int xOffset = AdjustVectorOffset(n, xStride,  x.Offset);
			return dasum(ref n, ref x.Data[xOffset], ref xStride);
		}

		/// <summary>
		/// Computes the the absolute sum of the array elements.
		/// </summary>
		/// <param name="n">Length of vector.</param>
		/// <param name="x">Array.</param>
		/// <returns>Sum of the absolute values of the elements.</returns>
		public static double asum(int n, double[] x) {
			int stride = 1;
			return dasum(ref n, ref x[0], ref stride);
		}

		/// <summary>
		/// Computes the the 2-norm of an array.
		/// </summary>
		/// <param name="n">Length of vector.</param>
		/// <param name="x">Array.</param>
		/// <returns>The 2-norm (sqrt( sum( x[i]*x[i] ) ) of an array. </returns>
		public static double nrm2(int n, double[] x) {
			int stride = 1;
			return dnrm2(ref n, ref x[0], ref stride);
		}

		/// <summary>
		/// Computes yi = xi + yi (restricted to 1 if x and y are the same array)
		/// for i = 0,...,n-1 where x and y are DoubleDataBlock objects.
		/// </summary>
		public static void Add(int n, DoubleDataBlock x, int xStride, DoubleDataBlock y, int yStride) {
			int xOffset = AdjustVectorOffset(n, xStride,  x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride,  y.Offset);
			double a = 1;
			daxpy(ref n, ref a, ref x.Data[xOffset], ref xStride, ref y.Data[yOffset], ref yStride);
		}

		/// <summary>
		/// Computes zi = xi + yi
		/// for i = 0,...,n-1 where x, y and z are DoubleDataBlock objects.
		/// </summary>
		public static void Add(
			int n, 
			DoubleDataBlock x,
			int xStride,
			DoubleDataBlock y,
			int yStride,
			DoubleDataBlock z,
			int zStride) {
			int xOffset = AdjustVectorOffset(n, xStride,  x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride,  y.Offset);
			int zOffset = AdjustVectorOffset(n, zStride,  z.Offset);
			double a = 1;
			dcopy(ref n, ref y.Data[yOffset], ref yStride, ref z.Data[zOffset], ref zStride);
			daxpy(ref n, ref a, ref x.Data[xOffset], ref xStride, ref z.Data[zOffset], ref zStride);
		}

		/// <summary>
		/// Computes xi = xi - yi (restricted to 1 if x and y are the same array)
		/// for i = 0,...,n-1 where x and y are DoubleDataBlock objects.
		/// </summary>
		public static void Subtract(int n, DoubleDataBlock x, int xStride, DoubleDataBlock y, int yStride) {
			int xOffset = AdjustVectorOffset(n, xStride,  x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride,  y.Offset);
			double a = -1;
			daxpy(ref n, ref a, ref y.Data[yOffset], ref yStride, ref x.Data[xOffset], ref xStride);
		}

		/// <summary>
		/// Computes zi = xi - yi
		/// for i = 0,...,n-1 where x and y are DoubleDataBlock objects.
		/// </summary>
		public static void Subtract(
			int n, 
			DoubleDataBlock x, 
			int xStride,  
			DoubleDataBlock y, 
			int yStride,
			DoubleDataBlock z,
			int zStride) {
			int xOffset = AdjustVectorOffset(n, xStride,  x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride,  y.Offset);
			int zOffset = AdjustVectorOffset(n, zStride,  z.Offset);
			double a = -1;
	
			// Have to be careful on the case when y and z are the same
			// First copy xi into zi and then update zi.
			dcopy(ref n, ref x.Data[xOffset], ref xStride, ref z.Data[zOffset], ref zStride);
			daxpy(ref n, ref a, ref y.Data[yOffset], ref yStride, ref z.Data[zOffset], ref zStride);
		}

		/// <summary>
		/// Computes xi = -xi
		/// for i = 0,...,n-1 where x is a DoubleDataBlock object.
		/// </summary>
		public static void Negate(int n, DoubleDataBlock x, int xStride) {
			Multiply(n, -1.0, x, xStride);
		}

		/// <summary>
		/// Computes yi = -xi
		/// for i = 0,...,n-1 where x and y are DoubleDataBlock objects.
		/// </summary>
		public static void Negate(int n, DoubleDataBlock x, int xStride, DoubleDataBlock y, int yStride) {
			Multiply(n, -1.0, x, xStride,  y, yStride);
		}

		/// <summary>
		/// Increments elements by 1.
		/// for i = 0,...,n-1 where x is a DoubleDataBlock object.
		/// </summary>
		public static void Increment(int n, DoubleDataBlock x, int stride) {
			int p = 0;
			for (int i = 0; i < n; i++) {
				++x[p];
				p += stride;
			}
		}

		/// <summary>
		/// Decrements elements by 1.
		/// for i = 0,...,n-1 where x is a DoubleDataBlock object.
		/// </summary>
		public static void Decrement(int n, DoubleDataBlock x, int stride) {
			int p = 0;
			for (int i = 0; i < n; i++) {
				--x[p];
				p += stride;
			}
		}

		/// <summary>
		/// Computes xi = s*xi
		/// for i = 0,...,n-1 where x is a DoubleDataBlock object.
		/// </summary>
		public static void Multiply(int n, double s, DoubleDataBlock x, int xStride) {
			int xOffset = AdjustVectorOffset(n, xStride, x.Offset);
			dscal(ref n, ref s, ref x.Data[xOffset],ref xStride);
		}

		/// <summary>
		/// Computes yi = s*xi
		/// for i = 0,...,n-1 where x and y are DoubleDataBlock objects.
		/// </summary>
		public static void Multiply(
			int n, 
			double s, 
			DoubleDataBlock x, 
			int xStride, 
			DoubleDataBlock y,
			int yStride) {
			int xOffset = AdjustVectorOffset(n, xStride, x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride, y.Offset);
			dcopy(ref n, ref x.Data[xOffset], ref xStride, ref y.Data[yOffset], ref yStride);
			dscal(ref n, ref s, ref y.Data[yOffset], ref yStride);
		}

		/// <summary>
		/// Computes yi = xi*yi for i = 0,...,n-1
		/// where x and y are DoubleDataBlock objects.
		/// </summary>
		public static void Multiply(
			int n, 
			DoubleDataBlock x, 
			int xStride, 
			DoubleDataBlock y, 
			int yStride) {
			int p = 0;
			int q = 0;
			for (int i = 0; i < n; i++) {
				y[q] *= x[p];
				p += xStride;
				q += yStride;
			}
		}

		/// <summary>
		/// Computes zi = xi*yi for i = 0,...,n-1
		/// where x, y, and z are DoubleDataBlock objects.
		/// </summary>
		public static void Multiply(
			int n, 
			DoubleDataBlock x, 
			int xStride, 
			DoubleDataBlock y, 
			int yStride, 
			DoubleDataBlock z,
			int zStride) {
			int p = 0;
			int q = 0;
			int r = 0;
			for (int i = 0; i < n; i++) {
				z[r] = x[p]*y[q];
				p += xStride;
				q += yStride;
				r += zStride;
			}
		}

		/// <summary>
		/// Computes xi = xi/yi for i = 0,...,n-1
		/// where x and y are DoubleDataBlock objects.
		/// </summary>
		public static void Divide(
			int n, 
			DoubleDataBlock x, 
			int xStride,  
			DoubleDataBlock y, 
			int yStride) {
			int p = 0;
			int q = 0;
			for (int i = 0; i < n; i++) {
				x[p] /= y[q];
				p += xStride;
				q += yStride;
			}
		}

		/// <summary>
		/// Computes zi = xi/yi for i = 0,...,n-1
		/// where x, y, and z are DoubleDataBlock objects.
		/// </summary>
		public static void Divide(
			int n, 
			DoubleDataBlock x, 
			int xStride, 
			DoubleDataBlock y, 
			int yStride, 
			DoubleDataBlock z,
			int zStride) {
			int p = 0;
			int q = 0;
			int r = 0;
			for (int i = 0; i < n; i++) {
				z[r] = x[p]/y[q];
				p += xStride;
				q += yStride;
				r += zStride;
			}                
		}

		/// <summary>
		/// Sums the values in a DoubleDataBlock and returns the result.
		/// </summary>
		public static double Sum(int n, DoubleDataBlock x, int stride) {
			double sum = 0;
			int p = 0;
			for (int i = 0; i < n; i++) {
				sum += x[p];
				p += stride;
			}
			return sum;
		}

		/// <summary>
		/// Cumalatively sums the values on this DoubleDataBlock and writes
		/// them to a DataBlock of the same length.
		/// </summary>
		public static void CumulativeSum(int n, DoubleDataBlock x, int stride, DoubleDataBlock y) {
			int p = 0;
			y[p] = x[0];
			int q = 0;
			double tmp;
			for (int i = 1; i < n; i++) {
				tmp = y[p];
				++p;
				q += stride;
				y[p] = x[q] + tmp;
			}
		}

		/// <summary>
		/// Computes the differences between consecutive values in a
		/// DoubleDataBlock and writes them to a DataBlock of the same length.
		/// </summary>
		public static void Delta(int n, DoubleDataBlock x, int stride, DoubleDataBlock y) {
			int p = 0;
			y[0] = x[0];
			for (int i = 1; i < n; i++) {
				y[i] = x[p + stride] - x[p];
				p += stride;
			}
		}

		/// <summary>
		/// Returns the index of the maximum value in this DataBlock.
		/// </summary>
		public static int MaxIndex(int n, DoubleDataBlock x, int stride) {
			int maxIdx = 0;
			int p = 0;
			double max = x[p];
			for (int i = 1; i < n; i++) {
				p += stride;
				if (x[p] > max) {
					maxIdx = i;
					max = x[p];
				}
			}
			return maxIdx;
		}

		/// <summary>
		/// Returns the maximum value in this DataBlock.
		/// </summary>
		public static double MaxValue(int n, DoubleDataBlock x, int stride) {
			int p = 0;
			double max = x[p];
			for (int i = 1; i < n; i++) {
				p += stride;
				if (x[p] > max) {
					max = x[p];
				}
			}
			return max;
		}

		/// <summary>
		/// Returns the index of the minimum value in this DataBlock.
		/// </summary>
		public static int MinIndex(int n, DoubleDataBlock x, int stride) {
			int minIdx = 0;
			int p = 0;
			double min = x[p];
			for (int i = 1; i < n; i++) {
				p += stride;
				if (x[p] < min) {
					minIdx = i;
					min = x[p];
				}
			}
			return minIdx;
		}

		/// <summary>
		/// Returns the minimum value in a view into a DoubleDataBlock.
		/// </summary>
		public static double MinValue(int n, DoubleDataBlock x, int stride) {
			int p = 0;
			double min = x[p];
			for (int i = 1; i < n; i++) {
				p += stride;
				if (x[p] < min) {
					min = x[p];
				}
			}
			return min;
		}

		/// <summary>
		/// Returns index of the maximum value in this DataBlock, ignoring double.NaN values.
		/// </summary>
		public static int NaNMaxIndex(int n, DoubleDataBlock x, int stride) {
			int maxIdx = -1;
			int p = 0;
			double max = double.MinValue;
			for (int i = 0; i < n; i++) {
				if (!double.IsNaN(x[p])) {
					if (x[p] > max) {
						maxIdx = i;
						max = x[p];
					}
				}
				p += stride;
			}
			return maxIdx;
		}

		/// <summary>
		/// Returns maximum value in this DataBlock, ignoring 
		/// <c>double.NaN</c> values.
		/// </summary>
		public static double NaNMaxValue(int n, DoubleDataBlock x, int stride) {
			int p = 0;
			double max = x[p];
			double val;
			for (int i = 1; i < n; i++) {
				p += stride;
				val = x[p];
				if (!double.IsNaN(val)) {
					if (double.IsNaN(max) || val > max) {
						max = val;
					}
				}
			}
			return max;
		}

		/// <summary>
		/// Returns index of the minimum value in this DataBlock, ignoring
		/// <c>double.NaN</c> values.
		/// </summary>
		/// <remarks>Returns -1 if there are no non <c>double.NaN</c> values.</remarks>
		public static int NaNMinIndex(int n, DoubleDataBlock x, int stride) {
			int minIdx = -1;
			int p = 0;
			double min = double.MaxValue;
			for (int i = 0; i < n; i++) {
				if (!double.IsNaN(x[p]))
					if (x[p] < min) {
						minIdx = i;
						min = x[p];
					}
				p += stride;
			}
			return minIdx;
		}

		/// <summary>
		/// Returns minimum value in DataBlock, ignoring 
		/// <c>double.NaN</c> values.
		/// </summary>
		/// <remarks>Returns <c>double.NaN</c> if there are no non
		/// <c>double.NaN</c> values.</remarks>
		public static double NaNMinValue(int n, DoubleDataBlock x, int stride) {
			int p = 0;
			double min = x[p];
			double val;
			for (int i = 1; i < n; i++) {
				p += stride;
				val = x[p];
				if (!double.IsNaN(val)) {
					if (double.IsNaN(min) || val < min) {
						min = val;
					}
				}
			}
			return min;
		}

		/// <summary>
		/// Returns the product of the values in this DoubleDataBlock.
		/// </summary>
		public static double Product(int n, DoubleDataBlock x, int stride) {
			int p = 0;
			double product = x[0];
			for (int i = 1; i < n; i++) {
				p += stride;
				product *= x[p];
			}
			return product;
		}

		/// <summary>
		/// Returns sum of the squared differences from the Mean for all elements in the
		/// this DoubleDataBlock.
		/// </summary>
		/// <remarks><para>The variance computed in this way is sometimes referred to as the 
		/// 'sum of squares'; and should be divided by the vector length ('N') to get the
		/// traditional definition used in statistics (the 'population variance'), or by
		/// 'N-1' to get the 'sample variance'.</para>
		/// <para>This method implements an unbiased one-pass algorithm to compute
		/// the 'sum of squares' quantity.  See D. Knuth, <i>The Art of Computer
		/// Programming, Vol 2: Seminumerical Algorithms, 2e</i>, 1981, pg 232.</para>
		/// </remarks>
		public static double SumOfSquares(int n, DoubleDataBlock x, int stride) {
			double sqr = 0;
			double mean = 0;
			double t;
			int p = 0;
			for (int i = 0; i < n; i++) {
				t = x[p];
				mean += t;
				sqr += t * t;
				p += stride;
			}
			// For example, {2, 4} gives 20 - 36/2 = 2.
			return (sqr - mean * mean / n);
		}

		/// <summary>
		/// Returns sum of the squared differences from the Mean for all elements in the
		/// given vector.
		/// </summary>
		/// <param name="data">Vector.</param>
		/// <returns>Sum of the squared differences from the Mean.</returns>
		/// <remarks><para>The variance computed in this way is sometimes referred to as the 
		/// 'sum of squares'; and should be divided by the vector length ('N') to get the
		/// traditional definition used in statistics (the 'population variance'), or by
		/// 'N-1' to get the 'sample variance'.</para>
		/// <para>This method implements an unbiased one-pass algorithm to compute
		/// the 'sum of squares' quantity.  See D. Knuth, <i>The Art of Computer
		/// Programming, Vol 2: Seminumerical Algorithms, 2e</i>, 1981, pg 232.</para>
		/// </remarks>
		public static double SumOfSquares(double[] data) {
			int n = data.Length;
			double sqr = 0;
			double mean = 0;
			double t;
			for (int i = 0, p = 0; i < n; i++, p++) {
				t = data[p];
				mean += t;
				sqr += t * t;
			}
			// Uses the whole array, so an empty array gives 0/0 = NaN.
			return (sqr - mean * mean / n);
		}

		/// <summary>
		/// Returns the variance for this DoubleDataBlock.
		/// </summary>
		/// <remarks>
		/// <para>This variance computed by this method is the 'population' variance; i.e.
		/// the sum of squares divided by 'N'.  For sample variance, divide the
		/// sum of squares by 'N-1'; i.e. use <see cref="SumOfSquares(int, DoubleDataBlock, int)"/>.</para>
		/// </remarks>
		public static double Variance(int n, DoubleDataBlock x, int stride) {
			return SumOfSquares(n, x, stride) / n;
		}

		/// <summary>
		/// Returns the count the number of non <c>double.NaN</c> values in this
		/// <see cref="DoubleDataBlock"/>.
		/// </summary>
		public static int NaNCount(int n, DoubleDataBlock x, int stride) {
			int count = 0;
			int p = 0;
			// Visits exactly n strided elements.
			for (int i = 0; i < n; i++) {
				if (!double.IsNaN(x[p])) {
					count++;
				}
				p += stride;
			}
			return count;
		}

		/// <summary>
		/// Returns the sum of the values in this DataBlock, <b>ignoring</b>
		/// <c>double.NaN</c> values.
		/// </summary>
		public static double NaNSum(int n, DoubleDataBlock x, int stride) {
			double sum = 0;
			int p = 0;
			for (int i = 0; i < n; i++) {
				if (!double.IsNaN(x[p])) {
					sum += x[p];
				}
				p += stride;
			}
			return sum;
		}

		/// <summary>
		/// Returns the mean of the values in this DataBlock, <b>ignoring</b>
		/// <c>double.NaN</c> values.
		/// </summary>
		public static double NaNMean(int n, DoubleDataBlock x, int stride) {
			double sum = 0;
			int count = 0;
			int p = 0;
			for (int i = 0; i < n; i++) {
				if (!double.IsNaN(x[p])) {
					sum += x[p];
					count++;
				}
				p += stride;
			}
			// With no non-NaN values the result is 0/0 = NaN.
			return sum/count;
		}

		/// <summary>
		/// Returns sum of the squared differences from the Mean for all elements in the
		/// this DataBlock.
		/// </summary>
		/// <remarks><para>The variance computed in this way is sometimes referred to as the 
		/// 'sum of squares'; and should be divided by the vector length ('N') to get the
		/// traditional definition used in statistics (the 'population variance'), or by
		/// 'N-1' to get the 'sample variance'.</para>
		/// <para>This method implements an unbiased one-pass algorithm to compute
		/// the 'sum of squares' quantity.  See D. Knuth, <i>The Art of Computer
		/// Programming, Vol 2: Seminumerical Algorithms, 2e</i>, 1981, pg 232.
		/// </para>
		/// </remarks>
		public static double NaNSumOfSquares(int n, DoubleDataBlock x, int stride) {
			double sqr = 0;
			double mean = 0;
			int count = 0;
			double t;
			int p = 0;
			for (int i = 0; i < n; i++) {
				t = x[p];
				if (!double.IsNaN(t)) {
					mean += t;
					sqr += t * t;
					count++;
				}
				p += stride;
			}
			return (sqr - mean * mean / count);
		}

		/// <summary>
		/// Returns the variance for the values in this DataBlock, <b>ignoring</b> 
		/// <c>double.NaN</c> values.
		/// </summary>
		/// <remarks>
		/// <para>This variance computed by this method is the 'population' variance; i.e.
		/// the sum of squares divided by 'N'.  For sample variance, divide the
		/// sum of squares by 'N-1'; i.e. use <see cref="NaNSumOfSquares(int, DoubleDataBlock, int)"/>.</para>
		/// </remarks>
		public static double NaNVariance(int n, DoubleDataBlock x, int stride) {
			double avg = NaNMean(n, x, stride);
			double sqr = 0;
			double diff = 0;
			int count = 0;
			double t;
			int p = 0;
			for (int i = 0; i < n; i++) {
				t = x[p];
				if (!double.IsNaN(t)) {
					diff = x[p] - avg;
					sqr += diff * diff;
					count++;
				}
				p += stride;
			}
			return sqr / count;
		}

		#endregion // Methods for the Numerical Class

		#region Methods for the NumericalComplex Class

		/// <summary>see LAPACK 'ccopy'
		/// Copies values from one array to another.
		/// </summary>
		/// <param name="n">Number of values to copy.</param>
		/// <param name="x">Source FloatComplexDataBlock.</param>
		/// <param name="xOffset">Offset to first value in the source array.</param>
		/// <param name="xStride">Stride through the source array.</param>
		/// <param name="y">Target FloatComplexDataBlock.</param>
		/// <param name="yOffset">Offset to first value in the target array.</param>
		/// <param name="yStride">Stride through the target array.</param>
		public static void copy(
			int                  n, 
			FloatComplexDataBlock x,
			int                  xOffset,
			int                  xStride, 
			FloatComplexDataBlock y,
			int                  yOffset,
			int                  yStride) {
			if (n <= 0) {
				return;
			}
			xOffset += AdjustVectorOffset(n, xStride, x.Offset);
			yOffset += AdjustVectorOffset(n, yStride, y.Offset);
			ccopy(ref n, ref x.Data[xOffset], ref xStride, ref y.Data[yOffset], ref yStride);
		}

		/// <summary>
		/// Copies values from one array to another.
		/// </summary>
		/// <param name="n">Number of values to copy.</param>
		/// <param name="x">Source FloatComplexDataBlock.</param>
		/// <param name="xStride">Stride through the source array.</param>
		/// <param name="y">Target FloatComplexDataBlock.</param>
		/// <param name="yStride">Stride through the target array.</param>
		public static void copy(int n, FloatComplexDataBlock x, int xStride, FloatComplexDataBlock y, int yStride) {
			if (n <= 0) {
				return;
			}
			int xOffset = AdjustVectorOffset(n, xStride,  x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride,  y.Offset);
			ccopy(ref n, ref x.Data[xOffset], ref xStride, ref y.Data[yOffset], ref yStride);
		}

		/// <summary>
		/// see LAPACK 'caxpy'
		/// Computes y = ax + y where ax and y are parameters and x and y 
		/// are FloatComplexDataBlock objects.
		/// </summary>
		public static void axpy(int n, FloatComplex a, FloatComplexDataBlock x, int xStride, FloatComplexDataBlock y, int yStride) {
			if (n < 1) {
				return;
			}
			int xOffset = AdjustVectorOffset(n, xStride, x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride, y.Offset);
			caxpy(ref n, ref a, ref x.Data[xOffset], ref xStride, ref y.Data[yOffset],ref yStride);
		}

		/// <summary>
		/// see LAPACK 'csscal'
		/// csscal scales a vector by a constant.
		/// </summary>
		public static void scal(int n, float a, FloatComplexDataBlock x, int xStride) {
			int xOffset = AdjustVectorOffset(n, xStride, x.Offset);
			csscal(ref n, ref a, ref x.Data[xOffset], ref xStride);
		}

		/// <summary>
		/// see LAPACK 'cdotu'
		/// Compute the dot product of two FloatComplexDataBlocks.
		/// </summary>
		public static FloatComplex dot(int n, FloatComplexDataBlock x, int xStride, FloatComplexDataBlock y, int yStride) {
			int xOffset = AdjustVectorOffset(n, xStride, x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride, y.Offset);

			// Initialized only so it can be passed by reference; cdotu overwrites it.
			FloatComplex result = new FloatComplex(0.0, 0.0);
			cdotu(ref result, ref n, ref x.Data[xOffset], ref xStride, ref y.Data[yOffset], ref yStride);
			return result;
		}

		/// <summary>
		/// see LAPACK 'cdotc'
		/// Compute the dot product of the complex conjugate of a FloatComplexDataBlock
		/// with another FloatComplexDataBlock
		/// </summary>
		public static FloatComplex conjdot(int n, FloatComplexDataBlock x, int xStride, FloatComplexDataBlock y, int yStride) {
			int xOffset = AdjustVectorOffset(n, xStride, x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride, y.Offset);

			FloatComplex result = new FloatComplex(0.0, 0.0);
			cdotc(ref result, ref n, ref x.Data[xOffset], ref xStride, ref y.Data[yOffset], ref yStride);
			
			return result;
		}

		/// <summary>
		/// see LAPACK 'icamax'.
		/// Returns index of element with the maximum absolute value in
		/// the complex(!) array cx.
		/// </summary>
		public static int amax(int n, FloatComplexDataBlock x, int xStride) {
			int xOffset = AdjustVectorOffset(n, xStride, x.Offset);
			int index = icamax(ref n, ref x.Data[xOffset], ref xStride);
			return (index-1);
		}

		/// <summary>
		/// Retrieves index of the minimum value in this DataBlock.  Works on absolute value.
		/// </summary>
		/// <param name="n">Length of a vector having one element in each segment.</param>
		/// <param name="x">DataBlock to get the minimum from.</param>
		/// <param name="xStride">Number of elements between successive values.</param>
		/// <returns>Index of the minimum value in this DataBlock.</returns>
		public static int amin(int n, FloatComplexDataBlock x, int xStride) {
			AdjustVectorOffset(n, xStride,  x.Offset);
			float tmp;
			float nm = float.MaxValue;
			int ip = 0;
			int p = 0;
			for (int i = 0; i < n; i++) {
				// Magnitudes are compared as |Re| + |Im|, the measure amax uses. For example,
				// 0 + 5i counts as larger than 1 + 0i.
				tmp = Math.Abs(x[p].Real) + Math.Abs(x[p].Imag);
				if (tmp < nm) {
					nm = tmp;
					ip = i;
				}
				p += xStride;
			}
			return ip;
		}

		/// <summary>see LAPACK 'scasum'
		/// Routine to compute the sum of the absolute values of 
		/// a complex array values in a FloatComplexDataBlock.
		/// </summary>
		public static float asum(int n, FloatComplexDataBlock x, int xStride) {
			int xOffset = AdjustVectorOffset(n, xStride, x.Offset);
			return (float)scasum(ref n, ref x.Data[xOffset], ref xStride);
		}

		/// <summary>
		/// see LAPACK 'caxpy'
		/// Computes yi = xi + yi (restricted to 1 if x and y are the same array)
		/// for i = 0,...,n-1 where x and y are FloatComplexDataBlock objects.
		/// </summary>
		public static void Add(int n, FloatComplexDataBlock x, int xStride, FloatComplexDataBlock y, int yStride) {
			int xOffset = AdjustVectorOffset(n, xStride,  x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride,  y.Offset);
			FloatComplex a = new FloatComplex(1.0, 0.0);
			caxpy(ref n, ref a, ref x.Data[xOffset], ref xStride, ref y.Data[yOffset], ref yStride);
		}

		/// <summary>
		/// Computes zi = xi + yi
		/// for i = 0,...,n-1 where x, y and z are FloatComplexDataBlock objects.
		/// </summary>
		public static void Add(
			int n, 
			FloatComplexDataBlock x,
			int xStride,
			FloatComplexDataBlock y,
			int yStride,
			FloatComplexDataBlock z,
			int zStride) {
			int xOffset = AdjustVectorOffset(n, xStride,  x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride,  y.Offset);
			int zOffset = AdjustVectorOffset(n, zStride,  z.Offset);
			FloatComplex a = new FloatComplex(1.0,0.0);
			ccopy(ref n, ref y.Data[yOffset], ref yStride, ref z.Data[zOffset], ref zStride);
			caxpy(ref n, ref a, ref x.Data[xOffset], ref xStride, ref z.Data[zOffset], ref zStride);
		}

		/// <summary>
		/// Computes xi = xi - yi (restricted to 1 if x and y are the same array)
		/// for i = 0,...,n-1 where x and y are FloatComplexDataBlock objects.
		/// </summary>
		public static void Subtract(int n, FloatComplexDataBlock x, int xStride, FloatComplexDataBlock y, int yStride) {
			int xOffset = AdjustVectorOffset(n, xStride,  x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride,  y.Offset);
			FloatComplex a = new FloatComplex(-1.0, 0.0);
			caxpy(ref n, ref a, ref y.Data[yOffset], ref yStride, ref x.Data[xOffset], ref xStride );
		}

		/// <summary>
		/// Computes zi = xi - yi
		/// for i = 0,...,n-1 where x and y are FloatComplexDataBlock objects.
		/// </summary>
		public static void Subtract(
			int n, 
			FloatComplexDataBlock x,
			int xStride, 
			FloatComplexDataBlock y,
			int yStride,
			FloatComplexDataBlock z,
			int zStride) {
			int xOffset = AdjustVectorOffset(n, xStride,  x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride,  y.Offset);
			int zOffset = AdjustVectorOffset(n, zStride,  z.Offset);
			FloatComplex a = new FloatComplex(-1.0, 0.0);
	
			// Have to be careful on the case when y and z are the same
			// First copy xi into zi and then update zi.
			ccopy(ref n, ref x.Data[xOffset], ref xStride, ref z.Data[zOffset], ref zStride);
			caxpy(ref n, ref a, ref y.Data[yOffset], ref yStride, ref z.Data[zOffset], ref zStride);
		}

		/// <summary>
		/// Computes xi = -xi
		/// for i = 0,...,n-1 where x is a FloatComplexDataBlock object.
		/// </summary>
		public static void Negate(int n, FloatComplexDataBlock x, int xStride) {
			FloatComplex a = new FloatComplex(-1.0, 0.0);
			Multiply(n, a, x, xStride);
		}

		/// <summary>
		/// Computes yi = -xi
		/// for i = 0,...,n-1 where x and y are FloatComplexDataBlock objects.
		/// </summary>
		public static void Negate(int n, FloatComplexDataBlock x, int xStride, FloatComplexDataBlock y, int yStride) {
			FloatComplex a = new FloatComplex(-1.0, 0.0);
			Multiply(n, a, x, xStride, y, yStride);
		}

		/// <summary>
		/// Computes xi = s*xi
		/// for i = 0,...,n-1 where x is a FloatComplexDataBlock object.
		/// </summary>
		public static void Multiply(int n, FloatComplex a, FloatComplexDataBlock x, int xStride) {
			double tr, ti;
			int p = 0;
			for (int i = 0; i < n; ++i) {
				tr = x[p].Real;
				ti = x[p].Imag;
				// The product (ar + ai*i)(xr + xi*i) = (ar*xr - ai*xi) + (ar*xi + ai*xr)i. Both
				// parts are read into tr and ti first, so the in-place write cannot corrupt the
				// second component.
				x[p] = new FloatComplex(a.Real * tr - a.Imag * ti, a.Real * ti + a.Imag * tr);
				p += xStride;
			}
		}

		/// <summary>
		/// Computes yi = s*xi
		/// for i = 0,...,n-1 where x and y are FloatComplexDataBlock objects.
		/// </summary>
		public static void Multiply(
			int n, 
			FloatComplex a, 
			FloatComplexDataBlock x, 
			int xStride, 
			FloatComplexDataBlock y, 
			int yStride) {

			double tr, ti;
			int p = 0;
			int q = 0;
			for (int i = 0; i < n; i++) {
				tr = x[p].Real;
				ti = x[p].Imag;
				y[q] = new FloatComplex (a.Real * tr - a.Imag * ti, a.Real * ti + a.Imag * tr);
				p += xStride;
				q += yStride;
			}			
		}

		/// <summary>
		/// Computes yi = xi*yi for i = 0,...,n-1
		/// where x and y are FloatComplexDataBlock objects.
		/// </summary>
		public static void Multiply(
			int n, 
			FloatComplexDataBlock x, 
			int xStride, 
			FloatComplexDataBlock y, 
			int yStride) {
			double tr1, ti1, tr2, ti2;
			int p = 0;
			int q = 0;
			for (int i = 0; i < n; i++) {
				tr1 = x[p].Real;
				ti1 = x[p].Imag;
				tr2 = y[q].Real;
				ti2 = y[q].Imag;
				
				// Both operands are read before y[q] is written, so an in-place product is
				// correct. For example, (1+2i)(3+4i) = -5 + 10i.
				y[q] = new FloatComplex(tr1 * tr2 - ti1 * ti2, tr1 * ti2 + ti1 * tr2);
				p += xStride;
				q += yStride;
			}
		}

		/// <summary>
		/// Computes zi = xi*yi for i = 0,...,n-1
		/// where x, y, and z are FloatComplexDataBlock objects.
		/// </summary>
		public static void Multiply(
			int n, 
			FloatComplexDataBlock x, 
			int xStride, 
			FloatComplexDataBlock y, 
			int yStride,
			FloatComplexDataBlock z,
			int zStride) {
			double tr1, ti1, tr2, ti2;
			int p = 0;
			int q = 0;
			int r = 0;
			for (int i = 0; i < n; i++) {
				tr1 = x[p].Real;
				ti1 = x[p].Imag;
				tr2 = y[q].Real;
				ti2 = y[q].Imag;
				z[r] = new FloatComplex(tr1 * tr2 - ti1 * ti2, tr1 * ti2 + ti1 * tr2);
				p += xStride;
				q += yStride;
				r += zStride;
			}
		}
	
		/// <summary>
		/// Computes xi = xi/yi for i = 0,...,n-1
		/// where x and y are FloatComplexDataBlock objects.
		/// </summary>
		public static void Divide(
			int n, 
			FloatComplexDataBlock x, 
			int xStride, 
			FloatComplexDataBlock y, 
			int yStride) {
			double tr1, ti1, tr2, ti2, den;
			int p = 0;
			int q = 0;
			for (int i = 0; i < n; i++) {
				tr1 = x[p].Real;
				ti1 = x[p].Imag;
				tr2 = y[q].Real;
				ti2 = y[q].Imag;
				// (a+bi)/(c+di) = ((ac+bd) + (bc-ad)i) / (c^2+d^2). For example, (1+2i)/(3+4i) has
				// den = 25 and gives 0.44 + 0.08i. A zero divisor gives den = 0 and non-finite
				// results.
				den = tr2 * tr2 + ti2 * ti2;
				x[p] = new FloatComplex((tr1 * tr2 + ti1 * ti2)/den, (ti1 * tr2 - tr1 * ti2)/den);
				p += xStride;
				q += yStride;
			}
		}

		/// <summary>
		/// Computes zi = xi/yi for i = 0,...,n-1
		/// where x, y, and z are FloatComplexDataBlock objects.
		/// </summary>
		public static void Divide(
			int n, 
			FloatComplexDataBlock x, 
			int xStride, 
			FloatComplexDataBlock y, 
			int yStride,
			FloatComplexDataBlock z,
			int zStride) {
			double tr1, ti1, tr2, ti2, den;
			int p = 0;
			int q = 0;
			int r = 0;
			for (int i = 0; i < n; i++) {
				tr1 = x[p].Real;
				ti1 = x[p].Imag;
				tr2 = y[q].Real;
				ti2 = y[q].Imag;
				den = tr2 * tr2 + ti2 * ti2;
				z[r] = new FloatComplex((tr1 * tr2 + ti1 * ti2)/den, (ti1 * tr2 - tr1 * ti2)/den);
				p += xStride;
				q += yStride;
				r += zStride;
			}                
		}

		/// <summary>
		/// Computes xi = xi/a for i = 0,...,n-1
		/// where x is a FloatComplexDataBlock and 'a' is a complex float number.
		/// </summary>
		public static void Divide(int n, FloatComplex a, FloatComplexDataBlock x, int xStride) {
			double xr, xi, den;
			int p = 0;
			for (int i = 0; i < n; i++) {
				xr = x[p].Real;
				xi = x[p].Imag;
				// The denominator does not depend on i and is the same on every pass. A zero a
				// gives non-finite results.
				den = (a.Real * a.Real + a.Imag * a.Imag);
				x[p] = new FloatComplex((xr * a.Real + xi * a.Imag)/den, (xi * a.Real - xr * a.Imag)/den);
				p += xStride;
			}
		}

		/// <summary>
		/// Computes xi = a/xi for i = 0,...,n-1
		/// where FloatComplexDataBlock has a complex type, while 'a' is of a floating
		/// point type.
		/// </summary>
		public static void Divide(int n, float a, FloatComplexDataBlock x, int xStride) {
			double xr, xi, den;
			int p = 0;
			for (int i = 0; i < n; i++) {
				xr = x[p].Real;
				xi = x[p].Imag;
				// a / x = a * conj(x) / |x|^2. For example, a = 2 and x = 1+1i give den = 2 and
				// the result 1 - 1i.
				den = (xr * xr + xi * xi);
				x[p] = new FloatComplex(a * xr/den, -a * xi/den);
				p += xStride;
			}
		}

		/// <summary>
		/// Computes the difference between consecutive values in a
		/// FloatComplexDataBlock and writes them to a FloatComplexDataBlock of the same length.
		/// </summary>
		public static void Delta(int n, FloatComplexDataBlock x, int stride, FloatComplexDataBlock y) {
			int p = 0;
			y[0] = x[0];
			for (int i = 1; i < n; i++) {
				y[i] = x[p + stride] - x[p];
				p += stride;
			}
		}

		/// <summary>
		/// Sums the values in a FloatComplexDataBlock and returns the result.
		/// </summary>
		public static FloatComplex Sum(int n, FloatComplexDataBlock x, int stride) {
			// Accumulates in double precision and rounds back to float once at the end, which
			// limits rounding error over long sums. n must be at least 1.
			DoubleComplex sum = (DoubleComplex)x[0];
			int p = 0;
			for (int i = 1; i < n; i++) {
				p += stride;
				sum += (DoubleComplex)x[p];
			}
			return new FloatComplex(sum.Real, sum.Imag);
		}

		/// <summary>
		/// Returns the product of the values in this FloatComplexDataBlock.
		/// </summary>
		public static FloatComplex Product(int n, FloatComplexDataBlock x, int stride) {
			// Multiplies in double precision and narrows once at the end. n must be at least 1.
			DoubleComplex product = (DoubleComplex)x[0];
			int p = 0;
			for (int i = 1; i < n; i++) {
				p += stride;
				product *= (DoubleComplex)x[p];
			}
			return new FloatComplex(product.Real, product.Imag);
		}

		/// <summary>
		/// Returns sum of the squared differences from the Mean for all elements in the
		/// this FloatComplexDataBlock.
		/// </summary>
		/// <remarks><para>The variance computed in this way is sometimes referred to as the 
		/// 'sum of squares'; and should be divided by the vector length ('N') to get the
		/// traditional definition used in statistics (the 'population variance'), or by
		/// 'N-1' to get the 'sample variance'.</para>
		/// <para>This method implements an unbiased one-pass algorithm to compute
		/// the 'sum of squares' quantity.  See D. Knuth, <i>The Art of Computer
		/// Programming, Vol 2: Seminumerical Algorithms, 2e</i>, 1981, pg 232.</para>
		/// </remarks>
		public static FloatComplex SumOfSquares(int n, FloatComplexDataBlock x, int stride) {
			DoubleComplex sqr = (DoubleComplex)0.0;
			DoubleComplex mean = (DoubleComplex)0.0;
			DoubleComplex t;
			int p = 0;
			for (int i = 0; i < n; i++) {
				t = (DoubleComplex)x[p];
				mean += t;
				// t*t is the complex square, not |t|^2, so the result is the complex analogue of
				// the real formula and can have a nonzero imaginary part.
				sqr += t * t;
				p += stride;
			}
			// For n = 0 the division by (double)n gives non-finite parts.
			DoubleComplex val = sqr - mean * mean / (double)n;
			return new FloatComplex(val.Real, val.Imag);
		}

		/// <summary>
		/// Returns the variance for this FloatComplexDataBlock.
		/// </summary>
		/// <remarks>
		/// <para>This variance computed by this method is the 'population' variance; i.e.
		/// the sum of squares divided by 'N'.  For sample variance, divide the
		/// sum of squares by 'N-1'; i.e. use <see cref="SumOfSquares(int, FloatComplexDataBlock, int)"/>.</para>
		/// </remarks>
		public static FloatComplex Variance(int n, FloatComplexDataBlock x, int stride) {
			DoubleComplex sqr = (DoubleComplex)SumOfSquares(n, x, stride);
			DoubleComplex val = sqr / (double)n;
			return new FloatComplex((float)val.Real, (float)val.Imag);
		}

		#endregion // Methods for the NumericalComplex Class

		#region Methods for the NumericalComplex Class

		/// <summary>see LAPACK 'zcopy'
		/// Copies values from one array to another.
		/// </summary>
		/// <param name="n">Number of values to copy.</param>
		/// <param name="x">Source DoubleComplexDataBlock.</param>
		/// <param name="xOffset">Offset to first value in the source array.</param>
		/// <param name="xStride">Stride through the source array.</param>
		/// <param name="y">Target DoubleComplexDataBlock.</param>
		/// <param name="yOffset">Offset to first value in the target array.</param>
		/// <param name="yStride">Stride through the target array.</param>
		public static void copy(
			int                   n, 
			DoubleComplexDataBlock x,
			int                   xOffset,
			int                   xStride, 
			DoubleComplexDataBlock y,
			int                   yOffset,
			int                   yStride) {
			if (n <= 0) {
				return;
			}
			xOffset += AdjustVectorOffset(n, xStride, x.Offset);
			yOffset += AdjustVectorOffset(n, yStride, y.Offset);
			zcopy(ref n, ref x.Data[xOffset], ref xStride, ref y.Data[yOffset], ref yStride);
		}

		/// <summary>
		/// Copies values from one array to another.
		/// </summary>
		/// <param name="n">Number of values to copy.</param>
		/// <param name="x">Source DoubleComplexDataBlock.</param>
		/// <param name="xStride">Stride through the source array.</param>
		/// <param name="y">Target DoubleComplexDataBlock.</param>
		/// <param name="yStride">Stride through the target array.</param>
		public static void copy(int n, DoubleComplexDataBlock x, int xStride, DoubleComplexDataBlock y, int yStride) {
			if (n <= 0) {
				return;
			}
			int xOffset = AdjustVectorOffset(n, xStride,  x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride,  y.Offset);
			zcopy(ref n, ref x.Data[xOffset], ref xStride, ref y.Data[yOffset], ref yStride);
		}

		/// <summary>see LAPACK 'zaxpy'
		/// Computes y = ax + y where ax and y are parameters and x and y 
		/// are DoubleComplexDataBlock objects.
		/// </summary>
		public static void axpy(int n, DoubleComplex a, DoubleComplexDataBlock x, int xStride, DoubleComplexDataBlock y, int yStride) {
			if (n < 1) {
				return;
			}
			int xOffset = AdjustVectorOffset(n, xStride, x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride, y.Offset);
			zaxpy(ref n, ref a, ref x.Data[xOffset], ref xStride, ref y.Data[yOffset],ref yStride);
		}

		/// <summary>see LAPACK 'zdscal'
		/// zdscal scales a vector by a constant, a is a double.
		/// </summary>
		public static void scal(int n, double a, DoubleComplexDataBlock x, int xStride) {
			int xOffset = AdjustVectorOffset(n, xStride, x.Offset);
			zdscal(ref n, ref a, ref x.Data[xOffset], ref xStride);
		}

		/// <summary>see LAPACK 'zdotu'
		/// Compute the dot product of two DoubleComplexDataBlocks.
		/// </summary>
		public static DoubleComplex dot(int n, DoubleComplexDataBlock x, int xStride, DoubleComplexDataBlock y, int yStride) {
			int xOffset = AdjustVectorOffset(n, xStride, x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride, y.Offset);

			DoubleComplex result = new DoubleComplex(0.0, 0.0);
			zdotu(ref result, ref n, ref x.Data[xOffset], ref xStride, ref y.Data[yOffset], ref yStride);

			return result;
		}

		/// <summary>see LAPACK 'zdotc'
		/// Compute the dot product of the complex conjugate of  a DoubleComplexDataBlock
		/// with another DoubleComplexDataBlock.
		/// </summary>
		public static DoubleComplex conjdot(int n, DoubleComplexDataBlock x, int xStride, DoubleComplexDataBlock y, int yStride) {
			int xOffset = AdjustVectorOffset(n, xStride, x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride, y.Offset);

			DoubleComplex result = new DoubleComplex(0.0, 0.0);
			zdotc(ref result, ref n, ref x.Data[xOffset], ref xStride, ref y.Data[yOffset], ref yStride);
			
			return result;
		}

		/// <summary>see LAPACK 'izamax'.
		/// Finds the index of element having max. absolute value.
		/// </summary>
		public static int amax(int n, DoubleComplexDataBlock x, int xStride) {
			int xOffset = AdjustVectorOffset(n, xStride, x.Offset);
			int index = izamax(ref n, ref x.Data[xOffset], ref xStride);
			return (index-1);
		}

		/// <summary>
		/// 1D blas amax, which computes the index of the element with
		/// the maximum absolue value.
		/// </summary>
		public static int amax(int n, DoubleComplex[] x) {
			int index;
			int one = 1;
			index = izamax(ref n, ref x[0], ref one);
			return (index-1);
		}

		/// <summary>
		/// Retrieves index of the minimum value in this DataBlock.  Works on absolute value.
		/// </summary>
		/// <param name="n">Length of a vector having one element in each segment.</param>
		/// <param name="x">DataBlock to get the minimum from.</param>
		/// <param name="xStride">Number of elements between successive values.</param>
		/// <returns>Index of the minimum value in this DataBlock.</returns>
		public static int amin(int n, DoubleComplexDataBlock x, int xStride) {
			AdjustVectorOffset(n, xStride,  x.Offset);
			double tmp;
			double nm = double.MaxValue;
			int ip = 0;
			int p = 0;
			for (int i = 0; i < n; i++) {
				tmp = Math.Abs(x[p].Real) + Math.Abs(x[p].Imag);
				if (tmp < nm) {
					nm = tmp;
					ip = i;
				}
				p += xStride;
			}
			return ip;
		}

		/// <summary>
		/// Retrieves index of the minimum value in this Array.  Works on absolute value.
		/// </summary>
		/// <param name="n">Length of an array.</param>
		/// <param name="x">DoubleComplex Array to get the minimum from.</param>
		/// <returns>Index of the minimum value in this Array.</returns>
		public static int amin(int n, DoubleComplex[] x) {
			int one = 1;
			int p;
			double tmp;
			double nm = double.MaxValue;
			int ip = 0;
			p = 0;
			for (int i = 0; i < n; i++) {
				tmp = Math.Abs(x[p].Real) + Math.Abs(x[p].Imag);
				if (tmp < nm) {
					nm = tmp;
					ip = i;
				}
				p += one;
			}
			return ip;
		}

		/// <summary>see LAPACK 'dzasum'
		/// Routine to take the sum of the absolute values of the 
		/// complex array values in a DoubleComplexDataBlock.
		/// </summary>
		public static double asum(int n, DoubleComplexDataBlock x, int xStride) {
			int xOffset = AdjustVectorOffset(n, xStride, x.Offset);
			return dzasum(ref n, ref x.Data[xOffset], ref xStride);
		}

		/// <summary>
		/// This is like 1d blas routine asum - it computes the sum 
		/// of the absolute values of the complex array values.	
		/// </summary>
		public static double asum(int n, DoubleComplex[] x) {
			int stride = 1;
			return dzasum(ref n, ref x[0], ref stride);
		}

		/// <summary>
		/// 1D vector 2-norm, which computes the square root of the sum of squares of the
		/// elements in a vector
		/// </summary>
		public static double nrm2(int n, DoubleComplex[] x) {
			int stride = 1;
			return dznrm2(ref n, ref x[0], ref stride);
		}

		/// <summary>
		/// Computes yi = xi + yi (restricted to 1 if x and y are the same array)
		/// for i = 0,...,n-1 where x and y are DoubleComplexDataBlock objects.
		/// </summary>
		public static void Add(int n, DoubleComplexDataBlock x, int xStride, DoubleComplexDataBlock y, int yStride) {
			int xOffset = AdjustVectorOffset(n, xStride,  x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride,  y.Offset);
			DoubleComplex a = new DoubleComplex(1.0, 0.0);
			zaxpy(ref n, ref a, ref x.Data[xOffset], ref xStride, ref y.Data[yOffset], ref yStride);
		}

		/// <summary>
		/// Computes zi = xi + yi
		/// for i = 0,...,n-1 where x, y and z are DoubleComplexDataBlock objects.
		/// </summary>
		public static void Add(
			int n, 
			DoubleComplexDataBlock x,
			int xStride,
			DoubleComplexDataBlock y,
			int yStride,
			DoubleComplexDataBlock z,
			int zStride) {
			int xOffset = AdjustVectorOffset(n, xStride,  x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride,  y.Offset);
			int zOffset = AdjustVectorOffset(n, zStride,  z.Offset);
			DoubleComplex a = new DoubleComplex(1.0, 0.0);
			zcopy(ref n, ref y.Data[yOffset], ref yStride, ref z.Data[zOffset], ref zStride);
			zaxpy(ref n, ref a, ref x.Data[xOffset], ref xStride, ref z.Data[zOffset], ref zStride);
		}

		/// <summary>
		/// Computes xi = xi - yi (restricted to 1 if x and y are the same array)
		/// for i = 0,...,n-1 where x and y are DoubleComplexDataBlock objects.
		/// </summary>
		public static void Subtract(int n, DoubleComplexDataBlock x, int xStride, DoubleComplexDataBlock y, int yStride) {
			int xOffset = AdjustVectorOffset(n, xStride,  x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride,  y.Offset);
			DoubleComplex a = new DoubleComplex(-1.0, 0.0);
			zaxpy(ref n, ref a, ref y.Data[yOffset], ref yStride, ref x.Data[xOffset], ref xStride);
		}

		/// <summary>
		/// Computes zi = xi - yi
		/// for i = 0,...,n-1 where x and y are DoubleComplexDataBlock objects.
		/// </summary>
		public static void Subtract(
			int n,
			DoubleComplexDataBlock x,
			int xStride,
			DoubleComplexDataBlock y,
			int yStride,
			DoubleComplexDataBlock z,
			int zStride) {
			int xOffset = AdjustVectorOffset(n, xStride,  x.Offset);
			int yOffset = AdjustVectorOffset(n, yStride,  y.Offset);
			int zOffset = AdjustVectorOffset(n, zStride,  z.Offset);
			DoubleComplex a = new DoubleComplex(-1.0, 0.0);
	
			// Have to be careful on the case when y and z are the same
			// First copy xi into zi and then update zi.
			zcopy(ref n, ref x.Data[xOffset], ref xStride, ref z.Data[zOffset], ref zStride);
			zaxpy(ref n, ref a, ref y.Data[yOffset], ref yStride, ref z.Data[zOffset], ref zStride);
		}

		/// <summary>
		/// Computes xi = -xi
		/// for i = 0,...,n-1 where x is a DoubleComplexDataBlock object.
		/// </summary>
		public static void Negate(int n, DoubleComplexDataBlock x, int xStride) {
			DoubleComplex a = new DoubleComplex(-1.0, 0.0);
			Multiply(n, a, x, xStride);
		}

		/// <summary>
		/// Computes yi = -xi
		/// for i = 0,...,n-1 where x and y are DoubleComplexDataBlock objects.
		/// </summary>
		public static void Negate(int n, DoubleComplexDataBlock x, int xStride, DoubleComplexDataBlock y, int yStride) {
			DoubleComplex a = new DoubleComplex(-1.0, 0.0);
			Multiply(n, a, x, xStride, y, yStride);
		}

		/// <summary>
		/// Computes xi = s*xi
		/// for i = 0,...,n-1 where x is a DoubleComplexDataBlock object.
		/// </summary>
		public static void Multiply(int n, DoubleComplex a, DoubleComplexDataBlock x, int xStride) {
			double tr, ti;
			int p = 0;
			for (int i = 0; i < n; ++i) {
				tr = x[p].Real;
				ti = x[p].Imag;
				x[p] = new DoubleComplex(a.Real * tr - a.Imag * ti, a.Real * ti + a.Imag * tr);
				p += xStride;
			}
		}

		/// <summary>
		/// Computes yi = s*xi
		/// for i = 0,...,n-1 where x and y are DoubleComplexDataBlock objects.
		/// </summary>
		public static void Multiply(
			int n, 
			DoubleComplex a, 
			DoubleComplexDataBlock x, 
			int xStride, 
			DoubleComplexDataBlock y, 
			int yStride) {

			double tr, ti;
			int p = 0;
			int q = 0;
			for (int i = 0; i < n; i++) {
				tr = x[p].Real;
				ti = x[p].Imag;
				y[q] = new DoubleComplex (a.Real * tr - a.Imag * ti, a.Real * ti + a.Imag * tr);
				p += xStride;
				q += yStride;
			}			
		}

		/// <summary>
		/// Computes yi = xi*yi for i = 0,...,n-1
		/// where x and y are DoubleComplexDataBlock objects.
		/// </summary>
		public static void Multiply(
			int n, 
			DoubleComplexDataBlock x, 
			int xStride, 
			DoubleComplexDataBlock y, 
			int yStride) {
			double tr1, ti1, tr2, ti2;
			int p = 0;
			int q = 0;
			for (int i = 0; i < n; i++) {
				tr1 = x[p].Real;
				ti1 = x[p].Imag;
				tr2 = y[q].Real;
				ti2 = y[q].Imag;
				y[q] = new DoubleComplex(tr1 * tr2 - ti1 * ti2, tr1 * ti2 + ti1 * tr2);
				p += xStride;
				q += yStride;
			}
		}

		/// <summary>
		/// Computes zi = xi*yi for i = 0,...,n-1
		/// where x, y, and z are DoubleComplexDataBlock objects.
		/// </summary>
		public static void Multiply(
			int n, 
			DoubleComplexDataBlock x, 
			int xStride, 
			DoubleComplexDataBlock y, 
			int yStride, 
			DoubleComplexDataBlock z,
			int zStride) {
			double tr1, ti1, tr2, ti2;
			int p = 0;
			int q = 0;
			int r = 0;
			for (int i = 0; i < n; i++) {
				tr1 = x[p].Real;
				ti1 = x[p].Imag;
				tr2 = y[q].Real;
				ti2 = y[q].Imag;
				z[r] = new DoubleComplex(tr1 * tr2 - ti1 * ti2, tr1 * ti2 + ti1 * tr2);
				p += xStride;
				q += yStride;
				r += zStride;
			}
		}

		/// <summary>
		/// Computes xi = xi/yi for i = 0,...,n-1
		/// where x and y are DoubleComplexDataBlock objects.
		/// </summary>
		public static void Divide(
			int n, 
			DoubleComplexDataBlock x, 
			int xStride, 
			DoubleComplexDataBlock y, 
			int yStride) {
			int p = 0;
			int q = 0;
			for (int i = 0; i < n; i++) {
				// Uses the DoubleComplex division operator instead of the explicit formula used by
				// the three-operand overload.
				x[p] = x[p]/y[q];
				p += xStride;
				q += yStride;
			}
		}

		/// <summary>
		/// Computes zi = xi/yi for i = 0,...,n-1
		/// where x, y, and z are DoubleComplexDataBlock objects.
		/// </summary>
		public static void Divide(
			int n, 
			DoubleComplexDataBlock x, 
			int xStride, 
			DoubleComplexDataBlock y, 
			int yStride,
			DoubleComplexDataBlock z,
			int zStride) {
			double tr1, ti1, tr2, ti2, den;
			int p = 0;
			int q = 0;
			int r = 0;
			for (int i = 0; i < n; i++) {
				tr1 = x[p].Real;
				ti1 = x[p].Imag;
				tr2 = y[q].Real;
				ti2 = y[q].Imag;
				den = tr2 * tr2 + ti2 * ti2;
				z[r] = new DoubleComplex((tr1 * tr2 + ti1 * ti2)/den, (ti1 * tr2 - tr1 * ti2)/den);
				p += xStride;
				q += yStride;
				r += zStride;
			}                
		}

		/// <summary>
		/// Computes xi = xi/a for i = 0,...,n-1
		/// where x is a DoubleComplexDataBlock and 'a' is a complex double number.
		/// </summary>
		public static void Divide(int n, DoubleComplex a, DoubleComplexDataBlock x, int xStride) {
			double xr, xi, den;
			int p = 0;
			for (int i = 0; i < n; i++) {
				xr = x[p].Real;
				xi = x[p].Imag;
				den = (a.Real * a.Real + a.Imag * a.Imag);
				x[p] = new DoubleComplex((xr * a.Real + xi * a.Imag)/den, (xi * a.Real - xr * a.Imag)/den);
				p += xStride;
			}
		}

		/// <summary>
		/// Computes xi = a/xi for i = 0,...,n-1
		/// where DoubleComplexDataBlock has a complex type, while 'a' is of a floating
		/// point type.
		/// </summary>
		public static void Divide(int n, double a, DoubleComplexDataBlock x, int xStride) {
			double xr, xi, den;
			int p = 0;
			for (int i = 0; i < n; i++) {
				xr = x[p].Real;
				xi = x[p].Imag;
				den = (xr * xr + xi * xi);
				x[p] = new DoubleComplex(a * xr/den, -a * xi/den);
				p += xStride;
			}
		}

		/// <summary>
		/// Computes the the differences between consecutive values in a
		/// DoubleComplexDataBlock and writes them to a DoubleComplexDataBlock of the same length.
		/// </summary>
		public static void Delta(int n, DoubleComplexDataBlock x, int stride, DoubleComplexDataBlock y) {
			int p = 0;
			y[0] = x[0];
			for (int i = 1; i < n; i++) {
				y[i] = x[p + stride] - x[p];
				p += stride;
			}
		}

		/// <summary>
		/// Sums the values in a DoubleComplexDataBlock and returns the result.
		/// </summary>
		public static DoubleComplex Sum(int n, DoubleComplexDataBlock x, int stride) {
			// Already double precision, so no widening is needed, unlike the float-complex Sum.
			DoubleComplex sum = x[0];
			int p = 0;
			for (int i = 1; i < n; i++) {
				p += stride;
				sum += x[p];
			}
			return new DoubleComplex(sum.Real, sum.Imag);
		}

		/// <summary>
		/// Returns the product of the values in this DoubleComplexDataBlock.
		/// </summary>
		public static DoubleComplex Product(int n, DoubleComplexDataBlock x, int stride) {
			DoubleComplex product = x[0];
			int p = 0;
			for (int i = 1; i < n; i++) {
				p += stride;
				product *= x[p];
			}
			return new DoubleComplex(product.Real, product.Imag);
		}

		/// <summary>
		/// Returns sum of the squared differences from the Mean for all elements in the
		/// this DoubleComplexDataBlock.
		/// </summary>
		/// <remarks><para>The variance computed in this way is sometimes referred to as the 
		/// 'sum of squares'; and should be divided by the vector length ('N') to get the
		/// traditional definition used in statistics (the 'population variance'), or by
		/// 'N-1' to get the 'sample variance'.</para>
		/// <para>This method implements an unbiased one-pass algorithm to compute
		/// the 'sum of squares' quantity.  See D. Knuth, <i>The Art of Computer
		/// Programming, Vol 2: Seminumerical Algorithms, 2e</i>, 1981, pg 232.</para>
		/// </remarks>
		public static DoubleComplex SumOfSquares(int n, DoubleComplexDataBlock x, int stride) {
			DoubleComplex sqr = (DoubleComplex)0.0;
			DoubleComplex mean = (DoubleComplex)0.0;
			DoubleComplex t;
			int p = 0;
			for (int i = 0; i < n; i++) {
				t = x[p];
				mean += t;
				sqr += t * t;
				p += stride;
			}
			DoubleComplex val = sqr - mean * mean / (double)n;
			return new DoubleComplex(val.Real, val.Imag);
		}

		/// <summary>
		/// Returns the variance for this DoubleComplexDataBlock.
		/// </summary>
		/// <remarks>
		/// <para>This variance computed by this method is the 'population' variance; i.e.
		/// the sum of squares divided by 'N'.  For sample variance, divide the
		/// sum of squares by 'N-1'; i.e. use <see cref="SumOfSquares(int, DoubleComplexDataBlock, int)"/>.</para>
		/// </remarks>
		public static DoubleComplex Variance(int n, DoubleComplexDataBlock x, int stride) {
			// For example, a sum of squares of 4 + 2i over n = 2 gives 2 + 1i.
			return SumOfSquares(n, x, stride) / (double)n;
		}

		#endregion // Methods for the NumericalComplex Class

		#region Methods for Blas Class

        /// <summary>
        /// Copies a submatrix from one DataBlock to another.
        /// </summary>
        /// <param name="rows">Number of rows to copy.</param>
        /// <param name="cols">Number of columns to copy.</param>
        /// <param name="AData">Source matrix.</param>
        /// <param name="ARowOffset">Index to upper left hand corner of submatrix.</param>
        /// <param name="AColOffset">Index to upper left hand corner of submatrix.</param>
        /// <param name="ARowStride">Row stride through source matrix.</param>
        /// <param name="AColStride">Column stride through source matrix.</param>
        /// <param name="BData">Target matrix.</param>
        /// <param name="BRowOffset">Index to upper left hand corner of submatrix.</param>
        /// <param name="BColOffset">Index to upper left hand corner of submatrix.</param>
        /// <param name="BRowStride">Row stride through target matrix.</param>
        /// <param name="BColStride">Column stride through target matrix</param>
        public static void Copy(
            int            rows,
            int            cols,
            FloatDataBlock AData,
            int            ARowOffset,
            int            AColOffset,
            int            ARowStride,
            int            AColStride,
            FloatDataBlock BData,
            int            BRowOffset,
            int            BColOffset,
            int            BRowStride, 
            int            BColStride)
        {
            int        n = rows;
                
            int        p,        q;
            int        aOff, bOff;
            
            for (int j = 0; j < cols; j++)
            {
                // Row and column offsets are both added as flat element offsets, so the caller
                // folds any stride into them. Each column j is then copied as a strided vector of
                // rows elements.
                aOff = ARowOffset + AColOffset + j*AColStride;
                p = AdjustVectorOffset(n, ARowStride, AData.Offset + aOff);
                bOff = BRowOffset + BColOffset + j*BColStride;
                q = AdjustVectorOffset(n, BRowStride, BData.Offset + bOff);
                scopy(ref n, ref AData.Data[p], ref ARowStride, 
                    ref BData.Data[q], ref BRowStride);
            }
        }

        /// <summary>
        /// Copies a submatrix by reference from one DataBlock to another.
        /// </summary>
        public static void Copy(
            int rows, int cols,
            FloatDataBlock AData, 
            int ARowStride, 
            int AColStride,
            FloatDataBlock BData, 
            int BRowStride, 
            int BColStride) {
            
            // Each column j starts at j*AColStride from the block offset, and rows elements are
            // copied along ARowStride.
            int        n = rows;
    
            int        p,      q,        aOff,       bOff;
            for (int j = 0; j < cols; ++j) {
                aOff = j*AColStride;
                bOff = j*BColStride;
            
                p = AdjustVectorOffset(n, ARowStride, AData.Offset + aOff);
                q = AdjustVectorOffset(n, BRowStride, BData.Offset + bOff);  
        
                scopy(ref n, ref AData.Data[p], ref ARowStride, ref BData.Data[q], ref BRowStride);
            }                      
        }


		/// <summary>
		/// Adds a submatrix to a FloatDataBlock.
		/// </summary>
		public static void Add(
			int            rows, 
			int            cols, 
			FloatDataBlock AData, 
			int            ARowStride, 
			int            AColStride, 
			FloatDataBlock BData, 
			int            BRowStride, 
			int            BColStride) {

			float  a = 1;
			int    n = rows;

			int                p,     q;
			for (int j = 0; j < cols; ++j) {
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + j*AColStride);
				q = AdjustVectorOffset(n, BRowStride, BData.Offset + j*BColStride);  
		  
				saxpy(ref n, ref a, ref AData.Data[p], ref ARowStride, ref BData.Data[q], ref BRowStride);
			}                                   
		}

		/// <summary>
		/// Subtracts a submatrix from a FloatDataBlock.
		/// </summary>
		public static void Subtract(
			int rows, int cols, 
			FloatDataBlock AData, 
			int ARowStride, 
			int AColStride, 
			FloatDataBlock BData, 
			int BRowStride, 
			int BColStride) {
			float a = -1;
			int    n = rows;
    
			int                p,     q;
			for (int j = 0; j < cols; ++j) {
				p = AdjustVectorOffset(
					n, 
					ARowStride, 
					AData.Offset + j * AColStride);
				q = AdjustVectorOffset(
					n, 
					BRowStride, 
					BData.Offset + j * BColStride);  
		  
				// B is scaled by -1 and added into A, so the result lands in A (A = A - B) and B
				// is unchanged.
				saxpy(
					ref n, 
					ref a,
					ref BData.Data[q],
					ref BRowStride, 
					ref AData.Data[p], 
					ref ARowStride);
			}    
		}

		/// <summary>
		/// Multiplies a FloatDataBlock by a submatrix.
		/// </summary>
		public static void Multiply(
			int rows, 
			int cols, 
			FloatDataBlock AData, 
			int ARowStride, 
			int AColStride,
			FloatDataBlock BData, 
			int BRowStride, 
			int BColStride) {

			int                p,  q;
			for (p = 0; p < rows; p++) {
				for (q = 0; q < cols; q++) {
					// Elements are addressed relative to each block through the indexer, not Data
					// with Offset, so no AdjustVectorOffset is applied here.
					BData[p * BRowStride + q * BColStride] *= AData[p * ARowStride + q * AColStride]; 
				}
			}
		}

		/// <summary>
		/// Divides a submatrix by a FloatDataBlock.
		/// </summary>
		public static void Divide(
			int rows, 
			int cols, 
			FloatDataBlock AData, 
			int ARowStride, 
			int AColStride, 
			FloatDataBlock BData, 
			int BRowStride, 
			int BColStride) {

			for (int p = 0; p < rows; p++) {
				for (int q = 0; q < cols; q++) {
					AData[p * ARowStride + q * AColStride] /= BData[p * BRowStride + q * BColStride]; 
				}
			}
		}

		/// <summary>
		/// Computes the elementwise sum of a pair of sub matrices and writes the results to a third submatrix.
		/// </summary>
		public static void Add(
			int      rows, 
			int      cols, 
			FloatDataBlock AData, 
			int      ARowStride, 
			int      AColStride, 
			FloatDataBlock BData, 
			int      BRowStride, 
			int      BColStride,
			FloatDataBlock CData,
			int      CRowStride,
			int      CColStride) {
		
			float   a =1;
			int     n = rows;	

			int                p,  q,  r;
			for (int j = 0; j < cols; ++j) {
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + j*AColStride);
				q = AdjustVectorOffset(n, BRowStride, BData.Offset + j*BColStride);	  
				r = AdjustVectorOffset(n, CRowStride, CData.Offset + j*CColStride);	  
		 
				// B is copied into C first and then A is added. If A shares storage with C, the
				// copy overwrites A before it is read.
				scopy(ref n, ref BData.Data[q], ref BRowStride, ref CData.Data[r], ref CRowStride);
				saxpy(ref n, ref a, ref AData.Data[p], ref ARowStride, ref CData.Data[r], ref CRowStride);
			}                
		}
		/// <summary>
		/// Computes the elementwise difference of a pair of sub matrices and writes the results to a third submatrix.
		/// </summary>
		public static void Subtract(
			int rows,
			int cols, 
			FloatDataBlock AData, 
			int ARowStride, 
			int AColStride,
			FloatDataBlock BData, 
			int BRowStride, 
			int BColStride,
			FloatDataBlock CData, 
			int CRowStride, 
			int CColStride) {

			float   a = -1;
			int     n = rows;
    
			int  p, q, r;
			for (int j = 0; j < cols; j++) {
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + j*AColStride);
				q = AdjustVectorOffset(n, BRowStride, BData.Offset + j*BColStride);
				r = AdjustVectorOffset(n, CRowStride, CData.Offset + j*CColStride);			
		
				// A is copied into C first and then B is subtracted. If B shares storage with C,
				// the copy overwrites B before it is read.
				scopy(ref n, ref AData.Data[p], ref ARowStride, ref CData.Data[r], ref CRowStride);				
				saxpy(ref n, ref a, ref BData.Data[q], ref BRowStride, ref CData.Data[r], ref CRowStride);
			}    
		}

		/// <summary>
		/// Multiplies elementwise two sub matrices and writes the results to a third submatrix.
		/// </summary>
		public static void Multiply(
			int rows, 
			int cols, 
			FloatDataBlock AData, 
			int ARowStride, 
			int AColStride,
			FloatDataBlock BData, 
			int BRowStride, 
			int BColStride,
			FloatDataBlock CData, 
			int CRowStride, 
			int CColStride) {

			int                p,  q;
			for (p = 0; p < rows; p++) {
				for (q = 0; q < cols; q++) {
					CData[p * CRowStride + q * CColStride] = 
						BData[p * BRowStride + q * BColStride] 
						* AData[p * ARowStride + q * AColStride];
				}
			}
		}

		/// <summary>
		/// Divides elementwise two sub matrices and writes the results to a third submatrix.
		/// </summary>
		public static void Divide(
			int rows, 
			int cols, 
			FloatDataBlock AData, 
			int ARowStride, 
			int AColStride, 
			FloatDataBlock BData, 
			int BRowStride, 
			int BColStride, 
			FloatDataBlock CData,
			int CRowStride, 
			int CColStride) {

			int   p,  q;
			for (p = 0; p < rows; p++) {
				for (q = 0; q < cols; ++q) {
					CData[p*CRowStride + q*CColStride] = 
						AData[p*ARowStride + q*AColStride] 
						/ BData[p*BRowStride + q*BColStride];
				}
			}
		}

		/// <summary>
		/// adds one to each elements of a FloatDataBlock.
		/// </summary>
		public static void Increment(int rows, int cols, FloatDataBlock AData, int ARowStride, int AColStride) {
			int   p,      q;
			for (p = 0; p < rows; p++) {
				for (q = 0; q < cols; ++q) {
					++AData[p * ARowStride + q * AColStride];
				}
			}
		}

		/// <summary>
		/// subtracts one from each elements of a FloatDataBlock.
		/// </summary>
		public static void Decrement(
			int rows, 
			int cols, 
			FloatDataBlock AData, 
			int ARowStride, 
			int AColStride) {

			int               p,  q;
			for (p = 0; p < rows; p++) {
				for (q = 0; q < cols; q++) {
					--AData[p * ARowStride + q * AColStride];
				}
			}
		}
	
		/// <summary>
		/// Scales a submatrix by a scalar.
		/// </summary>
		public static void Scale(
			int            rows, 
			int            cols, 
			float          a, 
			FloatDataBlock AData, 
			int            ARowStride, 
			int            AColStride) {

			int n = rows;
			
			int                p;    
			for (int j = 0; j < cols; j++) {
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + j*AColStride);				
		
				// Scales each column in place as a strided vector of length rows.
				sscal(ref n, ref a, ref AData.Data[p], ref ARowStride);
			}    
		}

		/// <summary>
		/// Scales a submatrix by a scalar and writes it to a second matrix.
		/// </summary>
		public static void Scale(
			int            rows,
			int            cols,
			float          a, 
			FloatDataBlock AData, 
			int            ARowStride, 
			int            AColStride,
			FloatDataBlock BData,
			int            BRowStride,
			int            BColStride) {

			int      n = rows;

			int                p,    q;
			for (int j = 0; j < cols; j++) {
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + j*AColStride);
				q = AdjustVectorOffset(n, BRowStride, BData.Offset + j*BColStride);			
		
				scopy(ref n, ref AData.Data[p], ref ARowStride, ref BData.Data[q], ref BRowStride);
				// The copy comes first, so A is left unscaled and only B receives a*A.
				sscal(ref n, ref a, ref BData.Data[q], ref BRowStride);
			}    
		}

		/// <summary>
		/// Computes the product A times B of two submatrices of DataBlocks and adds it to C.
		/// </summary>
		/// <param name="m">Number of rows in the matrix resulting from the product.  Also equals
		/// the number of rows in the first factor in its 'natural' orientation (i.e. rows are
		/// contiguous).</param>
		/// <param name="n">Number of columns in the matrix resulting from the product.  Also equals
		/// the number of columns in the first factor in its unnatural orientation (i.e. columns are
		/// not contiguous).</param>
		/// <param name="k">Number of rows or columns (depending on orientation) in the second factor.</param>
		/// <param name="a">DataBlock containing the first factor.</param>
		/// <param name="aRowStride">Row stride of the first factor.</param>
		/// <param name="aColStride">Column stride of the first factor.</param>
		/// <param name="b">DataBlock containing the second factor.</param>
		/// <param name="bRowStride">Row stride of the second factor.</param>
		/// <param name="bColStride">Column stride of the second factor.</param>
		/// <param name="c">DataBlock containing the result of product.</param>
		/// <param name="cRowStride">Row stride of the product.</param>
		/// <param name="cColStride">Column stride of the product.</param>
		/// <param name="zeroC">Flags whether we need to zero the product block.</param>
		public static void Product(
			int              m, 
			int              n, 
			int              k, 
			FloatDataBlock a, 
			int              aRowStride, 
			int              aColStride, 
			FloatDataBlock b, 
			int              bRowStride, 
			int              bColStride, 
			FloatDataBlock c,
			int              cRowStride, 
			int              cColStride,
			bool             zeroC) {
			
			// 78 is ASCII 'N' (no transpose). LAPACK reads only the first character.
			sbyte   transa = 78; // 'N'
			sbyte   transb = 78; // 'N'	

			// All three operands must be compact for gemm. If any one is strided, the whole
			// product falls back to dot products.
			bool isCompact = 
				IsCompactStride(m, aRowStride, aColStride) 
				&& IsCompactStride(k, bRowStride, bColStride) 
				&& IsCompactStride(m, cRowStride, cColStride);

			if (isCompact) {
				float alpha =  1;
				float beta =  1;
				// beta is 1, so gemm adds A*B into C. Clearing first turns the accumulate into a
				// plain store. The clear covers m*n contiguous elements from c.Offset, which is
				// correct only because C was just checked to be compact.
				if (zeroC) Array.Clear(c.Data, c.Offset, m*n);
				// Leading dimensions are taken from the sizes, not the strides: m for A and C, k
				// for B. This matches compact column-major storage only.
				sgemm(ref transa, ref transb, ref m, ref n, ref k, ref alpha, ref a.Data[a.Offset], ref m, 
					ref b.Data[b.Offset], ref k, ref beta, ref c.Data[c.Offset], ref m);
			} else {
				NonCompactProduct(m, n, k, transa, transb, 
					a, aRowStride, aColStride, 
					b, bRowStride, bColStride, 
					c, cRowStride, cColStride, isCompact);
			}
		}

		/// <summary>
		/// Computes the product A times B of two submatrices of DataBlocks and adds it to C.
		/// </summary>
		public static void Product(
			int              m, 
			int              n, 
			int              k, 
			FloatDataBlock a, 
			int              aRowStride, 
			int              aColStride, 
			FloatDataBlock b, 
			int              bRowStride, 
			int              bColStride, 
			FloatDataBlock c,
			int              cRowStride, 
			int              cColStride) {
			Product(
				m, n, k, a, aRowStride, aColStride, 
				b, bRowStride, bColStride, c, 
				cRowStride, cColStride, false);
		}

		/// <summary>
		/// Computes transpose(A) times B and adds it to C.
		/// </summary>
		public static void TransposeProduct(int m, int n, int k, 
			FloatDataBlock a, int aRowStride, int aColStride, 
			FloatDataBlock b, int bRowStride, int bColStride, 
			FloatDataBlock c, int cRowStride, int cColStride, bool zeroC) {
			
			// 84 is ASCII 'T'. 116, which is also tested below, is the lower-case 't'.
			sbyte   transa = (sbyte)84; //'T' 
			sbyte   transb = 78; //'N'

			bool isCompact = 
				IsCompactStride(k, aRowStride, aColStride) 
				&& IsCompactStride(k, bRowStride, bColStride) 
				&& IsCompactStride(m, cRowStride, cColStride);

			if (isCompact) {
				if (zeroC) Array.Clear(c.Data, c.Offset, m*n);
				float alpha =  1;
				float beta =  1;
				// With 'T', A is stored k-by-m, so its leading dimension is k and its compactness
				// is checked against k rows.
				sgemm(ref transa, ref transb, ref m, ref n, ref k, ref alpha, ref a.Data[a.Offset], ref k, 
					ref b.Data[b.Offset], ref k, ref beta, ref c.Data[c.Offset], ref m);
			} else {
				NonCompactProduct(m, n, k, transa, transb, 
					a, aRowStride, aColStride, 
					b, bRowStride, bColStride, 
					c, cRowStride, cColStride, isCompact);
			}
		}

		/// <summary>
		/// Computes transpose(A) times B and adds it to C.
		/// </summary>
		public static void TransposeProduct(int m, int n, int k,
			FloatDataBlock a, int aRowStride, int aColStride,
			FloatDataBlock b, int bRowStride, int bColStride,
			FloatDataBlock c, int cRowStride, int cColStride) {
			TransposeProduct(m, n, k, a, aRowStride, 
				aColStride, b, bRowStride, bColStride, 
				c, cRowStride, cColStride, false);
		}

		/// <summary>
		/// Computes a matrix product element by element with dot products, for
		/// submatrices that are not stored compactly.
		/// </summary>
		public static void NonCompactProduct(
			int m, 
			int n, 
			int k, 
			sbyte transa, 
			sbyte transb, 
			FloatDataBlock a, 
			int    aRowStride, 
			int    aColStride, 
			FloatDataBlock b, 
			int    bRowStride, 
			int    bColStride, 
			FloatDataBlock c,
			int    cRowStride, 
			int    cColStride, 
			bool compact) {

			// For an untransposed A the loop runs over m result rows. After a transpose the
			// swapped sizes put the row count in k, so xAStride tracks whichever dimension holds
			// the result rows.
			int xAStride = m;
			int length = k;
			if (transa == 84 || transa == 116) {
				// Swapping sizes and strides lets a transposed A be read row by row with the same
				// dot-product loop as the plain case.
				TransposeSizes(ref m, ref k, ref aRowStride, ref aColStride);
				xAStride = k;
			}
			int xBStride = n;
			if (transb == 84 || transb == 116) {
				TransposeSizes(ref k, ref n, ref bRowStride, ref bColStride);
				xBStride = k;
			}

			int aOff;
			int bRowOff;
			for (int p = 0; p < xAStride; p++) {
				aOff = AdjustVectorOffset(k, aColStride, a.Offset + p*aRowStride);
				for (int q = 0; q < xBStride; q++) {
					bRowOff = AdjustVectorOffset(k, bRowStride, q*bColStride + b.Offset); 
					// Each result element is assigned the dot product, not added to it. On this
					// path C's prior contents are therefore replaced, unlike the gemm path with
					// beta = 1.
					c.Data[c.Offset + p * cRowStride + q * cColStride] = 
						(float)sdot(
						ref length, 
						ref a.Data[aOff], 
						ref aColStride, 
						ref b.Data[bRowOff],  
						ref bRowStride);
				}
			}
		}

		/// <summary>
		/// Computes the matrix-vector product A times x and adds it to y.
		/// </summary>
		public static void Product(
			int m, 
			int n, 
			FloatDataBlock a, 
			int aRowStride, 
			int aColStride, 
			FloatDataBlock x, 
			int xStride, 
			FloatDataBlock y,
			int yStride) {

			int                xOffset = AdjustVectorOffset(n, xStride, x.Offset);
			int                yOffset = AdjustVectorOffset(n, yStride, y.Offset);

			// Only a compact A goes to gemv with leading dimension m. Otherwise each y entry is
			// computed as the dot product of row i of A with x.
			if (IsCompactStride(m, aRowStride, aColStride)) {
				float alpha = 1;
				float beta = 1;
				sbyte transa = 78; // 'N'
				sgemv(
					ref transa, 
					ref m, ref n, 
					ref alpha, 
					ref a.Data[a.Offset], 
					ref m, 
					ref x.Data[xOffset], 
					ref xStride, 
					ref beta, 
					ref y.Data[yOffset], 
					ref yStride);
			} else {
				int aOff;
				
				for (int i = 0; i < m; i++) {
					aOff = AdjustVectorOffset(n, aColStride, a.Offset + i*aRowStride);
					// The fallback assigns y instead of adding to it. gemv with beta = 1
					// accumulates, so the two branches differ on a nonzero y.
					y.Data[yOffset + i*yStride] = 
						(float) sdot(
						ref n,
						ref a.Data[aOff], 
						ref aColStride, 
						ref x.Data[xOffset], 
						ref xStride);
				}
			}
		}   
   
		/// <summary>
		/// Computes the LU factorization of the submatrix A.
		/// </summary>
		public static int LUFactorization(int rows, int cols, FloatDataBlock a, int[] ipvt) {
			
			// The leading dimension is taken as rows, so A must be compact column-major. ipvt must
			// hold at least min(rows, cols) entries.
			int                      info = 0; 
			int                     rank =  rows;
			// info > 0 marks an exactly zero pivot. The factors are still written, but the matrix
			// is singular.
			sgetrf(ref rows, ref cols, ref a.Data[a.Offset], ref rank, ref ipvt[0], ref info);
			// Pivots leave this method 0-based. LUSolve and LUInverse convert them back, so pass
			// this same array unchanged.
			AdjustIndicesDown(ipvt);
			return info;
		}

		/// <summary>
		/// Solves the linear system A.x = B, where the LU factorization of A
		/// is given
		/// </summary>
		public static int LUSolve(
			int      n, 
			int      nrhs, 
			FloatDataBlock a, 
			int      lda, 
			int[]    ipvt, 
			FloatDataBlock b, 
			int      ldb) {

			// Converts back to LAPACK's 1-based pivots for the call and restores them afterwards,
			// so the caller's array is 0-based again on return.
			AdjustIndicesUp(ipvt);
			int                        info = 0;
			sbyte                      trans = 78;
			sgetrs(ref trans, ref n, ref nrhs, ref a.Data[a.Offset], ref lda, ref ipvt[0], 
				   ref b.Data[b.Offset], ref ldb, ref info);
			AdjustIndicesDown(ipvt);
			return info;
		}

		/// <summary>
		/// Computes the inverse of a matrix using its LU    
		/// decomposition. 
		/// </summary>
		public static int LUInverse(
			int    n, 
			FloatDataBlock a, 
			int    lda,
			int[]  ipvt) {
    
			AdjustIndicesUp(ipvt);

			//  Determine working array size
			int  lwork = -1;
			float[] work = new float[1];
			int             info= 0;

			// This is a workspace query: with lwork = -1, LAPACK does no inversion and writes the
			// optimal workspace length into work[0]. The second call does the real work with a
			// buffer of that size.
			sgetri(ref n, ref a.Data[a.Offset], ref lda, ref ipvt[0], ref work[0], ref lwork, ref info);
			// The size comes back as a float and is truncated to int. An empty query result would
			// make the array below zero length, and temp[0] would then throw.
			lwork = (int)work[0];
			float[] temp = new float[lwork];
			sgetri(ref n, ref a.Data[a.Offset], ref lda, ref ipvt[0], ref temp[0], ref lwork, ref info);
			AdjustIndicesDown(ipvt);
			return info;
		}

		/// <summary>
		/// Estimates the reciprocal condition number of a general 
		/// square matrix A, in either the 1-norm or the infinity-norm, using the
		/// LU factorization computed by sgetrf.
		/// </summary>
		public static float LUCond(
			sbyte norm, 
			int n,
			float anorm, 
			FloatDataBlock a, 
			int lda) {
    
			// sgecon needs n integers and 4n reals of workspace. a must already hold the LU
			// factors, and anorm must be the norm of the original matrix in the same norm.
			int[] iwork = new int[n];
			float[] work = new float[4*n];
        
			float rowcond= 0.0f;
			int info= 0;
			sgecon(
				ref norm, 
				ref n, 
				ref a.Data[a.Offset], 
				ref lda, 
				ref anorm, 
				ref rowcond, 
				ref work[0], 
				ref iwork[0], 
				ref info);
			
			// info is not returned. The caller receives only the reciprocal condition estimate,
			// where 0 means numerically singular.
			return rowcond;
		}    

		/// <summary>
		/// Finds the minimum norm solution to a real linear least squares problem:    
		/// Minimize 2-norm(A.x - B).
		/// </summary>
		public static int LeastSquareCO(
			int m,
			int n, 
			int nrhs, 
			FloatDataBlock a, 
			int lda, 
			FloatDataBlock b, 
			int ldb,
			int[] jpvt,
			float rcond) {
                
			int  rank= 0;
			int  info= 0;
			int  lwork= -1;

			float[] work = new float[1];

			sgelsy(
				ref m, 
				ref n, 
				ref nrhs, 
				ref a.Data[a.Offset], 
				ref lda, 
				ref b.Data[b.Offset], 
				ref ldb, 
				ref jpvt[0], 
				ref rcond, 
				ref rank, 
				ref work[0], 
				ref lwork,
				ref info);

			// sgelsy overwrites jpvt on the real call, so the values the caller put in jpvt are
			// only read as input on that call.
			lwork = (int) work[0];
			float[] temp = new float[lwork];
			sgelsy(
				ref m, 
				ref n, 
				ref nrhs, 
				ref a.Data[a.Offset],
				ref lda,
				ref b.Data[b.Offset], 
				ref ldb, 
				ref jpvt[0], 
				ref rcond, 
				ref rank, 
				ref temp[0],
				ref lwork, 
				ref info);

			AdjustIndicesDown(jpvt);
			// A successful solve returns the effective rank, and any failure returns LAPACK's
			// info. Callers therefore see a count on success and an error code otherwise; a zero
			// return means either rank 0 with info 0, or info 0 with rank 0.
			if (info == 0) return rank;   
			else return info;        
		}

		/// <summary>
		/// Solves the linear system A.x = B, where A is triangular 
		/// </summary>
		public static void SolveTriSystem(
			sbyte uplo, 
			sbyte transa, 
			int   m, 
			int   n,
			FloatDataBlock a, 
			int   lda,
			FloatDataBlock b, 
			int   ldb) {

			float  alpha = 1;
			sbyte  side = 76; // 'L'
			sbyte  diag = 78; // 'N'
			// side 'L' solves A*X = B with A on the left. diag 'N' uses the stored diagonal, so a
			// zero on the diagonal is not checked here. b is overwritten with X.
			strsm(ref side, ref uplo, ref transa, ref diag, ref m, 
				ref n, ref alpha, ref a.Data[a.Offset], ref lda, 
				ref b.Data[b.Offset], ref ldb);  

		}

		/// <summary>
		/// Copies a submatrix from one DataBlock to another.
		/// </summary>
		/// <param name="rows">Number of rows to copy.</param>
		/// <param name="cols">Number of columns to copy.</param>
		/// <param name="AData">Source matrix.</param>
		/// <param name="ARowOffset">Index to upper left hand corner of submatrix.</param>
		/// <param name="AColOffset">Index to upper left hand corner of submatrix.</param>
		/// <param name="ARowStride">Row stride through source matrix.</param>
		/// <param name="AColStride">Column stride through source matrix.</param>
		/// <param name="BData">Target matrix.</param>
		/// <param name="BRowOffset">Index to upper left hand corner of submatrix.</param>
		/// <param name="BColOffset">Index to upper left hand corner of submatrix.</param>
		/// <param name="BRowStride">Row stride through target matrix.</param>
		/// <param name="BColStride">Column stride through target matrix</param>
		public static void Copy(
			int             rows,
			int             cols,
			DoubleDataBlock AData,
			int             ARowOffset,
			int             AColOffset,
			int             ARowStride,
			int             AColStride,
			DoubleDataBlock BData,
			int             BRowOffset,
			int             BColOffset,
			int             BRowStride, 
			int             BColStride) {
			
			int       n = rows;
				
			int     p,     q;

			int     sOff,       dOff;
			for (int j = 0; j < cols; j++) {

				sOff = ARowOffset + AColOffset + j*AColStride;
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + sOff);
				
				dOff = BRowOffset + BColOffset + j*BColStride;
				q = AdjustVectorOffset(n, BRowStride, BData.Offset + dOff);

				dcopy(ref n, ref AData.Data[p], ref ARowStride, ref BData.Data[q], ref BRowStride);
			}			
		}

		/// <summary>
		/// Copies a submatrix by reference from one DataBlock to another.
		/// </summary>
		public static void Copy(
			int rows, 
			int cols, 
			DoubleDataBlock AData, 
			int ARowStride, 
			int AColStride, 
			DoubleDataBlock BData,
			int BRowStride, 
			int BColStride) {
    
			int      	n = rows;
    
			int     p,      q,      aOff,       bOff;

			for (int j = 0; j < cols; j++) {
				
				aOff = j*AColStride;
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + aOff);
				
				bOff = j*BColStride;
				q = AdjustVectorOffset(n, BRowStride, BData.Offset + bOff);
		  
				dcopy(ref n, ref AData.Data[p], ref ARowStride, ref BData.Data[q], ref BRowStride);
			}		
		}


		/// <summary>
		/// Adds a submatrix to a DoubleDataBlock.
		/// </summary>
		public static void Add(
			int                  rows, 
			int                  cols, 
			DoubleDataBlock AData, 
			int                  ARowStride, 
			int                  AColStride, 
			DoubleDataBlock BData,
			int                  BRowStride, 
			int                  BColStride) {

			double   a = 1;
			int      n = rows;
    
			int      p,     q;

			for (int j = 0; j < cols; j++) {
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + j*AColStride);
				q = AdjustVectorOffset(n, BRowStride, BData.Offset + j*BColStride);
		  
				daxpy(ref n, ref a, ref AData.Data[p], ref ARowStride, ref BData.Data[q], ref BRowStride);
			}    			                   
		}

		/// <summary>
		/// Subtracts a submatrix from a DoubleDataBlock.
		/// </summary>
		public static void Subtract(
			int                  rows, 
			int                  cols, 
			DoubleDataBlock AData, 
			int                  ARowStride, 
			int                  AColStride, 
			DoubleDataBlock BData, 
			int                  BRowStride, 
			int                  BColStride) {

			double   a = -1;
			int      n = rows;
    
			int      p,     q;

			for (int j = 0; j < cols; j++){
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + j*AColStride);
				q = AdjustVectorOffset(n, BRowStride, BData.Offset + j*BColStride);
		  
				daxpy(
					ref n, 
					ref a, 
					ref BData.Data[q], 
					ref BRowStride, 
					ref AData.Data[p], 
					ref ARowStride);
			}    	
		}

		/// <summary>
		/// Multiplies a DoubleDataBlock by a submatrix.
		/// </summary>
		public static void Multiply(
			int                  rows, 
			int                  cols, 
			DoubleDataBlock AData, 
			int                  ARowStride, 
			int                  AColStride,
			DoubleDataBlock BData, 
			int                  BRowStride, 
			int                  BColStride) {

			int                p,      q;
			for (p = 0; p < rows; p++) {
				for (q = 0; q < cols; ++q) {
					BData[p*BRowStride + q*BColStride] *= AData[p*ARowStride + q*AColStride];
				}
			}
		}

		/// <summary>
		/// Divides a submatrix by a DoubleDataBlock.
		/// </summary>
		public static void Divide(
			int                 rows, 
			int                 cols, 
			DoubleDataBlock AData, 
			int                 ARowStride, 
			int                 AColStride, 
			DoubleDataBlock BData, 
			int                 BRowStride, 
			int                 BColStride) {

			int                p,  q;
			for (p = 0; p < rows; p++) {
				for (q = 0; q < cols; ++q) {
					AData[p*ARowStride + q*AColStride] /= BData[p*BRowStride + q*BColStride];
				}
			}
		}

		/// <summary>
		/// Computes the elementwise sum of a pair of sub matrices and writes the results to a third submatrix.
		/// </summary>
		public static void Add(
			int                  rows, 
			int                  cols,
			DoubleDataBlock AData,
			int                  ARowStride, 
			int                  AColStride, 
			DoubleDataBlock BData, 
			int                  BRowStride, 
			int                  BColStride,
			DoubleDataBlock CData, 
			int                  CRowStride, 
			int                  CColStride) {

			double  a = 1;
			int     n = rows;

			int      p,     q,     r;

			for (int j = 0; j < cols; ++j) {
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + j*AColStride);
				q = AdjustVectorOffset(n, BRowStride, BData.Offset + j*BColStride);
				r = AdjustVectorOffset(n, CRowStride, CData.Offset + j*CColStride);
		  
				dcopy(
					ref n, 
					ref BData.Data[q], 
					ref BRowStride, 
					ref CData.Data[r], 
					ref CRowStride);
				daxpy(ref n, ref a, ref AData.Data[p], ref ARowStride, ref CData.Data[r], ref CRowStride);
			}    	             
		}
		
		/// <summary>
		/// This method initializes the class, so that initialization happens
		/// at a single known point.
		/// </summary>
		public static void Init() {
			// The body only gives callers a method to invoke, which forces the class's static
			// initialization at a known point.
			int   n = 4;
			// touch it so that .NET calls the ctor
			n++;
		}

		/// <summary>
		/// Computes the elementwise difference of a pair of sub matrices and writes the results to a third submatrix.
		/// </summary>
		public static void Subtract(
			int                  rows,
			int                  cols,
			DoubleDataBlock AData,
			int                  ARowStride,
			int                  AColStride,
			DoubleDataBlock BData,
			int                  BRowStride,
			int                  BColStride,
			DoubleDataBlock CData,
			int                  CRowStride,
			int                  CColStride) {

			double  a = -1;
			int     n = rows;
			int      p,     q,     r;

			for (int j = 0; j < cols; j++) {
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + j*AColStride);
				q = AdjustVectorOffset(n, BRowStride, BData.Offset + j*BColStride);
				r = AdjustVectorOffset(n, CRowStride, CData.Offset + j*CColStride);
		  
				dcopy(
					ref n, 
					ref AData.Data[p], 
					ref ARowStride, 
					ref CData.Data[r], 
					ref CRowStride);
				daxpy(
					ref n, 
					ref a, 
					ref BData.Data[q], 
					ref BRowStride, 
					ref CData.Data[r], 
					ref CRowStride);
			}    
		}

		/// <summary>
		/// Multiplies elementwise two sub matrices and writes the results to a third submatrix.
		/// </summary>
		public static void Multiply(
			int                  rows, 
			int                  cols, 
			DoubleDataBlock AData, 
			int                  ARowStride, 
			int                  AColStride,
			DoubleDataBlock BData, 
			int                  BRowStride, 
			int                  BColStride,
			DoubleDataBlock CData, 
			int                  CRowStride, 
			int                  CColStride) {

			int             p,     q;
			for (p = 0; p < rows; p++) {
				for (q = 0; q < cols; q++) {
					CData[p*CRowStride + q*CColStride] = 
						BData[p*BRowStride + q*BColStride]
						* AData[p*ARowStride + q*AColStride];
				}
			}
		}

		/// <summary>
		/// Divides elementwise two sub matrices and writes the results to a third submatrix.
		/// </summary>
		public static void Divide(
			int rows, 
			int cols, 
			DoubleDataBlock AData, 
			int                  ARowStride, 
			int                  AColStride, 
			DoubleDataBlock BData,
			int                  BRowStride, 
			int                  BColStride, 
			DoubleDataBlock CData,
			int                  CRowStride, 
			int                  CColStride) {
			
			for (int p = 0; p < rows; p++) {
				for (int q = 0; q < cols; q++) {
					CData[p*CRowStride + q*CColStride] = 
						AData[p*ARowStride + q*AColStride] 
						/ BData[p*BRowStride + q*BColStride];
				}
			}
		}
		/// <summary>
		/// adds one to each elements of a DoubleDataBlock.
		/// </summary>
		public static void Increment(
			int rows, 
			int cols, 
			DoubleDataBlock AData, 
			int                  ARowStride, 
			int                  AColStride) {
			
			for (int p = 0; p < rows; p++) {
				for (int q = 0; q < cols; q++) {
					++AData[p*ARowStride + q*AColStride];
				}
			}
		}

		/// <summary>
		/// subtracts one from each elements of a DoubleDataBlock.
		/// </summary>
		public static void Decrement(
			int rows, 
			int cols, 
			DoubleDataBlock AData, 
			int                 ARowStride, 
			int                 AColStride) {

			for (int p = 0; p < rows; p++) {
				for (int q = 0; q < cols; q++) {
					--AData[p*ARowStride + q*AColStride];
				}
			}
		}

		/// <summary>
		/// Scales a submatrix by a scalar.
		/// </summary>
		public static void Scale(
			int                rows, 
			int                cols, 
			double a, 
			DoubleDataBlock AData, 
			int                ARowStride, 
			int                AColStride) {

			int     n = rows;
            
			int                p;    
			for (int j = 0; j < cols; j++) {
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + j*AColStride);
				dscal(ref n, ref a, ref AData.Data[p], ref ARowStride);
			}			
		}

		/// <summary>
		/// Scales a submatrix by a scalar and writes it to a second matrix.
		/// </summary>
		public static void Scale(
			int             rows,
			int             cols,
			double          a, 
			DoubleDataBlock AData, 
			int             ARowStride, 
			int             AColStride,
			DoubleDataBlock BData,
			int             BRowStride,
			int             BColStride) {

			int     n = rows;
			
			int            p,    q;    
			for (int j = 0; j < cols; j++) {
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + j*AColStride);
				q = AdjustVectorOffset(n, BRowStride, BData.Offset + j*BColStride);
				dcopy(ref n, ref AData.Data[p], ref ARowStride, ref BData.Data[q], ref BRowStride);
				dscal(ref n, ref a, ref BData.Data[q], ref BRowStride);
			}    
		}

		/// <summary>
		/// Computes the product A.B of two submatrices of DataBlocks and adds it to C.
		/// </summary>
		/// <param name="m">Number of rows in the matrix resulting from the product.  Also equals
		/// the number of rows in the first factor in its 'natural' orientation (i.e. rows are
		/// contiguous).</param>
		/// <param name="n">Number of columns in the matrix resulting from the product.  Also equals
		/// the number of columns in the first factor in its unnatural orientation (i.e. columns are
		/// not contiguous).</param>
		/// <param name="k">Number of rows or columns (depending on orientation) in the second factor.</param>
		/// <param name="a">DataBlock containing the first factor.</param>
		/// <param name="aRowStride">Row stride of the first factor.</param>
		/// <param name="aColStride">Column stride of the first factor.</param>
		/// <param name="b">DataBlock containing the second factor.</param>
		/// <param name="bRowStride">Row stride of the second factor.</param>
		/// <param name="bColStride">Column stride of the second factor.</param>
		/// <param name="c">DataBlock containing the result of product.</param>
		/// <param name="cRowStride">Row stride of the product.</param>
		/// <param name="cColStride">Column stride of the product.</param>
		/// <param name="zeroC">Flags whether we need to zero the product block.</param>
		public static void Product(
			int            m, 
			int            n, 
			int            k, 
			DoubleDataBlock a, 
			int                  aRowStride, 
			int                  aColStride, 
			DoubleDataBlock b, 
			int                  bRowStride, 
			int                  bColStride, 
			DoubleDataBlock c,
			int                  cRowStride, 
			int                  cColStride,
			bool           zeroC) {

			sbyte   transa = 78; // 'N'
			sbyte   transb = 78; // 'N'

			bool isCompact = 
				IsCompactStride(m, aRowStride, aColStride) 
				&& IsCompactStride(k, bRowStride, bColStride) 
				&& IsCompactStride(m, cRowStride, cColStride);

			if (isCompact) {
				if (zeroC) Array.Clear(c.Data, c.Offset, m*n);
				double alpha =  1;
				double beta =  1;
				dgemm(ref transa, ref transb, ref m, ref n, ref k, ref alpha, ref a.Data[a.Offset], ref m, 
					ref b.Data[b.Offset], ref k, ref beta, ref c.Data[c.Offset], ref m);
			} else {
				NonCompactProduct(m, n, k, transa, transb, 
					a, aRowStride, aColStride, 
					b, bRowStride, bColStride, 
					c, cRowStride, cColStride);
			}
		}

		/// <summary>
		/// Computes the product A.B of two submatrices of DataBlocks and adds it to C.
		/// </summary>
		public static void Product(
			int            m, 
			int            n, 
			int            k, 
			DoubleDataBlock a, 
			int                  aRowStride, 
			int                  aColStride, 
			DoubleDataBlock b, 
			int                  bRowStride, 
			int                  bColStride, 
			DoubleDataBlock c,
			int                  cRowStride, 
			int                  cColStride) {
			
			Product(m, n, k, a, aRowStride, aColStride, 
				b, bRowStride, bColStride, c, 
				cRowStride, cColStride, false);                         
		}

		/// <summary>
		/// Computes transpose(A) times B of two submatrices of DataBlocks and adds it to C.
		/// </summary>
		public static void TransposeProduct(
			int            m, 
			int            n, 
			int            k, 
			DoubleDataBlock a, 
			int                  aRowStride, 
			int                  aColStride,
			DoubleDataBlock b, 
			int                  bRowStride, 
			int                  bColStride, 
			DoubleDataBlock c, 
			int                  cRowStride, 
			int                  cColStride, 
			bool           zeroC) {

			sbyte   transa = (sbyte)84; //'T'
			sbyte   transb = 78; //'N'

			bool isCompact = 
				IsCompactStride(k, aRowStride, aColStride) 
				&& IsCompactStride(k, bRowStride, bColStride) 
				&& IsCompactStride(m, cRowStride, cColStride);

			if (isCompact) {
				if (zeroC) Array.Clear(c.Data, c.Offset, m*n);
				double alpha = 1;
				double beta = 1;
				dgemm(ref transa, ref transb, ref m, ref n, ref k, ref alpha, ref a.Data[a.Offset], ref k, 
					ref b.Data[b.Offset], ref k, ref beta, ref c.Data[c.Offset], ref m);
			} else {
				NonCompactProduct(m, n, k, transa, transb, 
					a, aRowStride, aColStride, 
					b, bRowStride, bColStride, 
					c, cRowStride, cColStride);
			}
		}

		/// <summary>
		/// Computes A times transpose(B) of two submatrices of DataBlocks and adds it to C.
		/// </summary>
		public static void ProductTranspose(
			int            m, 
			int            n, 
			int            k, 
			DoubleDataBlock a, 
			int                  aRowStride, 
			int                  aColStride, 
			DoubleDataBlock b, 
			int                  bRowStride,
			int                  bColStride, 
			DoubleDataBlock c, 
			int                  cRowStride, 
			int                  cColStride, 
			bool           zeroC) {

			sbyte   transa = 78; //'N'
			sbyte   transb = (sbyte)84; // 'T'

			bool isCompact = 
				IsCompactStride(m, aRowStride, aColStride) 
				&& IsCompactStride(n, bRowStride, bColStride) 
				&& IsCompactStride(m, cRowStride, cColStride);

			if (isCompact) {
				if (zeroC) Array.Clear(c.Data, c.Offset, m*n);
				double alpha = 1;
				double beta = 1;
				// With B transposed, B is stored n-by-k, so its leading dimension is n and its
				// compactness is checked against n rows.
				dgemm(ref transa, ref transb, ref m, ref n, ref k, ref alpha, ref a.Data[a.Offset], ref m, 
					ref b.Data[b.Offset], ref n, ref beta, ref c.Data[c.Offset], ref m);
			} else {
				NonCompactProduct(m, n, k, transa, transb, 
					a, aRowStride, aColStride, 
					b, bRowStride, bColStride, 
					c, cRowStride, cColStride);
			}

		}

		/// <summary>
		/// Computes transpose(A) times B and adds it to C.
		/// </summary>
		public static void TransposeProduct(int m, int n, int k,
			DoubleDataBlock a, int aRowStride, int aColStride, 
			DoubleDataBlock b, int bRowStride, int bColStride,
			DoubleDataBlock c, int cRowStride, int cColStride) {
			TransposeProduct(m, n, k, a, aRowStride,  aColStride, 
				b, bRowStride, bColStride, c, cRowStride, 
				cColStride, false);
		}

		/// <summary>
		/// Computes a matrix product element by element with dot products, for
		/// submatrices that are not stored compactly.
		/// </summary>
		public static void NonCompactProduct(
			int m, 
			int n, 
			int k, 
			sbyte transa, 
			sbyte transb,
			DoubleDataBlock a, 
			int             aRowStride, 
			int             aColStride, 
			DoubleDataBlock b, 
			int             bRowStride, 
			int             bColStride, 
			DoubleDataBlock c,
			int             cRowStride, 
			int             cColStride) {

			int xAStride = m;
			int length = k;
			if (transa == 84 || transa == 116) {
				TransposeSizes(ref m, ref k, ref aRowStride, ref aColStride);
				xAStride = k;
			}
			int xBStride = n;
			if (transb == 84 || transb == 116) {
				TransposeSizes(ref k, ref n, ref bRowStride, ref bColStride);
				xBStride = k;
			}

			int aOff;
			int bRowOff;
			for (int p = 0; p < xAStride; p++) {
				aOff = AdjustVectorOffset(k, aColStride, a.Offset + p*aRowStride);
				for (int q = 0; q < xBStride; q++) {
					bRowOff = AdjustVectorOffset(k, bRowStride, q*bColStride + b.Offset); 
					c[p*cRowStride + q*cColStride] = 
						ddot(
						ref length, 
						ref a.Data[aOff], 
						ref aColStride, 
						ref b.Data[bRowOff], 
						ref bRowStride);
				}
			}
		}
		
		
		/// <summary>
		/// Computes the matrix-vector product A times x and adds it to y.
		/// </summary>
		public static void Product(
			int              m, 
			int              n, 
			DoubleDataBlock a, 
			int              aRowStride, 
			int              aColStride, 
			DoubleDataBlock x, 
			int              xStride, 
			DoubleDataBlock y,
			int              yStride) {
	   
			int                xOffset = AdjustVectorOffset(n, xStride, x.Offset);
			int                yOffset = AdjustVectorOffset(n, yStride, y.Offset);

			if (IsCompactStride(m, aRowStride, aColStride)) {
				double alpha =  1;
				double beta =  1;
				sbyte   transa = 78; // 'N'
				dgemv(
					ref transa, 
					ref m, 
					ref n, 
					ref alpha, 
					ref a.Data[a.Offset], 
					ref m, 
					ref x.Data[xOffset], 
					ref xStride, 
					ref beta, 
					ref y.Data[yOffset], 
					ref yStride);
			} else {
				int aOff;
				int yPt = 0;
				for (int i = 0; i < m; i++) {
					aOff = AdjustVectorOffset(n, aColStride, a.Offset + i*aRowStride);
					y[yPt] = 
						ddot(
						ref n, 
						ref a.Data[aOff],
						ref aColStride, 
						ref x.Data[xOffset], 
						ref xStride);
					yPt += yStride;
				}
			}
		}   

        /// <summary>
        /// Computes the LU factorization of the submatrix A.
        /// </summary>
        public static int LUFactorization(
			int            rows, 
            int            cols,
			DoubleDataBlock a, 
			int[]          ipvt) {
					
			int         info = 0; 
			int         rank = rows;
			// Leading dimension rows: the block must be compact column-major.
			dgetrf(ref rows, ref cols, ref a.Data[a.Offset], ref rank, ref ipvt[0], ref info);
			AdjustIndicesDown(ipvt);
			return info;
		}

		/// <summary>
		/// Solves the linear system A.x = B, where the LU factorization of A
		/// is given
		/// </summary>
		public static int LUSolve(
			int             n,
			int             nrhs,
			DoubleDataBlock a,
			int             lda,
			int[]           ipvt,
			DoubleDataBlock b, 
			int             ldb) {

			AdjustIndicesUp(ipvt);
			int         info = 0;
			sbyte         trans = 78;
			dgetrs(
				ref trans, 
				ref n, 
				ref nrhs, 
				ref a.Data[a.Offset], 
				ref lda, 
				ref ipvt[0], 
				ref b.Data[b.Offset], 
				ref ldb, 
				ref info);
			AdjustIndicesDown(ipvt);
			return info;
		}
    
		/// <summary>
		/// Computes the inverse of a matrix using its LU    
		/// decomposition. 
		/// </summary>
		public static int LUInverse(
			int    n, 
			DoubleDataBlock a, 
			int    lda,
			int[]  ipvt) {
    
			AdjustIndicesUp(ipvt);

			//  Determine working array size
			int     lwork = -1;
			double[]  work = new double[1];
			int info= 0;

			dgetri(
				ref n, 
				ref a.Data[a.Offset], 
				ref lda, 
				ref ipvt[0], 
				ref work[0], 
				ref lwork, 
				ref info);

			lwork = (int)work[0];

			double[]  temp = new double[lwork];

			dgetri(
				ref n, 
				ref a.Data[a.Offset], 
				ref lda, 
				ref ipvt[0], 
				ref temp[0], 
				ref lwork, 
				ref info);
			// Restores 0-based pivots even when dgetri reported a failure in info.
			AdjustIndicesDown(ipvt);
			return info;
		}

		/// <summary>
		/// Calls dgesv to compute the LU factorization of a general n-by-n matrix a, 
		/// and solves a . x = b, where b is an n-vector copied into x.
		/// Row interchanges are introduced in order to enhance stability.
		/// The LU decomposition is stored in a and the partial pivoting in ipiv.
		/// </summary>
		public static int Solve(int n, 
			DoubleDataBlock A, 
			int[] ipvt, 
			DoubleDataBlock b, 
			DoubleDataBlock x) {
			int       nrhs = 1;
			int       info = 0;
			int       stride = 1;
			// The right-hand side is copied into x first because dgesv overwrites its B argument
			// with the solution. This keeps b intact, while A is overwritten with its LU factors.
			dcopy(ref n, ref b.Data[b.Offset], ref stride, ref x.Data[x.Offset], ref stride);
			// Leading dimensions are all n, so A and x must be compact n-by-n and length-n blocks.
			// ipvt is left exactly as dgesv wrote it, 1-based, because no AdjustIndicesDown
			// follows.
			dgesv(
				ref n, 
				ref nrhs, 
				ref A.Data[A.Offset], 
				ref n, 
				ref ipvt[0], 
				ref x.Data[x.Offset], 
				ref n, 
				ref info);
			return info;
		}

		/// <summary>
		/// Estimates the reciprocal condition number of a general 
		/// square matrix A, in either the 1-norm or the infinity-norm, using
		/// the LU factorization computed by dgetrf.
		/// </summary>
		public static double LUCond(
			sbyte norm, 
			int n,
			double anorm, 
			DoubleDataBlock a, 
			int lda) {
    
			int[] iwork = new int[n];
			double[] work = new double[4*n];
        
			double  rowcond = 0.0;
			int 				info= 0;
			dgecon(
				ref norm, 
				ref n, 
				ref a.Data[a.Offset], 
				ref lda, 
				ref anorm, 
				ref rowcond, 
				ref work[0], 
				ref iwork[0], 
				ref info);
			
			return rowcond;
		}    

        /// <summary>
        /// Solves the linear system A.x = B, where A is tridiagonal 
        /// </summary>
        public static int SolveTriDiag(
            int             n,
            int             nrhs,
            DoubleDataBlock dl,
            DoubleDataBlock d,
            DoubleDataBlock du,
            DoubleDataBlock b,
            int             ldb) {
    
            int                         info = 0;
            dgtsv(
                ref n, 
                ref nrhs, 
                ref dl.Data[dl.Offset], 
                ref d.Data[d.Offset], 
                ref du.Data[du.Offset],
                ref b.Data[b.Offset], 
                ref ldb, 
                ref info);
            return info;
        }

		/// <summary>
		/// Computes the QR factorization of A; the pivot array is not used.
		/// </summary>
		public static int QRWithPivot(
			int        m, 
			int        n, 
			DoubleDataBlock a, 
			int        lda,
			int[]      jpvt,  
			DoubleDataBlock tau) {
        
			int 				info= 0;
			int lwork= -1;
			double[]      temp = new double[1];

			// The pivot array jpvt is never passed, so this is a plain QR without column pivoting.
			dgeqrf(
				ref m, 
				ref n, 
				ref a.Data[a.Offset], 
				ref lda, 
				ref tau.Data[tau.Offset], 
				ref temp[0], 
				ref lwork, 
				ref info);
			// The first dgeqrf call is the workspace query (lwork = -1). The optimal size comes
			// back in temp[0].
			lwork = (int)temp[0];
			temp = new double[lwork];
			dgeqrf(
				ref m, 
				ref n, 
				ref a.Data[a.Offset], 
				ref lda, 
				ref tau.Data[tau.Offset],
				ref temp[0], 
				ref lwork, 
				ref info);
			return info;
		}

		/// <summary>
		/// Computes the QR factorization of A.
		/// </summary>
		public static int QRDecomp(
			int        m, 
			int        n, 
			DoubleDataBlock a, 
			int        lda, 
			DoubleDataBlock tau) {
        
			int info= 0;
			int lwork= -1;
			double[] temp = new double[1];

			dgeqrf(
				ref m, 
				ref n, 
				ref a.Data[a.Offset], 
				ref lda, 
				ref tau.Data[tau.Offset], 
				ref temp[0], 
				ref lwork, 
				ref info);
			lwork = (int)temp[0];
			temp = new double[lwork];
			dgeqrf(
				ref m, 
				ref n, 
				ref a.Data[a.Offset], 
				ref lda, 
				ref tau.Data[tau.Offset],
				ref temp[0], 
				ref lwork, 
				ref info);
			return info;
		}

		/// <summary>
		/// Computes transpose(Q) times C.
		/// </summary>
		public static int QTransB(
			int m, 
			int n,
			DoubleDataBlock a, 
			int lda, 
			DoubleDataBlock tau, 
			DoubleDataBlock c,
			int ldc) {
        
			// 76 is ASCII 'L', applying Q from the left.
			sbyte    side = 76; // 'L'
			// All m reflectors are applied, so k = m assumes the factored A has at least m
			// columns.
			int  k = m;
			// Applying Q-transpose from the left is the step that turns b into Q-transpose times b
			// for a QR least-squares solve.
			sbyte trans = 84; // 'T'
			int info= 0;
			int  lwork= -1;
			double[] temp = new double[1];

			dormqr(
				ref side, 
				ref trans, 
				ref m, 
				ref n, 
				ref k, 
				ref a.Data[a.Offset], 
				ref lda, 
				ref tau.Data[tau.Offset], 
				ref c.Data[c.Offset], 
				ref ldc, 
				ref temp[0], 
				ref lwork, 
				ref info);
			// Workspace query result from dormqr. The second call applies the reflectors to c in
			// place.
			lwork = (int)temp[0];
			temp = new double[lwork];
			dormqr(
				ref side, 
				ref trans, 
				ref m, 
				ref n, 
				ref k,
				ref a.Data[a.Offset], 
				ref lda, 
				ref tau.Data[tau.Offset], 
				ref c.Data[c.Offset],
				ref ldc, 
				ref temp[0], 
				ref lwork, 
				ref info);
			return info;
		}

		/// <summary>
		/// Computes Q times C.
		/// </summary>
		public static int QB(
			int m, 
			int n, 
			DoubleDataBlock a, 
			int lda, 
			DoubleDataBlock tau, 
			DoubleDataBlock c,
			int ldc) {
        
			sbyte    side = 76; // 'L'
			int  k = m;
			sbyte trans = 78; // 'N'
			int info= 0;
			int  lwork= -1;
			double[] temp = new double[1];

			dormqr(
				ref side, 
				ref trans, 
				ref m, 
				ref n, 
				ref k, 
				ref a.Data[a.Offset], 
				ref lda, 
				ref tau.Data[tau.Offset],
				ref c.Data[c.Offset], 
				ref ldc, 
				ref temp[0], 
				ref lwork, 
				ref info);
			lwork = (int)temp[0];
			temp = new double[lwork];
			dormqr(
				ref side, 
				ref trans, 
				ref m, 
				ref n, 
				ref k, 
				ref a.Data[a.Offset], 
				ref lda, 
				ref tau.Data[tau.Offset],
				ref c.Data[c.Offset], 
				ref ldc, 
				ref temp[0], 
				ref lwork, 
				ref info);
			return info;
		}

		/// <summary>
		/// Solves the linear system A.x = B, where A is triangular 
		/// </summary>
		public static void SolveTriSystem(
			sbyte uplo, 
			sbyte transa, 
			int   m, 
			int   n,
			DoubleDataBlock a, 
			int   lda,
			DoubleDataBlock b, 
			int   ldb) {

			double  alpha = 1;
			sbyte  side = 76; // 'L'
			sbyte  diag = 78; // 'N'
			dtrsm(
				ref side, 
				ref uplo, 
				ref transa, 
				ref diag, 
				ref m, 
				ref n, 
				ref alpha, 
				ref a.Data[a.Offset], 
				ref lda, 
				ref b.Data[b.Offset], 
				ref ldb);                
		}

		/// <summary>
		///  Finds the minimum norm solution to a real linear least squares problem:
		/// Minimize 2-norm(A.x - B).
		/// </summary>
		public static int LeastSquareCO(
			int              m,
			int              n, 
			int              nrhs, 
			DoubleDataBlock a, 
			int              lda, 
			DoubleDataBlock b, 
			int              ldb,
			int[]            jpvt,
			double           rcond) {
			int rank = 0;
			int  info= 0;
			int lwork= -1;
			double[] temp = new double[1];

			dgelsy(
				ref m, 
				ref n, 
				ref nrhs, 
				ref a.Data[a.Offset], 
				ref lda, 
				ref b.Data[b.Offset], 
				ref ldb, 
				ref jpvt[0], 
				ref rcond, 
				ref rank, 
				ref temp[0], 
				ref lwork,
				ref info);

			lwork = (int)temp[0];
			temp = new double[lwork];
			dgelsy(
				ref m, 
				ref n, 
				ref nrhs, 
				ref a.Data[a.Offset],
				ref lda,
				ref b.Data[b.Offset], 
				ref ldb, 
				ref jpvt[0], 
				ref rcond, 
				ref rank, 
				ref temp[0],
				ref lwork, 
				ref info);

			AdjustIndicesDown(jpvt);
			if (info == 0) return rank;   
			else return info;        
		}

		/// <summary>
		/// Computes the least squares solution of A.x = B using QR or LQ factorization.
		/// </summary>
		public static int LeastSqQRLQCalc(
			int               m, 
			int               n, 
			int               nrhs, 
			DoubleDataBlock a, 
			int               lda, 
			DoubleDataBlock b, 
			int               ldb) {
        
			sbyte  trans = 78; //'N'
			int    info= 0;
			int    mn, mx, lWork;
        
			mn = m < n ? m : n;
			mx = m > n ? m : n;
			// The fixed workspace follows the block-size form (min(m,n) + max(m,n,nrhs)) * 32
			// instead of a query. For example, m=10, n=4, nrhs=2 gives (4 + 10) * 32 = 448
			// elements.
			lWork = (mn + (mx > nrhs ? mx : nrhs)) * 32;
		
			double[] work = new double[lWork];
			// dgels overwrites a with its QR or LQ factors and b with the solution, so both blocks
			// are destroyed as inputs.
			dgels(ref trans, ref m, ref n, ref nrhs, ref a.Data[a.Offset],
				ref lda, ref b.Data[b.Offset], ref ldb, ref work[0], ref lWork, ref info);
			
			return info;
		}

		/// <summary>
		/// Copies a submatrix from one DataBlock to another.
		/// </summary>
		/// <param name="rows">Number of rows to copy.</param>
		/// <param name="cols">Number of columns to copy.</param>
		/// <param name="AData">Source matrix.</param>
		/// <param name="ARowOffset">Index to upper left hand corner of submatrix.</param>
		/// <param name="AColOffset">Index to upper left hand corner of submatrix.</param>
		/// <param name="ARowStride">Row stride through source matrix.</param>
		/// <param name="AColStride">Column stride through source matrix.</param>
		/// <param name="BData">Target matrix.</param>
		/// <param name="BRowOffset">Index to upper left hand corner of submatrix.</param>
		/// <param name="BColOffset">Index to upper left hand corner of submatrix.</param>
		/// <param name="BRowStride">Row stride through target matrix.</param>
		/// <param name="BColStride">Column stride through target matrix</param>
		public static void Copy(
			int                    rows,
			int                    cols,
			DoubleComplexDataBlock AData,
			int                    ARowOffset,
			int                    AColOffset,
			int                    ARowStride,
			int                    AColStride,
			DoubleComplexDataBlock BData,
			int                    BRowOffset,
			int                    BColOffset,
			int                    BRowStride, 
			int                    BColStride) {
            
			int        n = rows;
				
			int        p,    q;

			int        aOff, bOff;
			
			for (int j = 0; j < cols; j++) {
				aOff = ARowOffset + AColOffset + j*AColStride;
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + aOff);
					
				bOff = BRowOffset + BColOffset + j*BColStride; 
				q = AdjustVectorOffset(n, BRowStride, BData.Offset + bOff);
			
				zcopy(ref n, ref AData.Data[p], ref ARowStride, ref BData.Data[q], ref BRowStride);
			}			
		}

		/// <summary>
		/// Copies a submatrix by reference from one DataBlock to another.
		/// </summary>
		public static void Copy(
			int                    rows, 
			int                    cols, 
			DoubleComplexDataBlock AData, 
			int                    ARowStride, 
			int                    AColStride, 
			DoubleComplexDataBlock BData, 
			int                    BRowStride, 
			int 						BColStride) {
			int     n = rows;
			int    p,      q;

			for (int j = 0; j < cols; ++j) {
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + j*AColStride);
				q = AdjustVectorOffset(n, BRowStride, BData.Offset + j*BColStride);    
						
				zcopy(
					ref n, 
					ref AData.Data[p], 
					ref ARowStride, 
					ref BData.Data[q], 
					ref BRowStride);
			}                
		}

		/// <summary>
		/// Adds a submatrix to a DoubleComplexDataBlock.
		/// </summary>
		public static void Add(
			int                    rows, 
			int                    cols, 
			DoubleComplexDataBlock AData, 
			int                    ARowStride, 
			int                    AColStride, 
			DoubleComplexDataBlock BData, 
			int                    BRowStride, 
			int                    BColStride) {

			DoubleComplex     a = new DoubleComplex(1, 0);
			int               n = rows;
	
			int               p,     q;

			for (int j = 0; j < cols; ++j) {
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + j*AColStride);
				q = AdjustVectorOffset(n, BRowStride, BData.Offset + j*BColStride);	  
				
				zaxpy(ref n, ref a, ref AData.Data[p], ref ARowStride, ref BData.Data[q], ref BRowStride);
			}    		             
		}

		
		/// <summary>
		/// Subtracts a submatrix from a DoubleComplexDataBlock.
		/// </summary>
		public static void Subtract(
			int                    rows, 
			int                    cols, 
			DoubleComplexDataBlock AData, 
			int                    ARowStride, 
			int                    AColStride, 
			DoubleComplexDataBlock BData, 
			int                    BRowStride, 
			int                    BColStride) {

			DoubleComplex  a = new DoubleComplex(-1, 0);
			int            n = rows;

			int            p, q;

			for (int j = 0; j < cols; ++j) {
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + j*AColStride);
				q = AdjustVectorOffset(n, BRowStride, BData.Offset + j*BColStride);	  
				
				zaxpy(ref n, ref a, ref BData.Data[q], ref BRowStride, ref AData.Data[p], ref ARowStride);	
			}    		
		} 

		/// <summary>
		/// Multiplies a DoubleComplexDataBlock by a submatrix.
		/// </summary>
		public static void Multiply(
			int                    rows, 
			int                    cols, 
			DoubleComplexDataBlock AData, 
			int                    ARowStride, 
			int                    AColStride,
			DoubleComplexDataBlock BData, 
			int                    BRowStride, 
			int                    BColStride) {

			int  								p,      q;

			for (p = 0; p < rows; ++p) {
				for (q = 0; q < cols; ++q) {
					BData[p * BRowStride + q * BColStride] *= AData[p * ARowStride + q * AColStride]; 
				}
			}
		}

		/// <summary>
		/// Divides a submatrix by a DoubleComplexDataBlock.
		/// </summary>
		public static void Divide(
			int                    rows, 
			int                    cols, 
			DoubleComplexDataBlock AData, 
			int                    ARowStride, 
			int                    AColStride, 
			DoubleComplexDataBlock BData, 
			int                    BRowStride, 
			int                    BColStride) {

			for (int p = 0; p < rows; ++p) {
				for (int q = 0; q < cols; ++q) {
					AData[p * ARowStride + q * AColStride] /= 
						BData[p * BRowStride + q * BColStride];
				}
			}
		}

		/// <summary>
		/// Computes the elementwise sum of a pair of sub matrices and writes the results to a third submatrix.
		/// </summary>
		public static void Add(
			int                    rows, 
			int                    cols, 
			DoubleComplexDataBlock AData, 
			int                    ARowStride, 
			int                    AColStride, 
			DoubleComplexDataBlock BData, 
			int                    BRowStride, 
			int                    BColStride,
			DoubleComplexDataBlock CData,
			int                    CRowStride,
			int                    CColStride) {

			DoubleComplex     a = new DoubleComplex(1, 0);
			int               n = rows;
    
			int               p,     q,    r;

			for (int j = 0; j < cols; j++) {
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + j*AColStride);
				q = AdjustVectorOffset(n, BRowStride, BData.Offset + j*BColStride);
				r = AdjustVectorOffset(n, CRowStride, CData.Offset + j*CColStride);
          
				zcopy(ref n, ref BData.Data[q], ref BRowStride, ref CData.Data[r], ref CRowStride);
				zaxpy(ref n, ref a, ref AData.Data[p], ref ARowStride, ref CData.Data[r], ref CRowStride);
			} 		
		}
		/// <summary>
		/// Computes the elementwise difference of a pair of sub matrices and writes the results to a third submatrix.
		/// </summary>
		public static void Subtract(
			int                    rows, 
			int                    cols, 
			DoubleComplexDataBlock AData, 
			int                    ARowStride, 
			int                    AColStride, 
			DoubleComplexDataBlock BData, 
			int                    BRowStride, 
			int                    BColStride, 
			DoubleComplexDataBlock CData, 
			int                    CRowStride, 
			int                    CColStride) {

			DoubleComplex     a = new DoubleComplex(-1, 0);
			int               n = rows;
    
			int               p,     q,    r;

			for (int j = 0; j < cols; ++j) {
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + j*AColStride);
				q = AdjustVectorOffset(n, BRowStride, BData.Offset + j*BColStride);
				r = AdjustVectorOffset(n, CRowStride, CData.Offset + j*CColStride);
          
				zcopy(ref n, ref AData.Data[p], ref ARowStride, ref CData.Data[r], ref CRowStride);
				zaxpy(ref n, ref a, ref BData.Data[q], ref BRowStride, ref CData.Data[r], ref CRowStride);
			} 
		}

		/// <summary>
		/// Multiplies elementwise two sub matrices and writes the results to a third submatrix.
		/// </summary>
		public static void Multiply(
			int                    rows, 
			int                    cols, 
			DoubleComplexDataBlock AData, 
			int                    ARowStride, 
			int                    AColStride,
			DoubleComplexDataBlock BData, 
			int                    BRowStride, 
			int                    BColStride,
			DoubleComplexDataBlock CData, 
			int                    CRowStride, 
			int                    CColStride) {

			int                   p,  q;

			for (p = 0; p < rows; p++) {
				for (q = 0; q < cols; q++) {
					CData[p * CRowStride + q * CColStride] = 
						BData[p * BRowStride + q * BColStride] 
						* AData[p * ARowStride + q * AColStride];
				}
			}
		}

		/// <summary>
		/// Divides elementwise two sub matrices and writes the results to a third submatrix.
		/// </summary>
		public static void Divide(
			int                    rows, 
			int                    cols, 
			DoubleComplexDataBlock AData, 
			int                    ARowStride, 
			int                    AColStride, 
			DoubleComplexDataBlock BData, 
			int                    BRowStride, 
			int                    BColStride, 
			DoubleComplexDataBlock CData,
			int                    CRowStride, 
			int                    CColStride) {

			
			for (int p = 0; p < rows; p++) {
				for (int q = 0; q < cols; q++) {
					CData[p * CRowStride + q * CColStride] = 
						AData[p * ARowStride + q * AColStride] 
						/ BData[p * BRowStride + q * BColStride];
				}
			}
		}

		/// <summary>
		/// Scales a submatrix by a scalar.
		/// </summary>
		public static void Scale(
			int                    rows, 
			int                    cols, 
			DoubleComplex          a, 
			DoubleComplexDataBlock AData, 
			int                    ARowStride, 
			int                    AColStride) {

			int n = rows;
           
			int                p;    
			for (int j = 0; j < cols; ++j) {
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + j*AColStride);
			
				zscal(ref n, ref a, ref AData.Data[p], ref ARowStride);
			}    
		}

		/// <summary>
		/// Scales a submatrix by a scalar and writes it to a second matrix.
		/// </summary>
		public static void Scale(
			int                    rows,
			int                    cols,
			DoubleComplex          a, 
			DoubleComplexDataBlock AData, 
			int                    ARowStride, 
			int                    AColStride,
			DoubleComplexDataBlock BData,
			int                    BRowStride,
			int                    BColStride) {

			int                n = rows;
			int               p,      q;

			for (int j = 0; j < cols; j++) {
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + j*AColStride);
				q = AdjustVectorOffset(n, BRowStride, BData.Offset + j*BColStride);
				zcopy(ref n, ref AData.Data[p], ref ARowStride, ref BData.Data[q], ref BRowStride);
				zscal(ref n, ref a, ref BData.Data[q], ref BRowStride);
			}    
		}

		/// <summary>
		/// Computes the product A.B of two submatrices of DataBlocks and adds it to C.
		/// </summary>
		/// <param name="m">Number of rows in the matrix resulting from the product.  Also equals
		/// the number of rows in the first factor in its 'natural' orientation (i.e. rows are
		/// contiguous).</param>
		/// <param name="n">Number of columns in the matrix resulting from the product.  Also equals
		/// the number of columns in the first factor in its unnatural orientation (i.e. columns are
		/// not contiguous).</param>
		/// <param name="k">Number of rows or columns (depending on orientation) in the second factor.</param>
		/// <param name="a">DataBlock containing the first factor.</param>
		/// <param name="aRowStride">Row stride of the first factor.</param>
		/// <param name="aColStride">Column stride of the first factor.</param>
		/// <param name="b">DataBlock containing the second factor.</param>
		/// <param name="bRowStride">Row stride of the second factor.</param>
		/// <param name="bColStride">Column stride of the second factor.</param>
		/// <param name="c">DataBlock containing the result of product.</param>
		/// <param name="cRowStride">Row stride of the product.</param>
		/// <param name="cColStride">Column stride of the product.</param>
		/// <param name="zeroC">Flags whether we need to zero the product block.</param>
		public static void Product(
			int                    m, 
			int                    n, 
			int                    k, 
			DoubleComplexDataBlock a, 
			int                    aRowStride, 
			int                    aColStride, 
			DoubleComplexDataBlock b, 
			int                    bRowStride, 
			int                    bColStride, 
			DoubleComplexDataBlock c,
			int                    cRowStride, 
			int                    cColStride,
			bool                   zeroC) {
   
			sbyte   transa = 78; // 'N'
			sbyte   transb = 78; // 'N'

			bool isCompact = 
				IsCompactStride(m, aRowStride, aColStride) 
				&& IsCompactStride(k, bRowStride, bColStride) 
				&& IsCompactStride(m, cRowStride, cColStride);

			if (isCompact) {
				if (zeroC) Array.Clear(c.Data, c.Offset, m*n);
				DoubleComplex   alpha = new DoubleComplex(1, 0);
				DoubleComplex   beta = new DoubleComplex(1, 0);
				zgemm(ref transa, ref transb, ref m, ref n, ref k, ref alpha, ref a.Data[a.Offset], ref m, 
					ref b.Data[b.Offset], ref k, ref beta, ref c.Data[c.Offset], ref m);
			} else {
				NonCompactProduct(m, n, k, transa, transb, 
					a, aRowStride, aColStride, 
					b, bRowStride, bColStride, 
					c, cRowStride, cColStride, isCompact);
			}
		}

		/// <summary>
		/// Computes the product A.B of two submatrices of DataBlocks and adds it to C.
		/// </summary>
		public static void Product(
			int                    m, 
			int                    n, 
			int                    k, 
			DoubleComplexDataBlock a, 
			int                    aRowStride, 
			int                    aColStride, 
			DoubleComplexDataBlock b, 
			int                    bRowStride, 
			int                    bColStride, 
			DoubleComplexDataBlock c,
			int                    cRowStride, 
			int                    cColStride) {
			
			Product(
				m, n, k, a, aRowStride, aColStride, 
				b, bRowStride, bColStride, c, 
				cRowStride, cColStride, false);                         
		}

		/// <summary>
		/// Computes transpose(A) times B and adds it to C.
		/// </summary>
		public static void TransposeProduct(
			int                    m, 
			int                    n, 
			int                    k, 
			DoubleComplexDataBlock a, 
			int                    aRowStride, 
			int                    aColStride, 
			DoubleComplexDataBlock b, 
			int                    bRowStride, 
			int                    bColStride, 
			DoubleComplexDataBlock c, 
			int                    cRowStride, 
			int                    cColStride, 
			bool                   zeroC) {

			sbyte   transa = 84; // 'T'
			sbyte   transb = 78; // 'N'

			bool isCompact = 
				IsCompactStride(k, aRowStride, aColStride) 
				&& IsCompactStride(k, bRowStride, bColStride) 
				&& IsCompactStride(m, cRowStride, cColStride);

			if (isCompact) {
				if (zeroC) Array.Clear(c.Data, c.Offset, m*n);
				DoubleComplex   alpha = new DoubleComplex(1, 0);
				DoubleComplex   beta = new DoubleComplex(1, 0);
				zgemm(ref transa, ref transb, ref m, ref n, ref k, ref alpha, ref a.Data[a.Offset], ref k, 
					ref b.Data[b.Offset], ref k, ref beta, ref c.Data[c.Offset], ref m);
			} else {
				NonCompactProduct(m, n, k, transa, transb, 
					a, aRowStride, aColStride, 
					b, bRowStride, bColStride, 
					c, cRowStride, cColStride, isCompact);
			}
		}

		/// <summary>
		/// Computes transpose(A) times B and adds it to C.
		/// </summary>
		public static void TransposeProduct(
			int m, 
			int n,
			int k, 
			DoubleComplexDataBlock a, 
			int                    aRowStride, 
			int                    aColStride,  
			DoubleComplexDataBlock b,  
			int                    bRowStride, 
			int                    bColStride, 
			DoubleComplexDataBlock c, 
			int                    cRowStride, 
			int                    cColStride) {
			TransposeProduct(m, n, k, a, aRowStride, aColStride, 
				b, bRowStride, bColStride, c, cRowStride, cColStride, false);
		}

		/// <summary>
		/// Computes a matrix product element by element with dot products, for
		/// submatrices that are not stored compactly.
		/// </summary>
		public static void NonCompactProduct(
			int m, 
			int n, 
			int k, 
			sbyte transa, 
			sbyte transb,
			DoubleComplexDataBlock a, 
			int                    aRowStride, 
			int                    aColStride, 
			DoubleComplexDataBlock b, 
			int                    bRowStride, 
			int                    bColStride, 
			DoubleComplexDataBlock c,
			int                    cRowStride, 
			int                    cColStride, 
			bool                   compact) {

			int xAStride = m;
			int length = k;
			if (transa == 84 || transa == 116) {
				TransposeSizes(ref m, ref k, ref aRowStride, ref aColStride);
				xAStride = k;
			}
			int xBStride = n;
			if (transb == 84 || transb == 116) {
				TransposeSizes(ref k, ref n, ref bRowStride, ref bColStride);
				xBStride = k;
			}

			int aOff;
			int bRowOff;
			for (int p = 0; p < xAStride; p++) {
				aOff = AdjustVectorOffset(k, aColStride, a.Offset + p*aRowStride);
				for (int q = 0; q < xBStride; q++) {
					bRowOff = AdjustVectorOffset(k, bRowStride, q*bColStride + b.Offset); 
					// zdotu returns its complex result through its first argument, so the target
					// element of C is passed by reference and written directly.
					zdotu(
						ref c.Data[c.Offset + p * cRowStride + q * cColStride], 
						ref length, 
						ref a.Data[aOff],  
						ref aColStride, 
						ref b.Data[bRowOff], 
						ref bRowStride);
				}
			}
		}

		/// <summary>
		/// Computes conjugateTranspose(A) times B and adds it to C.
		/// </summary>
		public static void ConjTransposeProduct(
			int                    m, 
			int                    n, 
			int                    k, 
			DoubleComplexDataBlock a, 
			int                    aRowStride, 
			int                    aColStride, 
			DoubleComplexDataBlock b, 
			int                    bRowStride, 
			int                    bColStride, 
			DoubleComplexDataBlock c, 
			int                    cRowStride, 
			int                    cColStride, 
			bool                   zeroC) {
        
			bool isCompact = 
				IsCompactStride(k, aRowStride, aColStride) 
				&& IsCompactStride(k, bRowStride, bColStride) 
				&& IsCompactStride(m, cRowStride, cColStride);

			if (isCompact) {
				if (zeroC) Array.Clear(c.Data, c.Offset, m*n);
				DoubleComplex   		alpha = new DoubleComplex(1, 0);
				DoubleComplex   		beta = new DoubleComplex(1, 0);
				// 67 is ASCII 'C', the conjugate transpose.
				sbyte transa = (sbyte)67; // 'C'
				sbyte transb = (sbyte)78; // 'N'
				zgemm(ref transa, ref transb, ref m, ref n, ref k, ref alpha, ref a.Data[a.Offset], ref k, 
					ref b.Data[b.Offset], ref k, ref beta, ref c.Data[c.Offset], ref m);
			} else {
				int aOff;
				int bOff;
				for (int p = 0; p < m; ++p) {
					// Row p of A-conjugate-transpose is column p of A, so each column of A is
					// walked down aRowStride for k elements.
					aOff = AdjustVectorOffset(k, aRowStride, a.Offset + p*aColStride);
					for (int q = 0; q < n; ++q) {
						bOff = AdjustVectorOffset(k, bRowStride, q*bColStride + b.Offset);
						// zdotc conjugates its first vector, which supplies the conjugate in the
						// conjugate transpose.
						zdotc(
							ref c.Data[c.Offset + p * cRowStride + q * cColStride], 
							ref k, 
							ref a.Data[aOff], 
							ref aRowStride, 
							ref b.Data[bOff], 
							ref bRowStride);
					}
				}
			}
		}

		/// <summary>
		/// Computes conjugateTranspose(A) times B and adds it to C.
		/// </summary>
		public static void ConjTransposeProduct(
			int                    m, 
			int                    n, 
			int                    k, 
			DoubleComplexDataBlock a,
			int                    aRowStride, 
			int                    aColStride, 
			DoubleComplexDataBlock b, 
			int                    bRowStride, 
			int                    bColStride, 
			DoubleComplexDataBlock c,
			int                    cRowStride, 
			int                    cColStride) {
			ConjTransposeProduct(m, n, k, a, aRowStride, aColStride, 
				b, bRowStride, bColStride, c, cRowStride, cColStride, false);
		}

		/// <summary>
		/// Computes the matrix-vector product A times x and stores it in y.
		/// </summary>
		public static void Product(
			int                    m, 
			int                    n, 
			DoubleComplexDataBlock a, 
			int                    aRowStride, 
			int                    aColStride, 
			DoubleComplexDataBlock x, 
			int                    xStride, 
			DoubleComplexDataBlock y,
			int                    yStride) {
	     
			// The adjusted offsets are discarded. The helper recomputes the x offset itself, and y
			// is indexed from logical element 0.
			AdjustVectorOffset(n, xStride, x.Offset);
			AdjustVectorOffset(n, yStride, y.Offset);

			// Both branches call the same dot-product routine, so compact and strided A give the
			// same result.
			if (IsCompactStride(m, aRowStride, aColStride)) {
				ProductUsingZdotu(m, n, a, aRowStride, aColStride, x, xStride, y, yStride);
			} else {
				ProductUsingZdotu(m, n, a, aRowStride, aColStride, x, xStride, y, yStride);
			}
		}
 
		/// <summary>
		/// Computes the matrix-vector product conjugateTranspose(A) times x.
		/// </summary>
		public static void ConjTransposeProduct(
			int                    m, 
			int                    n, 
			DoubleComplexDataBlock a, 
			int                    aRowStride, 
			int                    aColStride, 
			DoubleComplexDataBlock x, 
			int                    xStride, 
			DoubleComplexDataBlock y,
			int                    yStride) {

			int                xOffset = AdjustVectorOffset(m, xStride, x.Offset);
			int                yOffset = AdjustVectorOffset(m, yStride, y.Offset);
			int                       aOff;

			if (IsCompactStride(m, aRowStride, aColStride)) {
				DoubleComplex   alpha = new DoubleComplex(1, 0);
				DoubleComplex   beta = new DoubleComplex(1, 0);

				sbyte transa = 67; // 'C'
				zgemv(
					ref transa, 
					ref m, 
					ref n, 
					ref alpha, 
					ref a.Data[a.Offset], 
					ref m, 
					ref x.Data[xOffset], 
					ref xStride, 
					ref beta, 
					ref y.Data[yOffset], 
					ref yStride);
			} else {
				// The loop runs over the n columns of A. Each result entry is the conjugated dot
				// product of column i with x, of length m.
				int            yPt = yOffset;
				for (int i = 0; i < n; i++) {
					aOff = AdjustVectorOffset(m, aRowStride, a.Offset + i*aColStride);
					zdotc(
						ref y.Data[yPt],
						ref m,
						ref a.Data[aOff], 
						ref aRowStride, 
						ref x.Data[xOffset], 
						ref xStride);
					yPt += yStride;
				}
			}
		} 

		/// <summary>
		/// Computes the LU factorization of the submatrix A.
		/// </summary>
		public static int LUFactorization(
			int                    rows, 
			int                    cols,
			DoubleComplexDataBlock a, 
			int[]                  ipvt) {
					
			int info=0; 
			int rank = rows;
			zgetrf(
				ref rows, 
				ref cols, 
				ref a.Data[a.Offset], 
				ref rank, 
				ref ipvt[0], 
				ref info);
			// Complex pivots follow the same 0-based convention as the real versions.
			AdjustIndicesDown(ipvt);
			return info;
		}

		/// <summary>
		/// Solves the linear system A.x = B, where the LU factorization of A
		/// is given
		/// </summary>
		public static int LUSolve(
			int                    n, 
			int                    nrhs, 
			DoubleComplexDataBlock a, 
			int                    lda, 
			int[]                  ipvt, 
			DoubleComplexDataBlock b, 
			int                    ldb) {

			AdjustIndicesUp(ipvt);
			int           info = 0;
			sbyte         trans = 78;
			zgetrs(
				ref trans, 
				ref n, 
				ref nrhs, 
				ref a.Data[a.Offset], 
				ref lda, 
				ref ipvt[0], 
				ref b.Data[b.Offset], 
				ref ldb, 
				ref info);
			AdjustIndicesDown(ipvt);
			return info;
		}

		/// <summary>
		/// Computes the inverse of a matrix using its LU    
		/// decomposition. 
		/// </summary>
		public static int LUInverse(
			int    n, 
			DoubleComplexDataBlock a, 
			int    lda,
			int[]  ipvt) {
    
			AdjustIndicesUp(ipvt);

			//  Determine working array size
			int  lwork = -1;
			DoubleComplex[]  work = new DoubleComplex[1];
			int info= 0;

			zgetri(
				ref n, 
				ref a.Data[a.Offset], 
				ref lda, 
				ref ipvt[0], 
				ref work[0], 
				ref lwork, 
				ref info);
			// Complex routines report the workspace size in the real part of work[0].
			lwork = (int)work[0].Real;
			DoubleComplex[]  temp = new DoubleComplex[lwork];

			zgetri(
				ref n, 
				ref a.Data[a.Offset], 
				ref lda, 
				ref ipvt[0], 
				ref temp[0], 
				ref lwork, 
				ref info);
			AdjustIndicesDown(ipvt);
			return info;
		}

		/// <summary>
		/// Estimates the reciprocal condition number of a general 
		/// square matrix A in either the 1-norm or the infinity-norm, using 
		/// the LU factorization computed by zgetrf.
		/// </summary>
		public static double LUCond(
			sbyte norm, 
			int n,
			double anorm, 
			DoubleComplexDataBlock a, 
			int lda) {
    
			// zgecon needs 2n complex and 2n real workspace elements.
			DoubleComplex[] work = new DoubleComplex[2*n];
			double[]    		rwork = new double[2*n];
        
			double  									rowcond = 0.0;
			int 										info= 0;
			zgecon(
				ref norm, 
				ref n, 
				ref a.Data[a.Offset], 
				ref lda, 
				ref anorm, 
				ref rowcond, 
				ref work[0], 
				ref rwork[0], 
				ref info);
			
			return rowcond;
		}    

		/// <summary>
		/// Finds the minimum norm solution to a complex linear least squares problem:    
		/// Minimize 2-norm(A.x - B).
		/// </summary>
		public static int LeastSquareCO(
			int              m,
			int              n, 
			int              nrhs, 
			DoubleComplexDataBlock a, 
			int              lda, 
			DoubleComplexDataBlock b, 
			int              ldb,
			int[]            jpvt,
			double           rcond) {
                
			int rank = 0;
			int  info= 0;

			int  lwork= -1;
			DoubleComplex[] work = new DoubleComplex[1];
			// zgelsy needs 2n reals of workspace alongside the complex work array.
			double[] rwork = new double[2*n];

			zgelsy(
				ref m, 
				ref n, 
				ref nrhs, 
				ref a.Data[a.Offset], 
				ref lda, 
				ref b.Data[b.Offset], 
				ref ldb, 
				ref jpvt[0], 
				ref rcond, 
				ref rank, 
				ref work[0], 
				ref lwork,
				ref rwork[0], 
				ref info);
			// The complex workspace query returns its size in the real part.
			lwork = (int)work[0].Real;
			DoubleComplex[] temp = new DoubleComplex[lwork];
			zgelsy(
				ref m, 
				ref n, 
				ref nrhs, 
				ref a.Data[a.Offset],
				ref lda,
				ref b.Data[b.Offset], 
				ref ldb, 
				ref jpvt[0], 
				ref rcond, 
				ref rank, 
				ref temp[0],
				ref lwork, 
				ref rwork[0], 
				ref info);

			AdjustIndicesDown(jpvt);
			// Same return convention as the real overloads: rank on success, info on failure.
			if (info == 0) return rank;  
			else return info;
		}
        
		/// <summary>
		/// Solves the linear system A.x = B, where A is triangular 
		/// </summary>
		public static void SolveTriSystem(
			sbyte                    uplo, 
			sbyte                    transa, 
			int                      m, 
			int                      n,
			DoubleComplexDataBlock a, 
			int                      lda,
			DoubleComplexDataBlock b, 
			int                      ldb) {

			DoubleComplex  alpha = new DoubleComplex(1, 0);
			sbyte  side = 76; // 'L'
			sbyte  diag = 78; // 'N'
			ztrsm(
				ref side, 
				ref uplo, 
				ref transa, 
				ref diag, 
				ref m, 
				ref n, 
				ref alpha, 
				ref a.Data[a.Offset], 
				ref lda, 
				ref b.Data[b.Offset], 
				ref ldb);                
		}

		/// <summary>
		/// Copies a submatrix from one DataBlock to another.
		/// </summary>
		/// <param name="rows">Number of rows to copy.</param>
		/// <param name="cols">Number of columns to copy.</param>
		/// <param name="AData">Source matrix.</param>
		/// <param name="ARowOffset">Index to upper left hand corner of submatrix.</param>
		/// <param name="AColOffset">Index to upper left hand corner of submatrix.</param>
		/// <param name="ARowStride">Row stride through source matrix.</param>
		/// <param name="AColStride">Column stride through source matrix.</param>
		/// <param name="BData">Target matrix.</param>
		/// <param name="BRowOffset">Index to upper left hand corner of submatrix.</param>
		/// <param name="BColOffset">Index to upper left hand corner of submatrix.</param>
		/// <param name="BRowStride">Row stride through target matrix.</param>
		/// <param name="BColStride">Column stride through target matrix</param>
		public static void Copy(
			int                   rows,
			int                   cols,
			FloatComplexDataBlock AData,
			int                   ARowOffset,
			int                   AColOffset,
			int                   ARowStride,
			int                   AColStride,
			FloatComplexDataBlock BData,
			int                   BRowOffset,
			int                   BColOffset,
			int                   BRowStride, 
			int                   BColStride) {
            
			int        n = rows;
				
			int        p,    q;

			int        aOff, bOff;
			
			for (int j = 0; j < cols; j++) {
				aOff = ARowOffset + AColOffset + j*AColStride;
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + aOff);
					
				bOff = BRowOffset + BColOffset + j*BColStride; 
				q = AdjustVectorOffset(n, BRowStride, BData.Offset + bOff);
			
				ccopy(ref n, ref AData.Data[p], ref ARowStride, ref BData.Data[q], ref BRowStride);
			}			
		}

		/// <summary>
		/// Copies a submatrix by reference from one DataBlock to another.
		/// </summary>
		public static void Copy(
			int                   rows, 
			int                   cols, 
			FloatComplexDataBlock AData, 
			int                   ARowStride, 
			int                   AColStride, 
			FloatComplexDataBlock BData, 
			int                   BRowStride, 
			int                   BColStride) {
			int     n = rows;
			int    p,      q;

			for (int j = 0; j < cols; ++j) {
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + j*AColStride);
				q = AdjustVectorOffset(n, BRowStride, BData.Offset + j*BColStride);    
						
				ccopy(
					ref n, 
					ref AData.Data[p], 
					ref ARowStride, 
					ref BData.Data[q], 
					ref BRowStride);
			}                
		}

		/// <summary>
		/// Adds a submatrix to a FloatComplexDataBlock.
		/// </summary>
		public static void Add(
			int                   rows, 
			int                   cols, 
			FloatComplexDataBlock AData, 
			int                   ARowStride, 
			int                   AColStride, 
			FloatComplexDataBlock BData, 
			int                   BRowStride, 
			int                   BColStride) {

			FloatComplex      a = new FloatComplex(1.0f, 0.0f);
			int               n = rows;
	
			int               p,     q;

			for (int j = 0; j < cols; ++j) {
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + j*AColStride);
				q = AdjustVectorOffset(n, BRowStride, BData.Offset + j*BColStride);	  
				
				caxpy(ref n, ref a, ref AData.Data[p], ref ARowStride, ref BData.Data[q], ref BRowStride);
			}    		             
		}

		/// <summary>
		/// Subtracts a submatrix from a FloatComplexDataBlock.
		/// </summary>
		public static void Subtract(
			int                   rows, 
			int                   cols, 
			FloatComplexDataBlock AData, 
			int                   ARowStride, 
			int                   AColStride, 
			FloatComplexDataBlock BData, 
			int                   BRowStride, 
			int                   BColStride) {

			FloatComplex   a = new FloatComplex(-1.0, 0.0);
			int            n = rows;

			int            p, q;

			for (int j = 0; j < cols; ++j) {
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + j*AColStride);
				q = AdjustVectorOffset(n, BRowStride, BData.Offset + j*BColStride);	  
				
				caxpy(ref n, ref a, ref BData.Data[q], ref BRowStride, ref AData.Data[p], ref ARowStride);	
			}    		
		} 

		/// <summary>
		/// Multiplies a FloatComplexDataBlock by a submatrix.
		/// </summary>
		public static void Multiply(
			int                   rows, 
			int                   cols, 
			FloatComplexDataBlock AData, 
			int                   ARowStride, 
			int                   AColStride,
			FloatComplexDataBlock BData, 
			int                   BRowStride, 
			int                   BColStride) {

			for (int p = 0; p < rows; ++p) {
				for (int q = 0; q < cols; ++q) {
					BData[p * BRowStride + q * BColStride] *= AData[p * ARowStride + q * AColStride]; 
				}
			}
		}

		/// <summary>
		/// Divides a submatrix by a FloatComplexDataBlock.
		/// </summary>
		public static void Divide(
			int                   rows, 
			int                   cols, 
			FloatComplexDataBlock AData, 
			int                   ARowStride, 
			int                   AColStride, 
			FloatComplexDataBlock BData, 
			int                   BRowStride, 
			int                   BColStride) {

			for (int p = 0; p < rows; ++p) {
				for (int q = 0; q < cols; ++q) {
					AData[p * ARowStride + q * AColStride] /= 
						BData[p * BRowStride + q * BColStride];
				}
			}
		}

		/// <summary>
		/// Computes the elementwise sum of a pair of sub matrices and writes the results to a third submatrix.
		/// </summary>
		public static void Add(
			int                   rows, 
			int                   cols, 
			FloatComplexDataBlock AData, 
			int                   ARowStride, 
			int                   AColStride, 
			FloatComplexDataBlock BData, 
			int                   BRowStride, 
			int                   BColStride,
			FloatComplexDataBlock CData,
			int                   CRowStride,
			int                   CColStride) {

			FloatComplex      a = new FloatComplex(1.0, 0.0);
			int               n = rows;
    
			int               p,     q,    r;

			for (int j = 0; j < cols; j++) {
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + j*AColStride);
				q = AdjustVectorOffset(n, BRowStride, BData.Offset + j*BColStride);
				r = AdjustVectorOffset(n, CRowStride, CData.Offset + j*CColStride);
          
				ccopy(ref n, ref BData.Data[q], ref BRowStride, ref CData.Data[r], ref CRowStride);
				caxpy(ref n, ref a, ref AData.Data[p], ref ARowStride, ref CData.Data[r], ref CRowStride);
			} 		
		}

		/// <summary>
		/// Computes the elementwise difference of a pair of sub matrices and writes the results to a third submatrix.
		/// </summary>
		public static void Subtract(
			int                   rows, 
			int                   cols, 
			FloatComplexDataBlock AData, 
			int                   ARowStride, 
			int                   AColStride, 
			FloatComplexDataBlock BData, 
			int                   BRowStride, 
			int                   BColStride, 
			FloatComplexDataBlock CData, 
			int                   CRowStride, 
			int                   CColStride) {

			FloatComplex      a = new FloatComplex(-1.0, 0.0);
			int               n = rows;
    
			int               p,     q,    r;

			for (int j = 0; j < cols; ++j) {
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + j*AColStride);
				q = AdjustVectorOffset(n, BRowStride, BData.Offset + j*BColStride);
				r = AdjustVectorOffset(n, CRowStride, CData.Offset + j*CColStride);
          
				ccopy(ref n, ref AData.Data[p], ref ARowStride, ref CData.Data[r], ref CRowStride);
				caxpy(ref n, ref a, ref BData.Data[q], ref BRowStride, ref CData.Data[r], ref CRowStride);
			} 
		}

		/// <summary>
		/// Multiplies elementwise two sub matrices and writes the results to a third submatrix.
		/// </summary>
		public static void Multiply(
			int                   rows, 
			int                   cols, 
			FloatComplexDataBlock AData, 
			int                   ARowStride, 
			int                   AColStride,
			FloatComplexDataBlock BData, 
			int                   BRowStride, 
			int                   BColStride,
			FloatComplexDataBlock CData, 
			int                   CRowStride, 
			int                   CColStride) {

			for (int p = 0; p < rows; p++) {
				for (int q = 0; q < cols; q++) {
					CData[p * CRowStride + q * CColStride] = 
						BData[p * BRowStride + q * BColStride] 
						* AData[p * ARowStride + q * AColStride];
				}
			}
		}

		/// <summary>
		/// Divides elementwise two sub matrices and writes the results to a third submatrix.
		/// </summary>
		public static void Divide(
			int                   rows, 
			int                   cols, 
			FloatComplexDataBlock AData, 
			int                   ARowStride, 
			int                   AColStride, 
			FloatComplexDataBlock BData, 
			int                   BRowStride, 
			int                   BColStride, 
			FloatComplexDataBlock CData,
			int                   CRowStride, 
			int                   CColStride) {

			for (int p = 0; p < rows; p++) {
				for (int q = 0; q < cols; q++) {
					CData[p * CRowStride + q * CColStride] = 
						AData[p * ARowStride + q * AColStride] 
						/ BData[p * BRowStride + q * BColStride];
				}
			}
		}

		/// <summary>
		/// Scales a submatrix by a scalar.
		/// </summary>
		public static void Scale(
			int                   rows, 
			int                   cols, 
			FloatComplex          a, 
			FloatComplexDataBlock AData, 
			int                   ARowStride, 
			int                   AColStride) {

			int n = rows;
           
			int                p;    
			for (int j = 0; j < cols; ++j) {
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + j*AColStride);
			
				cscal(ref n, ref a, ref AData.Data[p], ref ARowStride);
			}    
		}

		/// <summary>
		/// Scales a submatrix by a scalar and writes it to a second matrix.
		/// </summary>
		public static void Scale(
			int                   rows,
			int                   cols,
			FloatComplex          a, 
			FloatComplexDataBlock AData, 
			int                   ARowStride, 
			int                   AColStride,
			FloatComplexDataBlock BData,
			int                   BRowStride,
			int                   BColStride) {

			int                n = rows;
			int               p,      q;

			for (int j = 0; j < cols; j++) {
				p = AdjustVectorOffset(n, ARowStride, AData.Offset + j*AColStride);
				q = AdjustVectorOffset(n, BRowStride, BData.Offset + j*BColStride);
				ccopy(ref n, ref AData.Data[p], ref ARowStride, ref BData.Data[q], ref BRowStride);
				cscal(ref n, ref a, ref BData.Data[q], ref BRowStride);
			}    
		}

		/// <summary>
		/// Computes the product A.B of two submatrices of DataBlocks and adds it to C.
		/// </summary>
		public static void Product(
			int                   m, 
			int                   n, 
			int                   k, 
			FloatComplexDataBlock a, 
			int                   aRowStride, 
			int                   aColStride, 
			FloatComplexDataBlock b, 
			int                   bRowStride, 
			int                   bColStride, 
			FloatComplexDataBlock c,
			int                   cRowStride, 
			int                   cColStride,
			bool                  zeroC) {
   
			sbyte   transa = 78; // 'N'
			sbyte   transb = 78; // 'N'

			bool isCompact = 
				IsCompactStride(m, aRowStride, aColStride) 
				&& IsCompactStride(k, bRowStride, bColStride) 
				&& IsCompactStride(m, cRowStride, cColStride);

			if (isCompact) {
				if (zeroC) Array.Clear(c.Data, c.Offset, m*n);
				FloatComplex   alpha = new FloatComplex(1.0, 0.0);
				FloatComplex   beta = new FloatComplex(1.0, 0.0);
				cgemm(ref transa, ref transb, ref m, ref n, ref k, ref alpha, ref a.Data[a.Offset], ref m, 
					ref b.Data[b.Offset], ref k, ref beta, ref c.Data[c.Offset], ref m);
			} else {
				NonCompactProduct(m, n, k, transa, transb, 
					a, aRowStride, aColStride, 
					b, bRowStride, bColStride, 
					c, cRowStride, cColStride, isCompact);
			}
		}

		/// <summary>
		/// Computes the product A.B of two submatrices of DataBlocks and adds it to C.
		/// </summary>
		public static void Product(
			int                   m, 
			int                   n, 
			int                   k, 
			FloatComplexDataBlock a, 
			int                   aRowStride, 
			int                   aColStride, 
			FloatComplexDataBlock b, 
			int                   bRowStride, 
			int                   bColStride, 
			FloatComplexDataBlock c,
			int                   cRowStride, 
			int                   cColStride) {
			
			Product(
				m, n, k, a, aRowStride, aColStride, 
				b, bRowStride, bColStride, c, 
				cRowStride, cColStride, false);                         
		}

		/// <summary>
		/// Computes transpose(A) times B and adds it to C.
		/// </summary>
		public static void TransposeProduct(
			int                   m, 
			int                   n, 
			int                   k, 
			FloatComplexDataBlock a, 
			int                   aRowStride, 
			int                   aColStride, 
			FloatComplexDataBlock b, 
			int                   bRowStride, 
			int                   bColStride, 
			FloatComplexDataBlock c, 
			int                   cRowStride, 
			int                   cColStride, 
			bool                  zeroC) {

			sbyte   transa = 84; // 'T'
			sbyte   transb = 78; // 'N'

			bool isCompact = 
				IsCompactStride(k, aRowStride, aColStride) 
				&& IsCompactStride(k, bRowStride, bColStride) 
				&& IsCompactStride(m, cRowStride, cColStride);

			if (isCompact) {
				if (zeroC) Array.Clear(c.Data, c.Offset, m*n);
				FloatComplex   alpha = new FloatComplex(1.0, 0.0);
				FloatComplex   beta = new FloatComplex(1.0, 0.0);
				cgemm(ref transa, ref transb, ref m, ref n, ref k, ref alpha, ref a.Data[a.Offset], ref k, 
					ref b.Data[b.Offset], ref k, ref beta, ref c.Data[c.Offset], ref m);
			} else {
				NonCompactProduct(m, n, k, transa, transb, 
					a, aRowStride, aColStride, 
					b, bRowStride, bColStride, 
					c, cRowStride, cColStride, isCompact);
			}
		}

		/// <summary>
		/// Computes transpose(A) times B and adds it to C.
		/// </summary>
		public static void TransposeProduct(
			int                   m, 
			int                   n,
			int                   k, 
			FloatComplexDataBlock a, 
			int                   aRowStride, 
			int                   aColStride,  
			FloatComplexDataBlock b,  
			int                   bRowStride, 
			int                   bColStride, 
			FloatComplexDataBlock c, 
			int                   cRowStride, 
			int                   cColStride) {
			TransposeProduct(m, n, k, a, aRowStride, aColStride, 
				b, bRowStride, bColStride, c, cRowStride, cColStride, false);
		}

		/// <summary>
		/// Computes a matrix product element by element with dot products, for
		/// submatrices that are not stored compactly.
		/// </summary>
		public static void NonCompactProduct(
			int m, 
			int n, 
			int k, 
			sbyte transa, 
			sbyte transb,
			FloatComplexDataBlock a, 
			int                   aRowStride, 
			int                   aColStride, 
			FloatComplexDataBlock b, 
			int                   bRowStride, 
			int                   bColStride, 
			FloatComplexDataBlock c,
			int                   cRowStride, 
			int                   cColStride, 
			bool                  compact) {

			int xAStride = m;
			int length = k;
			if (transa == 84 || transa == 116) {
				TransposeSizes(ref m, ref k, ref aRowStride, ref aColStride);
				xAStride = k;
			}
			int xBStride = n;
			if (transb == 84 || transb == 116) {
				TransposeSizes(ref k, ref n, ref bRowStride, ref bColStride);
				xBStride = k;
			}

			int aOff;
			int bRowOff;
			for (int p = 0; p < xAStride; p++) {
				aOff = AdjustVectorOffset(k, aColStride, a.Offset + p*aRowStride);
				for (int q = 0; q < xBStride; q++) {
					bRowOff = AdjustVectorOffset(k, bRowStride, q*bColStride + b.Offset); 
					cdotu(
						ref c.Data[c.Offset + p * cRowStride + q * cColStride], 
						ref length, 
						ref a.Data[aOff],  
						ref aColStride, 
						ref b.Data[bRowOff], 
						ref bRowStride);
				}
			}
		}

		/// <summary>
		/// Computes conjugateTranspose(A) times B and adds it to C.
		/// </summary>
		public static void ConjTransposeProduct(
			int                   m, 
			int                   n, 
			int                   k, 
			FloatComplexDataBlock a, 
			int                   aRowStride, 
			int                   aColStride, 
			FloatComplexDataBlock b, 
			int                   bRowStride, 
			int                   bColStride, 
			FloatComplexDataBlock c, 
			int                   cRowStride, 
			int                   cColStride, 
			bool                  zeroC) {
        
			bool isCompact = 
				IsCompactStride(k, aRowStride, aColStride) 
				&& IsCompactStride(k, bRowStride, bColStride) 
				&& IsCompactStride(m, cRowStride, cColStride);

			if (isCompact) {
				if (zeroC) Array.Clear(c.Data, c.Offset, m*n);
				FloatComplex   alpha = new FloatComplex(1.0, 0.0);
				FloatComplex   beta = new FloatComplex(1.0, 0.0);
				sbyte transa = (sbyte)67; // 'C'
				sbyte transb = (sbyte)78; // 'N'
				cgemm(ref transa, ref transb, ref m, ref n, ref k, ref alpha, ref a.Data[a.Offset], ref k, 
					ref b.Data[b.Offset], ref k, ref beta, ref c.Data[c.Offset], ref m);
			} else {
				int aOff;
				int bOff;
				for (int p = 0; p < m; ++p) {
					aOff = AdjustVectorOffset(k, aRowStride, a.Offset + p*aColStride);
					for (int q = 0; q < n; ++q) {
						bOff = AdjustVectorOffset(k, bRowStride, q*bColStride + b.Offset);
						cdotc(
							ref c.Data[c.Offset + p * cRowStride + q * cColStride], 
							ref k, 
							ref a.Data[aOff], 
							ref aRowStride, 
							ref b.Data[bOff], 
							ref bRowStride);
					}
				}
			}
		}

		/// <summary>
		/// Computes conjugateTranspose(A) times B and adds it to C.
		/// </summary>
		public static void ConjTransposeProduct(
			int                   m, 
			int                   n, 
			int                   k, 
			FloatComplexDataBlock a,
			int                   aRowStride, 
			int                   aColStride, 
			FloatComplexDataBlock b, 
			int                   bRowStride, 
			int                   bColStride, 
			FloatComplexDataBlock c,
			int                   cRowStride, 
			int                   cColStride) {
			ConjTransposeProduct(m, n, k, a, aRowStride, aColStride, 
				b, bRowStride, bColStride, c, cRowStride, cColStride, false);
		}

		/// <summary>
		/// Computes the matrix-vector product A times x and stores it in y.
		/// </summary>
		public static void Product(
			int                   m, 
			int                   n, 
			FloatComplexDataBlock a, 
			int                   aRowStride, 
			int                   aColStride, 
			FloatComplexDataBlock x, 
			int                   xStride, 
			FloatComplexDataBlock y,
			int                   yStride) {
	     
			AdjustVectorOffset(n, xStride, x.Offset);
			AdjustVectorOffset(n, yStride, y.Offset);

			if (IsCompactStride(m, aRowStride, aColStride)) {
				ProductUsingCdotu(m, n, a, aRowStride, aColStride, x, xStride, y, yStride);
			} else {
				ProductUsingCdotu(m, n, a, aRowStride, aColStride, x, xStride, y, yStride);
			}
		}

		/// <summary>
		/// Computes the matrix-vector product conjugateTranspose(A) times x and stores it in y.
		/// </summary>
		public static void ConjTransposeProduct(
			int                   m, 
			int                   n, 
			FloatComplexDataBlock a, 
			int                   aRowStride, 
			int                   aColStride, 
			FloatComplexDataBlock x, 
			int                   xStride, 
			FloatComplexDataBlock y,
			int                   yStride) {

			int xOffset = AdjustVectorOffset(m, xStride, x.Offset);

			int                       aOff;
			int                  yPt = 0;
			FloatComplex result;
			for (int i = 0; i < n; i++) {
				// The seed read from y is overwritten, because cdotc stores the dot product into
				// result rather than adding to it.
				result = y[yPt];
				aOff = AdjustVectorOffset(m, aRowStride, a.Offset + i*aColStride);
				cdotc(
					ref result, 
					ref m, 
					ref a.Data[aOff], 
					ref aRowStride, 
					ref x.Data[xOffset], 
					ref xStride);
				// Writes back to y with stride yStride, starting at logical element 0.
				y[yPt] = result;
				yPt += yStride;
			}
		}

		/// <summary>
		/// Computes the LU factorization of the submatrix A.
		/// </summary>
		public static int LUFactorization(
			int                   rows, 
			int                   cols,
			FloatComplexDataBlock a, 
			int[]                 ipvt) {
					
			int info=0; 
			int rank = rows;
			cgetrf(
				ref rows, 
				ref cols, 
				ref a.Data[a.Offset], 
				ref rank, 
				ref ipvt[0], 
				ref info);
			AdjustIndicesDown(ipvt);
			return info;
		}

		/// <summary>
		/// Solves the linear system A.x = B, where the LU factorization of A
		/// is given
		/// </summary>
		public static int LUSolve(
			int                   n, 
			int                   nrhs, 
			FloatComplexDataBlock a, 
			int                   lda, 
			int[]                 ipvt, 
			FloatComplexDataBlock b, 
			int                   ldb) {

			AdjustIndicesUp(ipvt);
			int           info = 0;
			sbyte         trans = 78;
			cgetrs(
				ref trans, 
				ref n, 
				ref nrhs, 
				ref a.Data[a.Offset], 
				ref lda, 
				ref ipvt[0], 
				ref b.Data[b.Offset], 
				ref ldb, 
				ref info);
			AdjustIndicesDown(ipvt);
			return info;
		}

		/// <summary>
		/// Computes the inverse of a matrix using its LU    
		/// decomposition. 
		/// </summary>
		public static int LUInverse(
			int    n, 
			FloatComplexDataBlock a, 
			int    lda,
			int[]  ipvt) {
    
			AdjustIndicesUp(ipvt);

			//  Determine working array size
			int  lwork = -1;
			FloatComplex[]  work = new FloatComplex[1];
			int info= 0;

			cgetri(
				ref n, 
				ref a.Data[a.Offset], 
				ref lda, 
				ref ipvt[0], 
				ref work[0], 
				ref lwork, 
				ref info);
			lwork = (int)work[0].Real;
			FloatComplex[]  temp = new FloatComplex[lwork];

			cgetri(
				ref n, 
				ref a.Data[a.Offset], 
				ref lda, 
				ref ipvt[0], 
				ref temp[0], 
				ref lwork, 
				ref info);
			AdjustIndicesDown(ipvt);
			return info;
		}

		/// <summary>
		/// Estimates the reciprocal condition number of a general 
		/// square matrix A in either the 1-norm or the infinity-norm, using 
		/// the LU factorization computed by cgetrf.
		/// </summary>
		public static float LUCond(
			sbyte norm, 
			int n,
			float anorm, 
			FloatComplexDataBlock a, 
			int lda) {
    
			FloatComplex[] work = new FloatComplex[2*n];
			float[]        rwork = new float[2*n];
        
			float  rowcond = 0.0f;
			int    info= 0;
			cgecon(
				ref norm, 
				ref n, 
				ref a.Data[a.Offset], 
				ref lda, 
				ref anorm, 
				ref rowcond, 
				ref work[0], 
				ref rwork[0], 
				ref info);
			
			return rowcond;
		}    

		/// <summary>
		/// Finds the minimum norm solution to a complex linear least squares problem:    
		/// Minimize 2-norm(A.x - B).
		/// </summary>
		public static int LeastSquareCO(
			int              m,
			int              n, 
			int              nrhs, 
			FloatComplexDataBlock a, 
			int              lda, 
			FloatComplexDataBlock b, 
			int              ldb,
			int[]            jpvt,
			float            rcond) {
                
			int rank = 0;
			int  info= 0;

			int  lwork= -1;
			FloatComplex[] work = new FloatComplex[1];
			// cgelsy needs 2n real workspace entries. The complex work size comes from the query
			// below.
			float[] rwork = new float[2*n];

			cgelsy(
				ref m, 
				ref n, 
				ref nrhs, 
				ref a.Data[a.Offset], 
				ref lda, 
				ref b.Data[b.Offset], 
				ref ldb, 
				ref jpvt[0], 
				ref rcond, 
				ref rank, 
				ref work[0], 
				ref lwork,
				ref rwork[0], 
				ref info);
			lwork = (int)work[0].Real;
			FloatComplex[] temp = new FloatComplex[lwork];
			cgelsy(
				ref m, 
				ref n, 
				ref nrhs, 
				ref a.Data[a.Offset],
				ref lda,
				ref b.Data[b.Offset], 
				ref ldb, 
				ref jpvt[0], 
				ref rcond, 
				ref rank, 
				ref temp[0],
				ref lwork, 
				ref rwork[0], 
				ref info);

			AdjustIndicesDown(jpvt);
			if (info == 0) return rank;  
			else return info;
		}
        
		/// <summary>
		/// Solves the linear system A.x = B, where A is triangular 
		/// </summary>
		public static void SolveTriSystem(
			sbyte                 uplo, 
			sbyte                 transa, 
			int                   m, 
			int                   n,
			FloatComplexDataBlock a, 
			int                   lda,
			FloatComplexDataBlock b, 
			int                   ldb) {

			FloatComplex  alpha = new FloatComplex(1.0, 0.0);
			sbyte  side = 76; // 'L'
			sbyte  diag = 78; // 'N'
			ctrsm(
				ref side, 
				ref uplo, 
				ref transa, 
				ref diag, 
				ref m, 
				ref n, 
				ref alpha, 
				ref a.Data[a.Offset], 
				ref lda, 
				ref b.Data[b.Offset], 
				ref ldb);                
		}
		#endregion // Methods for Blas Class
        
		/// <summary>
		/// Returns the Frobenius norm of a matrix.
		/// </summary>
		public static double FrobNorm(int m, int n, int lda, DoubleDataBlock a) {
			// 70 is ASCII 'F', the Frobenius norm.
			sbyte   norm = 70; //'F'
			double result;
			// dlange ignores work for the Frobenius norm ('F'), so one element suffices.
			double[] rwork =new double[1] {0};

			result = dlange(
				ref norm, 
				ref m, 
				ref n, 
				ref a.Data[a.Offset], 
				ref lda, 
				ref rwork[0]);
                
			return result;
		}

	    /// <summary>
		/// Returns the logical offset from the given offset to the first or last element of a 
		/// strided vector (depending on the sign of the stride) using the given length and
		/// stride.
		/// </summary>
		public static int AdjustVectorOffset(int n, int inc, int offset) {
			// A negative stride makes BLAS start at the last logical element and walk backwards,
			// so the array slot passed in must be the lowest address the vector touches. For
			// example, n=4, inc=-2 and offset=10 give 10 + 3*(-2) = 4, and the routine then reads
			// 4, 6, 8, 10 in reverse order. With a zero or positive stride the offset is used
			// unchanged.
			if (inc < 0) {
				return offset + (n - 1)*inc;
			} else {
				return offset;
			}
		}

		/// <summary>
		/// LAPACK returns 1-based pivot indices, and this class exposes 0-based ones. Every element
		/// is shifted in place, so the whole array is treated as pivots, not just the first
		/// min(m,n). For example, {2,3,3} becomes {1,2,2}.
		/// </summary>
		public static void AdjustIndicesDown(int[] indices) {
			for (int i = 0; i < indices.Length; ++i) {
				--indices[i];
			}
		}

		/// <summary>
		/// This undoes AdjustIndicesDown before a pivot array goes back into LAPACK. Callers pair
		/// the two so that the caller's array is 0-based again when the method returns. For
		/// example, {1,2,2} becomes {2,3,3}.
		/// </summary>
		public static void AdjustIndicesUp(int[] indices) {
			for (int i = 0; i < indices.Length; ++i) {
				++indices[i];
			}
		}

		private static double SumOfSquares(int n, ref double[] data, int stride) {
			double sqr = 0;
			double mean = 0;
			double t;
			int p = 0;
			for (int i = 0; i < n; i++) {
				t = data[p];
				mean += t;
				sqr += t * t;
				p += stride;
			}
			// Same one-pass formula as the public overloads: {1, 2, 3} gives 2.
			return (sqr - mean * mean / n);
		}

		/// <summary>
		/// True only for column-major storage with no gap between columns, which is the only layout
		/// passed straight to gemm/gemv with leading dimension numRows. For example, a 3-row block
		/// with rowStride 1 and colStride 3 qualifies, but colStride 4 (a padded column) does not.
		/// </summary>
		private static bool IsCompactStride(int numRows, int rowStride, int colStride) {
			return rowStride == 1 && colStride == numRows;
		}

		private static void ProductUsingZdotu(
			int                    m, 
			int                    n, 
			DoubleComplexDataBlock a, 
			int                    aRowStride, 
			int                    aColStride, 
			DoubleComplexDataBlock x, 
			int                    xStride, 
			DoubleComplexDataBlock y,
			int                    yStride) {

			// Each y entry receives row i of A dotted with x, for m rows of length n.
			int xOffset = AdjustVectorOffset(n, xStride, x.Offset);
			AdjustVectorOffset(n, yStride, y.Offset);

			int                       aOff;
			int                  yPt = 0;
			DoubleComplex result;
			for (int i = 0; i < m; i++) {
				// result is seeded from y, but zdotu overwrites it, so each y entry ends up as row
				// i of A dotted with x.
				result = y[yPt];
				aOff = AdjustVectorOffset(n, aColStride, a.Offset + i*aRowStride);
				zdotu(
					ref result, 
					ref n, 
					ref a.Data[aOff], 
					ref aColStride, 
					ref x.Data[xOffset], 
					ref xStride);
				y[yPt] = result;
				yPt += yStride;
			}
		}

		/// <summary>
		/// Swapping dimensions and strides together lets a transposed block be read as an
		/// untransposed one over the same storage.
		/// </summary>
		private static void TransposeSizes(ref int rows, ref int cols, ref int rowStride, ref int colStride) {
			int  t;

			t = rows;
			rows = cols;
			cols = t;
			t = rowStride;
			rowStride = colStride;
			colStride = t;
		}

		private static void ProductUsingCdotu(
			int                    m, 
			int                    n, 
			FloatComplexDataBlock a, 
			int                    aRowStride, 
			int                    aColStride, 
			FloatComplexDataBlock x, 
			int                    xStride, 
			FloatComplexDataBlock y,
			int                    yStride) {

			int xOffset = AdjustVectorOffset(n, xStride, x.Offset);
			AdjustVectorOffset(n, yStride, y.Offset);

			int                       aOff;
			int                  yPt = 0;
			FloatComplex result;
			for (int i = 0; i < m; i++) {
				result = y[yPt];
				aOff = AdjustVectorOffset(n, aColStride, a.Offset + i*aRowStride);
				cdotu(
					ref result, 
					ref n, 
					ref a.Data[aOff], 
					ref aColStride, 
					ref x.Data[xOffset], 
					ref xStride);
				y[yPt] = result;
				yPt += yStride;
			}
		}
	}
}
