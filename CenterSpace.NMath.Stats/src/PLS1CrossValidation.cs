using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{

  /// <devdoc> 
  /// PLS1CrossValidation performs a cross validation study on a PLS
  /// model, and saves the
  /// results in the Results array. Each entry of the Results array
  /// is of type PLS1CrossValidationResult. Each entry holds the results of
  /// one holdout subset configuration. 
  /// 
  /// To perform a study, one first distributes the data among training subsets
  /// and their corresponding testing subsets. A predictive model is determined from
  /// the training subset. The predicted results are compute from this predicted model.
  /// Finally, comparison statistics are computed by comparing the predicted result
  /// with the results in the testing subset.
  /// 
  /// The PLS1CrossValidation constructor sets some defaults:
  /// 
  /// <list type="bullet">
  /// <item>calculator - a PLS1NipalsAlgorithm </item>
  /// <item>subsetGenerator - a LeaveOneOutSubset</item>
  /// </list>
  /// </devdoc>

  [Serializable]
  public class PLS1CrossValidation : ICloneable, ISerializable
  {
    #region Constructors

    ///<summary>Constructs a default PLS1CrossValidation object.</summary>
    public PLS1CrossValidation() : this(new LeaveOneOutSubsets())
    {
    }

    ///<summary>Constructs a PLS1CrossValidation object.</summary>
    ///<param name="subsetGenerator">A cross-validation subset generator.</param>
	  public PLS1CrossValidation(ICrossValidationSubsets subsetGenerator) 
      : this(new PLS1NipalsAlgorithm(), subsetGenerator)
    {
    }

    ///<summary>Constructs and initializes a PLS1CrossValidation object.</summary>
    ///
    ///<param name="calculator">The PLS1 calculator.</param>
    ///<param name="subsetGenerator">A cross-validation subset generator.</param>

    public PLS1CrossValidation(IPLS1Calc calculator,
      ICrossValidationSubsets subsetGenerator)
	  {
		  calculator_ = calculator;
		  subsetGenerator_ = subsetGenerator;
	  }
    
    ///<summary>Constructs a PLS1CrossValidation object by reading its state with the given
    /// serialization info and streaming context.</summary>
    ///
    ///<remarks>This constructor is required for using NMath Stats classes with
    ///.NET Remoting.</remarks>
    
    public PLS1CrossValidation(SerializationInfo si, StreamingContext ctx)
    {
      subsetGenerator_ = (ICrossValidationSubsets) si.GetValue(subsetGeneratorName_, typeof(ICrossValidationSubsets) );
      calculator_ = (IPLS1Calc) si.GetValue(calculatorName_, typeof(IPLS1Calc) );
      testingSubsets_ = (Subset[]) si.GetValue(testingSubsetsName_, typeof(Subset[]) );
      results_ = (PLS1CrossValidationResult[]) si.GetValue(resultsName_, typeof(PLS1CrossValidationResult[]) );
      averageMeanSqrError_ = si.GetDouble(averageMeanSqrErrorName_);
    }

    #endregion Constructors

    #region Properties

    ///<summary>Cross-validation results.</summary>
    ///
    ///<remarks>
    ///The array elements are of type PLS1CrossValidationResult. 
    ///</remarks>
    
    public PLS1CrossValidationResult[] Results
    {
      get
      {
        return results_;
      }
    }

    ///<summary> Holds the average of the MeanSqrErrors of each result struct
    ///in the Results array.</summary>

    public double AverageMeanSqrError
    {
      get
      {
        return averageMeanSqrError_;
      }
    }

    ///<summary> Gets/sets the IPLS1Calc to generate SEP results.</summary>
    ///<remarks>
    ///The setter performs a shallow copy, so be sure to do a deep copy to set
    ///this property.
    ///</remarks>
    
    public IPLS1Calc Calculator
    {
      get
      {
        return calculator_;
      }
      set
      {
        calculator_ = value;
      }
    }
     
    ///<summary> Gets/sets the ICrossValidationSubsets to generate training/holdout subsets.</summary>
    ///<remarks>
    ///The setter performs a shallow copy, so be sure to do a deep copy to set
    ///this property.
    ///</remarks>
    
    public ICrossValidationSubsets SubsetGenerator
    {
      get
      {
        return subsetGenerator_;
      }
      set
      {
        subsetGenerator_ = value;
      }
    }

    ///<summary>
    ///Returns true if cross validation results are good.
    ///</summary>
    ///
    ///<remarks>
    ///This method returns true if each PLS1CrossValidationResult instance in Results
    ///has IsGood returning true.
    ///</remarks>
    public bool IsGood
    {
      get
      {
        if ( results_ == null || results_.Length == 0)
        {
          return false;
        }
        // A single failing holdout result makes the whole study fail. With no results at all, the
        // study is never counted as good.
        foreach (PLS1CrossValidationResult result in results_)
        {
          if (!result.IsGood)
          {
            return false;
          }
        }
        return true;
      }
    }
    #endregion  Properties

    #region Methods

    ///<summary>Performs cross validation using this class's PLS1 calculator.</summary>
    ///
    ///<remarks>Cross validation is performed using that calculator with the specified
    ///number of components.</remarks>
    ///
    ///<param name="X">The data matrix.</param>
    ///<param name="y">The data vector</param>
    ///<param name="numComponents">The number of components for the PLS1 model.</param>

    public void DoCrossValidation(DoubleMatrix X, DoubleVector y, int numComponents)
    {
      DoCrossValidationPls1(X, y, calculator_, numComponents);
    }

    ///<summary>Performs cross validation using a PLS1 calculator that you supply.</summary>
    ///
    ///<remarks>Cross validation is performed using the <c>IPLS1Calc</c> instance that
    ///you supply with the specifed number of components.</remarks>
    ///
    ///<param name="X">The data matrix.</param>
    ///<param name="y">The data vector</param>
    ///<param name="calculator">The calculator you will use to construct the PLS1 model.</param>
    ///<param name="numComponents">The number of components for the PLS1 model.</param>

    public void DoCrossValidationPls1(DoubleMatrix X, DoubleVector y, 
      IPLS1Calc calculator, int numComponents)
    {
      // y is wrapped as a one-column matrix because the subset generator takes a matrix of
      // responses.
      DoubleMatrix M = new DoubleMatrix(y.Length, 1);
      M.Col(0)[Slice.All] = y;
      testingSubsets_ = subsetGenerator_.GetTestingSubsets(X, M);	// save testing blocks
      
      results_ = new PLS1CrossValidationResult[testingSubsets_.Length];

      // Reset here so that a repeated run does not add onto the previous total. Before any run the
      // field holds -1.
      averageMeanSqrError_ = 0;

      for ( int i = 0; i < testingSubsets_.Length; i++)
      {
        // Each fold gets its own data object, which its result keeps.
        PLS1CrossValidationData data = new PLS1CrossValidationData();
		data.SetData(X, y, testingSubsets_[i]);
        results_[i] = new PLS1CrossValidationResult(data, calculator, numComponents);       
        averageMeanSqrError_ += results_[i].MeanSqrError;
      }    
      // If the generator returns no subsets, this divides 0 by 0 and the average becomes NaN.
      averageMeanSqrError_ /= testingSubsets_.Length;
    }
    
    #endregion Methods

    #region ISerializable Members
    // serialization tags
    private const string subsetGeneratorName_ = "subsetGenerator";
    private const string calculatorName_ = "calculator";
    private const string testingSubsetsName_ = "testingSubsets";
    private const string resultsName_ = "results";
    private const string averageMeanSqrErrorName_ = "averageMeanSqrError";

    ///<exclude/>
    public virtual void GetObjectData(SerializationInfo si, StreamingContext ctx)
    {
      // These tags must match the ones read by the deserialization constructor.
      si.AddValue(subsetGeneratorName_, subsetGenerator_, typeof(ICrossValidationSubsets));
      si.AddValue(calculatorName_, calculator_, typeof(IPLS1Calc) );
      si.AddValue(testingSubsetsName_, testingSubsets_, typeof(Subset[]));
      si.AddValue(resultsName_, results_, typeof(PLS1CrossValidationResult[]));
      si.AddValue(averageMeanSqrErrorName_, averageMeanSqrError_);
    }
    #endregion

    #region ICloneable Members

    ///<summary>Creates a deep copy of this PLS1 cross validation.</summary>

    public object Clone()
    {
	    // Default construction creates a generator and a calculator that are then replaced by
	    // clones of this object's own.
	    PLS1CrossValidation newCV = new PLS1CrossValidation();     
	    newCV.subsetGenerator_ = (ICrossValidationSubsets) subsetGenerator_.Clone();
	    newCV.calculator_ = (IPLS1Calc) calculator_.Clone();

	    // The arrays are null until a cross validation has been run, so they are cloned only if
	    // present.
	    if (testingSubsets_ != null)
	    {
		    newCV.testingSubsets_ = new Subset[testingSubsets_.Length];
		    for ( int i = 0; i < newCV.testingSubsets_.Length; i++)
		    {
			    newCV.testingSubsets_[i] = (Subset)testingSubsets_[i].Clone();
		    }
	    }
	    if (results_ != null)
	    {
		    newCV.results_ = new PLS1CrossValidationResult[results_.Length];
		    for ( int i = 0; i < newCV.results_.Length; i++)
		    {
			    newCV.results_[i] = (PLS1CrossValidationResult) results_[i].Clone();
		    }
	    }
	    newCV.averageMeanSqrError_ = averageMeanSqrError_;
	    return newCV;
    }

    #endregion

    #region Data Members

    private PLS1CrossValidationResult[] results_;
    private ICrossValidationSubsets subsetGenerator_;
    private IPLS1Calc calculator_;
    private Subset[] testingSubsets_;
    private double averageMeanSqrError_ = -1.0;

    #endregion Data Members
  }
}
