// Stand-in for the instrument's low-level controller (LLC) client library, which is outside code for
// a device these machines lack: the records it exchanges with the instrument. The module records
// (HD_FLUO, HD_LPMT, HD_ABSB) are what the program reads; the step, reading and status records are
// what the program's Instrument class sends to and gets back from the simulated instrument.
namespace Modulus96.LLC.Structures
{
   /// <summary>
   /// Fluorescence head: head serial, filter-set serial and filter-set name ("NOFILTER" when empty).
   /// </summary>
   public struct HD_FLUO
   {
      public string hsn;
      public string fsn;
      public string fsg;
   }

   /// <summary>
   /// Luminescence photomultiplier module.
   /// </summary>
   public struct HD_LPMT
   {
      public string sn;
   }

   /// <summary>
   /// Absorbance module.
   /// </summary>
   public struct HD_ABSB
   {
      public string sn;
   }

   public enum HD_OPERATION
   {
      READ,
      SHAKE,
      INCUBATE,
      DISPENSE,
      PROMPT
   }

   public enum HD_MODE
   {
      LUM,
      FLUO,
      ABS
   }

   /// <summary>
   /// One step of a run as the instrument executes it.
   /// </summary>
   public struct HD_STEP
   {
      public HD_OPERATION operation;
      public HD_MODE mode;
      public int rows;
      public int cols;
      /// <summary>Wells to visit, row-major, rows*cols long.</summary>
      public bool[] wells;
      /// <summary>Reads per well (repeats, kinetic reads or scan points).</summary>
      public int reads;
      /// <summary>Seconds between the reads of a well.</summary>
      public float interval;
      /// <summary>Absorbance wavelengths in nm (one or two).</summary>
      public int[] wavelengths;
      /// <summary>Fluorescence filter name.</summary>
      public string filter;
      /// <summary>Injector 1 and 2: inject, volume (µl) and delay (s).</summary>
      public bool[] inject;
      public float[] volume;
      public float[] delay;
      /// <summary>Shake or incubation time in seconds.</summary>
      public int seconds;
      public float temperature;
      public string text;
   }

   /// <summary>
   /// One reading of one well.
   /// </summary>
   public struct HD_READING
   {
      public int step;
      public int well;
      public int read;
      public int wavelength;
      public float value;
      /// <summary>Instrument seconds since the run started.</summary>
      public float time;
   }

   public enum HD_STATE
   {
      DISCONNECTED,
      INITIALIZING,
      CONNECTED,
      RUNNING,
      FINISHING,
      COMPLETE,
      UPDATING,
      UPDATED,
      EXTERNAL
   }

   /// <summary>
   /// The instrument's status as the client last saw it.
   /// </summary>
   public struct HD_STATUS
   {
      public HD_STATE state;
      public int step;
      public int row;
      public int column;
      public int timeRemaining;
      public int totalTime;
      public bool doorClosed;
      public bool plate;
      public bool heaterOn;
      /// <summary>Heater set point in °C.</summary>
      public float temperature;
      public bool pmtOn;
      public bool reading;
      public bool shaking;
      public bool incubating;
      public bool dispensing;
      public bool prompt;
      /// <summary>Instrument error code of the run, 0 for none.</summary>
      public int error;
      /// <summary>The run was stopped before its end.</summary>
      public bool stopped;
      public bool lumo;
      public bool fluo;
      public bool abs;
      public bool injector1;
      public bool injector2;
      public bool heater;
   }
}
