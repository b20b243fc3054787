/*
 * Declares fluorometer reading choices and pump actions. Prime, Flush and ReversePurge alias
 * prime, flush and purge, so both spellings compare equal.
 */
namespace Modulus96.Instrument
{
   /// <summary>
   /// Fluoro reading options
   /// </summary>
   public enum FluorometerFP
   {
      None,
      UV,
      Blue,
      Green,
      Red,
      AFC
   }
   
   public enum ActionOptions
   {
      prime=0,
      flush,
      purge,
      Prime = prime,
      Flush = flush,
      ReversePurge = purge
   }
}
