using System;
using System.Collections;

namespace Modulus96.Instrument
{
   /// <summary>
   /// Orders file times newest first, so the oldest file is last.
   /// </summary>
   public class DateComparer : IComparer
   {
      public int Compare(object x, object y)
      {
         return DateTime.Compare((DateTime)y, (DateTime)x);
      }
   }
}
