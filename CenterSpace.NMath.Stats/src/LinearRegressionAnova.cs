using System;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// The analysis of variance of a fitted linear regression.
  /// </summary>
  /// <remarks>
  /// With an intercept the regression sum of squares is taken about the mean of
  /// the observations and the model has p-1 degrees of freedom; without one it is
  /// taken about zero and the model has p, where p is the number of parameters.
  /// </remarks>
  [Serializable]
  public class LinearRegressionAnova : ICloneable
  {
    private double regressionSumOfSquares_;
    private double residualSumOfSquares_;
    private int modelDegreesOfFreedom_;
    private int errorDegreesOfFreedom_;

    /// <summary>
    /// Computes the analysis of variance of the given regression.
    /// </summary>
    /// <param name="lr">A fitted linear regression.</param>
    public LinearRegressionAnova( LinearRegression lr )
    {
      DoubleVector y = lr.Observations;
      DoubleVector e = lr.Residuals;
      double center = lr.HasInterceptParameter ? NMathFunctions.Mean( y ) : 0.0;
      regressionSumOfSquares_ = 0.0;
      residualSumOfSquares_ = 0.0;
      for ( int i = 0; i < y.Length; i++ )
      {
        // The fitted value is the observation less its residual.
        double d = y[i] - e[i] - center;
        regressionSumOfSquares_ += d * d;
        residualSumOfSquares_ += e[i] * e[i];
      }
      int p = lr.NumberOfParameters;
      modelDegreesOfFreedom_ = lr.HasInterceptParameter ? p - 1 : p;
      errorDegreesOfFreedom_ = lr.NumberOfObservations - p;
    }

    private LinearRegressionAnova() {}

    /// <summary>The sum of squares explained by the regression.</summary>
    public double RegressionSumOfSquares
    {
      get { return regressionSumOfSquares_; }
    }

    /// <summary>The sum of the squared residuals.</summary>
    public double ResidualSumOfSquares
    {
      get { return residualSumOfSquares_; }
    }

    /// <summary>The degrees of freedom of the model.</summary>
    public int ModelDegreesOfFreedom
    {
      get { return modelDegreesOfFreedom_; }
    }

    /// <summary>The degrees of freedom of the residuals, n - p.</summary>
    public int ErrorDegreesOfFreedom
    {
      get { return errorDegreesOfFreedom_; }
    }

    /// <summary>The residual sum of squares over its degrees of freedom.</summary>
    public double MeanSquaredResidual
    {
      get { return residualSumOfSquares_ / errorDegreesOfFreedom_; }
    }

    /// <summary>The regression sum of squares over its degrees of freedom.</summary>
    public double MeanSquaredRegression
    {
      get { return regressionSumOfSquares_ / modelDegreesOfFreedom_; }
    }

    /// <summary>The coefficient of determination, SSR / (SSR + RSS).</summary>
    public double RSquared
    {
      get { return regressionSumOfSquares_ / ( regressionSumOfSquares_ + residualSumOfSquares_ ); }
    }

    /// <summary>The F statistic of the overall regression, MSR / MSE.</summary>
    public double FStatistic
    {
      get { return MeanSquaredRegression / MeanSquaredResidual; }
    }

    /// <summary>The probability of an F statistic at least this large when all
    /// the slopes are zero.</summary>
    public double FStatisticPValue
    {
      get
      {
        FDistribution f = new FDistribution( modelDegreesOfFreedom_, errorDegreesOfFreedom_ );
        return 1.0 - f.CDF( FStatistic );
      }
    }

    /// <summary>Creates a copy of this analysis.</summary>
    public object Clone()
    {
      LinearRegressionAnova clone = new LinearRegressionAnova();
      clone.regressionSumOfSquares_ = regressionSumOfSquares_;
      clone.residualSumOfSquares_ = residualSumOfSquares_;
      clone.modelDegreesOfFreedom_ = modelDegreesOfFreedom_;
      clone.errorDegreesOfFreedom_ = errorDegreesOfFreedom_;
      return clone;
    }
  }
}
