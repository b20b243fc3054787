using System;
using System.Collections;
using CenterSpace.NMath.Core;

namespace Modulus96.Instrument
{
   /// <summary>
   /// A curve fitted to the standards of one read: signal as a function of concentration (or dose).
   /// SolutionVector holds the coefficients (A, B, C, D from the highest power down for the polynomial
   /// fits; B, T, EC50, S for the logistic fits; none for the interpolating fits), R2 the coefficient
   /// of determination on the standards and StandardDeviationValue the standard error of the fit.
   /// Concentration turns a signal back into a concentration.
   /// </summary>
   public class CurveFitAnalysis
   {
      public const string InsufficientPoints = "Insufficient number of data points!";
      public const string InputNotCorrect = "Input data is not correct for curve fitting.";

      private string curveFit = "";
      private ArrayList solutionVector = new ArrayList();
      private double r2 = 0;
      private double standardDeviation = 0;
      private double minX = 0;
      private double maxX = 0;
      private OneVariableFunction spline = null;

      /// <summary>
      /// An empty analysis (Measurement and OD 260/280 fit no curve).
      /// </summary>
      public CurveFitAnalysis()
      {
      }

      /// <summary>
      /// Fits the named curve to the points (x = concentration, y = signal). Throws with
      /// InsufficientPoints when there are fewer distinct concentrations than the fit needs, and with
      /// InputNotCorrect when the points cannot take the fit.
      /// </summary>
      public CurveFitAnalysis(string curveFit, double[] x, double[] y)
      {
         this.curveFit = curveFit;
         double[] knotX, knotY;
         Average(x, y, out knotX, out knotY);
         if (knotX.Length > 0)
         {
            minX = knotX[0];
            maxX = knotX[knotX.Length - 1];
         }
         int parameters;
         switch (curveFit)
         {
            case "Linear Fit":
               parameters = FitPolynomial(x, y, 1, knotX.Length);
               break;
            case "Quadratic Fit":
               parameters = FitPolynomial(x, y, 2, knotX.Length);
               break;
            case "Cubic Fit":
               parameters = FitPolynomial(x, y, 3, knotX.Length);
               break;
            case "2 Parameters":
               parameters = FitLogLog(x, y, knotX.Length);
               break;
            case "4 Parameters":
            case "Dose-Response":
               parameters = FitLogistic(x, y, knotX.Length);
               break;
            case "Cubic Spline":
               if (knotX.Length < 3)
                  throw new InvalidOperationException(InsufficientPoints);
               spline = new ClampedCubicSpline(new DoubleVector(knotX), new DoubleVector(knotY),
                                               (knotY[1] - knotY[0]) / (knotX[1] - knotX[0]),
                                               (knotY[knotY.Length - 1] - knotY[knotY.Length - 2]) / (knotX[knotX.Length - 1] - knotX[knotX.Length - 2]));
               parameters = knotX.Length;
               break;
            case "Point to Point":
               if (knotX.Length < 2)
                  throw new InvalidOperationException(InsufficientPoints);
               spline = new LinearSpline(new DoubleVector(knotX), new DoubleVector(knotY));
               parameters = knotX.Length;
               break;
            default:
               throw new InvalidOperationException(InputNotCorrect);
         }

         double sse = 0, mean = 0, sst = 0;
         for (int i = 0; i < y.Length; i++)
            mean += y[i] / y.Length;
         for (int i = 0; i < y.Length; i++)
         {
            double e = y[i] - Evaluate(x[i]);
            sse += e * e;
            sst += (y[i] - mean) * (y[i] - mean);
         }
         if (double.IsNaN(sse))
            throw new InvalidOperationException(InputNotCorrect);
         r2 = sst > 0 ? 1 - sse / sst : (sse == 0 ? 1 : 0);
         standardDeviation = y.Length > parameters ? Math.Sqrt(sse / (y.Length - parameters)) : 0;
      }

      public string CurveFit
      {
         get { return curveFit; }
      }

      public double R2
      {
         get { return r2; }
      }

      /// <summary>
      /// The fit's coefficients, boxed doubles.
      /// </summary>
      public ArrayList SolutionVector
      {
         get { return solutionVector; }
      }

      public double StandardDeviationValue
      {
         get { return standardDeviation; }
      }

      /// <summary>
      /// The lowest and highest concentration of the standards.
      /// </summary>
      public double MinX
      {
         get { return minX; }
      }

      public double MaxX
      {
         get { return maxX; }
      }

      private double Coeff(int i)
      {
         return (double)solutionVector[i];
      }

      /// <summary>
      /// The fitted signal at concentration x.
      /// </summary>
      public double Evaluate(double x)
      {
         switch (curveFit)
         {
            case "Linear Fit":
            case "Quadratic Fit":
            case "Cubic Fit":
               double y = 0;
               for (int i = 0; i < solutionVector.Count; i++)
                  y = y * x + Coeff(i);
               return y;
            case "2 Parameters":
               return Math.Pow(10, Coeff(0) * Math.Log10(x) + Coeff(1));
            case "4 Parameters":
            case "Dose-Response":
               return Logistic.Value(Coeff(0), Coeff(1), Coeff(2), Coeff(3), x);
            case "Cubic Spline":
            case "Point to Point":
               return spline.Evaluate(x);
         }
         return double.NaN;
      }

      /// <summary>
      /// The four-parameter logistic with the coefficients {B, T, EC50, S} at x.
      /// </summary>
      public static double LogisticValue(ArrayList coefficients, double x)
      {
         return Logistic.Value(Convert.ToDouble(coefficients[0]), Convert.ToDouble(coefficients[1]),
                               Convert.ToDouble(coefficients[2]), Convert.ToDouble(coefficients[3]), x);
      }

      /// <summary>
      /// The concentration whose fitted signal is y; NaN when the curve never gives y.
      /// </summary>
      public double Concentration(double y)
      {
         switch (curveFit)
         {
            case "Linear Fit":
               return Coeff(0) == 0 ? double.NaN : (y - Coeff(1)) / Coeff(0);
            case "2 Parameters":
               return y > 0 && Coeff(0) != 0 ? Math.Pow(10, (Math.Log10(y) - Coeff(1)) / Coeff(0)) : double.NaN;
            case "4 Parameters":
            case "Dose-Response":
               double b = Coeff(0), t = Coeff(1), ec50 = Coeff(2), s = Coeff(3);
               double q = (t - b) / (y - b) - 1;
               return q > 0 ? ec50 / Math.Pow(q, 1 / s) : double.NaN;
            case "Quadratic Fit":
            case "Cubic Fit":
               // The root nearest the standards: first inside their range, else within one range
               // beyond either end.
               double span = maxX - minX;
               return Root(y, minX, maxX, span > 0 ? span : 1);
            case "Cubic Spline":
            case "Point to Point":
               return Root(y, minX, maxX, 0);
         }
         return double.NaN;
      }

      private double Root(double y, double low, double high, double beyond)
      {
         double root = Root(y, low, high);
         if (double.IsNaN(root) && beyond > 0)
         {
            double below = Root(y, low - beyond, low);
            double above = Root(y, high, high + beyond);
            if (double.IsNaN(below))
               return above;
            if (double.IsNaN(above))
               return below;
            return (low - below) <= (above - high) ? below : above;
         }
         return root;
      }

      // First sign change of Evaluate(x) - y on a grid over [low, high], refined by bisection.
      private double Root(double y, double low, double high)
      {
         const int steps = 400;
         double x0 = low, f0 = Evaluate(low) - y;
         if (f0 == 0)
            return low;
         for (int i = 1; i <= steps; i++)
         {
            double x1 = low + (high - low) * i / steps;
            double f1 = Evaluate(x1) - y;
            if (f1 == 0)
               return x1;
            if ((f0 < 0) != (f1 < 0))
            {
               for (int k = 0; k < 60; k++)
               {
                  double xm = 0.5 * (x0 + x1), fm = Evaluate(xm) - y;
                  if ((fm < 0) == (f0 < 0))
                  {
                     x0 = xm;
                     f0 = fm;
                  }
                  else
                     x1 = xm;
               }
               return 0.5 * (x0 + x1);
            }
            x0 = x1;
            f0 = f1;
         }
         return double.NaN;
      }

      // Distinct concentrations in increasing order with the mean signal of their replicates.
      private static void Average(double[] x, double[] y, out double[] knotX, out double[] knotY)
      {
         SortedList sums = new SortedList();
         for (int i = 0; i < x.Length; i++)
         {
            double[] s = (double[])sums[x[i]];
            if (s == null)
               sums[x[i]] = s = new double[2];
            s[0] += y[i];
            s[1] += 1;
         }
         knotX = new double[sums.Count];
         knotY = new double[sums.Count];
         for (int i = 0; i < sums.Count; i++)
         {
            knotX[i] = (double)sums.GetKey(i);
            double[] s = (double[])sums.GetByIndex(i);
            knotY[i] = s[0] / s[1];
         }
      }

      // Least squares polynomial of the given degree; coefficients from the highest power down.
      private int FitPolynomial(double[] x, double[] y, int degree, int distinct)
      {
         if (distinct < degree + 1)
            throw new InvalidOperationException(InsufficientPoints);
         DoubleMatrix a = new DoubleMatrix(x.Length, degree + 1);
         for (int i = 0; i < x.Length; i++)
         {
            double p = 1;
            for (int j = 0; j <= degree; j++)
            {
               a[i, j] = p;
               p *= x[i];
            }
         }
         DoubleLeastSquares ls = new DoubleLeastSquares(a, new DoubleVector(y));
         for (int j = degree; j >= 0; j--)
            solutionVector.Add(ls.X[j]);
         return degree + 1;
      }

      // Straight line through the logarithms: log10(y) = A log10(x) + B.
      private int FitLogLog(double[] x, double[] y, int distinct)
      {
         if (distinct < 2)
            throw new InvalidOperationException(InsufficientPoints);
         double[] lx = new double[x.Length], ly = new double[y.Length];
         for (int i = 0; i < x.Length; i++)
         {
            if (x[i] <= 0 || y[i] <= 0)
               throw new InvalidOperationException(InputNotCorrect);
            lx[i] = Math.Log10(x[i]);
            ly[i] = Math.Log10(y[i]);
         }
         FitPolynomial(lx, ly, 1, distinct);
         return 2;
      }

      // Four-parameter logistic by damped Gauss-Newton (Levenberg-Marquardt) steps, each step a
      // linear least squares problem in the Jacobian.
      private int FitLogistic(double[] x, double[] y, int distinct)
      {
         if (distinct < 4)
            throw new InvalidOperationException(InsufficientPoints);
         DoubleVector p = Logistic.Start(x, y);
         Logistic f = new Logistic();
         int n = x.Length;
         double sse = Logistic.Sse(f, p, x, y);
         double lambda = 1e-3;
         DoubleVector grad = new DoubleVector(4);
         bool converged = false;
         for (int iteration = 0; iteration < 500 && sse > 0 && !converged; iteration++)
         {
            DoubleMatrix j = new DoubleMatrix(n + 4, 4);
            DoubleVector r = new DoubleVector(n + 4);
            double[] scale = new double[4];
            for (int i = 0; i < n; i++)
            {
               f.GradientWithRespectToParams(p, x[i], ref grad);
               for (int k = 0; k < 4; k++)
               {
                  j[i, k] = grad[k];
                  scale[k] += grad[k] * grad[k];
               }
               r[i] = y[i] - f.Evaluate(p, x[i]);
            }
            bool improved = false;
            while (!improved && lambda < 1e12)
            {
               for (int k = 0; k < 4; k++)
               {
                  for (int m = 0; m < 4; m++)
                     j[n + k, m] = 0;
                  j[n + k, k] = Math.Sqrt(lambda * (scale[k] > 0 ? scale[k] : 1));
               }
               DoubleVector step = new DoubleLeastSquares(j, r).X;
               DoubleVector trial = new DoubleVector(4);
               for (int k = 0; k < 4; k++)
                  trial[k] = p[k] + step[k];
               double trialSse = Logistic.Sse(f, trial, x, y);
               if (trialSse < sse)
               {
                  improved = true;
                  double change = sse - trialSse;
                  p = trial;
                  sse = trialSse;
                  lambda = Math.Max(lambda / 10, 1e-12);
                  converged = change <= 1e-14 * sse;
               }
               else
                  lambda *= 10;
            }
            if (!improved)
               break;
         }
         if (double.IsNaN(sse) || double.IsInfinity(sse))
            throw new InvalidOperationException(InputNotCorrect);
         solutionVector.Add(p[0]);
         solutionVector.Add(p[1]);
         solutionVector.Add(Math.Abs(p[2]));
         solutionVector.Add(p[3]);
         return 4;
      }

      /// <summary>
      /// y = B + (T - B) / (1 + (EC50 / x)^S), parameters {B, T, EC50, S}: the signal rises from the
      /// bottom B at no dose to the top T, half way at EC50, with slope S (negative: falling).
      /// </summary>
      private class Logistic : DoubleParameterizedFunction
      {
         public static double Value(double b, double t, double ec50, double s, double x)
         {
            return b + (t - b) / (1 + Math.Pow(Math.Abs(ec50) / x, s));
         }

         public override double Evaluate(DoubleVector p, double x)
         {
            return Value(p[0], p[1], p[2], p[3], x);
         }

         public override object Clone()
         {
            return new Logistic();
         }

         public static double Sse(Logistic f, DoubleVector p, double[] x, double[] y)
         {
            double sse = 0;
            for (int i = 0; i < x.Length; i++)
            {
               double e = y[i] - f.Evaluate(p, x[i]);
               sse += e * e;
            }
            return double.IsNaN(sse) ? double.MaxValue : sse;
         }

         // Bottom and top are the signals at the lowest and highest dose, EC50 the
         // dose whose signal is nearest half way, slope 1.
         public static DoubleVector Start(double[] x, double[] y)
         {
            int low = 0, high = 0;
            for (int i = 0; i < x.Length; i++)
            {
               if (x[i] < x[low]) low = i;
               if (x[i] > x[high]) high = i;
            }
            double b = y[low], t = y[high], half = 0.5 * (b + t);
            double ec50 = 0, best = double.MaxValue;
            for (int i = 0; i < x.Length; i++)
            {
               if (x[i] > 0 && Math.Abs(y[i] - half) < best)
               {
                  best = Math.Abs(y[i] - half);
                  ec50 = x[i];
               }
            }
            if (ec50 <= 0)
               throw new InvalidOperationException(InputNotCorrect);
            return new DoubleVector(new double[] { b, t, ec50, 1 });
         }
      }
   }
}
