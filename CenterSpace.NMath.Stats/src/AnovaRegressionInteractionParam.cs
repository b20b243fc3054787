using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Stats
{

/// <summary>Describes the interaction between two factors.</summary>
/// <remarks>This class describes an interation between two factors.
/// It also provides the ability to compute and test hypotheses for this
/// parameter. </remarks>
[Serializable()]
public class AnovaRegressionInteractionParam : 
  AnovaRegressionParameter, ISerializable
{
  private const string factorANameName_ = "factorAName";
  private const string factorALevelTypeName_ = "factorALevelType";
  private const string factorALevelName_ = "factorALevel";
  private const string factorBNameName_ = "factorBName";
  private const string factorBLevelTypeName_ = "factorBLevelType";
  private const string factorBLevelName_ = "factorBLevel";

  private string factorAName_;
  private object factorALevel_;
  private string factorBName_;
  private object factorBLevel_;

  // private default constructor for cloning
  private AnovaRegressionInteractionParam() {}

  internal AnovaRegressionInteractionParam(LinearRegression lr, 
    int paramIndex, double sumOfSquares, string factorA, object factorALevel, 
    string factorB, object factorBLevel) : base(lr, paramIndex, sumOfSquares) 
  {
    factorAName_ = factorA; factorALevel_ = factorALevel;
    factorBName_ = factorB; factorBLevel_ = factorBLevel;
  }

// added constructor for serialization
  /// <summary>deserialization constructor</summary>
  public AnovaRegressionInteractionParam(SerializationInfo si, 
    StreamingContext ctx) : base(si, ctx)
  {
    factorAName_ = si.GetString(factorANameName_);
    Type t;
    // Each level's runtime type is stored with it because a level is any object, and reading it
    // back needs that type.
    t = (Type)si.GetValue(factorALevelTypeName_, typeof(Type));
    factorALevel_ = si.GetValue(factorALevelName_, t);
    factorBName_ = si.GetString(factorBNameName_);
    t = (Type)si.GetValue(factorBLevelTypeName_, typeof(Type));
    factorBLevel_ = si.GetValue(factorBLevelName_, t);
  }

  /// <summary>Gets name of first factor.</summary>
  /// <returns>Name of first factor (string).</returns>
  public string FactorAName
  {
    get
    {
      return factorAName_;
    }
  }

  /// <summary>Gets level of first factor.</summary>
  /// <returns>Level of first factor.</returns>
  public object FactorALevel
  {
    get
    {
      return factorALevel_;
    }
  }

  /// <summary>Gets name of second factor.</summary>
  /// <returns>Name of second factor (string).</returns>
  public string FactorBName
  {
    get
    {
      return factorBName_;
    }
  }

  /// <summary>Gets level of second factor</summary>
  /// <returns>Level of second factor.</returns>
  public object FactorBLevel
  {
    get
    {
      return factorBLevel_;
    }
  }

  /// <summary>Test equality of two AnovaRegressionIneraction objects.</summary>
  public override bool Equals(object obj)
  {
    // Interactions are symmetric: A×B equals B×A when names and levels swap together.
    AnovaRegressionInteractionParam a = 
      obj as AnovaRegressionInteractionParam;
    if (a == null) return false;
    // Names and levels must be non-null here, or this throws.
    if (factorAName_.Equals(a.factorAName_) && factorALevel_.Equals(a.factorALevel_)
      && factorBName_.Equals(a.factorBName_) && factorBLevel_.Equals(a.factorBLevel_))
      return true;
    if (factorAName_.Equals(a.factorBName_) && factorALevel_.Equals(a.factorBLevel_)
      && factorBName_.Equals(a.factorAName_) && factorBLevel_.Equals(a.factorALevel_))
      return true;
    return false;
  }

  /// <summary>Return hashcode.</summary>
  public override int GetHashCode()
  {
    // Each factor is hashed separately and combined symmetrically, so swapped interactions that
    // compare equal hash the same.
    string hashStringA = factorAName_ + factorALevel_;
    string hashStringB = factorBName_ + factorBLevel_;
    return hashStringA.GetHashCode() ^ hashStringB.GetHashCode();
  }

  /// <summary>
  /// Store the information we need to reinstantiate this object
  /// </summary>
  public void GetObjectData(SerializationInfo si, StreamingContext ctx) 
  {
    base.GetObjectData(si, ctx);
    si.AddValue(factorANameName_, factorAName_);
    // The type is written before the value so the deserialization constructor can read it back
    // first.
    si.AddValue(factorALevelTypeName_, factorALevel_.GetType());
    si.AddValue(factorALevelName_, factorALevel_);
    si.AddValue(factorBNameName_, factorBName_);
    si.AddValue(factorBLevelTypeName_, factorBLevel_.GetType());
    si.AddValue(factorBLevelName_, factorBLevel_);
  }

  /// <summary>Create a new AnovaRegressionInteractionParam instance that is 
  /// identical to this one. 
  /// </summary>
  /// <returns>Copy of target 
  /// AnovaRegressionInteractionParam.</returns>
  public new object Clone()
  {
    // A shallow copy: the level objects are shared with the original.
    AnovaRegressionInteractionParam clone = new AnovaRegressionInteractionParam();
    clone.paramIndex_ = paramIndex_;
    clone.parameterValue_ = parameterValue_;
    clone.degreesOfFreedom_ = degreesOfFreedom_;
    clone.modelVariance_ = modelVariance_;
    clone.parameterVariance_ = parameterVariance_;
    clone.beta_ = beta_;
    clone.sumOfSquares_ = sumOfSquares_;
    clone.factorAName_ = factorAName_;
    clone.factorALevel_ = factorALevel_;
    clone.factorBName_ = factorBName_;
    clone.factorBLevel_ = factorBLevel_;
    return clone;
  }
}

}
