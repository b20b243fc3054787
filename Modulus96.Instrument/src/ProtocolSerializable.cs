using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Modulus96.Instrument
{
   /// <summary>
   /// One step of a protocol as it is stored in a protocol or result file: how the step reads,
   /// and after a run its wells and curve-fit results. A file holds a list of these, one per step.
   /// </summary>
   public class ProtocolSerializable
   {
      private string label = "";
      private ProtocolCat category = ProtocolCat.User;
      private OperationType type = OperationType.Luminescence;
      private int plateRows = 8;
      private int plateColumns = 12;
      private string wellMap = new string('1', 96);
      private int runCount = 1;
      private bool kinetics = false;
      private int kineticCount = 2;
      private float kineticIntTime = 1.0f;
      private bool multiReadsPerWell = false;
      private int loopCount = 1;
      private int scriptCount = 1;

      // Injector settings, [0] injector 1 and [1] injector 2
      private bool[] inject = new bool[2];
      private float[] volume = new float[2];
      private float[] delay = new float[2];
      private float[] integrationTime = new float[] { 1.0f, 1.0f };

      // Wavelengths per read, by injector slot
      private int[] waveLengthCount = new int[] { 1, 1 };
      // Absorbance wavelengths (fluorescence filters): {filter code, custom value when the code is "A" or "B"}
      private string[] waveLength1 = new string[] { "", "" };
      private string[] waveLength2 = new string[] { "", "" };
      private FluorometerFP fluoroFilter = FluorometerFP.None;

      private float incubateTemp = 0;
      private int incubateTime = 0;
      private int shakeTime = 0;
      private ShakeIntensities shakeIntensity = ShakeIntensities.Low;
      private ShakeTypes shakeType = ShakeTypes.Linear;
      private string promptText = "";

      // Analysis
      private string curveFit = "Measurement";
      private string units = "";
      private ArrayList r2 = new ArrayList();
      private ArrayList cfStdDev = new ArrayList();
      private ArrayList cfCoeff = new ArrayList();
      private ArrayList doseResponseGroupID = new ArrayList();

      // Run record
      private ArrayList startTimes = new ArrayList();
      private int result = (int)RunError.Success;
      private DateTime dateRead;
      private string instrumentSN = "";
      private string prefix = "";
      private string fluoOpticalKitID = "";
      private string experimentNotes = "";
      private List<MultiplexProtocol> multiplexProtocolList = new List<MultiplexProtocol>();
      private List<WellDetails> wellList = new List<WellDetails>();

      public string Label { get { return label; } set { label = value; } }
      public ProtocolCat Category { get { return category; } set { category = value; } }
      public OperationType Type { get { return type; } set { type = value; } }
      public int PlateRows { get { return plateRows; } set { plateRows = value; } }
      public int PlateColumns { get { return plateColumns; } set { plateColumns = value; } }

      /// <summary>
      /// One '1' (read) or '0' (skip) per well, row by row.
      /// </summary>
      public string WellMap { get { return wellMap; } set { wellMap = value; } }

      /// <summary>
      /// Reads per well.
      /// </summary>
      public int RunCount { get { return runCount; } set { runCount = value; } }
      public bool Kinetics { get { return kinetics; } set { kinetics = value; } }
      public int KineticCount { get { return kineticCount; } set { kineticCount = value; } }
      public float KineticIntTime { get { return kineticIntTime; } set { kineticIntTime = value; } }
      public bool MultiReadsPerWell { get { return multiReadsPerWell; } set { multiReadsPerWell = value; } }
      public int LoopCount { get { return loopCount; } set { loopCount = value; } }
      public int ScriptCount { get { return scriptCount; } set { scriptCount = value; } }

      public bool[] Inject { get { return inject; } set { inject = value; } }
      public float[] Volume { get { return volume; } set { volume = value; } }
      public float[] Delay { get { return delay; } set { delay = value; } }
      public float[] IntegrationTime { get { return integrationTime; } set { integrationTime = value; } }
      public int[] WaveLengthCount { get { return waveLengthCount; } set { waveLengthCount = value; } }
      public string[] WaveLength1 { get { return waveLength1; } set { waveLength1 = value; } }
      public string[] WaveLength2 { get { return waveLength2; } set { waveLength2 = value; } }
      public FluorometerFP FluoroFilter { get { return fluoroFilter; } set { fluoroFilter = value; } }

      public float IncubateTemp { get { return incubateTemp; } set { incubateTemp = value; } }
      public int IncubateTime { get { return incubateTime; } set { incubateTime = value; } }
      public int ShakeTime { get { return shakeTime; } set { shakeTime = value; } }
      public ShakeIntensities ShakeIntensity { get { return shakeIntensity; } set { shakeIntensity = value; } }
      public ShakeTypes ShakeType { get { return shakeType; } set { shakeType = value; } }
      public string PromptText { get { return promptText; } set { promptText = value; } }

      public string CurveFit { get { return curveFit; } set { curveFit = value; } }
      public string Units { get { return units; } set { units = value; } }
      public ArrayList r2Value { get { return r2; } set { r2 = value; } }
      public ArrayList CFStdDev { get { return cfStdDev; } set { cfStdDev = value; } }

      /// <summary>
      /// Either one flat list of coefficients (doubles) or one list of coefficients per read.
      /// </summary>
      [XmlArrayItem(typeof(double)), XmlArrayItem(typeof(ArrayList))]
      public ArrayList CFCoeff { get { return cfCoeff; } set { cfCoeff = value; } }
      public ArrayList DoseResponseGroupID { get { return doseResponseGroupID; } set { doseResponseGroupID = value; } }

      public ArrayList StartTimes { get { return startTimes; } set { startTimes = value; } }

      /// <summary>
      /// The run error, RunError.Success (0) for a good run.
      /// </summary>
      public int Result { get { return result; } set { result = value; } }
      public DateTime DateRead { get { return dateRead; } set { dateRead = value; } }
      public string InstrumentSN { get { return instrumentSN; } set { instrumentSN = value; } }
      public string Prefix { get { return prefix; } set { prefix = value; } }
      public string FluoOpticalKitID { get { return fluoOpticalKitID; } set { fluoOpticalKitID = value; } }
      public string ExperimentNotes { get { return experimentNotes; } set { experimentNotes = value; } }
      public List<MultiplexProtocol> MultiplexProtocolList { get { return multiplexProtocolList; } set { multiplexProtocolList = value; } }
      public List<WellDetails> WellList { get { return wellList; } set { wellList = value; } }

      // The injector arrays hold injector 1 at 0 and injector 2 at 1; a read without injection
      // uses the first entry.
      private static int Slot(InjectorID injector)
      {
         return injector == InjectorID.Injector2 ? 1 : 0;
      }

      public bool GetInject(InjectorID injector) { return inject[Slot(injector)]; }
      public float GetVolume(InjectorID injector) { return volume[Slot(injector)]; }
      public float GetDelay(InjectorID injector) { return delay[Slot(injector)]; }
      public float GetIntegrationTime(InjectorID injector) { return integrationTime[Slot(injector)]; }
      public int GetWavelengthCount(InjectorID injector) { return waveLengthCount[Slot(injector)]; }

      public void SetWavelengthCount(InjectorID injector, int count)
      {
         waveLengthCount[Slot(injector)] = count;
      }

      /// <summary>
      /// The first wavelength in nm: the filter code, or the custom value for code "A" or "B".
      /// </summary>
      public int GetWavelength1(InjectorID injector) { return Wavelength(waveLength1); }

      public int GetWavelength2(InjectorID injector) { return Wavelength(waveLength2); }

      private static int Wavelength(string[] setting)
      {
         string value = (setting[0] == "A" || setting[0] == "B") ? setting[1] : setting[0];
         int nm;
         int.TryParse(value, out nm);
         return nm;
      }
   }

   /// <summary>
   /// One entry of a multiplexed run: the step it ran and how it ended.
   /// </summary>
   public class MultiplexProtocol
   {
      public string label = "";
      public OperationType operationType;
      public int result;
      public DateTime dateRead;
   }
}
