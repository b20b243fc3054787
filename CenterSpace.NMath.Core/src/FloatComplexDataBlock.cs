using System;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// The storage behind FloatComplex vectors and matrices: a FloatComplex array, shared by every view
  /// of it, and the offset of the view's first element in that array.
  /// </summary>
  [Serializable]
  public class FloatComplexDataBlock
  {
    private FloatComplex[] data_;
    private int offset_;

    /// <summary>Wraps an array; element 0 of the block is data[offset].</summary>
    public FloatComplexDataBlock( FloatComplex[] data, int offset )
    {
      data_ = data;
      offset_ = offset;
    }

    /// <summary>The backing array.</summary>
    public FloatComplex[] Data
    {
      get { return data_; }
    }

    /// <summary>The index in Data of element 0.</summary>
    public int Offset
    {
      get { return offset_; }
    }

    /// <summary>The element Data[Offset + i].</summary>
    public FloatComplex this[int i]
    {
      get { return data_[offset_ + i]; }
      set { data_[offset_ + i] = value; }
    }
  }
}
