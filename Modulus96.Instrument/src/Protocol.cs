using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Modulus96.Instrument
{
   /// <summary>
   /// A protocol step being set up or run (the current ProtocolSerializable), and the steps of a
   /// result file read back for display and reports (ProtocolList).
   /// </summary>
   public class Protocol
   {
      private static XmlSerializer stepSerializer = new XmlSerializer(typeof(ProtocolSerializable));

      private ProtocolSerializable currProtocol = new ProtocolSerializable();

      // The step as it was set, so that Edited can tell a change
      private string savedProtocol;

      private List<ProtocolSerializable> protocolList = new List<ProtocolSerializable>();

      private string fileExtension = ".xml";

      // The report queries are COMProtocol's, run over this protocol's ProtocolList
      private COMProtocol report = new COMProtocol();

      public Protocol()
      {
         savedProtocol = ToXml(currProtocol);
      }

      public List<ProtocolSerializable> ProtocolList
      {
         get { return protocolList; }
      }

      public ProtocolSerializable GetCurrProtocolSerobj()
      {
         return currProtocol;
      }

      /// <summary>
      /// Makes ps the current step, unedited.
      /// </summary>
      public void SetCurrProtocolSerobj(ProtocolSerializable ps)
      {
         currProtocol = ps;
         savedProtocol = ToXml(ps);
      }

      /// <summary>
      /// Makes ps the current step and the only step of the result list.
      /// </summary>
      public void SetProtocolSerializable(ProtocolSerializable ps)
      {
         SetCurrProtocolSerobj(ps);
         protocolList = new List<ProtocolSerializable>();
         protocolList.Add(ps);
      }

      /// <summary>
      /// A separate copy of the current step.
      /// </summary>
      public ProtocolSerializable CopyProtocolSerobj
      {
         get { return FromXml(ToXml(currProtocol)); }
      }

      /// <summary>
      /// True when the current step differs from the one last set.
      /// </summary>
      public bool Edited
      {
         get { return ToXml(currProtocol) != savedProtocol; }
      }

      /// <summary>
      /// The step of the result list at runIndex, or the current step when the list has no such step.
      /// </summary>
      public ProtocolSerializable GetMultiplexProtocol(int runIndex)
      {
         if (runIndex >= 0 && runIndex < protocolList.Count)
         {
            return protocolList[runIndex];
         }
         return currProtocol;
      }

      /// <summary>
      /// Values read per well: two for a two-wavelength absorbance or two-filter fluorescence read.
      /// </summary>
      public int ValuesPerWell
      {
         get
         {
            if (currProtocol.Type == OperationType.Absorbance || currProtocol.Type == OperationType.Fluorescence)
            {
               return currProtocol.WaveLengthCount[0];
            }
            return 1;
         }
      }

      /// <summary>
      /// The well map of the current step, one bit per well, row by row.
      /// </summary>
      public BitArray WellMapBits
      {
         get
         {
            string map = currProtocol.WellMap;
            BitArray bits = new BitArray(currProtocol.PlateRows * currProtocol.PlateColumns);
            for (int i = 0; i < bits.Length && i < map.Length; i++)
            {
               bits[i] = (map[i] == '1');
            }
            return bits;
         }
      }

      /// <summary>
      /// The number of wells read by the step at index (see GetMultiplexProtocol).
      /// </summary>
      public int WellMapTotal(int index)
      {
         int total = 0;
         foreach (char c in GetMultiplexProtocol(index).WellMap)
         {
            if (c == '1')
               total++;
         }
         return total;
      }

      /// <summary>
      /// The experiment notes of the file, kept on its first step.
      /// </summary>
      public string GetExperimentNotes()
      {
         if (protocolList.Count > 0)
            return protocolList[0].ExperimentNotes;
         return currProtocol.ExperimentNotes;
      }

      public void SetExperimentNotes(string notes)
      {
         if (protocolList.Count > 0)
            protocolList[0].ExperimentNotes = notes;
         else
            currProtocol.ExperimentNotes = notes;
      }

      /// <summary>
      /// Reads a protocol file (directory\name.xml) and returns its steps. Throws when the file
      /// cannot be read.
      /// </summary>
      public List<ProtocolSerializable> ReadProtocolFile(DirectoryInfo directory, ProtocolInfo info)
      {
         List<ProtocolSerializable> prots = new List<ProtocolSerializable>();
         XMLUtility.DeserializeData(Path.Combine(directory.FullName, info.Name + fileExtension), ref prots);
         return prots;
      }

      /// <summary>
      /// Reads a result file into ProtocolList; the first step becomes current. Throws when the
      /// file cannot be read.
      /// </summary>
      public void DeserializeData(string filename)
      {
         List<ProtocolSerializable> prots = new List<ProtocolSerializable>();
         XMLUtility.DeserializeData(filename, ref prots);
         protocolList = prots;
         if (prots.Count > 0)
         {
            SetCurrProtocolSerobj(prots[0]);
         }
      }

      /// <summary>
      /// As DeserializeData, but a failure comes back in msg (empty when the file was read).
      /// </summary>
      public void ReadDataFile(string filename, out string msg)
      {
         msg = "";
         try
         {
            DeserializeData(filename);
         }
         catch (Exception ex)
         {
            msg = "Error reading file " + filename + ": " + ex.Message;
         }
      }

      #region Report queries (COMProtocol over ProtocolList)

      private COMProtocol Report
      {
         get
         {
            report.pList = protocolList;
            report.LoadProperties();
            return report;
         }
      }

      public string GetProtocolType(int protocolId) { return Report.GetProtocolType(protocolId); }
      public bool AreBothInjectorsSelected(int protocolId) { return Report.AreBothInjectorsSelected(protocolId); }
      public string GetAvgMaxMinPerWell(int protocolId, string groupId) { return Report.GetAvgMaxMinPerWell(protocolId, groupId); }

      /// <summary>
      /// The group's average raw reading, 0 when the group is not found.
      /// </summary>
      public double GetAvgRawData(int protocolId, string groupId, string sampleGroupId)
      {
         string avg = Report.GetAvgRawData(protocolId, groupId, sampleGroupId);
         return avg == "" ? 0 : double.Parse(avg);
      }

      /// <summary>
      /// The group's coefficient of variation, 0 when the group is not found.
      /// </summary>
      public float GetCV(int protocolId, string groupId)
      {
         string cv = Report.GetCV(protocolId, groupId);
         return cv == "" ? 0 : float.Parse(cv);
      }

      public string GetCoeff(int protocolId, int index, int coeffNum) { return Report.GetCoeff(protocolId, index, coeffNum); }
      public int GetCoeffCount(int protocolId) { return Report.GetCoeffCount(protocolId); }
      public string GetConcentration(int protocolId, string groupId, bool standard, bool dilution) { return Report.GetConcentration(protocolId, groupId, standard, dilution); }
      public string GetCurveFit(int protocolId) { return Report.GetCurveFit(protocolId); }
      public string GetExtCoeff(int protocolId, string groupId) { return Report.GetExtCoeff(protocolId, groupId); }
      public string GetGroupEC50(int protocolId, string groupId) { return Report.GetGroupEC50(protocolId, groupId); }
      public string GetIndividualWellConcentration(int protocolId, string label, int readNumber) { return Report.GetIndividualWellConcentration(protocolId, label, readNumber); }

      /// <summary>
      /// type is the step's type name (GetProtocolType), which the query finds for itself.
      /// </summary>
      public string GetIndividualWellData(int protocolId, string label, int readNumber, string type) { return Report.GetIndividualWellData(protocolId, label, readNumber); }
      public string GetIndividualWellGroupId(int protocolId, string label) { return Report.GetIndividualWellGroupId(protocolId, label); }
      public string GetIndividualWellMaxMinDiff(int protocolId, string label) { return Report.GetIndividualWellMaxMinDiff(protocolId, label); }
      public string GetIndividualWellSampleGroupId(int protocolId, string label) { return Report.GetIndividualWellSampleGroupId(protocolId, label); }
      public string GetPathLen(int protocolId, string groupId) { return Report.GetPathLen(protocolId, groupId); }
      public int GetPlateCols(int protocolId) { return Report.GetPlateCols(protocolId); }
      public int GetPlateRows(int protocolId) { return Report.GetPlateRows(protocolId); }
      public string GetProtocolStartTime(int protocolId, int index) { return Report.GetProtocolStartTime(protocolId, index); }
      public string GetR2Value(int protocolId, int index) { return Report.GetR2Value(protocolId, index); }
      public int GetRepeats(int protocolId) { return Report.GetRepeats(protocolId); }
      public string GetSampleGroupId(int protocolId, int index) { return Report.GetSampleGroupId(protocolId, index); }
      public string GetSignalBlankRatio(int protocolId, string groupId) { return Report.GetSignalBlankRatio(protocolId, groupId); }
      public string[] GetStartTime(int protocolId, int readNumber) { return Report.GetStartTime(protocolId, readNumber); }
      public float GetStdDev(int protocolId, string groupId) { return Report.GetStdDev(protocolId, groupId); }
      public string GetStdError(int protocolId, int index) { return Report.GetStdError(protocolId, index); }
      public string GetUnits(int protocolId) { return Report.GetUnits(protocolId); }
      public string GetWaveLength(int protocolId, int index) { return Report.GetWaveLength(protocolId, index); }
      public int GetWaveLengthCount(int protocolId) { return Report.GetWaveLengthCount(protocolId); }
      public bool IsKinetics(int protocolId) { return Report.IsKinetics(protocolId); }
      public bool IsOutlier(int protocolId, string label) { return Report.IsOutlier(protocolId, label); }
      public bool IsScanning(int protocolId) { return Report.IsScanning(protocolId); }
      public bool IsUnknown(int protocolId, string groupId) { return Report.IsUnknown(protocolId, groupId); }
      public bool ProtocolHasAnalysis(int protocolId) { return Report.ProtocolHasAnalysis(protocolId); }

      /// <summary>
      /// The well data of a step (see COMProtocol). A sample group id picks the replicate groups
      /// of that sample (WellData.GroupIdForASample, without duplicates).
      /// </summary>
      public string[] GetWellData(int protocolId, int readNumber, WellData wellData, bool noDups, string sampleGroupId)
      {
         if (sampleGroupId != "" && noDups)
         {
            return Report.GetGroupsForASample(null, protocolId, wellData, sampleGroupId);
         }
         return Report.GetWellData(null, protocolId, readNumber, wellData, noDups);
      }

      public string[] GetWellSubGroup(int protocolId, string groupId, string sampleGroupId)
      {
         return Report.GetWellSubGroup(null, protocolId, groupId, sampleGroupId);
      }

      /// <summary>
      /// The settings of a step in one line, by its type name (GetProtocolType).
      /// </summary>
      public string GetSummaryForProtocolType(int protocolId, string type)
      {
         switch (type)
         {
            case "Absorbance":
               return Report.GetAbsDetails(protocolId);
            case "Luminescence":
               return Report.GetLumiDetails(protocolId);
            case "Fluorescence":
               return Report.GetFluoDetails(protocolId);
            case "Dispense":
               return Report.GetDispenseDetails(protocolId);
            case "Shaking":
               return Report.GetShakingDetails(protocolId);
            case "Incubation":
               return Report.GetIncuabtionDetails(protocolId);
            default:
               return type;
         }
      }

      #endregion

      /// <summary>
      /// Writes the result steps (or the current step when there are none) to the run's result
      /// file, Status.ResultsFilename in the results folder.
      /// </summary>
      public void WriteDataFile()
      {
         List<ProtocolSerializable> prots = protocolList;
         if (prots.Count == 0)
         {
            prots = new List<ProtocolSerializable>();
            prots.Add(currProtocol);
         }
         string filename = Path.Combine(Instrument.ProtocolFiles.GetDataDirectory().FullName, Instrument.Status.ResultsFilename + fileExtension);
         XMLUtility.SerializeData(filename, prots);
      }

      private static string ToXml(ProtocolSerializable ps)
      {
         StringWriter writer = new StringWriter();
         stepSerializer.Serialize(writer, ps);
         return writer.ToString();
      }

      private static ProtocolSerializable FromXml(string xml)
      {
         return (ProtocolSerializable)stepSerializer.Deserialize(new StringReader(xml));
      }
   }
}
