using System;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// A pair of doubles, such as the bounds of an interval or a point in the plane.
  /// </summary>
  internal class DoublePair
  {
    private double first_;
    private double second_;

    internal DoublePair( double first, double second )
    {
      first_ = first;
      second_ = second;
    }

    internal double First
    {
      get { return first_; }
    }

    internal double Second
    {
      get { return second_; }
    }
  }
}
