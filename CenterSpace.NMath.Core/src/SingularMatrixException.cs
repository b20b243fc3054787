using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core {
  /// <summary>
  /// The exception that is thrown when an operation needs a non-singular matrix.
  /// </summary>
  public class SingularMatrixException : NMathException {

    public SingularMatrixException() {}

    public SingularMatrixException( string s ) : base(s) {}

    public SingularMatrixException( string s, Exception e ) : base(s, e) {}

    protected SingularMatrixException( SerializationInfo info,
                                       StreamingContext context )
      : base(info, context ) {}
  }
}
