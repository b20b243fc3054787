/*
 * Gathers static numeric helpers for the statistics code. These cover parsing text with
 * missing-value markers, tolerance tests, log-space sums, log factorial, gamma and beta functions
 * with their incomplete forms, an erfc approximation, inverse hyperbolic functions, a cubic
 * solver, an alternating exponential series, linear interpolation and Givens rotations.
 * GammaIncomplete and BetaIncomplete choose between a series and a continued fraction, and
 * BetaIncomplete may call its continued fraction with the parameters swapped. The only mutable
 * shared state is factList, which LogFactorial grows on demand for every caller.
 */
using System;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
    internal class Numerics
    {
        /// <summary>
        /// Absolute tolerance behind IsVirtualZero and IsVirtuallyEqual; both comparisons include
        /// the boundary.
        /// </summary>
        internal static readonly double VirtualZero = 1e-10;
        internal static readonly double CloseToZero = 1e-5;

        /// <summary>
        /// Cache where index i holds log(i!); LogFactorial only appends to it, so entry 0 is
        /// log(0!) = 0 and every later entry adds log(i) to the one before it.
        /// </summary>
        static DoubleList factList = new DoubleList();

        /// <summary>
        /// Missing-value markers (empty, "?", "NA" or "N/A" in any case, ".") become NaN; other
        /// text goes to double.Parse with the current culture and throws if it cannot be parsed. A
        /// null string reaches ToUpper and throws.
        /// </summary>
        internal static double Convert(string str)
        {
            if (str == "" || str == "?" ||
                str.ToUpper() == "NA" ||
                str.ToUpper() == "N/A" ||
                str == "."
                || str == "?")
                return double.NaN;
            else
                return double.Parse(str);
        }

        /// <summary>
        /// NaN and both infinities count as missing, so an infinity produced by earlier arithmetic,
        /// such as 1/0, is treated like an absent value.
        /// </summary>
        internal static bool IsMissing(double d)
        {
            if (double.IsNaN(d)) return true;
            else if (double.IsPositiveInfinity(d)) return true;
            else if (double.IsNegativeInfinity(d)) return true;
            else return false;
        }

        internal static bool IsVirtualZero(double d)
        {
            return Math.Abs(d) <= VirtualZero;
        }

        /// <summary>
        /// The difference is absolute, not relative: near 1e6, doubles one step apart already
        /// differ by about 1.2e-10 and so compare as unequal.
        /// </summary>
        internal static bool IsVirtuallyEqual(double d1, double d2)
        {
            return Math.Abs(d1 - d2) <= VirtualZero;
        }

        internal static readonly double Log2 = Math.Log(2);
        /// <summary>
        /// EPS is the stopping test for the series and continued-fraction loops, FPMIN replaces
        /// near-zero Lentz denominators, and MAXITER caps the continued-fraction loops.
        /// </summary>
        internal static double EPS = 2.220446E-16;
        static readonly double FPMIN = 1e-30;
        static readonly double MAXITER = 1000;

        /// <summary>
        /// Returns x with its sign flipped when y is negative, without taking its absolute value
        /// first; for example NRSign(-3, -1) is 3. A y of -0.0 passes the &gt;= test, so x comes
        /// back unchanged.
        /// </summary>
        internal static double NRSign(double x, double y)
        {
            if (y >= 0.0)
                return x;
            else
                return -x;
        }

        /// <summary>
        /// Dividing by the larger magnitude keeps the squares from overflowing. For a = 3e200 and b
        /// = 4e200, r = 0.75 and the result is 4e200 * sqrt(1.5625) = 5e200. Two zeros give 0.
        /// </summary>
        internal static double Hypotenuse(double a, double b)
        {
            if (double.IsNaN(a) || double.IsNaN(b)) return double.NaN;
            else
            {
                double r;
                if (Math.Abs(a) > Math.Abs(b))
                {
                    r = b / a;
                    return Math.Abs(a) * Math.Sqrt(1.0 + r * r);
                }
                else if (b != 0.0)
                {
                    r = a / b;
                    return Math.Abs(b) * Math.Sqrt(1.0 + r * r);
                }
                else return 0.0;
            }
        }

        /// <summary>
        /// Counts the shifts until i reaches zero, which is its bit length: 0 gives 0, 1 gives 1, 8
        /// gives 4, and any negative value gives 0.
        /// </summary>
        internal static int Bit(int i)
        {
            int n = 0;
            while (i > 0)
            {
                i >>= 1;
                n++;
            }
            return n;
        }

        internal static int Kronecker(int i, int j)
        {
            return i == j ? 1 : 0;
        }

        internal static bool BetweenZeroOne(double d)
        {
            return d >= 0.0 && d <= 1.0;
        }

        /// <summary>
        /// Computes log(sum of exp(v)) by factoring out valueList[maxIndex], which must hold the
        /// largest value for the exponentials to stay at most 1. Entries of negative infinity (log
        /// of zero) are skipped. The max term contributes exp(0) = 1, so a sum of 1 or less means
        /// nothing else counts; an all negative-infinity list gives negative infinity. For {0, 0}
        /// the sum is 2 and the result is log 2.
        /// </summary>
        internal static double LogOfSum(double[] valueList, int maxIndex)
        {
            double sum = 0;
            for (int i = 0; i < valueList.Length; i++)
            {
                if (!double.IsNegativeInfinity(valueList[i]))
                {
                    sum += Math.Exp(valueList[i] - valueList[maxIndex]);
                }
            }
            if (sum <= 1)
            {
                return (valueList[maxIndex]);
            }

            return valueList[maxIndex] + Math.Log(sum);
        }

        internal static double LogOfSum(double logA, double logB)
        {
            double[] a = new double[2];
            a[0] = logA;
            a[1] = logB;
            // On a tie the first argument is taken as the maximum.
            return LogOfSum(a, Math.Max(logA, logB) == logA ? 0 : 1);
        }

        /// <summary>
        /// Only 0/0 is turned into 0; any other zero denominator follows IEEE rules, so 1/0 gives
        /// positive infinity.
        /// </summary>
        internal static double SafeDivide(double nom, double dnom)
        {
            if (nom == 0.0 && dnom == 0.0) return 0.0;
            return nom / dnom;
        }

        internal static void Swap(ref int i1, ref int i2)
        {
            int tmp = i2;
            i2 = i1;
            i1 = tmp;
        }

        internal static void Swap(ref double d1, ref double d2)
        {
            double tmp = d2;
            d2 = d1;
            d1 = tmp;
        }

        /// <summary>
        /// Leaves the pair in ascending order, swapping only when the first is strictly larger.
        /// </summary>
        internal static void Sort(ref int i1, ref int i2)
        {
            if (i1 > i2) Swap(ref i1, ref i2);
        }

        internal static void Sort(ref double d1, ref double d2)
        {
            if (d1 > d2) Swap(ref d1, ref d2);
        }

        internal static double Square(double x)
        {
            return x * x;
        }

        internal static double Cubic(double x)
        {
            return x * x * x;
        }

        /// <summary>
        /// A negative precision skips rounding. Math.Round rounds midpoints to even by default, so
        /// 2.5 at precision 0 gives 2.
        /// </summary>
        internal static double FixPrecision(double d, int precision)
        {
            if (precision < 0)
                return d;
            return Math.Round(d, precision);
        }

        internal static string ToString(int i, string format)
        {
            return i.ToString(format);
        }

        /// <summary>
        /// Uses the shared format strings from StatsSettings, formatted with the current culture.
        /// </summary>
        internal static string ToString(int i)
        {
            return ToString(i, StatsSettings.IntegerFormat);
        }

        internal static string ToString(double d, string format)
        {
            return d.ToString(format);
        }

        internal static string ToString(double d)
        {
            return ToString(d, StatsSettings.NumericFormat);
        }

        /// <summary>
        /// Converts the point to a radius and angle, subtracts degree from the angle, wraps the
        /// angle back into [-180, 180] and converts back. Rotating (1, 0) by 90 gives an angle of
        /// -90 and the point (0, -1). Values beyond ±360 are rejected.
        /// </summary>
        internal static DoublePair Rotate(DoublePair dp, double degree)
        {
            if (degree > 360 || degree < -360)
                throw new ArgumentException("Invalid argments for Numerics.Rotate!");
            if (degree == 0)
                return dp;
            // DEGREE scales the Atan2 result into the units of degree; dividing by it again before
            // Cos and Sin reverses the scaling.
            double DEGREE = 360.0 / 6.28318530718;
            double r = Math.Sqrt(dp.First * dp.First + dp.Second * dp.Second);
            double a = DEGREE * Math.Atan2(dp.Second, dp.First);
            a -= degree;
            if (a < -180)
                a += 360;
            else if (a > 180)
                a -= 360;
            return new DoublePair(
                    Math.Cos(a / DEGREE) * r,
                    Math.Sin(a / DEGREE) * r);
        }

        /// <summary>
        /// From 100 up, Stirling's approximation with a 1/(12x) correction replaces the table.
        /// Below that, missing entries are filled up to x; a first call with x = 3 leaves the cache
        /// as {0, 0, log 2, log 6}.
        /// </summary>
        internal static double LogFactorial(int x)
        {
            if (x >= 100)
                return x * Math.Log(x) - x + 0.5 * Math.Log(2 * x * Math.PI) + 1.0 / (12 * x);

            if (factList.Count > x)
                return (double)factList[x];

            if (factList.Count == 0)
                factList.Add(0.0);

            for (int i = factList.Count; i <= x; i++)
            {
                factList.Add((double)factList[i - 1] + Math.Log(i));
            }
            return (double)factList[x];
        }

        /// <summary>
        /// Log of n choose k from three log factorials; n = 5 and k = 2 give log 10.
        /// </summary>
        internal static double LogBinomial(int n, int k)
        {
            return (LogFactorial(n) - LogFactorial(k) - LogFactorial(n - k));
        }

        static readonly double[] LG_COEFF = { 76.18009172947146, -86.50532032941678,
                24.01409824083091, -1.231739572450155, 0.001208650973866179,
                -0.00000539523938495307 };
        /// <summary>
        /// Adds each table coefficient divided by x+1 through x+6 to a base constant, then combines
        /// that series with a (x + 0.5)·log(x + 5.5) term. The result is log Γ(d) for positive d.
        /// </summary>
        internal static double LogGamma(double d)
        {
            if (double.IsNaN(d)) return double.NaN;
            double xx = d;
            double x = xx;
            double tmp = x + 5.5;
            tmp -= (x + 0.5) * Math.Log(tmp);
            double ser = 1.000000000190015;
            for (int j = 0; j <= 5; j++) ser += LG_COEFF[j] / ++xx;
            return -tmp + Math.Log(2.5066282746310007 * ser / x);
        }

        internal static double LogBeta(double a, double b)
        {
            return LogGamma(a) + LogGamma(b) - LogGamma(a + b);
        }

        /// <summary>
        /// Evaluates a polynomial in t = 1/(1 + z/2) inside an exponential for z = |x|. Negative
        /// inputs use erfc(-z) = 2 - erfc(z).
        /// </summary>
        internal static double Erfc(double x)
        {
            if (double.IsNaN(x)) return double.NaN;
            double z = Math.Abs(x);
            double t = 1.0 / (1.0 + (1.0 / 2.0) * z);
            double a =
                t * Math.Exp(-z * z
                    - 1.26551223 + t * (1.00002368
                        + t * (0.37409196 + t * (0.09678418
                            + t * (-0.18628806 + t * (0.27886807
                                    + t * (-1.13520398 + t * (1.48851587
                                            + t * (-0.82215223 + t * (0.17087277)))))))))
                                );
            return x >= 0 ? a : 2 - a;
        }

        /// <summary>
        /// Series for the regularized lower incomplete gamma P(a, x). Each term multiplies the
        /// previous one by x/(a+n), and the loop runs with no iteration cap until a term falls
        /// below EPS relative to the sum. x = 0 with a &gt; 0 gives 0; other non-positive inputs
        /// give NaN.
        /// </summary>
        static double GammaSeries(double a, double x)
        {
            if (a > 0 && x == 0) return 0.0;
            if (a <= 0 || x <= 0) return double.NaN;
            double lgamma = LogGamma(a);
            double ap = a;
            double sum = 1.0 / a;
            double del = sum;
            while (true)
            {
                ap++;
                del *= x / ap;
                sum += del;
                if (Math.Abs(del) < Math.Abs(sum) * EPS)
                {
                    break;
                }
            }
            return sum * Math.Exp(-x + a * Math.Log(x) - lgamma);
        }

        /// <summary>
        /// Continued fraction for the regularized upper incomplete gamma Q(a, x), evaluated with
        /// Lentz's method. Near-zero c and d are clamped to FPMIN, and NaN is returned if the loop
        /// does not converge within MAXITER.
        /// </summary>
        static double GammaCF(double a, double x)
        {
            if (a <= 0 || x <= 0) return double.NaN;
            double lgamma = LogGamma(a);
            double b = x + 1 - a;
            double c = 1.0 / FPMIN;
            double d = 1.0 / b;
            double h = d;
            for (int i = 1; i < MAXITER; i++)
            {
                double an = -i * (i - a);
                b += 2.0;
                d = an * d + b;
                if (Math.Abs(d) < FPMIN) d = FPMIN;
                c = b + an / c;
                if (Math.Abs(c) < FPMIN) c = FPMIN;
                d = 1.0 / d;
                double del = d * c;
                h *= del;
                if (Math.Abs(del - 1.0) < EPS)
                    return Math.Exp(-x + a * Math.Log(x) - lgamma) * h;
            }
            return double.NaN;
        }

        internal static double GammaIncomplete(double a, double x)
        {
            if (double.IsNaN(x)) return double.NaN;
            // Returns P(a, x): the series for x < a + 1, otherwise 1 - Q from the continued
            // fraction. For example, a = 2 with x = 1 uses the series, and a = 2 with x = 5 uses
            // the continued fraction.
            if (x < a + 1.0)
                return GammaSeries(a, x);
            return 1.0 - GammaCF(a, x);
        }

        #region beta
        /// <summary>
        /// Continued fraction for the incomplete beta. Each pass applies one even and one odd
        /// recurrence step, with the same FPMIN clamping and NaN result on non-convergence as
        /// GammaCF.
        /// </summary>
        private static double BetaCF(double alpha, double beta, double x)
        {
            double apb = alpha + beta;
            double ap1 = alpha + 1.0;
            double am1 = alpha - 1.0;
            double c = 1.0;
            double d = 1.0 - apb * x / ap1;
            if (Math.Abs(d) < FPMIN) d = FPMIN;
            d = 1.0 / d;
            double h = d;
            double aa;
            for (int m = 1; m < MAXITER; m++)
            {
                double m2 = 2.0 * m;
                aa = m * (beta - m) * x / ((am1 + m2) * (alpha + m2));
                d = 1.0 + aa * d;//One step (the even one) of the recurrence 
                if (Math.Abs(d) < FPMIN) d = FPMIN;
                c = 1.0 + aa / c;
                if (Math.Abs(c) < FPMIN) c = FPMIN;
                d = 1.0 / d;
                h *= (d * c);
                aa = -(alpha + m) * (apb + m) * x / ((alpha + m2) * (ap1 + m2));
                d = 1.0 + aa * d;// Next step of the recurrence (the odd one).
                if (Math.Abs(d) < FPMIN) d = FPMIN;
                c = 1.0 + aa / c;
                if (Math.Abs(c) < FPMIN) c = FPMIN;
                d = 1.0 / d;
                double del = d * c;
                h *= del;
                if (Math.Abs(del - 1.0) < EPS) return h;
            }
            return double.NaN;
        }

        /// <summary>
        /// Regularized incomplete beta I_x(alpha, beta), clamped to 0 and 1 outside (0, 1). bt is
        /// the common front factor. Below (alpha+1)/(alpha+beta+2) the continued fraction is used
        /// directly; otherwise the symmetry I_x(a, b) = 1 - I_{1-x}(b, a) is used. With alpha =
        /// beta = 2 and x = 0.3, the split point is 0.5, so the direct branch runs.
        /// </summary>
        internal static double BetaIncomplete(double alpha, double beta, double x)
        {
            if (double.IsNaN(x)) return double.NaN;
            if (x <= 0.0) return 0.0;
            if (x >= 1.0) return 1.0;

            double bt = Math.Exp(
                    LogGamma(alpha + beta) - LogGamma(alpha) - LogGamma(beta)
                        + alpha * Math.Log(x) + beta * Math.Log(1 - x));

            if (x < (alpha + 1.0) / (alpha + beta + 2.0))
                return (bt * BetaCF(alpha, beta, x) / alpha);
            return 1.0 - bt * BetaCF(beta, alpha, 1.0 - x) / beta;

        }
        #endregion

        internal static double Asinh(double x)
        {
            return Math.Log(x + Math.Sqrt(1 + x * x));
        }

        /// <summary>
        /// Below 1 the second square root is of a negative number, so the result is NaN; Atanh
        /// likewise gives ±infinity at ±1.
        /// </summary>
        internal static double Acosh(double x)
        {
            if (double.IsNaN(x)) return double.NaN;
            return 2 * Math.Log(Math.Sqrt(x / 2.0 + 0.5) + Math.Sqrt(x / 2.0 - 0.5));
        }

        internal static double Atanh(double x)
        {
            if (double.IsNaN(x)) return double.NaN;
            return Math.Log(1.0 + x) / 2.0 - Math.Log(1.0 - x) / 2.0;
        }

        // Solve for x:  a3x^3 + a2x^2 + a1x + a0 = 0
        internal static double[] SolveCubic(
                double a3, double a2, double a1, double a0)
        {
            // With every higher coefficient zero there is no variable to solve for, so an empty
            // array comes back even when a0 is also zero.
            if (a1 == 0 && a2 == 0 && a3 == 0) return new double[0];
            double a, r, q;
            DoubleList quad;
            double[] X;
            double D, scale;
            int i;
            if (a3 == 0 && a2 == 0) // 1 real soln.
            {
                double[] dd = new double[1];
                dd[0] = -a0 / a1;
                return dd;
            }
            if (a3 == 0) // quadratic
            {
                // The discriminant is tested for exact zero, so a double root shows up as one
                // solution only when it cancels exactly.
                a = a1 * a1 - 4 * a0 * a2;
                switch (Math.Sign(a))
                {
                    case 0: // 1 soln.
                        double[] dd0 = new double[1];
                        dd0[0] = -a1 / (2 * a2);
                        return (dd0);
                    case 1: // 2 real solns.
                        double[] dd1 = new double[2];
                        dd1[0] = (-a1 + Math.Sqrt(a)) / (2 * a2);
                        dd1[1] = (-a1 - Math.Sqrt(a)) / (2 * a2);
                        return (dd1);
                    case -1: // 0 real solns.
                        return new double[0];
                    default:
                        return new double[0];
                }
            }
            // Dividing by a3 makes the cubic monic. Substituting x = t - a2/3 then gives t^3 + r·t
            // = q, where q is the negated usual constant term.
            a2 /= a3; a1 /= a3; a0 /= a3; // use cubic formula
            r = (3 * a1 - a2 * a2) / 3;
            q = (9 * a1 * a2 - 27 * a0 - 2 * a2 * a2 * a2) / 27;
            if (r == 0)
            {
                double[] dd0 = new double[1];
                // That root is in t, so the -a2/3 shift of the general case is applied.
                dd0[0] = Math.Sign(q) * Math.Pow(Math.Abs(q), 1.0 / 3.0) - a2 / 3;
                return (dd0);
            }
            // Writes t = 2·sqrt(|r|/3)·u, with D the scaled right-hand side for u. r > 0 has one
            // real root from the sinh form. r < 0 with |D| >= 1 has one root from the cosh form.
            // |D| < 1 gives three roots from the cosine form, where the two constant offsets yield
            // the other two.
            scale = Math.Sqrt(Cubic(3.0 / Math.Abs(r)));
            D = q * scale / 2;
            quad = new DoubleList();
            if (r > 0)
                quad.Add(Math.Sinh(Asinh(D) / 3));
            else if (D >= 1) quad.Add(Math.Cosh(Acosh(D) / 3));
            else if (D <= -1) quad.Add(-1 * Math.Cosh(Acosh(-D) / 3));
            else
            {
                quad.Add(Math.Cos(Math.Acos(D) / 3));
                quad.Add(Math.Cos(Math.Acos(D) / 3 + 2.0943951023931953));
                quad.Add(Math.Cos(Math.Acos(D) / 3 + 4.1887902047863905));
            }
            X = quad.ToArray();
            // Maps each u back to x = 2·sqrt(|r|/3)·u - a2/3. For x^3 - x = 0, r = -1 and D = 0,
            // and the first cosine root gives 2·sqrt(1/3)·cos(acos(0)/3) = 1.
            a = 2 * Math.Sqrt(Math.Abs(r) / 3);
            q = -a2 / 3;
            for (i = 0; i < X.Length; i++)
            {
                X[i] = a * X[i] + q;
            }
            return X;
        }

        /// <summary>
        /// Sums 2·Σ(-1)^(j-1)·exp(-2j²λ²) and stops once a term is tiny next to the previous term
        /// or the sum. If 100 terms pass without that, 1.0 is returned; λ = 0 takes that path
        /// because every term has magnitude 2.
        /// </summary>
        internal static double Q_KS(double lambda)
        {
            double eps1 = 0.001;
            double eps2 = 1e-8;

            double a2 = -2 * lambda * lambda;
            double fac = 2.0;

            double sum = 0.0;
            double term = 0;
            double termold = 0;
            for (int j = 1; j <= 100; j++)
            {
                term = fac * Math.Exp(a2 * j * j);
                sum += term;
                if (Math.Abs(term) <= eps1 * termold ||
                                Math.Abs(term) <= eps2 * sum)
                    return sum;
                fac = -fac;
                termold = Math.Abs(term);
            }
            return 1.0;
        }

        // Linear interpolation.

        private static double Approximate(double[] x, double[] y, double v)
        {
            // Values outside [x[0], x[n-1]] give NaN. The binary search narrows lo and hi to
            // adjacent points around v, exact hits return the stored y, and anything else is
            // interpolated linearly. With x = {0, 2}, y = {0, 10} and v = 0.5, the result is 2.5.
            int n = x.Length;
            int lo = 0, hi = n - 1; /* lo and hi will be the points to use */

            if (v < x[lo]) return double.NaN;
            if (v > x[hi]) return double.NaN;

            int i;
            while (lo < hi - 1)
            {
                i = (lo + hi) / 2;
                if (v < x[i]) hi = i; else lo = i;
            }

            if (v == x[hi]) return y[hi];
            if (v == x[lo]) return y[lo];
            return y[lo] + (y[hi] - y[lo]) * ((v - x[lo]) / (x[hi] - x[lo]));
        }

        internal static double[] Approximate(double[] x, double[] y, double[] xOut)
        {
            // Validates once for the whole batch; each xOut value is then interpolated
            // independently, and out-of-range ones come back as NaN.
            if (x.Length != y.Length)
                throw new ArgumentException("Length does not match.");
            if (x.Length < 2)
                throw new ArgumentException("Need at least two points to approximate.");
            if (!DoubleArray.IsSorted(x))
                throw new ArgumentException("Input x must be sorted.");
            double[] yOut = new double[xOut.Length];
            for (int i = 0; i < yOut.Length; i++)
            {
                yOut[i] = Approximate(x, y, xOut[i]);
            }
            return yOut;
        }

        // Givens Rotation.
        internal static double GivensRotation(double x1, double x2, out double c, out double s)
        {
            // A zero x1 gives c = 0 and s = 1 with x2 returned; a zero x2 gives the identity
            // rotation with x1 returned.
            if (x1 == 0)
            {
                c = 0;
                s = 1;
                return x2;
            }
            else if (x2 == 0)
            {
                c = 1;
                s = 0;
                return x1;
            }

            // c = 1/sqrt(1+τ²) and s = τ·c, so the result is sign(x1)·sqrt(x1² + x2²). For 3 and
            // 4, τ = 4/3, c = 0.6, s = 0.8 and the result is 5; for -3 and 4 it is -5.
            double tau = x2 / x1;
            double tau2 = tau * tau;
            c = Math.Sqrt(1.0 / (tau2 + 1));
            s = tau * c;
            return c * x1 + s * x2;
        }

        /// <summary>
        /// Works on a copy of x, folding each element from n-2 down to 0 into the last slot and
        /// storing that step's c[i] and s[i]. The other slots of the copy are left unchanged. x
        /// must have at least one element; a single element returns x[0] with empty c and s.
        /// </summary>
        internal static double GivensRotation(double[] x, out double[] c, out double[] s)
        {
            double[] y = DoubleArray.Copy(x);
            int n = x.Length;
            c = new double[n - 1];
            s = new double[n - 1];
            for (int i = n - 2; i >= 0; i--)
            {
                y[n - 1] = GivensRotation(y[i], y[n - 1], out c[i], out s[i]);
            }
            return y[n - 1];
        }

        /// <summary>
        /// Same as GivensRotation with the roles of c and s swapped, including in the zero cases.
        /// For 3 and 4, s = 0.6, c = 0.8 and the result is 5.
        /// </summary>
        internal static double GivensRotation2(double x1, double x2, out double c, out double s)
        {
            if (x1 == 0)
            {
                c = 1;
                s = 0;
                return x2;
            }
            else if (x2 == 0)
            {
                c = 0;
                s = 1;
                return x1;
            }

            double tau = x2 / x1;
            double tau2 = tau * tau;
            s = Math.Sqrt(1.0 / (tau2 + 1));
            c = tau * s;
            return s * x1 + c * x2;
        }

        /// <summary>
        /// Same fold as the array GivensRotation, but each step uses GivensRotation2, so c and s
        /// hold the swapped pairs.
        /// </summary>
        internal static double GivensRotation2(double[] x, out double[] c, out double[] s)
        {
            double[] y = DoubleArray.Copy(x);
            int n = x.Length;
            c = new double[n - 1];
            s = new double[n - 1];
            for (int i = n - 2; i >= 0; i--)
            {
                y[n - 1] = GivensRotation2(y[i], y[n - 1], out c[i], out s[i]);
            }
            return y[n - 1];
        }

    }
}
