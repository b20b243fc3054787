using System;
using System.Runtime.Serialization;
using static CenterSpace.NMath.Core.NMathFunctions;

namespace CenterSpace.NMath.Core {
  /// <summary> Generates binomially distributed random numbers.
  ///
  /// <para>
  /// These are the number of heads in a coin toss over a given number of
  /// trials with a biased coin with a given probability of obtaining a head.
  /// </para>
  ///
  /// <para>
  /// This is a port of the Numerical Recipes function "bnldev".
  /// </para>
  ///
  /// </summary>
  /// <seealso cref="RandomNumberGenerator"/>
  /// <seealso cref="RandGenMWC"/>
  /// <seealso cref="RandGenGamma"/>
  /// <example>
  /// <code>
  /// RandGenBinomial binGen = new RandGenBinomial(10, 0.9);
  /// int tossCount = binGen.Next();
  /// </code>
  /// </example>
  [Serializable]
  public class RandGenBinomial : RandomNumberGenerator {
    #region Constructors

    /// <summary>
    /// Construct a <c>RandGenBinomial</c> object with a given number of
    /// trials and probability of generating a head.
    /// </summary>
    /// <param name="trials">The number of trials.</param>
    /// <param name="probability">The probability of generating a head.</param>
    public RandGenBinomial( int trials, double probability ) :
      this( trials, probability,
            new UniformRandomNumber( new RandGenMTwist().NextDouble ) ) {       
    }

    /// <summary>
    /// Construct a <c>RandGenBinomial</c> object with a given number of
    /// trials and probability of generating a head and a given seed for the
    /// underlying uniform number generator.
    /// </summary>
    /// <param name="trials">The number of trials.</param>
    /// <param name="probability">The probability of generating a head.</param>
    /// <param name="seed">The seed value for the underlying uniform random
    /// number generator.</param>
    public RandGenBinomial( int trials, double probability, int seed ) :
      this( trials, probability,
            new UniformRandomNumber( new RandGenMTwist( seed ).NextDouble ) ) {       
    }
    /// <summary>
    /// Sentinels that never match valid inputs, so the first rejection-branch call fills the
    /// caches.
    /// </summary>
    private double pold_ = -1;
    private int nold_ = - 1;

    /// <summary>
    /// Construct a <c>RandGenBinomial</c> with a given number of trials and
    /// probability of generating a head.
    /// </summary>
    /// <param name="trials">The number of trials.</param>
    /// <param name="probability">The probability of generating a head.</param>
    /// <param name="uniform">The uniform random number generator to use.</param>
    public RandGenBinomial( int trials, double probability,
                            UniformRandomNumber uniform ) : base( uniform ) {
      trials_ = trials;
      probability_ = probability;
    }

    /// <summary>
    /// Deserialize a <c>RandGenBinomial</c> object.
    /// </summary>
    public RandGenBinomial( SerializationInfo si, StreamingContext ctx ) :
      base( si, ctx ) {
      // Only trials and probability are stored; the caches come back as zero while pold_ and nold_
      // are 0, so a later call with p or trials equal to 0 would use them unset.
      trials_ = si.GetInt32( TrialsName );
      probability_ = si.GetDouble( ProbabilityName );
    }

    // default constructor mainly for cloning

    private RandGenBinomial() {}
    #endregion Constructors

    #region Random Number Generator Properties

    /// <summary>
    /// Gets the number of trials of the distribution.
    /// </summary>
    public int Trials {
      get { return trials_; }
    }

    /// <summary>
    /// Gets the probability of a success of the distribution.
    /// </summary>
    public double Probability {
      get { return probability_; }
    }
    #endregion

    #region Cloneable and Serializable interface

    /// <summary>
    /// Creates a deep copy of a <c>RandGenBinomial</c> object.
    /// </summary>
    public override object Clone() {
      RandGenBinomial result = new RandGenBinomial();
      result.trials_ = trials_;
      result.probability_ = probability_;
      result.UniformDeviateMethod = CloneUniform( rand_ );
      result.pold_ = pold_;
      result.pc_ = pc_;
      result.plog_ = plog_;
      result.pclog_ = pclog_;
      result.en_ = en_;
      result.oldg_ = oldg_;
      result.nold_ = nold_;
      return result;
    }

    /// <summary>
    /// Fills a <c>int</c> array with binomially distributed random numbers.
    /// </summary>
    public void Fill( int[] v ) {
      for ( int i = 0; i < v.Length; i++ )
        v[i] = this.Next();
    }

    /// <summary>
    /// Serialize a <c>RandGenBinomial</c> object.
    /// </summary>
    public override void GetObjectData( SerializationInfo si, StreamingContext ctx ) {
      base.GetObjectData( si, ctx );
      si.AddValue( TrialsName, trials_ );
      si.AddValue( ProbabilityName, probability_ );
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Returns an <c>int</c> type random number governed by the current
    /// binomial distribution.
    /// </summary>
    /// <remarks>
    /// Returns binomially distributed random deviates over the interval [0, 
    /// <see cref="Trials"/>].
    /// </remarks>
    public int Next() {
      // This draw is thrown away, which advances the uniform stream by one before sampling.
      rand_();
      int result;
      int j;
      double am, g, em, sq, bnl, t, y;
      // Sampling uses p <= 0.5 and mirrors the count at the end; for example, 10 trials at 0.9
      // samples at 0.1 and returns 10 minus the count.
      var p = probability_ <= 0.5 ? probability_ : 1.0 - probability_;
      am = trials_ * p;
      // Under 25 trials direct coin flips are cheap, so each trial is simulated.
      if ( trials_ < 25 ) {
        bnl = 0.0;
        for ( j = 1; j <= trials_; j++ )
          if ( rand_() < p )
            ++bnl;
      } else if ( am < 1.0 ) {
        // For small expected counts the Poisson product method is used, capped at the trial count.
        g = Math.Exp( -1.0 * am );
        t = 1.0;
        for ( j = 0; j <= trials_; j++ ) {
          t *= rand_();
          if ( t < g )
            break;
        }
        bnl = j <= trials_ ? j : trials_;
      } else {
        if ( trials_ != nold_ ) {
          en_ = trials_;
          oldg_ = GammaLn( en_ + 1.0 );
          nold_ = trials_;
        }
        if ( p != pold_ ) {
          pc_ = 1.0 - p;
          plog_ = Math.Log( p );
          pclog_ = Math.Log( pc_ );
          pold_ = p;
        }
        sq = Math.Sqrt( 2.0 * am * pc_ );
        while ( true ) {
          double angle = Math.PI * rand_();
          y = Math.Tan( angle );
          em = sq * y + am;
          // Draws outside [0, trials] are rejected so the result stays in range.
          if ( !( em < 0.0 || em >= ( en_ + 1.0 ) ) ) {
            em = Math.Floor( em );
            // The 1.2 factor keeps the comparison function above the binomial probabilities.
            t = 1.2 * sq * ( 1.0 + y * y ) *
                Math.Exp( oldg_ - GammaLn( em + 1.0 ) -
                          GammaLn( en_ - em + 1.0 ) +
                          em * plog_ + ( en_ - em ) * pclog_ );
            if ( !( rand_() > t ) )
              break;
          }
        }
        bnl = (int)em;
      }

      // p differs from probability_ only when it was mirrored, so the count is flipped back.
      if ( p != probability_ )
        result = trials_ - (int)bnl;
      else
        result = (int)bnl;

      return result;
    }

    /// <summary>
    /// Returns a double precision random binomial number.
    /// </summary>
    /// <returns>
    /// The next random binomial number as a double precision value.
    /// </returns>
    public override double NextDouble() {
      return Next();
    }
    #endregion

    #region Names for serialization
    private const string TrialsName = "Trials";
    private const string ProbabilityName = "Probability";
    #endregion

    #region Private members

    private int trials_;
    private double probability_;

    // cached members for next function
    private double pc_;
    private double plog_;
    private double pclog_;
    private double en_ ;
    private double oldg_ ;
    #endregion Private members
  }
} // end namespace CenterSpace.NMath.Core
