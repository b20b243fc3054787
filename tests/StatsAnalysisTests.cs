/*
 * Checks NMath Stats results against small data sets whose answers can be worked by hand. Each
 * test builds its input through the helpers M, V and Frame, fits one model, and compares
 * estimates, tables and thrown exceptions with fixed numbers. RoundTrip and the Clone calls check
 * that fitted objects and their settings survive copying. The tests share only the read-only Xd
 * array and Y1, which the PLS and cross-validation tests use to build exactly linear responses, so
 * each test can run alone and in any order.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Stats;
using Xunit;

namespace Modulus.Tests
{
    // Regression, ANOVA, PCA, PLS, cross-validation, clustering and the power method of the
    // NMath Stats assembly. Expected values are worked out by hand from textbook formulas.
    public class StatsAnalysisTests
    {
        /// <summary>
        /// Copies a rectangular array into a new DoubleMatrix cell by cell, with GetLength(0) as
        /// the row count, so each test can write its matrix row by row.
        /// </summary>
        static DoubleMatrix M(double[,] a)
        {
            var m = new DoubleMatrix(a.GetLength(0), a.GetLength(1));
            for (int i = 0; i < m.Rows; i++)
                for (int j = 0; j < m.Cols; j++)
                    m[i, j] = a[i, j];
            return m;
        }

        static DoubleVector V(params double[] a) { return new DoubleVector(a); }

        /// <summary>
        /// Serializes the object with BinaryFormatter into memory and reads it back; the stream is
        /// rewound to position 0 first, or Deserialize would start at the end of the written data.
        /// </summary>
        static T RoundTrip<T>(T o)
        {
            var f = new BinaryFormatter();
            using (var s = new MemoryStream())
            {
                f.Serialize(s, o);
                s.Position = 0;
                return (T)f.Deserialize(s);
            }
        }

        /// <summary>
        /// Builds the columns in the order factor a, factor b, numeric y, which is why the ANOVA
        /// constructors below get column indices 0, 1 and 2; the three arrays give one entry per
        /// observation, in the same order.
        /// </summary>
        static DataFrame Frame(string a, string[] av, string b, string[] bv, double[] y)
        {
            var col = new DFNumericColumn("y");
            foreach (double v in y) col.Add(v);
            return new DataFrame(new DFColumn[] { new DFStringColumn(a, av), new DFStringColumn(b, bv), col });
        }

        // ---------------------------------------------------------------- regression

        [Fact]
        public void LinearRegressionWithInterceptGivesCoefficientsErrorsAndAnova()
        {
            // y = 2.2 + 0.6 x; RSS 2.4, SSR 3.6, MSE 0.8, Sxx 10.
            var lr = new LinearRegression(M(new double[,] { { 1 }, { 2 }, { 3 }, { 4 }, { 5 } }), V(2, 4, 5, 4, 5), true);
            Assert.True(lr.IsGood);
            var p = lr.ParameterEstimates;
            // With x mean 3 and y mean 4, Sxy = 4 + 0 + 0 + 0 + 2 = 6, so the slope is 6 / 10 =
            // 0.6 and the intercept 4 - 0.6 * 3 = 2.2; the standard errors are sqrt(0.8 / 10) and
            // sqrt(0.8 * (1/5 + 9/10)).
            Assert.Equal(2.2, p[0].Value, 10);
            Assert.Equal(0.6, p[1].Value, 10);
            Assert.Equal(Math.Sqrt(0.88), p[0].StandardError, 10);
            Assert.Equal(Math.Sqrt(0.08), p[1].StandardError, 10);
            // t = 0.6 / sqrt(0.08) = 2.1213, and its square is 4.5, the F below, so the slope's
            // test against 0 and the overall F test share the p-value 0.124027.
            Assert.Equal(0.124027, p[1].TStatisticPValue(0), 5);

            var anova = new LinearRegressionAnova(lr);
            Assert.Equal(3.6, anova.RegressionSumOfSquares, 10);
            Assert.Equal(2.4, anova.ResidualSumOfSquares, 10);
            Assert.Equal(1, anova.ModelDegreesOfFreedom);
            Assert.Equal(3, anova.ErrorDegreesOfFreedom);
            // Total sum of squares is 4 + 0 + 1 + 0 + 1 = 6, so R squared = 3.6 / 6, and F = 3.6 /
            // (2.4 / 3).
            Assert.Equal(0.6, anova.RSquared, 10);
            Assert.Equal(4.5, anova.FStatistic, 10);
            Assert.Equal(0.124027, anova.FStatisticPValue, 5);
        }

        [Fact]
        public void LinearRegressionWithoutInterceptUsesUncenteredSums()
        {
            // y = b x with b = sum(xy)/sum(x^2) = 29/30.
            var lr = new LinearRegression(M(new double[,] { { 1 }, { 2 }, { 3 }, { 4 } }), V(1, 3, 2, 4), false);
            var p = lr.ParameterEstimates;
            Assert.Single(p);
            // sum(xy) = 1 + 6 + 6 + 16 = 29 and sum(x^2) = 30; with one parameter and no
            // intercept, the error degrees of freedom are 4 - 1 = 3.
            Assert.Equal(29.0 / 30, p[0].Value, 10);
            Assert.Equal(0.147824, p[0].StandardError, 5);
            Assert.Equal(0.007269, p[0].TStatisticPValue(0), 5);

            var anova = new LinearRegressionAnova(lr);
            Assert.Equal(1, anova.ModelDegreesOfFreedom);
            Assert.Equal(3, anova.ErrorDegreesOfFreedom);
            // Uncentered R squared: SSR = b^2 * 30 = 28.0333 against sum(y^2) = 30 gives 0.934444,
            // and F = 28.0333 / ((30 - 28.0333) / 3) = 42.7627.
            Assert.Equal(0.934444, anova.RSquared, 5);
            Assert.Equal(42.762712, anova.FStatistic, 5);
        }

        [Fact]
        public void RankDeficientDesignIsNotAGoodFit()
        {
            // The second column is twice the first: the pivoted QR finds rank 1.
            var lr = new LinearRegression(M(new double[,] { { 1, 2 }, { 2, 4 }, { 3, 6 }, { 4, 8 } }), V(1, 2, 3, 5), true);
            Assert.False(lr.IsGood);
            // The failed fit is reported through IsGood and a message that mentions rank; the
            // constructor does not throw.
            Assert.Contains("rank", lr.ParameterCalculationErrorMessage);
        }

        // ---------------------------------------------------------------- ANOVA

        [Fact]
        public void TwoWayAnovaFromDataFrame()
        {
            // 2x2 design, 2 per cell: SSA 18, SSB 72, SSAB 8, SSE 8 on 4 df.
            var df = Frame("A", new[] { "a1", "a1", "a1", "a1", "a2", "a2", "a2", "a2" },
                           "B", new[] { "b1", "b1", "b2", "b2", "b1", "b1", "b2", "b2" },
                           new double[] { 1, 3, 5, 7, 2, 4, 10, 12 });
            var t = new TwoWayAnova(df, 0, 1, 2).AnovaTable;
            // The grand mean is 5.5. Factor A's means of 4 and 6.5 give 8 * 1.5^2 = 18, factor B's
            // means of 2.5 and 8.5 give 8 * 3^2 = 72, and F(A) = 18 / (8 / 4) = 9.
            Assert.Equal(18, t.SumOfSquares("A"), 8);
            Assert.Equal(72, t.SumOfSquares("B"), 8);
            Assert.Equal(8, t.InteractionSumOfSquares, 8);
            Assert.Equal(8, t.ErrorSumOfSquares, 8);
            Assert.Equal(4, t.ErrorDegreesOfFreedom);
            Assert.Equal(106, t.TotalSumOfSquares, 8);
            Assert.Equal(9, t.Fstatistic("A"), 8);
            Assert.Equal(36, t.Fstatistic("B"), 8);
            Assert.Equal(0.039942, t.FstatisticPvalue("A"), 5);
            // The clone is taken through ICloneable and must have the same concrete table type,
            // and the interaction parameter's clone must keep its Beta.
            Assert.IsType<TwoWayAnovaTable>(((ICloneable)t).Clone());
            AnovaRegressionInteractionParam ip = new TwoWayAnova(df, 0, 1, 2).RegressionInteractionParameters[0];
            Assert.Equal(ip.Beta, ((AnovaRegressionInteractionParam)ip.Clone()).Beta);
        }

        [Fact]
        public void OneWayRanovaTable()
        {
            // Subjects in rows, treatments in columns: SSTr 24, SSSubj 6, SSE 12, F(2,4) = 4.
            var r = new OneWayRanova(M(new double[,] { { 2, 4, 6 }, { 3, 5, 10 }, { 4, 6, 5 } }));
            var t = r.RanovaTable;
            // 45 over 9 cells gives the grand mean 5. Treatment means of 3, 5 and 7 give 3 * (4 +
            // 0 + 4) = 24, subject means of 4, 6 and 5 give 3 * (1 + 1 + 0) = 6, and the error is
            // what remains of the total 42.
            Assert.Equal(5, r.GrandMean, 10);
            Assert.Equal(24, t.SumOfSquaresTreatment, 10);
            Assert.Equal(6, t.SumOfSquaresWithinSubject, 10);
            Assert.Equal(12, t.SumOfSquaresError, 10);
            Assert.Equal(42, t.SumOfSquaresTotal, 10);
            Assert.Equal(4, t.DegreesOfFreedomError);
            Assert.Equal(8, t.DegreesOfFreedomTotal);
            // F = (24 / 2) / (12 / 4) = 4 on 2 and 4 degrees of freedom; the clone must carry the
            // same statistic.
            Assert.Equal(4, t.FStatistic, 10);
            Assert.Equal(1.0 / 9, t.FStatisticPValue, 6);
            var copy = (OneWayRanovaTable)((ICloneable)t).Clone();
            Assert.Equal(4, copy.FStatistic, 10);
        }

        [Fact]
        public void TwoWayRanovaTestsBetweenFactorAgainstSubjects()
        {
            // Time (repeated) x group (between), 3 subjects per group, each subject the k-th row
            // of its cells: SSA 27, SSB 48, SSAB 3, subjects 6 on 4 df, error 2 on 4 df.
            var time = new[] { "t1", "t1", "t1", "t1", "t1", "t1", "t2", "t2", "t2", "t2", "t2", "t2" };
            var group = new[] { "g1", "g1", "g1", "g2", "g2", "g2", "g1", "g1", "g1", "g2", "g2", "g2" };
            var y = new double[] { 3, 4, 5, 6, 8, 7, 5, 7, 6, 10, 11, 12 };
            // Time, at index 0, is the repeated factor, and Group, at index 1, is the between
            // factor.
            var r = new TwoWayRanova(Frame("Time", time, "Group", group, y), 0, 1, 2);
            var t = r.RanovaTable;
            Assert.Equal(27, t.SumOfSquares("Time"), 8);
            Assert.Equal(48, t.SumOfSquares("Group"), 8);
            Assert.Equal(3, t.InteractionSumOfSquares, 8);
            Assert.Equal(6, t.SumOfSquares(TwoWayRanovaTable.SubjectsRowKey), 8);
            Assert.Equal(4, t.DegreesOfFreedom(TwoWayRanovaTable.SubjectsRowKey));
            Assert.Equal(2, t.ErrorSumOfSquares, 8);
            // Time (means 5.5 and 8.5) and the interaction are tested against error 2 / 4, giving
            // 27 / 0.5 = 54 and 3 / 0.5 = 6. Group (means 5 and 9) is tested against subjects 6 /
            // 4, giving 48 / 1.5 = 32.
            Assert.Equal(54, t.Fstatistic("Time"), 6);
            Assert.Equal(32, t.Fstatistic("Group"), 6);
            Assert.Equal(0.004813, t.FstatisticPvalue("Group"), 5);
            Assert.Equal(6, t.InteractionFstatistic, 6);
            Assert.IsType<TwoWayRanovaTable>(((ICloneable)t).Clone());
            AnovaRegressionSubjectParam sp = r.RegressionSubjectParameters[0];
            var sc = (AnovaRegressionSubjectParam)sp.Clone();
            // The cloned subject parameter must compare equal to the original, both as a whole and
            // in its Beta.
            Assert.Equal(sp, sc);
            Assert.Equal(sp.Beta, sc.Beta);
        }

        [Fact]
        public void TwoWayRanovaTwoTestsEachFactorAgainstItsSubjectInteraction()
        {
            // 3 subjects measured at every A x B cell.
            var a = new[] { "a1", "a1", "a1", "a1", "a1", "a1", "a2", "a2", "a2", "a2", "a2", "a2" };
            var b = new[] { "b1", "b1", "b1", "b2", "b2", "b2", "b1", "b1", "b1", "b2", "b2", "b2" };
            var y = new double[] { 1, 2, 3, 3, 5, 4, 4, 5, 7, 8, 9, 12 };
            var t = new TwoWayRanovaTwo(Frame("A", a, "B", b, y), 0, 1, 2).RanovaTable;
            // F(A) = 60.75 / (3.5 / 2) = 34.714286, since the subject-by-A interaction has (3 - 1)
            // * (2 - 1) = 2 degrees of freedom.
            Assert.Equal(60.75, t.SumOfSquares("A"), 6);
            Assert.Equal(30.083333, t.SumOfSquares("B"), 5);
            Assert.Equal(3.5, t.SubjectInteractionSumOfSquares("A"), 6);
            Assert.Equal(34.714286, t.Fstatistic("A"), 5);
            Assert.Equal(361, t.Fstatistic("B"), 4);
            Assert.Equal(7, t.InteractionFstatistic, 5);
            Assert.Equal(112.25, t.TotalSumOfSquares, 6);
        }

        // ---------------------------------------------------------------- PCA

        [Fact]
        public void DoublePcaFindsTheMainAxis()
        {
            // Points along (1,1) with spread 16 and along (1,-1) with spread 4.
            var pca = new DoublePCA(M(new double[,] { { 2, 2 }, { -2, -2 }, { 1, -1 }, { -1, 1 } }));
            // Projections on (1,1)/sqrt(2) square to 8 + 8 + 0 + 0 = 16, and on (1,-1)/sqrt(2) to
            // 0 + 0 + 2 + 2 = 4, so the proportions are 16/20 and 4/20; with an n - 1 = 3 divisor,
            // the first eigenvalue is 16/3.
            Assert.Equal(0.8, pca.VarianceProportions[0], 10);
            Assert.Equal(0.2, pca.VarianceProportions[1], 10);
            Assert.Equal(16.0 / 3, pca.Eigenvalues[0], 10);
            double h = Math.Sqrt(0.5);
            // An eigenvector's sign is arbitrary, so the checks use the absolute value and the
            // relation between entries: equal in the first column, opposite in the second.
            Assert.Equal(h, Math.Abs(pca.Loadings[0, 0]), 10);
            Assert.Equal(pca.Loadings[0, 0], pca.Loadings[1, 0], 10);
            Assert.Equal(-pca.Loadings[0, 1], pca.Loadings[1, 1], 10);
            // 0.8 alone reaches 0.75, but 0.9 needs both components; no set of proportions reaches
            // 1.5, and the call throws.
            Assert.Equal(1, pca.Threshold(0.75));
            Assert.Equal(2, pca.Threshold(0.9));
            Assert.Throws<InvalidArgumentException>(() => pca.Threshold(1.5));
        }

        [Fact]
        public void FloatPcaMatchesDouble()
        {
            var x = new FloatMatrix(4, 2);
            float[] v = { 2, 2, -2, -2, 1, -1, -1, 1 };
            // v holds the same four points as the double test, as x, y pairs, so row i takes v[2i]
            // and v[2i + 1]; single precision is checked to 5 places.
            for (int i = 0; i < 4; i++) { x[i, 0] = v[2 * i]; x[i, 1] = v[2 * i + 1]; }
            var pca = new FloatPCA(x);
            Assert.Equal(0.8, pca.VarianceProportions[0], 5);
            Assert.Equal(Math.Sqrt(0.5), Math.Abs(pca.Loadings[1, 0]), 5);
            Assert.Equal(1, pca.Threshold(0.75));
        }

        // ---------------------------------------------------------------- PLS

        // y1 = 1 + 2 x1 - x2 and y2 = x1 + x2 exactly; x3 = x1 + x2, so two components span X
        // (PLS2 fits fewer components than predictors).
        static readonly double[,] Xd = { { 1, 2, 3 }, { 2, 1, 3 }, { 3, 5, 8 }, { 4, 3, 7 }, { 5, 6, 11 }, { 6, 2, 8 }, { 7, 7, 14 }, { 8, 4, 12 }, { 9, 9, 18 }, { 10, 1, 11 } };
        static double Y1(double a, double b) { return 1 + 2 * a - b; }

        [Fact]
        public void Pls1FitsAndPredicts()
        {
            var X = M(Xd);
            var y = new DoubleVector(10);
            for (int i = 0; i < 10; i++) y[i] = Y1(X[i, 0], X[i, 1]);
            var pls = new PLS1(X, y, 2);
            Assert.True(pls.IsGood);
            // The point (3, 1, 4) keeps x3 = x1 + x2, and Y1(3, 1) = 1 + 6 - 1 = 6.
            Assert.Equal(6, pls.Predict(V(3, 1, 4)), 8);

            // A second model, fitted on other data, leaves the first one's fit alone.
            new PLS1(X, X.Col(0), 2);
            Assert.Equal(6, pls.Predict(V(3, 1, 4)), 8);
        }

        [Fact]
        public void Pls2NipalsAndSimplsFitAndPredict()
        {
            var X = M(Xd);
            var Y = new DoubleMatrix(10, 2);
            for (int i = 0; i < 10; i++) { Y[i, 0] = Y1(X[i, 0], X[i, 1]); Y[i, 1] = X[i, 0] + X[i, 1]; }
            // Both algorithm objects go through the same PLS2 constructor and must reproduce the
            // exact fit.
            foreach (IPLS2Calc calc in new IPLS2Calc[] { new PLS2NipalsAlgorithm(), new PLS2SimplsAlgorithm() })
            {
                var pls = new PLS2(calc, X, Y, 2);
                Assert.True(pls.IsGood, pls.Message);
                var p = pls.Predict(V(3, 1, 4));
                Assert.Equal(6, p[0], 6);
                // The second response is x1 + x2 = 3 + 1 = 4; with exact data, the first
                // response's coefficient of determination is 1.
                Assert.Equal(4, p[1], 6);
                var anova = new PLS2Anova(pls);
                Assert.Equal(1, anova.CoefficientOfDetermination[0], 8);
            }
        }

        [Fact]
        public void Pls2SerializationKeepsSettings()
        {
            var nipals = new PLS2NipalsAlgorithm();
            nipals.MaxIterations = 7;
            var X = M(Xd);
            var Y = new DoubleMatrix(10, 1);
            for (int i = 0; i < 10; i++) Y[i, 0] = X[i, 0] + X[i, 1];
            // Calculate runs before serializing, so the round trip covers an algorithm that has
            // been used, and MaxIterations must come back as 7.
            nipals.Calculate(X, Y, 1);
            Assert.Equal(7, RoundTrip(nipals).MaxIterations);
            var anova = RoundTrip(new PLS2Anova(new PLS2(X, Y, 2)));
            Assert.Equal(1, anova.CoefficientOfDetermination[0], 8);
        }

        // ---------------------------------------------------------------- cross-validation

        [Fact]
        public void LeaveOneOutCrossValidationOfPls1()
        {
            // One predictor and one component is ordinary regression: the leave-one-out residual
            // is e_i / (1 - h_ii), giving (4 + 0.734694 + 1.5625 + 0.734694 + 0.25) / 5.
            var cv = new PLS1CrossValidation(new LeaveOneOutSubsets());
            cv.DoCrossValidation(M(new double[,] { { 1 }, { 2 }, { 3 }, { 4 }, { 5 } }), V(2, 4, 5, 4, 5), 1);
            Assert.Equal(5, cv.Results.Length);
            // Fitted values 2.8 to 5.2 leave residuals -0.8, 0.6, 1, -0.6 and -0.2, with leverages
            // 1/5 + (x - 3)^2/10 of 0.6, 0.3, 0.2, 0.3 and 0.6. Dividing gives -2, 0.857, 1.25,
            // -0.857 and -0.5, whose squares average 7.2819 / 5 = 1.456378.
            Assert.Equal(1.456378, cv.AverageMeanSqrError, 5);
            // Each result keeps its own fold.
            var held = cv.Results.Select(r => r.CrossValidationData.PredictorTestingSet[0, 0]).OrderBy(x => x);
            Assert.Equal(new double[] { 1, 2, 3, 4, 5 }, held);
        }

        [Fact]
        public void KFoldMakesKFoldsCoveringEveryRowOnce()
        {
            var X = M(Xd);
            var subsets = new KFoldSubsets(3).GetTestingSubsets(X, X);
            // Ten rows in three folds split as 3, 3 and 4, and the indices together must be 0 to 9
            // with none repeated; a response of 9 rows against 10 predictor rows throws.
            Assert.Equal(3, subsets.Length);
            Assert.Equal(new[] { 3, 3, 4 }, subsets.Select(s => s.Length).OrderBy(n => n));
            Assert.Equal(Enumerable.Range(0, 10), subsets.SelectMany(s => s.Indices).OrderBy(i => i));
            Assert.Throws<InvalidArgumentException>(() => new KFoldSubsets(3).GetTestingSubsets(X, new DoubleMatrix(9, 1)));
        }

        [Fact]
        public void KFoldCrossValidationOfPls2()
        {
            var X = M(Xd);
            var Y = new DoubleMatrix(10, 2);
            for (int i = 0; i < 10; i++) { Y[i, 0] = Y1(X[i, 0], X[i, 1]); Y[i, 1] = X[i, 0] + X[i, 1]; }
            var cv = new PLS2CrossValidation(new KFoldSubsets(5));
            cv.DoCrossValidation(X, Y, 2);
            Assert.True(cv.IsGood, cv.Message);
            Assert.Equal(5, cv.Results.Length);
            // Five folds of ten rows hold out two rows each. Each result must own its fold data,
            // and as the responses are exact linear functions of X, both mean squared errors are
            // 0.
            Assert.True(cv.Results.All(r => r.CrossValidationData.NumTestingSamples == 2));
            Assert.NotSame(cv.Results[0].CrossValidationData, cv.Results[1].CrossValidationData);
            Assert.Equal(0, cv.AverageMeanSqrError[0], 8);
            Assert.Equal(0, cv.AverageMeanSqrError[1], 8);
        }

        // ---------------------------------------------------------------- clustering, power method

        [Fact]
        public void HierarchicalClusteringCutIntoThree()
        {
            var ca = new ClusterAnalysis(M(new double[,] { { 0 }, { 10 }, { 1 }, { 20 }, { 11 } }));
            // The values 0 and 1, 10 and 11, and 20 form three groups; cluster numbers are
            // compared only for equality, since the number each group gets is not asserted.
            int[] c = ca.CutTree(3).Clusters;
            Assert.Equal(c[0], c[2]);
            Assert.Equal(c[1], c[4]);
            Assert.Equal(3, c.Distinct().Count());
            // Six clusters cannot be cut from five observations, so the call throws.
            Assert.Throws<InvalidArgumentException>(() => ca.CutTree(6));
        }

        [Fact]
        public void PowerMethodFindsDominantEigenpair()
        {
            var pm = new PowerMethod();
            // The eigenvalues are 3 and 1, with vectors (1, 1) and (1, -1); the assertions expect
            // the dominant vector as (1, 1), not at unit length. A 2 by 3 matrix has no eigenpair
            // and throws.
            Assert.True(pm.CalculateDominantEigenvector(M(new double[,] { { 2, 1 }, { 1, 2 } })));
            Assert.Equal(3, pm.DominantEigenvalue, 6);
            Assert.Equal(1, pm.DominantEigenvector[0], 6);
            Assert.Equal(1, pm.DominantEigenvector[1], 6);
            Assert.Throws<InvalidArgumentException>(() => pm.CalculateDominantEigenvector(new DoubleMatrix(2, 3)));
        }

        /// <summary>
        /// Passes its matrix straight to the SymmetricMatrix constructor; the tests build every
        /// symmetric matrix through it.
        /// </summary>
        class Sym : SymmetricMatrix
        {
            public Sym(DoubleMatrix a) : base(a) { }
        }

        [Fact]
        public void SymmetricMatrixElementWiseOperations()
        {
            var s = new Sym(M(new double[,] { { 1, 2, 3 }, { 2, 4, 5 }, { 3, 5, 9 } }));
            var sq = s * s;
            // The products are element-wise: sq[0, 1] = 2 * 2 = 4 and sq[2, 2] = 9 * 9 = 81, where
            // a matrix product would give 1*2 + 2*4 + 3*5 = 25 at [0, 1]; the result stays
            // symmetric.
            Assert.Equal(4, sq[0, 1]);
            Assert.Equal(sq[1, 2], sq[2, 1]);
            Assert.Equal(81, sq[2, 2]);
            // Apply maps each element, so sqrt(9) = 3. Adding the scalar 1 turns 5 into 6, and s /
            // s is 1 in every cell, as s has no zeros.
            Assert.Equal(3, s.Apply(Math.Sqrt)[2, 2], 12);
            Assert.Equal(6, (s + 1)[1, 2]);
            Assert.Equal(1, (s / s)[2, 0]);
            // A 3 by 3 times a 2 by 2 throws on size, and the constructor rejects a source that is
            // not square.
            Assert.Throws<MismatchedSizeException>(() => s * new Sym(new DoubleMatrix(2, 2)));
            Assert.Throws<MatrixNotSquareException>(() => new Sym(new DoubleMatrix(2, 3)));
        }
    }
}
