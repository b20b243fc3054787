using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Kernel;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// Fits x to minimize ||A*x - y|| using a rank-revealing factorization, then keeps the fitted
  /// values, the residuals and their sum of squares.
  /// </summary>
  [Serializable]
  public class FloatComplexLeastSquares : ICloneable, ISerializable
  {
      /// <summary>
      /// Compute the least squares solution to A*x = y for a design matrix A
      /// and an outcome vector y.
      /// </summary>

      public FloatComplexLeastSquares( FloatComplexMatrix A, FloatComplexVector y
        )
        : this( A, y, false, 0 )
      {
      }

      /// <summary>
      /// Compute the least squares solution to A*x = y for a design matrix A
      /// and an outcome vector y with an optional intercept
      /// This calculates the least squares estimates of the coefficients
      /// for the linear regression with design matrix A and outcome vector y.
      /// Matrix A and vector y passed into this function are not modified.
      /// </summary>
      /// <param name="A">design matrix</param>
      /// <param name="y">outcome vector</param>
      /// <param name="addIntercept">add an intercept term?</param>

      public FloatComplexLeastSquares( FloatComplexMatrix A, FloatComplexVector y,
        bool addIntercept)
        : this( A, y, addIntercept, 0 )
      {
      }

      /// <summary>
      /// Compute the least squares solution to A*x = y for a design matrix A
      /// and an outcome vector y with a specified tolerance.
      /// </summary>
      /// <param name="A">design matrix</param>
      /// <param name="y">outcome vector</param>
      /// <param name="tolerance">tolerance used in estimating rank of <paramref
      /// name="A"/>.</param>

      public FloatComplexLeastSquares( FloatComplexMatrix A, FloatComplexVector y,
        float tolerance )
        : this( A, y, false, tolerance )
      {
      }

      /// <summary> This calculates the least squares estimates of the coefficients
      /// for the linear regression with design matrix A and outcome vector y.
      /// Matrix A and vector y passed into this function are not modified.
      /// A rank-revealing decomposition of A is performed.
      /// </summary>
      /// <param name="A">design matrix</param>
      /// <param name="y">outcome vector</param>
      /// <param name="addIntercept">true if an intercept should be added</param>
      /// <param name="tolerance">
      /// tolerance for determining singularity in rank-revealing decomposition
      /// </param>
      public FloatComplexLeastSquares( FloatComplexMatrix A, FloatComplexVector y,
        bool addIntercept, float tolerance )
      {
        /* Input validation */
        if( A.Rows != y.Length )
        {
          throw new MismatchedSizeException(
          "Least Squares. Number of matrix rows not equal y vector length." );
        }


        // set tolerance_
        tolerance_ = ( tolerance >= 0 ) ? tolerance : 0;

        if( addIntercept )
        {
          // create an A+(ones column) matrix

          decomp_ = new FloatComplexMatrix( A.Rows, A.Cols + 1 );
          // With an intercept, column 0 is all ones and A is shifted one column to the right, so
          // X[0] is the intercept term.
          decomp_.Col( 0 ).Set( new Range(0,Position.End), (FloatComplex)1 );
          decomp_[ Slice.All, new Range(1,Position.End)] =
            NMathFunctions.CopyWithNoNaN( A );
        }
        else
        {
          // CopyWithNoNaN copies A, so the decomposition never writes into the caller's matrix.
          decomp_ = NMathFunctions.CopyWithNoNaN( A );
        }
        // The pivots have one entry per column of the design matrix, intercept column included.
        pivots_ = new int[ decomp_.Cols ];

        // set up vector for estimates
        x_ = new FloatComplexVector( ( decomp_.Rows > decomp_.Cols ) ?
          decomp_.Rows : decomp_.Cols );
        // The buffer has max(rows, cols) entries because the solver writes the solution over the
        // right-hand side in place. With more columns than rows, the entries after y stay zero.
        x_[ new Slice(0, y.Length)] = y;

        // A negative return means an illegal argument at index -rank_; otherwise the return value
        // is the numerical rank under tolerance_.
        rank_ = DotNetBlas.LeastSquareCO( decomp_.Rows, decomp_.Cols, 1,
          decomp_.DataBlock, decomp_.Rows, x_.DataBlock, x_.Length,
          pivots_, tolerance_ );
        if( rank_ < 0 )
        {
          string msg = string.Format(
          "Please notify CenterSpace technical support with the following message:\n" +
            "Illegal argument {0} in DotNetBlas.LeastSquareCO.", -rank_ );
          throw new NMathException( msg );
        }

        if( addIntercept )
        {
          // The fitted values use the caller's A, not decomp_, because decomp_ has been
          // overwritten by the factorization. The intercept is added separately below.
          yHat_ = NMathFunctions.Product( A, X[ new Range(1,Position.End) ] );

          for( int i = 0; i < yHat_.Length; i++ )
          {
            yHat_[ i ] += x_[ 0 ];
          }
        }
        else
        {
          yHat_ = NMathFunctions.Product( A, X );
        }

        CalcResiduals( y );
      }

      #region ISerializable Implementation

      /// <summary>
      /// Serialization constructor.
      /// </summary>
      public FloatComplexLeastSquares( SerializationInfo si,
        StreamingContext ctx )
      {
        // The field names here must match GetObjectData exactly, or deserialization throws.
        pivots_ = (int[]) si.GetValue( pivotsName, typeof( int[] ) );
        decomp_ = (FloatComplexMatrix)
        si.GetValue( decompName, typeof( FloatComplexMatrix ) );
        yHat_ = (FloatComplexVector)
        si.GetValue( yHatName, typeof( FloatComplexVector ) );
        x_ = (FloatComplexVector)
        si.GetValue( xName, typeof( FloatComplexVector ) );
        tolerance_= si.GetSingle( toleranceName );
        rss_ = si.GetDouble( rssName );
        residuals_ = (FloatComplexVector)
        si.GetValue( residualsName, typeof( FloatComplexVector ) );
        rank_ = si.GetInt32( rankName );
      }

      public virtual void GetObjectData( SerializationInfo si,
        StreamingContext ctx )
      {
        si.AddValue( pivotsName, pivots_, typeof( int[] ) );
        si.AddValue( decompName, decomp_, typeof( FloatComplexMatrix ) );
        si.AddValue( yHatName, yHat_, typeof( FloatComplexVector ) );
        si.AddValue( xName, x_, typeof( FloatComplexVector ) );
        si.AddValue( toleranceName, tolerance_ );
        si.AddValue( rssName, rss_ );
        si.AddValue( residualsName, residuals_, typeof( FloatComplexVector ) );
        si.AddValue( rankName, rank_ );
      }

      #endregion ISerializable Implementation

      #region Public Properties

      /// <summary>
      /// Gets the least squares solution vector.
      /// </summary>
      /// <value>
      /// Least squares solution for current model/outcome pair
      /// </value>
      /// <remarks>
      /// Vector returned has the length of the number of columns of the
      /// decomposed design matrix.
      /// </remarks>
      public FloatComplexVector X
      {
        get
        {
          // Only the first decomp_.Cols entries of x_ hold the solution; any entries after them
          // are working space from the solve.
          return x_[new Slice(0,decomp_.Cols)];
        }
      }

      public FloatComplexVector Yhat
      {
        get { return yHat_; }
      }

      /// <summary>
      /// Returns the rank of the design matrix.
      /// </summary>
      public int Rank
      {
        get
        {
          return rank_;
        }
      }

      public float ResidualSumOfSquares
      {
        get
        {
          return (float) rss_;
        }
      }

      public FloatComplexVector Residuals
      {
        get
        {
          return residuals_;
        }
      }

      public float Tolerance
      {
        get
        {
          return tolerance_;
        }
      }

      #endregion Public Properties



      private void CalcResiduals( FloatComplexVector y )
      {
        residuals_ = new FloatComplexVector( y.Length );
        rss_ = 0;

        FloatComplex temp;
        for( int i = 0; i < y.Length; i++ )
        {
          temp = y[ i ] - yHat_[ i ];
          residuals_[ i ] = temp;
          // Each term is |residual|², the squared modulus, so rss_ is real. It is summed in double
          // even in this single-precision class.
          rss_ += temp.Real * temp.Real + temp.Imag * temp.Imag;
        }
      }

      /// <summary>
      /// Returns a deep copy of the <see cref="FloatComplexLeastSquares"/>.
      /// </summary>
      /// <returns>A deep copy of the <see cref="FloatComplexLeastSquares"/>.</returns>
      public virtual object Clone( )
      {
        // The private constructor does no computation, so every field is deep-copied by hand.
        FloatComplexLeastSquares c = new FloatComplexLeastSquares( );

        c.pivots_ = new int[ pivots_.Length ];
        Array.Copy( pivots_, c.pivots_, pivots_.Length );
        c.decomp_ = (FloatComplexMatrix) decomp_.Clone( );
        c.yHat_ = (FloatComplexVector) yHat_.Clone( );
        c.x_ = (FloatComplexVector) x_.Clone( );
        c.tolerance_ = tolerance_;
        c.rss_ = rss_;
        c.residuals_ = (FloatComplexVector) residuals_.Clone( );
        c.rank_ = rank_;

        return c;
      }

      private FloatComplexLeastSquares( )
      {
      }


      #region Private Data Members
      private const string pivotsName = "pivots";
      private const string decompName = "decomp";
      private const string yHatName = "yhat";
      private const string xName = "x";
      private const string toleranceName = "tolerance";
      private const string rssName = "rss";
      private const string residualsName = "residuals";
      private const string rankName = "rank";


      private int[] pivots_;
      private FloatComplexMatrix decomp_;
      /// <summary>
      /// estimates of y derived from solution of this.decomp_.
      /// </summary>
      private FloatComplexVector yHat_;
      private FloatComplexVector x_;
      private float tolerance_;
      private FloatComplexVector residuals_;
      /// <summary>
      /// rank of matrix associated with this solution
      /// </summary>
      private int rank_;
      /// <summary>
      /// residual sum of squares is initialized where -1 which is an invalid value
      /// since residual sum of squares must be a number greater than zero
      /// </summary>
      private double rss_ = -1;
      #endregion Private Data Members

  }
}
