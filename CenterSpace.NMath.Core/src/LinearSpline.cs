using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
	/// <summary>
	/// Piecewise linear spline.
	/// </summary>
	[Serializable]
	public class LinearSpline : TabulatedFunction
	{
		/// <summary>
		/// Constructs a linear spline function.
		/// </summary>
		/// <remarks>
		/// The x-y values, <c>(x[i], y[i])</c>, must be increasing and stictly increasing.
		/// Thus the points must be sorted in ascending order
		/// according to the first of the pair and there are no duplicate points.
		/// The constructor will throw an exception if this does not holds.
		/// </remarks>
		public LinearSpline( DoubleVector x, DoubleVector y ) : base( x, y )
		{
			// The base constructor has already stored and checked the table.
			function_ = new NMathFunctions.DoubleUnaryFunction( EvaluateWithLinearSpline );
		}
		/// <summary>
		/// Used for deserialization.
		/// </summary>
		public LinearSpline( SerializationInfo si, StreamingContext ctx) : base( si, ctx )
		{
			function_ = new NMathFunctions.DoubleUnaryFunction( EvaluateWithLinearSpline );
		}
		/// <summary>
		/// For Clone, which fills the table fields directly.
		/// </summary>
		protected LinearSpline()
		{
			function_ = new NMathFunctions.DoubleUnaryFunction( EvaluateWithLinearSpline );
		}
		#region ICloneable Members

		public override object Clone()
		{
			// Fields are copied directly, without the ordering checks, since the source table is
			// already valid.
			LinearSpline spline = new LinearSpline();
			spline.xi_ = (DoubleVector) this.xi_.Clone();
			spline.yi_ = (DoubleVector) this.yi_.Clone();

			spline.differentiator_ = (IDifferentiator) differentiator_.Clone();
			spline.integrator_ = (IIntegrator) integrator_.Clone();
			return spline;
		}

		#endregion

		#region ISerializable Members

		public override void GetObjectData( SerializationInfo si, StreamingContext ctx )
		{
			base.GetObjectData (si, ctx);
		}

		#endregion

		#region Private methods
		
		/// <summary>
		/// Evaluates the piecewise linear interpolant at <c>x</c>.
		/// </summary>
		/// <remarks>
		/// Values of <c>x</c> outside the tabulated range return the first or
		/// last tabulated y value.  In other words, does not extrapolate.
		/// </remarks>
		private double EvaluateWithLinearSpline( double x )
		{
			if ( x <= this.xi_[0] )
				return this.yi_[ 0 ];

			if ( x >= this.xi_[ this.xi_.Length - 1] )
				return this.yi_[ this.xi_.Length - 1 ];

			// Linear scan to the first xi_[i] >= x. x is strictly inside the table, so 1 <= i <=
			// Length-1, and the denominators are nonzero because x is strictly increasing.
			int i = 1;
			while( i < this.xi_.Length && x > this.xi_[i] )
				i++;
			// beta and alpha sum to 1. For example, xi = [0, 2, 4], yi = [0, 10, 20] and x = 3
			// give i = 2, beta = alpha = 0.5, result 15.
			double beta = ( this.xi_[i] - x ) / ( this.xi_[i] - this.xi_[i-1] );
			double alpha = ( x - this.xi_[i-1] ) / ( this.xi_[i] - this.xi_[i-1] );
			return beta * this.yi_[i-1] + alpha * this.yi_[i];
		}
		#endregion
	}
}
