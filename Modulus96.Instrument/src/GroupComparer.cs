using System;
using System.Collections;

namespace DeviceDriver
{
   /// <summary>
   /// Orders group ids: the "blank" group comes after all others, which keep their usual order.
   /// </summary>
   public class GroupComparer : IComparer
   {
      public int Compare(object x, object y)
      {
         bool xBlank = (string)x == "blank";
         bool yBlank = (string)y == "blank";
         if (xBlank || yBlank)
         {
            return xBlank.CompareTo(yBlank);
         }
         return Comparer.Default.Compare(x, y);
      }
   }
}
