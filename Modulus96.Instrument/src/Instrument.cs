using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using log4net;
using Modulus96.LLC.Client;
using Modulus96.LLC.Structures;

namespace Modulus96.Instrument
{
   /// <summary>
   /// The program's link to the instrument. It connects through the controller client on the port
   /// the settings name, keeps the instrument's status (Status and CurrentStatus are the same live
   /// object), runs the open protocol's steps and collects the readings into PList, the finished
   /// run that Form1 saves on Complete. RunStateChanged and StatusChanged are raised on the thread
   /// of StartForm once it is set (a run-state change waits until it has been handled, so every
   /// state is seen in order).
   /// </summary>
   public static partial class Instrument
   {
      public delegate void HeaterActivationChangeHandler();

      /// <summary>The heater was switched on or off.</summary>
      public static event HeaterActivationChangeHandler HeaterActivationChange;

      /// <summary>Status.RunState changed.</summary>
      public static event EventHandler RunStateChanged;

      /// <summary>Anything else in Status changed: progress, readings, errors, door, PMT.</summary>
      public static event EventHandler StatusChanged;

      private static ILog log = LogManager.GetLogger(typeof(Instrument));
      private static InstrumentStatus status = new InstrumentStatus();
      private static Controller client;
      private static MessageDialogDisplay msgBox = new MessageDialogDisplay();
      private static ProtocolFileManager protocolFiles = new ProtocolFileManager();
      private static ProtocolInfo currentInfo = new ProtocolInfo();
      private static Results results = new Results();
      private static List<ProtocolSerializable> pList = new List<ProtocolSerializable>();
      private static InstrumentPMT pmt = new InstrumentPMT();
      private static Form startForm;
      private static bool suspendSerialization;
      private static bool deviceHeaterOn;

      // The run in progress: one Protocol per PList step, and each step's wells by well index
      private static List<Protocol> runSteps = new List<Protocol>();
      private static List<Dictionary<int, WellDetails>> runWells = new List<Dictionary<int, WellDetails>>();
      private static int resultsStep = -1;

      public static InstrumentStatus Status
      {
         get { return status; }
      }

      public static InstrumentStatus CurrentStatus
      {
         get { return status; }
      }

      public static MessageDialogDisplay MsgBox
      {
         get { return msgBox; }
      }

      public static ProtocolFileManager ProtocolFiles
      {
         get { return protocolFiles; }
      }

      public static ProtocolInfo CurrentInfo
      {
         get { return currentInfo; }
      }

      /// <summary>
      /// The step of the open protocol that CurrentInfo points at.
      /// </summary>
      public static Protocol CurrentProtocol
      {
         get { return protocolFiles.GetProtocol(currentInfo); }
      }

      public static Results Results
      {
         get { return results; }
      }

      /// <summary>
      /// The last run: one step per step of the protocol, with each read well's results.
      /// </summary>
      public static List<ProtocolSerializable> PList
      {
         get { return pList; }
      }

      /// <summary>
      /// True for a run that reads no well, which leaves nothing to save.
      /// </summary>
      public static bool SuspendSerialization
      {
         get { return suspendSerialization; }
      }

      public static InstrumentPMT instrumentPMT
      {
         get { return pmt; }
      }

      /// <summary>
      /// The form whose thread gets the instrument's events. Its window is made at once, so that
      /// events raised before it is shown wait for its thread too.
      /// </summary>
      public static Form StartForm
      {
         set
         {
            startForm = value;
            if (value != null && !value.IsHandleCreated)
            {
               IntPtr handle = value.Handle;
            }
         }
      }

      /// <summary>
      /// What the connected instrument reports about itself; null before it has connected.
      /// </summary>
      public static InstrumentConfig Config
      {
         get { return client == null ? null : client.Config; }
      }

      internal static int PMTWarmupSeconds
      {
         get { return client == null ? 0 : client.PMTWarmupSeconds; }
      }

      #region Connection

      /// <summary>
      /// (Re)connects with the settings: Communications/SerialPort, UserInterface/Enabled (false
      /// hands the instrument to an external PC) and the Simulator flag on the USB stick. Port
      /// "None" leaves the instrument Idle with the error "No port selected".
      /// </summary>
      public static void Initialize()
      {
         if (client != null)
         {
            // The old connection reports nothing more
            client.StateChanged -= new EventHandler(client_StateChanged);
            client.StatusChanged -= new EventHandler(client_StatusChanged);
            client.Reading -= new ReadingEventHandler(client_Reading);
            client.Failed -= new EventHandler<FailedEventArgs>(client_Failed);
            client.Dispose();
         }
         pmt.StopTimer();
         status.Error = null;

         ConfigSettings.Application.Load();
         string port = (string)ConfigSettings.Application.GetValue("Communications", "SerialPort", "COM1");
         bool enabled = (bool)ConfigSettings.Application.GetValue("UserInterface", "Enabled", true);
         bool simulator = false;
         try
         {
            FlashSettings.Advanced.Load();
            simulator = (bool)FlashSettings.Advanced.GetValue("Advanced", "Simulator", false);
         }
         catch (Exception ex)
         {
            log.Info("No advanced settings", ex);
         }

         client = new Controller();
         client.StateChanged += new EventHandler(client_StateChanged);
         client.StatusChanged += new EventHandler(client_StatusChanged);
         client.Reading += new ReadingEventHandler(client_Reading);
         client.Failed += new EventHandler<FailedEventArgs>(client_Failed);
         try
         {
            client.Open(simulator ? "Simulator" : port, enabled);
         }
         catch (ControllerException ex)
         {
            SetRunState(RunState.Idle);
            ReportError(ex);
         }
      }

      public static void Dispose()
      {
         pmt.StopTimer();
         if (client != null)
            client.Dispose();
      }

      public static bool CheckConnected()
      {
         if (client == null)
            return false;
         HD_STATE state = client.Status.state;
         return state == HD_STATE.CONNECTED || state == HD_STATE.RUNNING || state == HD_STATE.FINISHING || state == HD_STATE.COMPLETE;
      }

      /// <summary>
      /// Reports an instrument that has lost its calibration.
      /// </summary>
      public static void CheckCalibration()
      {
         if (CheckConnected() && !client.Calibrated)
            ReportError(new InstrumentErrorException(Controller.ErrorNotCalibrated));
      }

      /// <summary>
      /// Sends firmware files; the instrument then goes to UpdateMode.
      /// </summary>
      public static void SendFiles(FileInfo[] files)
      {
         string[] paths = new string[files.Length];
         for (int i = 0; i < files.Length; i++)
            paths[i] = files[i].FullName;
         try
         {
            client.SendFiles(paths);
         }
         catch (InvalidOperationException ex)
         {
            ReportError(ex);
         }
      }

      public static void ShowClientForm(bool show)
      {
         if (client != null)
            client.ShowForm(show);
      }

      public static HD_FLUO GetFluoParams()
      {
         return client.GetFluoParams();
      }

      public static HD_LPMT GetLPMTParams()
      {
         return client.GetLPMTParams();
      }

      public static HD_ABSB GetABSBParams()
      {
         return client.GetABSBParams();
      }

      /// <summary>
      /// Position of the wavelength's filter in the absorbance filter wheel, -1 when not fitted.
      /// </summary>
      public static short AbsFilterIndex(int wavelength)
      {
         if (client == null)
            return -1;
         return (short)Array.IndexOf(client.AbsFilters, wavelength);
      }

      #endregion

      #region Heater and PMT

      /// <summary>
      /// Heater set point in °C, 0 for off. Throws InvalidOperationException while the instrument
      /// is busy.
      /// </summary>
      public static void SetTemperature(float celsius)
      {
         client.SetTemperature(celsius);
      }

      public static void HeaterStatus(HeaterState state)
      {
         status.HeaterState = state;
         if (HeaterActivationChange != null)
            HeaterActivationChange();
      }

      public static float TargetTemp
      {
         set { status.TargetTempearature = value; }
      }

      public static void ActivatePMT(bool activate)
      {
         pmt.StopTimer();
         if (status.PMTState == PMTState.Unsupported)
            return;
         client.SetPMT(activate);
         status.PMTState = activate ? PMTState.Activated : PMTState.Deactivated;
         Raise(StatusChanged, false);
      }

      #endregion

      #region Errors

      public static void ClearError()
      {
         status.Error = null;
      }

      /// <summary>
      /// Stops a run in progress; it ends with RunError.UserStop.
      /// </summary>
      public static void StopAction()
      {
         if (client != null && client.Status.state == HD_STATE.RUNNING)
            client.Stop();
      }

      public static void InterruptAction(bool interrupt)
      {
         status.IsInterrupted = interrupt;
      }

      /// <summary>
      /// Puts the error in the status for the status handlers to show.
      /// </summary>
      public static void ErrorStatus(Exception ex)
      {
         status.Error = ex;
         Raise(StatusChanged, false);
      }

      private static void ReportError(Exception ex)
      {
         ControllerException controllerError = ex as ControllerException;
         if (controllerError != null && controllerError.Code != 0)
            ex = new InstrumentErrorException(controllerError.Code);
         log.Warn("Instrument: " + ex.Message);
         ErrorStatus(ex);
      }

      #endregion

      #region Protocols

      public static void SaveProtocol(ProtocolInfo info, string oldFileName)
      {
         protocolFiles.SaveCurrentProtocol(info, oldFileName);
         foreach (Protocol protocol in protocolFiles.Script)
            protocol.SetCurrProtocolSerobj(protocol.GetCurrProtocolSerobj());
      }

      /// <summary>
      /// Reads the open protocol again from its file.
      /// </summary>
      public static void RejectProtocolChanges()
      {
         protocolFiles.OpenProtocol(currentInfo);
      }

      #endregion

      #region Run

      /// <summary>
      /// Runs every step of the open protocol in order. The finished run is in PList; failures to
      /// start ("No plate detected", "Instrument Busy", a module the protocol needs) come as the
      /// status error.
      /// </summary>
      public static void StartRun()
      {
         if (!CheckConnected())
         {
            ReportError(new InvalidOperationException("Instrument not connected"));
            return;
         }
         List<ProtocolSerializable> steps = new List<ProtocolSerializable>();
         List<Protocol> protocols = new List<Protocol>();
         List<Dictionary<int, WellDetails>> wells = new List<Dictionary<int, WellDetails>>();
         HD_STEP[] commands = new HD_STEP[protocolFiles.Script.Count];
         bool reads = false;
         for (int i = 0; i < protocolFiles.Script.Count; i++)
         {
            Protocol step = new Protocol();
            step.SetCurrProtocolSerobj(((Protocol)protocolFiles.Script[i]).CopyProtocolSerobj);
            ProtocolSerializable ps = step.GetCurrProtocolSerobj();
            commands[i] = Command(ps, step.WellMapBits);
            wells.Add(commands[i].operation == HD_OPERATION.READ ? PrepareWells(ps, commands[i]) : new Dictionary<int, WellDetails>());
            reads |= commands[i].operation == HD_OPERATION.READ;
            if (i > 0)
               ps.ExperimentNotes = "";
            protocols.Add(step);
            steps.Add(ps);
         }

         status.Error = null;
         status.RunError = (int)RunError.Success;
         status.IsValidResult = false;
         status.IsInterrupted = false;
         status.IsRunningScript = steps.Count > 1;
         status.ExperimentNotes = steps[0].ExperimentNotes;
         status.ResultsFilename = steps[0].Label + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss");
         status.AddProtocolFileName = status.ResultsFilename;
         status.OperationType = steps[0].Type;

         pList = steps;
         runSteps = protocols;
         runWells = wells;
         resultsStep = -1;
         suspendSerialization = !reads;
         results.CopyDataSet(protocols[0]);
         try
         {
            client.Run(commands);
         }
         catch (ControllerException ex)
         {
            status.Plate = client.Status.plate;
            ReportError(ex);
         }
         catch (InvalidOperationException ex)
         {
            ReportError(ex);
         }
      }

      /// <summary>
      /// The instrument's command for a step.
      /// </summary>
      private static HD_STEP Command(ProtocolSerializable ps, BitArray map)
      {
         HD_STEP command = new HD_STEP();
         command.rows = ps.PlateRows;
         command.cols = ps.PlateColumns;
         command.wells = new bool[map.Length];
         map.CopyTo(command.wells, 0);
         command.reads = ps.Kinetics ? ps.KineticCount : Math.Max(1, ps.RunCount);
         command.interval = ps.Kinetics ? ps.KineticIntTime : 1f;
         command.inject = ps.Inject;
         command.volume = ps.Volume;
         command.delay = ps.Delay;
         command.filter = ps.FluoroFilter.ToString();
         command.wavelengths = ps.WaveLengthCount[0] == 2
            ? new int[] { ps.GetWavelength1(InjectorID.NONE), ps.GetWavelength2(InjectorID.NONE) }
            : new int[] { ps.GetWavelength1(InjectorID.NONE) };
         switch (ps.Type)
         {
            case OperationType.Luminescence:
               command.operation = HD_OPERATION.READ;
               command.mode = HD_MODE.LUM;
               break;
            case OperationType.Fluorescence:
               command.operation = HD_OPERATION.READ;
               command.mode = HD_MODE.FLUO;
               break;
            case OperationType.Absorbance:
               command.operation = HD_OPERATION.READ;
               command.mode = HD_MODE.ABS;
               break;
            case OperationType.Shaking:
               command.operation = HD_OPERATION.SHAKE;
               command.seconds = ps.ShakeTime;
               break;
            case OperationType.Incubation:
               command.operation = HD_OPERATION.INCUBATE;
               command.seconds = ps.IncubateTime;
               command.temperature = ps.IncubateTemp;
               break;
            case OperationType.Dispense:
               command.operation = HD_OPERATION.DISPENSE;
               break;
            case OperationType.UserPrompt:
               command.operation = HD_OPERATION.PROMPT;
               command.text = ps.PromptText;
               break;
         }
         return command;
      }

      /// <summary>
      /// The step's well for each well the step reads, found by label or added, with its results
      /// emptied.
      /// </summary>
      private static Dictionary<int, WellDetails> PrepareWells(ProtocolSerializable ps, HD_STEP command)
      {
         Dictionary<int, WellDetails> wells = new Dictionary<int, WellDetails>();
         if (ps.WellList == null)
            ps.WellList = new List<WellDetails>();
         ps.StartTimes = new ArrayList();
         if (ps.Kinetics)
            ps.RunCount = command.reads;
         for (int i = 0; i < command.wells.Length; i++)
         {
            if (!command.wells[i])
               continue;
            string label = ((char)('A' + i / command.cols)).ToString() + (i % command.cols + 1);
            WellDetails well = ps.WellList.Find(delegate(WellDetails wd) { return wd.WellLabel == label; });
            if (well == null)
            {
               well = new WellDetails();
               well.WellLabel = label;
               ps.WellList.Add(well);
            }
            well.Result = new ArrayList();
            well.OD = new ArrayList();
            well.StartTime = new ArrayList();
            well.AnalyzedValue = new ArrayList();
            well.RunNumber = command.reads;
            wells[i] = well;
         }
         return wells;
      }

      private static void client_Reading(object sender, HD_READING reading)
      {
         if (reading.step != resultsStep)
         {
            // DataLimits applies the limits of the step the reading belongs to
            results.CopyDataSet(runSteps[reading.step]);
            resultsStep = reading.step;
         }
         ProtocolSerializable ps = pList[reading.step];
         WellDetails well = runWells[reading.step][reading.well];
         float value = results.DataLimits(reading.value);
         if (ps.Type == OperationType.Absorbance)
            well.OD.Add(value);
         well.Result.Add(value);
         well.StartTime.Add(reading.time);
         well.AnalyzedValue.Add(-999f);   // no concentration until the result is analysed
         if (reading.wavelength == 0 && ps.StartTimes.Count == reading.read)
            ps.StartTimes.Add(reading.time);
         status.IsValidResult = true;
         status.OperationType = ps.Type;
      }

      #endregion

      #region Instrument events

      private static void client_StateChanged(object sender, EventArgs e)
      {
         HD_STATUS device = client.Status;
         CopyStatus(device);
         switch (device.state)
         {
            case HD_STATE.INITIALIZING:
               SetRunState(RunState.Initializing);
               break;
            case HD_STATE.CONNECTED:
               status.LumoAvailable = device.lumo;
               status.FluoroAvailable = device.fluo;
               status.AbsAvailable = device.abs;
               status.Injector1Available = device.injector1;
               status.Injector2Available = device.injector2;
               status.HeaterAvailable = device.heater;
               status.PMTState = !device.lumo ? PMTState.Unsupported : device.pmtOn ? PMTState.Activated : PMTState.Deactivated;
               SetRunState(RunState.Connected);
               SetRunState(RunState.Ready);
               if ((bool)ConfigSettings.Application.GetValue("UserInterface", "LDFUpdate", false))
                  ReportError(new Exception("Update Required"));
               break;
            case HD_STATE.RUNNING:
               SetRunState(RunState.Running);
               break;
            case HD_STATE.FINISHING:
               if (device.stopped)
                  status.RunError = (int)RunError.UserStop;
               else if (device.error != 0)
                  status.RunError = device.error;
               foreach (ProtocolSerializable ps in pList)
               {
                  ps.Result = status.RunError;
                  ps.Prefix = status.Prefix;
               }
               SetRunState(RunState.Finishing);
               if (device.error != 0)
                  ReportError(new InstrumentErrorException(device.error));
               break;
            case HD_STATE.COMPLETE:
               SetRunState(RunState.Complete);
               break;
            case HD_STATE.UPDATING:
               SetRunState(RunState.Updating);
               break;
            case HD_STATE.UPDATED:
               ConfigSettings.Application.SetValue("UserInterface", "LDFUpdate", false);
               ConfigSettings.Application.Save();
               SetRunState(RunState.UpdateMode);
               break;
            default:
               SetRunState(RunState.Idle);
               break;
         }
      }

      private static void client_StatusChanged(object sender, EventArgs e)
      {
         CopyStatus(client.Status);
         Raise(StatusChanged, false);
      }

      private static void client_Failed(object sender, FailedEventArgs e)
      {
         ReportError(e.Error);
      }

      /// <summary>
      /// Copies what the instrument reports into the status. A heater that the instrument switched
      /// on or off raises HeaterActivationChange.
      /// </summary>
      private static void CopyStatus(HD_STATUS device)
      {
         status.Row = device.row;
         status.Column = device.column;
         status.RunNumber = device.step + 1;
         status.TimeRemaining = device.timeRemaining;
         status.TotalTime = device.totalTime;
         status.DoorClosed = device.doorClosed;
         status.Plate = device.plate;
         status.IsReading = device.reading;
         status.IsShaking = device.shaking;
         status.IsIncubating = device.incubating;
         status.IsDispensing = device.dispensing;
         status.IsUserPrompt = device.prompt;
         status.TargetTempearature = device.temperature;
         if (device.heaterOn != deviceHeaterOn)
         {
            deviceHeaterOn = device.heaterOn;
            HeaterState heater = device.heaterOn ? HeaterState.Active : HeaterState.Inactive;
            if (status.HeaterState != heater)
               HeaterStatus(heater);
         }
      }

      private static void SetRunState(RunState state)
      {
         status.RunState = state;
         Raise(RunStateChanged, true);
      }

      private static void Raise(EventHandler handler, bool wait)
      {
         if (handler == null)
            return;
         Form form = startForm;
         try
         {
            if (form != null && form.IsHandleCreated && form.InvokeRequired)
            {
               if (wait)
                  form.Invoke(handler, null, EventArgs.Empty);
               else
                  form.BeginInvoke(handler, null, EventArgs.Empty);
            }
            else
            {
               handler(null, EventArgs.Empty);
            }
         }
         catch (ObjectDisposedException)
         {
            // the program is closing
         }
      }

      #endregion
   }
}
