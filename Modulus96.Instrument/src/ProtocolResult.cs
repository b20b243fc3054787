namespace Modulus96.Instrument
{
   /// <summary>
   /// How a step's run ended, as kept in ProtocolSerializable.Result.
   /// </summary>
   public class ProtocolResult
   {
      public const int Successful = (int)RunError.Success;
   }
}
