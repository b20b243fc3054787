namespace CenterSpace.NMath.Stats {

using System;
using System.Data;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

/// <summary>
/// 
/// Performs the NIPALS algorithm for single response PLS linear regression
///
/// </summary>
[Serializable]
public class PLS1NipalsAlgorithm : IPLS1Calc, ICloneable, ISerializable {

  /// <summary>
  /// 
  /// Standard serialization constructor.
  ///
  /// </summary>
  /// <param name="si">
  /// The object that holds the serialized data.
  /// </param>
  /// <param name="ctx">
  /// Context information about the source of the serialized stream.
  /// </param>
  public PLS1NipalsAlgorithm(SerializationInfo si, StreamingContext ctx) {
    // Fields are read back under the same isGood_ condition that GetObjectData used to write them.
    // Both methods must change together.
    message_ = si.GetString(messageName_);
    isGood_ = si.GetBoolean(isGoodName_);
    if (isGood_) {
      W_ = (DoubleMatrix)si.GetValue(WName_, typeof(DoubleMatrix));
      P_ = (DoubleMatrix)si.GetValue(PName_, typeof(DoubleMatrix));
      T_ = (DoubleMatrix)si.GetValue(TName_, typeof(DoubleMatrix));
      b_ = (DoubleVector)si.GetValue(bName_, typeof(DoubleVector));
      responseMean_ = si.GetDouble(responseMeanName_);
      predictorMean_ = 
          (DoubleVector)si.GetValue(predictorMeanName_, typeof(DoubleVector));
      numPredictorVars_ = si.GetInt32(numPredictorVarsName_);
      numSamples_ = si.GetInt32(numSamplesName_);   
      numComponents_ = si.GetInt32(numComponentsName_);   
    }  
  }


  /// <summary>
  /// Returns true if the calculation was good.
  /// </summary>
  public bool IsGood { 
    get { 
      return isGood_; 
    }
  }


  /// <summary>
  /// Returns a descriptive message of the calculation. These messages will
  /// be warnings if an error occured and a success statment if the calculation
  /// went well.
  /// </summary>
  public string Message {
    get {
      return message_; 
    }
  }


  /// <summary>
  /// Returns the x-scores.
  /// </summary>
  public DoubleMatrix Scores {
    get { return T_; }
  }


  /// <summary>
  /// Returns the x-loadings.
  /// </summary>
  public DoubleMatrix Loadings {
    get { return P_; }
  }


  /// <summary>
  /// Returns the x-weights.
  /// </summary>
  public DoubleMatrix Weights {
    get { return W_; }
  }


  /// <summary>
  /// Returns the Predictor variable means.
  /// </summary>
  public DoubleVector PredictorMean { 
    get { return predictorMean_; } 
  }


  /// <summary>
  /// Returns the Response variable mean.
  /// </summary>
  public double ResponseMean { 
    get { return responseMean_; } 
  }
    


  /// <summary>
  /// Returns the regression vector. The Predict member function is preferred
  /// since the regression vector simply gives the corefficients to the 
  /// mean adjusted Z matrix
  /// </summary>
  public DoubleVector RegressionVector {
    get {
      // form the regression vector if we don't have it
      if (regressionVector_ == null) {

        // Regression vector is W (P'W)^-1 b. It applies to mean-centered predictors, so dot(z -
        // PredictorMean, vector) + ResponseMean matches Predict(z). This requires P'W to be
        // invertible.
        DoubleMatrix PTW = NMathFunctions.TransposeProduct(P_, W_);
        DoubleMatrix inv = NMathFunctions.Inverse(PTW);
        DoubleMatrix inv2 = NMathFunctions.Product(W_, inv);
        // Cached until the next Calculate. It is not serialized or cloned, so copies recompute it
        // on first access.
        regressionVector_ = NMathFunctions.Product(inv2, b_);
      }

      return regressionVector_;
    }
  }



  /// <summary>
  /// 
  /// Calculates a PLS decomposition given the predictor matrix and the vector 
  /// of responses.
  ///
  /// </summary>
  /// <param name="X">
  /// The predictor matrix.
  /// </param>
  /// <param name="y">
  /// The vector of response variables.
  /// </param>
  /// <param name="numComponents">
  /// The number of components to use in the calculation.
  /// </param>
  public void Calculate(DoubleMatrix X, DoubleVector y, int 
      numComponents) {

    // Checked before any state changes, so a size mismatch leaves the previous fit intact.
    if (X.Rows != y.Length) {
      throw new MismatchedSizeException(
        "Number of samples in PredictorMatrix are not " +
        "the same as the number of samples in y", X.Rows, y.Length);
    }

    // Clears the cached regression vector, which belongs to the previous fit.
    regressionVector_ = null;

    int numSamples = X.Rows;
    int numXvars = X.Cols;

    //
    // initialize variables
    //
    isGood_ = true;
    message_ = "Success";

    //
    // center the variables
    //
    DoubleMatrix E = PLSFunctions.CenterData(X);

    // calculate the predictor means
    predictorMean_ = NMathFunctions.Mean(X);

    // Center the response
    responseMean_ = NMathFunctions.Mean(y);
    // Response is copied before centering, so the caller's y is not modified.
    DoubleVector f = (DoubleVector) y.Clone();
    f.Increment(-responseMean_);




    // Sizes W, P, T and b for this fit. This replaces any earlier matrices, so references taken
    // from Scores, Loadings or Weights before this call keep the old values.
    Initialize(numSamples, numXvars, numComponents);

    // 
    // calculate the components
    //
    DoubleVector w, p, t;
    Slice slice = Slice.All;
    // With zero components the loop is skipped, and Predict then returns the response mean.
    for ( int h = 0; h<numComponents; h++ ) {
      // Col gives column views, so assigning through the slice writes straight into W_, P_ and T_.
      w = W_.Col(h);
      p = P_.Col(h);
      t = T_.Col(h);

      //
      // the weights are always normalized
      //
      w[slice] = NMathFunctions.TransposeProduct(E, f);
      // Each weight vector is scaled to unit length before the scores are formed from it.
      PLSFunctions.Normalize(w);
      t[slice] = NMathFunctions.Product(E, w);
      double tTt = NMathFunctions.Dot(t, t);

      //
      // calculate b and p
      //
      b_[h] = NMathFunctions.Dot(t, f)/tTt;
      // Loading p = E't / t't. Inner coefficient b_h = t'f / t't regresses the remaining response
      // on this score.
      p[slice] = NMathFunctions.TransposeProduct(E, t)/tTt;

      //
      // deflate and remove component
      //
      E -= NMathFunctions.OuterProduct(t, p);

      // Both E and f are deflated by this component, so the next weights are computed from what is
      // left unexplained.
      f -= b_[h]*t;

    }

  }



  /// <summary>
  /// Clone function -- performs a deep copy.
  /// </summary>
  public object Clone() {
    PLS1NipalsAlgorithm clone = new PLS1NipalsAlgorithm();
    // A new instance is created and every array is cloned, so the copy shares no matrices with
    // this object.
    clone.message_ = string.Copy(message_);
    clone.isGood_ = isGood_;
    
    // Model data exists only after a good fit, matching what serialization writes.
    if (isGood_) {
      clone.W_ = (DoubleMatrix)W_.Clone();
      clone.P_ = (DoubleMatrix)P_.Clone();
      clone.T_ = (DoubleMatrix)T_.Clone();
      clone.b_ = (DoubleVector)b_.Clone();
      clone.responseMean_ = responseMean_;
      clone.predictorMean_ = (DoubleVector)predictorMean_.Clone();
      clone.numPredictorVars_ = numPredictorVars_;
      clone.numSamples_ = numSamples_;
      clone.numComponents_ = numComponents_;
    }    
    return clone;
  }


  /// <summary>
  /// 
  /// Standard serialization function.
  ///
  /// </summary>
  /// <param name="si">
  /// Object to be filled with the serialized data.
  /// </param>
  /// <param name="ctx">
  /// Context information describing the destination of the 
  /// serialized stream.
  /// </param>
  public virtual void GetObjectData(SerializationInfo si, StreamingContext ctx) {
    si.AddValue(isGoodName_, isGood_);
    si.AddValue(messageName_, message_);

    // Model fields are written only for a good fit. The deserializing constructor must test the
    // same flag.
    if (isGood_) {
      si.AddValue(WName_, W_, typeof(DoubleMatrix));
      si.AddValue(PName_, P_, typeof(DoubleMatrix));
      si.AddValue(TName_, T_, typeof(DoubleMatrix));
      si.AddValue(bName_, b_, typeof(DoubleVector));
      si.AddValue(responseMeanName_, responseMean_);
      si.AddValue(predictorMeanName_, predictorMean_);
      si.AddValue(numPredictorVarsName_, numPredictorVars_);
      si.AddValue(numSamplesName_, numSamples_);
      si.AddValue(numComponentsName_, numComponents_);
    }
  }


  /// <summary>
  /// 
  /// Predicts a response variable given a vector of predictors
  ///
  /// </summary>
  /// <param name="z">
  /// Vector of predictor variables
  /// </param>
  /// <returns>
  /// The predicted response.
  /// </returns>
  public double Predict(DoubleVector z) {
    // p collects the per-component scores of z. It has the same length as b_, so their dot product
    // is defined.
    DoubleVector p = new DoubleVector(numComponents_);
    DoubleVector mean_adj_z = z-predictorMean_;

    // Mirrors the deflation in Calculate: project onto weight i, then remove that component using
    // loading i before the next projection.
    for ( int i = 0; i<numComponents_; i++ ) {
      p[i] = NMathFunctions.Dot(mean_adj_z, W_.Col(i));
      mean_adj_z -= p[i] * P_.Col(i);
    }

    // Adds the response mean back, since the model was fitted to the centered response.
    return responseMean_+NMathFunctions.Dot(p, b_);
  }


  /// <summary>
  /// 
  /// Predicts response variables given a martix of predictors where the rows
  /// repesent the various predicted responses.
  ///
  /// </summary>
  /// <param name="Z">
  /// Matrix of predictor variables
  /// </param>
  /// <returns>
  /// The vector of predicted responses.
  /// </returns>
  public DoubleVector Predict(DoubleMatrix Z) {
    DoubleVector predictedResponse = new DoubleVector(Z.Rows);
    for ( int i = 0; i<Z.Rows; i++ ) {
      // Each row of Z is predicted independently as one sample.
      predictedResponse[i] = Predict(Z.Row(i));
    }
    return predictedResponse;
  }


  /// <summary>
  /// 
  /// Initializes the NIPALS algorithm causing the memory for the 
  /// scores, loadings, and weigts to be allocated.
  ///
  /// </summary>
  /// <param name="numSamples">
  /// The number of samples in the data matrix
  /// </param>
  /// <param name="numXvars">
  /// The number of predictor variables in the data matrix.
  /// </param>
  /// <param name="numComponents">
  /// The number of PLS components to calculate.
  /// </param>
  private void Initialize(int numSamples, int numXvars, int numComponents) {
    numPredictorVars_ = numXvars;
    numSamples_ = numSamples;
    numComponents_ = numComponents;
    // W and P are predictors by components, T is samples by components, and b has one entry per
    // component.
    W_ = new DoubleMatrix(numXvars, numComponents);
    P_ = new DoubleMatrix(numXvars, numComponents);
    T_ = new DoubleMatrix(numSamples, numComponents);
    b_ = new DoubleVector(numComponents);
  }



  //
  // nmath object reprsentation
  //

  //
  // Matrices
  // 
  //
  // 1. W -- matrix of x-weights -- x-weights are the combination of the x-vars
  //          that describe the y-matrix the best
  //          dimensions = PredictorVars x Components
  //
  // 2. P -- matrix of x-loadings -- x-loadings give how much of x was used to
  //          calculate component i if we were to retroactively reconstruct
  //          the x matrix
  //          dimensions = PredictorVars x Components
  //
  // 3. T -- matrix of x-scores -- x-scores are the matrix of the components
  //          dimensions = Samples x Components
  //
  //
  // 4. b -- vecotr of coefficients for the inner relationship y = Tb + f
  //          dimensions = Components x 1
  // 
  //
  //
  //
  // 5.  predictorMean_ -- vector of mean predictor variables
  // 6.  responseMean_ -- mean response
  //      
  //      mean adjusted x = x - predictorMean_
  //      mean adjusted y = y - responseMean_
  //


  //
  // Property Names
  //
  private const string WName_ = "W";
  private const string PName_ = "P";
  private const string TName_ = "T";
  private const string bName_ = "b";

  private const string regressionVectorName_ = "regressionVector";
  private const string responseMeanName_ = "responseMean";
  private const string predictorMeanName_ = "predictorMean";
  private const string numPredictorVarsName_ = "numPredictorVars";
  private const string numSamplesName_ = "numSamples";
  private const string numComponentsName_ = "numComponents";
  private const string isGoodName_ = "isGood";
  private const string messageName_ = "message";




  private DoubleMatrix W_;

  private DoubleMatrix P_;


  private DoubleMatrix T_;

  private DoubleVector b_;

 private DoubleVector regressionVector_ = null;

  private double responseMean_;
  private DoubleVector predictorMean_;
  private int numPredictorVars_;
  private int numSamples_;
  private int numComponents_;

  private bool isGood_   = false;
  private string message_ = "";

  /// <summary>
  /// 
  /// Standard constructor.
  ///
  /// </summary>
  public PLS1NipalsAlgorithm() { }


}
}
