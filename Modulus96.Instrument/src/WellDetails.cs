using System.Collections;

namespace Modulus96.Instrument
{
   /// <summary>
   /// One well of a step: its readings and, when the well is assigned in the plate layout, its
   /// group and analysis values.
   /// </summary>
   public class WellDetails
   {
      private string wellLabel;
      private ArrayList result;
      private ArrayList od = new ArrayList();
      private ArrayList startTime = new ArrayList();
      private ArrayList analyzedValue = new ArrayList();
      private int runNumber;
      private bool isAssigned;
      private SelectState selectState = SelectState.NONE;
      private string standardReplicateGroupId = "";
      private string sampleGroupId = "";
      private float concDil;
      private float avgRawData;
      private float stDev;
      private float cvValue;
      private float signalBlankRatio;
      private float avgCalcConc;
      private float ec50Value;
      private float maxMinDiff;
      private float volume;
      private string extCoeff;
      private bool isOutlier;

      /// <summary>
      /// "A1" to "H12".
      /// </summary>
      public string WellLabel { get { return wellLabel; } set { wellLabel = value; } }

      /// <summary>
      /// One value per read; null while the well has not been read.
      /// </summary>
      public ArrayList Result { get { return result; } set { result = value; } }

      /// <summary>
      /// Absorbance reads. With two wavelengths the first wavelength's reads come first.
      /// </summary>
      public ArrayList OD { get { return od; } set { od = value; } }
      public ArrayList StartTime { get { return startTime; } set { startTime = value; } }

      /// <summary>
      /// Computed value per read, -999 where none could be computed.
      /// </summary>
      public ArrayList AnalyzedValue { get { return analyzedValue; } set { analyzedValue = value; } }
      public int RunNumber { get { return runNumber; } set { runNumber = value; } }
      public bool IsAssigned { get { return isAssigned; } set { isAssigned = value; } }
      public SelectState SelectState { get { return selectState; } set { selectState = value; } }
      public string StandardReplicateGroupId { get { return standardReplicateGroupId; } set { standardReplicateGroupId = value; } }
      public string SampleGroupId { get { return sampleGroupId; } set { sampleGroupId = value; } }

      /// <summary>
      /// Concentration of a standard, or dilution of an unknown.
      /// </summary>
      public float ConcDil { get { return concDil; } set { concDil = value; } }
      public float AvgRawData { get { return avgRawData; } set { avgRawData = value; } }
      public float StDev { get { return stDev; } set { stDev = value; } }
      public float CVValue { get { return cvValue; } set { cvValue = value; } }
      public float SignalBlankRatio { get { return signalBlankRatio; } set { signalBlankRatio = value; } }
      public float AvgCalcConc { get { return avgCalcConc; } set { avgCalcConc = value; } }
      public float EC50Value { get { return ec50Value; } set { ec50Value = value; } }
      public float MaxMinDiff { get { return maxMinDiff; } set { maxMinDiff = value; } }

      /// <summary>
      /// Path length.
      /// </summary>
      public float Volume { get { return volume; } set { volume = value; } }

      /// <summary>
      /// Extinction coefficient as text with "." as the decimal point.
      /// </summary>
      public string ExtCoeff { get { return extCoeff; } set { extCoeff = value; } }
      public bool IsOutlier { get { return isOutlier; } set { isOutlier = value; } }
   }
}
