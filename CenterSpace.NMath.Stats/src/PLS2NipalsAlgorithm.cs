using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
    /// <summary>
    /// Computes a partial Partial Least Squres (PLS) regression using the
    /// NIPALS algorithm for computing a set of linear combinations of a 
    /// set of predictor variables to build a optimal least squares model 
    /// of a set of response variables.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Partial least squares regression (PLS) relates a set of predictor,
    /// or independent variables, <i>X</i>, with a sct of response, or dependent 
    /// variables, <i>Y</i>, in a regression model. 
    /// </para>
    /// <para>
    /// When the predictor variables are highly correlated, ordinary least squares
    /// regression models are likely to produce very large regression 
    /// coefficients when the number of independent variables (<i>p</i>) is large; often 
    /// larger than n, the number of observations. This can cause predicted
    /// values using the model to differ greately from the actual observed values.
    /// </para>
    /// <para>
    /// Principal Components
    /// Regression (PCR) attempts to resolve the multi-colinearity problem by
    /// computing <i>d_k</i> linearly independent combinations of the <i>p</i>
    /// predictor variables whose variances sum close to the variance of <i>X</i>
    /// using only the first <i>d_k</i> of them, typicall <i>k</i> = 2, 5, or 10, 
    /// to compute a 
    /// regression by ordinary least squares.  However, the linear combinations
    /// selected for regression with PCR are formed without regard to their 
    /// relation to the response variable.
    /// </para>
    /// <para>
    /// PLS computes linearly independent linear combinations of the predictor
    /// variables iteratively such that in each iteration, <i>j</i>, the linear 
    /// combination maximizes the variance remaining in <i>X</i> (<i>X_j</i>) 
    /// while also being maximully correlated with the residual of <i>Y</i> 
    /// (<i>Y_j</i>) after <i>Y</i> has been regressed on the selected linear 
    /// combinations from previous iterations.
    /// </para>
    /// </remarks>
    [Serializable]
    public class PLS2NipalsAlgorithm : IPLS2Calc, ICloneable, ISerializable
    {
        const String CName_ = "C";
        const String WName_ = "W";
        const String PName_ = "P";
        const String QName_ = "Q";
        const String TName_ = "T";
        const String XjName_ = "Xj";
        const String YjName_ = "Yj";
        const String UName_ = "U";
        const String BName_ = "B";
        const String CQTName_ = "CQT";
        const String predictorMeanName_ = "predictorMean";
        const String responseMeanName_ = "responseMean";
        const String numComponentsName_ = "numComponents";
        const String numPredictorVarsName_ = "numPredictorVars";
        const String numResponseVarsName_ = "numResponseVars";
        const String numSamplesName_ = "numSamples";
        const String isGoodName_ = "isGood";
        const String messageName_ = "message";
        const String maxIterationsName_ = "maxIterations";

        //
        // Calculation results variables
        //
        DoubleMatrix C_;
        DoubleMatrix W_;
        DoubleMatrix P_;
        DoubleMatrix Q_;
        DoubleMatrix T_;

        // Centered data matrices for use during calcuation
        DoubleMatrix Xj_;
        DoubleMatrix Yj_;

        DoubleMatrix U_;
        DoubleMatrix B_;
        DoubleMatrix CQT_;
        DoubleVector predictorMean_;
        DoubleVector responseMean_;

        //
        // Calculation set-up variables
        //
        int numComponents_;
        int numPredictorVars_;
        int numResponseVars_;
        int numSamples_;
        bool isGood_ = false;
        String message_ = "No calcualtion has been done.";
        /// <summary>
        /// This limit applies separately to each component's power iteration.
        /// </summary>
        int maxIterations_ = 500;

        /// <summary>
        /// Constructs a default <see cref="PLS2NipalsAlgorithm"/>.
        /// </summary>
        public PLS2NipalsAlgorithm()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PLS2NipalsAlgorithm"/>.
        /// </summary>
        /// <remarks>
        /// Used during serialization.
        /// </remarks>
        public PLS2NipalsAlgorithm(SerializationInfo si, StreamingContext ctx)
        {
            isGood_ = si.GetBoolean(isGoodName_);

            // These fields are present only when isGood was stored as true, mirroring
            // GetObjectData.
            if (isGood_)
            {
                C_ = (DoubleMatrix)si.GetValue(CName_, typeof(DoubleMatrix));
                W_ = (DoubleMatrix)si.GetValue(WName_, typeof(DoubleMatrix));
                P_ = (DoubleMatrix)si.GetValue(PName_, typeof(DoubleMatrix));
                Q_ = (DoubleMatrix)si.GetValue(QName_, typeof(DoubleMatrix));
                T_ = (DoubleMatrix)si.GetValue(TName_, typeof(DoubleMatrix));
                Xj_ = (DoubleMatrix)si.GetValue(XjName_, typeof(DoubleMatrix));
                Yj_ = (DoubleMatrix)si.GetValue(YjName_, typeof(DoubleMatrix));
                U_ = (DoubleMatrix)si.GetValue(UName_, typeof(DoubleMatrix));
                predictorMean_ = (DoubleVector)si.GetValue(predictorMeanName_, typeof(DoubleVector));
                responseMean_ = (DoubleVector)si.GetValue(responseMeanName_, typeof(DoubleVector));
                numComponents_ = si.GetInt32(numComponentsName_);
                numPredictorVars_ = si.GetInt32(numPredictorVarsName_);
                numResponseVars_ = si.GetInt32(numResponseVarsName_);
                numSamples_ = si.GetInt32(numSamplesName_);
                message_ = si.GetString(messageName_);
                maxIterations_ = si.GetInt32(maxIterationsName_);
            }
        }

        /// <summary>
        /// Indicates if the last regression completed successfully.
        /// </summary>
        /// <remarks>
        /// If <see cref="PLSRegression"/> is unable to complete the regression
        /// successfully it is still possible to have a good least squares 
        /// regression and predictor/response variable loadings and scores
        /// for a set of component less than the desired number of compnents.
        /// </remarks>
        public bool IsGood
        {
            get { return isGood_; }
        }

        /// <summary>
        /// Indicates what the last calcualtion results were.
        /// </summary>
        /// <remarks>
        /// If 
        /// <see cref="PLSRegression"/> is unable to complete the regression
        /// successfully it is still possible to have a good least squares 
        /// regression and predictor/response variable loadings and scores
        /// for a set of component less than the desired number of compnents.
        /// </remarks>
        public String Message
        {
            get { return message_; }
        }

        /// <summary>
        /// The predictor variable mean calculated during the regression.
        /// </summary>
        public DoubleVector PredictorMean
        {
            get { return predictorMean_; }
        }

        /// <summary>
        /// The response variable mean calculated during the regression.
        /// </summary>
        public DoubleVector ResponseMean
        {
            get { return responseMean_; }
        }

        /// <summary>
        /// The coefficients for the GLM that regresses
        /// the response variables on the predictor variables.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The following Octave code could be used to get the intercept term.
        /// <code langauge="Octave">
        /// intercept = responseMean - repmat(predictorMean,1,q)*COEFF;
        /// </code>
        /// The PLS2 model matrix parameterization is:
        /// <img src="PLS2Coefficients.gif"/>
        /// </para>
        /// </remarks>
        public DoubleMatrix Coefficients
        {
            get
            {
                if (B_ == null)
                {
                    // The inner matrix P^T W is k x k, where k is the number of components. It
                    // must be invertible for the coefficients to exist.
                    DoubleMatrix i1 =
                      NMathFunctions.Inverse(NMathFunctions.TransposeProduct(P_, W_));
                    // B = W (P^T W)^-1 C Q^T. With p predictors, k components and q responses, the
                    // sizes are p x k, k x k and k x q, giving p x q. The result is cached until
                    // the next Calculate.
                    B_ = NMathFunctions.Product(NMathFunctions.Product(W_, i1),
                        CQT);
                }
                return B_;
            }
        }

        /// <summary>
        /// The computed set of predictor variable scores (<i>T</i>).
        /// </summary>
        /// <remarks>
        /// <para>
        /// Predictor variables are mean centered and scaled to unit
        /// variance before scores are computed. The following matlab
        /// code can be used to compute the scores:
        /// <code>
        /// T = (X_ - repmat(mean(X_),n,1))./repmat(std(X_),n,1)*W;
        /// </code>
        /// The PLS2 model matrix form of the computed scores is:
        /// <img src="PLS2Scores.gif"/>
        /// </para>
        /// </remarks>
        public DoubleMatrix PredictorScores
        {
            get { return T_; }
        }

        /// <summary>
        /// The computed set of predictor variable loadings (<i>P</i>).
        /// </summary>
        /// <remarks>
        /// <para>
        /// The PLS2 model matrix form of the computed loadings is:
        /// <img src="PLS2Loadings.gif"/>
        /// </para>
        /// </remarks>
        public DoubleMatrix PredictorLoadings
        {
            get { return P_; }
        }

        /// <summary>
        /// The computed set of predictor variable weights (<i>W</i>).
        /// </summary>
        /// <remarks>
        /// The PLS2 model matrix form of the computed weights is:
        /// <img src="PLS2Weights.gif"/>
        /// </remarks>
        public DoubleMatrix PredictorWeights
        {
            get { return W_; }
        }

        /// <summary>
        /// The residuals of the predictor matrix remaining after the
        /// final PLS component is subtracted.
        /// </summary>
        public DoubleMatrix PredictorResiduals
        {
            get { return Xj_; }
        }

        /// <summary>
        /// The computed set of response variable scores (<i>U</i>).
        /// </summary>
        /// <remarks>
        /// <para>
        /// The calcualted scores are the result of the regression of
        /// the mean centered response variable onthe mean centered
        /// predictor variables scaled by the predictor scores 
        /// (<see cref="PredictorScores"/>).
        /// </para>
        /// <para>
        /// The PLS model matrix form of the computed scores is:
        /// <img src="PLS2ResponseScores.gif"/>
        /// </para>
        /// </remarks>
        public DoubleMatrix ResponseScores
        {
            get { return U_; }
        }

        /// <summary>
        /// The computed set of response variable loadings (<i>Q</i>).
        /// </summary>
        /// <remarks>
        /// Note that the response variable loadings are also the
        /// response variable weights.
        /// </remarks>
        public DoubleMatrix ResponseLoadings
        {
            get { return Q_; }
        }

        /// <summary>
        /// The computed set of response ariable weights (<i>Q</i>).
        /// </summary>
        /// <remarks>
        /// Note that the response variable weights are also the
        /// response variable loadings.
        /// </remarks>
        public DoubleMatrix ResponseWeights
        {
            get { return Q_; }
        }

        /// <summary>
        /// The residuals of the response matrix remaining after the
        /// final PLS component is subtracted.
        /// </summary>
        public DoubleMatrix ResponseResiduals
        {
            get { return Yj_; }
        }

        /// <summary>
        /// Sets or gets the maximum number of iteration to be performed during
        /// each component calulation.
        /// </summary>
        public int MaxIterations
        {
            get { return maxIterations_; }
            // A new value affects only later calls to Calculate.
            set { maxIterations_ = value; }
        }

        /// <summary>
        /// The product of C and Q^T, built on first use and shared by Coefficients and Predict.
        /// </summary>
        DoubleMatrix CQT
        {
            get
            {
                if (CQT_ == null)
                {
                    // C is k x k and Q^T is k x q, so CQT is k x q. It is cached until Initialize
                    // clears it.
                    CQT_ = NMathFunctions.Product(C_, Q_.Transpose());
                }
                return CQT_;
            }
        }

        /// <summary>
        /// Calculates the PLS lower rank approximations to the <i>n</i>x<i>p</i> 
        /// PredictorMatrix matrix <i>X</i> and the <i>n</i>x<i>q</i> ResponseVector 
        /// matrix<i>Y</i>.
        /// </summary>
        /// <param name="X">The predictor variables matrix (independent variable).</param>
        /// <param name="Y">The response variables matrix (dependent variable).</param>
        /// <param name="numComponents">The number of PLS component calculations to
        /// perform.</param>
        public void Calculate(DoubleMatrix X, DoubleMatrix Y, int numComponents)
        {
            // The flag and message are reset before the loop so that GetDominantEigenvector can
            // tell the first convergence failure from later ones.
            isGood_ = true;
            message_ = "Success";

            Initialize(X, Y, numComponents);

            Slice all = Slice.All;

            // The diagonal elements of the C* matrix are stored each iteration
            // through this view of its diagonal
            DoubleVector diag_c_star = C_.Diagonal();

            for (int jj = 0; jj < numComponents; jj++)
            {
                DoubleVector uj = U_.Col(jj);
                // The power iteration for each component starts from the first column of Y, copied
                // into this component's column of U.
                uj[all] = Y.Col(0);
                DoubleVector wj = W_.Col(jj);
                DoubleVector tj = T_.Col(jj);
                DoubleVector qj = Q_.Col(jj);
                DoubleVector pj = P_.Col(jj);

                GetDominantEigenvector(jj, Xj_, Yj_, uj);

                double t_Dot_t = NMathFunctions.Dot(tj, tj);
                // The diagonal entry is the least squares coefficient of u regressed on t:
                // (t·u)/(t·t).
                diag_c_star[jj] = NMathFunctions.Dot(tj, uj) / t_Dot_t;
                // The loadings are the regression of each column of the current residual X on t.
                // They must be computed before Xj_ is deflated.
                pj[all] = NMathFunctions.TransposeProduct(Xj_, tj) / t_Dot_t;


                // Deflation removes the rank-one part explained by this component, so the next
                // component is extracted from what remains. After the loop, Xj_ and Yj_ are the
                // residuals.
                Xj_ -= NMathFunctions.OuterProduct(tj, pj);
                // Y is deflated by the part predicted from t, scaled by the inner coefficient
                // c*_jj and the unit response weights q.
                Yj_ -= diag_c_star[jj] * NMathFunctions.OuterProduct(tj, qj);
            }
        }

        #region ICloneable Members

        public object Clone()
        {
            PLS2NipalsAlgorithm clone = new PLS2NipalsAlgorithm();
            clone.isGood_ = isGood_;

            // Fitted matrices and counts are copied only when the last fit succeeded. Otherwise
            // the clone carries just the flag and its default message and iteration limit.
            if (isGood_)
            {
                clone.C_ = (DoubleMatrix)C_.Clone();
                clone.W_ = (DoubleMatrix)W_.Clone();
                clone.P_ = (DoubleMatrix)P_.Clone();
                clone.Q_ = (DoubleMatrix)Q_.Clone();
                clone.T_ = (DoubleMatrix)T_.Clone();
                clone.Xj_ = (DoubleMatrix)Xj_.Clone();
                clone.Yj_ = (DoubleMatrix)Yj_.Clone();
                clone.U_ = (DoubleMatrix)U_.Clone();
                clone.numComponents_ = numComponents_;
                clone.numPredictorVars_ = numPredictorVars_;
                clone.numResponseVars_ = numResponseVars_;
                clone.numSamples_ = numSamples_;
                // The message string is copied so the clone does not share the instance.
                clone.message_ = String.Copy(message_);
                clone.maxIterations_ = maxIterations_;
                clone.predictorMean_ = (DoubleVector)predictorMean_.Clone();
                clone.responseMean_ = (DoubleVector)responseMean_.Clone();
            }

            return clone;
        }

        #endregion

        #region ISerializable Members

        public virtual void GetObjectData(SerializationInfo si, StreamingContext ctx)
        {
            si.AddValue(isGoodName_, isGood_);

            // The results are written only for a successful fit. The deserialising constructor
            // reads them back under the same condition, so both sides must keep matching keys.
            if (isGood_)
            {
                si.AddValue(CName_, C_, typeof(DoubleMatrix));
                si.AddValue(WName_, W_, typeof(DoubleMatrix));
                si.AddValue(PName_, P_, typeof(DoubleMatrix));
                si.AddValue(QName_, Q_, typeof(DoubleMatrix));
                si.AddValue(TName_, T_, typeof(DoubleMatrix));
                si.AddValue(XjName_, Xj_, typeof(DoubleMatrix));
                si.AddValue(YjName_, Yj_, typeof(DoubleMatrix));
                si.AddValue(UName_, U_, typeof(DoubleMatrix));
                si.AddValue(predictorMeanName_, predictorMean_, typeof(DoubleVector));
                si.AddValue(responseMeanName_, responseMean_, typeof(DoubleVector));
                si.AddValue(numComponentsName_, numComponents_);
                si.AddValue(numPredictorVarsName_, numPredictorVars_);
                si.AddValue(numResponseVarsName_, numResponseVars_);
                si.AddValue(numSamplesName_, numSamples_);
                si.AddValue(messageName_, message_);
                si.AddValue(maxIterationsName_, maxIterations_);
            }
        }

        #endregion

        /// <summary>
        /// Predict response values from a predictor variable vector.
        /// </summary>
        /// <param name="z">The predictor variable vector to use to compute a reponse
        /// variable vector.</param>
        /// <returns>Response variable vector.</returns>
        public DoubleVector Predict(DoubleVector z)
        {
            // New data is centred with the training predictor mean, matching the centring applied
            // before fitting.
            DoubleVector z_mc = z - predictorMean_;
            DoubleVector ts = new DoubleVector(numComponents_);

            // Build up regressors
            for (int ii = 0; ii < numComponents_; ii++)
            {
                // Each score is taken from the input after the earlier components have been
                // removed, in the same order as the deflation in Calculate.
                ts[ii] = NMathFunctions.Dot(z_mc, W_.Col(ii));
                // This removes the part of the input explained by component ii before the next
                // score is taken.
                z_mc -= ts[ii] * P_.Col(ii);
            }

            // (CQT)^T is q x k and ts has length k, so the prediction has one value per response
            // variable, shifted back by the response mean.
            return responseMean_ + NMathFunctions.Product(CQT.Transpose(), ts);
        }

        /// <summary>
        /// Predict response values from a predictor variable matrix.
        /// </summary>
        /// <param name="X">The predictor variable matrix to use to compute a reponse
        /// variable matrix.</param>
        /// <returns>Response variable matrix.</returns>
        public DoubleMatrix Predict(DoubleMatrix X)
        {
            // The result has one row per input row and one column per response variable from the
            // last fit.
            DoubleMatrix res = new DoubleMatrix(X.Rows, numResponseVars_);

            for (int ii = 0; ii < res.Rows; ii++)
            {
                res.Row(ii)[Slice.All] = Predict(X.Row(ii));
            }

            return res;
        }

        private void Initialize(DoubleMatrix X, DoubleMatrix Y, int numComponents)
        {
            // X and Y must describe the same samples, one row each.
            if (X.Rows != Y.Rows)
            {
                throw new MismatchedSizeException("Number of rows in PredictorMatrix matrix" +
                    " must equal the number of rows in ResponseVector matrix", X.Rows, Y.Rows);
            }
            // The component count must be strictly below the number of predictor columns. For
            // example, 5 columns allow at most 4 components.
            if (numComponents >= X.Cols)
            {
                throw new InvalidArgumentException("Number of components must be less than" +
                    " the number of PredictorMatrix variables.");
            }

            // The cached products are cleared so that Coefficients and CQT are recomputed from the
            // new fit rather than returned from a previous one.
            CQT_ = null;
            B_ = null;

            numPredictorVars_ = X.Cols;
            numResponseVars_ = Y.Cols;
            numSamples_ = X.Rows;
            numComponents_ = numComponents;

            W_ = new DoubleMatrix(X.Cols, numComponents);
            T_ = new DoubleMatrix(X.Rows, numComponents);
            Q_ = new DoubleMatrix(Y.Cols, numComponents);
            U_ = new DoubleMatrix(Y.Rows, numComponents);
            P_ = new DoubleMatrix(X.Cols, numComponents);
            C_ = new DoubleMatrix(numComponents, numComponents);

            // The working copies are centred. The means are kept separately so that Predict can
            // centre new data the same way.
            Xj_ = PLSFunctions.CenterData(X);
            Yj_ = PLSFunctions.CenterData(Y);

            predictorMean_ = NMathFunctions.Mean(X);
            responseMean_ = NMathFunctions.Mean(Y);
        }

        /// <summary>
        /// Alternates between the X and Y sides, a power method, until the response score vector
        /// stops changing or the iteration limit is reached. Only column j of W_, T_, Q_ and U_ is
        /// written.
        /// </summary>
        void GetDominantEigenvector(int j, DoubleMatrix Xj, DoubleMatrix Yj,
            DoubleVector uj)
        {
            Slice all = Slice.All;

            int i = 0;
            // The convergence tolerance is relative to the squared length of the starting vector.
            // For example, if uj·uj is 2e11, iteration stops once successive u vectors differ by a
            // squared distance below 2.
            double tol = NMathFunctions.Dot(uj, uj) / 1e+11;

            // used to hold these values in the n x k and n x l matrices
            // but if we create persistent ancilary storage for these vectors
            // we can save time in looking up the right column (wj, tj, qj and uj are
            // all references to columns in W_, T_, Q_ and U_ respectively)
            DoubleVector wj = W_.Col(j);
            DoubleVector tj = T_.Col(j);
            DoubleVector qj = Q_.Col(j);

            while (true)
            {
                DoubleVector w = NMathFunctions.TransposeProduct(Xj, uj);
                // Divide writes into wj, the view of column j of W_, so the weight vector is
                // stored in place with unit length.
                DoubleVector.Divide(w, w.TwoNorm(), wj);

                // Scores are written into column j of T_ through the view, which Calculate then
                // reads as tj.
                tj[all] = NMathFunctions.Product(Xj, wj);
                DoubleVector q = NMathFunctions.TransposeProduct(Yj, tj);
                // The response weights are likewise normalised to unit length directly into column
                // j of Q_.
                DoubleVector.Divide(q, q.TwoNorm(), qj);
                DoubleVector x = NMathFunctions.Product(Yj, qj);

                i++;
                // The test runs before uj is overwritten. On convergence, uj keeps the previous
                // iterate, and wj, tj and qj hold the values computed from it.
                if (NormSqr(uj, x) < tol) break;

                // Reaching the limit does not stop Calculate. The remaining components are still
                // computed from the last iterate.
                if (i >= maxIterations_)
                {
                    // The first non-converging component replaces the "Success" message. Each
                    // later one is appended on a new line, so the message lists every component
                    // that hit the limit.
                    if (isGood_)
                    {
                        isGood_ = false;
                        message_ = "Power method for computing dominant eigenvector for component " + j +
                            " falied to converge after " + i + " iterations";
                    }
                    else
                    {
                        message_ += "\nPower method for computing dominant eigenvector for component " + j +
                          " falied to converge after " + i + " iterations";
                    }
                    break;
                }

                uj[all] = x;
            }
        }

        /// <summary>
        /// Returns the squared Euclidean distance between two vectors of equal length. For example,
        /// (1,2) and (0,0) give 5.
        /// </summary>
        internal static double NormSqr(DoubleVector v, DoubleVector w)
        {
            // Vectors of different lengths are rejected rather than compared over a prefix.
            if (v.Length != w.Length)
            {
                throw new MismatchedSizeException("NormSqr", v.Length, w.Length);
            }

            double result = 0;
            for (int ii = 0; ii < v.Length; ii++)
            {
                double diff = v[ii] - w[ii];
                result += diff * diff;
            }
            return result;
        }
    }
}
