using System;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// Position enumeration.
  /// </summary>
public enum Position
{
  /// <summary>Start position.</summary>
  Start = 0,

  /// <summary>Middle position.</summary>
  MidPoint = -2,

  /// <summary>End position.</summary>
  End = -1,

  /// <summary>Last position, the same as End.</summary>
  Last = -1
}

}
