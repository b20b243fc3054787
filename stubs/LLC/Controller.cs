// Stand-in for the instrument's low-level controller (LLC) client library, which is outside code for
// a device these machines lack. The client talks to a simulated instrument instead of a port:
// - what the instrument is (modules, serial numbers, firmware revisions, filters, calibration,
//   timing) comes from its settings file Simulator.xml in SimulatorFolder (written with defaults
//   the first time, for the user to edit);
// - each reading comes from the plate file Plate.txt in the same folder (see PlateFile.cs);
// - a run executes its steps in order on a timer: each tick reads or dispenses one well (a read
//   takes all its reads and wavelengths, after its injections) or lets up to
//   timing/seconds_per_tick instrument seconds of a shake or incubation pass;
// - every command, reading and state change is written to the client's log, which the monitor
//   window (ClientForm) shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using Modulus96.LLC.Structures;

namespace Modulus96.LLC.Client
{
   /// <summary>
   /// A failure the client reports for a command. Code is the instrument's error code, 0 when the
   /// failure is only described by its message.
   /// </summary>
   public class ControllerException : Exception
   {
      public readonly int Code;

      public ControllerException(string message) : base(message)
      {
      }

      public ControllerException(int code, string message) : base(message)
      {
         Code = code;
      }
   }

   public delegate void ReadingEventHandler(object sender, HD_READING reading);

   /// <summary>
   /// The controller client with its simulated instrument.
   /// </summary>
   public class Controller : IDisposable
   {
      /// <summary>Instrument error codes.</summary>
      public const int ErrorModuleMissing = 101;
      public const int ErrorNoReading = 102;
      public const int ErrorNotCalibrated = 105;

      private const string SettingsName = "Simulator.xml";
      private const string PlateName = "Plate.txt";

      private readonly object sync = new object();
      private HD_STATUS status;
      private InstrumentConfig config;
      private HD_FLUO fluo;
      private HD_LPMT lpmt;
      private HD_ABSB absb;
      private int[] absFilters = new int[0];
      private bool calibrated = true;
      private int tickMs = 50;
      private int secondsPerTick = 30;
      private int pmtWarmup = 5;
      private Timer timer;
      private List<Work> plan;
      private int planIndex;
      private PlateFile plate;
      private float runSeconds;
      private bool stopRequested;
      private bool continueRequested;
      private List<string> log = new List<string>();
      private ClientForm form;

      /// <summary>State changes: connecting, connected, running, finishing, complete, update.</summary>
      public event EventHandler StateChanged;
      /// <summary>Progress of the instrument with time passing.</summary>
      public event EventHandler StatusChanged;
      public event ReadingEventHandler Reading;
      /// <summary>A line was added to the log.</summary>
      public event EventHandler LogChanged;

      /// <summary>
      /// Where the simulated instrument keeps its settings file and plate file: the Simulator folder
      /// under the client's configuration path.
      /// </summary>
      public static string SimulatorFolder
      {
         get { return Path.Combine(ConfigSettings.ConfigPath ?? "", "Simulator"); }
      }

      public HD_STATUS Status
      {
         get { lock (sync) { return status; } }
      }

      public InstrumentConfig Config
      {
         get { return config; }
      }

      public int[] AbsFilters
      {
         get { return absFilters; }
      }

      public bool Calibrated
      {
         get { return calibrated; }
      }

      /// <summary>Seconds the photomultiplier needs to warm up.</summary>
      public int PMTWarmupSeconds
      {
         get { return pmtWarmup; }
      }

      public string[] Log
      {
         get { lock (log) { return log.ToArray(); } }
      }

      /// <summary>
      /// Connects on the port ("USB", "COMn"; the simulator plays the instrument on any of them).
      /// "None" refuses. With control handed to an external PC the instrument connects there.
      /// The state goes to INITIALIZING now and to CONNECTED (or EXTERNAL) on the next tick.
      /// </summary>
      public void Open(string port, bool uiEnabled)
      {
         Write("Open " + port);
         if (string.IsNullOrEmpty(port) || port == "None")
            throw new ControllerException("No port selected");
         LoadSettings();
         SetState(HD_STATE.INITIALIZING);
         Schedule(delegate
         {
            SetState(uiEnabled ? HD_STATE.CONNECTED : HD_STATE.EXTERNAL);
            Write(string.Format("Connected: SN {0}, firmware {1} rev {2}", config.Instrument.sn, config.Controller.fw_id, config.Controller.fw_rev));
            if (!uiEnabled)
               throw new ControllerException("Control Disabled");
         });
      }

      public void Close()
      {
         Write("Close");
         StopTimer();
         lock (sync)
         {
            status.state = HD_STATE.DISCONNECTED;
         }
      }

      public void Dispose()
      {
         Close();
      }

      public HD_FLUO GetFluoParams()
      {
         CheckIdle();
         return fluo;
      }

      public HD_LPMT GetLPMTParams()
      {
         CheckIdle();
         return lpmt;
      }

      public HD_ABSB GetABSBParams()
      {
         CheckIdle();
         return absb;
      }

      /// <summary>
      /// Heater set point in °C; 0 switches the heater off.
      /// </summary>
      public void SetTemperature(float celsius)
      {
         CheckIdle();
         Write("SetTemperature " + celsius.ToString(CultureInfo.InvariantCulture));
         lock (sync)
         {
            status.heaterOn = celsius > 0;
            status.temperature = celsius;
         }
         RaiseStatus();
      }

      public void SetPMT(bool on)
      {
         Write("SetPMT " + on);
         lock (sync) { status.pmtOn = on; }
      }

      /// <summary>
      /// Runs the steps in order. Refused while busy and without a plate.
      /// </summary>
      public void Run(HD_STEP[] steps)
      {
         Write("Run " + steps.Length + " step(s)");
         CheckIdle();
         string path = Path.Combine(SimulatorFolder, PlateName);
         if (!File.Exists(path))
         {
            lock (sync) { status.plate = false; }
            throw new ControllerException("No plate detected");
         }
         PlateFile plateFile = new PlateFile(path);
         List<Work> work = new List<Work>();
         int total = 0;
         HD_STATUS s = Status;
         for (int i = 0; i < steps.Length; i++)
         {
            HD_STEP step = steps[i];
            if ((step.operation == HD_OPERATION.READ && !ModuleFitted(s, step.mode)) ||
                (Injects(step, 0) && !s.injector1) || (Injects(step, 1) && !s.injector2))
               throw new ControllerException(ErrorModuleMissing, "Module not installed");
            Plan(i, step, work);
         }
         foreach (Work w in work)
            total += w.seconds;
         lock (sync)
         {
            plate = plateFile;
            plan = work;
            planIndex = 0;
            runSeconds = 0;
            stopRequested = false;
            continueRequested = false;
            status.plate = true;
            status.doorClosed = true;
            status.error = 0;
            status.stopped = false;
            status.totalTime = total;
            status.timeRemaining = total;
         }
         SetState(HD_STATE.RUNNING);
         Schedule(Tick);
      }

      /// <summary>
      /// Ends a run at the next tick.
      /// </summary>
      public void Stop()
      {
         Write("Stop");
         lock (sync) { stopRequested = true; }
      }

      /// <summary>
      /// The instrument's own button: ends a user prompt, the plate goes back in.
      /// </summary>
      public void Continue()
      {
         Write("Continue");
         lock (sync) { continueRequested = true; }
      }

      /// <summary>
      /// Sends firmware files. The instrument takes them one per tick and then waits to be
      /// switched off and on.
      /// </summary>
      public void SendFiles(string[] files)
      {
         CheckIdle();
         SetState(HD_STATE.UPDATING);
         int index = 0;
         Action send = null;
         send = delegate
         {
            if (index < files.Length)
            {
               Write(string.Format("Firmware {0}: {1} bytes", Path.GetFileName(files[index]), new FileInfo(files[index]).Length));
               index++;
               Schedule(send);
            }
            else
            {
               SetState(HD_STATE.UPDATED);
            }
         };
         Schedule(send);
      }

      public void ShowForm(bool show)
      {
         if (show)
         {
            if (form == null || form.IsDisposed)
               form = new ClientForm(this);
            form.Show();
            form.BringToFront();
         }
         else if (form != null && !form.IsDisposed)
         {
            form.Hide();
         }
      }

      #region Simulation

      private class Work
      {
         public int step;
         public HD_STEP def;
         public int well = -1;
         public int seconds;
         public int done;
      }

      private static bool Injects(HD_STEP step, int injector)
      {
         return step.inject != null && step.inject.Length > injector && step.inject[injector];
      }

      private static bool ModuleFitted(HD_STATUS s, HD_MODE mode)
      {
         return mode == HD_MODE.LUM ? s.lumo : mode == HD_MODE.FLUO ? s.fluo : s.abs;
      }

      /// <summary>
      /// Seconds an injection takes: 2 s plus 1 s per 100 µl plus its delay.
      /// </summary>
      private static float InjectSeconds(HD_STEP step)
      {
         float seconds = 0;
         for (int i = 0; i < 2; i++)
            if (Injects(step, i))
               seconds += 2 + step.volume[i] * .01f + step.delay[i];
         return seconds;
      }

      private void Plan(int index, HD_STEP step, List<Work> work)
      {
         switch (step.operation)
         {
            case HD_OPERATION.READ:
            case HD_OPERATION.DISPENSE:
               for (int well = 0; well < step.wells.Length; well++)
               {
                  if (!step.wells[well])
                     continue;
                  float seconds = InjectSeconds(step);
                  if (step.operation == HD_OPERATION.READ)
                     seconds += Math.Max(1, step.reads) * Math.Max(step.interval, 0.1f) * Math.Max(1, step.wavelengths == null ? 1 : step.wavelengths.Length);
                  Work w = new Work();
                  w.step = index;
                  w.def = step;
                  w.well = well;
                  w.seconds = (int)Math.Ceiling(seconds);
                  work.Add(w);
               }
               break;
            default:
               Work wait = new Work();
               wait.step = index;
               wait.def = step;
               wait.seconds = step.operation == HD_OPERATION.PROMPT ? 0 : step.seconds;
               work.Add(wait);
               break;
         }
      }

      private void Tick()
      {
         Work work = null;
         bool stop;
         lock (sync)
         {
            stop = stopRequested;
            if (!stop && planIndex < plan.Count)
               work = plan[planIndex];
         }
         if (work == null)
         {
            Finish(stop);
            return;
         }

         bool finished = true;
         lock (sync)
         {
            status.step = work.step;
            status.reading = work.def.operation == HD_OPERATION.READ;
            status.dispensing = work.well >= 0 && (work.def.operation == HD_OPERATION.DISPENSE || Injects(work.def, 0) || Injects(work.def, 1));
            status.shaking = work.def.operation == HD_OPERATION.SHAKE;
            status.incubating = work.def.operation == HD_OPERATION.INCUBATE;
            status.prompt = work.def.operation == HD_OPERATION.PROMPT;
            if (work.well >= 0)
            {
               status.row = work.well / work.def.cols;
               status.column = work.well % work.def.cols;
            }
         }
         switch (work.def.operation)
         {
            case HD_OPERATION.READ:
               if (!ReadWell(work))
                  return;
               break;
            case HD_OPERATION.DISPENSE:
               Write(string.Format("Dispense well {0}", WellName(work.well, work.def.cols)));
               break;
            case HD_OPERATION.PROMPT:
               lock (sync)
               {
                  if (work.done == 0)
                  {
                     Write("Prompt: " + work.def.text);
                     status.doorClosed = false;
                     work.done = 1;
                  }
                  finished = continueRequested;
                  if (finished)
                  {
                     continueRequested = false;
                     status.doorClosed = true;
                  }
               }
               break;
            default:
               if (work.done == 0)
               {
                  Write(string.Format("{0} {1} s{2}", work.def.operation, work.def.seconds,
                     work.def.operation == HD_OPERATION.INCUBATE ? " at " + work.def.temperature.ToString(CultureInfo.InvariantCulture) + " °C" : ""));
                  if (work.def.operation == HD_OPERATION.INCUBATE)
                     lock (sync) { status.heaterOn = work.def.temperature > 0; status.temperature = work.def.temperature; }
               }
               int elapsed = Math.Min(secondsPerTick, work.seconds - work.done);
               work.done += elapsed;
               finished = work.done >= work.seconds;
               lock (sync)
               {
                  runSeconds += elapsed;
                  status.timeRemaining = Math.Max(0, status.timeRemaining - elapsed);
               }
               break;
         }
         if (finished)
         {
            lock (sync)
            {
               if (work.def.operation != HD_OPERATION.SHAKE && work.def.operation != HD_OPERATION.INCUBATE)
               {
                  runSeconds += work.seconds;
                  status.timeRemaining = Math.Max(0, status.timeRemaining - work.seconds);
               }
               planIndex++;
            }
         }
         RaiseStatus();
         Schedule(Tick);
      }

      /// <summary>
      /// Reads one well: every read, every wavelength, from the plate file. A well without a value
      /// for the mode ends the run with ErrorNoReading.
      /// </summary>
      private bool ReadWell(Work work)
      {
         HD_STEP step = work.def;
         string well = WellName(work.well, step.cols);
         if (Injects(step, 0) || Injects(step, 1))
            Write(string.Format("Inject well {0}", well));
         int wavelengths = step.mode == HD_MODE.LUM || step.wavelengths == null ? 1 : step.wavelengths.Length;
         int reads = Math.Max(1, step.reads);
         float start;
         lock (sync) { start = runSeconds + InjectSeconds(step); }
         List<HD_READING> readings = new List<HD_READING>();
         for (int w = 0; w < wavelengths; w++)
         {
            string[] keys;
            if (step.mode == HD_MODE.LUM)
               keys = new string[] { "LUM" };
            else if (step.mode == HD_MODE.FLUO && step.wavelengths != null && step.wavelengths[w] > 0)
               keys = new string[] { "FLU" + step.wavelengths[w], "FLU." + step.filter, "FLU" };
            else if (step.mode == HD_MODE.FLUO)
               keys = new string[] { "FLU." + step.filter, "FLU" };
            else
               keys = new string[] { "ABS" + step.wavelengths[w] };
            for (int r = 0; r < reads; r++)
            {
               HD_READING reading = new HD_READING();
               if (!plate.TryGet(well, keys, r, out reading.value))
               {
                  Write(string.Format("Well {0}: no {1} in the plate file", well, keys[0]));
                  lock (sync) { status.error = ErrorNoReading; }
                  Finish(false);
                  return false;
               }
               reading.step = work.step;
               reading.well = work.well;
               reading.read = r;
               reading.wavelength = w;
               reading.time = start + r * step.interval;
               readings.Add(reading);
            }
         }
         foreach (HD_READING reading in readings)
         {
            Write(string.Format(CultureInfo.InvariantCulture, "Read {0} {1} read {2}{3}: {4}", well, step.mode, reading.read + 1,
               wavelengths > 1 || step.mode == HD_MODE.ABS ? " " + step.wavelengths[reading.wavelength] + " nm" : "", reading.value));
            if (Reading != null)
               Reading(this, reading);
         }
         return true;
      }

      /// <summary>
      /// Plate out, then complete on the next tick. The door closes as at the end of a prompt,
      /// also when the run stopped at one.
      /// </summary>
      private void Finish(bool stopped)
      {
         lock (sync)
         {
            status.stopped = stopped;
            status.reading = status.shaking = status.incubating = status.dispensing = status.prompt = false;
            status.doorClosed = true;
         }
         RaiseStatus();
         SetState(HD_STATE.FINISHING);
         Schedule(delegate
         {
            lock (sync) { status.timeRemaining = 0; }
            SetState(HD_STATE.COMPLETE);
         });
      }

      private static string WellName(int well, int cols)
      {
         return ((char)('A' + well / cols)).ToString() + (well % cols + 1);
      }

      #endregion

      #region Plumbing

      private void CheckIdle()
      {
         HD_STATE state = Status.state;
         if (state == HD_STATE.RUNNING || state == HD_STATE.FINISHING || state == HD_STATE.INITIALIZING || state == HD_STATE.UPDATING)
            throw new InvalidOperationException("Instrument Busy");
         if (state == HD_STATE.DISCONNECTED || state == HD_STATE.EXTERNAL)
            throw new InvalidOperationException("Instrument not connected");
      }

      private void SetState(HD_STATE state)
      {
         lock (sync) { status.state = state; }
         Write("State " + state);
         if (StateChanged != null)
            StateChanged(this, EventArgs.Empty);
      }

      private void RaiseStatus()
      {
         if (StatusChanged != null)
            StatusChanged(this, EventArgs.Empty);
      }

      /// <summary>
      /// Runs the action on the timer after one tick. An exception it throws is the instrument's
      /// report of a failure and goes to the Failed event.
      /// </summary>
      private void Schedule(Action action)
      {
         lock (sync)
         {
            if (timer != null)
               timer.Dispose();
            timer = new Timer(delegate
            {
               try
               {
                  action();
               }
               catch (Exception ex)
               {
                  Write("Error: " + ex.Message);
                  if (Failed != null)
                     Failed(this, new FailedEventArgs(ex));
               }
            }, null, tickMs, Timeout.Infinite);
         }
      }

      private void StopTimer()
      {
         lock (sync)
         {
            if (timer != null)
               timer.Dispose();
            timer = null;
         }
      }

      /// <summary>An asynchronous failure of the instrument.</summary>
      public event EventHandler<FailedEventArgs> Failed;

      internal void Write(string line)
      {
         lock (log)
         {
            log.Add(DateTime.Now.ToString("HH:mm:ss.fff ", CultureInfo.InvariantCulture) + line);
         }
         if (LogChanged != null)
            LogChanged(this, EventArgs.Empty);
      }

      /// <summary>
      /// Reads Simulator.xml, writing it with default values first if it does not exist.
      /// </summary>
      private void LoadSettings()
      {
         Directory.CreateDirectory(SimulatorFolder);
         string path = Path.Combine(SimulatorFolder, SettingsName);
         if (!File.Exists(path))
            File.WriteAllText(path, DefaultSettings);
         XmlDocument doc = new XmlDocument();
         doc.Load(path);

         config = new InstrumentConfig();
         config.Instrument.sn = Value(doc, "Instrument", "sn", "");
         config.Controller.fw_id = Value(doc, "Controller", "fw_id", "");
         config.Controller.fw_rev = Value(doc, "Controller", "fw_rev", "");
         config.Controller.fp_rev = Value(doc, "Controller", "fp_rev", "");
         config.Controller.nv_rev = Value(doc, "Controller", "nv_rev", "");
         config.LoaderVersion = Value(doc, "Controller", "loader", "");
         lpmt.sn = Value(doc, "Luminescence", "sn", "");
         fluo.hsn = Value(doc, "Fluorescence", "hsn", "");
         fluo.fsn = Value(doc, "Fluorescence", "fsn", "");
         fluo.fsg = Value(doc, "Fluorescence", "fsg", "NOFILTER");
         absb.sn = Value(doc, "Absorbance", "sn", "");
         List<int> filters = new List<int>();
         foreach (string f in Value(doc, "Absorbance", "filters", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            filters.Add(int.Parse(f.Trim(), CultureInfo.InvariantCulture));
         absFilters = filters.ToArray();
         calibrated = Value(doc, "Instrument", "calibrated", "true") == "true";
         tickMs = int.Parse(Value(doc, "Timing", "tick_ms", "50"), CultureInfo.InvariantCulture);
         secondsPerTick = int.Parse(Value(doc, "Timing", "seconds_per_tick", "30"), CultureInfo.InvariantCulture);
         pmtWarmup = int.Parse(Value(doc, "Timing", "pmt_warmup_s", "5"), CultureInfo.InvariantCulture);
         lock (sync)
         {
            status = new HD_STATUS();
            status.doorClosed = true;
            status.lumo = Installed(doc, "Luminescence");
            status.fluo = Installed(doc, "Fluorescence");
            status.abs = Installed(doc, "Absorbance");
            status.injector1 = Installed(doc, "Injector1");
            status.injector2 = Installed(doc, "Injector2");
            status.heater = Installed(doc, "Heater");
            status.pmtOn = status.lumo;
            status.plate = File.Exists(Path.Combine(SimulatorFolder, PlateName));
         }
         Write(string.Format("Settings {0}", path));
      }

      private static string Value(XmlDocument doc, string element, string attribute, string defaultValue)
      {
         XmlElement e = doc.DocumentElement[element];
         if (e == null || !e.HasAttribute(attribute))
            return defaultValue;
         return e.GetAttribute(attribute);
      }

      private static bool Installed(XmlDocument doc, string element)
      {
         return doc.DocumentElement[element] != null && Value(doc, element, "installed", "true") == "true";
      }

      private const string DefaultSettings =
@"<?xml version=""1.0"" encoding=""utf-8""?>
<!-- The simulated instrument: what it reports and how fast it runs. A module without its element,
     or with installed=""false"", is not fitted. -->
<Simulator>
  <Instrument sn=""00000"" calibrated=""true"" />
  <Controller fw_id=""LLC"" fw_rev=""1.0"" fp_rev=""1.0"" nv_rev=""1"" loader=""1.0"" />
  <Luminescence installed=""true"" sn=""00000"" />
  <Fluorescence installed=""true"" hsn=""00000"" fsn=""00000"" fsg=""NOFILTER"" />
  <Absorbance installed=""true"" sn=""00000"" filters=""405,450,492,560,595,620"" />
  <Injector1 installed=""true"" />
  <Injector2 installed=""true"" />
  <Heater installed=""true"" />
  <Timing tick_ms=""50"" seconds_per_tick=""30"" pmt_warmup_s=""5"" />
</Simulator>
";

      #endregion
   }

   public class FailedEventArgs : EventArgs
   {
      public readonly Exception Error;

      public FailedEventArgs(Exception error)
      {
         Error = error;
      }
   }
}
