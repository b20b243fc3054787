/*
 * Tests the program's groundwork: settings files and the folder that plays the flash drive,
 * reading saved result files through the COM reader and through Protocol, SAT display of saturated
 * reads, opening and archiving protocol and result files, luminescence data limits, read-time
 * estimates and locale formatting. Each test builds its files in fresh temp folders from
 * NewFolder. Several tests set static settings such as ConfigSettings.ConfigPath or the locale,
 * and those values stay set for later tests. WriteTwoStepResultFile builds the result file that
 * two tests read. WithMessageBoxesClosed closes the modal boxes raised by failing reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Modulus;
using Modulus96.Instrument;
using Modulus96.LLC.Client;
using Xunit;

// Windows Forms under mono runs one modal loop at a time: test classes that open modal forms
// (message boxes, dialogs) must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FoundationTests
{
    /// <summary>
    /// A GUID in the folder name makes every call's folder unique, so tests never see each other's
    /// files. The folders are not removed afterwards, except the stick folder, which its test
    /// deletes.
    /// </summary>
    private static string NewFolder(string name)
    {
        string dir = Path.Combine(Path.GetTempPath(), "foundation-" + name + "-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    [Fact]
    public void SettingsReadBackAsTheProgramCastsThem()
    {
        string configDir = NewFolder("config");
        // Loading from an empty folder starts the test from default settings; the path stays set
        // for later tests.
        ConfigSettings.ConfigPath = configDir;
        ConfigSettings.Application.Load();
        // App.Main saves the chosen locale as an int and reads it back at the next start as a string
        ConfigSettings.Application.SetValue(AppConstants.LocaleSettingsNode, AppConstants.SelectedLocaleNode, 3082);
        ConfigSettings.Application.Save();
        ConfigSettings.Application.Load();
        // After Save and Load the value comes back as a string. Casting it straight to int would
        // throw, so it is parsed instead.
        Assert.Equal(3082, int.Parse((string)ConfigSettings.Application.GetValue(AppConstants.LocaleSettingsNode, AppConstants.SelectedLocaleNode, "")));
        Assert.True(RegionalSettings.IsLocaleSupported(3082));

        // A folder named in the settings plays the USB stick, and its flash settings switch on the
        // service mode (ServiceTabPanel.cs:75-76)
        string stick = NewFolder("stick");
        // The stick is detected without a Save, so the in-memory setting together with an existing
        // folder is enough.
        ConfigSettings.Application.SetValue("UserInterface", "FlashDrive", stick);
        Assert.True(FlashDrive.Detected);
        FlashSettings.Advanced.Load();
        // A new stick has no FlashSettings.xml yet, so Enabled falls back to the default of false.
        Assert.False((bool)FlashSettings.Advanced.GetValue("Advanced", "Enabled", false));
        FlashSettings.Advanced.SetValue("Advanced", "Enabled", true);
        FlashSettings.Advanced.Save();
        FlashSettings.Advanced.Load();
        Assert.True((bool)FlashSettings.Advanced.GetValue("Advanced", "Enabled", false));
        Assert.True(File.Exists(Path.Combine(stick, "FlashSettings.xml")));
        Directory.Delete(stick, true);
        // Deleting the folder is enough to make Detected false again.
        Assert.False(FlashDrive.Detected);
        // Reloading drops the unsaved FlashDrive entry, so later tests see no stick.
        ConfigSettings.Application.Load();
    }
    /// <summary>
    /// Any well whose state is not NONE counts as assigned. Each value in reads becomes one Result
    /// entry, RunNumber stays 1, and the start time is built from the label's digits: "A2" gives
    /// "00:00:02".
    /// </summary>
    private static WellDetails Well(string label, SelectState state, string group, float concDil, float analyzed, params float[] reads)
    {
        WellDetails wd = new WellDetails();
        wd.WellLabel = label;
        wd.SelectState = state;
        wd.IsAssigned = state != SelectState.NONE;
        wd.StandardReplicateGroupId = group;
        wd.ConcDil = concDil;
        wd.RunNumber = 1;
        wd.Result = new ArrayList();
        foreach (float r in reads)
            wd.Result.Add(r);
        wd.AnalyzedValue.Add(analyzed);
        wd.StartTime.Add("00:00:0" + label.Substring(1));
        return wd;
    }

    // A run of two steps as the instrument saves it: luminescence with injector 1 and a linear
    // fit over standards, a blank and an unknown; then absorbance at 405 nm and a custom 690 nm.
    private static string WriteTwoStepResultFile(string dir)
    {
        ProtocolSerializable lum = new ProtocolSerializable();
        lum.Label = "Two step";
        lum.Type = OperationType.Luminescence;
        lum.Inject[0] = true;
        lum.Volume[0] = 50;
        lum.Delay[0] = 2;
        lum.CurveFit = "Linear Fit";
        lum.Units = "ng/ml";
        // The order of the coefficients matters: GetCoeff(0, -1, 1) later reads back the second
        // one, 100.
        lum.CFCoeff.Add(0.5);
        lum.CFCoeff.Add(100.0);
        lum.r2Value.Add(0.998);
        lum.StartTimes.Add("10:00:00");
        lum.ExperimentNotes = "two step test";
        lum.WellList.Add(Well("A1", SelectState.STANDARD, "STD01", 10, 10.1f, 1100));
        lum.WellList.Add(Well("A2", SelectState.STANDARD, "STD01", 10, 9.9f, 1120));
        lum.WellList.Add(Well("B1", SelectState.STANDARD, "STD02", 20, 20.3f, 2100));
        lum.WellList.Add(Well("C1", SelectState.BLANK, "blank", 0, -999, 90));
        lum.WellList.Add(Well("D1", SelectState.UNKNOWN, "UNK01", 1, 14, 1500));
        // 3e26 is above the luminescence saturation level, so E1 is shown as SAT.
        lum.WellList.Add(Well("E1", SelectState.NONE, "", 0, -999, 3e26f));
        // Only the first well carries AvgRawData and CV; Protocol reads them back for group STD01.
        lum.WellList[0].AvgRawData = 1110;
        lum.WellList[0].CVValue = 0.0127f;

        ProtocolSerializable abs = new ProtocolSerializable();
        abs.Type = OperationType.Absorbance;
        // With two wavelengths, each well's Result and OD hold the 405 nm read first and the 690
        // nm read second.
        abs.SetWavelengthCount(InjectorID.NONE, 2);
        abs.WaveLength1 = new string[] { "405", "" };
        abs.WaveLength2 = new string[] { "B", "690" };
        abs.StartTimes.Add("10:05:00");
        WellDetails a1 = Well("A1", SelectState.NONE, "", 0, -999, 0.5f, 0.1f);
        a1.OD.AddRange(new float[] { 0.5f, 0.1f });
        // A2's first read of 2e8 is above the absorbance saturation level.
        WellDetails a2 = Well("A2", SelectState.NONE, "", 0, -999, 2e8f, 0.2f);
        a2.OD.AddRange(new float[] { 2e8f, 0.2f });
        abs.WellList.Add(a1);
        abs.WellList.Add(a2);

        string file = Path.Combine(dir, "TwoStep.xml");
        // The steps are saved in this order, so queries use step index 0 for luminescence and 1
        // for absorbance.
        XMLUtility.SerializeData(file, new List<ProtocolSerializable> { lum, abs });
        return file;
    }

    [Fact]
    public void ResultFileIsReadForReports()
    {
        string dir = NewFolder("results");
        string file = WriteTwoStepResultFile(dir);

        // ReadResultFile returns 0 when the file is read.
        ICOMProtocol com = new COMProtocol();
        Assert.Equal(0, com.ReadResultFile(file));
        Assert.Equal(2, com.ProtocolCount);
        Assert.Equal("Luminescence", com.GetProtocolType(0));
        Assert.Equal(new string[] { "A1", "A2", "B1", "C1", "D1", "E1" }, com.GetWellData(null, 0, 0, WellData.Label, false));
        Assert.Equal("1100", com.GetWellData(null, 0, 0, WellData.Result, false)[0]);
        // Distinct groups, "blank" after the others
        Assert.Equal(new string[] { "STD01", "STD02", "UNK01", "blank", null, null }, com.GetWellData(null, 0, 0, WellData.GroupId, true));
        // The sub-group list is padded with nulls up to the step's 6 wells.
        Assert.Equal(new string[] { "A1", "A2", null, null, null, null }, com.GetWellSubGroup(null, 0, "STD01", ""));
        // Standard A1 reports its nominal ConcDil of 10, not the analysed 10.1. Unknown D1 reports
        // its analysed 14, and blank C1 gives "n/a".
        Assert.Equal("10", com.GetIndividualWellConcentration(0, "A1", 0));
        Assert.Equal("14", com.GetIndividualWellConcentration(0, "D1", 0));
        Assert.Equal("n/a", com.GetIndividualWellConcentration(0, "C1", 0));
        // The luminescence step has a single read, so read index 1 gives an empty string.
        Assert.Equal("", com.GetIndividualWellConcentration(0, "A1", 1));
        Assert.Equal(2, com.GetCoeffCount(0));
        Assert.Equal("100", com.GetCoeff(0, -1, 1));
        Assert.Equal("0.998", com.GetR2Value(0, 0));
        Assert.Equal("Linear Fit", com.GetCurveFit(0));
        Assert.Equal("Luminescence, 50µl per well (Injector 1), 2sec, 1repeats, 96 well plate", com.GetLumiDetails(0));
        Assert.Equal("Absorbance, 405nm, B(690)nm, 96 well plate", com.GetAbsDetails(1));
        Assert.Equal("10:00:00", com.GetProtocolStartTime(0, 0));
        // Step 1's first well, A1, keeps the start time "00:00:01" that Well built from its label.
        Assert.Equal("00:00:01", com.GetStartTime(1, 0)[0]);
        Assert.Equal("two step test", com.GetExperimentNotes());
        // Second wavelength reads follow the first wavelength's
        Assert.Equal("0.1", com.GetWellData(null, 1, 1, WellData.Result, false)[0]);
        // Read index 1 of A2 is the second-wavelength value, 0.2.
        Assert.Equal("0.2", com.GetIndividualWellData(1, "A2", 1));

        // The program's own Protocol answers the same queries for the Excel report
        Protocol protocol = new Protocol();
        string msg;
        protocol.ReadDataFile(file, out msg);
        Assert.Equal("", msg);
        // Protocol's summary for the absorbance step must match the COM reader's details string
        // word for word.
        Assert.Equal(com.GetAbsDetails(1), protocol.GetSummaryForProtocolType(1, "Absorbance"));
        Assert.Equal(1110.0, protocol.GetAvgRawData(0, "STD01", ""));
        Assert.Equal(0.0127f, protocol.GetCV(0, "STD01"));
        Assert.Equal(new string[] { "A1", "A2", "B1", "C1", "D1", "E1" }, protocol.GetWellData(0, 0, WellData.WelllabelsforWritingresults, false, ""));

        // A missing or broken file gives -1 (after a message box, closed here)
        File.WriteAllText(Path.Combine(dir, "Broken.xml"), "<ArrayOfProtocolSerializable><Protocol");
        // The broken file is cut off inside a tag. Both it and the missing file return -1.
        Assert.Equal(-1, WithMessageBoxesClosed(() => com.ReadResultFile(Path.Combine(dir, "Missing.xml"))));
        Assert.Equal(-1, WithMessageBoxesClosed(() => com.ReadResultFile(Path.Combine(dir, "Broken.xml"))));
        // Protocol.ReadDataFile reports the same failure through msg.
        protocol.ReadDataFile(Path.Combine(dir, "Broken.xml"), out msg);
        Assert.NotEqual("", msg);
    }

    [Fact]
    public void SaturatedReadingsShowAsSAT()
    {
        ICOMProtocol com = new COMProtocol();
        Assert.Equal(0, com.ReadResultFile(WriteTwoStepResultFile(NewFolder("sat"))));
        // Luminescence saturates at 1e26, absorbance at 1e8
        Assert.Equal("SAT", com.GetWellData(null, 0, 0, WellData.Result, false)[5]);
        // Saturation also shows when a well is looked up by its label, and in its concentration,
        // even though E1's analysed value is -999.
        Assert.Equal("SAT", com.GetIndividualWellData(0, "E1", 0));
        Assert.Equal("SAT", com.GetIndividualWellConcentration(0, "E1", 0));
        // B1's 2100 is below saturation and shows as a plain number.
        Assert.Equal("2100", com.GetIndividualWellData(0, "B1", 0));
        // A1's 0.5 shows as a number while A2's 2e8 shows as SAT.
        Assert.Equal(new string[] { "0.5", "SAT" }, com.GetWellData(null, 1, 0, WellData.Result, false));
        Assert.Equal("SAT", com.GetIndividualWellData(1, "A2", 0));
    }

    [Fact]
    public void ProtocolFilesOpenSaveListDeleteAndArchive()
    {
        ProtocolFileManager files = new ProtocolFileManager();
        // Only user files go under DataPath; the factory protocol opens from beside the program.
        files.DataPath = NewFolder("data");

        // The factory default protocol shipped next to the program
        ProtocolInfo factory = new ProtocolInfo();
        factory.Category = ProtocolCat.Factory;
        factory.Name = "Protocol";
        files.OpenProtocol(factory);
        Assert.Single(files.Script);
        Assert.Equal("Protocol", files[0].GetCurrProtocolSerobj().Label);
        Assert.Equal(OperationType.Luminescence, files[0].GetCurrProtocolSerobj().Type);
        // All 96 wells of the factory protocol are mapped.
        Assert.Equal(96, files[0].WellMapTotal(0));

        // Saved as a user protocol under a new name, listed, read back and deleted
        Protocol mine = files[0];
        mine.GetCurrProtocolSerobj().Label = "My Read";
        mine.GetCurrProtocolSerobj().Kinetics = true;
        ProtocolInfo user = new ProtocolInfo();
        user.Name = "My Read";
        // The file takes ProtocolInfo.Name plus ".xml" as its name in the user protocol folder.
        Assert.True(files.SaveNewProtocol(mine, user));
        FileInfo[] listed = files.GetFiles(files.GetProtocolDirectory(user));
        Assert.Equal(new string[] { "My Read.xml" }, Array.ConvertAll(listed, f => f.Name));
        files.OpenProtocol(user);
        Assert.Equal("My Read", files[0].GetCurrProtocolSerobj().Label);
        Assert.True(files[0].GetCurrProtocolSerobj().Kinetics);
        // A protocol that has just been opened is unedited; changing KineticCount marks it edited.
        Assert.False(files[0].Edited);
        files[0].GetCurrProtocolSerobj().KineticCount = 10;
        Assert.True(files[0].Edited);
        listed[0].Delete();
        Assert.Empty(files.GetFiles(files.GetProtocolDirectory(user)));

        // Result folder limit: below 50 files nothing moves; at 50 the oldest goes to the archive
        DirectoryInfo data = files.GetDataDirectory();
        for (int i = 0; i < 50; i++)
        {
            string name = Path.Combine(data.FullName, "Run" + i + ".xml");
            File.WriteAllText(name, "");
            // Times are set an hour apart, and Run7 is set back to an hour before Run0. That makes
            // Run7 the oldest file although its name sorts in the middle.
            DateTime made = new DateTime(2024, 1, 1).AddHours(i == 7 ? -1 : i);
            File.SetCreationTime(name, made);
            File.SetLastWriteTime(name, made);
        }
        Results results = new Results();
        FileInfo[] sorted = results.GetDateSortedFiles(data.GetFiles("*.xml"));
        // The sorted list puts the newest first, Run49 at +49 h.
        Assert.Equal("Run49.xml", sorted[0].Name);
        // With 49 files the limit is not reached: the call returns false and all 50 files stay in
        // the data folder.
        Assert.False(files.TestResultFileLimit(sorted.Take(49).ToArray()));
        Assert.Equal(50, files.GetDataFiles().Length);
        // With all 50 files the call returns true and moves only the oldest file, by time, to the
        // archive.
        Assert.True(files.TestResultFileLimit(sorted));
        Assert.Equal(49, files.GetDataFiles().Length);
        Assert.Equal(new string[] { "Run7.xml" }, Array.ConvertAll(files.GetArchiveFiles(), f => f.Name));
    }

    [Fact]
    public void DataLimitsClampLuminescenceOnly()
    {
        // Instrument.Initialize reads these saved settings. Dispose in the finally block leaves
        // the instrument disconnected for later tests.
        ConfigSettings.ConfigPath = NewFolder("instrument");
        ConfigSettings.Application.Load();
        ConfigSettings.Application.SetValue("Communications", "SerialPort", "COM1");
        ConfigSettings.Application.Save();
        Instrument.Initialize();
        try
        {
            Protocol protocol = new Protocol();
            Results results = new Results();
            // CopyDataSet takes the protocol's step settings and stamps the serial number with an
            // "SN: " prefix.
            results.CopyDataSet(protocol);
            // The read is stamped with the connected instrument's serial number
            Assert.Equal("SN: " + Instrument.Config.Instrument.sn, results.InstrumentSN);
            Assert.Equal(protocol.GetCurrProtocolSerobj().DateRead, results.DateRead);

            // A luminescence read that is not kinetic raises 0 to 1 and passes 6e7 through
            // unchanged.
            Assert.Equal(1f, results.DataLimits(0f));
            Assert.Equal(6e7f, results.DataLimits(6e7f));
            protocol.GetCurrProtocolSerobj().Kinetics = true;
            results.CopyDataSet(protocol);
            // After Kinetics is switched on, the copy caps 6e7 at 5e7 and still raises -3 to 1.
            Assert.Equal(5e7f, results.DataLimits(6e7f));
            Assert.Equal(1f, results.DataLimits(-3f));
            protocol.GetCurrProtocolSerobj().Type = OperationType.Absorbance;
            results.CopyDataSet(protocol);
            // Absorbance values are not limited at either end: 0 stays 0 and 6e7 stays 6e7.
            Assert.Equal(0f, results.DataLimits(0f));
            Assert.Equal(6e7f, results.DataLimits(6e7f));
        }
        finally
        {
            Instrument.Dispose();
        }
    }

    [Fact]
    public void ReadTimingEstimates()
    {
        ReadTiming timing = new ReadTiming();
        Assert.Equal(40, timing.TotalSeconds(5, 2.5f, 30));
        float period = 10;
        // Warning raises the period to 22 through ref and returns true when 10 is below 20. A
        // period of 30 is left as it is and gives no warning.
        Assert.True(timing.Warning(ref period, 20));
        Assert.Equal(22f, period, 3);
        period = 30;
        Assert.False(timing.Warning(ref period, 20));
        Assert.Equal(30f, period);
        // Each time string starts with a space. 90000 s is exactly 25 h, so the zero minutes and
        // seconds are left out.
        Assert.Equal(" 1h 2m 5s", timing.TimeString(3725));
        Assert.Equal(" 25h", timing.TimeString(90000));
        Assert.Equal(" <1s", timing.TimeString(0));

        // One well (A1) read: moves from the home position (row 0, column 11) and back
        Protocol protocol = new Protocol();
        ProtocolSerializable ps = protocol.GetCurrProtocolSerobj();
        ps.WellMap = "1" + new string('0', 95);
        // PlateTime cuts its sum down to whole seconds: 10.5 gives 10, 11.6 gives 11 and 14.55
        // gives 14. Passing true leaves out the 1.1 s read of the 1 s integration.
        ps.IntegrationTime[0] = 1;
        Assert.Equal(10, timing.PlateTime(protocol, true));   // 2.5 + 2.75 + 2.5 + 2.75
        Assert.Equal(11, timing.PlateTime(protocol, false));  // + 1.1 s read
        ps.Type = OperationType.Fluorescence;
        Assert.Equal(14, timing.PlateTime(protocol, false));  // 2.5 + 4.8 + 1.75 + 2.5 + 2.75 + 0.25

        // Kinetic well time: readings times interval, plus 2 s, 1 s per 100 µl and the delay per injection
        ps.Type = OperationType.Luminescence;
        ps.KineticCount = 10;
        ps.KineticIntTime = 0.5f;
        // 10 reads at 0.5 s intervals give 5 s.
        Assert.Equal(5f, timing.WellTime(protocol), 3);
        ps.Inject[0] = true;
        ps.Volume[0] = 100;
        ps.Delay[0] = 1;
        // 5 s, plus 2 s for the injection, plus 1 s for 100 µl, plus the 1 s delay, gives 9 s.
        Assert.Equal(9f, timing.WellTime(protocol), 3);
        // 9 s of well time plus 10 s, the same figure PlateTime gave for A1 without its read.
        Assert.Equal(9 + 10, timing.KinPlateTime(protocol));
    }

    [Fact]
    public void LocaleChoiceAndSeparators()
    {
        // App.Main takes both Spanish sort orders; the Tools tab saves the LCID of the chosen name
        Assert.True(RegionalSettings.IsLocaleSupported(1034));
        // Only locales in the program's list are supported; 1041 is not among them.
        Assert.False(RegionalSettings.IsLocaleSupported(1041));
        Assert.Equal(3082, RegionalSettings.GetKey("Español"));
        Assert.Contains(RegionalSettings.GetApplicationDefaultLocaleLCID, RegionalSettings.AppLocales.Keys);

        ProtocolSerializable ps = new ProtocolSerializable();
        ps.Type = OperationType.Shaking;
        ps.ShakeTime = 30;
        ps.WellList.Add(Well("A1", SelectState.STANDARD, "STD01", 1, 1, 1));
        // The extinction coefficient is stored as invariant text and formatted for the current
        // locale when it is read.
        ps.WellList[0].ExtCoeff = "0.05";
        string file = Path.Combine(NewFolder("locale"), "Shake.xml");
        XMLUtility.SerializeData(file, new List<ProtocolSerializable> { ps });
        ICOMProtocol com = new COMProtocol();
        com.ReadResultFile(file);
        try
        {
            // Under 1031 the decimal separator is a comma and the shaking summary is joined with
            // semicolons.
            RegionalSettings.SetLoacleVariables(1031);
            Assert.Equal(1031, RegionalSettings.ApplicationCurrentLocaleLCID);
            Assert.Equal("Shaking; 30secs; Low; Linear", com.GetShakingDetails(0));
            Assert.Equal("0,05", com.GetExtCoeff(0, "STD01"));
        }
        finally
        {
            // Restoring 1033 in finally stops a failed assert from leaving the German locale in
            // place for other tests.
            RegionalSettings.SetLoacleVariables(1033);
        }
        Assert.Equal("Shaking, 30secs, Low, Linear", com.GetShakingDetails(0));
    }

    // ReadResultFile reports a failure in a modal message box; a timer on the same thread closes it.
    private static int WithMessageBoxesClosed(Func<int> call)
    {
        // A Forms timer ticks through this thread's message loop, so it still fires while the
        // modal box runs its own loop. Every 200 ms it closes every open form, not only message
        // boxes.
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        timer.Interval = 200;
        timer.Tick += delegate
        {
            foreach (Form form in new List<Form>(Application.OpenForms.Cast<Form>()))
                form.Close();
        };
        timer.Start();
        // The timer is stopped and disposed even when call throws, so it cannot close forms in
        // later tests.
        try { return call(); }
        finally { timer.Stop(); timer.Dispose(); }
    }
}
