using System;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// A mutable boxed int: the element count held by a <see cref="Set"/>.
  /// </summary>
  [Serializable]
  internal class Integer : ICloneable
  {
    private int value_;

    internal Integer( int value )
    {
      value_ = value;
    }

    internal int IntValue
    {
      get { return value_; }
    }

    internal void Increment()
    {
      value_++;
    }

    internal void Increment( int n )
    {
      value_ += n;
    }

    internal void Decrement( int n )
    {
      value_ -= n;
    }

    public object Clone()
    {
      return new Integer( value_ );
    }
  }
}
