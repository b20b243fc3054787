using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core {
	/// <summary>
	/// The exception that is thrown when the format of an NMath file is incorrect.
	/// </summary>
	public class NMathFormatException : NMathException {

		public NMathFormatException() {}

    public NMathFormatException( string s ) : base(s) {}

    public NMathFormatException( string s, Exception e ) : base(s, e) {}

    /// <summary>
    /// Needed so the exception can be rebuilt when it crosses a serialization boundary.
    /// </summary>
    protected NMathFormatException( SerializationInfo info,
                                    StreamingContext context )
      : base(info, context ) {}
  }

}
