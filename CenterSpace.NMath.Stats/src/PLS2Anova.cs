using System;
using System.Data;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// Anova functions for multiple dependent responses
  /// in partial least squares (PLS) regression.
  /// </summary>
  /// <remarks>
  /// <para><b>Implementation Notes</b></para>
  /// <para>This implementation follows closely that in the reference.</para>
  ///
  /// <para><b>References</b></para>
  /// <list type="bullet">
  /// <item><description>
  /// Li, Bing-Yu and Lewi, Paul J. <i>Calibration Transfer of Near-Infrared
  /// Spectra by Matrix Regularization.</i> Journal of Chemometrics,
  /// 2005, volume 19, issue 9, p. 450-458
  /// </description></item>
  /// </list>
  /// </remarks>
  [Serializable]
  public class PLS2Anova : ICloneable, ISerializable
  {
    #region Properties

    /// <summary>
    /// Returns an array of the total sum of squares, where
    /// the array is parallel to the Y responses.
    /// </summary>
    public DoubleVector SumOfSquaresTotal
    {
      // Each entry is the sum of squares of one Y column, in Y column order.
      get { return ssTotal_; }
    }

    /// <summary>
    /// Returns an array of the residual sum of squares, where
    /// the array is parallel to the Y responses.
    /// </summary>
    public DoubleVector SumOfSquaresResiduals
    {
      // Each entry is the sum of squared residuals down one column of Residuals.
      get { return ssResidual_; }
    }

    /// <summary>
    /// Returns a matrix of residuals; one column for each
    /// response <i>y<sub>i</sub></i>.
    /// </summary>
    public DoubleMatrix Residuals
    {
      // Rows follow the rows of X and Y. Columns follow the Y responses.
      get { return residuals_; }
    }

    /// <summary>
    /// Returns the mean squared error of predictions, based
    /// on the Y data passed to the constructor, and the
    /// model predictions,
    /// <c>ssResidual_/numSamples_</c>.
    /// </summary>
    public DoubleVector MeanSqrErrorPrediction
    {
      get
      {
        // Lazy.
        if ( meanSqrErrorPrediction_ == null )
        {
          // Computed once and cached. The cached value is also serialized and cloned when present.
          // It divides by the sample count N, not by the degrees of freedom.
          meanSqrErrorPrediction_ = ssResidual_ / numSamples_;
        }

        return meanSqrErrorPrediction_;
      }
    }

    /// <summary>
    /// Returns the square root of the mean squared error of predictions, based
    /// on the Y data passed to the constructor, and the
    /// model predictions,
    /// <c>ssResidual_/numSamples_</c>.
    /// </summary>
    public DoubleVector RootMeanSqrErrorPrediction
    {
      get
      {
        // The root is recomputed on every call from the cached mean squared error.
        DoubleVector mseq = MeanSqrErrorPrediction;
        DoubleVector result = new DoubleVector( mseq.Length );

        for ( int i = 0; i < mseq.Length; i++ )
        {
          result[i] = System.Math.Sqrt( mseq[i] );
        }

        return result;
      }
    }


    /// <summary>
    /// Returns the degrees of freedom,
    /// <c>numSamples_ - numComponents_ - 1</c>.
    /// </summary>
    public int DegreesOfFreedom
    {
      // For example, 20 samples and 3 components give 20 - 3 - 1 = 16. With N <= components + 1
      // this is zero or negative.
      get { return numSamples_ - numComponents_ - 1; }
    }


    /// <summary>
    /// Returns an array of the standard error of the
    /// regression, where the array is parallel to the Y responses.
    /// </summary>
    public DoubleVector StandardError
    {
      get
      {
        // This divides by the degrees of freedom rather than N, so it differs from
        // RootMeanSqrErrorPrediction. A zero or negative degree count yields infinity or NaN
        // entries.
        DoubleVector result = ssResidual_ / DegreesOfFreedom;

        for ( int i = 0; i < result.Length; i++ )
        {
          result[i] = System.Math.Sqrt( result[i] );
        }

        return result;
      }
    }


    /// <summary>
    /// Returns an array of the coefficients of determination, or
    /// <i>R<sup>2</sup></i>, where the array is parallel to the Y responses.
    /// </summary>
    public DoubleVector CoefficientOfDetermination
    {
      get
      {
        // The values are computed at construction time, per response, as 1 - SSres/SStotal.
        return rSquared_;
      }
    }

    #endregion Properties

    #region Methods

    #region Constructor

    /// <summary>
    /// Constructs given a PLS2 object.
    /// </summary>
    public PLS2Anova( PLS2 pls )
    {
      // All results except the mean squared error are computed eagerly here from the PLS2 fit.
      Initialize( pls );
    }

    #endregion Constructor

    #region ISerializable Memebers

    // De-serialization constructor.
    /// <summary>
    /// Deserializes an <c>PLS2Anova</c> from stream.
    /// </summary>
    /// <param name="si">Serialization information object.</param>
    /// <param name="ctx">Stream context object.</param>
    [CLSCompliant( false )]
    public PLS2Anova( SerializationInfo si, StreamingContext ctx )
    {
      // The keys must match GetObjectData.
      residuals_ = (DoubleMatrix)si.GetValue( residualsName_,
        typeof( DoubleMatrix ) );

      ssTotal_ = (DoubleVector)si.GetValue( ssTotalName_, typeof( DoubleVector ) );

      ssResidual_ = (DoubleVector)si.GetValue( ssResidualName_,
        typeof( DoubleVector ) );

      rSquared_ = (DoubleVector)si.GetValue( rSquaredName_,
        typeof( DoubleVector ) );

      numSamples_ = si.GetInt32( numSamplesName_ );

      numComponents_ = si.GetInt32( numComponentsName_ );

      // This may be null if the lazy value was never computed before serializing. The property
      // then computes it on demand.
      meanSqrErrorPrediction_ = (DoubleVector)si.GetValue(
        meanSqrErrorPredictionName_, typeof( DoubleVector ) );

    }


    /// <summary>
    /// Serializes an <c>PLS2Anova</c>.
    /// </summary>
    /// <param name="si">Serialization information object.</param>
    /// <param name="ctx">Stream context object.</param>
    [CLSCompliant( false )]
    public virtual void GetObjectData( SerializationInfo si,
      StreamingContext ctx )
    {
      si.AddValue( residualsName_, residuals_, typeof( DoubleMatrix ) );
      si.AddValue( ssTotalName_, ssTotal_ );
      si.AddValue( ssResidualName_, ssResidual_ );
      si.AddValue( rSquaredName_, rSquared_ );
      si.AddValue( numSamplesName_, numSamples_ );
      si.AddValue( numComponentsName_, numComponents_ );
      // The type is passed explicitly so a null, still uncomputed, value can be stored.
      si.AddValue( meanSqrErrorPredictionName_, meanSqrErrorPrediction_, typeof( DoubleVector ) );
    }

    #endregion ISerializable Memebers

    #region ICloneable Memebers

    /// <summary>
    /// Returns a deep copy of this <c>PLS2Anova</c>.
    /// </summary>
    public Object Clone()
    {
      // The private constructor skips Initialize, so no recomputation from a PLS2 happens. Every
      // field is copied below.
      PLS2Anova cloned = new PLS2Anova();
      cloned.residuals_ = (DoubleMatrix)residuals_.Clone();
      cloned.ssTotal_ = (DoubleVector)ssTotal_.Clone();
      cloned.ssResidual_ = (DoubleVector)ssResidual_.Clone();
      cloned.rSquared_ = (DoubleVector)rSquared_.Clone();
      cloned.numSamples_ = numSamples_;
      cloned.numComponents_ = numComponents_;
      // The lazy value is copied only if it was already computed. Otherwise the clone computes it
      // on its own first access.
      if ( meanSqrErrorPrediction_ != null )
      {
        cloned.meanSqrErrorPrediction_ = (DoubleVector)meanSqrErrorPrediction_.Clone();
      }

      return cloned;
    }
    #endregion ICloneable Memebers

    #region Private Methods

    private PLS2Anova()
    {
    }

    /// <summary>
    /// Fills in the anova table.
    /// </summary>
    private void Initialize( PLS2 pls )
    {
      // y's total sum of squares
      numSamples_ = pls.Y.Rows;
      // numComponents_ is kept only for DegreesOfFreedom.
      numComponents_ = pls.NumComponents;
      ssTotal_ = NMathFunctions.SumOfSquares( pls.Y );
      // The residuals must come before the residual sum of squares, which is computed from them.
      residuals_ = GetResiduals( pls.X, pls.Y, pls.Calculator );
      ssResidual_ = GetSumOfSquaresResiduals( residuals_ );
      // R squared is per response. For example, with SStotal 50 and SSres 5, R squared is 1 - 5/50
      // = 0.9. A response with zero total sum of squares yields a non-finite value.
      rSquared_ = 1 - ssResidual_ / ssTotal_;

    }

    // Called to get the residuals. Internal for testing purposes.
    internal static DoubleMatrix GetResiduals( DoubleMatrix X,
      DoubleMatrix Y, IPLS2Calc calculator )
    {
      // Y is q X n
      DoubleMatrix result = new DoubleMatrix( X.Rows, Y.Cols );

      // Each sample is predicted on its own from its X row. The result has one row per X row and
      // one column per Y column, so X and Y must have the same row count.
      for ( int i = 0; i < X.Rows; i++ )
      {
        DoubleVector prediction = calculator.Predict( X.Row( i ) );
        // Each residual is observed minus predicted, so positive values mean the model
        // under-predicts.
        result.Row( i )[Slice.All] = Y.Row( i ) - prediction;
      }

      return result;
    }

    // Internal for testing purposes.
    internal static DoubleVector GetSumOfSquaresResiduals(
      DoubleMatrix residuals )
    {
      DoubleVector result = new DoubleVector( residuals.Cols );

      // One sum per response column. Over zero rows the sum is 0.
      for ( int i = 0; i < residuals.Cols; i++ )
      {
        double ss = 0;
        for ( int j = 0; j < residuals.Rows; j++ )
        {
          double yi = residuals[j, i];
          double add = yi * yi;
          ss += add;
        }

        result[i] = ss;
      }

      return result;
    }

    #endregion Private Methods

    #endregion Methods

    #region Fields

    // Equals to Y - Y*(hat).
    private DoubleMatrix residuals_;
    private DoubleVector ssTotal_;
    private DoubleVector ssResidual_;
    private DoubleVector rSquared_;
    private int numSamples_;      // N = rows in X.
    private int numComponents_;

    private const String residualsName_ = "residuals";
    private const String ssTotalName_ = "ssTotal";
    private const String ssResidualName_ = "ssResidual";
    private const String rSquaredName_ = "rSquared";
    private const String numSamplesName_ = "numSamples";
    private const String numComponentsName_ = "numComponents";

    // Maintained in a lazy on demand property
    private DoubleVector meanSqrErrorPrediction_ = null;
    private const String meanSqrErrorPredictionName_ = "meanSqrErrorPrediction";
    #endregion Fields
  }
}
