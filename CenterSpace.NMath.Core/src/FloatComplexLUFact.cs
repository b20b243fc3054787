/*
 * Holds an LU factorization of a single-precision complex matrix. Factor copies the input, runs
 * DotNetBlas.LUFactorization on the copy, and keeps the packed factors, the pivot indices, the
 * status code and the input's 1-norm and infinity-norm. The L, U and P properties unpack the
 * packed factors into separate matrices on first access and cache them until the next Factor call
 * clears them. Determinant, Inverse, Solve and ConditionNumber all read the packed factors and
 * pivots; they throw for a non-square factorization, and Inverse and Solve also throw when the
 * status code marks the matrix singular.
 */
using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Kernel;

namespace CenterSpace.NMath.Core
{
  [ Serializable ]
  public class FloatComplexLUFact : ICloneable, ISerializable
  {
    #region Public Constructors

    public FloatComplexLUFact( FloatComplexMatrix A )
    {
      // Factor works on a clone, so A keeps its values.
      Factor( A );
      oneNorm_ = A.OneNorm();
      infNorm_ = A.InfinityNorm();
    }

    internal FloatComplexLUFact( FloatComplexMatrix A, bool computeConditionNumber )
    {
      Factor( A );

      if( computeConditionNumber )
      {
        oneNorm_ = A.OneNorm();
        infNorm_ = A.InfinityNorm();
      }
      else
      {
        // Both norms are replaced with -1 after Factor has set them, and ConditionNumber reads
        // these -1 values as the stored norms.
        oneNorm_ = -1;
        infNorm_ = -1;
      }
    }

    #endregion Public Constructors

    #region Public Methods

    public int[ ] Pivots
    {
      get
      {
        // This returns the internal array itself, so a caller who changes it also changes what P,
        // Determinant, Inverse and Solve use.
        return ipvt_;
      }
    }


    public int Rows
    {
      get
      {
        return LU_.Rows;
      }
    }

    public int Cols
    {
      get
      {
        return LU_.Cols;
      }
    }

    public FloatComplexMatrix L
    {
      get
      {
        if( L_ == null )
        {
          // L is square with LU_.Rows rows. Its unit diagonal is not stored in LU_, so it is set
          // here, and each subdiagonal below it is copied from LU_.
          L_ = new FloatComplexMatrix( LU_.Rows, LU_.Rows );
          L_.Diagonal().Set( Slice.All, (FloatComplex)1 );
          for( int i = 1; i < LU_.Rows; i++ )
            L_.Diagonal( -i )[ Slice.All ] = LU_.Diagonal( -i );
        }

        return L_;
      }
    }

    public FloatComplexMatrix U
    {
      get
      {
        if( U_ == null )
        {
          U_ = new FloatComplexMatrix( LU_.Rows, LU_.Cols );
          // Only the main diagonal and the superdiagonals are copied, so everything below the
          // diagonal of U stays zero.
          for( int i = 0; i < LU_.Cols; i++ )
            U_.Diagonal( i )[ Slice.All ] = LU_.Diagonal( i );
        }

        return U_;
      }
    }

    public FloatComplexMatrix P
    {
      get
      {
        // Return the lazily evaluated permutation matrix.
        if( P_ == null )
        {
          P_ = new FloatComplexMatrix( LU_.Rows, LU_.Rows );
          P_.Diagonal().Set( Slice.All, (FloatComplex)1 );
          // tmp keeps a copy of row i's values, so they survive when row i is overwritten during
          // the swap.
          FloatComplexVector tmp = new FloatComplexVector( P_.Cols );
          // The row swaps are replayed in reverse pivot order, and the order matters. For example,
          // pivots {2, 2, 2} swap rows 1 and 2 and then rows 0 and 2, which is not the same as doing
          // those swaps the other way round.
          for( int i = ipvt_.Length - 1; i >= 0; i-- )
          {
            tmp[ Slice.All ] = P_.Row( i );
            P_.Row( i )[ Slice.All ] = P_.Row( ipvt_[ i ] );
            P_.Row( ipvt_[ i ] )[ Slice.All ] = tmp;
          }
        }

        return P_;
      }
    }

    public bool IsSingular
    {
      get
      {
        // A positive status from the factorization means a zero pivot was found.
        return ( ( info_ > 0 ) ? true : false );
      }
    }

    public bool IsGood
    {
      get
      {
        return ( ( !IsSingular ) ? true : false );
      }
    }

    /// <summary>
    /// Returns a deep copy of the <see cref="FloatComplexLUFact"/>.
    /// </summary>
    /// <returns>A deep copy of the <see cref="FloatComplexLUFact"/>.</returns>
    public object Clone( )
    {
      // The cached L_, U_ and P_ are not copied; the clone rebuilds them from LU_ when they are
      // first read.
      FloatComplexLUFact c = new FloatComplexLUFact( );

      c.LU_ = (FloatComplexMatrix) LU_.Clone( );
      c.ipvt_ = new int[ ipvt_.Length ];
      System.Array.Copy( ipvt_, c.ipvt_, ipvt_.Length );
      c.oneNorm_ = oneNorm_;
      c.infNorm_ = infNorm_;
      c.info_ = info_;

      return c;
    }

    /// <summary>
    /// The exact path returns the reciprocal of norm(A) times norm(inverse of A). For example, with
    /// A = diag(2, 4) the 1-norm is 4 and the inverse diag(0.5, 0.25) has 1-norm 0.5, so the result
    /// is 1 / 2 = 0.5. A singular matrix gives 0 without calling Inverse, which would throw. The
    /// estimate path passes the stored norm and the packed factors to DotNetBlas.LUCond instead.
    /// </summary>
    public float ConditionNumber( NormType norm, bool estimate )
    {
      if( LU_.Rows != LU_.Cols )
      {
        throw new MatrixNotSquareException( "Matrix determinant", LU_.Rows, LU_.Cols );
      }

      int n = LU_.Rows;
      float retVal;

      if( norm == NormType.OneNorm )
      {
        if( estimate == false )
        {
          if( IsSingular )
          {  // singular
            retVal = 0;
          }
          else
          {
            retVal = 1 / ( oneNorm_ * Inverse( ).OneNorm( ) );
          }
        }
        else
        {
          retVal = DotNetBlas.LUCond( (sbyte) '1', n,
                   oneNorm_, LU_.DataBlock, n );
        }
      }
      else if( norm == NormType.InfinityNorm )
      {
        if( estimate == false )
        {
          if( IsSingular )
          {  // singular
            retVal = 0;
          }
          else
          {
            retVal = 1 / ( infNorm_ * Inverse( ).InfinityNorm( ) );
          }
        }
        else
        {
          retVal = DotNetBlas.LUCond( (sbyte) 'I', n,
                   infNorm_, LU_.DataBlock, n );
        }
      }
      else
      {
        throw new NMathException(
        "Unknown norm type in FloatComplexMatrix::ConditionNumber" );
      }

      return retVal;
    }

    public FloatComplex Determinant( )
    {
      if( LU_.Cols != LU_.Rows )
      {
        throw new MatrixNotSquareException( "Matrix determinant", LU_.Rows, LU_.Cols );
      }

      if( IsSingular )
      {
        return (FloatComplex) 0;
      }
      else
      {
        // Each pivot entry that differs from its own index is one row swap, and each swap flips
        // the sign. For example, pivots {1, 1} give one swap, so the sign is -1.
        int sign = 1;
        for( int i = 0; i < ipvt_.Length; ++i )
        {
          if( i != ipvt_[ i ] )
          {
            sign = -sign;
          }
        }

        // The determinant of the unit-diagonal L is 1, so the product of U's diagonal times the
        // sign is the result.
        return sign * NMathFunctions.Product( LU_.Diagonal( ) );
      }
    }

    public void Factor( FloatComplexMatrix A )
    {
      LU_ = (FloatComplexMatrix) A.Clone();

      // This takes the smaller of the two dimensions, which is the number of pivots the
      // factorization fills.
      int minSize = ( A.Rows < A.Cols ) ? A.Rows : A.Cols;
      ipvt_ = new int[minSize];


      info_ = DotNetBlas.LUFactorization( LU_.Rows, LU_.Cols,
        LU_.DataBlock, ipvt_ );
      // A negative status gives the position of the bad argument and is thrown. A positive status
      // is kept rather than thrown, and IsSingular reads it.
      if( info_ < 0 )
      {
        string msg = string.Format(
        "Invalid parameter in call to " +
        "DotNetBlas.FloatComplexFactorizaion: {0}", -info_ );
        throw new NMathException( msg );
      }

      // compute and store the 1-norm and infinity-norm. These are
      // used for computing the condition number.

      oneNorm_ = A.OneNorm();
      // The norms come from A, not from the overwritten copy in LU_, because the condition number
      // needs the norms of the original matrix.
      infNorm_ = A.InfinityNorm();

      // Reset lazy evaluated matrices.
      P_ = null;
      L_ = null;
      U_ = null;
    }

    #region ISerializable Implementation

    public virtual void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      // The packed matrix writes its own entries into the same SerializationInfo. The cached L, U
      // and P are not written and are rebuilt on demand after deserializing.
      LU_.GetObjectData( si, ctx );
      si.AddValue( PivotsName, ipvt_ );
      si.AddValue( InfoName, info_ );
      si.AddValue( OneNormName, oneNorm_ );
      si.AddValue( InfNormName, infNorm_ );
    }

    #endregion ISerializable Implementation



    /// <summary>
    /// Serialization constructor.
    /// </summary>
    public FloatComplexLUFact( SerializationInfo si, StreamingContext ctx )
    {
      // The matrix is read back from the same SerializationInfo that GetObjectData filled.
      LU_ = new FloatComplexMatrix( si, ctx );
      ipvt_ = (int[])
      si.GetValue( PivotsName, typeof( int[] ) );
      info_ = (int)
      si.GetValue( InfoName, typeof( int ) );
      oneNorm_ = (float)
      si.GetValue( OneNormName, typeof( float ) );
      infNorm_ = (float)
      si.GetValue( InfNormName, typeof( float ) );
    }


    public FloatComplexMatrix Inverse( )
    {
      int N = LU_.Rows;
      if( LU_.Cols != N )
      {
        throw new MatrixNotSquareException( "Matrix inversion", N, LU_.Cols );
      }

      if( IsSingular )
      {
        throw new SingularMatrixException( "Attempted to invert a singular " +
          "matrix." );
      }

      // Copy LU_ to a new matrix; the inverse operation will be applied to
      // this new matrix. Preserves LU_.

      FloatComplexMatrix inv = (FloatComplexMatrix) LU_.Clone( );

      // The packed factors and pivots from Factor are required here. The result overwrites the
      // clone, and its row count serves as the leading dimension.
      int ret = DotNetBlas.LUInverse(
        N, inv.DataBlock, inv.Rows, ipvt_ );
      if( ret < 0 )
      {
        string msg = string.Format(
        "Invalid parameter in call to DotNetBlas.LUInverse: {0}", -ret );
        throw new NMathException( msg );
      }

      return inv;
    }

    public FloatComplexMatrix Solve( FloatComplexMatrix B )
    {
      int N = LU_.Rows;
      if( LU_.Cols != N )
      {
        throw new MatrixNotSquareException( "Linear solve", N, LU_.Cols );
      }

      if( IsSingular )
      {
        throw new SingularMatrixException( "Attempted linear solve with" +
          " singular matrix.");
      }

      if( N != B.Rows )
      {
        throw new MismatchedSizeException( "Linear solve", N, B.Rows );
      }

      // Copy B to X; solve function overridess B, preserving LU_.
      FloatComplexMatrix X = (FloatComplexMatrix) B.Clone( );

      // Each column of B is a separate right-hand side. The checks above run first because LUSolve
      // needs a square, nonsingular factor whose order equals B.Rows.
      int ret = DotNetBlas.LUSolve( N, X.Cols, LU_.DataBlock, N,
        ipvt_, X.DataBlock, X.Rows );
      if( ret < 0 )
      {
        string msg = string.Format(
        "Invalid parameter in call to DotNetBlas.LUSolve: {0}", -ret );
        throw new NMathException( msg );
      }

      return X;
    }

    public FloatComplexVector Solve( FloatComplexVector b )
    {
      // The vector becomes a one-column matrix, and column 0 of the solved matrix is the answer.
      FloatComplexMatrix myB = new FloatComplexMatrix( b );
      FloatComplexMatrix X = Solve( myB );
      return X.Col( 0 );
    }

    #endregion Public Methods

    #region Private Constructors

    private FloatComplexLUFact( )
    {
    }

    #endregion Private Constructors

    #region Private Data Members

    private FloatComplexMatrix LU_;		// compressed L and U
    private FloatComplexMatrix U_;		// reference to U
    private FloatComplexMatrix P_;		// used for lazzy evaluation
    private FloatComplexMatrix L_;		// reference to L
    private float oneNorm_;	// 1-norm of the original matrix A
    private float infNorm_;	// infinity-norm of the original matrix A
    private int info_;		// return value from factorization;
    // posite value indicates singular matrix.
    private int[ ] ipvt_;		// permutation matrix

    /// <summary>
    /// These keys must match between GetObjectData and the serialization constructor.
    /// </summary>
    private const string PivotsName = "Pivots";
    private const string InfoName = "Info";
    private const string OneNormName = "OneNorm";
    private const string InfNormName = "InfNorm";

    #endregion Private Data Members
  }
}
