/*
 * Scores one cross-validation fold. The constructor fits the given calculator on the fold's
 * training sets, then takes the mean of the squared residuals on its testing sets and keeps the
 * calculator's IsGood flag and Message. Nothing changes after construction. Clone deep-copies the
 * fold data, and GetObjectData with the matching constructor round-trips the four fields.
 */
using System ;
using System.Text ;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core ;

namespace CenterSpace.NMath.Stats
{
[Serializable]
public class PLS1CrossValidationResult : ICloneable, ISerializable
{
  public PLS1CrossValidationResult( PLS1CrossValidationData data,
                                    IPLS1Calc calculator,
                                    int numComponents )
  {
    crossValidationData_ = data ;
    // Fitting must come first, because GetResiduals predicts the testing responses with this same
    // fitted calculator. IsGood and Message are likewise read only after Calculate.
    calculator.Calculate( data.PredictorTrainingSet,
                          data.ResponseTrainingSet,
                          numComponents ) ;
    isGood_ = calculator.IsGood ;
    message_ = calculator.Message ;

    DoubleVector residuals = PLS1Anova.GetResiduals( data.PredictorTestingSet,
                                                       data.ResponseTestingSet,
                                                       calculator ) ;
    double meanSquaredError = 0.0 ;
    for ( int i = 0; i < residuals.Length; i++ )
    {
      double r = residuals[i] ;
      meanSquaredError += ( r * r ) ;
    }
    // Divides by NumTestingSamples rather than residuals.Length; for example, residuals 1 and -2
    // over 2 samples give (1 + 4) / 2 = 2.5. With no samples the double division 0.0 / 0 gives
    // NaN.
    meanSqrError_ = meanSquaredError / data.NumTestingSamples ;
  }

  #region Serialization

  /// <summary>
  /// Restores the stored values under the keys GetObjectData wrote, without refitting a calculator.
  /// </summary>
  public PLS1CrossValidationResult( SerializationInfo si,
    StreamingContext ctx )
  {
    //PLS1CrossValidationResult
    crossValidationData_
      = (PLS1CrossValidationData)si.GetValue( crossValidationDataName_,
      typeof( PLS1CrossValidationData ) );
    meanSqrError_ = si.GetDouble( meanSqrErrorName_ );
    isGood_ = si.GetBoolean( isGoodName_ );
    message_ = si.GetString( messageName_ );
  }

  /// <summary>
  /// Leaves every field at its default so Clone can assign each one.
  /// </summary>
  private PLS1CrossValidationResult() { }       // for cloning

  // Data
  public PLS1CrossValidationData CrossValidationData
  {
    get
    {
      return crossValidationData_ ;
    }
  }

  public double MeanSqrError
  {
    get
    {
      return meanSqrError_ ;
    }
  }

  public bool IsGood
  {
    get
    {
      return isGood_ ;
    }
  }

  public string Message
  {
    get
    {
      return message_ ;
    }
  }

  public object Clone()
  {
    PLS1CrossValidationResult result = new PLS1CrossValidationResult() ;
    result.crossValidationData_
      = (PLS1CrossValidationData)crossValidationData_.Clone() ;
    result.meanSqrError_ = meanSqrError_ ;
    result.isGood_ = isGood_ ;
    result.message_ = string.Copy( message_ ) ;
    return result ;
  }

  public virtual void GetObjectData( SerializationInfo si,
    StreamingContext ctx )
  {
    si.AddValue( crossValidationDataName_, crossValidationData_,
      typeof( PLS1CrossValidationData ) ) ;
    si.AddValue( meanSqrErrorName_, meanSqrError_ ) ;
    si.AddValue( isGoodName_, isGood_ ) ;
    si.AddValue( messageName_, message_ ) ;
  }

  /// <summary>
  /// These keys are shared by GetObjectData and the deserializing constructor, so renaming one
  /// breaks reading stored data.
  /// </summary>
  private const string crossValidationDataName_ = "crossValidationData";
  private const string meanSqrErrorName_ = "meanSqrError";
  private const string isGoodName_ = "isGood";
  private const string messageName_ = "message";

  #endregion Serialization

  private PLS1CrossValidationData crossValidationData_ ;
  private double meanSqrError_ ;
  private bool isGood_ ;
  private string message_ ;
}

} // end namespace
