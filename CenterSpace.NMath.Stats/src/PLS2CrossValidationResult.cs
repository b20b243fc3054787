using System;
using System.Runtime.Serialization;
using System.Text;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// Contains results of a cross validation analysis.
  /// </summary>
  [Serializable]
  public class PLS2CrossValidationResult : ICloneable, ISerializable
  {
    // Serialization constants.
    //
    const string crossValidationDataName_ = "crossValidationData";
    const string meanSqrErrorName_ = "meanSqrError";
    const string isGoodName_ = "isGood";
    const string messageName_ = "message";

    private PLS2CrossValidationData crossValidationData_;
    private DoubleVector meanSqrError_;
    private bool isGood_;
    private string message_;

    #region Constructors

    /// <summary>Constructs a new cross validation result.
    /// </summary>
    /// <param name="data">A PLS2CrossValidationData object.</param>
    /// <param name="calculator">A IPLS2Calc object, which will be used to perform the
    /// calculation.</param>
    /// <param name="numComponents">The number of PLS components to compute. </param>
    public PLS2CrossValidationResult( PLS2CrossValidationData data, IPLS2Calc calculator,
      int numComponents )
    {
      // The data is stored by reference, not copied.
      crossValidationData_ = data;

      // The model is fitted on the training sets only, so the error measured below comes from
      // samples the fit never saw.
      calculator.Calculate( data.PredictorTrainingSet, data.ResponseTrainingSet,
        numComponents );
      // The status and message are copied right after fitting, before the calculator is used for
      // prediction, so they describe this fit.
      isGood_ = calculator.IsGood;
      message_ = calculator.Message;

      // Compute mean squared error for each factors
      //
      DoubleMatrix residuals = 
        PLS2Anova.GetResiduals( data.PredictorTestingSet,
          data.ResponseTestingSet,
          calculator );
      meanSqrError_ = PLS2Anova.GetSumOfSquaresResiduals( residuals );
      // Each entry is a sum of squared residuals for one response column; dividing by the number
      // of testing samples turns it into that column's mean squared error. For example, a sum of
      // 12.0 over 4 test samples gives 3.0. A zero testing-sample count divides by zero.
      for ( int i = 0; i < meanSqrError_.Length; ++i )
        meanSqrError_[ i ] /= data.NumTestingSamples;
    }
    #endregion

    /// <summary>Constructs a new cross validation result from serialized data.
    /// </summary>
    /// <param name="si">A SerializationInfo object.</param>
    /// <param name="ctx">A StreamingContext object.</param>
    public PLS2CrossValidationResult( SerializationInfo si, StreamingContext ctx )
    {
      // Field names must match the constants written in GetObjectData; renaming a constant breaks
      // reading previously serialized streams.
      crossValidationData_ = (PLS2CrossValidationData)
        si.GetValue( crossValidationDataName_, typeof( PLS2CrossValidationData ) );

      meanSqrError_ = (DoubleVector)si.GetValue( meanSqrErrorName_, typeof( DoubleVector ) );

      isGood_ = si.GetBoolean( isGoodName_ );
      message_ = si.GetString( messageName_ );
    }

    // hide default constructor
    //
    private PLS2CrossValidationResult() { }

    #region Public Properties
    /// <summary>The cross validation data that this object is the result of.</summary>
    /// <value>A PLS2CrossValidationData object.</value>
    public PLS2CrossValidationData CrossValidationData
    {
      get { return crossValidationData_; }
    }

    /// <summary>Mean squared error.</summary>
    /// <value>A DoubleVector object containing the mean squared error of the models.</value>
    public DoubleVector MeanSqrError
    {
      get { return meanSqrError_; }
    }

    /// <summary>True if the calculations resulted in a good model.</summary>
    /// <value>True if the most recent calculations resulted in a good models.</value>
    /// <remarks>Some calculation methods will fail to return a model for certain inputs.</remarks>
    public bool IsGood
    {
      get { return isGood_; }
    }

    /// <summary>Message generated from the underlying calculation routine.</summary>
    /// <value>A message pertaining to the calculations that resulted in the models.</value>
    public string Message
    {
      get { return message_; }
    }
    #endregion

    #region Clone

    /// <summary>Creates a copy of the cross validation result object.</summary>
    /// <returns>New PLS2CrossValidationResult object that is a copy of <c>this</c> object.</returns>
    public object Clone()
    {
      // The private parameterless constructor skips fitting, so Clone can fill the fields
      // directly.
      PLS2CrossValidationResult result = new PLS2CrossValidationResult();

      // Deep copies, so changing the clone's data or error vector leaves this object's values
      // unchanged.
      result.crossValidationData_ = (PLS2CrossValidationData)crossValidationData_.Clone();
      result.meanSqrError_ = (DoubleVector)meanSqrError_.Clone();

      result.isGood_ = isGood_;
      // String.Copy throws on null, so cloning needs a non-null message.
      result.message_ = String.Copy( message_ );

      return result;
    }
    #endregion

    #region Serialization

    /// <summary>Adds PLS2CrossValidationResult object to serialization stream.</summary>
    /// <param name="si">A SerializationInfo object.</param>
    /// <param name="ctx">A StreamingContext object.</param>
    public virtual void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      si.AddValue( crossValidationDataName_, crossValidationData_,
        typeof( PLS2CrossValidationData ) );
      si.AddValue( meanSqrErrorName_, meanSqrError_ );
      si.AddValue( isGoodName_, isGood_ );
      si.AddValue( messageName_, message_ );
    }
    #endregion
  }
}
