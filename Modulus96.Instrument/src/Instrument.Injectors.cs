using System;
using Modulus96.LLC.Client;
using Modulus96.LLC.Structures;

namespace Modulus96.Instrument
{
   /// <summary>
   /// Injector maintenance: prime, flush and reverse purge through the instrument's pumps.
   /// </summary>
   public static partial class Instrument
   {
      private static InjectorPump pump;

      /// <summary>
      /// Starts a maintenance action on the injectors. Status.PumpState is Running (and
      /// IsDispensing true) until the pump's last stroke; a refusal comes back as Status.PumpError.
      /// Both are reported through StatusChanged.
      /// </summary>
      public static void InjectorAction(ActionOptions action, InjectorOptions injectors, float volume)
      {
         bool[] which = { injectors != InjectorOptions.injector2, injectors != InjectorOptions.injector1 };
         status.PumpError = null;
         try
         {
            if (client == null)
               throw new InvalidOperationException("Instrument not connected");
            pump = new InjectorPump(client);
            pump.Stroke += new PumpStrokeEventHandler(pump_Stroke);
            // ActionOptions and HD_PUMP_ACTION both run prime, flush, reverse purge
            pump.Start((HD_PUMP_ACTION)(int)action, which, volume);
            status.PumpState = RunState.Running;
            status.IsDispensing = true;
         }
         catch (Exception ex)
         {
            status.PumpError = ex;
         }
         Raise(StatusChanged, false);
      }

      private static void pump_Stroke(object sender, int currentStroke, int totalStrokes)
      {
         if (currentStroke >= totalStrokes)
         {
            status.PumpState = RunState.Ready;
            status.IsDispensing = false;
         }
         Raise(StatusChanged, false);
      }
   }
}
