using System;
using System.Data;
using System.Text;
using CenterSpace.NMath.Core;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Stats
{
  [Serializable]
  public class PLS2SimplsAlgorithm : IPLS2Calc, ICloneable, ISerializable
  {
    #region Constructors and Copy Methods

    public PLS2SimplsAlgorithm()
    {
    }

    public PLS2SimplsAlgorithm(int maxIterations, double tolerance)
    {
      maxIterations_ = maxIterations;
      tolerance_ = tolerance;
    }

    #endregion



    #region Seriailzation constructors

    /// <summary>
    /// The names read here must match those written in GetObjectData; a missing entry makes
    /// deserialization throw.
    /// </summary>
    public PLS2SimplsAlgorithm(SerializationInfo si, StreamingContext ctx)
    {
      // Extract data from serialization stream and copy to class members.
      R_ = (DoubleMatrix)si.GetValue(RName_, typeof(DoubleMatrix));
      Q_ = (DoubleMatrix)si.GetValue(QName_, typeof(DoubleMatrix));
      T_ = (DoubleMatrix)si.GetValue(TName_, typeof(DoubleMatrix));
      P_ = (DoubleMatrix)si.GetValue(PName_, typeof(DoubleMatrix));
      U_ = (DoubleMatrix)si.GetValue(UName_, typeof(DoubleMatrix));
      V_ = (DoubleMatrix)si.GetValue(VName_, typeof(DoubleMatrix));
      B_ = (DoubleMatrix)si.GetValue(BName_, typeof(DoubleMatrix));
      centeredResponses_ = (DoubleMatrix)si.GetValue(centeredResponsesName_, typeof(DoubleMatrix));
      predictorMean_ = (DoubleVector)si.GetValue(predictorMeanName_, typeof(DoubleVector));
      responseMean_ = (DoubleVector)si.GetValue(responseMeanName_, typeof(DoubleVector));
      numComponents_ = si.GetInt32(numComponentsName_);
      numPredictorVars_ = si.GetInt32(numPredictorVarsName_);
      numResponseVars_ = si.GetInt32(numResponseVarsName_);
      numSamples_ = si.GetInt32(numSamplesName_);
      isGood_ = si.GetBoolean(isGoodName_);
      message_ = si.GetString(messageName_);
      maxIterations_ = si.GetInt32(maxIterationsName_);
      tolerance_ = si.GetDouble(toleranceName_);
    }

    #endregion


    #region Properties Region

    /// <summary>
    /// Changing these defaults only affects instances created afterwards. Existing instances keep
    /// the values they copied when they were created.
    /// </summary>
    static int DEFAULT_MAX_ITERATIONS = 1000;
    public static int DefaultMaxPowerIteration
    {
      get { return DEFAULT_MAX_ITERATIONS; }
      set { DEFAULT_MAX_ITERATIONS = value; }
    }

    static double DEFAULT_TOLERANCE = 1.0e-08;
    public static double DefaultPowerMethodTolerance
    {
      get { return DEFAULT_TOLERANCE; }
      set { DEFAULT_TOLERANCE = value; }
    }

    /// <summary>
    /// The Predictor Weight Matrix
    /// </summary>
    public DoubleMatrix PredictorWeights
    {
      get { return R_; }
    }

    public DoubleMatrix PredictorScores
    {
      get { return T_; }
    }

    public DoubleMatrix OrthogonalLoadings
    {
      get { return V_; }
    }

    /// <summary>
    /// Is true when calcualtion completes with out errors.
    /// </summary>
    public bool IsGood
    {
      get { return isGood_; }
    }

    public string Message
    {
      get { return message_; }
    }

    public DoubleVector PredictorMean
    {
      get { return predictorMean_; }
    }

    public DoubleVector ResponseMean
    {
      get { return responseMean_; }
    }

    public DoubleMatrix Coefficients
    {
      get { return B_; }
    }

    public DoubleMatrix PredictorLoadings
    {
      get { return P_; }
    }

    public DoubleMatrix ResponseLoadings
    {
      get { return Q_; }
    }

    public DoubleMatrix ResponseScores
    {
      get { return U_; }
    }

    public int MaxIterations
    {
      get { return maxIterations_; }
      set { maxIterations_ = value; }
    }
    public double Tolerance
    {
      get { return tolerance_; }
      set { tolerance_ = value; }
    }

    #endregion


    #region Public Methods of IPLS2Calc

    /// <summary>
    /// This method performs PLS regression using the algorithm outlined in 
    /// Regression of Chemistry How a PLS Algorithm Works - Parts 1 & 2 
    /// at NIR Publications (http://www.nirpublications.com/nirnews.html).
    /// </summary>
    /// <param name="X">Predictor variables</param>
    /// <param name="Y">Response variables</param>
    /// <param name="numComponents">Number of PLS factors to calculate</param>
    /// <remarks>Requires:
    /// <para>
    /// <list type="bullet">
    /// <item><description><paramref name="X"/> must have at least one column.</description></item>
    /// <item><description><paramref name="X"/> and <paramref name="Y"/> must have the
    /// same number of rows.</description></item>
    /// <item><description><paramref name="numComponents"/> less than the number of 
    /// predictor columns.</description></item>
    /// </list>
    /// </para>
    /// <para>
    /// Check status of calculation with the following property values:
    /// <list type="bullet">
    /// <item><description><see cref="IsGood"/></description></item>
    /// <item><description><see cref="Message"/></description></item>
    /// </list>
    /// </para>
    /// <para>Results of calculation:
    /// <list type="bullet">
    /// <item><description><see cref="Coefficients"/></description></item>
    /// <item><description><see cref="PredictorWeights"/></description></item>
    /// <item><description><see cref="PredictorLoadings"/></description></item>
    /// <item><description><see cref="ResponseLoadings"/></description></item>
    /// <item><description><see cref="ResponseScores"/></description></item>
    /// <item><description><see cref="PredictorScores"/></description></item>
    /// <item><description><see cref="OrthogonalLoadings"/></description></item>
    /// <item><description><see cref="PredictorMean"/></description></item>
    /// <item><description><see cref="ResponseMean"/></description></item>
    /// </list>
    /// </para>
    /// <para>Use instance method <see cref="Predict(DoubleVector)"/> to make 
    /// prediction based on this calculcation.</para>
    /// </remarks>
    public void Calculate(DoubleMatrix X, DoubleMatrix Y, int numComponents)
    {
      // Status is reset before any work. If Initialize throws, isGood_ stays true and the message
      // stays "Success".
      isGood_ = true;
      message_ = "Success";
      // The response matrix is centered before the size checks in Initialize run.
      centeredResponses_ = PLSFunctions.CenterData(Y);
      Initialize(X, Y, numComponents);

      // Power method algorithm
      PowerMethod dominantEvCalc = new PowerMethod(tolerance_, maxIterations_);
      // S starts as X'·Yc, a numPredictorVars × numResponseVars cross-product, and is deflated in
      // place by each component in turn.
      DoubleMatrix S = NMathFunctions.TransposeProduct(X, centeredResponses_);

      for (int k = 0; k < numComponents; k++)
      {
        IterationStep(k, X, dominantEvCalc, ref S);
      }
      
      // Calculate regression coefficients
      B_ = NMathFunctions.Product(R_, Q_.Transpose());
    }


    public object Clone()
    {
      // Create new object and copy data
      PLS2SimplsAlgorithm newCalc = new PLS2SimplsAlgorithm();

      // The message is copied, so the clone's status text does not depend on this instance.
      newCalc.message_ = String.Copy(message_);
      newCalc.isGood_ = isGood_;

      // After a failed fit, the clone holds only the status and the message. Its matrices stay
      // null, and its iteration settings revert to the current static defaults.
      if (this.isGood_)
      {
        newCalc.R_ = (DoubleMatrix)R_.Clone();
        newCalc.Q_ = (DoubleMatrix)Q_.Clone();
        newCalc.T_ = (DoubleMatrix)T_.Clone();
        newCalc.P_ = (DoubleMatrix)P_.Clone();
        newCalc.U_ = (DoubleMatrix)U_.Clone();
        newCalc.V_ = (DoubleMatrix)V_.Clone();
        newCalc.B_ = (DoubleMatrix)B_.Clone();
        newCalc.centeredResponses_ = (DoubleMatrix) centeredResponses_.Clone();
        newCalc.predictorMean_ = (DoubleVector)predictorMean_.Clone();
        newCalc.responseMean_ = (DoubleVector)responseMean_.Clone();
        newCalc.numComponents_ = this.numComponents_;
        newCalc.numPredictorVars_ = this.numPredictorVars_;
        newCalc.numResponseVars_ = this.numResponseVars_;
        newCalc.numSamples_ = this.numSamples_;
        newCalc.maxIterations_ = this.maxIterations_;
        newCalc.tolerance_ = this.tolerance_;
      }
      return newCalc;
    }

    #endregion

    #region Implementation of ISerializable

    const string RName_ = "R";
    const string QName_ = "Q";
    const string TName_ = "T";
    const string PName_ = "P";
    const string UName_ = "U";
    const string VName_ = "V";
    const string BName_ = "B";
    const string centeredResponsesName_ = "centeredResponses";
    const string predictorMeanName_ = "predictorMean";
    const string responseMeanName_ = "responseMean";
    const string numComponentsName_ = "numComponents";
    const string numPredictorVarsName_ = "numPredictorVars";
    const string numResponseVarsName_ = "numResponseVars";
    const string numSamplesName_ = "numSamples";
    const string isGoodName_ = "isGood";
    const string messageName_ = "message";
    const string maxIterationsName_ = "maxIterations";
    const string toleranceName_ = "tolerance";

    /// <summary>
    /// GetObjectData is a method that is used during serialization to
    /// extract data from our object and create the serialized stream
    /// </summary>
    /// <param name="si"></param>
    /// <param name="ctx"></param>
    public virtual void GetObjectData(SerializationInfo si, StreamingContext ctx)
    {
      // Null matrices are written as they are when no fit has been run, so a round trip keeps the
      // unfitted state.
      si.AddValue(RName_, R_, typeof(DoubleMatrix));
      si.AddValue(QName_, Q_, typeof(DoubleMatrix));
      si.AddValue(TName_, T_, typeof(DoubleMatrix));
      si.AddValue(PName_, P_, typeof(DoubleMatrix));
      si.AddValue(UName_, U_, typeof(DoubleMatrix));
      si.AddValue(VName_, V_, typeof(DoubleMatrix));
      si.AddValue(BName_, B_, typeof(DoubleMatrix));
      si.AddValue(centeredResponsesName_, centeredResponses_, typeof(DoubleMatrix));
      si.AddValue(predictorMeanName_, predictorMean_, typeof(DoubleVector));
      si.AddValue(responseMeanName_, responseMean_, typeof(DoubleVector));
      si.AddValue(numComponentsName_, numComponents_);
      si.AddValue(numPredictorVarsName_, numPredictorVars_);
      si.AddValue(numResponseVarsName_, numResponseVars_);
      si.AddValue(numSamplesName_, numSamples_);
      si.AddValue(isGoodName_, isGood_);
      si.AddValue(messageName_, message_);
      si.AddValue(maxIterationsName_, maxIterations_);
      si.AddValue(toleranceName_, tolerance_);
    }

    #endregion



    #region Methods of IPLS2Calc

    /// <summary>
    /// Predicts the response variable values for a given single set of predictor
    /// variable values.
    /// </summary>
    /// <param name="z">Predictor variable values</param>
    /// <remarks>
    /// <para>For a given set of predicotor variables, z,  we predict y, by
    ///  y hat (^) =  B'(z - a) + b, where B is the regression 
    /// coefficients, z is the predictor variables, a is predictor 
    /// variable means and b is response variable means. </para>
    /// <para>Requires:
    /// <list type="bullet">
    /// <item><description>A calculation was previously performed and IsGood is true.
    /// </description></item>
    /// <item><description>The length of z equals the number of columns of 
    /// X in the previous calculation.</description></item>
    /// </list></para>
    /// </remarks>
    public DoubleVector Predict(DoubleVector z)
    {
      // z must have numPredictorVars entries. Before any Calculate or successful deserialization,
      // B_ and the means are null.
      DoubleVector yhat = responseMean_ + NMathFunctions.TransposeProduct(B_, (z - predictorMean_));

      return yhat;
    }

    /// <summary>
    /// Predict response variables for a given set of predictor variables.
    /// </summary>
    /// <param name="X"></param>
    /// <remarks>
    /// <para>Use Predict to make predictions based on models calculated form
    /// a previous PLS calculation.  Occours after a call to <see cref="Calculate"/>.
    /// that succeeds.
    /// </para>
    /// <para>
    /// For each row of X, the response is predicted with
    /// <see cref="Predict(DoubleVector)"/>, using the predictor variable means
    /// and response variable means of the previous calculation.
    /// </para>
    /// </remarks>
    public DoubleMatrix Predict(DoubleMatrix X)
    {
      // The output width comes from the last fit, and each row is predicted on its own using the
      // same means.
      DoubleMatrix yHat = new DoubleMatrix(X.Rows, numResponseVars_);
      for (int i = 0; i < yHat.Rows; i++)
      {
        yHat.Row(i)[Slice.All] = Predict(X.Row(i));
      }

      return yHat;
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Perform some checking on input matrices to Calculate.
    /// </summary>
    /// <param name="X"></param>
    /// <param name="Y"></param>
    /// <param name="numComponents"></param>
    private void Initialize(DoubleMatrix X, DoubleMatrix Y, int numComponents)
    {
      if (X.Rows != Y.Rows)
      {
        throw new MismatchedSizeException(
          "Number of rows in PredictorMatrix matrix must equal the " +
          "number of rows in ResponseVector matrix", X.Rows, Y.Rows);
      }

      // Because of this check, at most X.Cols - 1 components can be fitted. With 5 predictor
      // columns, numComponents can be 0 to 4. A value of 0 leaves empty component matrices, and B
      // comes out as a zero matrix.
      if (numComponents >= X.Cols)
      {
        throw new InvalidArgumentException("Number of components must be " +
          "less than the number of PredictorMatrix variables.");
      }

      // B_ is cleared so that a fit that throws part way through does not leave coefficients from
      // an earlier fit.
      B_ = null;
      numPredictorVars_ = X.Cols;
      numResponseVars_ = Y.Cols;
      numSamples_ = X.Rows;
      numComponents_ = numComponents;
      R_ = new DoubleMatrix(numPredictorVars_, numComponents);
      T_ = new DoubleMatrix(numSamples_, numComponents);
      Q_ = new DoubleMatrix(numResponseVars_, numComponents);
      P_ = new DoubleMatrix(numPredictorVars_, numComponents);
      U_ = new DoubleMatrix(numSamples_, numComponents);
      V_ = new DoubleMatrix(numPredictorVars_, numComponents);
      // These are column means. Predict subtracts predictorMean_ from z and adds back
      // responseMean_.
      predictorMean_ = NMathFunctions.Mean(X);
      responseMean_ = NMathFunctions.Mean(Y);
    }

    /// <summary>
    /// This method calculates the (eigen)vector corresponding to the 
    /// dominant eigenvalue.
    /// </summary>
    /// <param name="dominantEvCalc"></param>
    /// <param name="A"></param>
    /// <returns></returns>
    private DoubleVector GetDominantEigenVector(
      PowerMethod dominantEvCalc, DoubleMatrix A)
    {
      dominantEvCalc.CalculateDominantEigenvector(A);

      // Power method failures never throw. The first failure sets isGood_ to false and replaces
      // the message. Later failures are added on new lines, so one fit can report several
      // components.
      if (!dominantEvCalc.IsGood)
      {
        string errorMsg = "Power method for computing dominant eigenvector " +
          "did not converge. ";
        errorMsg += dominantEvCalc.Message;
        if (isGood_)
        {
          isGood_ = false;
          message_ = errorMsg;
        }
        else
        {
          message_ += '\n';
          message_ += errorMsg;
        }
      }

      // This vector is returned even when it did not converge, so the caller must check IsGood
      // after Calculate.
      return dominantEvCalc.DominantEigenvector;
    }

    private void IterationStep(
      int k, DoubleMatrix X, PowerMethod dominantEvCalc, ref DoubleMatrix S)
    {
      Slice iRows = Slice.All;
      Slice iCol0 = new Slice(0, 1);

      // Col returns vectors that are written through into R_, Q_, P_, T_, V_ and U_. The indexed
      // assignments below fill the matrix columns for component k in place.
      DoubleVector r = R_.Col(k);
      DoubleVector q = Q_.Col(k);
      DoubleVector p = P_.Col(k);
      DoubleVector t = T_.Col(k);
      DoubleVector v = V_.Col(k);
      DoubleVector u = U_.Col(k);

      //	Get q column as dominant eigenvector of S'S.
      q[iRows] = GetDominantEigenVector(dominantEvCalc, 
        NMathFunctions.TransposeProduct(S, S));

      //	Calculate r as the first singular vector of S
      r[iRows] = NMathFunctions.Product(S, q);

      //	Scale t=Xr to unit length.
      t[iRows] = NMathFunctions.Product(X, r);
      // Only the score vector t is centered. X is never centered here, so r, p and t = Xr rely on
      // this step instead of on the stored predictor means.
      PLSFunctions.CenterData(t);
      // This holds the reciprocal of the norm, not the norm itself. A zero score vector (for
      // example, when S has been fully deflated) makes this infinite, and t and r then become
      // non-finite with no exception.
      double tNorm = 1.0 / t.TwoNorm();
      t.Scale(tNorm);
      // r gets the same factor as t, so t stays equal to X·r (up to centering) and every score
      // column has unit length. For example, if |Xr| = 4, both t and r are multiplied by 0.25.
      r.Scale(tNorm);    // scalae r so that t = Xr (i.e. calc. scores)

      //	Calculate loadings.
      p[iRows] = NMathFunctions.TransposeProduct(X, t);
      // This replaces the unit eigenvector found above. From here on q holds the response loadings
      // Y'·t, and these feed the coefficients B = R·Q'.
      q[iRows] = NMathFunctions.TransposeProduct(centeredResponses_, t);
      u[iRows] = NMathFunctions.Product(centeredResponses_, q); // u = Yq

      //	Find orthogonal loadings.
      v[iRows] = p;
      // The first component has no earlier columns to orthogonalize against. For k > 0 the slice
      // covers columns 0..k-1 only, so column k, which is being written, is excluded.
      if (k > 0)
      {
        iCol0.Set(0, k, 1);
        DoubleMatrix V = V_[iRows, iCol0];
        // This is Gram–Schmidt against the earlier orthonormal columns of V. It keeps V
        // orthonormal, which the deflation below depends on.
        v[iRows] = v - NMathFunctions.Product(V, NMathFunctions.TransposeProduct(V, p));
        DoubleMatrix T = T_[iRows, iCol0];
        // The response scores are made orthogonal to the earlier predictor scores. This works
        // because every column of T has unit length.
        u[iRows] = u - NMathFunctions.Product(T, NMathFunctions.TransposeProduct(T, u));
      }
      PLSFunctions.Normalize(v);

      //	Deflate S by v.
      PLSFunctions.Decrement(S, NMathFunctions.OuterProduct(v, 
        NMathFunctions.TransposeProduct(S, v)));
    }

    #endregion

    #region Instance Fields

    private DoubleMatrix R_;
    private DoubleMatrix Q_;
    private DoubleMatrix T_;
    private DoubleMatrix P_;
    private DoubleMatrix U_;
    private DoubleMatrix V_;
    private DoubleMatrix B_;
    private DoubleMatrix centeredResponses_;
    private DoubleVector predictorMean_;
    private DoubleVector responseMean_;
    private int numComponents_;
    private int numPredictorVars_;
    private int numResponseVars_;
    private int numSamples_;

    // True when the calculation succeeded
    bool isGood_ = false;

    // Describes the results of the calculation.
    string message_ = "No calculation has been done.";

    // For power method - dominant eigenvector/singular triplet
    int maxIterations_ = DEFAULT_MAX_ITERATIONS;
    double tolerance_ = DEFAULT_TOLERANCE;

    #endregion
  }
}
