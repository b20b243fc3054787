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
      Right,
      Injector1 = Left,
      Injector2 = Right,
      /// <summary>
      /// A read without injection.
      /// </summary>
      NONE
   }
}
