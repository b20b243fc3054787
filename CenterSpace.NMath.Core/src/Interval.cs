using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
	/// <summary>
	/// Interval
	/// </summary>
	[Serializable]
	public class Interval : ICloneable, ISerializable
	{
		#region Public constructors

		/// <summary>
		/// Default constructor.
		/// </summary>
		public Interval()
		{
		}

		/// <summary>
		///	Constructs an Interval.
		/// </summary>
		/// <param name="min">The value at the interval's minimum end point.</param>
		/// <param name="max">The value at the interval's maximum end point.</param>
		/// <param name="type">The type of interval.</param>
		public Interval( double min, double max, Type type )
		{
			// Endpoints given in reverse are swapped, so min_ <= max_. For example, (3, 1) gives
			// min 1 and max 3.
			min_ = min < max ? min : max;
			max_ = (min_ == min ? max : min);
			intervalType_ = type;
		}

		#endregion

		#region Serialization members
		/// <summary>
		///	Used for deserialization.
		/// </summary>
		public Interval( SerializationInfo si, StreamingContext ctx )
		{
			// Endpoints are stored as text. They are written and parsed with the invariant culture,
			// so data reads back the same under any current culture.
			min_ = Double.Parse(si.GetString( minName), CultureInfo.InvariantCulture);
			max_ = Double.Parse(si.GetString( maxName), CultureInfo.InvariantCulture);
			intervalType_ = (Type)si.GetValue( typeName, typeof(Type) ); 
		}
		#endregion

		#region Public properties
		/// <summary> 
		/// Minimum end point of the interval.
		/// </summary>
		public double Min
		{
			get 
			{ 
				return min_; 
			}
		}

		/// <summary> 
		/// Maximum end point of the interval.
		/// </summary>
		public double Max
		{
			get 
			{ 
				return max_; 
			}
		}

		/// <summary>
		/// The type of the interval. See <see cref="Interval.Type"/>.
		/// </summary>
		public virtual Type IntervalType
		{
			get 
			{ 
				return intervalType_; 
			}
			set 
			{
				intervalType_ = value;
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Checks whether double value is in between this interval end points.
		/// </summary>
		/// <param name="x"> The value to be tested.</param>
		/// <returns>true if value is in this interval, else false.</returns>
		public bool IsIn( double x )
		{
			// When min equals max, only a Closed interval contains that point. An undefined Type
			// value contains nothing.
			switch( intervalType_ )
			{
				case Type.Open :
					return x > min_ && x < max_;

				case Type.Closed :
					return x >= min_ && x <= max_;

				case Type.OpenClosed :
					return x > min_ && x <= max_;

				case Type.ClosedOpen :
					return x >= min_ && x < max_;
				default:
					return false;
			}
		}

		/// <summary>
		/// Sets the interval end points.
		/// </summary>
		/// <param name="min"> The new minimum end point. </param>
		/// <param name="max"> The new maximum end point. </param>
		public void SetEndPoints( double min, double max)
		{
			min_ = min < max ? min : max;
			max_ = (min_ == min ? max : min);
		}

		/// <summary>
		/// Returns formatted string representation of this interval.
		/// </summary>
		/// <returns>converted this <c>Interval</c> to a <see cref="String"/></returns>
		public override string ToString()
		{
			if ( numberFormatString_ != null ) return ToString( numberFormatString_ );
			char leftBrace, rightBrace;
			switch( intervalType_ )
			{
				case Type.Open :
					leftBrace = '(';
					rightBrace = ')';
					break;

				case Type.Closed :
					leftBrace = '[';
					rightBrace = ']';
					break;

				case Type.OpenClosed :
					leftBrace = '(';
					rightBrace = ']';
					break;

				case Type.ClosedOpen :
					leftBrace = '[';
					rightBrace = ')';
					break;

				default :
					leftBrace = '(';
					rightBrace = ')';
					break;
			}
			// For example, a ClosedOpen interval from 1 to 3 prints as "[1, 3)".
			return string.Format(
				"{0}{1}, {2}{3}",
				leftBrace, min_.ToString(), max_.ToString(), rightBrace);
		}

		/// <summary>
		/// Returns formatted string representation of this interval.
		/// </summary>
		/// <param name="format">
		/// The format of the returned string. See the remarks section for
		/// <see cref="Double.ToString( string )"/>.
		/// </param>
		public string ToString( string format )
		{
			char leftBrace, rightBrace;
			switch( intervalType_ )
			{
				case Type.Open :
					leftBrace = '(';
					rightBrace = ')';
					break;

				case Type.Closed :
					leftBrace = '[';
					rightBrace = ']';
					break;

				case Type.OpenClosed :
					leftBrace = '(';
					rightBrace = ']';
					break;

				case Type.ClosedOpen :
					leftBrace = '[';
					rightBrace = ')';
					break;

				default :
					leftBrace = '(';
					rightBrace = ')';
					break;
			}
			return string.Format(
				"{0}{1}, {2}{3}",
				leftBrace, min_.ToString( format ), max_.ToString( format ),
				rightBrace );
		}
		#endregion

		#region Operators

		/// <summary>
		/// Returns true if a equals b.
		/// </summary>
		public static bool operator ==( Interval a, Interval b )
		{
			if( (object)a == null )
				return (object)b == null;

			return a.Equals( b );
		}

		/// <summary>
		/// Returns true if a is not equal to b.
		/// </summary>
		public static bool operator !=( Interval a, Interval b )
		{
			return !(a == b);
		}
		#endregion
		/// <summary>
		/// Returns true if this interval is the same as the argument.
		/// </summary>
		/// <param name="o"> <c>Object</c> to compare </param>
		/// <returns>boolean <c>this.equals(o)</c></returns>
		public override bool Equals(object o)
		{
			// The exact type must match, so a ClosedOpenInterval never equals a plain Interval
			// with the same endpoints and type.
			if (o == null || o.GetType() != GetType())
				return false;

			Interval other = (Interval)o;
			return
				other.Min == min_ &&
				other.Max == max_ &&
				other.IntervalType == intervalType_;
		}

		/// <summary>
		/// Provides a hash key.
		/// </summary>
		/// <returns>the hash key</returns>
		public override int GetHashCode()
		{
			// Built only from the fields Equals compares, so equal intervals always hash alike.
			int code = min_.GetHashCode();
			code ^= max_.GetHashCode();
			return code ^ ((int) intervalType_).GetHashCode();
		}

		/// <summary>
		/// The enumeration of the different types of Intervals.
		/// </summary>
		/// <remarks>
		/// The four <c>Interval</c> types are defined by the 
		/// <see cref="Interval.Type"/> enumeration.
		/// </remarks>
		public enum Type
		{
			/// <summary>
			/// Open interval.
			/// </summary>
			Open,
			
			/// <summary>
			/// Closed interval.
			/// </summary>		
			Closed,
			
			/// <summary>
			/// Open-Closed interval.
			/// </summary>
			OpenClosed,
			
			/// <summary>
			/// Closed-Open interval.
			/// </summary>
			ClosedOpen
		};

		#region protected members

		protected double min_;
		/// <summary>
		/// A default Interval is (0, 1) and Open, because Open is the enum's zero value. Keep Open
		/// first.
		/// </summary>
		protected double max_ = 1.0;
		protected Type intervalType_;
		private static string numberFormatString_;

		#endregion
		
		#region ICloneable Members

		public virtual object Clone()
		{
			// The endpoints are already ordered, so the constructor's swap leaves them as they
			// are.
			return new Interval( min_, max_, intervalType_ );
		}

		#endregion

		#region private members
		private const string minName = "min";
		private const string maxName = "max";
		private const string typeName = "type";
		#endregion
		#region ISerializable Members

		public virtual void GetObjectData( SerializationInfo si, StreamingContext ctx )
		{
			// Written as strings, which the deserialization constructor parses back.
			si.AddValue( minName, min_.ToString( "R", CultureInfo.InvariantCulture ) );
			si.AddValue( maxName, max_.ToString( "R", CultureInfo.InvariantCulture ) );
			si.AddValue( typeName, intervalType_, typeof(Type) ); 
		}
		#endregion
	}

	/// <summary>
	/// A closed-open double interval [a, b).
	/// </summary>
	[Serializable]
	public class ClosedOpenInterval : Interval
	{
		/// <summary>
		/// Constructs a closed-open interval.
		/// </summary>
		public ClosedOpenInterval() : this( 0.0, 1.0 ) { }

		/// <summary>
		/// Constructs a closed-open interval with the minimum value
		/// <paramref name="min"/> and the maximum value <paramref name="max"/>.
		/// </summary>
		public ClosedOpenInterval( double min, double max ) 
			: base( min, max, Type.ClosedOpen ) { }

		/// <summary>
		///	Used for deserialization.
		/// </summary>
		public ClosedOpenInterval( SerializationInfo si, StreamingContext ctx)		
			: base( si, ctx ) { }

		/// <summary>
		/// Returns <see cref="Interval.Type.ClosedOpen"/>.
		/// </summary>
		/// <remarks>
		/// This property is read-only.  Attempting to set it to another type
		/// will throw an exception.
		/// </remarks>
		public override Interval.Type IntervalType
		{
			get { return intervalType_; }
			// Setting the same type is allowed and changes nothing. Any other type throws.
			set
			{
				if ( value != IntervalType )
				{
					throw new NMathException( "Cannot change the interval type of a " +
						"ClosedOpenInterval. Use base class Interval instead." );
				}
			}
		}
		
		#region ICloneable Members

		public override object Clone()
		{
			// Returns the derived type, so Equals on a clone still sees a matching type.
			return new ClosedOpenInterval(min_, max_);
		}

		#endregion

	}
}
