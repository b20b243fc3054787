using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;

namespace CenterSpace.NMath.Stats
{
  /// <summary>Provides statistics for a fitted parameter in a linear regression
  /// model including the sum of squares.</summary>
  [Serializable]
  public class AnovaRegressionParameter : LinearRegressionParameter,
    ISerializable
  {
    private const string sumOfSquaresName_ = "sumOfSquares";
    /// <summary>The sum of squares associated with the parameter.</summary>
    protected double sumOfSquares_;
    #region Constructors
    /// <summary>Default constructor.</summary>
    protected AnovaRegressionParameter()
    {

    }
    /// <summary>Constructs an AnovaRegressionParameter for the parameter at
    /// <paramref name="paramIndex" /> in the linear model computed by
    /// <paramref name="lr" />, with the sum of squares
    /// <paramref name="sumOfSquares" />.</summary>
    internal AnovaRegressionParameter( LinearRegression lr, int paramIndex,
      double sumOfSquares )
      : base( lr, paramIndex )
    {
      // The sum of squares comes from the caller. Nothing here derives it from lr.
      sumOfSquares_ = sumOfSquares;
    }

    /// <summary>Serialization Constructor.</summary>
    public AnovaRegressionParameter( SerializationInfo si, StreamingContext ctx )
      : base( si, ctx )
    {
      sumOfSquares_ = si.GetDouble( sumOfSquaresName_ );
    }
    #endregion Constructors

    #region Public properties

    /// <summary>The sum of squares associated with the parameter.</summary>
    public double SumOfSquares
    {
      get { return sumOfSquares_; }
    }
    #endregion Public properties

    #region ISerializable Members

    /// <summary>Implements <see cref="ISerializable" />.</summary>
    public new void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      // Listing ISerializable again on this class maps the interface to this new method, so the
      // formatter calls it instead of the virtual base one. Base values go first. This key must
      // differ from every base key, since SerializationInfo rejects duplicate names.
      base.GetObjectData( si, ctx );
      si.AddValue( sumOfSquaresName_, sumOfSquares_ );
    }
    #endregion

    #region ICloneable Members

    /// <summary>Returns a copy of this AnovaRegressionParameter.</summary>
    public new object Clone()
    {
      // Copies the base fields as well, because the protected constructor computes nothing.
      AnovaRegressionParameter result = new AnovaRegressionParameter();
      result.paramIndex_ = paramIndex_;
      result.parameterValue_ = parameterValue_;
      result.degreesOfFreedom_ = degreesOfFreedom_;
      result.modelVariance_ = modelVariance_;
      result.parameterVariance_ = parameterVariance_;
      result.beta_ = beta_;
      result.sumOfSquares_ = sumOfSquares_;
      return result;
    }
    #endregion
  }

  /// <summary>Provides statistics for a factor level fitted parameter
  /// in a linear regression model.</summary>
  [Serializable]
  public class AnovaRegressionFactorParam : AnovaRegressionParameter,
    ISerializable
  {
    private const string factorNameName_ = "factorName";
    private const string factorLevelTypeName_ = "factorLevelType";
    private const string factorLevelName_ = "factorLevel";
    private const string encodingName_ = "encoding";
    /// <summary>The name of the factor that this parameter is associated with.</summary>
    protected string factorName_;
    /// <summary>The value of the factor level this parameter is associated with.</summary>
    protected object factorLevel_;
    /// <summary>The factor encoding used in the regression.</summary>
    protected double encoding_;
    #region Constructors
    /// <summary>Default constructor.</summary>
    protected AnovaRegressionFactorParam()
    {

    }
    /// <summary>Constructs an AnovaRegressionFactorParam for the parameter at
    /// <paramref name="paramIndex" /> for factor with name <paramref name="factor" />
    /// at factor level value <paramref name="factorLevel" />, in the linear model
    /// computed by <paramref name="lr" />.</summary>
    internal AnovaRegressionFactorParam( LinearRegression lr, int paramIndex,
      double sumOfSquares, string factor, object factorLevel, double encoding )
      : base( lr, paramIndex, sumOfSquares )
    {
      factorName_ = factor;
      factorLevel_ = factorLevel;
      encoding_ = encoding;
    }

    /// <summary>Serialization Constructor.</summary>
    public AnovaRegressionFactorParam( SerializationInfo si, StreamingContext ctx )
      : base( si, ctx )
    {
      factorName_ = si.GetString( factorNameName_ );
      // The level's runtime type is stored beside it, so the value is read back as that type and
      // not only as object.
      Type factorLevelType =
        ( Type )si.GetValue( factorLevelTypeName_, typeof( Type ) );
      factorLevel_ = si.GetValue( factorLevelName_, factorLevelType );
      encoding_ = si.GetDouble( encodingName_ );
    }
    #endregion Constructors

    /// <summary>Gets the name of factor.</summary>
    public string FactorName
    {
      get { return factorName_; }
    }

    /// <summary>Gets the factor level.</summary>
    public object FactorLevel
    {
      get { return factorLevel_; }
    }

    /// <summary>Get the encoding value.</summary>
    public double Encoding
    {
      get { return encoding_; }
    }

    /// <summary>Two <see cref="AnovaRegressionFactorParam" /> objects are equal if
    /// their factor names and levels are equal.</summary>
    public override bool Equals( object other )
    {
      // as yields null for both null and other types. Subclasses of this class still pass.
      if ( other as AnovaRegressionFactorParam == null )
        return false;

      AnovaRegressionFactorParam o = ( AnovaRegressionFactorParam )other;

      // Equality looks only at name and level. Value, sum of squares and encoding are ignored. The
      // name and level of this object must not be null.
      return FactorName.Equals( o.FactorName ) &&
        FactorLevel.Equals( o.FactorLevel );
    }

    /// <summary>Serves as a hash function for a particular type.</summary>
    public override int GetHashCode()
    {
      // Equal name and level give equal strings, which keeps the hash consistent with Equals.
      // Different pairs can still collide: name "a1" with level 2 and name "a" with level 12 both
      // give "a12".
      string s = String.Concat( factorName_, FactorLevel );
      return s.GetHashCode();
    }

    #region ISerializable Members

    /// <summary>Implements <see cref="ISerializable" />.</summary>
    public new void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      // As in the base class, listing ISerializable again sends the formatter here, and the base
      // keys are written first.
      base.GetObjectData( si, ctx );
      si.AddValue( factorNameName_, factorName_ );
      // The level must not be null, since GetType on null throws.
      si.AddValue( factorLevelTypeName_, factorLevel_.GetType() );
      si.AddValue( factorLevelName_, factorLevel_ );
      si.AddValue( encodingName_, encoding_ );
    }
    #endregion

    #region ICloneable Members

    /// <summary>Returns a copy of this AnovaRegressionFactorParam.</summary>
    public new object Clone()
    {
      AnovaRegressionFactorParam result = new AnovaRegressionFactorParam();
      result.paramIndex_ = paramIndex_;
      result.parameterValue_ = parameterValue_;
      result.degreesOfFreedom_ = degreesOfFreedom_;
      result.modelVariance_ = modelVariance_;
      result.parameterVariance_ = parameterVariance_;
      result.beta_ = beta_;
      result.sumOfSquares_ = sumOfSquares_;
      result.factorName_ = factorName_;
      // The level is copied by reference, so both objects share it when it is a reference type.
      result.factorLevel_ = factorLevel_;
      result.encoding_ = encoding_;
      return result;
    }
    #endregion
  }
}
