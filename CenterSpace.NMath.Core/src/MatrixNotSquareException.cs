using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core {
  /// <summary>
  /// The exception that is thrown when an operation needs a square matrix.
  /// </summary>
  public class MatrixNotSquareException : NMathException {

    public MatrixNotSquareException() {}

    public MatrixNotSquareException( string s ) : base(s) {}

    public MatrixNotSquareException( string s, Exception e ) : base(s, e) {}

    /// <summary>
    /// The message puts the operation name first, then the matrix size.
    /// </summary>
    public MatrixNotSquareException( string operation, int rows, int cols )
      : base( String.Format( "Matrix is not square: {0} ({1},{2})",
                             operation, rows, cols ) ) {}

    protected MatrixNotSquareException( SerializationInfo info,
                                        StreamingContext context )
      : base(info, context ) {}
  }
}
