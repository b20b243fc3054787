/*
 * Builds synthetic plate results in memory, runs the static Instrument fit routines on them and
 * checks the coefficients, R2 and back-calculated unknown concentrations, including after a round
 * trip through an XML file. The UI tests write result files into a fresh temporary folder, point
 * Instrument.ProtocolFiles.BrowsedPath at it, build a ResultsTabPanel, reach its private header
 * and grid by reflection and invoke its private click handlers by name. The fit output lives in
 * shared static members (Instrument.CFAnalysis, CurrentStatus, ProtocolFiles, ConfigSettings), so
 * each assert reads what the call just before it left there. The last test drives a full read on a
 * simulated instrument configured from files written to a temporary config folder, then analyses
 * the saved result on the Results tab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Text;
using System.Windows.Forms;
using UIControls;
using Modulus96.LLC.Client;
using Modulus;
using Modulus96.Instrument;
using Xunit;

public class ResultsTests
{
    // A one-step luminescence result: blanks reading 5, standards at 1..16 in duplicate, and
    // unknowns of concentration 3 (undiluted) and 6 (diluted 1:2, so reported as 12). Every reading
    // carries the blank's 5 on top of the curve's signal.
    internal static Protocol MakeResult(string curveFit, Func<double, double> curve)
    {
        // The result has a single step, so later code always reads it as ProtocolList[0].
        ProtocolSerializable step = new ProtocolSerializable();
        step.Label = "Assay";
        step.CurveFit = curveFit;
        step.Units = "ng/ml";
        // Counts the wells added so far and gives each its label: n 0 to 11 become A1 to A12, and
        // n 13 becomes B2.
        int n = 0;
        Action<SelectState, string, float, double> add = (state, group, concDil, conc) =>
        {
            WellDetails wd = new WellDetails();
            wd.WellLabel = "" + (char)('A' + n / 12) + (n % 12 + 1);
            wd.IsAssigned = true;
            wd.SelectState = state;
            wd.StandardReplicateGroupId = group;
            wd.ConcDil = concDil;
            wd.RunNumber = 1;
            // With the linear curve 10 + 3c, a standard of 1 reads 5 + 13 = 18, while both blanks
            // read exactly 5.
            wd.Result = new ArrayList { (float)(5 + (state == SelectState.BLANK ? 0 : curve(conc))) };
            step.WellList.Add(wd);
            n++;
        };
        // Well order is fixed: blanks at 0 and 1, standards at 2 to 11, UNK01 at 12 and UNK02 at
        // 13, which is why Analysed is asked for wells 12 and 13.
        add(SelectState.BLANK, "blank", 0, 0);
        add(SelectState.BLANK, "blank", 0, 0);
        foreach (double c in new double[] { 1, 2, 4, 8, 16 })
        {
            // On standards ConcDil holds the concentration. On unknowns it holds the dilution,
            // which is why UNK02 passes 2 here but 6 to the curve.
            add(SelectState.STANDARD, "STD" + c, (float)c, c);
            add(SelectState.STANDARD, "STD" + c, (float)c, c);
        }
        add(SelectState.UNKNOWN, "UNK01", 1, 3);
        add(SelectState.UNKNOWN, "UNK02", 2, 6);
        Protocol protocol = new Protocol();
        protocol.SetProtocolSerializable(step);
        return protocol;
    }

    private static float Analysed(Protocol protocol, int well)
    {
        // Reads the first analysed value of the given well in step 0 and converts it to float for
        // the asserts.
        return Convert.ToSingle(protocol.ProtocolList[0].WellList[well].AnalyzedValue[0]);
    }

    [Fact]
    public void LinearFitGivesItsCoefficientsAndTheUnknownsAndIsSavedWithTheResult()
    {
        // The expected slope of 3 and intercept of 10 mean the fit sees readings less the blank
        // average: standard 1 reads 18, less 5 gives 13 = 10 + 3·1.
        Protocol result = MakeResult("Linear Fit", c => 10 + 3 * c);
        // The fit is left in the static Instrument.CFAnalysis, which the asserts below read.
        Instrument.CalculateCFData(result, 0, 0);

        // y = A*x + B, as the report's equation reads
        Assert.Equal(3.0, (double)Instrument.CFAnalysis.SolutionVector[0], 3);
        Assert.Equal(10.0, (double)Instrument.CFAnalysis.SolutionVector[1], 3);
        Assert.Equal(1.0, Instrument.CFAnalysis.R2, 6);
        // UNK01 reads 5 + 10 + 9 = 24; less 5 is 19, and (19 − 10) / 3 gives 3.
        Assert.Equal(3f, Analysed(result, 12), 3);
        Assert.Equal(12f, Analysed(result, 13), 3);   // 6 times the dilution
        Assert.Equal(-999f, Analysed(result, 0));      // blanks have none
        // The X points are the standards' concentrations in well order, both replicates of each,
        // with blanks and unknowns left out.
        Assert.Equal(new double[] { 1, 1, 2, 2, 4, 4, 8, 8, 16, 16 }, Instrument.GetXSymbolPoints(result, 0));
        // The first Y point is standard 1's reading less the blank: 18 − 5 = 13.
        Assert.Equal(13.0, Instrument.GetYSymbolPoints(result, 0)[0], 3);

        // The analysed result written back to its file keeps the fit and the concentrations.
        string file = Path.Combine(Path.GetTempPath(), "results-" + Guid.NewGuid().ToString("N") + ".xml");
        // The file name carries a new GUID, so runs never share a file. The file is deleted before
        // the asserts, so it is removed even when one fails.
        XMLUtility.SerializeData(file, result.ProtocolList);
        Protocol back = new Protocol();
        back.DeserializeData(file);
        File.Delete(file);
        Assert.Equal(12f, Analysed(back, 13), 3);
        // One flat list of coefficients, as the report reads a single fit's (index -1)
        Assert.Equal(3.0, Convert.ToDouble(back.GetCoeff(0, -1, 0)), 3);
        Assert.Equal(10.0, Convert.ToDouble(back.GetCoeff(0, -1, 1)), 3);
        // R2 is kept on the step as a list, with the single fit's value at index 0.
        Assert.Equal(1.0, Convert.ToDouble(back.ProtocolList[0].r2Value[0]), 6);
    }

    /// <summary>
    /// Coefficients run from the highest power down. For 4 Parameters they are bottom 100, top
    /// 5000, midpoint 4 and slope 1.5, matching the curve built below. The interpolating fits
    /// expect no coefficients at all.
    /// </summary>
    [Theory]
    [InlineData("Quadratic Fit", new double[] { 0.25, 0.5, 2 })]
    [InlineData("Cubic Fit", new double[] { 0.02, 0.3, 2, 1 })]
    [InlineData("2 Parameters", new double[] { 1.2, 0.5 })]
    [InlineData("4 Parameters", new double[] { 100, 5000, 4, 1.5 })]
    [InlineData("Cubic Spline", new double[0])]
    [InlineData("Point to Point", new double[0])]
    public void EachFitGivesBackItsCurveAndTheUnknowns(string curveFit, double[] coefficients)
    {
        Func<double, double> curve;
        // The fit name alone chooses the generating curve, so a row whose name is misspelt falls
        // through to the polynomial or linear branch.
        if (curveFit == "2 Parameters")
            curve = c => Math.Pow(10, 0.5 + 1.2 * Math.Log10(c));
        else if (curveFit == "4 Parameters")
            curve = c => 100 + 4900 / (1 + Math.Pow(4 / c, 1.5));
        else if (coefficients.Length > 0)
            curve = c => { double y = 0; for (int i = 0; i < coefficients.Length; i++) y = y * c + coefficients[i]; return y; };
        else
            curve = c => 10 + 3 * c;   // the interpolating fits reproduce a line exactly

        Protocol result = MakeResult(curveFit, curve);
        Instrument.CalculateCFData(result, 0, 0);

        // For Cubic Spline and Point to Point this expects an empty SolutionVector.
        Assert.Equal(coefficients.Length, Instrument.CFAnalysis.SolutionVector.Count);
        for (int i = 0; i < coefficients.Length; i++)
            Assert.Equal(coefficients[i], (double)Instrument.CFAnalysis.SolutionVector[i], 2);
        Assert.Equal(1.0, Instrument.CFAnalysis.R2, 4);
        Assert.Equal(3f, Analysed(result, 12), 2);
        Assert.Equal(12f, Analysed(result, 13), 2);
    }

    [Fact]
    public void FitsRefuseTooFewStandardsAndDataTheyCannotTake()
    {
        Protocol result = MakeResult("Cubic Fit", c => c);
        // Only two concentrations left: a cubic needs four.
        result.ProtocolList[0].WellList.RemoveRange(6, 6);
        Exception ex = Assert.Throws<InvalidOperationException>(() => Instrument.CalculateCFData(result, 0, 0));
        Assert.Equal("Insufficient number of data points!", ex.Message);

        // Log-log needs positive signals: readings below the blank cannot be fitted.
        result = MakeResult("2 Parameters", c => -c);
        ex = Assert.Throws<InvalidOperationException>(() => Instrument.CalculateCFData(result, 0, 0));
        Assert.Equal("Input data is not correct for curve fitting.", ex.Message);
    }

    [Fact]
    public void DoseResponseFitsEachSampleGroupAndItsEC50()
    {
        // MakeResult only supplies a protocol with one step; its wells are cleared and replaced
        // just below.
        Protocol result = MakeResult("Dose-Response", c => 0);
        ProtocolSerializable step = result.ProtocolList[0];
        step.WellList.Clear();
        double[] ec50 = { 2, 20 };
        for (int g = 0; g < 2; g++)
        {
            // Eight doses per group: wells 0 to 7 are S1 and wells 8 to 15 are S2, so well 15 is
            // S2 at dose 300.
            foreach (double dose in new double[] { 0.1, 0.3, 1, 3, 10, 30, 100, 300 })
            {
                WellDetails wd = new WellDetails();
                wd.WellLabel = "X" + step.WellList.Count;
                wd.IsAssigned = true;
                wd.SelectState = SelectState.UNKNOWN;
                wd.SampleGroupId = "S" + (g + 1);
                wd.ConcDil = (float)dose;
                // Logistic with bottom 50, top 50 + 950 = 1000 and Hill slope 1. At dose = EC50 it
                // gives 50 + 475 = 525, the Y value asserted below.
                wd.Result = new ArrayList { (float)(50 + 950 / (1 + Math.Pow(ec50[g] / dose, 1.0))) };
                step.WellList.Add(wd);
            }
        }
        // The one blank reads 0, so subtracting it leaves every sample's signal unchanged.
        WellDetails blank = new WellDetails();
        blank.WellLabel = "H12";
        blank.IsAssigned = true;
        blank.SelectState = SelectState.BLANK;
        blank.StandardReplicateGroupId = "blank";
        blank.Result = new ArrayList { 0f };
        step.WellList.Add(blank);
        Instrument.CalculateDoseResponseData(result, 0, 0);

        // One coefficient set per sample group, in the order S1, S2.
        Assert.Equal(2, Instrument.DoseResponseCoeff.Count);
        Assert.Equal(new string[] { "S1", "S2" }, step.DoseResponseGroupID.ToArray());
        Assert.Equal(2.0, Instrument.EC50XValues[0], 2);
        Assert.Equal(20.0, Instrument.EC50XValues[1], 1);
        Assert.Equal(525.0, Instrument.EC50YValues[1], 1);   // half way between bottom and top
        Assert.Equal(1.0, Convert.ToDouble(Instrument.DoseResponseR2[1]), 4);
        // Each well carries its group's EC50; well 15 belongs to S2.
        Assert.Equal(20f, step.WellList[15].EC50Value, 1);
        // All 16 sample wells give X points; the blank does not.
        Assert.Equal(16, Instrument.GetXSymbolPoints(result, 0).Length);
        // The step keeps each group's coefficients, R2 and standard error, as the report reads them
        Assert.Equal(2, result.GetCoeffCount(0));
        // Here the second argument picks group 1 (S2), unlike the −1 the linear test uses, and
        // coefficient 2 holds the EC50.
        Assert.Equal(20.0, Convert.ToDouble(result.GetCoeff(0, 1, 2)), 1);
        Assert.Equal(1.0, Convert.ToDouble(result.GetR2Value(0, 1)), 4);
        Assert.Equal("S2", result.GetSampleGroupId(0, 1));
    }

    [Fact]
    public void TwoValuesPerWellAreRatioedLessTheirBlanks()
    {
        // Two-wavelength absorbance: OD holds the 260 nm read, then the 280 nm read.
        ProtocolSerializable step = new ProtocolSerializable();
        step.Type = OperationType.Absorbance;
        // The first entry gives the readings per well. Setting it to 1 further down makes the
        // ratio refuse to run.
        step.WaveLengthCount = new int[] { 2, 1 };
        step.CurveFit = "OD 260/280";
        // Rows are the blank, UNK01 and UNK02. UNK01: (0.95 − 0.05) / (0.54 − 0.04) = 1.8. UNK02:
        // (0.45 − 0.05) / (0.24 − 0.04) = 2.
        float[][] od = { new float[] { 0.05f, 0.04f }, new float[] { 0.95f, 0.54f }, new float[] { 0.45f, 0.24f } };
        SelectState[] states = { SelectState.BLANK, SelectState.UNKNOWN, SelectState.UNKNOWN };
        for (int i = 0; i < 3; i++)
        {
            WellDetails wd = new WellDetails();
            wd.WellLabel = "A" + (i + 1);
            wd.IsAssigned = true;
            wd.SelectState = states[i];
            wd.StandardReplicateGroupId = i == 0 ? "blank" : "UNK0" + i;
            // Both OD and Result get the same two readings.
            wd.OD = new ArrayList(od[i]);
            wd.Result = new ArrayList(od[i]);
            step.WellList.Add(wd);
        }
        Protocol result = new Protocol();
        result.SetProtocolSerializable(step);

        // One average per wavelength; with a single blank well the averages are that well's own
        // two readings.
        ArrayList blanks = Instrument.getAverageBlankValue(result, 0);
        Assert.Equal(0.05f, (float)blanks[0], 5);
        Assert.Equal(0.04f, (float)blanks[1], 5);

        Instrument.CalculateOD260Data(result, 0, 0);
        Assert.Equal(0.9f / 0.5f, Convert.ToSingle(step.WellList[1].AnalyzedValue[0]), 4);
        // UNK02 is a single well, so its average concentration is its own ratio of 2.
        Assert.Equal(2f, step.WellList[2].AvgCalcConc, 4);

        // A one-wavelength read has no 260/280 ratio.
        step.WaveLengthCount = new int[] { 1, 1 };
        Assert.Throws<InvalidOperationException>(() => Instrument.CalculateOD260Data(result, 0, 0));
    }

    // A results folder of its own with the given results, each a second newer than the one before.
    internal static string ResultsFolder(params Protocol[] results)
    {
        string dir = Path.Combine(Path.GetTempPath(), "results-tab-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        // Starts ten minutes back and steps one second per file, so the last argument is always
        // the newest by both creation and write time.
        DateTime time = DateTime.Now.AddMinutes(-10);
        foreach (Protocol result in results)
        {
            // Files are named after the step label, so two results with the same label would share
            // one file.
            string file = Path.Combine(dir, result.ProtocolList[0].Label + ".xml");
            XMLUtility.SerializeData(file, result.ProtocolList);
            time = time.AddSeconds(1);
            File.SetCreationTime(file, time);
            File.SetLastWriteTime(file, time);
        }
        // BrowsedPath is static, so the Results tab of every later test browses this folder until
        // another call replaces it.
        Instrument.ProtocolFiles.BrowsedPath = dir;
        return dir;
    }

    private static T Field<T>(object target, string name)
    {
        // GetField returns null for an unknown name, so a misspelt field fails here with a
        // NullReferenceException.
        return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
    }

    private static void Press(ResultsHeader header, string handler)
    {
        // Calls the handler as a click would, with a null sender and EventArgs.Empty. Any
        // exception it throws arrives wrapped in a TargetInvocationException.
        typeof(ResultsHeader).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(header, new object[] { null, EventArgs.Empty });
    }

    private static Protocol TwoReads(string label)
    {
        Protocol result = MakeResult("Linear Fit", c => 10 + 3 * c);
        result.ProtocolList[0].Label = label;
        result.ProtocolList[0].RunCount = 2;
        foreach (WellDetails wd in result.ProtocolList[0].WellList)
            wd.Result.Add(2 * (float)wd.Result[0]);
        return result;
    }

    [Fact]
    public void ViewResultsStepsThroughFilesNewestFirstAndThroughRuns()
    {
        Protocol older = TwoReads("Older");
        Protocol newer = MakeResult("Linear Fit", c => c);
        newer.ProtocolList[0].Label = "Newer";
        // older is written first, so newer gets the later timestamp and is expected at index 0.
        ResultsFolder(older, newer);
        ResultsTabPanel tab = new ResultsTabPanel(new Form());
        ResultsHeader header = Field<ResultsHeader>(tab, "header");
        ResultPanel grid = Field<ResultPanel>(tab, "resultPanel");

        tab.DisplayFirstFile(true);
        Assert.Equal("Newer", header.Protocol.GetCurrProtocolSerobj().Label);
        Assert.Equal(0, tab.ResultsFileIndex);
        Assert.Equal("Newer", Instrument.CurrentStatus.AddProtocolFileName);

        // Moves one file on to the older result, at index 1.
        Press(header, "cmdNextResults_Action");
        Assert.Equal("Older", header.Protocol.GetCurrProtocolSerobj().Label);
        Assert.Equal(1, tab.LastOpenedResultsFileIndex);
        Assert.Equal(2, grid.TotalRunCount());
        // On run 0 of 2 the previous-run limit is reached; after NextRun, at run 1, the next-run
        // limit is.
        Assert.True(grid.PrevRunLimit());
        grid.NextRun();
        Assert.Equal(1, grid.RunIndex);
        Assert.True(grid.NextRunLimit());
        // The second read's reading of well A3 (1 ng/ml: 5 + 13, doubled)
        Assert.Equal("36", grid.CellText(older.ProtocolList[0], older.ProtocolList[0].WellList[2], 1));

        Press(header, "cmdPrevResults_Action");
        Assert.Equal("Newer", header.Protocol.GetCurrProtocolSerobj().Label);
        // Going back to another file resets the grid to run 0.
        Assert.Equal(0, grid.RunIndex);
    }

    [Fact]
    public void AnalysisGoesRawCurveFitGraphRawAndIsSavedToTheFile()
    {
        // Written as 2 + 0.5c + 0.25c², so the leading coefficient asserted later is 0.25.
        ResultsFolder(MakeResult("Quadratic Fit", c => 2 + 0.5 * c + 0.25 * c * c));
        Form form = new Form();
        ResultsTabPanel tab = new ResultsTabPanel(form);
        // The form is shown because a WinForms control reports Visible as false while its parent
        // is hidden, and the asserts below rely on Visible.
        form.Show();
        ResultsHeader header = Field<ResultsHeader>(tab, "header");
        ResultPanel grid = Field<ResultPanel>(tab, "resultPanel");
        tab.DisplayFirstFile(true);
        Instrument.CurrentStatus.RunState = RunState.Ready;

        // Three presses cycle the mode CurveFit, Graph, then back to Raw, as the asserts after
        // each press check.
        Press(header, "cmdAnalysis_Action");
        Assert.Equal(ResultMode.CurveFit, Instrument.CurrentStatus.ResultMode);
        ProtocolSerializable step = header.Protocol.GetCurrProtocolSerobj();
        Assert.Equal("12", grid.CellText(step, step.WellList[13], 0));   // unknown of 6, diluted 1:2
        // Blank wells show the text Blank instead of a concentration.
        Assert.Equal("Blank", grid.CellText(step, step.WellList[0], 0));

        Press(header, "cmdAnalysis_Action");
        Assert.Equal(ResultMode.Graph, Instrument.CurrentStatus.ResultMode);
        Assert.False(grid.Visible);
        Assert.True(tab.cfGraphPanel.Visible);
        Assert.Equal(0.25, (double)Instrument.CFAnalysis.SolutionVector[0], 3);

        Press(header, "cmdAnalysis_Action");
        Assert.Equal(ResultMode.Raw, Instrument.CurrentStatus.ResultMode);
        Assert.True(grid.Visible);
        Assert.False(tab.cfGraphPanel.Visible);
        form.Close();

        Protocol saved = new Protocol();
        // The file the tab opened is read back, and the asserts expect the analysed values and R2
        // saved in it.
        saved.DeserializeData(tab.CurrentOpenedResultFile);
        Assert.Equal(12f, Analysed(saved, 13), 2);
        Assert.Equal(1.0, Convert.ToDouble(saved.ProtocolList[0].r2Value[0]), 4);
    }

    [Fact]
    public void ARatioOfTheTwoWavelengthsIsAnalysed()
    {
        // (W1 - blank) / (W2 - blank) = 0.2 c
        Protocol result = MakeResult("Linear Fit", c => 0);
        ProtocolSerializable step = result.ProtocolList[0];
        step.Type = OperationType.Absorbance;
        step.WaveLengthCount = new int[] { 2, 1 };
        // Indexed by well: blanks 0, standards in pairs, and both unknowns 3.
        float[] conc = { 0, 0, 1, 1, 2, 2, 4, 4, 8, 8, 16, 16, 3, 3 };
        for (int i = 0; i < step.WellList.Count; i++)
        {
            WellDetails wd = step.WellList[i];
            // W2 changes with the well, so the readings only fit through the ratio and not through
            // W1 alone.
            double w2 = 0.5 + 0.01 * i;
            // Standard 1, well 2: w2 = 0.52, w1 = 0.05 + 0.48·0.2 = 0.146, giving (0.146 − 0.05) /
            // (0.52 − 0.04) = 0.2. Unknown well 12: w2 = 0.62, giving a ratio of 0.6, which is 3
            // at slope 0.2.
            double w1 = wd.SelectState == SelectState.BLANK ? 0.05 : 0.05 + (w2 - 0.04) * 0.2 * conc[i] * (wd.SelectState == SelectState.UNKNOWN ? 1 / wd.ConcDil : 1);
            wd.OD = new ArrayList { (float)(wd.SelectState == SelectState.BLANK ? 0.05 : w1), (float)(wd.SelectState == SelectState.BLANK ? 0.04 : w2) };
        }
        ResultsFolder(result);
        ResultsTabPanel tab = new ResultsTabPanel(new Form());
        ResultsHeader header = Field<ResultsHeader>(tab, "header");
        ResultPanel grid = Field<ResultPanel>(tab, "resultPanel");
        tab.DisplayFirstFile(true);
        // Two OD values per well, with Both Readings as the starting ratio type.
        Assert.Equal(2, grid.getValuesPerWell());
        Assert.Equal("Both Readings", tab.RatioType);

        RadioBtnPad ratioPad = Field<RadioBtnPad>(tab, "ratioPad");
        // Picks the second option; RatioType is checked only after Close.
        ratioPad.ActivateRadio(1);
        ratioPad.Close();
        Assert.Equal("Read1 / Read2", tab.RatioType);

        Instrument.CurrentStatus.RunState = RunState.Ready;
        Press(header, "cmdAnalysis_Action");
        step = header.Protocol.GetCurrProtocolSerobj();
        Assert.Equal(3f, Convert.ToSingle(step.WellList[12].AnalyzedValue[0]), 3);
        Assert.Equal(0.2, (double)Instrument.CFAnalysis.SolutionVector[0], 4);
        // Two more presses complete the three-press cycle, leaving the shared ResultMode at Raw
        // for later tests.
        Press(header, "cmdAnalysis_Action");
        Press(header, "cmdAnalysis_Action");
    }

    [Fact]
    public void NotesOfASavedResultAreWrittenLocallyAndOnTheStick()
    {
        string dir = ResultsFolder(MakeResult("Linear Fit", c => c));
        string stick = Path.Combine(Path.GetTempPath(), "stick-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(stick);
        // The flash-drive setting is reset in the finally block, so the setting is put back even
        // when an assert fails.
        ConfigSettings.Application.SetValue("UserInterface", "FlashDrive", stick);
        try
        {
            ResultsTabPanel tab = new ResultsTabPanel(new Form());
            ResultsHeader header = Field<ResultsHeader>(tab, "header");
            tab.DisplayFirstFile(true);

            // The shared notes dialog gets its text, and its private ButtonPressed is invoked with
            // OK, before the edit command runs. The asserts then expect that text in the local
            // file, in the copy under two fixed subfolders of the stick folder, and in the
            // header's protocol.
            EditDialog notes = UIManager.Instance().EditExperimentNotesDialog;
            notes.EditText = "second plate";
            typeof(Dialog).GetMethod("ButtonPressed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(notes, new object[] { DialogResult.OK });
            header.cmdExperimentNotes.cmdEditNotes_Action(null, EventArgs.Empty);

            Protocol local = new Protocol();
            local.DeserializeData(Path.Combine(dir, "Assay.xml"));
            Assert.Equal("second plate", local.GetExperimentNotes());
            Protocol copy = new Protocol();
            copy.DeserializeData(Path.Combine(Path.Combine(Path.Combine(stick, "Valvabex"), "Data"), "Assay.xml"));
            Assert.Equal("second plate", copy.GetExperimentNotes());
            Assert.Equal("second plate", header.Protocol.GetExperimentNotes());

            // A local file left with no steps does not blank the stick's copy.
            XMLUtility.SerializeData(Path.Combine(dir, "Assay.xml"), new List<ProtocolSerializable>());
            header.cmdExperimentNotes.cmdEditNotes_Action(null, EventArgs.Empty);
            copy.DeserializeData(Path.Combine(Path.Combine(Path.Combine(stick, "Valvabex"), "Data"), "Assay.xml"));
            // The stick's copy still holds its one step.
            Assert.Single(copy.ProtocolList);
        }
        finally
        {
            ConfigSettings.Application.SetValue("UserInterface", "FlashDrive", "");
        }
    }

    // The plate file of a linear assay: blanks A1-A2 read 5; standards of 0.5 to 16 ng/ml in
    // duplicate (A3-B2) read 5 + 100 + 200 c; unknowns of 3, 5, 10 and 12 ng/ml (B3-B10) likewise.
    private static string LinearPlate()
    {
        double[] conc = { 0.5, 0.5, 1, 1, 2, 2, 4, 4, 8, 8, 16, 16, 3, 3, 5, 5, 10, 10, 12, 12 };
        // The plate file starts with a header line beginning with #, followed by one line per
        // well.
        StringBuilder plate = new StringBuilder("# linear assay\n");
        for (int n = 0; n < 24; n++)
        {
            // Wells 0 and 1 read 5, wells 2 to 21 read 105 + 200c, and the last two (B11, B12)
            // read 7. For example B3, at 3 ng/ml, reads 705.
            double lum = n < 2 ? 5 : n < 22 ? 105 + 200 * conc[n - 2] : 7;
            // Each line looks like B3 LUM=705.
            plate.AppendFormat("{0}{1} LUM={2}\n", (char)('A' + n / 12), n % 12 + 1, lum);
        }
        return plate.ToString();
    }

    // The protocol's plate layout: blanks, standards with their concentrations, unknowns with
    // their dilutions (the 5 ng/ml pair diluted 1:2).
    private static ProtocolSerializable LinearAssay()
    {
        ProtocolSerializable ps = new ProtocolSerializable();
        ps.Label = "LinearAssay";
        ps.Type = OperationType.Luminescence;
        ps.CurveFit = "Linear Fit";
        ps.Units = "ng/ml";
        // 96 characters with the first 24 set to 1, as many as the plate file lists wells.
        ps.WellMap = new string('1', 24) + new string('0', 72);
        double[] conc = { 0.5, 1, 2, 4, 8, 16 };
        // Only 22 wells are laid out, so B11 and B12 are read but not assigned.
        for (int n = 0; n < 22; n++)
        {
            WellDetails wd = new WellDetails();
            wd.WellLabel = "" + (char)('A' + n / 12) + (n % 12 + 1);
            wd.IsAssigned = true;
            if (n < 2)
            {
                wd.SelectState = SelectState.BLANK;
                wd.StandardReplicateGroupId = "blank";
            }
            else if (n < 14)
            {
                wd.SelectState = SelectState.STANDARD;
                // Replicate pairs share a group: wells 12 and 13 both give STD06.
                wd.StandardReplicateGroupId = "STD0" + ((n - 2) / 2 + 1);
                wd.ConcDil = (float)conc[(n - 2) / 2];
            }
            else
            {
                wd.SelectState = SelectState.UNKNOWN;
                wd.StandardReplicateGroupId = "UNK0" + ((n - 14) / 2 + 1);
                // Wells 16 and 17 (B5, B6) are UNK02 at 1:2. They read 1105, less 5 gives 1100,
                // (1100 − 100) / 200 = 5, reported ×2 as 10.
                wd.ConcDil = n == 16 || n == 17 ? 2 : 1;
            }
            ps.WellList.Add(wd);
        }
        return ps;
    }

    // Runs the step on the simulated instrument reading the plate file; the result is in Instrument.PList.
    internal static void RunOnSimulator(string plate, ProtocolSerializable ps)
    {
        // A fresh config folder per call, holding the simulator's settings file and the plate
        // file.
        string config = Path.Combine(Path.GetTempPath(), "results-sim-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(config, "Simulator"));
        File.WriteAllText(Path.Combine(Path.Combine(config, "Simulator"), "Simulator.xml"),
            "<Simulator><Instrument sn=\"1\" calibrated=\"true\" /><Luminescence installed=\"true\" sn=\"1\" />" +
            "<Absorbance installed=\"true\" sn=\"1\" filters=\"405,620\" />" +
            "<Timing tick_ms=\"1\" seconds_per_tick=\"30\" pmt_warmup_s=\"1\" /></Simulator>");
        File.WriteAllText(Path.Combine(Path.Combine(config, "Simulator"), "Plate.txt"), plate);
        // ConfigPath is set before Load, so the settings come from this folder.
        ConfigSettings.ConfigPath = config;
        ConfigSettings.Application.Load();
        ConfigSettings.Application.SetValue("Communications", "SerialPort", "USB");
        // The handler is attached before Initialize and StartRun, so a quick completion still sets
        // the event.
        ManualResetEvent complete = new ManualResetEvent(false);
        EventHandler changed = delegate { if (Instrument.Status.RunState == RunState.Complete) complete.Set(); };
        Instrument.RunStateChanged += changed;
        try
        {
            Instrument.Initialize();
            // Waits up to 2000 × 10 ms = 20 s for Ready, and carries on without failing if it
            // never comes.
            for (int i = 0; i < 2000 && Instrument.Status.RunState != RunState.Ready; i++)
                Thread.Sleep(10);
            Protocol protocol = new Protocol();
            protocol.SetCurrProtocolSerobj(ps);
            // The script is cleared, so this protocol alone is run, at index 0.
            Instrument.ProtocolFiles.Script.Clear();
            Instrument.ProtocolFiles.Script.Add(protocol);
            Instrument.CurrentInfo.ProtocolIndex = 0;
            Instrument.StartRun();
            Assert.True(complete.WaitOne(20000), "run did not complete");
        }
        finally
        {
            // Detaching in finally stops later run-state changes from reaching this test's event.
            Instrument.RunStateChanged -= changed;
        }
    }

    [Fact]
    public void AResultReadFromThePlateFileGivesTheUnknownsConcentrations()
    {
        RunOnSimulator(LinearPlate(), LinearAssay());

        // Saved as the main form saves a finished run, then analysed on the Results tab.
        string dir = ResultsFolder();
        // The run's protocol list is written under the status's results file name.
        XMLUtility.SerializeData(Path.Combine(dir, Instrument.Status.ResultsFilename + ".xml"), Instrument.PList);
        ResultsTabPanel tab = new ResultsTabPanel(new Form());
        tab.DisplayFirstFile(true);
        ResultsHeader header = Field<ResultsHeader>(tab, "header");
        Assert.Equal("LinearAssay", header.Protocol.GetCurrProtocolSerobj().Label);
        Instrument.CurrentStatus.RunState = RunState.Ready;
        Press(header, "cmdAnalysis_Action");

        // Slope 200 and intercept 100 come from the standards' 105 + 200c less the blanks' 5.
        Assert.Equal(200.0, (double)Instrument.CFAnalysis.SolutionVector[0], 3);
        Assert.Equal(100.0, (double)Instrument.CFAnalysis.SolutionVector[1], 3);
        float[] expected = { 3, 3, 10, 10, 10, 10, 12, 12 };
        ProtocolSerializable step = header.Protocol.GetCurrProtocolSerobj();
        for (int i = 0; i < expected.Length; i++)
            Assert.Equal(expected[i], Convert.ToSingle(step.WellList.Find(w => w.WellLabel == "B" + (i + 3)).AnalyzedValue[0]), 3);
        Press(header, "cmdAnalysis_Action");
        Press(header, "cmdAnalysis_Action");
    }
}
