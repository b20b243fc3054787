namespace Modulus96.Instrument
{
   /// <summary>
   /// Absorbance Calculation Type
   /// </summary>
   public enum AbsCalc
   {
      /// <summary>
      /// Absorbance values, percent transmittance or percent absorbance.
      /// </summary>
      AB, PercentT, PercentA
   }
}
