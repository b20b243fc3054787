using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core {

  /// <summary>A Range is a triple (start, end, stride) specifying the indices
  /// start, start+stride, ... up to and including end.</summary>
  /// <remarks>
  /// Unlike a Slice, whose second value is a number of elements, a Range names
  /// its last index. Either end may be a Position, which is resolved against the
  /// length of the vector or matrix it selects from.
  /// </remarks>
  [Serializable]
  public class Range : Slice
  {
    #region Constructors

    /// <summary>The indices start..end with a stride of 1.</summary>
    public Range( int start, int end )
      : this( start, end, DEFAULT_STRIDE ) { }

    /// <summary>The indices start, start+stride, ... up to end.</summary>
    public Range( int start, int end, int stride )
    {
      Set( start, end, stride );
    }

    /// <summary>From start to a position, with a stride of 1.</summary>
    public Range( int start, Position end )
      : this( start, end, DEFAULT_STRIDE ) { }

    /// <summary>From start to a position.</summary>
    public Range( int start, Position end, int stride )
    {
      Set( start, end, stride );
    }

    /// <summary>From one position to another, with a stride of 1.</summary>
    public Range( Position start, Position end )
      : this( start, end, DEFAULT_STRIDE ) { }

    /// <summary>From one position to another.</summary>
    public Range( Position start, Position end, int stride )
    {
      Set( start, end, stride );
    }

    /// <summary>Constructs a Range from serialized data.</summary>
    public Range( SerializationInfo si, StreamingContext ctx )
      : base( si, ctx ) { }

    private Range() { }

    #endregion

    /// <summary>The whole of a vector or matrix dimension.</summary>
    public static new Range All
    {
      get
      {
        var all = new Range();
        all.start_ = 0;
        all.end_ = -1;
        all.numElements_ = -1;
        all.stride_ = 1;
        return all;
      }
    }

    /// <summary>
    /// Sets the range to (start, end, stride); end is the last index, included.
    /// </summary>
    public override void Set( int start, int end, int stride )
    {
      if ( stride == 0 )
      {
        throw new InvalidArgumentException( "Stride cannot be zero." );
      }
      // 0..4 with stride 2 is 0, 2, 4: (4 - 0) / 2 + 1 = 3 elements. An end a stride or more on
      // the wrong side of start gives no elements, which the Slice rejects.
      base.Set( start, ( end - start ) / stride + 1, stride );
    }

    /// <summary>Create a copy.</summary>
    public override object Clone()
    {
      var r = new Range();
      r.start_ = start_;
      r.end_ = end_;
      r.numElements_ = numElements_;
      r.stride_ = stride_;
      return r;
    }
  }
}
