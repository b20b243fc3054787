using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Kernel;

namespace CenterSpace.NMath.Core
{
	/// <summary>
	/// Ordinary least squares fit of linear model.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Constructs a least squares model of the form: E(<em>Y</em>) = 
	/// <em>Xb</em>, with the design matrix <em>X</em>.  <em>Y</em> is a
	/// vector of <em>n</em> observations, <c>y[i]</c>, i = 0 .. <em>n</em>-1.
	/// <em>X</em> is a rectangular <em>n</em> by <em>p</em> matrix of regressors,
	/// which may be linearly independent or not.  <em>b</em> is a vector
	/// of length <em>p</em> of unknown parameters to be estimated.
	/// </para>
	/// <para>
	/// Uses pivoted QR factorization to solve the least squares problem.
	/// The least squares problem, which is generally overdetermined, is
	/// reduced to the problem of minimizing a quadratic in only the free parameters.
	/// If <em>X</em> is not of full rank (is rank deficient), then the solution is
	/// non-unique, due to this rank deficiency.  
	/// </para>
	/// <para>
	/// The problem, <em>Xb = y</em>, transforms into the equivalent problem
	/// <em>QRb = y</em>.  Premultiplying both sides of the equation by <em>Q'</em>
	/// abtains <em>Rb</em> = <em>EXb</em> = <em>Q'y</em>.  It is assumed that
	/// <em>X</em> has <em>s</em> columns that are linearly independent.  Then <em>R</em>
	/// can be partitioned into the equivalent expression <em>Rb</em> = 
	/// <img src="matrix2.gif"/>, such that <em>Wb</em> = <em>Uy</em> and
	/// <em>0b</em> = <em>Vy</em>, where <em>Q'y</em> = <img src="vector2.gif"/>.  The second 
	/// partition, <em>0b</em> = <em>Vy</em>, holds no information and may be discarded because
	/// <em>X</em> is assumed to be rank deficient.
	/// </para>
	/// <para>
	/// In addition, the coefficients for the nonfree parameters, <em>c</em><sub>2</sub>, may be
	/// arbitrarily assigned, effectively isolating the subproblem: <em>Wx</em> = <em>Uy</em> - c<sub>2</sub>.
	/// Since <em>W</em> is an <em>s</em> by <em>s</em>, upper triangular matrix, the equation may be written in 
	/// the form, <em>W[1:s; 1:s]x[1:s] = U[1:s; 1:n]y[1:n] - W[1:s; (s+1):p]z[(s+1):p]</em>.  The coefficients
	/// <em>c</em><sub>2</sub> are chosen to be zero, which produces the basic least squares solution.
	/// It should be noted that in general, the solution to the least squares problem, <em>Xb</em> = <em>y</em>,
	/// is non-unique and consists of an infinite number of vectors satisfying both the transformed and orginal
	/// problems.  The basic least squares solution consists of choosing the assumption, <em>c</em><sub>2</sub> = 0,
	/// and dropping redundant columns of the the <em>X</em> matrix which are linear combinations of
	/// columns with nonzero indices.
	/// </para>
	/// <para>
	/// Note that the use of zero-copy class wrappers for storage assignment or by reference assignment, can leave
	/// storage in a state of modification not intended by the programmer.  In such cases, wrapped objects should be
	/// operated on by the Clone method before using this constructor to protect from unintentional 
	/// modification.
	/// </para>
	/// </remarks>
	[Serializable]
	public class DoubleLeastSquares : ICloneable, ISerializable
	{
		#region Constructors

		/// <summary>
		/// Constructor taking design matrix and vector of observations.
		/// </summary>
		/// <param name="A"><see cref="DoubleMatrix"/>, 
		/// <see cref="PinnedDoubleMatrix"/></param>
		/// <param name="y"><see cref="DoubleVector"/></param>
		/// <remarks>
		/// <para>
		/// This constructor takes the design matrix, <paramref name="A"/>, and the
		/// observation vector, <paramref name="y"/>, and makes a private copy of these
		/// instances, finally invoking the rank-revealing QR factorization routine.
		/// </para>
		/// </remarks>
		public DoubleLeastSquares( DoubleMatrix A, DoubleVector y) : 
			this( A, y, false, 0.0 )
		{
		}

		/// <summary>
		/// Constructor taking design matrix and vector of observations,
		/// and optional boolean to include an intercept term.
		/// </summary>
		/// <param name="A"><see cref="DoubleMatrix"/>, 
		/// <see cref="PinnedDoubleMatrix"/></param>
		/// <param name="y"><see cref="DoubleVector"/></param>
		/// <param name="addIntercept">Boolean that determines whether
		/// or not to add an intercept term to the solution.</param>
		/// <remarks>
		/// <para>
		/// This constructor takes the design matrix, <paramref name="A"/>, and the
		/// observation vector, <paramref name="y"/>, and makes a private copy of these
		/// instances, finally invoking the rank-revealing QR factorization routine.
		/// </para>
		/// </remarks>
		public DoubleLeastSquares( DoubleMatrix A, DoubleVector y,
			bool addIntercept) : 
			this( A, y, addIntercept, 0.0 )
		{
		}

		/// <summary>
		/// Constructor taking design matrix and vector of observations,
		/// and user-supplied tolerance.
		/// </summary>
		/// <param name="A"><see cref="DoubleMatrix"/>, 
		/// <see cref="PinnedDoubleMatrix"/></param>
		/// <param name="y"><see cref="DoubleVector"/></param>
		/// <param name="tolerance">Indicates the tolerance of the
		/// input to R and the subsequent acceptable output.</param>
		/// <remarks>
		/// <para>
		/// This constructor takes the design matrix, <paramref name="A"/>, and the
		/// observation vector, <paramref name="y"/>, and makes a private copy of these
		/// instances, finally invoking the rank-revealing QR factorization routine.
		/// </para>
		/// <para>
		/// The value of <paramref name="tolerance"/> is also the acceptable toleranoe of the R
		/// diagonal input.
		/// </para>
		/// </remarks>
		public DoubleLeastSquares( DoubleMatrix A, DoubleVector y,
			double tolerance ) : 
			this( A, y, false, tolerance )
		{
		}

		/// <summary>
		/// Constructor taking design matrix and vector of observations,
		/// toleranceand optional boolean to include an intercept term.
		/// </summary>
		/// <param name="A"><see cref="DoubleMatrix"/>, 
		/// <see cref="PinnedDoubleMatrix"/></param>
		/// <param name="y"><see cref="DoubleVector"/></param>
		/// <param name="addIntercept">Boolean that determines whether
		/// or not to add an intercept term to the solution.</param>
		/// <param name="tolerance">Indicates the tolerance of the
		/// input to R and the subsequent acceptable output.</param>
		/// <remarks>
		/// <para>
		/// This constructor takes the design matrix, <paramref name="A"/>, and the
		/// observation vector, <paramref name="y"/>, and makes a private copy of these
		/// instances, finally invoking the rank-revealing QR factorization routine.
		/// </para>
		/// <para>
		/// The value of <paramref name="tolerance"/> is also the acceptable toleranoe of the R
		/// diagonal input.
		/// </para>
		/// </remarks>
		public DoubleLeastSquares( DoubleMatrix A, DoubleVector y,
			bool addIntercept, double tolerance)
		{
			// Each row of the design matrix needs one observation.
			if( A.Rows != y.Length )
			{
				throw new MismatchedSizeException( 
					"Least Squares. Number of matrix rows not equal " +
					"y vector length." );
			}

			// A negative tolerance is replaced by zero.
			tolerance_ = tolerance >= 0.0 ? tolerance : 0.0;
			y_ = (DoubleVector)y.Clone();

			// The intercept becomes column 0, all ones. So X[0] is the intercept and X[1..] follow
			// the columns of A.
			if( addIntercept )
			{
				decomp_ = new DoubleMatrix( A.Rows, A.Cols + 1 );
				decomp_.Col( 0 ).Set( new Range( 0, Position.End ), 1.0 );
				decomp_[Slice.All, new Range(1, Position.End)] = NMathFunctions.CopyWithNoNaN( A );
			}
			else
			{
				decomp_ = NMathFunctions.CopyWithNoNaN( A );
			}

			// One pivot entry per column of the matrix actually factorized, including the
			// intercept column.
			pivots_  = new int[ decomp_.Cols ];
			// The routine takes the right-hand side in x_ and leaves the solution in its leading
			// entries, so x_ must hold max(rows, cols) values. For example, 5 rows and 3 columns
			// give length 5 with y filling all of it. 2 rows and 4 columns give length 4 with y in
			// the first 2.
			x_  = new DoubleVector( decomp_.Rows > decomp_.Cols ? decomp_.Rows : decomp_.Cols );
			x_[ new Slice( 0, y.Length ) ] = y;

			// The return value is the rank found. A negative value reports an illegal argument at
			// position -rank_.
			rank_ = DotNetBlas.LeastSquareCO( decomp_.Rows, decomp_.Cols, 1,
				decomp_.DataBlock, decomp_.Rows, x_.DataBlock, x_.Length, 
				pivots_, tolerance_);

			if( rank_ < 0 )
			{
				string msg = String.Format( "Please notify CenterSpace technical " + 
					"support with the following message:\nIllegal argument {0} in " + 
					"DotNetBlas.LeastSquareCO.", 
					-rank_ ); 
				throw new NMathException( msg );
			}

			// Fitted values use the caller's A, which has no ones column. So the intercept
			// coefficient is left out of the product and added to each value.
			if( addIntercept )
			{
				yHat_ = NMathFunctions.Product( A, X[new Range( 1, Position.End )] );

				for( int i = 0; i < yHat_.Length; i++ )
					yHat_[i] += x_[0];
			}
			else
			{
				yHat_ = NMathFunctions.Product( A, X );
			}

			// Needs yHat_ set first.
			CalcResiduals( y );
		}

		/// <summary>
		/// Used for deserialization.
		/// </summary>
		public DoubleLeastSquares( SerializationInfo si, StreamingContext ctx)		
		{
			// Keys must match GetObjectData. Only the stored state is restored, and the
			// factorization is not rerun.
			pivots_ = (int[]) si.GetValue( pivotsName, typeof(int[]) );
			decomp_ = (DoubleMatrix) si.GetValue( decompName, typeof(DoubleMatrix) );
			yHat_ = (DoubleVector) si.GetValue( yHatName, typeof(DoubleVector) );
			x_ = (DoubleVector) si.GetValue( xName, typeof(DoubleVector) );
			tolerance_ = si.GetDouble( toleranceName);
			rss_ = si.GetDouble( rssName );
			residuals_ = (DoubleVector)si.GetValue( residualsName, typeof(DoubleVector) );
			rank_ = si.GetInt32( rankName );
		}

		/// <summary>
		/// Used by Clone, which sets every field itself instead of refactorizing.
		/// </summary>
		private DoubleLeastSquares()
		{
		}

		#endregion

		#region Public Methods and Properties
		/// <summary>
		/// Returns a vector of solution coefficients.
		/// </summary>
		public DoubleVector X
		{
			get
			{
				// Only the first Cols entries are the solution, and the rest of x_ is solver
				// working space. With an intercept, Cols is one more than the columns of A.
				return x_[new Slice( 0, decomp_.Cols )]; 
			}
		}
		
		/// <summary>
		/// Returns a vector of computed y values.
		/// </summary>
		public DoubleVector Yhat
		{
			get
			{
				return yHat_; 
			}
		}

		/// <summary>
		/// Returns the rank of the QR factorization.
		/// </summary>
		public int Rank
		{
			get
			{
				return rank_;
			}
		}

		/// <summary>
		/// Returns the residual sum of squares for the computed values.
		/// </summary>
		public double ResidualSumOfSquares
		{
			get
			{
				return rss_;
			}
		}

		/// <summary>
		/// Returns the residuals for the fitted model.
		/// </summary>
		public DoubleVector Residuals
		{
			get
			{
				return residuals_;
			}
		}

		/// <summary>
		/// Returns the tolerance supplied by the user, or zero.
		/// </summary>
		public double Tolerance
		{
			get
			{
				return tolerance_;
			}
		}
		
		#endregion

		#region Private methods

		/// <summary>
		/// Calculates the residuals and the residual sum of squares.
		/// </summary>
		/// <param name="y"><see cref="DoubleVector"/> of observations.</param>
		private void CalcResiduals( DoubleVector y )
		{
			// residual = y - yhat. For example, y = [1, 2] and yhat = [1.5, 1.5] give residuals
			// [-0.5, 0.5] and rss 0.5.
			residuals_ = new DoubleVector( y.Length );
			rss_ = 0.0;

			double dev;
			for( int i = 0; i < y.Length; i++ )
			{
				dev = y[i] - yHat_[i];
				residuals_[i] = dev;
				rss_ += dev * dev;
			}
		}
		#endregion

		#region ICloneable Members
		
		public virtual object Clone()
		{
			DoubleLeastSquares ls = new DoubleLeastSquares();
			// Pivots are copied element by element. The vectors and the matrix go through their
			// own Clone.
			ls.pivots_  = new int[ pivots_.Length ];
			Array.Copy( pivots_, ls.pivots_, pivots_.Length );
			ls.decomp_ = (DoubleMatrix)decomp_.Clone();
			ls.yHat_ = (DoubleVector)yHat_.Clone();
			ls.x_ = (DoubleVector)x_.Clone();
			ls.tolerance_ = tolerance_;
			ls.rss_ = rss_;
			ls.residuals_ = (DoubleVector)residuals_.Clone();
			ls.rank_ = rank_;
			return ls;
		}

		#endregion
		
		#region ISerializable Members
		
		public virtual void GetObjectData(SerializationInfo si, StreamingContext ctx)
		{
			si.AddValue( pivotsName, pivots_, typeof(int[]) );
			si.AddValue( decompName, decomp_, typeof(DoubleMatrix) );
			si.AddValue( yHatName, yHat_, typeof(DoubleVector) );
			si.AddValue( xName, x_, typeof(DoubleVector) );
			si.AddValue( toleranceName, tolerance_ );
			si.AddValue( rssName, rss_ );
			si.AddValue( residualsName, residuals_, typeof(DoubleVector) );
			si.AddValue( rankName, rank_ );
		}
		#endregion

		#region Private constants and fields

		/// <summary>
		/// These keys are shared by GetObjectData and the deserialization constructor. Renaming one
		/// breaks stored data.
		/// </summary>
		private const string pivotsName = "pivots";
		private const string decompName = "decomp";
		private const string yHatName = "yhat";
		private const string xName = "x";
		private const string toleranceName = "tolerance";
		private const string rssName = "rss";
		private const string residualsName = "residuals";
		private const string rankName = "rank";

		private int[] pivots_;
		private DoubleMatrix decomp_;
		private DoubleVector y_;
		private DoubleVector yHat_;
		private DoubleVector x_;
		private double tolerance_ = 0;
		/// <summary>
		/// Starts at -1, which no sum of squares can equal. Every constructor path used here
		/// overwrites it.
		/// </summary>
		private double rss_ = -1;
		private DoubleVector residuals_;
		private int rank_;

		#endregion

	}
}
