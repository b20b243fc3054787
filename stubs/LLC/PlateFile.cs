// Stand-in for the instrument's low-level controller (LLC) client library, which is outside code for
// a device these machines lack. The simulated instrument has no optics: what it "measures" in each
// well is read from a plate file that the user writes.
//
// Plate file: Plate.txt in the simulator folder (Controller.SimulatorFolder). One line per well:
//    <well> <KEY>=<value>[,<value>...] ...
//    A1 LUM=15200 FLU=830 FLU.Blue=912 ABS405=0.512 ABS620=0.047
// Keys: LUM (luminescence, RLU); FLU<nm>, FLU.<filter> or FLU (fluorescence, RFU: FLU<nm> for a
// read at a filter wavelength, FLU.<filter> for the filter set UV, Blue, Green, Red or AFC, FLU for
// any fluorescence read without its own key); ABS<nm> (absorbance OD at <nm>).
// A comma list gives the well's successive reads (repeats, kinetic reads, scan points); the last
// value is used again for further reads. Blank lines and lines starting with # are skipped.
// Without the file there is no plate in the instrument.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Modulus96.LLC.Client
{
   internal class PlateFile
   {
      private Dictionary<string, Dictionary<string, float[]>> wells = new Dictionary<string, Dictionary<string, float[]>>(StringComparer.OrdinalIgnoreCase);

      public PlateFile(string path)
      {
         foreach (string raw in File.ReadAllLines(path))
         {
            string line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
               continue;
            string[] parts = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            Dictionary<string, float[]> signals = new Dictionary<string, float[]>(StringComparer.OrdinalIgnoreCase);
            for (int i = 1; i < parts.Length; i++)
            {
               int eq = parts[i].IndexOf('=');
               if (eq <= 0)
                  throw new FormatException(string.Format("Plate file {0}: \"{1}\" is not KEY=value", path, parts[i]));
               string[] values = parts[i].Substring(eq + 1).Split(',');
               float[] numbers = new float[values.Length];
               for (int v = 0; v < values.Length; v++)
                  numbers[v] = float.Parse(values[v], NumberStyles.Float, CultureInfo.InvariantCulture);
               signals[parts[i].Substring(0, eq)] = numbers;
            }
            wells[parts[0]] = signals;
         }
      }

      /// <summary>
      /// The well's signal under the first key it has, for the given read; false when it has none.
      /// </summary>
      public bool TryGet(string well, string[] keys, int read, out float value)
      {
         value = 0;
         Dictionary<string, float[]> signals;
         if (!wells.TryGetValue(well, out signals))
            return false;
         foreach (string key in keys)
         {
            float[] values;
            if (signals.TryGetValue(key, out values))
            {
               value = values[Math.Min(read, values.Length - 1)];
               return true;
            }
         }
         return false;
      }
   }
}
