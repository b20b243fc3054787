using System;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// An element of a <see cref="Set"/> with its count and frequency, as returned by the set
  /// enumerator.
  /// </summary>
  internal class SetEntry
  {
    private object key_;
    private int count_;
    private double frequency_;

    internal SetEntry( object key, int count, double frequency )
    {
      key_ = key;
      count_ = count;
      frequency_ = frequency;
    }

    internal object Key
    {
      get { return key_; }
    }

    internal int Count
    {
      get { return count_; }
    }

    internal double Frequency
    {
      get { return frequency_; }
    }
  }
}
