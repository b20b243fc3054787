using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ExcelExport;
using Modulus;
using Modulus96.Instrument;
using UIControls;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

public class ExcelTests
{
    // A read step of a 96-well plate: well n (A1 = 1 ... H12 = 96) reads value(n, read).
    private static ProtocolSerializable Step(OperationType type, int reads, Func<int, int, float> value)
    {
        ProtocolSerializable step = new ProtocolSerializable();
        step.Label = "Excel test";
        step.Type = type;
        step.RunCount = reads;
        step.StartTimes.Add("10:00:00");
        for (int n = 1; n <= 96; n++)
        {
            WellDetails wd = new WellDetails();
            wd.WellLabel = (char)('A' + (n - 1) / 12) + ((n - 1) % 12 + 1).ToString();
            wd.RunNumber = reads;
            wd.Result = new ArrayList();
            for (int read = 0; read < reads; read++)
            {
                wd.Result.Add(value(n, read));
                wd.StartTime.Add("10:00:1" + read);
            }
            step.WellList.Add(wd);
        }
        return step;
    }

    // The result file read back and exported as ResultsHeader.RunExcelExport does it: a new
    // workbook of one sheet, and of any sheets named here, handed to ExcelResult.
    private static Excel.Workbook Export(List<ProtocolSerializable> steps, string ratioType, params string[] sheets)
    {
        string file = Path.Combine(Path.GetTempPath(), "excel-" + Guid.NewGuid().ToString("N") + ".xml");
        XMLUtility.SerializeData(file, steps);
        Protocol result = new Protocol();
        string msg;
        result.ReadDataFile(file, out msg);
        Assert.Equal("", msg);

        Excel.Application app = new Excel.ApplicationClass();
        Excel.Workbook wb = app.Workbooks.Add(Excel.XlWBATemplate.xlWBATWorksheet);
        foreach (string name in sheets)
            ((Excel.Worksheet)wb.Sheets.Add(Type.Missing, Type.Missing, 1, Type.Missing)).Name = name;
        new ExcelResult(wb, app).Init(result, file, ratioType);
        File.Delete(file);
        return wb;
    }

    private static object Cell(Excel.Workbook wb, string sheet, int row, int col)
    {
        return ((Excel.Range)((Excel.Worksheet)wb.Sheets[sheet]).Cells[row, col]).Value2;
    }

    [Fact]
    public void LuminescenceResultIsExportedToPlateStepAndNotesSheets()
    {
        ProtocolSerializable lumi = Step(OperationType.Luminescence, 1, (n, read) => 1000 + n);
        lumi.ExperimentNotes = "plate 7, day 2";
        Excel.Workbook wb = Export(new List<ProtocolSerializable> { lumi }, "Both Readings");

        Assert.Equal(4, wb.Sheets.Count);
        Assert.Equal("Excel test", Cell(wb, "Plate", 3, 2));
        Assert.Equal(1, Cell(wb, "Plate", 5, 2));
        // The plate grid: row letters in B, wells from C15 (A1) to N22 (H12)
        Assert.Equal("A", Cell(wb, "Plate", 15, 2));
        Assert.Equal("1001", Cell(wb, "Plate", 15, 3));
        Assert.Equal("1096", Cell(wb, "Plate", 22, 14));
        // The step sheet: one row per well from row 7
        Assert.Equal("Read 1", Cell(wb, "Step1", 5, 2));
        Assert.Equal("A1", Cell(wb, "Step1", 7, 1));
        Assert.Equal("1001", Cell(wb, "Step1", 7, 2));
        Assert.Equal("H12", Cell(wb, "Step1", 102, 1));
        Assert.Equal("1096", Cell(wb, "Step1", 102, 2));
        Assert.Equal("plate 7, day 2", Cell(wb, "Notes", 3, 1));

        // Sheets that the workbook already holds are written as new ones would be.
        Assert.Equal("1096", Cell(Export(new List<ProtocolSerializable> { lumi }, "Both Readings", "Step1"), "Step1", 102, 2));
        Assert.Equal("1096", Cell(Export(new List<ProtocolSerializable> { lumi }, "Both Readings", "Plate"), "Plate", 22, 14));
    }

    [Fact]
    public void LoopedStepsAreConsolidatedWithTheirWellLabels()
    {
        // Three steps run twice: step s of loop l reads 100 * (3 * l + s) + n
        List<ProtocolSerializable> steps = new List<ProtocolSerializable>();
        for (int i = 0; i < 6; i++)
        {
            ProtocolSerializable step = Step(OperationType.Luminescence, 1, (n, read) => 100 * (i + 1) + n);
            step.LoopCount = 2;
            step.ScriptCount = 3;
            steps.Add(step);
        }
        Excel.Workbook wb = Export(steps, "Both Readings");

        for (int s = 1; s <= 3; s++)
        {
            string sheet = "Step" + s + " Consolidated";
            Assert.Equal("A1", Cell(wb, sheet, 7, 1));
            Assert.Equal((100 * s + 1).ToString(), Cell(wb, sheet, 7, 2));
            Assert.Equal((100 * (s + 3) + 1).ToString(), Cell(wb, sheet, 7, 3));
        }
    }

    [Fact]
    public void TwoWavelengthRatioSubtractsTheBlankAverages()
    {
        // 405 nm reads 0.5 + n/100, 690 nm a quarter of that; H11 and H12 are blanks of 0.1 and 0.05
        ProtocolSerializable abs = Step(OperationType.Absorbance, 1, (n, read) => 0.5f + n / 100f);
        abs.SetWavelengthCount(InjectorID.NONE, 2);
        abs.WaveLength1 = new string[] { "405", "" };
        abs.WaveLength2 = new string[] { "B", "690" };
        foreach (WellDetails wd in abs.WellList)
        {
            float first = (float)wd.Result[0];
            if (wd.WellLabel == "H11" || wd.WellLabel == "H12")
            {
                first = 0.1f;
                wd.SelectState = SelectState.BLANK;
            }
            wd.OD.Add(first);
            wd.OD.Add(first / 4);
            wd.StartTime.Add("10:00:20");
        }
        Excel.Workbook wb = Export(new List<ProtocolSerializable> { abs }, "Read1 - Read2");

        // Read 1 at both wavelengths, then the ratio grid from row 37
        Assert.Equal("Wavelength 405", Cell(wb, "Plate", 13, 3));
        Assert.Equal("Read1 - Read2", Cell(wb, "Plate", 35, 3));
        // A1: (0.51 - 0.1) - (0.1275 - 0.025)
        Assert.Equal(0.3075, double.Parse((string)Cell(wb, "Plate", 37, 3)), 5);
        Assert.Equal("0", Cell(wb, "Plate", 44, 13));
    }

    [Fact]
    public void TwoWavelengthReadOfTheInstrumentIsExportedBeforeItsAnalysis()
    {
        ProtocolSerializable ps = new ProtocolSerializable();
        ps.Label = "Excel test";
        ps.Type = OperationType.Absorbance;
        ps.WellMap = "11" + new string('0', 94);
        ps.WaveLengthCount[0] = 2;
        ps.WaveLength1 = new[] { "405", "" };
        ps.WaveLength2 = new[] { "B", "620" };
        WellDetails unknown = new WellDetails();
        unknown.WellLabel = "A1";
        unknown.IsAssigned = true;
        unknown.SelectState = SelectState.UNKNOWN;
        unknown.StandardReplicateGroupId = "UNK01";
        ps.WellList.Add(unknown);
        ResultsTests.RunOnSimulator("A1 ABS405=0.512 ABS620=0.047\nA2 ABS405=1.25 ABS620=0.1\n", ps);
        Excel.Workbook wb = Export(Instrument.PList, "Both Readings");

        // Both wavelengths' columns of read 1, each under its start time
        Assert.Equal("0.512", Cell(wb, "Step1", 7, 2));
        Assert.Equal("0.047", Cell(wb, "Step1", 7, 3));
        Assert.Equal(Instrument.PList[0].WellList[0].StartTime[1].ToString(), Cell(wb, "Step1", 6, 3));
        // The unknown, not analysed yet, has no concentration at either wavelength
        Assert.Equal("n/a", Cell(wb, "Analysis", 22, 3));
        Assert.Equal("n/a", Cell(wb, "Analysis", 33, 3));
    }

    [Fact]
    public void LinearFitIsExportedWithItsCoefficientsAndTheGroupsCV()
    {
        Protocol result = ResultsTests.MakeResult("Linear Fit", c => 10 + 3 * c);
        // The 16 ng/ml pair reads 2 either side of its mean (5 + 58)
        result.ProtocolList[0].WellList[10].Result[0] = 61f;
        result.ProtocolList[0].WellList[11].Result[0] = 65f;
        foreach (WellDetails wd in result.ProtocolList[0].WellList)
            wd.StartTime.Add("10:00:00");
        Instrument.CalculateCFData(result, 0, 0);
        Excel.Workbook wb = Export(result.ProtocolList, "Both Readings");

        Assert.Equal("y = A*x + B", Cell(wb, "Analysis", 2, 5));
        Assert.Equal(3.0, double.Parse((string)Cell(wb, "Analysis", 3, 5)), 6);
        Assert.Equal(10.0, double.Parse((string)Cell(wb, "Analysis", 4, 5)), 6);
        // 2.83 over 58, shown in percent
        Assert.Equal("STD16", Cell(wb, "Step1_average", 10, 2));
        // The averaged raw reading (blank included), and the blank's own average
        Assert.Equal("63", Cell(wb, "Step1_average", 10, 3));
        Assert.Equal("blank", Cell(wb, "Step1_average", 16, 2));
        Assert.Equal("5", Cell(wb, "Step1_average", 16, 3));
        Assert.Equal(string.Format("{0:p2}", 0.0488f), Cell(wb, "Step1_average", 10, 7));
    }

    [Fact]
    public void ExportWithoutExcelInstalledShowsTheProgramsMessage()
    {
        // Mono keeps the registry's classes root in its machine store: an empty one has no
        // Excel.Application key (the stand-in's install step is what adds it).
        string registry = Path.Combine(Path.GetTempPath(), "excel-registry-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(registry);
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);
        ResultsTabPanel tab = new ResultsTabPanel(new Form());
        ResultsHeader header = (ResultsHeader)typeof(ResultsTabPanel).GetField("header", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tab);

        // The message dialog is modal: its loop goes idle once the dialog shows, and the idle
        // handler reads and closes it.
        List<DialogFrm> shown = new List<DialogFrm>();
        EventHandler closer = delegate
        {
            foreach (DialogFrm dialog in Application.OpenForms.OfType<DialogFrm>().Where(f => f.Visible && !shown.Contains(f)).ToList())
            {
                shown.Add(dialog);
                dialog.DialogControl.ForceClose();
            }
        };
        Application.Idle += closer;
        typeof(ResultsHeader).GetMethod("cmdExcelReport_Action", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(header, new object[] { null, EventArgs.Empty });
        Application.Idle -= closer;

        Assert.Equal(new string[] { "Microsoft Excel has to be installed to use this feature." }, shown.Select(f => f.DialogControl.MessageLabel.Text));
    }
}
