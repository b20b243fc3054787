using System;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using System.Text;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats {
#region Class PLS2CrossValidation

/// <summary>
/// PLS cross-validation of a  predictor matrix <b>X</b> and a response matrix <b>Y</b>.
/// </summary> 
/// <remarks>
/// <para>
/// Cross validaton tests the robustness of a PLS model by repeatedly rebuilding 
/// the model using a subset of the data. A testing subset is removed from the X 
/// and Y data matrices to form training subsets. The training subsets are used to
/// build a model with a fixed number of components for each testing subset. 
/// To validate the PLS model, each testing subset of X is run through its associated 
/// model and the predicted Y values formed are compared to the original Y data.  
/// </para>
/// <para>
/// The cross-validation process is a draining process. In deriving Q 
/// PLS components, Q models must be derived for each left-out subset of data.
/// For small data sets this may be unimportant, but for large data sets the time 
/// increases very rapidly as the number of components increases.
/// </para>
/// <para>
/// The cross-validation proceeds in two steps: In the first step both subsets of 
/// data <b>X</b> and <b>Y</b> are divided into the number of groups for cross-validation. 
/// The division of data can be done randomly or divided into equal parts. A new pair of subsets 
/// of data is formed by removing one of the groups. The remaining data is called
/// the training subsets. The training subsets is then used to build the model by
/// extracting PLS components that represent the relationship between the subset of 
/// independent set of variables in matrix <b>X</b> and the subset of dependent 
/// variables in matrix <b>Y</b>. 
/// </para>
/// <para>
/// The second stage in cross-validation is to determine how well the PLS model
/// predicts the dependent variables. The <b>X</b> data matrix left out is then used
/// to predict the dependent variables. The error between the predicted dependent variables 
/// matrix <b>Ye</b> and the actual dependent variables matrix with the same row 
/// indices is then determined. The prediction error of this process is recorded. 
/// This step is then repeated for each group of data that
/// has been cross-validated. The average prediction error of the PLS model is calculated.
/// </para>
/// <para>
/// The number of groups for cross-validation is a user defined variable. Like 
/// the righ tnumber of PLS factors the right number of groups for cross 
/// validation provides an adeqaute substitute of the 'unknown' variables when 
/// compared with the introduction of too few groups that does not represent the 
/// complex relationships between the dependent and independent variables or too 
/// many groups which is an unreliable procedure that more reliable for replicates 
/// of smaller size.
/// </para>
/// </remarks>
[Serializable]
public class PLS2CrossValidation : ICloneable, ISerializable {
  #region Constructors

  /// <summary>
  /// Uses the field defaults: leave-one-out subsets and the NIPALS calculator.
  /// </summary>
  public PLS2CrossValidation() {}

  /// <summary>
  /// The calculator keeps its default.
  /// </summary>
  public PLS2CrossValidation(ICrossValidationSubsets subsetGenerator) {
    subsetGenerator_ = subsetGenerator;
  }

  public PLS2CrossValidation(IPLS2Calc calculator, 
    ICrossValidationSubsets subsetGenerator)
  {
    subsetGenerator_ = subsetGenerator;
    calculator_ = calculator;
  }

  public PLS2CrossValidation(
    SerializationInfo si,
    StreamingContext ctx)
  {
    subsetGenerator_ = 
      (ICrossValidationSubsets)si.GetValue(subsetGeneratorName_, typeof(ICrossValidationSubsets));
    calculator_      = (IPLS2Calc)si.GetValue(calculatorName_, typeof(IPLS2Calc));
    testingSubsets_    = (Subset[])si.GetValue(testingSubsetsName_, typeof(Subset[]));
    results_           = 
      (PLS2CrossValidationResult[])si.GetValue(resultsName_, typeof(PLS2CrossValidationResult[]));
    averageMeanSqrError_ = (DoubleVector)
      si.GetValue(averageMeanSqrErrorName_, typeof(DoubleVector));
    isGood_  = si.GetBoolean(isGoodName_);
    message_  = si.GetString(messageName_);
  }
  #endregion Constructors

  #region Properties

  public string Message { 
    get { 
      return message_; 
    } 
  }

  /// <summary>
  /// PLS cross-validation results, one for each testing subset.
  /// </summary>
  public PLS2CrossValidationResult[] Results {
    get {
      return results_;
    }
  }

  /// <summary>
  /// Mean square of the the error between the predicted and actual 
  /// Y-responses averaged over all cross-validation folds.
  /// </summary>
  public DoubleVector AverageMeanSqrError {
    get {
      return averageMeanSqrError_;
    }
  }

  /// <summary>
  /// Get or set the PLS calculator.
  /// </summary>
  public IPLS2Calc Calculator {
    get {
      return calculator_;
    }
    set {
      calculator_ = value;
    }
  }

  /// <summary>
  /// Get or set the testing-training subsets generator
  /// </summary>
  public ICrossValidationSubsets SubsetGenerator {
    get {
      return subsetGenerator_;
    }
    set {
      subsetGenerator_ = value;
    }
  }

  /// <summary>
  /// True if the regression and cross-validation were successful.
  /// </summary>
  /// <remarks>
  /// When the regression coefficients and the fit value are estimated at 
  /// zero the regression is not successful. Both the regression and 
  /// cross-validation were successful.
  /// </remarks>
  public bool IsGood {
    get {
      return isGood_;
    }
  }

  #endregion Properties

  #region Public Methods
  /// <summary>
  /// Both the subset generator and the calculator must be non-null here.
  /// </summary>
  public object Clone() {
    PLS2CrossValidation xv = new PLS2CrossValidation();
    xv.subsetGenerator_ = (ICrossValidationSubsets)subsetGenerator_.Clone();
    xv.calculator_ = (IPLS2Calc)calculator_.Clone();
    if ( testingSubsets_ != null ) {
      xv.testingSubsets_ = new Subset[testingSubsets_.Length];
      for ( int i = 0 ; i < xv.testingSubsets_.Length; i++ ) {
        xv.testingSubsets_[i] = (Subset)testingSubsets_[i].Clone();
      }
    }
    if ( results_ != null ) {
      xv.results_ = new PLS2CrossValidationResult[results_.Length];
      for ( int i = 0 ; i < xv.results_.Length; i++ ) {
        xv.results_[i] = (PLS2CrossValidationResult)results_[i].Clone();
      }
    }
    // The vector is assigned, not cloned; each run allocates a fresh one, so a later run does not
    // touch the clone's.
    xv.averageMeanSqrError_ = averageMeanSqrError_;
    xv.isGood_              = isGood_;
    xv.message_             = message_ == null ? null : String.Copy(message_);
    return xv;
  }
  /// <summary>
  /// Cross-validation 
  /// </summary>
  /// <param name="X">predictor data matrix <b>X</b></param>
  /// <param name="Y">dependent Y data matrix</param>
  /// <param name="numComponents">
  /// Number of components to be extracted, value must be less than the 
  /// minimun dimension of the x-data.
  /// </param>
  public void DoCrossValidation(
    DoubleMatrix X, 
    DoubleMatrix Y, 
    int numComponents) 
  {
    // Uses the stored calculator; the overload below accepts any calculator without storing it.
    DoCrossValidation(X, 
      Y, calculator_, numComponents);
  }

  public void DoCrossValidation(
    DoubleMatrix X, 
    DoubleMatrix Y, 
    IPLS2Calc calculator,
    int numComponents) 
  { 
    // Default successful state
    isGood_ = true;
    // Reset on every run so failures from an earlier run do not carry over.
    message_  = "Success";

    // Create data and testing subsets
    testingSubsets_ = subsetGenerator_.GetTestingSubsets(X, Y);

    // Allocate cross-validation results and data objects.
    results_ = new PLS2CrossValidationResult[testingSubsets_.Length];
    // One entry per Y column, starting at zero, summed over folds.
    averageMeanSqrError_ = new DoubleVector(Y.Cols);
    // Loop thru testing subsets
    for ( int i = 0; i < testingSubsets_.Length; i++ ) {
      // Set training and testing data, in a data object of this fold's own.
      PLS2CrossValidationData cvData  = new PLS2CrossValidationData();
      cvData.SetData(X, Y, testingSubsets_[i]);

      // Calculate regression coefficients and create results.
      results_[i] = new PLS2CrossValidationResult(cvData, calculator, numComponents);

      // Accumulate success of results.
      if ( results_[i].IsGood == false ) {
        // The first failure replaces "Success"; later ones append, e.g. "A, B".
        if ( isGood_ == true ) {
          isGood_ = false;
          message_ = results_[i].Message;
        } else {
          message_ = message_ + ", " + results_[i].Message;
        }
      }

      // Accumulate mean.
      for ( int j = 0; j < averageMeanSqrError_.Length; j++ ) {
        // Each result's MeanSqrError must have at least Y.Cols entries.
        averageMeanSqrError_[j] = averageMeanSqrError_[j] + results_[i].MeanSqrError[j];
      }
    }

    // Mean mean square error.
    for ( int j = 0; j < averageMeanSqrError_.Length; j++ ) {
      // Plain average over folds, not weighted by fold size: fold errors 2 and 4 give 3 whatever
      // their row counts.
      averageMeanSqrError_[j] =  averageMeanSqrError_[j] / testingSubsets_.Length;
    }
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public virtual void GetObjectData(SerializationInfo si, StreamingContext ctx) {
    // The declared type is passed so the value is stored and read back as the interface type.
    si.AddValue(subsetGeneratorName_, subsetGenerator_, typeof(ICrossValidationSubsets));
    si.AddValue(calculatorName_, calculator_, typeof(IPLS2Calc));
    si.AddValue(testingSubsetsName_, testingSubsets_, typeof(Subset[]));
    si.AddValue(resultsName_, results_, typeof(PLS2CrossValidationResult[]));
    si.AddValue(averageMeanSqrErrorName_, averageMeanSqrError_);
    si.AddValue(isGoodName_, isGood_);
    si.AddValue(messageName_, message_);
  }

  #endregion Public Methods

  #region Private variables

  /// <summary>
  /// These keys must match the ones read in the deserializing constructor.
  /// </summary>
  private const string subsetGeneratorName_ = "subsetGenerator";
  private const string calculatorName_ = "calculator";
  private const string testingSubsetsName_ = "testingSubsets";
  private const string resultsName_ = "results";
  private const string averageMeanSqrErrorName_ = "averageMeanSqrError";
  private const string isGoodName_ = "isGood";
  private const string messageName_ = "message";

  private Subset[] testingSubsets_;
  private PLS2CrossValidationResult[] results_;
  private DoubleVector averageMeanSqrError_;
  private bool isGood_ ;
  private string message_;

  /// <summary>
  /// Defaults used when no generator or calculator is supplied.
  /// </summary>
  private ICrossValidationSubsets subsetGenerator_ = new LeaveOneOutSubsets();
  private IPLS2Calc calculator_ = new PLS2NipalsAlgorithm();

  #endregion Private variables
} 
#endregion Class PLS2CrossValidation
}
