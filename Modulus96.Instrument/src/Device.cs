namespace Modulus96.Instrument
{
   /// <summary>
   /// Hardware devices of the instrument
   /// </summary>
   public enum Device
   {
      /// <summary>
      /// Hardware parts of the instrument, including the plate.
      /// </summary>
      LumoHead,
      FluoroHead,
      AbsHead,
      Injector1,
      Injector2,
      Plate
   }
}
