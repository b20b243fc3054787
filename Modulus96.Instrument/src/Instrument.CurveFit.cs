using System;
using System.Collections;
using System.Collections.Generic;

namespace Modulus96.Instrument
{
   /// <summary>
   /// The curve-fit analysis of a result: fits the standards of one read, computes the unknowns'
   /// concentrations (or the dose-response EC50s, or the OD 260/280 ratios) and stores them in the
   /// result's steps and wells, so that saving the result keeps the analysis. The last fit stays
   /// in CFAnalysis for the graph and the report.
   /// </summary>
   public static partial class Instrument
   {
      private static CurveFitAnalysis cfAnalysis = new CurveFitAnalysis();
      private static ArrayList doseResponseCoeff = new ArrayList();
      private static ArrayList doseResponseR2 = new ArrayList();
      private static double[] ec50XValues = new double[0];
      private static double[] ec50YValues = new double[0];
      private static string analysisRatioType = "Both Readings";

      /// <summary>
      /// The last fit.
      /// </summary>
      public static CurveFitAnalysis CFAnalysis
      {
         get { return cfAnalysis; }
      }

      /// <summary>
      /// Per sample group of the last dose-response fit: its {B, T, EC50, S}.
      /// </summary>
      public static ArrayList DoseResponseCoeff
      {
         get { return doseResponseCoeff; }
      }

      /// <summary>
      /// Per sample group of the last dose-response fit: its R2.
      /// </summary>
      public static ArrayList DoseResponseR2
      {
         get { return doseResponseR2; }
      }

      /// <summary>
      /// The EC50 points of the last dose-response fit: dose and fitted signal, one per group.
      /// </summary>
      public static double[] EC50XValues
      {
         get { return ec50XValues; }
      }

      public static double[] EC50YValues
      {
         get { return ec50YValues; }
      }

      /// <summary>
      /// How a read with two values per well becomes one signal: "Read1 / Read2", "Read2 / Read1",
      /// "Read1 - Read2", "Read2 - Read1" (each value less its blank average), or "Both Readings"
      /// (the first value). The results tab sets it.
      /// </summary>
      internal static string AnalysisRatioType
      {
         get { return analysisRatioType; }
         set { analysisRatioType = value; }
      }

      /// <summary>
      /// Fits the curve the step names (Linear Fit, Quadratic Fit, Cubic Fit, 2 Parameters, 4 Parameters,
      /// Cubic Spline, Point to Point) to the standards of the read at runIndex (counted over the steps
      /// from protocolId), and stores the unknowns' concentrations and the fit's coefficients (one flat
      /// list in CFCoeff). Measurement stores each measured well's signal less the blanks.
      /// </summary>
      public static void CalculateCFData(Protocol protocol, int protocolId, int runIndex)
      {
         int read;
         ProtocolSerializable step = FindRun(protocol, protocolId, runIndex, out read);
         float[] blanks = AverageBlanks(step, read);

         if (step.CurveFit == "Measurement")
         {
            cfAnalysis = new CurveFitAnalysis();
            foreach (WellDetails wd in step.WellList)
            {
               if (wd.SelectState == SelectState.Measure || wd.SelectState == SelectState.UNKNOWN)
                  SetAnalyzed(wd, read, Signal(step, wd, read, blanks));
               else
                  SetAnalyzed(wd, read, double.NaN);
            }
            GroupStatistics(step, read, blanks);
            return;
         }

         List<double> xs = new List<double>(), ys = new List<double>();
         Standards(step, read, blanks, false, xs, ys);
         CurveFitAnalysis fit = new CurveFitAnalysis(step.CurveFit, xs.ToArray(), ys.ToArray());
         cfAnalysis = fit;

         foreach (WellDetails wd in step.WellList)
         {
            double signal = Signal(step, wd, read, blanks);
            if (wd.SelectState == SelectState.UNKNOWN)
               SetAnalyzed(wd, read, fit.Concentration(signal) * (wd.ConcDil > 0 ? wd.ConcDil : 1));
            else if (wd.SelectState == SelectState.STANDARD)
               SetAnalyzed(wd, read, fit.Concentration(signal));
            else
               SetAnalyzed(wd, read, double.NaN);
         }
         GroupStatistics(step, read, blanks);

         SetAt(step.r2Value, read, fit.R2, 0.0);
         SetAt(step.CFStdDev, read, fit.StandardDeviationValue, 0.0);
         step.CFCoeff = new ArrayList(fit.SolutionVector);
      }

      /// <summary>
      /// Fits a four-parameter logistic to each sample group of the read (dose = the wells'
      /// concentration, response = their signal) and stores each group's EC50, and its coefficients,
      /// R2 and standard error in the step (one entry per group). CFAnalysis is the first group's fit.
      /// </summary>
      public static void CalculateDoseResponseData(Protocol protocol, int protocolId, int runIndex)
      {
         int read;
         ProtocolSerializable step = FindRun(protocol, protocolId, runIndex, out read);
         float[] blanks = AverageBlanks(step, read);

         List<string> groups = DoseGroups(step);
         if (groups.Count == 0)
            throw new InvalidOperationException(CurveFitAnalysis.InsufficientPoints);

         foreach (WellDetails wd in step.WellList)
            SetAnalyzed(wd, read, double.NaN);
         ArrayList coeff = new ArrayList(), r2 = new ArrayList(), stdDev = new ArrayList();
         double[] ecX = new double[groups.Count], ecY = new double[groups.Count];
         CurveFitAnalysis first = null;
         for (int g = 0; g < groups.Count; g++)
         {
            List<double> xs = new List<double>(), ys = new List<double>();
            foreach (WellDetails wd in step.WellList)
            {
               double signal = Signal(step, wd, read, blanks);
               if (wd.SampleGroupId == groups[g] && wd.SelectState != SelectState.BLANK && !wd.IsOutlier && !double.IsNaN(signal))
               {
                  xs.Add(wd.ConcDil);
                  ys.Add(signal);
               }
            }
            CurveFitAnalysis fit = new CurveFitAnalysis("Dose-Response", xs.ToArray(), ys.ToArray());
            if (first == null)
               first = fit;
            coeff.Add(new ArrayList(fit.SolutionVector));
            r2.Add(fit.R2);
            stdDev.Add(fit.StandardDeviationValue);
            ecX[g] = (double)fit.SolutionVector[2];
            ecY[g] = fit.Evaluate(ecX[g]);
            foreach (WellDetails wd in step.WellList)
            {
               if (wd.SampleGroupId == groups[g])
               {
                  wd.EC50Value = (float)ecX[g];
               }
            }
         }
         GroupStatistics(step, read, blanks);

         cfAnalysis = first;
         doseResponseCoeff = coeff;
         doseResponseR2 = r2;
         ec50XValues = ecX;
         ec50YValues = ecY;
         step.DoseResponseGroupID = new ArrayList(groups);
         step.r2Value = new ArrayList(r2);
         step.CFStdDev = stdDev;
         step.CFCoeff = new ArrayList(coeff);
      }

      /// <summary>
      /// The 260/280 purity ratio of every assigned well of a two-wavelength absorbance read: its
      /// first-wavelength over its second-wavelength value, each less its blank average.
      /// </summary>
      public static void CalculateOD260Data(Protocol protocol, int protocolId, int runIndex)
      {
         int read;
         ProtocolSerializable step = FindRun(protocol, protocolId, runIndex, out read);
         if (ValuesPerWell(step) != 2)
            throw new InvalidOperationException(CurveFitAnalysis.InputNotCorrect);
         float[] blanks = AverageBlanks(step, read);

         cfAnalysis = new CurveFitAnalysis();
         foreach (WellDetails wd in step.WellList)
         {
            if (wd.IsAssigned && wd.SelectState != SelectState.BLANK)
               SetAnalyzed(wd, read, (Value(step, wd, read, 0) - blanks[0]) / (Value(step, wd, read, 1) - blanks[1]));
            else
               SetAnalyzed(wd, read, double.NaN);
         }
         GroupStatistics(step, read, blanks);
      }

      /// <summary>
      /// The concentrations (doses for a dose-response) of the points the fit of the read at
      /// runIndex uses.
      /// </summary>
      public static double[] GetXSymbolPoints(Protocol protocol, int runIndex)
      {
         List<double> xs = new List<double>(), ys = new List<double>();
         SymbolPoints(protocol, runIndex, xs, ys);
         return xs.ToArray();
      }

      /// <summary>
      /// The signals of those points.
      /// </summary>
      public static double[] GetYSymbolPoints(Protocol protocol, int runIndex)
      {
         List<double> xs = new List<double>(), ys = new List<double>();
         SymbolPoints(protocol, runIndex, xs, ys);
         return ys.ToArray();
      }

      /// <summary>
      /// The blank wells' average of the read at runIndex, as boxed floats: [0] its first value,
      /// [1] its second value (second wavelength, or else the next read). 0 without blanks.
      /// </summary>
      public static ArrayList getAverageBlankValue(Protocol protocol, int runIndex)
      {
         int read;
         ProtocolSerializable step = FindRun(protocol, 0, runIndex, out read);
         float[] blanks = AverageBlanks(step, read);
         ArrayList average = new ArrayList();
         average.Add(blanks[0]);
         if (ValuesPerWell(step) == 2)
            average.Add(blanks[1]);
         else
            average.Add(read + 1 < step.RunCount ? AverageBlanks(step, read + 1)[0] : 0f);
         return average;
      }

      private static void SymbolPoints(Protocol protocol, int runIndex, List<double> xs, List<double> ys)
      {
         int read;
         ProtocolSerializable step = FindRun(protocol, 0, runIndex, out read);
         Standards(step, read, AverageBlanks(step, read), step.CurveFit == "Dose-Response", xs, ys);
      }

      /// <summary>
      /// The step holding the read at runIndex, counting the reads of the steps from protocolId on,
      /// and the read's number within the step.
      /// </summary>
      internal static ProtocolSerializable FindRun(Protocol protocol, int protocolId, int runIndex, out int read)
      {
         List<ProtocolSerializable> steps = protocol.ProtocolList;
         read = runIndex;
         if (steps.Count == 0)
            return protocol.GetCurrProtocolSerobj();
         int i = protocolId;
         while (i < steps.Count - 1 && read >= Math.Max(1, steps[i].RunCount))
         {
            read -= Math.Max(1, steps[i].RunCount);
            i++;
         }
         return steps[i];
      }

      /// <summary>
      /// Two values per well for a two-wavelength absorbance or two-filter fluorescence read.
      /// </summary>
      internal static int ValuesPerWell(ProtocolSerializable step)
      {
         if ((step.Type == OperationType.Absorbance || step.Type == OperationType.Fluorescence) && step.WaveLengthCount[0] == 2)
            return 2;
         return 1;
      }

      /// <summary>
      /// A well's reading: value 0 is the read's first value, value 1 its second-wavelength value
      /// (stored after all first-wavelength reads). NaN when the well has no such reading.
      /// </summary>
      internal static double Value(ProtocolSerializable step, WellDetails wd, int read, int value)
      {
         ArrayList list = (step.Type == OperationType.Absorbance && wd.OD != null && wd.OD.Count > 0) ? wd.OD : wd.Result;
         int index = value == 0 ? read : step.RunCount + read;
         if (list == null || index < 0 || index >= list.Count)
            return double.NaN;
         return Convert.ToDouble(list[index]);
      }

      /// <summary>
      /// The signal analysed for a well: its reading less the blank average, or for two values per
      /// well the ratio chosen by AnalysisRatioType.
      /// </summary>
      internal static double Signal(ProtocolSerializable step, WellDetails wd, int read, float[] blanks)
      {
         double v1 = Value(step, wd, read, 0) - blanks[0];
         if (ValuesPerWell(step) != 2)
            return v1;
         double v2 = Value(step, wd, read, 1) - blanks[1];
         switch (analysisRatioType)
         {
            case "Read1 / Read2": return v1 / v2;
            case "Read2 / Read1": return v2 / v1;
            case "Read1 - Read2": return v1 - v2;
            case "Read2 - Read1": return v2 - v1;
         }
         return v1;
      }

      private static float[] AverageBlanks(ProtocolSerializable step, int read)
      {
         float[] average = new float[2];
         for (int value = 0; value < 2; value++)
         {
            double sum = 0;
            int count = 0;
            foreach (WellDetails wd in step.WellList)
            {
               double v = Value(step, wd, read, value);
               if (wd.SelectState == SelectState.BLANK && !wd.IsOutlier && !double.IsNaN(v))
               {
                  sum += v;
                  count++;
               }
            }
            average[value] = count > 0 ? (float)(sum / count) : 0f;
         }
         return average;
      }

      // The standards (or, for a dose-response, every grouped well) with a reading: x its
      // concentration, y its signal.
      private static void Standards(ProtocolSerializable step, int read, float[] blanks, bool doseResponse, List<double> xs, List<double> ys)
      {
         List<string> groups = doseResponse ? DoseGroups(step) : null;
         foreach (WellDetails wd in step.WellList)
         {
            bool used = doseResponse ? groups.Contains(wd.SampleGroupId) && wd.SelectState != SelectState.BLANK
                                     : wd.SelectState == SelectState.STANDARD;
            double signal = Signal(step, wd, read, blanks);
            if (used && !wd.IsOutlier && !double.IsNaN(signal))
            {
               xs.Add(wd.ConcDil);
               ys.Add(signal);
            }
         }
      }

      private static List<string> DoseGroups(ProtocolSerializable step)
      {
         List<string> groups = new List<string>();
         foreach (WellDetails wd in step.WellList)
         {
            if (wd.IsAssigned && wd.SelectState != SelectState.BLANK && wd.SampleGroupId != null && wd.SampleGroupId != "" && !groups.Contains(wd.SampleGroupId))
               groups.Add(wd.SampleGroupId);
         }
         return groups;
      }

      /// <summary>
      /// Per replicate group: mean raw reading, standard deviation and CV (a fraction) of the signal,
      /// signal over blank and the mean analysed value, written to each well of the group.
      /// </summary>
      private static void GroupStatistics(ProtocolSerializable step, int read, float[] blanks)
      {
         Dictionary<string, List<WellDetails>> groups = new Dictionary<string, List<WellDetails>>();
         foreach (WellDetails wd in step.WellList)
         {
            if (wd.StandardReplicateGroupId == null || wd.StandardReplicateGroupId == "")
               continue;
            if (!groups.ContainsKey(wd.StandardReplicateGroupId))
               groups[wd.StandardReplicateGroupId] = new List<WellDetails>();
            groups[wd.StandardReplicateGroupId].Add(wd);
         }
         foreach (List<WellDetails> members in groups.Values)
         {
            List<double> signals = new List<double>(), analysed = new List<double>();
            double raw = 0;
            foreach (WellDetails wd in members)
            {
               double s = Signal(step, wd, read, blanks);
               if (wd.IsOutlier || double.IsNaN(s))
                  continue;
               signals.Add(s);
               raw += Value(step, wd, read, 0);
               float a = read < wd.AnalyzedValue.Count ? Convert.ToSingle(wd.AnalyzedValue[read]) : -999f;
               if (a != -999f)
                  analysed.Add(a);
            }
            double mean = Mean(signals), sd = 0;
            foreach (double s in signals)
               sd += (s - mean) * (s - mean);
            sd = signals.Count > 1 ? Math.Sqrt(sd / (signals.Count - 1)) : 0;
            double rawMean = signals.Count > 0 ? raw / signals.Count : double.NaN;
            foreach (WellDetails wd in members)
            {
               wd.AvgRawData = (float)rawMean;
               wd.StDev = (float)sd;
               wd.CVValue = mean != 0 ? (float)(sd / Math.Abs(mean)) : 0f;
               wd.SignalBlankRatio = blanks[0] != 0 ? (float)(rawMean / blanks[0]) : 0f;
               wd.AvgCalcConc = analysed.Count > 0 ? (float)Mean(analysed) : float.NaN;
            }
         }
      }

      private static double Mean(List<double> values)
      {
         double sum = 0;
         foreach (double v in values)
            sum += v;
         return values.Count > 0 ? sum / values.Count : double.NaN;
      }

      // AnalyzedValue[read] as a float, -999 for none; earlier reads without a value get -999.
      private static void SetAnalyzed(WellDetails wd, int read, double value)
      {
         float stored = (double.IsNaN(value) || double.IsInfinity(value)) ? -999f : (float)value;
         SetAt(wd.AnalyzedValue, read, stored, -999f);
      }

      private static void SetAt(ArrayList list, int index, object value, object filler)
      {
         while (list.Count <= index)
            list.Add(filler);
         list[index] = value;
      }
   }
}
