using System;
using Modulus96.LLC.Client;

namespace Modulus96.Instrument
{
   /// <summary>
   /// An error the instrument reports by code. The message is the text for the code.
   /// </summary>
   public class InstrumentErrorException : Exception
   {
      public InstrumentErrorException(int errorCode) : base(ErrorText(errorCode))
      {
      }

      private static string ErrorText(int errorCode)
      {
         switch (errorCode)
         {
            case Controller.ErrorModuleMissing:
               return "The protocol needs a module that is not installed";
            case Controller.ErrorNoReading:
               return "Read failed: no reading for a well";
            case Controller.ErrorNotCalibrated:
               return "Instrument not calibrated";
            default:
               return string.Format("Instrument error {0}", errorCode);
         }
      }
   }

   /// <summary>
   /// An action of the instrument was aborted.
   /// </summary>
   public class InstrumentAbortException : Exception
   {
      public InstrumentAbortException() : base("Action aborted")
      {
      }
   }
}
