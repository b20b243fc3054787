using System;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// The storage behind Float vectors and matrices: a float array, shared by every view
  /// of it, and the offset of the view's first element in that array.
  /// </summary>
  [Serializable]
  public class FloatDataBlock
  {
    private float[] data_;
    private int offset_;

    /// <summary>Wraps an array; element 0 of the block is data[offset].</summary>
    public FloatDataBlock( float[] data, int offset )
    {
      data_ = data;
      offset_ = offset;
    }

    /// <summary>The backing array.</summary>
    public float[] Data
    {
      get { return data_; }
    }

    /// <summary>The index in Data of element 0.</summary>
    public int Offset
    {
      get { return offset_; }
    }

    /// <summary>The number of elements from Offset to the end of the backing array.</summary>
    public int Length
    {
      get { return data_.Length - offset_; }
    }

    /// <summary>The element Data[Offset + i].</summary>
    public float this[int i]
    {
      get { return data_[offset_ + i]; }
      set { data_[offset_ + i] = value; }
    }
  }
}
