using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Kernel;

namespace CenterSpace.NMath.Stats
{

/// <summary>Columnwise orthogonal decomposition regression calculator for 
/// Linear Regressions.</summary>
/// <remarks>
/// The algorithm uses a combination of Householder reflections and column 
/// pivoting to solve the system of equations. The rank computation is 
/// numerically stable unlike the SVD better for rank detection, but more 
/// expensive. In cases where the design matrix is not expected to be rank 
/// deficient, this method offers an excellent compromise in terms of speed 
/// and accuracy.</remarks>
[Serializable()]
public class CORegressionCalculation : IRegressionCalculation, ICloneable, 
  ISerializable
{
  private const string toleranceName_ = "tolerance";
  private const string decompName_ = "decomp";
  private const string rankName_ = "rank";
  private const string pivotsName_ = "pivots";

  private int[] pivots_;
  private DoubleMatrix decomp_;
  private int rank_;
  /// <summary>
  /// A negative tolerance is clamped to zero by the constructor, though the setter stores any value
  /// as given.
  /// </summary>
  private double tolerance_ = 0.0;

  /// <summary>Initialize a new CORegressionCalculation instance.</summary>
  /// <param name="tolerance">The tolerance of the calculation.</param>
  public CORegressionCalculation(double tolerance)
  {
    tolerance_ = (tolerance >= 0.0 ) ? tolerance : 0.0;
  }

  /// <summary>Initialize new CORegressionCalculation instance with default
  /// tolerance.</summary>
  public CORegressionCalculation() : this(0.0) {}

  /// <summary>deserialization constructor</summary>
  public CORegressionCalculation(SerializationInfo si, StreamingContext ctx)
  {
    // Field names must match those written in GetObjectData or deserialization fails.
    tolerance_ = si.GetDouble(toleranceName_);
    rank_ = si.GetInt32(rankName_);
    pivots_ = (int[]) si.GetValue(pivotsName_, typeof(int[]));
    decomp_ = (DoubleMatrix) si.GetValue(decompName_, typeof(DoubleMatrix));
  }


  /// <summary>
  ///  Whether or not the rank is available.
  /// </summary>
  /// <value>
  ///  true (rank is available)
  /// </value>
  public bool RankAvailable
  {
    get
    {
      // Rank is always reported available, but holds 0 until CalculateParameters has run.
      return true;
    }
  }

  /// <summary>Returns the calculated rank of the design matrix.</summary>
  public int Rank
  {
    get
    {
      return rank_;
    }
  }

  /// <summary>Get or set the tolerance of the calculation.</summary>
  public double Tolerance
  {
    get { return tolerance_; }
    set { tolerance_ = value; }
  }

  /// <summary>
  ///  Whether or not (X'X)^-1 is available.
  /// </summary>
  /// <value>
  ///  false (XTXInv not available)
  /// </value>
  public bool XTXInvAvailable
  {
    get
    {
      // This solver never forms (X'X)^-1, so the XTXInv getter always throws.
      return false;
    }
  }

  /// <summary>Always throws an exception as this information is not
  /// calculated.</summary>
  public DoubleMatrix XTXInv
  {
    get
    {
      throw new NMathException("XTXInv is not available.");
    }
  }

  /// <summary>
  /// Solves a least squares problem (X*b = observations for b) using the complete
  /// orthogonal decomposition method. Returns the
  /// parameters b which minimize the sum of squares of the errors (lse or 
  /// residuals).
  ///
  /// <list type="table">
  /// <listheader>
  /// <term>Parameter</term>
  /// <description>Description</description>
  /// </listheader>
  /// <item>
  /// <term>regressionMatrix</term>
  /// <description>The LinearRegression design matrix.
  /// </description>
  /// </item>
  /// <item>
  /// <term>observations</term>
  /// <description>The observations.</description>
  /// </item>
  /// </list>
  /// </summary>
  /// 
  /// A 5 x 3 least squares problem.
  /// <code>
  ///
  /// DoubleMatrix designMat = new DoubleMatrix(5, 3);
  /// DoubleVector observations = new DoubleVector(5);
  ///
  /// // Initialize designMat and observations here ...
  /// 
  /// CORegressionCalculation regCalc = new CORegressionCalculation();
  ///
  /// DoubleVector parameters = 
  /// regCalc.CalculateParameters(designMat, observations);
  /// </code>
  ///
  /// <exception cref="MismatchedSizeException">
  /// Thrown if the row dimension of the regression matrix is not equal to the 
  /// number of elements in the observation vector.
  /// </exception>
  /// <exception cref="NMathException">
  /// Thrown if the least squares kernel call reports an illegal argument.
  /// </exception>
  /// <p>The algorithm uses a combination of Householder reflections and
  /// column pivoting to solve the system of equations.  The rank computation
  /// is numerically stable unlike the SVD better for rank detection, but more
  /// expensive.  In cases where the design matrix is not expected to be rank
  /// deficient, this method offers an excellent compromise in terms of speed
  /// and accuracy.</p>
  public DoubleVector CalculateParameters(DoubleMatrix regressionMatrix, 
    DoubleVector observations)
  {
    if (regressionMatrix.Rows != observations.Length)
    {
      throw new MismatchedSizeException("CO regression calculation. " +
        "Number of matrix rows not equal to vector length.");
    }
    // The kernel overwrites the matrix with its decomposition, so it works on a copy and the
    // caller's matrix stays unchanged; the result stays in decomp_ for serialization.
    decomp_ = StatsFunctions.CopyOnlyReal(regressionMatrix);
    pivots_ = new int[decomp_.Cols];
    //
    // This sets the observations up to be a 2-D array.  This has meaning
    // if this particular CalculateParameters is used to solve multiple
    // regression problems of the form X*B = Y where the columns represent
    // the Y's.  This 2-D structure is lost after the low-level kernel call.
    // At the high level we are solving X*b = y for one y.
    //		
        DoubleVector tempObservations_ = (DoubleVector)observations.Clone();
        // Returns the effective rank, or a negative value naming the bad argument; column pivots
        // are written into pivots_.
        rank_ = DotNetBlas.LeastSquareCO(decomp_.Rows, decomp_.Cols, 1, 
          decomp_.DataBlock, decomp_.Rows, tempObservations_.DataBlock, 
      tempObservations_.Length, pivots_, tolerance_);
    // A negative rank means the kernel rejected argument number -rank_, for example -4 means the
    // fourth.
    if (rank_ < 0) 
    {
      string msg = 
      $"Please notify CenterSpace technical support with the following message:\nIllegal argument {-rank_} in DotNetBlas.LeastSquareCO.";
      throw new NMathException(msg);
    }
    // Only the first Cols entries of the overwritten vector are the parameters; with 5 rows and 3
    // columns the first 3 are returned and the rest dropped.
    Slice allParams = new Slice(0, regressionMatrix.Cols);
    return tempObservations_[allParams];
  }

  /// <summary>
  /// Store the information we need to reinstantiate this object
  /// </summary>
  public virtual void GetObjectData(SerializationInfo si, StreamingContext ctx)
  {
    si.AddValue(toleranceName_, tolerance_);
    si.AddValue(rankName_, rank_);
    si.AddValue(pivotsName_, pivots_, typeof(int[]));
    // Stores null if CalculateParameters has not run, because decomp_ is still null.
    si.AddValue(decompName_, decomp_, typeof(DoubleMatrix));
  }

  /// <summary>Create a new CORegressionCalculation instance that is identical 
  /// to this one.</summary>
  public object Clone()
  {
    // Only the tolerance is copied; the clone holds no decomposition, pivots or rank until it
    // solves again.
    CORegressionCalculation clone = new CORegressionCalculation(tolerance_);
    return clone;
  }
}

}
