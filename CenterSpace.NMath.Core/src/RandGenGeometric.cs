using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
	/// <summary>
	///	Random number generator that produces integer random variables
	///	representing the number of uniform random variables needed for
	///  the first variable to be less than a given probability.
	/// </summary>
	[Serializable]
	public class RandGenGeometric : RandomNumberGenerator
	{
		#region Construction, Destruction, & Duplication

		/// <summary>
		/// Initializes a random number generator that produces integer random variables
		///	representing the number of uniform random variables needed for
		///  the first variable to be less than <paramref name="p"/>, the probability 
		/// parameter.
		/// <paramref name="rand"/> is a delegate to the method which will be invoked
		///	to provide uniform [0,1] random variables.
		/// </summary>
		public RandGenGeometric( double p, UniformRandomNumber rand ) 
			: base( rand )
		{
			// Assigned through P, so a negative value is rejected here too.
			P = p;
		}
		/// <summary>
		/// Initializes a random number generator that produces integer random variables
		///	representing the number of uniform random variables needed for
		///  the first variable to be less than <paramref name="p"/>, the probability 
		/// parameter.  Uses a Mersenne twister.
		/// </summary>
		public RandGenGeometric( double p ) 
			: this( p, new UniformRandomNumber( new RandGenMTwist().NextDouble )) {}

		/// <summary>
		/// Initializes a random number generator that produces integer random variables
		///	representing the number of uniform random variables needed for
		///  the first variable to be less than <paramref name="p"/>, the probability 
		/// parameter.  Uses a Mersenne twister with the provided <paramref name="seed"/>.
		/// </summary>
		public RandGenGeometric( double p, int seed ) 
			: this( p, new UniformRandomNumber( new RandGenMTwist( seed ).NextDouble )) {}

		/// <summary>
		/// Used for deserialization.
		/// </summary>
		public RandGenGeometric( SerializationInfo si, StreamingContext ctx)		
			: base( si, ctx )
		{
			// Assigned to the field directly, so the non-negative check in P is not applied to
			// stored data.
			p_ = si.GetDouble( PName_ );
		}
		#endregion

		#region Methods
		/// <summary>
		/// The probability parameter of the random variable. In other words, 
		/// this instance of <c>RandGenGeometric</c> will return integer values
		///	representing the number of random variables needed to be generated until
		///	one produces a value less then <c>P</c>.
		/// </summary>
		/// <remarks>
		/// The setter of this property throws an exception if the value is negative.
		/// </remarks>
		public double P
		{
			get
			{
				return p_;
			}
			set
			{
				if( value < 0.0 )
				{
					throw new InvalidArgumentException( "Expected non-negative probability parameter in RandGenGeometric" );
				}
				p_ = value;
			}
		}

		#endregion
		#region Overrides

		/// <summary>
		/// Duplicates this instance.
		/// </summary>
		/// <returns>A copy of this instance.</returns>
		public override object Clone()
		{
			// The copy draws from a clone of the generator instance, so the original and the clone
			// draw their own sequences.
			UniformRandomNumber r = CloneUniform( rand_ );
			return new RandGenGeometric( p_, r );
		}

		/// <summary>
		/// Returns a random number (as a double) of the distribution.
		/// </summary>
		/// <returns>A random number of this distribution.</returns>
		public override double NextDouble()
		{
			// Inverse-transform sampling. For U in (0, 1) and p in (0, 1), both logs are negative,
			// so the result is a whole number >= 0. For example, p = 0.5 and U = 0.3 give
			// floor(1.737) = 1.
			return Math.Floor(Math.Log( rand_() ) / Math.Log(1.0 - p_));
		}

		/// <summary>
		/// Returns a random number (as a double) of the distribution.
		/// </summary>
		/// <returns>A random number of this distribution.</returns>
		public double Next()
		{
			return NextDouble();
		}

		#endregion
		#region ISerializable Members

		/// <summary>
		/// Returns the serialized object data.
		/// </summary>
		public override void GetObjectData( SerializationInfo si, StreamingContext ctx )
		{
			// The base class stores its own state first, then P is added under its own key.
			base.GetObjectData( si, ctx );
			si.AddValue( PName_, p_ );
		}
		#endregion
		#region Private constants and fields
		private const string PName_ = "P";
		private double p_;
		#endregion

	}

}
