using System;
using System.Collections;

namespace CenterSpace.NMath.Stats
{
   /// <summary>
   /// Interface for enumerators that use <see cref="SetEntry"/> objects.
   /// </summary>
   internal interface ISetEnumerator : IEnumerator
   {
      /// <summary>
      /// Gets the length of the set.
      /// </summary>
      int Length { get; }

      /// <summary>
      /// Gets the current set entry.
      /// </summary>
      SetEntry SetEntry { get; }
   }
}
