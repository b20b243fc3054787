using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core {
  /// <summary>
  /// The exception that is thrown when a method is given an argument it cannot use.
  /// </summary>
  public class InvalidArgumentException : NMathException {

    public InvalidArgumentException() {}

    public InvalidArgumentException( string s ) : base(s) {}

    public InvalidArgumentException( string s, Exception e ) : base(s, e) {}

    protected InvalidArgumentException( SerializationInfo info,
                                        StreamingContext context )
      : base(info, context ) {}
  }
}
