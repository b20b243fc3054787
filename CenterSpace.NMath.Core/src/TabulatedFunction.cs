using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
	/// <summary>
	///	A function defined by tabulated values.
	/// </summary>
	public abstract class TabulatedFunction : OneVariableFunction
	{
		#region Construction

		/// <summary>
		/// Constructs a function defined by tabulated values,
		/// <paramref name="x"/>, <paramref name="y"/>.
		/// </summary>
		/// <param name="x"> Array of x values. </param>
		/// <param name="y"> Array of function, y, values to be tabulated. </param>
		/// <remarks>
		/// The points, <c>(x[i], y[i])</c>, must be increasing and stictly increasing.
		/// Thus the points must be sorted in ascending order
		/// according to the first of the pair and there are no duplicate points.
		/// The constructor will throw an exception if this does not holds.
		/// </remarks>
		protected TabulatedFunction( DoubleVector x, DoubleVector y)
		{
			// SetTabulatedValues calls the virtual ProcessTabulatedValues, so a derived override
			// runs before the derived constructor's body.
			SetTabulatedValues( x, y );
		}
		/// <summary>
		/// Used for deserialization.
		/// </summary>
		public TabulatedFunction( SerializationInfo si, StreamingContext ctx)		
		{
			// Keys must match GetObjectData. ProcessTabulatedValues is not run here.
			xi_ = (DoubleVector) si.GetValue( XName, typeof(DoubleVector) );
			yi_ = (DoubleVector) si.GetValue( YName, typeof(DoubleVector) );
			integrator_ = (IIntegrator) si.GetValue( IntegratorName, typeof(IIntegrator) );
			differentiator_ = (IDifferentiator) 
				si.GetValue( DifferentiatorName, typeof(IDifferentiator) );
		}
		/// <summary>
		/// Leaves xi_ and yi_ unset. The caller must fill them, as LinearSpline.Clone does.
		/// </summary>
		protected TabulatedFunction()
		{
		}
		#endregion

		#region Public methods and properties

		/// <summary>
		/// The array of function defining values.
		/// </summary>
		public DoubleVector X
		{
			get
			{
				// Returns a clone rather than xi_ itself. All changes must go through the setters,
				// which keep x strictly increasing.
				return (DoubleVector) xi_.Clone();
			}
		}

		/// <summary>
		/// The array on tabulated function values.
		/// </summary>
		public DoubleVector Y
		{
			get
			{
				return (DoubleVector) yi_.Clone();
			}
		}
		/// <summary>
		/// The number of tabulated values defining this function.
		/// </summary>
		public int NumberOfTabulatedValues
		{
			get
			{
				return xi_.Length;
			}
		}
		#endregion
		#region ISerializable Members

		public override void GetObjectData( SerializationInfo si, StreamingContext ctx )
		{
			si.AddValue( DifferentiatorName, differentiator_, typeof(IDifferentiator) );
			si.AddValue( IntegratorName, integrator_, typeof(IIntegrator) );
			si.AddValue( XName, xi_, typeof(DoubleVector) );
			si.AddValue( YName, yi_, typeof(DoubleVector) );
		}
		#endregion

		#region Methods for modifing tabulated values.

		/// <summary>
		/// Resets all the tabulated values.
		/// </summary>
		/// <param name="x">New set of domain values</param>
		/// <param name="y">New set of range values</param>
		/// <remarks>
		/// The points, <c>(x[i], y[i])</c>, must be increasing and stictly increasing.
		/// Thus the points must be sorted in ascending order
		/// according to the first of the pair and there are no duplicate points.
		/// </remarks>
		public void SetTabulatedValues( DoubleVector x, DoubleVector y )
		{
			// Order is checked first. A vector of length 0 or 1 passes it trivially and is
			// rejected by the count check below.
			if( !IsIncreasing(x) )
			{
				throw new InvalidArgumentException( 
					"Input x values are not increasing in TabulatedFunction.");
			}

			if( x.Length != y.Length )
			{
				string msg = 
					"x values and y values do not have the same number of points in TabulatedFunction.";
				msg += String.Format( "\nNumber of x's = {0}, number of y's = {1}.",
					x.Length, y.Length );
				throw new InvalidArgumentException( msg );						
			}
			// At least two points are required.
			if( x.Length < 2 )
			{
				string msg = 
					"Number of input values in TabulatedFunction must be greater than 2.";
				throw new InvalidArgumentException( msg );									
			}

			// Stored only after every check passes, so a rejected call leaves the table unchanged.
			xi_ = (DoubleVector) x.Clone();
			yi_ = (DoubleVector) y.Clone();
			ProcessTabulatedValues();
		}

		/// <summary>
		/// Returns the <c>i</c>-th x value.
		/// </summary>
		public double GetX( int i )
		{
			return xi_[i];
		}

		/// <summary>
		/// Sets the <c>i</c>-th x value to <paramref name="x"/>.
		/// </summary>
		/// <remarks>
		/// The setter of this property throws an exception if the input x value
		/// will destroy the ordering of the tabulated points.
		/// </remarks>
		public void SetX( int i, double x)
		{
			// Checked before writing, so a rejected value leaves the table unchanged.
			CheckXchange( i, x );

			xi_[i] = x;
			ProcessTabulatedValues();
		}
		/// <summary>
		/// Sets the <c>i</c>-th x and y values to <paramref name="x"/>
		/// and <paramref name="y"/>, respectively.
		/// </summary>
		/// <remarks>
		/// The setter of this property throws an exception if the input x value
		/// will destroy the ordering of the tabulated points.
		/// </remarks>
		public void SetTabulatedValues( int i, double x, double y )
		{
			CheckXchange( i, x );

			xi_[i] = x;
			yi_[i] = y;
			ProcessTabulatedValues();
		}

		/// <summary>
		/// Sets the tabulated points in argument <paramref name="r"/>
		/// to <paramref name="x"/> and <paramref name="y"/>, respectively.
		/// </summary>
		/// <remarks>
		/// The setter of this property throws an exception if the input x values
		/// will destroy the ordering of the modified tabulated points.
		/// </remarks>
		public void SetTabulatedValues( Range r, DoubleVector x, DoubleVector y )
		{
			// The new block must be strictly increasing itself and fit between its outside
			// neighbours. For example, with xi = [0, 1, 2, 3] and the block at indices 1..2, [0.5,
			// 2.5] fits but [0.5, 3] does not.
			CheckXchange( r, x );

			xi_[r] = x;
			yi_[r] = y;
			ProcessTabulatedValues();
		}

		/// <summary>
		/// Sets the x values in argument <paramref name="r"/>
		/// to <paramref name="x"/>.
		/// </summary>
		/// <remarks>
		/// The setter of this property throws an exception if the input x values
		/// will destroy the ordering of the modified tabulated points.
		/// </remarks>
		public void SetX( Range r, DoubleVector x )
		{
			CheckXchange( r, x );

			xi_[r] = x;
			ProcessTabulatedValues();
		}

		/// <summary>
		/// Returns the <c>i</c>-th y value.
		/// </summary>
		public double GetY( int i )
		{
			return yi_[i];
		}

		/// <summary>
		/// Sets the <c>i</c>-th y value to <paramref name="y"/>.
		/// </summary>
		public void SetY( int i, double y)
		{
			// y values have no ordering rule, so no check is needed.
			yi_[i] = y;
			ProcessTabulatedValues();
		}

		/// <summary>
		/// Sets the y values in argument <paramref name="r"/>
		/// to <paramref name="y"/>.
		/// </summary>
		public void SetY( Range r, DoubleVector y )
		{
			yi_[r] = y;
			ProcessTabulatedValues();
		}

		/// <summary>
		/// Called after tabulated values are set.  Use to process tabulated 
		/// values for efficient evaulation.
		/// </summary>
		protected virtual void ProcessTabulatedValues()
		{
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Strict test, so equal neighbours fail. Zero or one element counts as increasing.
		/// </summary>
		private bool IsIncreasing( DoubleVector x )
		{
			for(int i = 0; i < x.Length-1; i++ )
			{
				if( x[i] >= x[i+1] )
					return false;
			}
			return true;
		}

		/// <summary>
		/// Throws an exception if changing the i-th element of xi_ to x would destroy
		/// the required ordering of the points.
		/// </summary>
		/// <param name="i">Index of the changed element.</param>
		/// <param name="x">New x value.</param>
		private void CheckXchange( int i, double x )
		{
			// Only the neighbours need checking because the rest is already ordered. For example,
			// with xi = [0, 1, 2] and i = 1, x must lie in (0, 2).
			if( i < xi_.Length-1 && x >= xi_[i+1] )
			{
				throw new InvalidArgumentException(
					"Input x values are not increasing in TabulatedFunction." );				
			}

			if( i > 0 && x <= xi_[i-1] )
			{
				throw new InvalidArgumentException(
					"Input x values are not increasing in TabulatedFunction." );				
			}
		}

		/// <summary>
		/// Throws an exception if changing the elements of xi_ in range r to x would destroy
		/// the required ordering of the points.
		/// </summary>
		/// <param name="r">Range of the changed elements.</param>
		/// <param name="x">New x values.</param>
		private void CheckXchange( Range r, DoubleVector x )
		{
			 if( !IsIncreasing( x ) )
			{
				throw new InvalidArgumentException( 
					"Input x values are not increasing in TabulatedFunction.");
			}

			// The first and last changed indices, with any Position in r resolved against the table.
			int first = r.Begin( xi_.Length );
			int last = first + ( r.Length( xi_.Length ) - 1 ) * r.Stride;
			if( first > 0 && x[0] <= xi_[first-1] )
			{
				throw new InvalidArgumentException(
					"Input x values are not increasing in TabulatedFunction." );				
			}

			if( last < xi_.Length-1 && x[x.Length-1] >= xi_[last+1] )
			{
				throw new InvalidArgumentException(
					"Input x values are not increasing in TabulatedFunction." );				
			}
		}
		#endregion

		#region Private constants and fields
		/// <summary>
		/// Keys shared by GetObjectData and the deserialization constructor.
		/// </summary>
		private const string XName = "X";
		private const string YName = "Y";
		protected DoubleVector xi_;
		protected DoubleVector yi_;
		#endregion
	}
}
