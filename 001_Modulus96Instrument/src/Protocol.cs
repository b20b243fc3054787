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
