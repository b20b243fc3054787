using System;
using System.Text;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
	/// <summary>
	///	A polynomial function of one variable.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The polynomial is defined via its coefficients.
	/// The coefficients are listed in ascending order of the variable.
	/// For example, the polynomial <em>4x<sup>2</sup>  - 3x + 2 </em>
	/// has coefficient vector <c>[2, -3, 4].</c>
	/// </para>
	/// <para>
	/// Polynomial objects can be added, subtracted and multiplied, and can be
	/// divided by a scalar.
	/// For example,
	/// <code language="c#">
	/// Polynomial p = new Polynomial( new DoubleVector( new double[]{ 1, 0, 1} ) );
	/// Polynomial zero = p - p;
	/// </code>
	/// In the above example, <c>zero</c> is the zero polynomial whose
	/// coefficient vector is <c>[0]</c>.
	/// </para>
	/// </remarks>
	[Serializable]
	public class Polynomial : OneVariableFunction
	{
		#region Constructors

		/// <summary>
		/// Starts from a one-element coefficient vector, because EvaluatePoly and Degree both read
		/// the last coefficient and need at least one.
		/// </summary>
		public Polynomial()
		{
			coefficients_ = new DoubleVector( 1 );
			Init();
		}

		/// <summary>
		/// Initializes a <c>Polynomial</c> using coefficients vector <paramref name="coefficients"/>
		/// where <paramref name="coefficients"/>.<c>(i)</c> is the coefficient
		/// of <c>x^i</c>.
		/// </summary>
		/// <param name="coefficients"> <see cref="DoubleVector"/></param>
		public Polynomial( DoubleVector coefficients )
		{
			// An empty vector is rejected for the same reason: there would be no leading
			// coefficient to evaluate from.
			if ( coefficients.Length == 0 )
			{
				string msg = "Polynomial cannot be constructed from an empty " + 
					"coefficient vector.";
				throw new InvalidArgumentException( msg );
			}
			else
			{
				coefficients_ = (DoubleVector) coefficients.Clone();
				Init();
			}
		}

		/// <summary>
		/// Initializes a polynomial which interpolates the points in
		/// <paramref name="xCoord"/> and <paramref name="yCoord"/>.
		/// </summary>
		/// <param name="xCoord"> <see cref="DoubleVector"/></param>
		/// <param name="yCoord"> <see cref="DoubleVector"/></param>
		public Polynomial( DoubleVector xCoord, DoubleVector yCoord )
		{
			if ( xCoord.Length == 0 			
				|| yCoord.Length == 0 )
			{
				string msg = 
					"Polynomial cannot be constructed. No points to interpolate.";
				throw new InvalidArgumentException( msg );
			}		
		
			if ( xCoord.Length != yCoord.Length )
			{
				string msg = String.Format( 
					"Polynomial contructor: Number of x-coordinates," +
					" {0}, is not equal to the number of" +
					" y-coordinates, {1}.", 
					xCoord.Length,
					yCoord.Length );
				throw new InvalidArgumentException( msg );
			}

			// InterpCoeff overwrites its second argument in place, turning y values into
			// coefficients, so it works on a clone of yCoord.
			coefficients_ = (DoubleVector) yCoord.Clone();
			Init();
			// n points give a coefficient vector of length n. For example, points (0,1) and (1,3)
			// give [1, 2], that is 2x + 1. Repeated x values make a divided-difference denominator
			// zero, so the coefficients become infinite or NaN rather than throwing.
			InterpCoeff( xCoord, coefficients_ );
		}

		/// <summary>
		/// Initializes a <c>Polynomial</c> which interpolates <paramref name="function"/>
		/// at the points in <paramref name="xCoord"/>.
		/// </summary>
		/// <param name="xCoord"> <see cref="DoubleVector"/></param>
		/// <param name="function"> <see cref="OneVariableFunction"/></param>
		public Polynomial( DoubleVector xCoord,
			OneVariableFunction function )
		{
			if ( xCoord.Length == 0 )
			{
				string msg = "Polynomial cannot be constructed. No points to interpolate.";
				throw new InvalidArgumentException( msg );
			}

			// The sampled function values are the divided-difference input, and InterpCoeff
			// overwrites them with the coefficients.
			coefficients_ = function.Evaluate( xCoord );
			Init();
			InterpCoeff( xCoord, coefficients_ );
		}

		/// <summary>
		/// Used for deserialization.
		/// </summary>
		public Polynomial( SerializationInfo si, StreamingContext ctx)		
		{
			// Keys must match GetObjectData. Init is not called, so the saved integrator and
			// differentiator are kept. The evaluation delegate is not in the stream, so it is
			// rebound below.
			integrator_ = (IIntegrator) 
				si.GetValue( IntegratorName, typeof(IIntegrator) );
			differentiator_ = (IDifferentiator) 
				si.GetValue( DifferentiatorName, typeof(IDifferentiator) );
			coefficients_ = (DoubleVector)
				si.GetValue( CoefficientsName, typeof(DoubleVector) );
			function_ = new NMathFunctions.DoubleUnaryFunction( EvaluatePoly );
		}
		#endregion

		#region Public properties

		/// <summary>
		/// Gets and sets the coefficient vector. The coefficient at index
		/// <c>i</c> belongs to <c>x^i</c>.
		/// </summary>
		public DoubleVector Coeff
		{
			get
			{
				// Returns the field itself, so changing the returned vector changes this
				// polynomial.
				return coefficients_;
			}
			set
			{
				coefficients_ = (DoubleVector) value.Clone();
			}
		}

		/// <summary>
		/// The degree of the polynomial, ignoring trailing zero coefficients.
		/// </summary>
		public int Degree
		{
			get
			{
				// Counts trailing zeros from the top, but index 0 is never tested, so the result
				// is at least 0. For example, [2, -3, 4, 0, 0] has degree 2, and [0] has degree 0.
				int degree = coefficients_.Length - 1;
				int i = 1;
				while ( i < coefficients_.Length && coefficients_[ coefficients_.Length - i++ ] == 0.0 )
				{
					degree--;
				}
				return degree;
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Returns the antiderivative of this polynomial whose constant term is zero.
		/// </summary>
		public Polynomial AntiDerivative()
		{
			// One extra slot, with coeff[i] = c[i-1] / i. For example, [2, -3, 4] becomes [0, 2,
			// -1.5, 4/3].
			DoubleVector coeff = new DoubleVector( coefficients_.Length + 1 );
			coeff[0] = 0.0;
			for( int i = 1; i < coeff.Length; i++ )
				coeff[i] = 1.0 / i * coefficients_[i-1];
			return new Polynomial( coeff );
		}

		/// <summary>
		/// Returns a copy of this polynomial.
		/// </summary>
		public override object Clone()
		{
			// Goes through the constructor, so the copy gets a cloned coefficient vector and a
			// fresh integrator and differentiator from Init.
			return new Polynomial( coefficients_ );
		}

		/// <summary>
		/// Returns the derivative of this polynomial.
		/// </summary>
		public Polynomial Derivative()
		{
			DoubleVector coeff;
			// A constant has derivative zero. It is kept as a one-element vector because the
			// constructor rejects an empty one. Otherwise, for example, [2, -3, 4] becomes [-3,
			// 8].
			if( coefficients_.Length == 1 )
			{
				coeff = new DoubleVector( 1 );
			}
			else
			{
				coeff = new DoubleVector( coefficients_.Length - 1 );
				for( int i = 1; i < coefficients_.Length; i++ )
					coeff[i-1] = coefficients_[i] * i;
			}
			return new Polynomial( coeff );
		}

		/// <summary>
		/// Returns true if the argument is a polynomial with the same coefficients.
		/// </summary>
		public override bool Equals( object o )
		{
			// The exact type must match, so an instance of a derived class never equals a plain
			// Polynomial.
			if ( o == null || o.GetType() != GetType() )
				return false;

			Polynomial other = (Polynomial) o;
			return other.Coeff == coefficients_;
		}

		/// <summary>
		/// Provides a hash key.
		/// </summary>
		public override int GetHashCode()
		{
			return coefficients_.GetHashCode();
		}

		/// <summary>
		/// Returns the serialized object data.
		/// </summary>
		public override void GetObjectData( SerializationInfo si, StreamingContext ctx )
		{
			// These keys are read back by the deserialization constructor. Renaming one breaks
			// reading stored data.
			si.AddValue( DifferentiatorName, differentiator_, typeof(IDifferentiator) );
			si.AddValue( IntegratorName, integrator_, typeof(IIntegrator) );
			si.AddValue( CoefficientsName, coefficients_, typeof(DoubleVector) );
		}

		/// <summary>
		/// Drops the trailing zero coefficients and returns this polynomial.
		/// </summary>
		public Polynomial Reduce()
		{
			// Changes this instance and returns it. At least one coefficient always remains,
			// because Degree never goes below 0.
			coefficients_ = coefficients_[ new Slice( 0, Degree + 1 ) ];
			return this;
		}

		/// <summary>
		/// Returns a string representation of this polynomial.
		/// </summary>
		public override string ToString()
		{
			return ToString( (string) null );
		}

		/// <summary>
		/// Returns a string representation of this polynomial, formatting
		/// the coefficients with <paramref name="format"/>.
		/// </summary>
		public string ToString( string format )
		{
			StringBuilder sb = new StringBuilder();
			// Walks from the highest power down and skips zero terms. " + " goes before every term
			// except the leading one.
			for( int i = coefficients_.Length - 1; i >= 0; i-- )
			{
				if( coefficients_[i] == 0.0 )
					continue;

				if( i != Degree )
					sb.Append( " + " );

				// Without a format, a coefficient of 1 or -1 on x or a power of x is shown only as
				// its sign. A format string forces the number to be printed.
				if( i > 0 && coefficients_[i] == -1.0 && format == null )
					sb.Append( "-" );
				else if( i <= 0 || coefficients_[i] != 1.0 || format != null )
					sb.Append( coefficients_[i].ToString( format ) );

				if( i > 1 )
					sb.Append( "x^" + i );
				else if( i == 1 )
					sb.Append( "x" );
			}
			// Turns "4x^2 + -3x + 2" into "4x^2 - 3x + 2".
			sb.Replace( "+ -", "- " );
			// All coefficients are zero, so nothing was appended.
			if( sb.Length == 0 )
				sb.Append( "0" );
			return sb.ToString();
		}

		#endregion

		#region Protected and private methods

		/// <summary>
		/// Evaluates the polynomial at <paramref name="x"/> using Horner's scheme.
		/// </summary>
		protected double EvaluatePoly( double x )
		{
			// Horner's scheme. For example, [2, -3, 4] at x = 2 gives 4, then 4*2 - 3 = 5, then
			// 5*2 + 2 = 12.
			double result = coefficients_[ coefficients_.Length - 1 ];
			for( int i = coefficients_.Length - 2; i >= 0; i-- )
				result = result * x + coefficients_[i];
			return result;
		}

		/// <summary>
		/// Every constructor except deserialization calls this, and it must run after coefficients_
		/// is set.
		/// </summary>
		private void Init()
		{
			function_ = new NMathFunctions.DoubleUnaryFunction( EvaluatePoly );
			integrator_ = new PolynomialIntegrator();
			differentiator_ = new PolynomialDifferentiator();
		}

		#endregion

		#region Static arithmetic methods

		/// <summary>
		/// Named forms of the operators below. Each forwards to the matching operator.
		/// </summary>
		public static Polynomial Negate( Polynomial p )
		{
			return -p;
		}

		public static Polynomial Add( Polynomial p, Polynomial q )
		{
			return p + q;
		}

		public static Polynomial Add( double s, Polynomial p )
		{
			return s + p;
		}

		public static Polynomial Add( Polynomial p, double s )
		{
			return p + s;
		}

		public static Polynomial Subtract( Polynomial p, Polynomial q )
		{
			return p - q;
		}

		public static Polynomial Subtract( double s, Polynomial p )
		{
			return s - p;
		}

		public static Polynomial Subtract( Polynomial p, double s )
		{
			return p - s;
		}

		public static Polynomial Multiply( Polynomial p, Polynomial q )
		{
			return p * q;
		}

		public static Polynomial Multiply( double s, Polynomial p )
		{
			return s * p;
		}

		public static Polynomial Multiply( Polynomial p, double s )
		{
			return p * s;
		}

		public static Polynomial Divide( Polynomial p, double s )
		{
			return p / s;
		}

		#endregion

		#region Private static methods

		/// <summary>
		/// Interpolate using Newton's divided difference method.
		/// </summary>
		/// <param name="xCoord">x coordinates of the interpolation points</param>
		/// <param name="yCoord">y coordinates of the interpolation points</param>
		private static void InterpCoeff( DoubleVector xCoord, DoubleVector yCoord )
		{
			int i, j;
			int n = yCoord.Length - 1;

			// Newton divided differences, computed in place. After pass i, yCoord[j] for j >= i
			// holds the i-th order difference. j runs downward so that yCoord[j-1] still holds the
			// previous order when it is read.
			for( i = 1; i <= n; i++ )
				for( j = n; j >= i; j-- )
					yCoord[j] = ( yCoord[j] - yCoord[j-1])/(xCoord[j]-xCoord[j-i]);

			// Expands the Newton form into ascending monomial coefficients in place. The
			// descending inner index is part of the recurrence, so the loop order must not change.
			for( j = 1; j <= n; j++ )
				for( i = n; i >= j; i-- )
					yCoord[i-1] = yCoord[i-1] - xCoord[i-j]*yCoord[i];
		}

		#endregion

		#region Operators

		public static Polynomial operator -( Polynomial p )
		{
			return new Polynomial( -p.Coeff );
		}

		/// <summary>
		/// Two null references are equal. A null left side is never equal to a non-null right side.
		/// </summary>
		public static bool operator ==( Polynomial p, Polynomial q )
		{
			if( (object)p == null )
				return (object)q == null;

			return p.Equals( q );
		}

		public static bool operator !=( Polynomial p, Polynomial q )
		{
			return !(p == q);
		}

		public static Polynomial operator +( Polynomial p, Polynomial q )
		{
			Polynomial sum;
			// The shorter vector fills the low-order slots of a vector as long as the longer one,
			// so the two can be added elementwise.
			if( p.Coeff.Length >= q.Coeff.Length )
			{
				DoubleVector padded = new DoubleVector( p.Coeff.Length );
				padded[ new Range( 0, q.Coeff.Length - 1 ) ] = q.Coeff;
				sum = new Polynomial( padded + p.Coeff );
			}
			else
			{
				DoubleVector padded = new DoubleVector( q.Coeff.Length );
				padded[ new Range( 0, p.Coeff.Length - 1 ) ] = p.Coeff;
				sum = new Polynomial( padded + q.Coeff );
			}
			// Drops trailing zeros left by cancellation. For example, (x^2 + 1) + (-x^2) gives
			// [1], not [1, 0, 0].
			return sum.Reduce();
		}

		public static Polynomial operator +( Polynomial p, double s )
		{
			DoubleVector coeff = (DoubleVector) p.Coeff.Clone();
			coeff[0] += s;
			return new Polynomial( coeff );
		}

		public static Polynomial operator +( double s, Polynomial p )
		{
			DoubleVector coeff = (DoubleVector) p.Coeff.Clone();
			coeff[0] += s;
			return new Polynomial( coeff );
		}

		public static Polynomial operator -( Polynomial p, Polynomial q )
		{
			Polynomial difference;
			// Padding is applied to whichever operand is shorter, but p always stays the minuend,
			// so the sign is kept.
			if( p.Coeff.Length >= q.Coeff.Length )
			{
				DoubleVector padded = new DoubleVector( p.Coeff.Length );
				padded[ new Range( 0, q.Coeff.Length - 1 ) ] = q.Coeff;
				difference = new Polynomial( p.Coeff - padded );
			}
			else
			{
				DoubleVector padded = new DoubleVector( q.Coeff.Length );
				padded[ new Range( 0, p.Coeff.Length - 1 ) ] = p.Coeff;
				difference = new Polynomial( padded - q.Coeff );
			}
			return difference.Reduce();
		}

		public static Polynomial operator -( Polynomial p, double s )
		{
			DoubleVector coeff = (DoubleVector) p.Coeff.Clone();
			coeff[0] -= s;
			return new Polynomial( coeff );
		}

		public static Polynomial operator -( double s, Polynomial p )
		{
			DoubleVector coeff = -p.Coeff;
			coeff[0] += s;
			return new Polynomial( coeff );
		}

		public static Polynomial operator *( Polynomial p, Polynomial q )
		{
			// The product of lengths m and n has length m + n - 1. Both factors are padded to that
			// length so every range below stays in bounds.
			int length = p.Coeff.Length + q.Coeff.Length - 1;
			DoubleVector pPadded = new DoubleVector( length );
			pPadded[ new Range( 0, p.Coeff.Length - 1 ) ] = p.Coeff;
			DoubleVector qPadded = new DoubleVector( length );
			qPadded[ new Range( 0, q.Coeff.Length - 1 ) ] = q.Coeff;
			DoubleVector product = new DoubleVector( length );

			// At step i, p[0..i] is dotted with q[i..0], which gives the convolution sum of
			// p[k]*q[i-k]. For example, (1 + x)(1 - x) gives [1, 0, -1].
			Range pRange = new Range( Position.Start, Position.Start );
			Range qRange = new Range( Position.Start, Position.Start );
			for( int i = 0; i < product.Length; i++ )
			{
				product[i] = NMathFunctions.Dot( pPadded[ pRange ], qPadded[ qRange ] );
				// Both ranges grow by one for the next step: p runs forward and q runs backward.
				pRange.Set( Position.Start, i + 1, 1 );
				qRange.Set( i + 1, Position.Start, -1 );
			}

			Polynomial result = new Polynomial( product );
			return result.Reduce();
		}

		public static Polynomial operator *( Polynomial p, double s )
		{
			// No Reduce here, so multiplying by zero keeps the vector length, though Degree still
			// reports 0.
			return new Polynomial( p.Coeff * s );
		}

		public static Polynomial operator *( double s, Polynomial p )
		{
			return new Polynomial( p.Coeff * s );
		}

		public static Polynomial operator /( Polynomial p, double s )
		{
			return new Polynomial( p.Coeff / s );
		}

		#endregion

		#region Private constants and fields

		/// <summary>
		/// Shared key for serialization and deserialization.
		/// </summary>
		private const string CoefficientsName = "Coefficients";
		private DoubleVector coefficients_;

		#endregion
	}
}
