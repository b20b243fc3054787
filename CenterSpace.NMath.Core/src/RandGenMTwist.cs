using System;
using System.Runtime.Serialization;
using System.Threading;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// Uniform random number engine using the Mersenne Twister algorithm
  /// (MT19937, period 2^19937 - 1).
  /// </summary>
  /// <remarks>
  /// <see cref="NextDouble"/> returns values in the open interval (0,1), as every
  /// distribution built on this engine expects. The engine is its own
  /// <see cref="RandomNumberGenerator.UniformDeviateMethod"/>, so
  /// <see cref="RandomNumberGenerator.Reset(int)"/> finds its <c>Initialize</c> methods.
  /// </remarks>
  [Serializable]
  public class RandGenMTwist : RandomNumberGenerator
  {
    #region Constants

    private const int N = 624;
    private const int M = 397;
    private const uint MATRIX_A = 0x9908b0dfU;
    private const uint UPPER_MASK = 0x80000000U;
    private const uint LOWER_MASK = 0x7fffffffU;

    // Keys for serialized data.
    private const string StateName = "State";
    private const string IndexName = "Index";

    #endregion

    #region Instance data and Constructors

    private uint[] mt_ = new uint[N];
    private int mti_;

    /// <summary>
    /// Counts the engines seeded from the clock, so that two engines made within one clock tick
    /// still get different seeds.
    /// </summary>
    private static int seedCount_;

    /// <summary>
    /// Constructs a Mersenne Twister seeded from the system clock.
    /// </summary>
    public RandGenMTwist()
    {
      Initialize();
      this.UniformDeviateMethod = new UniformRandomNumber( this.NextDouble );
    }

    /// <summary>
    /// Constructs a Mersenne Twister with the given seed. The same seed gives the same sequence.
    /// </summary>
    /// <param name="seed">The seed.</param>
    public RandGenMTwist( int seed )
    {
      Initialize( seed );
      this.UniformDeviateMethod = new UniformRandomNumber( this.NextDouble );
    }

    /// <summary>
    /// Constructs a RandGenMTwist from serialized data. The generator continues where the
    /// serialized one stood.
    /// </summary>
    /// <param name="si">Serialization info.</param>
    /// <param name="ctx">Streaming context.</param>
    public RandGenMTwist( SerializationInfo si, StreamingContext ctx )
    {
      mt_ = (uint[]) si.GetValue( StateName, typeof( uint[] ) );
      mti_ = si.GetInt32( IndexName );
      this.UniformDeviateMethod = new UniformRandomNumber( this.NextDouble );
    }

    #endregion

    #region Seeding

    /// <summary>
    /// Seeds the generator from the system clock.
    /// </summary>
    public void Initialize()
    {
      Initialize( unchecked( (int) DateTime.Now.Ticks + 7919 * Interlocked.Increment( ref seedCount_ ) ) );
    }

    /// <summary>
    /// Seeds the generator with the given seed.
    /// </summary>
    /// <param name="seed">The seed.</param>
    public void Initialize( int seed )
    {
      mt_[0] = unchecked( (uint) seed );
      for ( mti_ = 1; mti_ < N; mti_++ )
      {
        mt_[mti_] = unchecked( 1812433253U * ( mt_[mti_ - 1] ^ ( mt_[mti_ - 1] >> 30 ) ) + (uint) mti_ );
      }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Returns a copy that continues with the same sequence as this generator, independently of
    /// it.
    /// </summary>
    /// <returns>A deep copy of the instance.</returns>
    public override object Clone()
    {
      RandGenMTwist copy = (RandGenMTwist) MemberwiseClone();
      copy.mt_ = (uint[]) mt_.Clone();
      copy.UniformDeviateMethod = new UniformRandomNumber( copy.NextDouble );
      return copy;
    }

    /// <summary>
    /// Returns a random number uniformly distributed on the open interval (0,1).
    /// </summary>
    /// <returns>A random number in (0,1).</returns>
    public override double NextDouble()
    {
      // (k + 0.5) / 2^32 for a 32-bit k lies strictly between 0 and 1.
      return ( NextUInt() + 0.5 ) * ( 1.0 / 4294967296.0 );
    }

    /// <summary>
    /// Returns a random integer that is at least <paramref name="lo"/> and less than
    /// <paramref name="hi"/>, or <paramref name="lo"/> when <paramref name="hi"/> equals it.
    /// </summary>
    /// <param name="lo">Inclusive lower bound.</param>
    /// <param name="hi">Exclusive upper bound.</param>
    /// <returns>A random integer.</returns>
    public int Next( int lo, int hi )
    {
      return lo + (int) ( NextDouble() * ( (long) hi - lo ) );
    }

    /// <summary>
    /// Serializes the state of the generator.
    /// </summary>
    /// <param name="si">Serialization info.</param>
    /// <param name="ctx">Streaming context.</param>
    public override void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      // The engine delegate points at this object, so only the state is written and the
      // deserialization constructor binds the delegate again.
      si.AddValue( StateName, mt_, typeof( uint[] ) );
      si.AddValue( IndexName, mti_ );
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Returns the next tempered 32-bit output of MT19937.
    /// </summary>
    private uint NextUInt()
    {
      uint y;

      if ( mti_ >= N )
      {
        // Generates the next N words at once.
        int kk;
        for ( kk = 0; kk < N - M; kk++ )
        {
          y = ( mt_[kk] & UPPER_MASK ) | ( mt_[kk + 1] & LOWER_MASK );
          mt_[kk] = mt_[kk + M] ^ ( y >> 1 ) ^ ( ( y & 1U ) * MATRIX_A );
        }
        for ( ; kk < N - 1; kk++ )
        {
          y = ( mt_[kk] & UPPER_MASK ) | ( mt_[kk + 1] & LOWER_MASK );
          mt_[kk] = mt_[kk + ( M - N )] ^ ( y >> 1 ) ^ ( ( y & 1U ) * MATRIX_A );
        }
        y = ( mt_[N - 1] & UPPER_MASK ) | ( mt_[0] & LOWER_MASK );
        mt_[N - 1] = mt_[M - 1] ^ ( y >> 1 ) ^ ( ( y & 1U ) * MATRIX_A );

        mti_ = 0;
      }

      y = mt_[mti_++];

      // Tempering.
      y ^= ( y >> 11 );
      y ^= ( y << 7 ) & 0x9d2c5680U;
      y ^= ( y << 15 ) & 0xefc60000U;
      y ^= ( y >> 18 );

      return y;
    }

    #endregion
  }
}
