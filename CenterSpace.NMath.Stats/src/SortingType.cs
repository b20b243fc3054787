using System;

namespace CenterSpace.NMath.Stats
{
   /// <summary>
   /// Enumerates sorting types.
   /// </summary>
   public enum SortingType
   {
      /// <summary>
      /// Ascending is 0, so it is the value this enum takes by default.
      /// </summary>
      Ascending,
      Descending
   };
}
