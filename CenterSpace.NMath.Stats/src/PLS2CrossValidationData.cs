using System;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// The training and testing sets of one PLS2 cross validation fold.
  /// </summary>
  [Serializable]
  public class PLS2CrossValidationData : ICloneable
  {
    private DoubleMatrix predictorTrainingSet_;
    private DoubleMatrix predictorTestingSet_;
    private DoubleMatrix responseTrainingSet_;
    private DoubleMatrix responseTestingSet_;

    /// <summary>Constructs an empty data object; see <see cref="SetData"/>.</summary>
    public PLS2CrossValidationData() {}

    /// <summary>
    /// Splits the rows of X and Y: the rows in testing form the testing sets, the
    /// others, in order, the training sets.
    /// </summary>
    public void SetData( DoubleMatrix X, DoubleMatrix Y, Subset testing )
    {
      int n = X.Rows;
      bool[] isTest = new bool[n];
      for ( int i = 0; i < testing.Length; i++ )
        isTest[testing[i]] = true;
      int numTest = 0;
      for ( int i = 0; i < n; i++ )
        if ( isTest[i] ) numTest++;

      predictorTestingSet_ = new DoubleMatrix( numTest, X.Cols );
      predictorTrainingSet_ = new DoubleMatrix( n - numTest, X.Cols );
      responseTestingSet_ = new DoubleMatrix( numTest, Y.Cols );
      responseTrainingSet_ = new DoubleMatrix( n - numTest, Y.Cols );
      int test = 0, train = 0;
      for ( int i = 0; i < n; i++ )
      {
        if ( isTest[i] )
        {
          predictorTestingSet_.Row( test )[Slice.All] = X.Row( i );
          responseTestingSet_.Row( test++ )[Slice.All] = Y.Row( i );
        }
        else
        {
          predictorTrainingSet_.Row( train )[Slice.All] = X.Row( i );
          responseTrainingSet_.Row( train++ )[Slice.All] = Y.Row( i );
        }
      }
    }

    /// <summary>The predictor rows used to fit the model.</summary>
    public DoubleMatrix PredictorTrainingSet { get { return predictorTrainingSet_; } }

    /// <summary>The predictor rows held out for testing.</summary>
    public DoubleMatrix PredictorTestingSet { get { return predictorTestingSet_; } }

    /// <summary>The responses used to fit the model.</summary>
    public DoubleMatrix ResponseTrainingSet { get { return responseTrainingSet_; } }

    /// <summary>The responses held out for testing.</summary>
    public DoubleMatrix ResponseTestingSet { get { return responseTestingSet_; } }

    /// <summary>The number of testing samples.</summary>
    public int NumTestingSamples { get { return responseTestingSet_.Rows; } }

    /// <summary>Creates a deep copy.</summary>
    public object Clone()
    {
      PLS2CrossValidationData clone = new PLS2CrossValidationData();
      if ( predictorTrainingSet_ != null )
      {
        clone.predictorTrainingSet_ = (DoubleMatrix)predictorTrainingSet_.Clone();
        clone.predictorTestingSet_ = (DoubleMatrix)predictorTestingSet_.Clone();
        clone.responseTrainingSet_ = (DoubleMatrix)responseTrainingSet_.Clone();
        clone.responseTestingSet_ = (DoubleMatrix)responseTestingSet_.Clone();
      }
      return clone;
    }
  }
}
