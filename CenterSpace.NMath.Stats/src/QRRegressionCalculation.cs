using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{

/// <summary>QR decomposition regression calculator for Linear Regressions.
/// </summary>
/// <remarks>
/// The design matrix is factored with column pivoting, X*P = Q*R, and the
/// parameters solve R*b = Q'*y. The pivoting reveals the rank; a rank
/// deficient design matrix is reported by an <see cref="NMathException"/>.
/// The matrix inv(X'X) = P*inv(R)*inv(R)'*P' comes with the solution.
/// </remarks>
[Serializable()]
public class QRRegressionCalculation : IRegressionCalculation, ICloneable,
  ISerializable
{
  private const string rankName_ = "rank";
  private const string xtxInvName_ = "xtxInv";

  private int rank_;
  private DoubleMatrix xtxInv_ = null;

  /// <summary>Initialize a new QRRegressionCalculation instance.</summary>
  public QRRegressionCalculation() {}

  /// <summary>deserialization constructor</summary>
  public QRRegressionCalculation(SerializationInfo si, StreamingContext ctx)
  {
    rank_ = si.GetInt32(rankName_);
    xtxInv_ = (DoubleMatrix) si.GetValue(xtxInvName_, typeof(DoubleMatrix));
  }

  /// <summary>
  ///  Whether or not the rank is available.
  /// </summary>
  /// <value>
  ///  true (rank is available)
  /// </value>
  public bool RankAvailable
  {
    get { return true; }
  }

  /// <summary>Returns the rank of the design matrix found by the last
  /// calculation.</summary>
  public int Rank
  {
    get { return rank_; }
  }

  /// <summary>
  ///  Whether or not (X'X)^-1 is available: true after a successful calculation.
  /// </summary>
  public bool XTXInvAvailable
  {
    get { return xtxInv_ != null; }
  }

  /// <summary>Returns a copy of inv(X'X) from the last calculation.</summary>
  public DoubleMatrix XTXInv
  {
    get
    {
      if (xtxInv_ == null)
      {
        throw new NMathException("XTXInv is not available.");
      }
      return (DoubleMatrix) xtxInv_.Clone();
    }
  }

  /// <summary>
  /// Solves the least squares problem X*b = observations for b with a pivoted
  /// QR decomposition of X.
  /// </summary>
  /// <exception cref="MismatchedSizeException">
  /// Thrown if the row dimension of the regression matrix is not equal to the 
  /// number of elements in the observation vector.
  /// </exception>
  /// <exception cref="NMathException">
  /// Thrown if the regression matrix is rank deficient.
  /// </exception>
  public DoubleVector CalculateParameters(DoubleMatrix regressionMatrix, 
    DoubleVector observations)
  {
    if (regressionMatrix.Rows != observations.Length)
    {
      throw new MismatchedSizeException("QR regression calculation. " +
        "Number of matrix rows not equal to vector length.");
    }
    xtxInv_ = null;
    int p = regressionMatrix.Cols;
    int[] pivots = new int[p];
    QRDecomp qr = new QRDecomp(regressionMatrix, true, pivots);

    // Pivoting sorts the diagonal of R by decreasing magnitude, so the rank is the
    // number of diagonal entries above the tolerance.
    DoubleVector d = qr.RDiagonal();
    double tol = Math.Max(regressionMatrix.Rows, p) * 2.220446049250313e-16 *
      (d.Length > 0 ? Math.Abs(d[0]) : 0.0);
    rank_ = 0;
    for (int i = 0; i < d.Length; i++)
    {
      if (Math.Abs(d[i]) > tol) rank_++;
    }
    if (rank_ < p)
    {
      throw new NMathException(String.Format(
        "Regression matrix is rank deficient: rank {0} with {1} columns.", rank_, p));
    }

    DoubleVector qty = qr.QTx(observations);
    DoubleVector parameters = qr.Px(qr.RInvx(qty));

    // inv(X'X) = P * inv(R) * inv(R)' * P'
    DoubleMatrix rInv = qr.RInv();
    xtxInv_ = new DoubleMatrix(p, p);
    for (int i = 0; i < p; i++)
    {
      for (int j = 0; j < p; j++)
      {
        double sum = 0.0;
        for (int k = Math.Max(i, j); k < p; k++)
        {
          sum += rInv[i, k] * rInv[j, k];
        }
        xtxInv_[pivots[i], pivots[j]] = sum;
      }
    }
    return parameters;
  }

  /// <summary>
  /// Store the information we need to reinstantiate this object
  /// </summary>
  public virtual void GetObjectData(SerializationInfo si, StreamingContext ctx)
  {
    si.AddValue(rankName_, rank_);
    si.AddValue(xtxInvName_, xtxInv_, typeof(DoubleMatrix));
  }

  /// <summary>Create a new QRRegressionCalculation instance that is identical 
  /// to this one.</summary>
  public object Clone()
  {
    QRRegressionCalculation clone = new QRRegressionCalculation();
    clone.rank_ = rank_;
    if (xtxInv_ != null)
    {
      clone.xtxInv_ = (DoubleMatrix) xtxInv_.Clone();
    }
    return clone;
  }
}

}
