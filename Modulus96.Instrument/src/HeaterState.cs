namespace Modulus96.Instrument
{
   /// <summary>
   /// Heater State
   /// </summary>
   public enum HeaterState
   {
      /// <summary>
      /// The status class starts with the heater Deactivated.
      /// </summary>
      Activated,
      Deactivated,
      Active = Activated,
      Inactive = Deactivated
   }
}
