using System;
using System.Linq;
using System.Runtime.Serialization;

using SystemBlas = CenterSpace.NMath.Kernel;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// Represents the LU factorization of a double precision complex matrix.
  /// </summary>
  /// <remarks>
  /// <see cref="DoubleComplexLUFact" /> encapsulates the LU factorization of a
  /// complex matrix.  Specifically, it computes the decomposition 
  /// A = PLU, where A is the matrix, P is a permutation matrix, L is unit 
  /// lower triangular, and U is upper triangular.  You can think of this
  /// as representing the permutation P, and L and U concisely.  You can
  /// then use this object to efficiently solve a linear system, Ax = b; 
  /// compute the inverse of the matrix, A; or the determinant of the matrix, 
  /// A, for example.
  /// </remarks>
  [Serializable]
  public class DoubleComplexLUFact : ICloneable, ISerializable
  {
    //Serialization Constants
    private const string LUName = "LU";
    private const string PivotsName = "Pivots";
    private const string InfoName = "Info";
    private const string OneNormName = "OneNorm";
    private const string InfNormName = "InfNorm";

    #region Fields

    private DoubleComplexMatrix LU_;
    private DoubleComplexMatrix U_;
    private DoubleComplexMatrix P_;
    private DoubleComplexMatrix L_;
    private double oneNorm_;
    private double infNorm_;
    private int info_;
    private int[] ipvt_;

    #endregion // Fields

    #region Constructors

    /// <summary>
    /// Constructs the LU factorization of the specified matrix.
    /// </summary>
    /// <param name="A">The matrix to factor.</param>
    public DoubleComplexLUFact( DoubleComplexMatrix A )
    {
      // Factor already sets both norms, so these two lines compute them a second time.
      Factor( A );
      oneNorm_ = A.OneNorm();
      infNorm_ = A.InfinityNorm();
    }

    /// <summary>
    /// Constructs the LU factorization of the specified matrix, optionally
    /// without keeping the norms needed for the condition number.
    /// </summary>
    /// <param name="A">The Matrix to factor.</param>
    /// <param name="computeConditionNumber">Whether to keep the norms of
    /// <paramref name="A" /> for computing the condition number.</param>
    internal DoubleComplexLUFact(DoubleComplexMatrix A, bool computeConditionNumber)
    {
      Factor(A);
      if (computeConditionNumber)
      {
        oneNorm_ = A.OneNorm();
        infNorm_ = A.InfinityNorm();
      }
      else
      {
        // -1 marks norms that were not computed; a later ConditionNumber call would use them as
        // they are.
        oneNorm_ = -1.0;
        infNorm_ = -1.0;
      }
    }

    /// <summary>
    /// Deserializing constructor.
    /// </summary>
    /// <param name="si">The SerializationInfo that holds the serialized
    /// object data about the class being deserialized. </param>
    /// <param name="ctx">The StreamingContext that contains contextual
    /// information about the source or destination.</param>
    public DoubleComplexLUFact( SerializationInfo si, StreamingContext ctx )
    {
      // The cached L, U and P matrices are not serialized and are rebuilt on demand from LU_ and
      // ipvt_.
      LU_ = (DoubleComplexMatrix)si.GetValue( LUName, typeof( DoubleComplexMatrix ) );
      ipvt_ = (int[])si.GetValue( PivotsName, typeof( int[] ) );
      info_ = si.GetInt32( InfoName );
      oneNorm_ = si.GetDouble( OneNormName );
      infNorm_ = si.GetDouble( InfNormName );
    }

    // Used by Clone
    private DoubleComplexLUFact() { }

    #endregion // Constructors

    #region Properties

    /// <summary>
    /// Returns an integer vector of the pivot indices.
    /// </summary>
    public int[] Pivots
    {
      get
      {
        return ipvt_;
      }
    }

    /// <summary>
    /// Returns the number of rows.
    /// </summary>
    public int Rows
    {
      get
      {
        return LU_.Rows;
      }
    }

    /// <summary>
    /// Returns the number of columns.
    /// </summary>
    public int Cols
    {
      get
      {
        return LU_.Cols;
      }
    }

    /// <summary>
    /// Returns the unit lower triangular matrix, L.
    /// </summary>
    public DoubleComplexMatrix L
    {
      get
      {
        // L is built once and cached; Factor clears the cache so a refactorization is not answered
        // with a stale matrix.
        if ( L_ == null )
        {
          L_ = new DoubleComplexMatrix( LU_.Rows, LU_.Rows );
          // L has a unit diagonal, which the compact LU storage does not hold.
          L_.Diagonal().Set( Slice.All, 1 );
          for ( int offset = 1; offset < LU_.Rows; offset++ )
          {
            // The strict lower part of LU_ holds the multipliers of L.
            L_.Diagonal( -offset )[Slice.All] = LU_.Diagonal( -offset );
          }
        }

        return L_;
      }
    }

    /// <summary>
    /// Returns the upper triangular matrix, U.
    /// </summary>
    public DoubleComplexMatrix U
    {
      get
      {
        if ( U_ == null )
        {
          U_ = new DoubleComplexMatrix( LU_.Rows, LU_.Cols );
          for ( int i = 0; i < LU_.Cols; i++ )
          {
            // Diagonals 0 and above of LU_ make up U; the rows below stay zero.
            U_.Diagonal( i )[Slice.All] = LU_.Diagonal( i );
          }
        }

        return U_;
      }
    }

    /// <summary>
    /// Returns the permutation matrix, P.
    /// </summary>
    public DoubleComplexMatrix P
    {
      get
      {
        if ( P_ == null )
        {
          P_ = new DoubleComplexMatrix( LU_.Rows, LU_.Rows );
          P_.Diagonal().Set( Slice.All, 1 );
          var temp = new DoubleComplexVector( P_.Cols );
          // Applies the recorded row swaps in reverse order, so that A = P*L*U.
          for ( int i = ipvt_.Length - 1; i >= 0; i-- )
          {
            temp[Slice.All] = P_.Row( i );
            // ipvt_ entries are used as zero-based row indices here and in Determinant.
            P_.Row( i )[Slice.All] = P_.Row( ipvt_[i] );
            P_.Row( ipvt_[i] )[Slice.All] = temp;
          }
        }

        return P_;
      }
    }

    /// <summary>
    /// Return true if the matrix A is singular given the current tolerance.
    /// </summary>
    public bool IsSingular
    {
      get
      {
        // A positive info_ is the index of a zero pivot on the diagonal of U; the factorization
        // still completed.
        return info_ > 0 ? true : false;
      }
    }

    /// <summary>
    /// Return true if the matrix A is not singular given the current tolerance.
    /// </summary>
    public bool IsGood
    {
      get
      {
        return !IsSingular;
      }
    }

    #endregion // Properties

    #region Public Methods

    /// <summary>
    /// Factorizes a matrix.
    /// </summary>
    /// <param name="A">The matrix to factor.</param>
		public void Factor( DoubleComplexMatrix A )
    {
	    // A is cloned because the factorization overwrites its buffer with L and U.
	    LU_ = (DoubleComplexMatrix) A.Clone();

      // The pivot array is sized by the smaller dimension, which is the number of pivots of A.
      int min = A.Rows < A.Cols ? A.Rows : A.Cols;
	    ipvt_ = new int[min];
	    info_ = SystemBlas.DotNetBlas.LUFactorization(LU_.Rows, LU_.Cols, LU_.DataBlock, ipvt_);

	    // A negative info_ reports an invalid argument; this is thrown, while a singular matrix is
	    // only recorded.
	    if ( info_ < 0 )
	    {
		    string msg = string.Format( 
			    "Invalid parameter in call to DotNetBlas.DoubleComplexLUFactorizaion: {0}",
			    -info_ );
		    throw new NMathException( msg );
	    }

      oneNorm_ = A.OneNorm();
      infNorm_ = A.InfinityNorm();

      // Flush the cached matrices
      P_ = null;
      L_ = null;
      U_ = null;
    }


    /// <summary>
    /// Solves a system of linear equations AX = B, where A = LU is the LU
    /// factorization of the 
    /// matrix A. 
    /// </summary>
    /// <param name="B">The right-hand side matrix of the system.</param>
    /// <returns>A DoubleComplexMatrix, X, containing the solution to <c>AX = B</c>.</returns>
    /// <remarks>
    /// <para>
    /// This function throws an SingularMatrixException if the coefficient 
    /// matrix, A, is singular.
    /// </para>
    /// </remarks>
    /// <exception cref="SingularMatrixException" />
	  public DoubleComplexMatrix Solve( DoubleComplexMatrix B )
    {
		  // System is A*X = B
		  // Save sizes
		  int rows = LU_.Rows;
		  int cols = LU_.Cols;

		  // Make sure A is square
		  if ( cols != rows )
			  throw new MatrixNotSquareException( "Linear solve", rows, cols );

		  // Make sure A is not singular
		  if ( IsSingular )
			  throw new SingularMatrixException( "Attempted linear solve with singular matrix." );

		  // Make sure B compatible with A
		  if ( rows != B.Rows )
			  throw new MismatchedSizeException( "Linear solve", rows, B.Rows );

		  // B is cloned because the solve overwrites its right-hand side with the solution.
		  DoubleComplexMatrix X = (DoubleComplexMatrix) B.Clone();
      int info = SystemBlas.DotNetBlas.LUSolve(rows, X.Cols, LU_.DataBlock, rows, ipvt_, X.DataBlock, X.Rows);
		  if ( info < 0 )
		  {
			  string msg = string.Format( 
				  "Invalid parameter in call to DotNetBlas.LUSolve: {0}", 
				  -info );
			  throw new NMathException( msg );
		  }

		  return X;
	  }

    /// <summary>
    /// Solves the equation Ax = b, where A = LU.
    /// </summary>
    /// <param name="b">A DoubleComplexVector, the right-hand side of the linear system.</param>
    /// <exception cref="SingularMatrixException" />
	  public DoubleComplexVector Solve( DoubleComplexVector b )
    {
      var B = new DoubleComplexMatrix( b );
		  DoubleComplexMatrix X = Solve( B );
		  return X.Col(0);
	  }

    /// <summary>
    /// Computes the inverse of the matrix A using the LU decomposition.
    /// </summary>
    /// <returns>A DoubleComplexMatrix.</returns>
    /// <exception cref="SingularMatrixException" />
	  public DoubleComplexMatrix Inverse()
    {
		  // Save size
		  int rows = LU_.Rows;
		  int cols = LU_.Cols;

		  // Make sure A is square
		  if ( cols != rows )
			  throw new MatrixNotSquareException( "Matrix inversion", rows, cols );

		  // Make sure A is not singular
		  if ( IsSingular ) 
			  throw new SingularMatrixException( "Attempted to invert a singular matrix." );

      // The inverse is formed in place, so LU_ is cloned to keep the factorization intact.
      var R = (DoubleComplexMatrix)LU_.Clone();
		  int info = SystemBlas.DotNetBlas.LUInverse( rows, R.DataBlock, R.Rows, ipvt_ );

		  if ( info < 0 )
		  {
			  string msg = string.Format( 
				  "Invalid parameter in call to DotNetBlas.LUInverse: {0}",
				  -info );
			  throw new NMathException( msg );
		  }

		  return R;
	  }

    /// <summary>
    /// Computes the determinant of the matrix A.
    /// </summary>
    /// <returns>The determinant of A.</returns>
    public DoubleComplex Determinant()
    {
      // Make sure A is square 
      if ( LU_.Cols != LU_.Rows )
        throw new MatrixNotSquareException( "Matrix determinant", LU_.Rows, LU_.Cols );


      // Deal with singular matrices
      if ( IsSingular )
        return 0.0;

      // deal with sign of determinant based on row exchanges
      int sign = 1;
      // Each pivot that differs from its row index is one row swap and flips the sign of the
      // determinant.
      for ( int i = 0; i < ipvt_.Length; i++ )
      {
        if ( i != ipvt_[i] )
          sign = -sign;
      }

      // det(A) = ±u11·u22·…·unn, because L has a unit diagonal.
      return sign * NMathFunctions.Product( LU_.Diagonal() );
    }

    /// <summary>
    /// Computes the reciprocal condition number of a square matrix A.
    /// </summary>
    /// <param name="norm">The norm used for the condition number.</param>
    /// <param name="estimate">If true, the condition number is estimated;
    /// otherwise it is computed from the inverse of A.</param>
    /// <returns>The reciprocal condition number of A.</returns>
    /// <remarks>
    /// <para>
    /// The condition number is a measure of the sensitivity of 
    /// the solution X of a linear system Ax = b to small changes in the 
    /// data A and b.  Its reciprocal can also be thought of as the
    /// distance to the nearest singular matrix.  A singular matrix has
    /// a reciprocal condition number equal to zero, and a well-conditioned matrix
    /// has a reciprocal condition number close to 1.  For large condition numbers, small
    /// changes in A and b can produce large changes in the solution
    /// of Ax = b.
    /// </para>
    /// <para>
    /// This function throws a MatrixNotSquareException if the matrix, A, is not square.
    /// </para>
    /// </remarks>
    /// <exception cref="MatrixNotSquareException" />
    public double ConditionNumber( NormType norm, bool estimate )
    {
      if ( LU_.Rows != LU_.Cols )
        throw new MatrixNotSquareException( "Matrix determinant", LU_.Rows, LU_.Cols );

      int n = LU_.Rows;
      double rcond = 0.0;
      
      if ( norm == NormType.OneNorm )
      {
        if ( !estimate )
        {
          if ( IsSingular )
            rcond = 0.0;
          else
            rcond = 1.0 / ( oneNorm_ * Inverse().OneNorm() );
        }
        else
        {
          // The estimator needs the norm of A itself, which is why the norms are kept from
          // construction.
          rcond = SystemBlas.DotNetBlas.LUCond( (sbyte)'1', n, oneNorm_, LU_.DataBlock, n );
        }
      }
      else if ( norm == NormType.InfinityNorm )
      {
        if ( !estimate )
        {
          if ( IsSingular )
            rcond = 0.0;
          else
            rcond = 1.0 / ( infNorm_ * Inverse().InfinityNorm() );
        }
        else
        {
          rcond = SystemBlas.DotNetBlas.LUCond( (sbyte)'I', n, infNorm_, LU_.DataBlock, n );
        }
      }
      else
      {
        throw new NMathException( "Unknown norm type in DoubleComplexMatrix::ConditionNumber" );
      }
      
      return rcond;
    }
    #endregion // Public Methods

    #region ICloneable and ISerializable Members

    /// <summary>
    /// Creates a deep copy of this DoubleComplexLUFact.
    /// </summary>
    /// <returns>
    /// A DoubleComplexLUFact that is a deep copy of this DoubleComplexLUFact.
    /// </returns>
    /// <remarks>
    /// This is a deep copy.
    /// </remarks>
    public object Clone()
    {
      DoubleComplexLUFact copy = new DoubleComplexLUFact();
      
      // The cached P, L and U are not copied; the copy rebuilds them on first use.
      copy.LU_ = (DoubleComplexMatrix)LU_.Clone();
      copy.ipvt_ = new int[ ipvt_.Length ];
      Array.Copy( ipvt_, copy.ipvt_, ipvt_.Length );
      copy.oneNorm_ = oneNorm_;
      copy.infNorm_ = infNorm_;
      copy.info_ = info_;

      return copy;
    }

    /// <summary>
    /// Serializes this DoubleComplexLUFact.
    /// </summary>
    /// <param name="si">The SerializationInfo that holds the serialized
    /// object data about the class being deserialized. </param>
    /// <param name="ctx">The StreamingContext that contains contextual
    /// information about the source or destination.</param>
    public virtual void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      si.AddValue( LUName, LU_, typeof( DoubleComplexMatrix ) );
      si.AddValue( PivotsName, ipvt_ );
      si.AddValue( InfoName, info_ );
      si.AddValue( OneNormName, oneNorm_ );
      si.AddValue( InfNormName, infNorm_ );
    }

    #endregion
  }

}
