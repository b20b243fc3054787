using CenterSpace.NMath.Core;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;

namespace CenterSpace.NMath.Stats
{
  /// <summary>Provides statistics for a fitted parameter in a linear regression
  /// model.</summary>
  [Serializable]
  public class LinearRegressionParameter : ICloneable, ISerializable
  {
    private const string paramIndexName_ = "paramIndex";
    private const string parameterValueName_ = "parameterValue";
    private const string degreesOfFreedomName_ = "degreesOfFreedom";
    private const string modelVarianceName_ = "modelVariance";
    private const string parameterVarianceName_ = "parameterVariance";
    private const string betaName_ = "beta";
    /// <summary>The index of the parameter.</summary>
    protected int paramIndex_;
    /// <summary>The value of the parameter.</summary>
    protected double parameterValue_;
    /// <summary>The degrees of freedom.</summary>
    protected int degreesOfFreedom_;
    /// <summary>The variance in the estimate of the model as a whole.</summary>
    protected double modelVariance_;
    /// <summary>The variance in the estimate of the parameter.</summary>
    protected double parameterVariance_;
    /// <summary>Beta coefficient for this parameter estimate.</summary>
    protected double beta_;
    #region Constructors
    /// <summary>Default constructor.</summary>
    protected LinearRegressionParameter()
    {

    }

    /// <summary>Constructs a LinearRegressionParameter for the parameter at
    /// <paramref name="paramIndex" /> in the linear model computed by
    /// <paramref name="lr" />.</summary>
    public LinearRegressionParameter( LinearRegression lr, int paramIndex )
    {
      SetRegression( lr, paramIndex );
    }

    /// <summary>Serialization Constructor.</summary>
    public LinearRegressionParameter( SerializationInfo si, StreamingContext ctx )
    {
      // Keys must match those written by GetObjectData. Subclasses read their own keys after
      // these.
      paramIndex_ = si.GetInt32( paramIndexName_ );
      parameterValue_ = si.GetDouble( parameterValueName_ );
      degreesOfFreedom_ = si.GetInt32( degreesOfFreedomName_ );
      modelVariance_ = si.GetDouble( modelVarianceName_ );
      parameterVariance_ = si.GetDouble( parameterVarianceName_ );
      beta_ = si.GetDouble( betaName_ );
    }
    #endregion Constructors

    #region Public properties

    /// <summary>Returns the beta coefficient for the parameter.</summary>
    public double Beta
    { get { return beta_; } }

    /// <summary>Returns the value of the parameter estimate.</summary>
    public double Value
    { get { return parameterValue_; } }

    /// <summary>Returns the estimated standard error for the parameter.</summary>
    public double StandardError
    { get { return Math.Sqrt( parameterVariance_ ); } }

    /// <summary>The index of the parameter as specified at object construction.</summary>
    public int ParameterIndex
    { get { return paramIndex_; } }
    #endregion Public properties

    /// <summary>Sets the regression parameter at index <paramref
    /// name="paramIndex" /> for the LinearRegression object <paramref name="lr" />.
    /// </summary>
    public void SetRegression( LinearRegression lr, int paramIndex )
    {
      paramIndex_ = paramIndex;
      // paramIndex must be a valid index into Parameters and into the rows and columns of XTXInv.
      // No range check is made here.
      parameterValue_ = lr.Parameters[paramIndex_];
      modelVariance_ = lr.Variance;
      // The variance of the estimate is the model variance times the matching diagonal entry of
      // the inverse X'X. Variance 4 and diagonal 0.25 give 1, so StandardError is 1.
      parameterVariance_ = modelVariance_ * lr.XTXInv[paramIndex_, paramIndex_];
      // These are the residual degrees of freedom used by every t-test below: 20 observations and
      // 3 parameters give 17.
      degreesOfFreedom_ = lr.NumberOfObservations - lr.NumberOfParameters;
      beta_ = lr.CalculateBeta( paramIndex );
    }

    /// <summary> Returns the confidence interval for the parameter estimate at
    /// confidence level 1 - <paramref name="alpha" />.
    /// </summary>
    public Interval ConfidenceInterval( double alpha )
    {
      TDistribution td = new TDistribution( degreesOfFreedom_ );
      // alpha is split across both tails: alpha = 0.05 takes the t quantile at 0.025, which the
      // standard error scales into the half-width.
      double halfWidth = td.InverseCDF( alpha / 2 ) * Math.Sqrt( parameterVariance_ );
      return new Interval( parameterValue_ - halfWidth, parameterValue_ +
        halfWidth, Interval.Type.Closed );
    }

    /// <summary>Returns the value of the t-statistic testing the hypothesis that
    /// the parameter is equal to <paramref name="b" />.</summary>
    public double TStatistic( double b )
    {
      // A zero parameter variance makes this infinite, or NaN when the value equals b.
      return ( parameterValue_ - b ) / StandardError;
    }

    /// <summary> Returns the p-value for the t-statistic to test the hypothesis
    /// that the parameter is equal to <paramref name="b" />.</summary>
    public double TStatisticPValue( double b )
    {
      TDistribution td = new TDistribution( degreesOfFreedom_ );
      double left_side = td.CDF( TStatistic( b ) );
      double right_side = 1.0 - left_side;
      // Two-sided p-value, twice the smaller tail: a CDF of 0.98 leaves 0.02 on the right, giving
      // 0.04.
      return ( 2 * ( right_side < left_side ? right_side : left_side ) );
    }

    /// <summary>Returns the cutoff value for the Student's t-statistic for an
    /// two-tail test for a t-test with the degrees of freedom for the linear regression
    /// model and confidence value <paramref name="alpha" />.</summary>
    public double TStatisticCriticalValue( double alpha )
    {
      TDistribution td = new TDistribution( degreesOfFreedom_ );
      // The quantile at alpha / 2 lies in the lower tail and is negative for alpha below 1, so Abs
      // gives the positive cutoff. That is about 2.09 for alpha 0.05 and 20 degrees of freedom.
      return ( Math.Abs( td.InverseCDF( alpha / 2.0 ) ) );
    }

    #region Serialization

    /// <summary>Implements <see cref="ISerializable" />.</summary>
    public virtual void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      si.AddValue( paramIndexName_, paramIndex_ );
      si.AddValue( parameterValueName_, parameterValue_ );
      si.AddValue( degreesOfFreedomName_, degreesOfFreedom_ );
      si.AddValue( modelVarianceName_, modelVariance_ );
      si.AddValue( parameterVarianceName_, parameterVariance_ );
      si.AddValue( betaName_, beta_ );
    }
    #endregion

    #region ICloneable Members

    /// <summary>Returns a copy of this LinearRegressionParameter.</summary>
    public object Clone()
    {
      // Uses the protected constructor and copies the stored numbers, so no LinearRegression is
      // needed. Subclasses hide Clone with new, so a call through a reference of this type returns
      // this type.
      LinearRegressionParameter result = new LinearRegressionParameter();
      result.paramIndex_ = paramIndex_;
      result.parameterValue_ = parameterValue_;
      result.degreesOfFreedom_ = degreesOfFreedom_;
      result.modelVariance_ = modelVariance_;
      result.parameterVariance_ = parameterVariance_;
      result.beta_ = beta_;
      return result;
    }

    /// <summary>Returns a string that represents the current object.</summary>
    public override string ToString()
    {
      string newline = Environment.NewLine;
      StringBuilder linRegParam = new StringBuilder();
      linRegParam.Append( String.Format( "Value                        : {0}", Value ) );
      linRegParam.Append( newline );
      linRegParam.Append( String.Format( "Standard Error               : {0}", StandardError ) );
      linRegParam.Append( newline );
      // Every line tests against zero, and the interval uses alpha 0.05, so it is the 95 percent
      // one.
      linRegParam.Append( String.Format( "t-Statistic for parameter = 0: {0}", TStatistic( 0.0 ) ) );
      linRegParam.Append( newline );
      linRegParam.Append( String.Format( "p-value for t-Statistic      : {0}", TStatisticPValue( 0.0 ) ) );
      linRegParam.Append( newline );
      linRegParam.Append( String.Format( "0.05 confidence interval     : {0}", ConfidenceInterval( 0.05 ) ) );
      linRegParam.Append( newline );
      linRegParam.Append( String.Format( "Beta                         : {0}", Beta ) );
      return linRegParam.ToString();
    }
    #endregion ICloneable Members
  }
}
