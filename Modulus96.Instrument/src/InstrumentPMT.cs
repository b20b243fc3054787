using System;
using System.Threading;

namespace Modulus96.Instrument
{
   /// <summary>
   /// The luminescence photomultiplier: switched on, it warms up for the time the instrument
   /// gives and is then active.
   /// </summary>
   public class InstrumentPMT
   {
      private Timer activationTimer;

      /// <summary>
      /// Shows the PMT as Activating from now, and activates it when the warm-up is over.
      /// </summary>
      public void StartPMTActivationTimer()
      {
         Instrument.Status.PMTState = PMTState.Activating;
         Instrument.Status.PMTActivationStartTime = DateTime.Now;
         StopTimer();
         activationTimer = new Timer(delegate { Instrument.ActivatePMT(true); }, null, Instrument.PMTWarmupSeconds * 1000, Timeout.Infinite);
      }

      internal void StopTimer()
      {
         if (activationTimer != null)
            activationTimer.Dispose();
         activationTimer = null;
      }
   }
}
