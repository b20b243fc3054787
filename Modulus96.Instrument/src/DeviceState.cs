namespace Modulus96.Instrument
{
   /// <summary>
   /// The status of a Hardware Device
   /// </summary>
   public enum DeviceState
   {
      /// <summary>
      /// NotAvailable marks hardware the instrument does not have.
      /// </summary>
      Ready,
      Busy,
      Error,
      NotAvailable
   }
}
