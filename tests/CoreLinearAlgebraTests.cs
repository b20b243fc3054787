/*
 * Tests check LU factorizations of real and complex matrices and least-squares fits, each against
 * a small system whose answer is worked by hand in the comments. Real builds matrices from
 * row-major lists. RowOf, Single and ToFloat build complex rows, one-element vectors and
 * single-precision copies of the double data. AssertComplex and Close compare results within a
 * tolerance: 1e-12 for double and 1e-5 for float. One test also calls the native gebal balancing
 * routine directly with by-reference arguments.
 */
using CenterSpace.NMath.Core;
using Xunit;

// LU factorization and least squares through the Core classes and native LAPACK.
public class CoreLinearAlgebraTests
{
    /// <summary>
    /// rowMajor must hold rows*cols values, and element (i,j) comes from index i*cols + j, so
    /// Real(2,2,1,2,3,4) is [1 2; 3 4].
    /// </summary>
    static DoubleMatrix Real(int rows, int cols, params double[] rowMajor)
    {
        var m = new DoubleMatrix(rows, cols);
        for (int i = 0; i < rows; i++)
            for (int j = 0; j < cols; j++)
                m[i, j] = rowMajor[i * cols + j];
        return m;
    }

    [Fact]
    public void DoubleLUFactSolvesAndGivesDeterminantInverseAndConditionNumber()
    {
        // A = [2 1 1; 4 -6 0; -2 7 2], det -16, A [1 1 2] = [5 -2 9],
        // inv(A) = adj(A) / -16, ||A||1 = 14, ||inv||1 = 2.25, ||A||inf = 11, ||inv||inf = 3.
        var lu = new DoubleLUFact(Real(3, 3, 2, 1, 1, 4, -6, 0, -2, 7, 2));

        DoubleVector x = lu.Solve(new DoubleVector(new double[] { 5, -2, 9 }));
        // Close compares element by element within an absolute tolerance of 1e-12.
        Assert.Equal(new[] { 1.0, 1.0, 2.0 }, new[] { x[0], x[1], x[2] }, new Close(1e-12));
        Assert.Equal(-16.0, lu.Determinant(), 12);

        DoubleMatrix inv = lu.Inverse();
        // These are inv(A) row by row, read back with k / 3 as the row and k % 3 as the column.
        double[] expected = { 0.75, -0.3125, -0.375, 0.5, -0.375, -0.25, -1, 1, 1 };
        for (int k = 0; k < 9; k++)
            Assert.Equal(expected[k], inv[k / 3, k % 3], 12);

        // ConditionNumber returns the reciprocal: column sums give 14 for A and 0.75 + 0.5 + 1 =
        // 2.25 for the inverse, so the result is 1 / (14 * 2.25) = 1 / 31.5, and row sums give 11
        // and 3, so 1 / 33.
        Assert.Equal(1 / 31.5, lu.ConditionNumber(NormType.OneNorm, false), 12);
        Assert.Equal(1 / 33.0, lu.ConditionNumber(NormType.InfinityNorm, false), 12);
        // For this matrix, the flag leaves the one-norm result unchanged.
        Assert.Equal(1 / 31.5, lu.ConditionNumber(NormType.OneNorm, true), 12);
        Assert.False(lu.IsSingular);

        // [1 1 9; 3 1 1; 2 9 1] pivots on rows 1, 2 and 0 in turn, so P holds e2, e0 and e1 as rows.
        DoubleMatrix p = new DoubleLUFact(Real(3, 3, 1, 1, 9, 3, 1, 1, 2, 9, 1)).P;
        for (int k = 0; k < 9; k++)
            Assert.Equal(CyclePermutation[k], p[k / 3, k % 3]);
    }

    /// <summary>
    /// The expected permutation for the cycle matrix, row by row, is shared by the real test and
    /// the complex tests.
    /// </summary>
    static readonly double[] CyclePermutation = { 0, 0, 1, 1, 0, 0, 0, 1, 0 };

    [Fact]
    public void ComplexLUFactsSolveAComplexSystem()
    {
        // A = [1 2i; 3 4], det 4 - 6i; A [1+i, 2] = [1+5i, 11+3i].
        var a = new DoubleComplexMatrix(2, 2);
        // Each row is written by assigning a 1x2 matrix into a one-row block of a.
        a[new Range(0, 0), new Range(0, 1)] = RowOf(new DoubleComplex(1, 0), new DoubleComplex(0, 2));
        a[new Range(1, 1), new Range(0, 1)] = RowOf(new DoubleComplex(3, 0), new DoubleComplex(4, 0));
        var b = new DoubleComplexVector(2);
        b[0] = new DoubleComplex(1, 5);
        b[1] = new DoubleComplex(11, 3);

        // As a check, A [1+i, 2] = [(1+i) + 4i, 3(1+i) + 8] and det = 1*4 - 2i*3.
        var lu = new DoubleComplexLUFact(a);
        DoubleComplexVector x = lu.Solve(b);
        AssertComplex(1, 1, x[0], 1e-12);
        AssertComplex(2, 0, x[1], 1e-12);
        AssertComplex(4, -6, lu.Determinant(), 1e-12);

        var fa = new FloatComplexMatrix(2, 2);
        var fb = new FloatComplexVector(2);
        for (int i = 0; i < 2; i++)
        {
            // Rows are copied through the row view after ToFloat narrows each part to single
            // precision.
            fa.Row(i)[Slice.All] = ToFloat(a.Row(i));
            fb[i] = new FloatComplex(b[i].Real, b[i].Imag);
        }
        var flu = new FloatComplexLUFact(fa);
        FloatComplexVector fx = flu.Solve(fb);
        AssertComplex(1, 1, fx[0], 1e-5);
        AssertComplex(2, 0, fx[1], 1e-5);
        AssertComplex(4, -6, flu.Determinant(), 1e-5);

        // The cycle of the real test, through both complex factorizations.
        var cz = new DoubleComplexMatrix(3, 3);
        var cf = new FloatComplexMatrix(3, 3);
        double[] cycle = { 1, 1, 9, 3, 1, 1, 2, 9, 1 };
        for (int k = 0; k < 9; k++)
        {
            // Writing through the Row view fills the matrices element by element, with zero
            // imaginary parts.
            cz.Row(k / 3)[k % 3] = new DoubleComplex(cycle[k], 0);
            cf.Row(k / 3)[k % 3] = new FloatComplex((float)cycle[k], 0);
        }
        DoubleComplexMatrix pz = new DoubleComplexLUFact(cz).P;
        FloatComplexMatrix pf = new FloatComplexLUFact(cf).P;
        for (int k = 0; k < 9; k++)
        {
            // Both complex P matrices must equal the real permutation exactly.
            Assert.Equal(CyclePermutation[k], pz.Row(k / 3)[k % 3].Real);
            Assert.Equal(CyclePermutation[k], pf.Row(k / 3)[k % 3].Real);
        }

        // Balancing an upper triangular matrix (column-major) isolates every eigenvalue: ilo = ihi = 1.
        DoubleComplex[] t = { 1, 0, 0, 2, 3, 0, 4, 5, 6 };
        double[] scale = new double[3];
        // Job 'B' asks gebal to both permute and scale, and the character is passed as an sbyte.
        sbyte job = (sbyte)'B';
        // info starts at -1, so asserting 0 shows that the routine wrote it; 3 is passed as the
        // leading dimension.
        int n = 3, ilo = 0, ihi = 0, info = -1;
        CenterSpace.NMath.Kernel.MatrixSupport.nmath_gebal(ref job, ref n, ref t[0], 3, ref ilo, ref ihi, ref scale[0], ref info);
        // ilo and ihi use LAPACK's one-based numbering.
        Assert.Equal(new[] { 0, 1, 1 }, new[] { info, ilo, ihi });
    }

    [Fact]
    public void DoubleLeastSquaresFitsALineWithAndWithoutIntercept()
    {
        // Points (0,1) (1,3) (2,2) (3,5): xbar 1.5, ybar 2.75, Sxx 5, Sxy 5.5,
        // so y = 1.1 + 1.1 x, residuals [-0.1 0.8 -1.3 0.6], RSS 2.7.
        DoubleMatrix a = Real(4, 1, 0, 1, 2, 3);
        var y = new DoubleVector(new double[] { 1, 3, 2, 5 });

        // Passing true adds an intercept column, so X has two entries and the rank counts that
        // column.
        var fit = new DoubleLeastSquares(a, y, true);
        Assert.Equal(2, fit.X.Length);
        Assert.Equal(1.1, fit.X[0], 12);
        Assert.Equal(1.1, fit.X[1], 12);
        // The residuals are y minus the fit: 1 - 1.1, 3 - 2.2, 2 - 3.3 and 5 - 4.4; their squares
        // 0.01 + 0.64 + 1.69 + 0.36 sum to 2.7.
        Assert.Equal(new[] { -0.1, 0.8, -1.3, 0.6 }, fit.Residuals.ToArrayForTest(), new Close(1e-12));
        Assert.Equal(2.7, fit.ResidualSumOfSquares, 12);
        Assert.Equal(2, fit.Rank);

        // Through the origin: b = sum(xy) / sum(x^2) = 22 / 14, RSS = 31 / 7.
        var origin = new DoubleLeastSquares(a, y);
        Assert.Equal(1, origin.X.Length);
        Assert.Equal(22.0 / 14, origin.X[0], 12);
        Assert.Equal(new[] { 1, 10.0 / 7, -8.0 / 7, 2.0 / 7 }, origin.Residuals.ToArrayForTest(), new Close(1e-12));
        Assert.Equal(31.0 / 7, origin.ResidualSumOfSquares, 12);
        Assert.Equal(1, origin.Rank);

        // a has four rows, but y has three elements.
        Assert.Throws<MismatchedSizeException>(() => new DoubleLeastSquares(a, new DoubleVector(3)));
    }

    [Fact]
    public void ComplexLeastSquaresFitWithAndWithoutIntercept()
    {
        // a = [0 1 2], y = [i, 1+2i, 2+3i] lies on y = i + (1+i) a exactly.
        var a = new DoubleComplexMatrix(3, 1);
        var y = new DoubleComplexVector(3);
        for (int i = 0; i < 3; i++)
        {
            // Each element is set by assigning a one-element vector into a one-element range of
            // the column view.
            a.Col(0)[new Range(i, i)] = Single(new DoubleComplex(i, 0));
            y[i] = new DoubleComplex(i, i + 1);
        }
        var fit = new DoubleComplexLeastSquares(a, y, true);
        // X[0] is the intercept i and X[1] is the slope 1 + i; the points lie exactly on this
        // line, so the RSS is 0.
        AssertComplex(0, 1, fit.X[0], 1e-12);
        AssertComplex(1, 1, fit.X[1], 1e-12);
        Assert.Equal(0.0, fit.ResidualSumOfSquares, 12);
        Assert.Equal(2, fit.Rank);

        // Without intercept: b = (a^H y) / (a^H a) = (0 + 1+2i + 4+6i) / 5 = 1 + 1.6i,
        // residuals y - b a = [i, 0.4i, -0.2i], RSS 1 + 0.16 + 0.04 = 1.2.
        var origin = new DoubleComplexLeastSquares(a, y);
        AssertComplex(1, 1.6, origin.X[0], 1e-12);
        AssertComplex(0, 0.4, origin.Residuals[1], 1e-12);
        Assert.Equal(1.2, origin.ResidualSumOfSquares, 12);
        Assert.Equal(1, origin.Rank);

        var fa = new FloatComplexMatrix(3, 1);
        var fy = new FloatComplexVector(3);
        for (int i = 0; i < 3; i++)
        {
            // The single-precision copies go through ToFloat element by element and should reach
            // the same answers within 1e-5.
            fa.Col(0)[new Range(i, i)] = ToFloat(a.Col(0)[new Range(i, i)]);
            fy[i] = new FloatComplex(y[i].Real, y[i].Imag);
        }
        var ffit = new FloatComplexLeastSquares(fa, fy, true);
        AssertComplex(0, 1, ffit.X[0], 1e-5);
        AssertComplex(1, 1, ffit.X[1], 1e-5);
        Assert.Equal(2, ffit.Rank);
        var forigin = new FloatComplexLeastSquares(fa, fy);
        AssertComplex(1, 1.6, forigin.X[0], 1e-5);
        Assert.Equal(1.2f, forigin.ResidualSumOfSquares, 5);
    }

    /// <summary>
    /// Builds the 1x2 row by setting each one-element range of the row view.
    /// </summary>
    static DoubleComplexMatrix RowOf(DoubleComplex a, DoubleComplex b)
    {
        var m = new DoubleComplexMatrix(1, 2);
        m.Row(0).Set(new Range(0, 0), a);
        m.Row(0).Set(new Range(1, 1), b);
        return m;
    }

    static DoubleComplexVector Single(DoubleComplex c)
    {
        var v = new DoubleComplexVector(1);
        v[0] = c;
        return v;
    }

    /// <summary>
    /// Narrows each real and imaginary part to float in a new vector.
    /// </summary>
    static FloatComplexVector ToFloat(DoubleComplexVector v)
    {
        var f = new FloatComplexVector(v.Length);
        for (int i = 0; i < v.Length; i++)
            f[i] = new FloatComplex(v[i].Real, v[i].Imag);
        return f;
    }

    /// <summary>
    /// Checks the real and imaginary parts separately, each within tol, rather than the modulus of
    /// the difference.
    /// </summary>
    static void AssertComplex(double re, double im, DoubleComplex c, double tol)
    {
        Assert.InRange(c.Real, re - tol, re + tol);
        Assert.InRange(c.Imag, im - tol, im + tol);
    }

    /// <summary>
    /// Gives Assert.Equal on sequences an equality within an absolute tolerance.
    /// </summary>
    internal class Close : System.Collections.Generic.IEqualityComparer<double>
    {
        readonly double tol_;
        public Close(double tol) { tol_ = tol; }
        public bool Equals(double a, double b) { return System.Math.Abs(a - b) <= tol_; }
        /// <summary>
        /// Values that are equal within the tolerance can still differ, and equal items must hash
        /// alike, so every value hashes to 0.
        /// </summary>
        public int GetHashCode(double a) { return 0; }
    }
}

static class VectorTestExtensions
{
    /// <summary>
    /// Reads through the indexer, so views with strides come out in their own element order.
    /// </summary>
    public static double[] ToArrayForTest(this DoubleVector v)
    {
        var a = new double[v.Length];
        for (int i = 0; i < v.Length; i++)
            a[i] = v[i];
        return a;
    }
}
