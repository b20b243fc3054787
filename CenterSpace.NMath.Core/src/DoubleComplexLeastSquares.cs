using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Kernel;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// Double-precision counterpart of the single-precision least-squares fit; the logic and the
  /// serialized names are the same.
  /// </summary>
  [Serializable]
  public class DoubleComplexLeastSquares : ICloneable, ISerializable
  {
      /// <summary>
      /// Compute the least squares solution to A*x = y for a design matrix A
      /// and an outcome vector y.
      /// </summary>

      public DoubleComplexLeastSquares( DoubleComplexMatrix A, DoubleComplexVector y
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

      public DoubleComplexLeastSquares( DoubleComplexMatrix A, DoubleComplexVector y,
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

      public DoubleComplexLeastSquares( DoubleComplexMatrix A, DoubleComplexVector y,
        double tolerance )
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
      public DoubleComplexLeastSquares( DoubleComplexMatrix A, DoubleComplexVector y,
        bool addIntercept, double tolerance )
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

          decomp_ = new DoubleComplexMatrix( A.Rows, A.Cols + 1 );
          // With an intercept, column 0 is all ones and A fills columns 1 onward, so X[0] is the
          // intercept term.
          decomp_.Col( 0 ).Set( new Range(0,Position.End), (DoubleComplex)1 );
          decomp_[ Slice.All, new Range(1,Position.End)] =
            NMathFunctions.CopyWithNoNaN( A );
        }
        else
        {
          // CopyWithNoNaN copies A, so the decomposition never writes into the caller's matrix.
          decomp_ = NMathFunctions.CopyWithNoNaN( A );
        }
        pivots_ = new int[ decomp_.Cols ];

        // set up vector for estimates
        x_ = new DoubleComplexVector( ( decomp_.Rows > decomp_.Cols ) ?
          decomp_.Rows : decomp_.Cols );
        // The solver overwrites the right-hand side with the solution in place, so the buffer must
        // hold max(rows, cols) entries. With more columns than rows, the entries after y stay
        // zero.
        x_[ new Slice(0, y.Length)] = y;

        // A negative return marks an illegal argument at index -rank_; a non-negative return is
        // the numerical rank under tolerance_.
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
          // The fitted values are computed from the original A, since decomp_ now holds
          // factorization data. The intercept x_[0] is added below.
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
      public DoubleComplexLeastSquares( SerializationInfo si,
        StreamingContext ctx )
      {
        // The field names here must match GetObjectData exactly, or deserialization throws.
        pivots_ = (int[]) si.GetValue( pivotsName, typeof( int[] ) );
        decomp_ = (DoubleComplexMatrix)
        si.GetValue( decompName, typeof( DoubleComplexMatrix ) );
        yHat_ = (DoubleComplexVector)
        si.GetValue( yHatName, typeof( DoubleComplexVector ) );
        x_ = (DoubleComplexVector)
        si.GetValue( xName, typeof( DoubleComplexVector ) );
        tolerance_= si.GetDouble( toleranceName );
        rss_ = si.GetDouble( rssName );
        residuals_ = (DoubleComplexVector)
        si.GetValue( residualsName, typeof( DoubleComplexVector ) );
        rank_ = si.GetInt32( rankName );
      }

      public virtual void GetObjectData( SerializationInfo si,
        StreamingContext ctx )
      {
        si.AddValue( pivotsName, pivots_, typeof( int[] ) );
        si.AddValue( decompName, decomp_, typeof( DoubleComplexMatrix ) );
        si.AddValue( yHatName, yHat_, typeof( DoubleComplexVector ) );
        si.AddValue( xName, x_, typeof( DoubleComplexVector ) );
        si.AddValue( toleranceName, tolerance_ );
        si.AddValue( rssName, rss_ );
        si.AddValue( residualsName, residuals_, typeof( DoubleComplexVector ) );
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
      public DoubleComplexVector X
      {
        get
        {
          // Only the first decomp_.Cols entries of x_ hold the solution; any entries after them
          // are working space from the solve.
          return x_[new Slice(0,decomp_.Cols)];
        }
      }

      public DoubleComplexVector Yhat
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

      public double ResidualSumOfSquares
      {
        get
        {
          return rss_;
        }
      }

      public DoubleComplexVector Residuals
      {
        get
        {
          return residuals_;
        }
      }

      public double Tolerance
      {
        get
        {
          return tolerance_;
        }
      }

      #endregion Public Properties



      private void CalcResiduals( DoubleComplexVector y )
      {
        residuals_ = new DoubleComplexVector( y.Length );
        rss_ = 0;

        DoubleComplex temp;
        for( int i = 0; i < y.Length; i++ )
        {
          temp = y[ i ] - yHat_[ i ];
          residuals_[ i ] = temp;
          // Each term is the squared modulus of one residual, so the sum is real and never
          // negative.
          rss_ += temp.Real * temp.Real + temp.Imag * temp.Imag;
        }
      }

      /// <summary>
      /// Returns a deep copy of the <see cref="DoubleComplexLeastSquares"/>.
      /// </summary>
      /// <returns>A deep copy of the <see cref="DoubleComplexLeastSquares"/>.</returns>
      public virtual object Clone( )
      {
        // The private constructor does no computation, so every field is deep-copied by hand.
        DoubleComplexLeastSquares c = new DoubleComplexLeastSquares( );

        c.pivots_ = new int[ pivots_.Length ];
        Array.Copy( pivots_, c.pivots_, pivots_.Length );
        c.decomp_ = (DoubleComplexMatrix) decomp_.Clone( );
        c.yHat_ = (DoubleComplexVector) yHat_.Clone( );
        c.x_ = (DoubleComplexVector) x_.Clone( );
        c.tolerance_ = tolerance_;
        c.rss_ = rss_;
        c.residuals_ = (DoubleComplexVector) residuals_.Clone( );
        c.rank_ = rank_;

        return c;
      }

      private DoubleComplexLeastSquares( )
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
      private DoubleComplexMatrix decomp_;
      /// <summary>
      /// estimates of y derived from solution of this.decomp_.
      /// </summary>
      private DoubleComplexVector yHat_;
      private DoubleComplexVector x_;
      private double tolerance_;
      private DoubleComplexVector residuals_;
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
