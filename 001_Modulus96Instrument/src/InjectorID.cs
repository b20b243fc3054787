namespace Modulus96.Instrument
{
   /// <summary>
   /// Injectors
   /// </summary>
   public enum InjectorID
   {
      /// <summary>
      /// The two injectors, given by side.
      /// </summary>
      Left,
      Right
   }
}
