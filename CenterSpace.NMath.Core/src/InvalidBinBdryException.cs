using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core {
	/// <summary>
  /// The exception that is thrown when a method is invoked with a bin boundary
  /// that is outside the range of bins.
	/// </summary>
  public class InvalidBinBdryException : NMathException {

    public InvalidBinBdryException() {}

    public InvalidBinBdryException( string s ) : base(s) {}

    public InvalidBinBdryException( string s, Exception e ) : base(s, e) {}

    /// <summary>
    /// Lets the exception be rebuilt on deserialization, with the base class restoring the message
    /// and the inner exception.
    /// </summary>
    protected InvalidBinBdryException( SerializationInfo info,
                                       StreamingContext context )
      : base(info, context ) {}
  }
}
