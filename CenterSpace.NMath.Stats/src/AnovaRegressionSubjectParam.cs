/*
 * Holds a regression parameter for one level of a subject factor: the factor parameter from the
 * base class plus the number of the subject it belongs to. The subject number is set once through
 * a constructor and is included in equality, hashing, serialization, cloning and the text form.
 * Equality checks only the subject number, factor name and factor level, not the fitted
 * statistics.
 */
using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// Regression parameter for a subject factor level in an ANOVA regression.
  /// </summary>
  [Serializable]
  public class AnovaRegressionSubjectParam : AnovaRegressionFactorParam, ISerializable
  {
    /// <summary>
    /// Key for the subject number in serialized data; the deserialization constructor and
    /// GetObjectData must use the same key.
    /// </summary>
    private const string subjectNumberName_ = "subjectNumber";

    private int subjectNumber_;

    /// <summary>
    /// Used only by Clone, which then sets every field directly.
    /// </summary>
    private AnovaRegressionSubjectParam()
      : base()
    {
    }

    internal AnovaRegressionSubjectParam( LinearRegression lr, int paramIndex, double sumOfSquares,
      int subjectNumber, String factor, Object factorLevel, int encoding )
      : base( lr, paramIndex, sumOfSquares, factor, factorLevel, encoding )
    {
      subjectNumber_ = subjectNumber;
    }

    public AnovaRegressionSubjectParam( SerializationInfo si,
      StreamingContext ctx )
      : base( si, ctx )
    {
      subjectNumber_ = si.GetInt32( subjectNumberName_ );
    }

    public int SubjectNumber
    {
      get { return subjectNumber_; }
    }

    public override bool Equals( object other )
    {
      AnovaRegressionSubjectParam factor = other as AnovaRegressionSubjectParam;
      if( factor == null )
      {
        return false;
      }

      // Two parameters with the same subject, factor and level are equal even if their fitted
      // values or variances differ.
      return ( subjectNumber_ == factor.SubjectNumber ) &&
        ( factorName_ == factor.factorName_ ) &&
        ( factorLevel_ == factor.factorLevel_ );
    }

    public override int GetHashCode()
    {
      return base.GetHashCode() + subjectNumber_;
    }

    public new void GetObjectData( SerializationInfo si,
      StreamingContext ctx )
    {
      base.GetObjectData( si, ctx );
      si.AddValue( subjectNumberName_, subjectNumber_ );
    }

    public new object Clone()
    {
      // Fields are copied one by one, so any field added here or in the base class must also be
      // copied here.
      AnovaRegressionSubjectParam result = new AnovaRegressionSubjectParam();
      result.paramIndex_ = paramIndex_;
      result.parameterValue_ = parameterValue_;

      result.degreesOfFreedom_ = degreesOfFreedom_;
      result.modelVariance_ = modelVariance_;
      result.parameterVariance_ = parameterVariance_;
      result.beta_ = beta_;

      result.sumOfSquares_ = sumOfSquares_;
      result.factorName_ = factorName_;
      result.factorLevel_ = factorLevel_;
      result.encoding_ = encoding_;

      result.subjectNumber_ = subjectNumber_;

      return result;
    }

    public override string ToString()
    {
      String NEW_LINE = System.Environment.NewLine;

      // The subject line comes first, followed by the base class text on the next line.
      return
        "Subject Number: " + subjectNumber_ +
        NEW_LINE + base.ToString();
    }

  }
}
