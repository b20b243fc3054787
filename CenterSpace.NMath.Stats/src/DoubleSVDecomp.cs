using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.StatsKernel;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
	/// <summary>
	/// DoubleSVDecomp is a real singular value decomposition
	/// </summary>
	[Serializable()]
	internal class DoubleSVDecomp : ICloneable, ISerializable
	{
		private const string LeftVectorsName = "LeftVectors";
		private const string RightVectorsName = "RightVectors";
		private const string SingularValuesName = "SingularValues";
		private const string ColsName = "Cols";
		private const string RowsName = "Rows";
		private const string InfoName = "Info";
		
		/// <summary>
		/// The SVD state: dimensions of A, the factors, and the LAPACK info code, where 0 means
		/// success.
		/// </summary>
		private int rows_;
		private int cols_;
		private DoubleMatrix leftVectors_;
		private DoubleMatrix rightVectors_;
		private DoubleVector singularValues_;
		private int info_;

		internal DoubleSVDecomp()
		{
		}

		/// <summary>
		/// Constructs a new singular value decomposition
		///	</summary>
		internal DoubleSVDecomp( DoubleMatrix A, bool computeLeftVectors, 
			bool computeRightVectors, bool computeFull )
		{
			// Checks A for NaN or infinity while copying it, so bad input throws
			// InvalidArgumentException before the native call.
			Factor(A, computeLeftVectors, computeRightVectors, computeFull);
		}

		/// <summary>
		/// Constructs a new singular value decomposition
		/// </summary>
		internal DoubleSVDecomp( DoubleMatrix A )
		{
			Factor(A);
		}

		/// <summary>
		/// Constructor for use in deserialization.
		/// </summary>
		/// <param name="si">The serialization info.</param>
		/// <param name="ctx">This streaming context.</param>
		internal DoubleSVDecomp( SerializationInfo si, StreamingContext ctx )
		{
			rows_ = si.GetInt32( RowsName );
			cols_ = si.GetInt32( ColsName );
			leftVectors_ = (DoubleMatrix)si.GetValue( LeftVectorsName,
				typeof(DoubleMatrix) );
			rightVectors_ = (DoubleMatrix)si.GetValue( RightVectorsName,
				typeof(DoubleMatrix) );
			singularValues_ = (DoubleVector)si.GetValue( SingularValuesName,
				typeof(DoubleVector) );
			info_ = si.GetInt32( InfoName );
		}

		/// <summary>
		/// The number of rows in A, the matrix the decomposition was performed on.
		/// </summary>
		internal int Rows
		{
			get
			{
				return rows_;
			}
		}

		/// <summary>
		/// The number of columns in A, the matrix the decomposition was 
		/// performed on.
		/// </summary>
		internal int Cols
		{
			get
			{
				return cols_;
			}
		}

		/// <summary>
		/// Returns the number of left vectors.
		/// </summary>
		internal int NumberLeftVectors
		{
			get
			{
				return leftVectors_.Cols;
			}
		}

		/// <summary>
		/// Returns the number of right vectors.
		/// </summary>
		internal int NumberRightVectors
		{
			get
			{
				return rightVectors_.Cols;
			}
		}

		/// <summary>
		/// Returns a matrix whose columns forms an orthonormal basis of the range
		/// space of A. It is an m-by-m orthogonal matrix. If m &gt; n, then other
		/// n rows of m-by-m orthogonal matrix other than the vectors of the
		/// column space are also returned.
		/// </summary>
		internal DoubleMatrix LeftVectors
		{
			get
			{
				return leftVectors_;
			}
		}

		/// <summary>
		/// Returns a matrix whose columns forms an orthonormal basis of the range
		/// space of A. It is an n-by-n orthogonal matrix. If n &gt; m, then other
		/// n columns of the matrix other than the column space are also returned.
		/// </summary>
		internal DoubleMatrix RightVectors
		{
			get
			{
				return rightVectors_;
			}
		}

		/// <summary>
		/// Returns a vector of the singular values in descending order.
		/// </summary>
		internal DoubleVector SingularValues
		{
			get
			{
				return singularValues_;
			}
		}

		/// <summary>
		/// Returns the numerical rank , i.e., the number singular values that are
		/// not zero. If even one singular value is zero, the matrix does not have
		/// full rank.
		/// </summary>
		internal int Rank
		{
			get
			{
				int r = 0;
				// Counts leading positive values only. Values come in descending order, so the
				// first zero ends the count. For [5, 2, 0] the rank is 2.
				while ( r < singularValues_.Length &&
					singularValues_[r] > 0 )
				{
					++r;
				}
				return r;
			}
		}

		/// <summary>
		/// Returns false on successful completion of the svd calculation,
		/// else returns true
		/// </summary>
		internal bool Fail
		{
			get
			{
				// A positive info means the iteration did not converge; negative values have
				// already thrown in Factor.
				return (info_ == 0 ? false : true );
			}
		}

		/// <summary>
		/// Returns the <paramref name="i"/>th left singular vector.
		/// </summary>
		internal DoubleVector LeftVector( int i )
		{
			return leftVectors_.Col( i );
		}

		/// <summary>
		/// Returns the <paramref name="i"/>th right singular vector.
		/// </summary>
		internal DoubleVector RightVector( int i )
		{
			return rightVectors_.Col( i );
		}

		/// <summary>
		/// Returns the <paramref name="i"/>th singular value.
		/// </summary>
		internal double SingularValue( int i )
		{
			return singularValues_[i];
		}

		/// <summary>
		/// Truncate the single value decomposition zeroing all of the singular 
		/// values less than tolerance; the column vector entries of the matrix 
		/// returned byRightVectors() and LeftVectors() corresponding to zero 
		/// singular values are unchanged, that is, if the decompostion is
		/// truncated and subsequenlty recomposed using Compose, the result MAY
		/// be different from the original matrix. This function should be used
		/// carefully when the decomposition is used to compute a basis for the
		/// orthogonal compliment of a vector space or the null space.
		/// </summary>
		/// <param name="tolerance">The tolerance value.</param>
		internal void Truncate( double tolerance )
		{
			Truncate( tolerance, false );
		}

		internal void Factor( DoubleMatrix A )
		{
			// The default is the economy decomposition with both U and V.
			this.Factor( A, true, true, false );
		}

		#region ICloneable Members

		/// <summary>
		/// Deep copy.
		/// </summary>
		public object Clone()
		{
			DoubleSVDecomp newSvd = new DoubleSVDecomp();
			newSvd.rows_ = rows_;
			newSvd.cols_ = cols_;
			newSvd.leftVectors_ = (DoubleMatrix)leftVectors_.Clone();
			newSvd.rightVectors_ = (DoubleMatrix)rightVectors_.Clone();
			newSvd.singularValues_ = (DoubleVector)singularValues_.Clone();
			newSvd.info_ = info_;
			return newSvd;
		}

		/// <summary>
		/// Implements ISerializable.GetObjectData to support serialization.
		/// </summary>
		/// <param name="si">The serialization info.</param>
		/// <param name="ctx">This streaming context.</param>
		public virtual void GetObjectData( SerializationInfo si, StreamingContext ctx )
		{
			si.AddValue( RowsName, rows_ );
			si.AddValue( ColsName, cols_ );
			si.AddValue( LeftVectorsName, leftVectors_, typeof(DoubleMatrix) );
			si.AddValue( RightVectorsName, rightVectors_, typeof(DoubleMatrix) );
			si.AddValue( SingularValuesName, singularValues_, typeof(DoubleVector) );
			si.AddValue( InfoName, info_ );
		}

		#endregion

		private void Factor( DoubleMatrix A, bool computeLeftVectors,
			bool computeRightVectors, bool computeFull )
		{
			DoubleMatrix left;
			DoubleMatrix right;
			string message;

			rows_ = A.Rows;
			cols_ = A.Cols;

			// Economy factors have min(m,n) vectors; for a 5x3 A, U is 5x3 and V^T is 3x3.
			int dim = A.Rows < A.Cols ? A.Rows : A.Cols;
			// The native routine overwrites its input matrix, so it works on this copy and A stays
			// intact.
			DoubleMatrix copy = StatsFunctions.CopyOnlyReal( A );

			singularValues_ = new DoubleVector( dim );

			char option;
			if ( computeLeftVectors && computeRightVectors && !computeFull )
			{
				// Option 'S' asks the divide-and-conquer routine for min(m,n) columns of U and
				// rows of V^T. That routine takes one joint option, so U and V cannot be chosen
				// separately.
				option = 'S';
				left = new DoubleMatrix( A.Rows, dim );
				right = new DoubleMatrix( dim, A.Cols );

				info_ = StatsDotNetBlas.SVDFromGeneralDC(
					(sbyte)option,     // options for U & V
					copy.Rows,          // m, rows of A
					copy.Cols,          // n, cols of A
					copy.DataBlock,          // data of A
					copy.Rows,          // lda, leading dimension of A
					singularValues_.DataBlock, // singular values
					left.DataBlock,    // U
					left.Rows,         // ldu, leading dimension of U
					right.DataBlock,   // V
					right.Rows );      // ldv, leading dimension of V
			}
			else if ( computeLeftVectors && 
				!computeRightVectors && !computeFull )
			{
				// Economy size decomposition - min(m,n) columns of left
				if ( rows_ < cols_ )
				{
					// Note that left(A*A^T) = right(A^T*A), and we can
					// compute left via the right vectors.
					option = 'S';
					// Here the joint 'S' call is made even though only U is wanted, and V is then
					// discarded.
					left = new DoubleMatrix( A.Rows, dim );
					right = new DoubleMatrix( dim, A.Cols );

					info_ = StatsDotNetBlas.SVDFromGeneralDC(
						(sbyte)option, // options for U & V
						copy.Rows,     // m, rows of A
						copy.Cols,     // n, cols of A
						copy.DataBlock,     // data of A
						copy.Rows,     // lda, leading dimension of A
						singularValues_.DataBlock, // singular values
						left.DataBlock, // U
						left.Rows,     // ldu, leading dimension of U
						right.DataBlock, // V
						right.Rows );  // ldv, leading dimension of V

					// No need to compuate the right vector, but they 
					// must be created
					right.ResizeAndClear( 0, 0 );
				}
				else
				{
					// Compute left only
					char optionU = 'S';
					// The standard routine allows separate options, so V is skipped with 'N'.
					char optionV = 'N';
					left = new DoubleMatrix( A.Rows, dim );
					// The empty 0x0 matrix stands in as a buffer that is never written.
					right = new DoubleMatrix( 0, 0 );
			
					info_ = StatsDotNetBlas.SVDFromGeneral(
						(sbyte)optionU, // option for U
						(sbyte)optionV, // option for V
						copy.Rows,     // m, rows of A
						copy.Cols,     // n, cols of A
						copy.DataBlock,     // data of A
						copy.Rows,     // lda, leading dimension of A
						singularValues_.DataBlock, // singular values
						left.DataBlock, // U
						left.Rows,     // ldu, leading dimension of U
						right.DataBlock, // V
						right.Rows );  // ldv, leading dimension of V
				}
			}
			else if ( !computeLeftVectors && 
				computeRightVectors && !computeFull )
			{           
				// Economy size decomposition - min(m,n) rows of right
				// Compute right only
				char optionU = 'N';
				char optionV = 'S';
				left = new DoubleMatrix( 0, 0 );
				right = new DoubleMatrix( dim, A.Cols );
			
				info_ = StatsDotNetBlas.SVDFromGeneral(
					(sbyte)optionU, // option for U
					(sbyte)optionV, // option for V
					copy.Rows,     // m, rows of A
					copy.Cols,     // n, cols of A
					copy.DataBlock,     // data of A
					copy.Rows,     // lda, leading dimension of A
					singularValues_.DataBlock, // singular values
					left.DataBlock, // U
					left.Rows,     // ldu, leading dimension of U
					right.DataBlock, // V
					right.Rows );  // ldv, leading dimension of V
			}
			else if ( computeLeftVectors && 
				computeRightVectors && computeFull )
			{
				option = 'A';
				// Option 'A' gives the full m by m U and n by n V^T.
				left = new DoubleMatrix( A.Rows, A.Rows );
				right = new DoubleMatrix( A.Cols, A.Cols );

				info_ = StatsDotNetBlas.SVDFromGeneralDC(
					(sbyte)option,     // options for U & V
					copy.Rows,          // m, rows of A
					copy.Cols,          // n, cols of A
					copy.DataBlock,          // data of A
					copy.Rows,          // lda, leading dimension of A
					singularValues_.DataBlock, // singular values
					left.DataBlock,    // U
					left.Rows,         // ldu, leading dimension of U
					right.DataBlock,   // V
					right.Rows );      // ldv, leading dimension of V
			}
			else if ( computeLeftVectors && 
				!computeRightVectors && computeFull )
			{
				if ( rows_ < cols_ )
				{
					// Note that left(A*A^T) = right(A^T*A), and we can
					// compute left via the right vectors.
					option = 'A';
					left = new DoubleMatrix( A.Rows, A.Rows );
					right = new DoubleMatrix( A.Cols, A.Cols );

					info_ = StatsDotNetBlas.SVDFromGeneralDC(
						(sbyte)option, // options for U & V
						copy.Rows,     // m, rows of A
						copy.Cols,     // n, cols of A
						copy.DataBlock,     // data of A
						copy.Rows,     // lda, leading dimension of A
						singularValues_.DataBlock, // singular values
						left.DataBlock, // U
						left.Rows,     // ldu, leading dimension of U
						right.DataBlock, // V
						right.Rows );  // ldv, leading dimension of V

					// No need to compuate the right vector, but they 
					// must be created
					right.ResizeAndClear( 0, 0 );
				}
				else
				{
					// Compute left only
					char optionU = 'A';
					char optionV = 'N';
					left = new DoubleMatrix( A.Rows, A.Rows );
					right = new DoubleMatrix( 0, 0 );
			
					info_ = StatsDotNetBlas.SVDFromGeneral(
						(sbyte)optionU, // option for U
						(sbyte)optionV, // option for V
						copy.Rows,     // m, rows of A
						copy.Cols,     // n, cols of A
						copy.DataBlock,     // data of A
						copy.Rows,     // lda, leading dimension of A
						singularValues_.DataBlock, // singular values
						left.DataBlock, // U
						left.Rows,     // ldu, leading dimension of U
						right.DataBlock, // V
						right.Rows );  // ldv, leading dimension of V
				}
			}
			else if ( !computeLeftVectors && 
				computeRightVectors && computeFull )
			{           
				// Compute right only
				char optionU = 'N';
				char optionV = 'A';
				left = new DoubleMatrix( 0, 0 );
				right = new DoubleMatrix( A.Cols, A.Cols );
			
				info_ = StatsDotNetBlas.SVDFromGeneral(
					(sbyte)optionU, // option for U
					(sbyte)optionV, // option for V
					copy.Rows,     // m, rows of A
					copy.Cols,     // n, cols of A
					copy.DataBlock,     // data of A
					copy.Rows,     // lda, leading dimension of A
					singularValues_.DataBlock, // singular values
					left.DataBlock, // U
					left.Rows,     // ldu, leading dimension of U
					right.DataBlock, // V
					right.Rows );  // ldv, leading dimension of V
			}
			else if ( !computeLeftVectors && 
				!computeRightVectors )
			{
				// Compute values only
				option = 'N';
				// With option 'N' only the singular values are written.
				left = new DoubleMatrix( 0, 0 );
				right = new DoubleMatrix( 0, 0 );

				info_ = StatsDotNetBlas.SVDFromGeneralDC(
					(sbyte)option,     // options for U & V
					copy.Rows,          // m, rows of A
					copy.Cols,          // n, cols of A
					copy.DataBlock,          // data of A
					copy.Rows,          // lda, leading dimension of A
					singularValues_.DataBlock, // singular values
					left.DataBlock,    // U
					left.Rows,         // ldu, leading dimension of U
					right.DataBlock,   // V
					right.Rows );      // ldv, leading dimension of V
			}
			else
			{
				// This branch is reached for no flag combination, since the cases above cover all
				// eight.
				throw new NMathException( 
					"Unrecoverable error in DoubleSVDecomp Factor method." );
			}

			// a negative info means one of the arguments was illegal
			if ( info_ < 0 )
			{
				// The message reports the LAPACK argument position as -info.
				message = string.Format("Argument {0} in dgesdd/dgesvd had an illegal value.", -info_);
				throw new NMathException( message );
			}

			// The constructed right vectors have been transposed.
			leftVectors_ = left;
			// LAPACK returns V^T, so it is transposed to store V with the right singular vectors
			// as columns.
			rightVectors_ = right.Transpose();
		}


		internal void Truncate( double tolerance, bool computeFull )
		{
			// A tolerance of zero or less leaves everything unchanged.
			if ( tolerance <= 0 )
			{
				return;
			}

			// Find the first singular value that is < tolerance

			int zeroAt = -1;
			for ( int i = 0; i < singularValues_.Length; i++ )
			{
				// Values come in descending order, so every value from the first one below the
				// tolerance onward is below it too.
				if ( singularValues_[i] < tolerance )
				{
					zeroAt = i;
					break;
				}
			}

			if ( zeroAt >= 0 )
			{
				// For [5, 2, 0.001] with a tolerance of 0.01, this gives [5, 2, 0] with zeroAt =
				// 2.
				singularValues_.Set( new Range( zeroAt, Position.End ), 0 );

				if ( !computeFull )
				{
					// In economy mode both bases are cut to zeroAt columns, so they match the
					// count of nonzero values; in full mode they keep their size.
					leftVectors_.Resize( leftVectors_.Rows, zeroAt );
					rightVectors_.Resize( rightVectors_.Rows, zeroAt );
				}
			}
		}
	}
}
