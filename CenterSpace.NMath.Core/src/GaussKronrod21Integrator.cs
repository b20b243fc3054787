using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;
using static CenterSpace.NMath.Core.NMathFunctions;

namespace CenterSpace.NMath.Core {
  /// <summary>
  /// Integration using Gauss-Kronrod 21 point integration rule and its 10 point
  /// Gauss subrule.
  /// </summary>
  /// <remarks>
  /// <para>
  /// The Gauss-Kronrod rule gets its 21 evaluation points by taking the 10 Gauss
  /// points and evenly inserting 11 more points. The difference between the
  /// two rules serves as an error estimate.
  /// </para>
  /// <para>
  /// This class is based on code from Numerical Recipes in C: The Art of
  /// Scientific Computing, Teukolsky et. al., Cambridge University Press, 1992,
  /// pg 149.
  /// </para>
  /// </remarks>
  public class GaussKronrod21Integrator : IIntegrator, ICloneable, ISerializable {
    protected const string relativeErrorEstimateName = "relativeErrorEstimate";
    protected const string previousEstimateName = "previousEstimate";

    ///<summary>
    /// Constructs a Gauss-Kronrod 21 integrator.
    /// </summary>
    public GaussKronrod21Integrator() {
      // The delegate is bound once here so TranslateNodesToInterval does not build a new one for
      // each node transform; the deserialization constructor chains here, so it gets the delegate
      // too.
      translate_ = Translate;
    }

    /// <summary>
    /// Constructor for deserialization.
    /// </summary>
    /// <param name="si"></param>
    /// <param name="ctx"></param>
    public GaussKronrod21Integrator( SerializationInfo si,
                                     StreamingContext ctx ) : this() {
      // Only the two result properties are restored; interval and scratch fields stay unset until
      // the next Integrate call fills them.
      relativeErrorEstimate_ = si.GetDouble( relativeErrorEstimateName );
      previousEstimate_ = si.GetDouble( previousEstimateName );
    }

    #region Properties

    /// <summary>
    /// Gets the error estimate of the last integration result.
    /// </summary>
    /// <remarks>
    /// If the last integration result was NaN then this property returns NaN.
    /// </remarks>
    public double RelativeErrorEstimate {
      get {
        return relativeErrorEstimate_;
      }
    }

    /// <summary>
    /// Gets the last integration result.
    /// </summary>
    public double PreviousEstimate {
      get {
        return previousEstimate_;
      }
    }

    #endregion Properties

    #region Cloning and Serialization

    /// <summary>
    /// Returns a deep copy.
    /// </summary>
    public virtual object Clone() {
      GaussKronrod21Integrator result = new GaussKronrod21Integrator();
      result.relativeErrorEstimate_ = this.relativeErrorEstimate_;
      result.previousEstimate_ = this.previousEstimate_;
      return result;
    }

    /// <summary>
    /// Serializes the object.
    /// </summary>
    /// <param name="si"></param>
    /// <param name="ctx"></param>
    public virtual void GetObjectData( SerializationInfo si,
                                       StreamingContext ctx ) {
      si.AddValue( relativeErrorEstimateName, relativeErrorEstimate_ );
      si.AddValue( previousEstimateName, previousEstimate_ );
    }
    #endregion

    #region NMathIntegrator members

    /// <summary>
    /// Returns the integral of <paramref name="function"/> from <paramref
    /// name="lower"/> to <paramref name="upper"/>.
    /// </summary>
    /// <param name="function">Function to evaluate.</param>
    /// <param name="lower">Lower integration limit.</param>
    /// <param name="upper">Upper integration limit.</param>
    public virtual double Integrate( OneVariableFunction function,
                                     double lower, double upper ) {
      return InitialEstimate( function, lower, upper );
    }

    /// <summary>
    /// Computes the first estimate of the integral.
    /// </summary>
    protected double InitialEstimate( OneVariableFunction function,
                                      double lower, double upper ) {
      // A reversed interval gives a negative half-length, which flips the sign of the result; the
      // error sums take its absolute value.
      intervalHalfLength_ = 0.5 * ( upper - lower );
      intervalCenter_ = 0.5 * ( upper + lower );
      functionValueAtCenter_ = function.Function( intervalCenter_ );

      // This must run before the 21-point pass: it creates functionValues_ with the 5 paired Gauss
      // sums that the Kronrod pass then extends.
      previousEstimate_ = GetGauss10PointEstimate( function );

      // Must come after the Gauss pass, since this overload appends to functionValues_ rather than
      // replacing it.
      double resultGK21 = Integrate( function, nodesGK21_, weightsGK21_ );

      // Reads the 10 paired sums and previousEstimate_ left by the two passes above, so it must
      // run last.
      GetErrorEstimates( lower, upper, resultGK21 );

      return resultGK21;
    }

    /// <summary>
    /// Computes a weighted integration of <paramref name="function"/> over the
    /// interval defined by <paramref name="intervalCenter_"/> and
    /// <paramref name="intervalHalfLength_"/> using <paramref name="nodes"/>
    /// and <paramref name="weights"/>.
    /// </summary>
    /// <remarks> These values are allocated static to save constructing them
    /// for every evaluation.</remarks>
    protected double Integrate( OneVariableFunction function,
                                DoubleVector nodes,
                                DoubleVector weights ) {
    // get function values to evaulate.
      DoubleVector xs = TranslateNodesToInterval( nodes );
      xs.Transform( function.Function );

      // store these values to create result and error estimates
      int n = functionValues_.Length;
      // Grows the 5 paired Gauss sums to 10; the Kronrod pairs go after them, matching
      // weightsGK21_, whose first 5 entries weight the Kronrod nodes and next 5 the Gauss nodes.
      functionValues_.Resize( n + xs.Length / 2 );
      // Each entry is f(c - h*x) + f(c + h*x) for one node x, since the translated vector holds
      // the negated nodes first and then the same nodes in reverse order.
      functionValues_[new Range( n, Position.End )] =
          xs[new Range( 0, xs.Length / 2 - 1 )] +
          xs[new Range( xs.Length - 1, xs.Length / 2, -1 )];

      // compute the weight sum
      double sum = weights[weights.Length - 1] * functionValueAtCenter_;
      // The last weight is the centre weight, so it is left out of the slice and was applied to
      // the centre value above.
      sum += Dot( functionValues_, weights[new Slice( 0, weights.Length - 1 )] );
      return intervalHalfLength_ * sum;
    }

    /// <summary>Computes a 10 point Gauss quadrature.</summary>
    protected double GetGauss10PointEstimate( OneVariableFunction function ) {
      DoubleVector xs = TranslateNodesToInterval( nodesG10_ );
      xs.Transform( function.Function );
      // Replaces functionValues_ outright, which drops the sums from any earlier call before the
      // Kronrod pass appends to it.
      functionValues_ = xs[new Range( 0, xs.Length / 2 - 1 )] +
                        xs[new Range( xs.Length - 1, xs.Length / 2, -1 )];
      // The 10-point rule has no centre node, so unlike the 21-point sum no centre term is added.
      return Dot( weightsG10_, functionValues_ ) * intervalHalfLength_;
    }

    protected double Translate( double x ) {
      return intervalCenter_ + intervalHalfLength_ * x;
    }

    #endregion NMathIntegrator members

    #region Error Estimates

    /// <summary>
    /// Scales absolute error to the largest value found from the
    /// <paramref name="absFunctionEstimate_"/>.
    /// </summary>
    protected double RescaleError( double error ) {
      error = Math.Abs( error );

      // Skips the power scaling when either value is zero, which also avoids dividing by zero.
      if ( absScaledFunctionEstimate_ != 0.0 && error != 0.0 ) {
        // The error is raised to the 1.5 power after scaling, then capped at the scaled estimate;
        // for example 200*error/scale = 0.01 gives a factor of 0.001.
        double scaling = Math.Pow( 200.0 * error / absScaledFunctionEstimate_,
                                   1.5 );
        if ( scaling < 1.0 ) {
          error = absScaledFunctionEstimate_ * scaling;
        } else {
          error = absScaledFunctionEstimate_;
        }
      }
      // Sets a floor of 50 machine epsilons relative to the integral of |f|, but only when that
      // product would not underflow below the smallest double.
      if ( absFunctionEstimate_ > Double.Epsilon / ( 50.0 * machineEpsilon ) ) {
        double checkError = 50 * machineEpsilon * absFunctionEstimate_;
        if ( checkError > error ) {
          error = checkError;
        }
      } return error;
    }

    #endregion Error Estimates

    #region Utility Methods

    #region Setting up Gauss-Kronrod 21-point rule

    /// <summary>
    /// Sets the first half to the negated nodes and the second half to the
    /// nodes in reverse order. This adjusts <paramref name="nodes"/> to match the
    /// current integration interval given by <paramref name="intervalCenter_"/>
    /// and <paramref name="intervalHalfLength_"/>.
    /// </summary>
    private DoubleVector TranslateNodesToInterval( DoubleVector nodes ) {
      DoubleVector nodesAdjusted = new DoubleVector( 2 * nodes.Length );
      // With 5 nodes this gives 10 points ordered -x1..-x5 followed by x5..x1, so entry i and
      // entry 9-i are mirror images.
      nodesAdjusted[new Range( 0, nodes.Length - 1 )] = -nodes;
      nodesAdjusted[new Range( nodes.Length, Position.End )] =
          nodes[new Range( Position.End, Position.Start, -1 )];
      nodesAdjusted.Transform( translate_ );
      return nodesAdjusted;
    }

    #endregion Setting up Gauss-Kronrod 21-point rule

    /// <summary>
    /// Compute error estimate before rescaling.
    /// </summary>
    private void GetErrorEstimates( double lower, double upper,
                                    double resultGK21 ) {
      DoubleVector fabs = functionValues_.Apply( AbsFunction );
      // Approximates the integral of |f|; this works on the paired sums, so it is the absolute
      // value of f(c-hx)+f(c+hx), not the sum of both absolute values.
      absFunctionEstimate_ = weightsGK21_[weightsGK21_.Length - 1] *
                             Math.Abs( functionValueAtCenter_ );
      absFunctionEstimate_ +=
          Dot( fabs, weightsGK21_[new Slice( 0, weightsGK21_.Length - 1 )] );
      absFunctionEstimate_ *= Math.Abs( intervalHalfLength_ );

      // The 21-point weights sum to 2 over [-1,1], so this is the mean value of f over the
      // interval; a zero-length interval divides by zero here.
      double mean = 0.5 * resultGK21 / intervalHalfLength_;
      // Each paired entry holds two function values, so twice the mean is subtracted from it.
      DoubleVector tmp =  functionValues_ - 2.0 * mean;
      tmp.Transform( AbsFunction );
      absScaledFunctionEstimate_ = weightsGK21_[weightsGK21_.Length - 1] *
                                     Math.Abs( functionValueAtCenter_ - mean );
      absScaledFunctionEstimate_ +=
          Dot( tmp, weightsGK21_[new Slice( 0, weightsGK21_.Length - 1 )] );
      absScaledFunctionEstimate_ *= Math.Abs( intervalHalfLength_ );
      // The error is the gap between the Gauss and Kronrod results, rescaled; despite the name it
      // is returned in absolute units, not divided by the result.
      relativeErrorEstimate_ = RescaleError( previousEstimate_ - resultGK21 );
    }

    #endregion Utility Methods

    #region protected static readonly fields

    // machine epsilon for double precision
    private static readonly double machineEpsilon = 2.2204460492503131e-16;

    protected static readonly DoubleVector nodesG10_;
    protected static readonly DoubleVector weightsG10_;

    protected static readonly DoubleVector nodesGK21_;
    protected static readonly DoubleVector weightsGK21_;

    #endregion Protected static readonly fields

    #region protected fields

    protected DoubleVector functionValues_;

    /// <summary>
    /// Stays NaN until the first integration, so reading the properties before then gives NaN.
    /// </summary>
    protected double relativeErrorEstimate_ = Double.NaN;
    protected double previousEstimate_ = Double.NaN;

    protected double intervalHalfLength_;
    protected double intervalCenter_;
    protected double functionValueAtCenter_;
    protected double absFunctionEstimate_;
    protected double absScaledFunctionEstimate_;
    private DoubleUnaryFunction translate_;
    #endregion protected fields

    #region static constructor
    static GaussKronrod21Integrator() {
      nodesG10_ = new DoubleVector(
        new double[]
        { 0.97390652851717174,
          0.86506336668898454,
          0.67940956829902441,
          0.43339539412924721,
          0.14887433898163122 } );

      weightsG10_ = new DoubleVector(
        new double[]
        { 0.066671344308688141,
          0.1494513491505806,
          0.219086362515982054,
          0.26926671930999635,
          0.29552422471475287 } );


      nodesGK21_ = new DoubleVector(
        new double[]
        { 0.99565716302580808,
          0.93015749135570822,
          0.78081772658641689,
          0.56275713466860468,
          0.29439286270146019 } );

      // The first five weights go with nodesGK21_, the next five with the Gauss nodes in nodesG10_
      // order, and the last with the centre point.
      weightsGK21_ = new DoubleVector(
        new double[]
        { 0.032558162307964725,
          0.07503967481091996,
          0.109387158802297636,
          0.13470921731147334,
          0.147739104901338491,
          0.011694638867371874,
          0.054755896574351995,
          0.0931254545836976,
          0.12349197626206584,
          0.14277593857706009,
          0.1494455540029169 } );
    }
    #endregion
  }
} // end namespace CenterSpace.NMath.Core
