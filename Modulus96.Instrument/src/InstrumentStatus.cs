/*
 * Holds the instrument's run, device and well state as plain settable fields, with no validation
 * and no change events. By default every device is available, the pump is Ready and the heater is
 * Deactivated; the run number starts at 1 and both timers at 60. The copy constructor copies each
 * field, so a status can be handed on while the source keeps changing. Reference fields such as
 * the two Exception fields are shared with the copy, not cloned. WellName is the only computed
 * member; it is built from row, column, doorClosed and isUserPrompt.
 */
using System;

namespace Modulus96.Instrument
{
	public class InstrumentStatus
	{
		/// <summary>
		/// Fields without initializers take the language defaults: enums their zero value, numbers
		/// 0, flags false, DateTimes DateTime.MinValue, and exceptions null.
		/// </summary>
		private RunState runState;
		private PMTState pmtState;
		private float targetTempearature;
		private ResultMode resultMode;
		private DateTime pmtActivationStartTime;
		private DateTime delayedRunStartTime;
		private bool isRunningScript;
		/// <summary>
		/// The indexes of the three heads and two pumps are stored as given; no range is enforced.
		/// </summary>
		private int lumoHeadIndex;
		private int fluoroHeadIndex;
		private int absHeadIndex;
		private int injector1PumpIndex;
		private int injector2PumpIndex;
		/// <summary>
		/// doorClosed also decides whether WellName reports a well or "Open".
		/// </summary>
		private bool doorClosed;
		private bool flash;
		private bool flashWritten;
		/// <summary>
		/// The exceptions are held as references, so a status made by the copy constructor points
		/// to the same exception objects.
		/// </summary>
		private Exception error;
		private Exception pumpError;
		private int runError;
		/// <summary>
		/// The zero-based row and column from which WellName builds the well label.
		/// </summary>
		private int row;
		private int column;
		private bool plate;
		private bool addProtocol;
		private bool isInterrupted;
		private bool isShaking;
		private bool isIncubating;
		private bool isDispensing;
		private bool isReading;
		private bool isUserPrompt;
		private bool isCalibrating;
		/// <summary>
		/// The pump and heater start idle, while runState and pmtState start at their zero value.
		/// </summary>
		private RunState pumpState = RunState.Ready;
		private HeaterState heaterState = HeaterState.Deactivated;
		/// <summary>
		/// Every availability flag starts true until it is set otherwise.
		/// </summary>
		private bool lumoAvailable = true;
		private bool fluoroAvailable = true;
		private bool absAvailable = true;
		private bool injector1Available = true;
		private bool injector2Available = true;
		private bool heaterAvailable = true;
		/// <summary>
		/// The run counter and timers start non-zero. TimeRemaining is never checked against
		/// TotalTime.
		/// </summary>
		private int runNumber = 1;
		private int timeRemaining = 60;
		private int totalTime = 60;
		private OperationType operationType = OperationType.Luminescence;
		private string wellName = "No well set";
		private string resultsFilename = "No name set";
		private string addProtocolFileName = "";
		private string experimentNotes = "";
		/// <summary>
		/// Results count as valid until this flag is cleared.
		/// </summary>
		private bool isValidResult = true;
		private string prefix = "";

		/// <summary>
		/// Leaves every field at its initializer or language default.
		/// </summary>
		public InstrumentStatus()
		{}

		/// <summary>
		/// Assigns each field from status one at a time, and a null status throws
		/// NullReferenceException. A field added to the class must also be added here, or copies
		/// will carry that field's default instead of the source's value.
		/// </summary>
		public InstrumentStatus(InstrumentStatus status)
		{
			runState = status.runState;
         pumpState = status.pumpState;
			heaterState = status.heaterState;
         targetTempearature = status.targetTempearature;
			pmtState = status.pmtState;
         pmtActivationStartTime = status.pmtActivationStartTime;
         delayedRunStartTime = status.delayedRunStartTime;
         lumoAvailable = status.lumoAvailable;
         fluoroAvailable = status.fluoroAvailable;
         absAvailable = status.absAvailable;
         injector1Available = status.injector1Available;
         injector2Available = status.injector2Available;
         heaterAvailable = status.heaterAvailable;
         lumoHeadIndex = status.lumoHeadIndex;
         fluoroHeadIndex = status.fluoroHeadIndex;
         absHeadIndex = status.absHeadIndex;
			injector1PumpIndex = status.injector1PumpIndex;
         injector2PumpIndex = status.injector2PumpIndex;
			doorClosed = status.doorClosed;
			flash = status.flash;
			flashWritten = status.flashWritten;
			error = status.error;
			pumpError = status.pumpError;
			// Copies through the RunError property, which only stores the value, so the result
			// matches a direct field copy.
			RunError = status.RunError;
			row = status.row;
			column = status.column;
			runNumber = status.runNumber;
			timeRemaining = status.timeRemaining;
			totalTime = status.totalTime;
			plate = status.plate;
         operationType = status.operationType;
			wellName = status.wellName;
         resultsFilename = status.resultsFilename;
         addProtocol = status.addProtocol;
         addProtocolFileName = status.addProtocolFileName;
         experimentNotes = status.experimentNotes;
         isInterrupted = status.isInterrupted;
         isValidResult = status.isValidResult;
         isDispensing = status.isDispensing;
         isIncubating = status.isIncubating;
         isShaking = status.isShaking;
         isReading = status.isReading;
         isUserPrompt = status.isUserPrompt;
         isCalibrating = status.isCalibrating;
         prefix = status.prefix;
			isRunningScript = status.isRunningScript;
         resultMode = status.resultMode;
		}

		/// <summary>
		/// Plain pass-through; the property keeps the field's spelling.
		/// </summary>
		public float TargetTempearature
		{
			get {return targetTempearature;}
			set {targetTempearature = value;}
		}

		public RunState RunState
		{
			get {return runState;}
			set {runState = value;}
		}

		public bool IsRunningScript
		{
			get {return isRunningScript;}
			set {isRunningScript = value;}
		}

      /// <summary>
      /// Pump state uses the same RunState type as the run itself but is tracked separately.
      /// </summary>
      public RunState PumpState
      {
         get {return pumpState;}
         set {pumpState = value;}
      }

		public bool IsShaking
		{
			get {return isShaking;}
			set {isShaking = value;}
		}

		public bool IsIncubating
		{
			get {return isIncubating;}
			set {isIncubating = value;}
		}

		public bool IsReading
		{
			get {return isReading;}
			set {isReading = value;}
		}

		public bool IsDispensing
		{
			get {return isDispensing;}
			set {isDispensing = value;}
		}

		public bool IsUserPrompt
		{
			get {return isUserPrompt;}
			set {isUserPrompt = value;}
		}

		public bool IsCalibrating
		{
			get {return isCalibrating;}
			set {isCalibrating = value;}
		}

		public string Prefix
		{
			get {return prefix;}
			set {prefix = value;}
		}
		
		/// <summary>
		/// State of the PMT
		/// </summary>
		public PMTState PMTState
		{
			get {return pmtState;}
			set {pmtState = value;}
		}

      /// <summary>
      /// State of the heater
      /// </summary>
      public HeaterState HeaterState
      {
         // The enum defines Active and Inactive as aliases of Activated and Deactivated, so either
         // name compares equal to the stored value.
         get {return heaterState;}
         set {heaterState = value;}
      }

      public ResultMode ResultMode
      {
         get { return resultMode; }
         set { resultMode = value; }
      }

      /// <summary>
      /// The time the PMT begins warming.
      /// </summary>
      public DateTime PMTActivationStartTime
      {
         get {return pmtActivationStartTime;}
         set {pmtActivationStartTime = value;}
      }

      public DateTime DelayedRunStartTime
      {
         get {return delayedRunStartTime;}
         set {delayedRunStartTime = value;}
      }

      public bool LumoAvailable 
      {
         get {return lumoAvailable;}
         set {lumoAvailable = value;}
      }

      public bool HeaterAvailable 
		{
         get {return heaterAvailable;}
         set {heaterAvailable = value;}
      }

      public bool FluoroAvailable 
      {
         get {return fluoroAvailable;}
         set {fluoroAvailable = value;}
      }

      public bool AbsAvailable 
      {
         get {return absAvailable;}
         set {absAvailable = value;}
      }

      public bool Injector1Available 
      {
         get {return injector1Available;}
         set {injector1Available = value;}
      }

      public bool Injector2Available 
      {
         get {return injector2Available;}
         set {injector2Available = value;}
      }
      public int LumoHeadIndex
      {
         get {return lumoHeadIndex;}
         set {lumoHeadIndex = value;}
      }

      public int FluoroHeadIndex
      {
         get {return fluoroHeadIndex;}
         set {fluoroHeadIndex = value;}
      }

      public int AbsHeadIndex
      {
         get {return absHeadIndex;}
         set {absHeadIndex = value;}
      }

      public int Injector1PumpIndex
      {
         get {return injector1PumpIndex;}
         set {injector1PumpIndex = value;}
      }

      public int Injector2PumpIndex
      {
         get {return injector2PumpIndex;}
         set {injector2PumpIndex = value;}
      }

      /// <summary>
      /// When DoorClosed is false, WellName returns "Open" unless a user prompt is active.
      /// </summary>
      public bool DoorClosed
      {
         get {return doorClosed;}
         set {doorClosed = value;}
      }

      public bool FlashWritten
      {
         get {return flashWritten;}
         set {flashWritten = value;}
      }

      public Exception Error 
      {
         get {return error;}
         set {error = value;}
      }

      public Exception PumpError
      {
         get {return pumpError;}
         set {pumpError = value;}
      }

      /// <summary>
      /// Results.SaveFinalResult copies this code into the saved protocol's Result.
      /// </summary>
      public int RunError 
      {
         get {return runError;}
         set {runError = value;}
      }

      /// <summary>
      /// Not bounds-checked here. WellName indexes a 16-letter table, so a row outside 0 to 15
      /// makes WellName throw IndexOutOfRangeException.
      /// </summary>
      public int Row
      {
         get {return row;}
         set {row = value;}
      }

      /// <summary>
      /// Column is shown one-based, so column 0 appears as "1"; it has no upper limit.
      /// </summary>
      public int Column
      {
         get {return column;}
         set {column = value;}
      }

      public int RunNumber
      {
         get {return runNumber;}
         set {runNumber = value;}
      }

      public int TimeRemaining
      {
         get {return timeRemaining;}
         set {timeRemaining = value;}
      }

      public int TotalTime
      {
         get {return totalTime;}
         set {totalTime = value;}
      }

      public bool Plate
      {
         get {return plate;}
         set {plate = value;}
      }

      public bool Flash
      {
         get {return flash;}
         set {flash = value;}
      }

      /// <summary>
      /// Protocol Type: Luminescence, Fluorescence or Absorbance
      /// </summary>
      public OperationType OperationType
      {
         get {return operationType;}
         set {operationType = value;}
      }

		/// <summary>
		/// Read-only. With the door closed or a user prompt showing, it returns the row letter plus
		/// the one-based column; for example, row 1 and column 11 give "B12". Otherwise it returns
		/// "Open".
		/// </summary>
		public string WellName
		{
         get
         {
            string[] yAxis = new string[]{"A", "B", "C", "D", "E", "F", "G", "H", 
										   "I", "J", "K", "L", "M", "N", "O", "P"};

            return doorClosed || isUserPrompt ? yAxis[row] + (column + 1).ToString() : "Open";
         }
		}

      public string ResultsFilename
      {
         get {return resultsFilename;}
         set {resultsFilename = value;}
      }
      
      public bool AddProtocol
      {
         get {return addProtocol;}
         set {addProtocol = value;}
      }
      
      public string AddProtocolFileName
      {
         get {return addProtocolFileName;}
         set {addProtocolFileName = value;}
      }
      
      public string ExperimentNotes
      {
         get {return experimentNotes;}
         set {experimentNotes = value;}
      }

      public bool IsInterrupted
      {
         get {return isInterrupted;}
         set {isInterrupted = value;}
      }

      public bool IsValidResult
      {
         get {return isValidResult;}
         set {isValidResult = value;}
      }
	}
}
