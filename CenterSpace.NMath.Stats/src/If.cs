using System;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// Predicates on doubles: comparisons with a value and membership of an interval.
  /// </summary>
  internal class If
  {
    /// <summary>
    /// Tells which ends of an interval belong to it: Open excludes the end, Close includes it
    /// (low end first).
    /// </summary>
    internal enum SetOpenType { OpenOpen, OpenClose, CloseOpen, CloseClose }

    /// <summary>
    /// True for values inside the interval from low to high.
    /// </summary>
    internal class Between : FOdTob
    {
      private double low_, high_;
      private SetOpenType type_;

      internal Between( double low, double high, SetOpenType type )
      {
        low_ = low;
        high_ = high;
        type_ = type;
      }

      internal override bool Predicate( double x )
      {
        bool closedLow = type_ == SetOpenType.CloseOpen || type_ == SetOpenType.CloseClose;
        bool closedHigh = type_ == SetOpenType.OpenClose || type_ == SetOpenType.CloseClose;
        return ( closedLow ? x >= low_ : x > low_ ) && ( closedHigh ? x <= high_ : x < high_ );
      }
    }

    /// <summary>True for values less than or equal to the given value.</summary>
    internal class LTOrEq : FOdTob
    {
      private double v_;
      internal LTOrEq( double v ) { v_ = v; }
      internal override bool Predicate( double x ) { return x <= v_; }
    }

    /// <summary>True for values greater than or equal to the given value.</summary>
    internal class GTOrEq : FOdTob
    {
      private double v_;
      internal GTOrEq( double v ) { v_ = v; }
      internal override bool Predicate( double x ) { return x >= v_; }
    }

    /// <summary>True for values less than the given value.</summary>
    internal class LT : FOdTob
    {
      private double v_;
      internal LT( double v ) { v_ = v; }
      internal override bool Predicate( double x ) { return x < v_; }
    }

    /// <summary>True for values greater than the given value.</summary>
    internal class GT : FOdTob
    {
      private double v_;
      internal GT( double v ) { v_ = v; }
      internal override bool Predicate( double x ) { return x > v_; }
    }

    /// <summary>True for values equal to the given value.</summary>
    internal class Equal : FOdTob
    {
      private double v_;
      internal Equal( double v ) { v_ = v; }
      internal override bool Predicate( double x ) { return x == v_; }
    }

    /// <summary>True for values other than the given value.</summary>
    internal class NotEqual : FOdTob
    {
      private double v_;
      internal NotEqual( double v ) { v_ = v; }
      internal override bool Predicate( double x ) { return x != v_; }
    }
  }
}
