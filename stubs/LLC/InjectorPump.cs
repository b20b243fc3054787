// Stand-in for the injector pump commands of the instrument's low-level controller (LLC) client
// library (prime, flush and reverse purge), which is outside code for a device these machines lack.
// The simulated instrument's pump moves the volume in strokes of StrokeVolume µl, one stroke per
// tick of its own timer, through each injector asked for; every stroke goes to the client's log.
// It refuses an injector that is not fitted and an instrument that is not idle.
using System;
using System.Threading;
using Modulus96.LLC.Structures;

namespace Modulus96.LLC.Structures
{
   /// <summary>
   /// A pump maintenance action: prime fills the lines from the bottle, flush pushes liquid through
   /// them, reverse purge pumps the lines back into the bottle.
   /// </summary>
   public enum HD_PUMP_ACTION
   {
      PRIME,
      FLUSH,
      REVERSE_PURGE
   }
}

namespace Modulus96.LLC.Client
{
   public delegate void PumpStrokeEventHandler(object sender, int currentStroke, int totalStrokes);

   /// <summary>
   /// The injector pumps of the instrument the controller is connected to.
   /// </summary>
   public class InjectorPump
   {
      public const float StrokeVolume = 250;
      private const int strokeMs = 200;

      private Controller controller;
      private Timer timer;
      private string name;
      private int total;
      private int done;

      /// <summary>A stroke was made; the last one ends the action.</summary>
      public event PumpStrokeEventHandler Stroke;

      public InjectorPump(Controller controller)
      {
         this.controller = controller;
      }

      /// <summary>
      /// Starts the action on the injectors marked (0: injector 1, 1: injector 2).
      /// </summary>
      public void Start(HD_PUMP_ACTION action, bool[] injectors, float volume)
      {
         HD_STATUS s = controller.Status;
         if (s.state != HD_STATE.CONNECTED && s.state != HD_STATE.COMPLETE)
            throw new InvalidOperationException(s.state == HD_STATE.DISCONNECTED ? "Instrument not connected" : "Instrument Busy");
         if ((injectors[0] && !s.injector1) || (injectors[1] && !s.injector2))
            throw new ControllerException(Controller.ErrorModuleMissing, "Module not installed");

         int strokesPerInjector = (int)Math.Ceiling(volume / StrokeVolume);
         total = strokesPerInjector * ((injectors[0] ? 1 : 0) + (injectors[1] ? 1 : 0));
         done = 0;
         name = string.Format("{0} injector{1} {2} µl", action, injectors[0] && injectors[1] ? "s 1 and 2" : injectors[0] ? " 1" : " 2", volume);
         controller.Write("Pump: " + name + ", " + total + " stroke(s)");
         timer = new Timer(delegate { NextStroke(); }, null, strokeMs, strokeMs);
      }

      private void NextStroke()
      {
         done++;
         controller.Write(string.Format("Pump: {0}, stroke {1} of {2}", name, done, total));
         if (done >= total)
            timer.Dispose();
         if (Stroke != null)
            Stroke(this, done, total);
      }
   }
}
