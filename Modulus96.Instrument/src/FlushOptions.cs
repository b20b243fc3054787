namespace Modulus96.Instrument
{
   /// <summary>
   /// Flush options
   /// </summary>
   public enum FlushOptions
   {
      /// <summary>
      /// Lowercase names are kept, since they are the enum's string form.
      /// </summary>
      standard,
      custom
   }
}
