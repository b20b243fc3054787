using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Kernel;

namespace CenterSpace.NMath.Core {

  /// <summary>The <c>DoubleLUFact</c> class
  /// represents the result of <c>LU</c>
  /// factorization on a matrix of double-precision
  /// numbers, A, of the form A = P*L*U, where P is a
  /// permutation matrix, L is lower triangular with ones
  /// on the diagonal, and U is upper triangular.</summary>
  /// 
  /// <remarks>
  /// <para>
  /// This class encapsulates the <c>LU</c> factorization
  /// which is used to solve linear systems and calculate
  /// matrix inverses and condition numbers. The matrices
  /// <c>P</c>, <c>L</c>, and <c>U</c> can also be retrieved.
  /// </para>
  /// <para>
  /// In order to solve a system of m linear equations
  /// in m unknowns, Ax = b, one first factorizes A.
  /// That factorization is
  /// <example>
  /// A = P * L * U
  /// </example>
  /// where P is a permutation matrix, L is unit lower triangular,
  /// and U is upper triangular. The information for L and U is
  /// stored in the compact form:
  /// <example>
  ///                    | u00 u01 u02 u03|
  ///                    |l10 u11 u12 u13|
  ///  A = P*L*U where L*U = |l20 l21 u22 u23|
  ///                    |l30 l31 l32 u33|
  /// </example>
  /// where the lij's are the multipliers used to zero out the i,j
  /// entry of A, and the uij's are the entries of U.  To solve the
  /// linear system one first solves
  /// <example>
  /// P*L*z = b
  /// </example>
  /// for z, then solves
  /// <example>
  /// U*x = z
  /// </example>
  /// for x.
  /// </para>
  /// </remarks>
  [Serializable]
  public class DoubleLUFact : ICloneable, ISerializable
  {
    #region Serialization

    private const string LUName = "LU";
    private const string PivotsName = "Pivots";
    private const string InfoName = "Info";
    private const string OneNormName = "OneNorm";
    private const string InfNormName = "InfNorm";

    #endregion


    #region Private fields

    private DoubleMatrix LU_;          // "compact" L-U factorization matrix

    private DoubleMatrix U_;           // U from U-L factorization

    private DoubleMatrix P_;           // P from U-L factorization

    private DoubleMatrix L_;           // L from U-L factorization

    private double oneNorm_;    // one norm of factorized
                                            // matrix.  We need this to calculate the condition number
    private double infNorm_;  // infinity norm of factorized
                                            // matrix.

    private int info_;           // shows the status of the
                                            // factorizaion:
                                            // info_ = 0 (successful exit)
                                            // info_ = i (U is exactly singular,
                                            // division by zero will occur if
                                            // you try to solve a system of
                                            // equations)

    private int[] ipvt_;          // indices of interchanges.  On output
                                            // ipvt_ indicates the interchanges that
                                            // were performed on the rows of the matrix
                                            // and the ordering of the columns during
                                            // the factorization.

    #endregion


    #region Constructors

    /// <summary>Constructs a DoubleLUFact object from an DoubleMatrix.</summary>
    /// <param name="A">matrix to factor</param>
    public DoubleLUFact( DoubleMatrix A )
    {
      // The norms are taken from A before any factoring, because LU_ holds only the factors and
      // ConditionNumber needs the norms of the original matrix.
      Factor( A );
      oneNorm_ = A.OneNorm();
      infNorm_ = A.InfinityNorm();
    }

    internal DoubleLUFact( DoubleMatrix A,
                            bool computeConditionNumber )
    {
      Factor( A );

      if ( computeConditionNumber )
      {
        oneNorm_ = A.OneNorm();
        infNorm_ = A.InfinityNorm();
      }
      else
      {
        // -1 overwrites the norms that Factor has just computed and marks them as not available
        // for ConditionNumber.
        oneNorm_ = -1;
        infNorm_ = -1;
      }
    }

    /// <summary>Constructs a DoubleLUFact object from serialized data.</summary> 
    public DoubleLUFact( SerializationInfo si,
                          StreamingContext ctx )
    {
      // Only LU_, ipvt_, info_ and the norms are stored, so P_, L_ and U_ stay null here and are
      // rebuilt on first use from LU_ and ipvt_.
      LU_ = (DoubleMatrix) si.GetValue( LUName, typeof( DoubleMatrix ) );
      ipvt_ = (int[]) si.GetValue( PivotsName, typeof( int[] ) );
      info_ = si.GetInt32( InfoName );
      oneNorm_ = si.GetDouble( OneNormName );
      infNorm_ = si.GetDouble( InfNormName );
    }

    // Used for cloning.
    private DoubleLUFact() { }

    #endregion


    #region Public properties

    /// <summary>Returns a reference to the pivot indices of this factorization.</summary>
    /// <value>Returns a reference to the pivot indices of this factorization.</value> 
    public int[] Pivots
    {
      get
      {
        // This is the internal array, not a copy, so a caller that changes it also changes later
        // Solve, Inverse, Determinant and P results.
        return ipvt_;
      }
    }

    /// <summary>Returns the number of rows in this factorization.</summary>
    /// <value>Returns the number of rows in this factorization.</value> 
    public int Rows
    {
      get
      {
        return LU_.Rows;
      }
    }

    /// <summary>Returns the number of columns in this factorization.</summary>
    /// <value>Returns the number of columns in this factorization.</value> 
    public int Cols
    {
      get
      {
        return LU_.Cols;
      }
    }

    /// <summary>Returns the L matrix of the LU factorization, where A = P*L*U</summary>
    /// <value>Returns the L matrix of the LU factorization, where A = P*L*U</value> 
    /// <remarks>In order to solve the linear system Ax = b, first factorize A into
    /// matrices P (permutation matrix), L and U, A = P*L*U.  Solve the linear systems
    /// P*L*z = b for z, then solve U*x = z for x.  Thus you find x that satisfies
    /// Ax = b.
    /// </remarks>
    /// <seealso cref="U"/>
    /// <seealso cref="P"/>
    public DoubleMatrix L
    {
      get
      {
        if ( L_ == null )
        {
          // L is Rows x Rows. Its unit diagonal is set explicitly because the compact form keeps
          // U's diagonal there, not L's ones.
          L_ = new DoubleMatrix( LU_.Rows, LU_.Rows );
          L_.Diagonal().Set( Slice.All, 1.0 );
          // Subdiagonals -1 through -(Rows-1) of LU_ hold the multipliers; for a 4x4 matrix that
          // is diagonals -1, -2 and -3.
          for ( int i = 1; i < LU_.Rows; ++i )
          {
            L_.Diagonal( -i )[ Slice.All ] = LU_.Diagonal( -i );
          }
        }

        return L_;
      }
    }

    /// <summary>Returns the U matrix of the LU factorization, where A = P*L*U</summary>
    /// <value>Returns the U matrix of the LU factorization, where A = P*L*U</value> 
    /// <remarks>For an explanation see L .</remarks>
    /// <seealso cref="L"/>
    /// <seealso cref="P"/>
    public DoubleMatrix U
    {
      get
      {
        if ( U_ == null )
        {
          // U has the shape of LU_ and takes only diagonals 0 through Cols-1, which leaves the
          // multipliers below the diagonal at zero.
          U_ = new DoubleMatrix( LU_.Rows, LU_.Cols );
          for ( int i = 0; i < LU_.Cols; ++i )
          {
            U_.Diagonal( i )[ Slice.All ] = LU_.Diagonal( i );
          }
        }

        return U_;
      }
    }

    /// <summary>Returns the permutation matrix of the P*L*U factorization.</summary>
    /// <value>Returns the permutation matrix of the P*L*U factorization.</value> 
    /// <remarks>For an explanation see L .</remarks>
    /// <seealso cref="L"/>
    /// <seealso cref="U"/>
    public DoubleMatrix P
    {
      get
      {
        if ( P_ == null )
        {
          // P starts as the identity, and the recorded row interchanges are then replayed on it in
          // order of decreasing i.
          P_ = new DoubleMatrix( LU_.Rows, LU_.Rows );
          P_.Diagonal().Set( Slice.All, 1.0 );
          var tmpRow = new DoubleVector( P_.Cols );

          for ( int i = ipvt_.Length - 1; i >= 0; --i )
          {
            // Swap both rows i and ipvt_[ i ] of P.
            tmpRow[ Slice.All ] = P_.Row( i );
            // ipvt_[ i ] is used directly as a row index, so the pivot entries are zero-based
            // here.
            P_.Row( i )[ Slice.All ] = P_.Row( ipvt_[ i ] );
            P_.Row( ipvt_[ i ] )[ Slice.All ] = tmpRow;
          }
        }

        return P_;
      }
    }

    /// <summary>Returns true this factorization is singular.</summary>
    /// <value>Returns true this factorization is singular.</value> 
    /// <remarks>If this is true, using some methods such as <c>Solve</c>
    /// or <c>Inverse</c> will result in <c>SingularMatrixException</c>s.
    /// </remarks>
    public bool IsSingular
    {
      get
      {
        // A negative info_ never reaches this field because Factor throws on it, so only zero
        // (good) or a positive value (singular) is kept.
        if ( info_ > 0 ) return true;
        return false;
      }
    }

    /// <summary>Returns true this factorization is good.</summary>
    /// <value>Returns true this factorization is good.</value> 
    public bool IsGood
    {
      get
      {
        return !IsSingular;
      }
    }

    #endregion


    /// <summary>
    /// The cached P_, L_ and U_ are not copied; the clone rebuilds them from its own copies of LU_
    /// and ipvt_ when they are first read.
    /// </summary>
    public object Clone()
    {
      // Allocate new
      var newLUfact = new DoubleLUFact();

      // Deep copy
      newLUfact.LU_ = (DoubleMatrix) LU_.Clone();
      newLUfact.ipvt_ = new int[ ipvt_.Length ];
      Array.Copy( ipvt_, newLUfact.ipvt_, ipvt_.Length );
      newLUfact.oneNorm_ = oneNorm_;
      newLUfact.infNorm_ = infNorm_;
      newLUfact.info_ = info_;

      return newLUfact;
    }

    /// <summary>The reciprocal condition number of the factorized matrix.</summary>
    /// <param name="norm">The norm to use.</param>
    /// <param name="estimate">If true an estimate is calculated.  Otherwise the condition number is calculated exactly.</param>
    /// <returns>The reciprocal condition number of the factorized matrix.</returns>
    /// <remarks>
    /// <para>
    /// The condition <c>k(P) = ||P|| * ||inv(P)||</c> measures
    /// the condition of the linear matrix equation <c>Px = b</c>.
    /// </para>
    /// <para>
    /// The condition number is a measure of the sensitivity of
    /// matrix inversion and of solving linear equations with
    /// this matrix.  Exact singularity is indicated by
    /// <c>IsSingular</c> 
    /// </para>
    /// <para>
    /// Matrices with large condition numbers refered to <c>ill conditioned</c>.
    /// Ill conditioned matrices nearly singular.
    /// </para>
    /// </remarks>
    public double ConditionNumber( NormType norm, bool estimate )
    {
      if ( LU_.Rows != LU_.Cols )
      {
        throw new MatrixNotSquareException( "Matrix determinant",
                                            LU_.Rows, LU_.Cols );
      }

      int n = LU_.Rows;
      double rcond = 0.0;

      if ( norm == NormType.OneNorm )
      {
        if ( !estimate )
        {
          if ( IsSingular )
          {
            rcond = 0.0;
          }
          else
          {
            DoubleMatrix inv = Inverse();
            // rcond = 1 / (||A|| * ||inv(A)||). For example, ||A|| = 4 and ||inv(A)|| = 0.5 give
            // rcond = 0.5. Values near zero mean near singular.
            rcond = 1.0 / ( oneNorm_ * inv.OneNorm() );
          }
        }
        else
        {
          // The estimate works from the stored factors and the one norm, with '1' choosing the
          // norm and n as the leading dimension of the square block.
          rcond = DotNetBlas.LUCond( (sbyte) '1',
                                     n, oneNorm_, LU_.DataBlock, n );
        }
      }
      else if ( norm == NormType.InfinityNorm )
      {
        if ( !estimate )
        {
          if ( IsSingular )
          {
            rcond = 0.0;
          }
          else
          {
            DoubleMatrix inv = Inverse();
            rcond = 1.0 / ( infNorm_ * inv.InfinityNorm() );
          }
        }
        else
        {
          // 'I' chooses the infinity norm for the same estimate.
          rcond = DotNetBlas.LUCond( (sbyte) 'I',
                                     n, infNorm_, LU_.DataBlock, n );
        }
      }
      else
      {
        throw new NMathException( "Unknown norm type in DoubleMatrix::ConditionNumber" );
      }

      return rcond;
    }

    /// <summary>Returns the determinant of this factorization.</summary>
    /// <returns>Returns the determinant of this factorization.</returns>
    public double Determinant()
    {
      if ( LU_.Cols != LU_.Rows )
      {
        throw new MatrixNotSquareException( "Matrix determinant",
                                            LU_.Rows, LU_.Cols );
      }

      if ( IsSingular ) return 0.0;

      // s is the sign of the permutation, and each recorded row swap flips it.
      int s = 1;
      for ( int i = 0; i < ipvt_.Length; ++i )
      {
        // An entry equal to its own index means no swap happened at that step.
        if ( i != ipvt_[ i ] ) s = -s;
      }

      // det(A) = s * product of U's diagonal, because L has a unit diagonal. For example, a
      // diagonal of 2 and 3 with one swap gives -6.
      return s * NMathFunctions.Product( LU_.Diagonal() );
    }

    /// <summary>Performs LU factorization on this DoubleLUFact given
    /// a matrix.</summary>
    /// <param name="A">matrix to factor</param>
    public void Factor( DoubleMatrix A )
    {
      // The factorization overwrites its input in place, so A is cloned and the caller's matrix
      // stays unchanged.
      LU_ = (DoubleMatrix) A.Clone();

      // Allocate space for pivoting indices
      int size;
      // The pivot array is sized to the smaller dimension, the number of pivots the factorization
      // fills.
      if ( A.Rows < A.Cols )
        size = A.Rows;
      else
        size = A.Cols;

      ipvt_ = new int[ size ];

      // Do LU factorization
      info_ = DotNetBlas.LUFactorization(
          LU_.Rows,  // # rows in A
          LU_.Cols,  // # columns in A
          LU_.DataBlock,  // block of memory containing A
          ipvt_ ); // int array for pivoting indices

      // A negative status gives the position of the bad argument, which is why -info_ goes into
      // the message.
      if ( info_ < 0 )
      {
        string msg = string.Format(
            "Invalid parameter in call to DotNetBlas.DoubleLUFactorizaion: {0}",
        -info_ );
        throw new NMathException( msg );
      }

      // Calculate norms
      oneNorm_ = A.OneNorm();
      infNorm_ = A.InfinityNorm();

      // Clear out matrices.
      P_ = null;
      L_ = null;
      U_ = null;
    }

    /// <summary>Collects the state of this Object and returns it.</summary> 
    /// <param name="si">A SerializationInfo to fill with data.</param>
    /// <param name="ctx">A StreamingContext specifying the source or
    /// destination.</param> 
    public virtual void GetObjectData( SerializationInfo si,
                                        StreamingContext ctx )
    {
      si.AddValue( LUName, LU_, typeof( DoubleMatrix ) );
      si.AddValue( PivotsName, ipvt_ );
      si.AddValue( InfoName, info_ );
      si.AddValue( OneNormName, oneNorm_ );
      si.AddValue( InfNormName, infNorm_ );
    }

    /// <summary>Inverts a factorized matrix.</summary>
    /// <returns>A new matrix which is the inverse of the factorized matrix.</returns>
    /// <remarks>
    /// <para>
    /// This method should not normally be used.  It is almost
    /// always better to use the factorized matrix to solve linear
    /// systems rather than to calculate an inverse.  If you still
    /// wish to use the inverse you can find it with this method,
    /// but use it sparingly if speed is an issue.
    /// </para>
    /// </remarks>
    /// <seealso cref="Solve(DoubleMatrix)"/>
    public DoubleMatrix Inverse()
    {
      int n = LU_.Rows;

      if ( LU_.Cols != n )
      {
        throw new MatrixNotSquareException( "Matrix inversion",
                                            n, LU_.Cols );
      }

      if ( IsSingular )
      {
        throw new SingularMatrixException(
            "Attempted to invert a singular matrix." );
      }

      // The inversion overwrites its buffer, so it works on a copy and LU_ stays usable for later
      // solves.
      var invert = (DoubleMatrix) LU_.Clone();
      int info = DotNetBlas.LUInverse( n,
                                        invert.DataBlock, invert.Rows,
                                        ipvt_ );

      if ( info < 0 )
      {
        string msg = string.Format(
            "Invalid parameter in call to DotNetBlas.LUInverse: {0}", -info );
        throw new NMathException( msg );
      }
      return invert;
    }

    /// <summary>Solves Ax = b after this DoubleMatrix has been factorized.</summary>
    /// <param name="b">A DoubleVector equal to 'b' in the described problem.</param>
    /// <returns>Returns a new DoubleVector containing the solution 'x' to the described problem.</returns>
    /// <remarks>
    /// <para>
    /// Use this method if the matrix A has been factorized in
    /// preparation for solving multiple linear systems.  If A
    /// has not been factorized, it will likely be more efficient
    /// to use <c>DoubleMatrix.Solve(DoubleMatrix b)</c>.
    /// </para>
    /// <para>
    /// This method throws a <c>MatrixNotSquareException </c>
    /// if the DoubleMatrix A is not square.  It throws
    /// <c>SingularMatrixException</c> if A is exactly
    /// singular.  If A is close to singular or badly scaled
    /// it may be the case that a solution is not found.  To
    /// check for this, you may create a <c>DoubleNormOneFunction</c>
    /// of a two argument function such that:
    /// <example>
    /// f( A, x ) = ||Ax - b||.
    /// </example>
    /// and compare this norm with <c>DBL_EPSILON</c>, a constant
    /// defined in <c>ieee.h</c>. In fact the solution found may
    /// not be meaningful, even if the norm mentioned is close
    /// to zero.  This occurs if the matrix A is very singular
    /// or hard to solve.
    /// </para>
    /// </remarks>
    public DoubleVector Solve( DoubleVector b )
    {
      // b is wrapped as a one-column matrix so that the matrix overload does the solving; column 0
      // of the result is x.
      var B = new DoubleMatrix( b );
      var X = Solve( B );
      return X.Col( 0 );
    }

    /// <summary>Solves AX = B after this DoubleLUFact has been factorized.</summary>
    /// <param name="B">A DoubleMatrix equal to 'B' in the described problem.</param>
    /// <returns>Returns a new DoubleMatrix containing the solution 'X' to the described problem.</returns>
    /// <remarks>
    /// <para>
    /// Use this method if the matrix A has been factorized in
    /// preparation for solving multiple linear systems.  If A
    /// has not been factorized, it will likely be more efficient
    /// to use <c>DoubleMatrix.Solve(DoubleMatrix B)</c>.
    /// </para>
    /// <para>
    /// This method throws a <c>MatrixNotSquareException </c>
    /// if the DoubleMatrix A is not square.  It throws
    /// <c>SingularMatrixException</c> if A is exactly
    /// singular.  If A is close to singular or badly scaled
    /// it may be the case that a solution is not found.  To
    /// check for this, you may create a <c>DoubleNormOneFunction</c>
    /// of a two argument function such that:
    /// <example>
    /// f( A, X[ i ] ) = ||AX[ i ] - B[ i ]||.
    /// </example>
    /// and compare this norm with <c>DBL_EPSILON</c>, a constant
    /// defined in <c>ieee.h</c>. In fact the solution found may
    /// not be meaningful, even if the norm mentioned is close
    /// to zero.  This occurs if the matrix A is very singular
    /// or hard to solve.
    /// </para>
    /// </remarks>
    public DoubleMatrix Solve( DoubleMatrix B )
    {
      int n = LU_.Rows;

      if ( LU_.Cols != n )
      {
        throw new MatrixNotSquareException( "Linear solve",
                                            n, LU_.Cols );
      }

      if ( IsSingular )
      {
        throw new SingularMatrixException(
            "Attempted linear solve with singular matrix." );
      }

      // The right-hand side must have exactly n rows. Its column count is free, and each column is
      // solved on its own.
      if ( n != B.Rows )
      {
        throw new MismatchedSizeException( "Linear solve",
                                           n, B.Rows );
      }

      // The solve overwrites its right-hand side with the solution, so B is cloned and left
      // unchanged.
      var X = (DoubleMatrix) B.Clone();

      int info = DotNetBlas.LUSolve( n,
                                      X.Cols,
                                      LU_.DataBlock, n,
                                      ipvt_,
                                      X.DataBlock, X.Rows );

      if ( info < 0 )
      {
        string msg = string.Format(
            "Invalid parameter in call to DotNetBlas.LUSolve: {0}", -info );
        throw new NMathException( msg );
      }

      return X;
    }

  }
}
