using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core {

  /// <summary>Ridder's method for calculating the derivative of a one 
  /// variable function.</summary>
  /// <remarks>
  /// <para>
  /// This is an application of Ridder's method in a table format.  For
  /// this version of Ridder's method, the step size is fixed, namely
  /// 0.1.  The level of derivative refinement occurs in columns of
  /// successively better approximations. There is an observable tradeoff
  /// by adjusting the tolerance and maximum order of the method.
  /// </para>
  /// </remarks>
  [Serializable]
  public class RiddersDifferentiator : IDifferentiator, ICloneable, ISerializable
  {
    #region Serialization

    // for serialization

    private const string OrderName = "Order";
    private const string MaximumOrderName = "MaximumOrder";
    private const string ToleranceName = "Tolerance";
    private const string ErrorName = "Error";
    private const string TableauName = "Tableau";

    #endregion


    #region Private fields

    /// <summary>
    /// The first central difference uses h = 0.1. Each later column divides h by DECREASE, so
    /// column 2 uses 0.1 / 1.96, about 0.051.
    /// </summary>
    private static double STEP_SIZE = 0.1;
    private static int DEFAULT_MAX_ORDER = 30;
    private static double DEFAULT_TOLERANCE = 1.0e-8;

    private static double DECREASE = 1.4;
    /// <summary>
    /// Static fields are initialized in textual order, so DECREASE must stay declared above this
    /// line or the product would be taken from 0.
    /// </summary>
    private static double DECREASE_SQUARED = DECREASE * DECREASE;
    /// <summary>
    /// The run stops once the diagonal changes by more than SAFE times the best error, because
    /// beyond that point rounding error grows faster than the estimate improves.
    /// </summary>
    private static int SAFE = 2;

    private DoubleMatrix tableau_;  // Ridder's method tableau
    private int maximumOrder_;        // maximum number of iterations
    private double tolerance_;        // error estimate needed to be met
    private double errorEstimate_ = double.NaN;  // current error estimate
    private int order_ = -1;          // current order of the method

    #endregion

    #region Constructors

    /// <summary>Constructs a Riddler's Differentiator with the default tolerance.</summary>
    public RiddersDifferentiator()
      : this( DEFAULT_TOLERANCE ) { }

    /// <summary>Constructs a Riddler's Differentiator with the specified tolerance.</summary>
    /// <param name="tolerance">Tolerance.</param>
    public RiddersDifferentiator( double tolerance )
      : this( tolerance, DEFAULT_MAX_ORDER ) { }

    /// <summary>Constructs a Riddler's Differentiator with the specified maximum order.</summary>
    /// <param name="maximumOrder">Maximum order.</param>
    public RiddersDifferentiator( int maximumOrder )
      : this( DEFAULT_TOLERANCE, maximumOrder ) { }

    /// <summary>Constructs a Riddler's Differentiator with the specified tolerance
    /// and maximum order.</summary>
    /// <param name="tolerance">Tolerance.</param>
    /// <param name="maximumOrder">Maximum order.</param>
    public RiddersDifferentiator( double tolerance, int maximumOrder )
    {
      tolerance_ = tolerance;
      maximumOrder_ = maximumOrder;
    }

    /// <summary>Constructs a Riddler's Differentiator from serialized data.</summary> 
    public RiddersDifferentiator( SerializationInfo si,
                                  StreamingContext ctx )
    {
      order_ = si.GetInt32( OrderName );
      maximumOrder_ = si.GetInt32( MaximumOrderName );
      tolerance_ = si.GetDouble( ToleranceName );
      errorEstimate_ = si.GetDouble( ErrorName );

      tableau_ = (DoubleMatrix) si.GetValue( TableauName,
                                             typeof( DoubleMatrix ) );
    }

    #endregion

    #region Default muation

    /// <summary>
    /// Changing this static value affects only differentiators constructed afterwards, across the
    /// whole process. Existing instances keep their own value.
    /// </summary>
    public static int DefaultMaxOrder
    {
      get
      {
        return DEFAULT_MAX_ORDER;
      }
      set
      {
        DEFAULT_MAX_ORDER = value;
      }
    }

    /// <summary>
    /// Like DefaultMaxOrder, this changes only differentiators constructed afterwards.
    /// </summary>
    public static double DefaultTolerance
    {
      get
      {
        return DEFAULT_TOLERANCE;
      }
      set
      {
        DEFAULT_TOLERANCE = value;
      }
    }

    #endregion

    #region Public properties

    /// <summary>The maximum order of the method.</summary>
    /// <value>The maximum order of the method.</value>
    /// <remarks>
    /// The maximum order is the maximum number of columns to generate in
    /// the Ridder's table.
    /// </remarks>
    public int MaximumOrder
    {
      get
      {
        return maximumOrder_;
      }
      set
      {
        maximumOrder_ = value;
      }
    }

    /// <summary>The tolerance for early termination.</summary>
    /// <value>The tolerance for early termination.</value>
    public double Tolerance
    {
      get
      {
        return tolerance_;
      }
      set
      {
        tolerance_ = value;
      }
    }

    /// <summary>Returns a reference to the Ridder's method tableau.</summary>
    /// <value>Returns a reference to the Ridder's method tableau.</value>
    public DoubleMatrix Tableau
    {
      get
      {
        // order_ is -1 until the first Differentiate call, so the tableau has no filled region
        // before then.
        if ( order_ < 1 ) return null;

        // Only the leading order_ x order_ block was filled by the last run. Entries beyond it may
        // be left over from earlier calls.
        var sl = new Slice( 0, order_ );
        return tableau_[ sl, sl ];
      }
    }

    /// <summary>Returns the current order of the method.</summary>
    /// <value>Returns the current order of the method.</value>
    public int Order
    {
      get
      {
        return order_;
      }
    }

    /// <summary>Returns the error estimate of the method.</summary>
    /// <value>Returns the error estimate of the method.</value>
    public double ErrorEstimate
    {
      get
      {
        return errorEstimate_;
      }
    }

    /// <summary>Return true if error estimate has been met.</summary>
    /// <value>Return true if error estimate has been met.</value>
    public bool ToleranceMet
    {
      get
      {
        return errorEstimate_ <= tolerance_;
      }
    }

    #endregion

    #region Public methods

    /// <summary>Creates a copy.</summary> 
    public object Clone()
    {
      // The tolerance goes through the constructor, and the maximum order set there is overwritten
      // just below.
      var newDiff = new RiddersDifferentiator( tolerance_ );
      newDiff.order_ = order_;
      newDiff.errorEstimate_ = errorEstimate_;
      newDiff.maximumOrder_ = maximumOrder_;

      if ( tableau_ == null )
      {
        newDiff.tableau_ = null;
      }
      else
      {
        newDiff.tableau_ = (DoubleMatrix) tableau_.Clone();
      }

      return newDiff;
    }

    /// <summary>Calculates the derivative of a function at a point using Ridder's
    /// method.</summary>
    /// <param name="f">Function to differentiate.</param>
    /// <param name="x">Point to calculate derivative at.</param>
    /// <returns>The derivative of the function at the given point.</returns>
    public double Differentiate( OneVariableFunction f, double x )
    {
      double h = STEP_SIZE;

      // allocate space for method's tableau
      if ( tableau_ == null )
      {
        // The tableau is kept between calls and is reallocated or resized only when MaximumOrder
        // has changed.
        tableau_ = new DoubleMatrix( maximumOrder_, maximumOrder_ );
      }
      else if ( tableau_.Rows != maximumOrder_ ||
                tableau_.Cols != maximumOrder_ )
      {
        tableau_.Resize( maximumOrder_, maximumOrder_ );
      }

      // initial guess for derivative calculation:
      tableau_[ 0, 0 ] = ( f.Function( x + h ) - f.Function( x - h ) ) /
                         ( 2.0 * h );

      // If maximumOrder_ is 1 or less, the loop below never runs, and the plain central difference
      // is returned with an error estimate of double.MaxValue.
      double ans = tableau_[ 0, 0 ];
      errorEstimate_ = double.MaxValue;

      for ( int i = 1; i < maximumOrder_; i++ )
      {
        // order_ counts the columns filled so far, and the Tableau property exposes exactly that
        // many.
        order_ = i + 1;

        h /= DECREASE;
        // initial derivative calculation for major column:
        tableau_[ 0, i ] = ( f.Function( x + h ) - f.Function( x - h ) ) /
                           ( 2.0 * h );

        // fac runs through 1.96, 3.8416 and so on. Each extrapolation step removes the next even
        // power of h from the error, just as Richardson extrapolation does.
        double fac = DECREASE_SQUARED;
        for ( int j = 1; j <= i; j++ )
        {
          // improve derivative calculations
          tableau_[ j, i ] = ( tableau_[ j - 1, i ] * fac -
                               tableau_[ j - 1, i - 1 ] ) / ( fac - 1.0 );

          fac *= DECREASE_SQUARED;

          // The error of each new entry is taken as the larger of its distances to the two entries
          // it was built from.
          var errt = Math.Max(
              Math.Abs( tableau_[ j, i ] - tableau_[ j - 1, i ] ),
              Math.Abs( tableau_[ j, i ] - tableau_[ j - 1, i - 1 ] ) );

          // Using <= means that among equal errors the most recent, most refined entry wins.
          if ( errt <= errorEstimate_ )
          {
            errorEstimate_ = errt;
            ans = tableau_[ j, i ];
          }
        }

        // A tolerance of zero or less disables early exit, so every column up to maximumOrder_ is
        // computed. Otherwise the run stops when the tolerance is met or when the diagonal grows
        // unstable.
        if ( tolerance_ > 0.0 &&
             ( Math.Abs( tableau_[ i, i ] - tableau_[ i - 1, i - 1 ] ) >
               SAFE * errorEstimate_ || errorEstimate_ <= tolerance_ ) )
        {
          return ans;
        }
      }

      return ans;
    }

    /// <summary>Compiles the state of this Differentiator and returns it.</summary> 
    /// <param name="si">A SerializationInfo to fill with data.</param>
    /// <param name="ctx">A StreamingContext specifying the source or
    /// destination.</param> 
    public virtual void GetObjectData( SerializationInfo si,
                                        StreamingContext ctx )
    {
      si.AddValue( OrderName, order_ );
      si.AddValue( MaximumOrderName, maximumOrder_ );
      si.AddValue( ToleranceName, tolerance_ );
      si.AddValue( ErrorName, errorEstimate_ );

      // The tableau is null when Differentiate has never run, and it is serialized as it stands.
      si.AddValue( TableauName, tableau_, typeof( DoubleMatrix ) );
    }

    #endregion

  }
}
