using System;
using System.Collections;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// The serialized form of the values of a <see cref="DFStringColumn"/>.
  /// </summary>
  [Serializable]
  internal class Rope
  {
    private string[] strings_;

    /// <summary>
    /// Constructs a rope holding a copy of the given strings.
    /// </summary>
    internal Rope( string[] strings )
    {
      strings_ = (string[])strings.Clone();
    }

    /// <summary>
    /// Returns a copy of the strings held.
    /// </summary>
    internal ICollection ToArray()
    {
      return (string[])strings_.Clone();
    }
  }
}
