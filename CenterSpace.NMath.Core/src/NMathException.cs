using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core {

  /// <summary>
  /// The NMath exception hierarchy is similar to that of the standard .NET
  /// exception hierarchy: NMath report errors by throwing c# exceptions. It is
  /// recommended that developers catch more specific NMath exceptions when
  /// possible.
  /// </summary>
  public class NMathException : ApplicationException {
    // All C# exceptions should have the following 4 constructors.

    public NMathException() { }
    public NMathException( string s ) : base( s ) { }
    protected NMathException( SerializationInfo info,
                              StreamingContext context )
      : base( info, context ) { }
    public NMathException( string s, Exception e ) : base( s, e ) { }
  } // end class NMathException

  /// <summary>
  /// Exception thrown when operands are of unequal size.
  /// </summary>
  public class MismatchedSizeException : NMathException {
    public MismatchedSizeException() : base() { }
    public MismatchedSizeException( string s ) : base( s ) { }
    public MismatchedSizeException( string s, Exception e ) : base( s, e ) { }

    /// <summary>
    /// The message puts the operation name first, then the two lengths.
    /// </summary>
    public
    MismatchedSizeException( string operation, int len1, int len2 )
      : base(
          String.Format( "Operands have incompatible size: {0} {1}, and {2}",
                         operation, len1, len2 ) ) { }

    public
    MismatchedSizeException( string operation, int len1, int len2, int len3 )
      : base(
          String.Format(
            "Operands have incompatible size: {0} {1}, {2} and {3}",
            operation, len1, len2, len3 ) ) { }

    /// <summary>
    /// Reads v1.Length and v2.Length while building the message, so a null vector throws before
    /// this exception is made.
    /// </summary>
    public
    MismatchedSizeException( string operation, DoubleVector v1, DoubleVector v2 )
      : base(
          String.Format(
            "Operands have incompatible vector lengths: {0} {1}, and {2}",
            operation, v1.Length, v2.Length ) ) { }

    public MismatchedSizeException( string operation, int row1, int col1,
                                    int row2, int col2 )
      : base(
          String.Format(
            "Operands have incompatible size: {0} ({1},{2}) and ({3},{4})",
            operation, row1, col1, row2, col2 ) ) { }

    /// <summary>
    /// Reads the matrices' Rows and Cols while building the message, so a null matrix throws before
    /// this exception is made.
    /// </summary>
    public
    MismatchedSizeException( string operation, DoubleMatrix A, DoubleMatrix B )
      : base(
          String.Format(
            "Operands have incompatible matrix sizes: {0} ({1},{2}) and ({3},{4})",
            operation, A.Rows, A.Cols, B.Rows, B.Cols ) ) { }

    /// <summary>
    /// Needed so serialized instances can be rebuilt through the base exception.
    /// </summary>
    protected MismatchedSizeException( SerializationInfo info,
                                       StreamingContext context )
      : base( info, context ) { }
  } // end class MismatchedSizeException
} // end namespace CenterSpace.NMath.Core
