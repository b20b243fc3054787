using System;
using System.Collections.Generic;

namespace CenterSpace.NMath.Stats
{
   /// <summary>
   /// Enumerates the types of sets.
   /// </summary>
   internal enum SetType
   {
      /// <summary>
      /// The underlying values follow declaration order, starting at SortedSet = 0.
      /// </summary>
      SortedSet,
      SortedMultiSet,
      HashSet,
      HashMultiSet
   }
}
