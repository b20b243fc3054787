/*
 * Estimates the dominant eigenvalue and eigenvector of a square matrix by power iteration. Set the
 * tolerance and iteration limit, call CalculateDominantEigenvector, then read the eigenvector,
 * eigenvalue, iteration count, success flag and message, which each call overwrites. Each step
 * multiplies the matrix by the previous estimate and scales the product so its largest-magnitude
 * entry becomes 1. It stops when the Euclidean distance between successive estimates falls below
 * the tolerance.
 */
namespace CenterSpace.NMath.Stats
{
  using System;
  using CenterSpace.NMath.Core;

  public class PowerMethod
  {
    public PowerMethod()
    {
      tolerance_ = DEFAULT_TOLERANCE;
      maxIterations_ = DEFAULT_MAX_ITERATIONS;
    }

    public PowerMethod(double tolerance, int maxIterations)
    {
      tolerance_ = tolerance;
      maxIterations_ = maxIterations;
    }

    public PowerMethod(double tolerance)
    {
      tolerance_ = tolerance;
      maxIterations_ = DEFAULT_MAX_ITERATIONS;
    }

    public PowerMethod(int maxIterations)
    {
      maxIterations_ = maxIterations;
      tolerance_ = DEFAULT_TOLERANCE;
    }

    public double Tolerance
    {
      get { return tolerance_; }
      set
      {
        if (value <= 0.0)
        {
          throw new InvalidArgumentException(
            "Tolerance must be positive");
        }
        tolerance_ = value;
      }
    }

    public int MaxIterations
    {
      get { return maxIterations_; }
      set
      {
        if (value <= 0)
        {
          throw new InvalidArgumentException(
                  "Max Iterations must be positive");
        }

        maxIterations_ = value;
      }
    }

    public DoubleVector DominantEigenvector
    {
      get { return dominantEigenvector_; }
    }

    public double DominantEigenvalue
    {
      get { return dominantEigenvalue_; }
    }

    public bool IsGood
    {
      get { return isGood_; }
    }

    public string Message
    {
      get { return message_; }
    }

    public int NumIterations
    {
      get { return numIterations_; }
    }

    public bool CalculateDominantEigenvector(DoubleMatrix A)
    {
      if (A.Rows != A.Cols)
      {
        throw new InvalidArgumentException(
                "Matrix must be square for power method");
      }

      isGood_ = true;
      message_ = "Success";

      // The starting vector is all ones. If the matrix maps it to zero, the eigenvalue is 0 and
      // scaling by 1/0 yields NaN, which the check after the loop reports.
      DoubleVector previousApproximation = new DoubleVector(A.Rows, 1.0);
      dominantEigenvector_ = new DoubleVector(A.Rows);
      Slice startRange = new Slice(0, previousApproximation.Length);

      numIterations_ = 0;
      double error = 0;
      while (true)
      {
        // Because the test is strictly greater, with a limit of 1000 the loop performs 1001
        // products before giving up at a count of 1001.
        if (numIterations_ > maxIterations_)
        {
          string message = "Did not converge after " + numIterations_ +
                  " iterations with tol = " + tolerance_ +
                  ". Error = " + error +
                  ", ||x|| = " + previousApproximation.TwoNorm();
          if (isGood_)
          {
            isGood_ = false;
            message_ = message;
          }
          else
          {
            message_ += "\n";
            message_ += message;
          }
          break;
        }

        // do matrix-vector multiply
        PLSFunctions.Product(A, previousApproximation, dominantEigenvector_);

        // need to find largest element
        int column = NMathFunctions.MaxAbsIndex(dominantEigenvector_);
        // The eigenvalue keeps its sign, so a dominant eigenvalue of -3 is reported as -3. After
        // scaling, that entry becomes exactly 1.
        dominantEigenvalue_ = dominantEigenvector_[column];

        // divide all by largest element
        dominantEigenvector_ .Scale(1.0 / dominantEigenvalue_);

        error = PLSFunctions.EuclideanDistance(previousApproximation,
                                            dominantEigenvector_);

        if (error < tolerance_)
        {
          break;
        }
        else
        {
          // Copying through the slice keeps the two vectors as separate buffers, so the next
          // Product never writes into its own input.
          previousApproximation[startRange] = dominantEigenvector_;
          numIterations_++;
        }
      }

      // Check for NaN
      if (HasNan(dominantEigenvector_))
      {
        // This replaces any earlier message, including a non-convergence one.
        message_ = "NaN's in eigenvector";
        isGood_ = false;
      }

      return isGood_;
    }

    /// <summary>
    /// Returns on the first NaN found; an empty vector yields false.
    /// </summary>
    private static bool HasNan(DoubleVector v)
    {
      for (int i = 0; i < v.Length; i++)
      {
        if (Double.IsNaN(v[i]))
        {
          return true;
        }
      }
      return false;

    }

    private double tolerance_;
    private int maxIterations_;

    private DoubleVector dominantEigenvector_;
    private double dominantEigenvalue_;

    private int numIterations_;

    private string message_;
    /// <summary>
    /// Stays false until the first calculation, so IsGood reports failure before any call.
    /// </summary>
    private bool isGood_ = false;

    /// <summary>
    /// These are mutable statics, so changing them alters the defaults for every instance built
    /// afterwards.
    /// </summary>
    public static double DEFAULT_TOLERANCE = 1e-8;
    public static int DEFAULT_MAX_ITERATIONS = 1000;
  }
}
