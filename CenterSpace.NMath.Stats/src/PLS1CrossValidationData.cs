using System;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// The training and testing sets of one PLS1 cross validation fold.
  /// </summary>
  [Serializable]
  public class PLS1CrossValidationData : ICloneable
  {
    private DoubleMatrix predictorTrainingSet_;
    private DoubleMatrix predictorTestingSet_;
    private DoubleVector responseTrainingSet_;
    private DoubleVector responseTestingSet_;

    /// <summary>Constructs an empty data object; see <see cref="SetData"/>.</summary>
    public PLS1CrossValidationData() {}

    /// <summary>
    /// Splits the rows of X and y: the rows in testing form the testing sets, the
    /// others, in order, the training sets.
    /// </summary>
    public void SetData( DoubleMatrix X, DoubleVector y, Subset testing )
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
      responseTestingSet_ = new DoubleVector( numTest );
      responseTrainingSet_ = new DoubleVector( n - numTest );
      int test = 0, train = 0;
      for ( int i = 0; i < n; i++ )
      {
        if ( isTest[i] )
        {
          predictorTestingSet_.Row( test )[Slice.All] = X.Row( i );
          responseTestingSet_[test++] = y[i];
        }
        else
        {
          predictorTrainingSet_.Row( train )[Slice.All] = X.Row( i );
          responseTrainingSet_[train++] = y[i];
        }
      }
    }

    /// <summary>The predictor rows used to fit the model.</summary>
    public DoubleMatrix PredictorTrainingSet { get { return predictorTrainingSet_; } }

    /// <summary>The predictor rows held out for testing.</summary>
    public DoubleMatrix PredictorTestingSet { get { return predictorTestingSet_; } }

    /// <summary>The responses used to fit the model.</summary>
    public DoubleVector ResponseTrainingSet { get { return responseTrainingSet_; } }

    /// <summary>The responses held out for testing.</summary>
    public DoubleVector ResponseTestingSet { get { return responseTestingSet_; } }

    /// <summary>The number of testing samples.</summary>
    public int NumTestingSamples { get { return responseTestingSet_.Length; } }

    /// <summary>Creates a deep copy.</summary>
    public object Clone()
    {
      PLS1CrossValidationData clone = new PLS1CrossValidationData();
      if ( predictorTrainingSet_ != null )
      {
        clone.predictorTrainingSet_ = (DoubleMatrix)predictorTrainingSet_.Clone();
        clone.predictorTestingSet_ = (DoubleMatrix)predictorTestingSet_.Clone();
        clone.responseTrainingSet_ = (DoubleVector)responseTrainingSet_.Clone();
        clone.responseTestingSet_ = (DoubleVector)responseTestingSet_.Clone();
      }
      return clone;
    }
  }
}
