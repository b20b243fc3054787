/*
 * Drives the static Instrument against its simulator from start to end of a run. Connect writes a
 * fresh configuration folder holding the simulator settings and, when a test wants one, a plate
 * file. It then saves the port, initializes the instrument and waits for Ready. Open loads
 * protocol steps into the script and StartRun runs them. Meanwhile a Recorder collects the
 * RunState sequence from RunStateChanged and signals at Complete, so a test can block until the
 * run ends and then check Instrument.Status and the result protocols in PList. Because Instrument
 * is static, each test initializes it again from its own folder, and each Recorder must be
 * disposed to unhook its handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Modulus96.Instrument;
using Modulus96.LLC.Client;
using Xunit;

public class InstrumentTests
{
    /// <summary>
    /// Format template in which Connect fills {0} with the tick length in milliseconds. The modules
    /// listed are the ones the first test expects to be available, and the three filters give
    /// indices 0 to 2 in the order listed.
    /// </summary>
    private const string Settings =
        "<Simulator>\n" +
        "  <Instrument sn=\"M96-4711\" />\n" +
        "  <Controller fw_id=\"LLC-S\" fw_rev=\"2.3\" fp_rev=\"7\" nv_rev=\"4\" loader=\"1.9\" />\n" +
        "  <Luminescence sn=\"LUM-18\" />\n" +
        "  <Fluorescence hsn=\"FH-3\" fsn=\"FS-9\" fsg=\"Blue\" />\n" +
        "  <Absorbance sn=\"ABS-5\" filters=\"405,450,620\" />\n" +
        "  <Heater />\n" +
        "  <Timing tick_ms=\"{0}\" seconds_per_tick=\"30\" pmt_warmup_s=\"1\" />\n" +
        "</Simulator>\n";

    /// <summary>
    /// Run states and status errors as the program's handlers see them.
    /// </summary>
    private class Recorder : IDisposable
    {
        /// <summary>
        /// Filled from the event handler, so Changed locks it; tests read it only once the awaited
        /// state has been reached.
        /// </summary>
        public List<RunState> States = new List<RunState>();
        /// <summary>
        /// Set at Complete and never reset, so a Recorder serves a single run.
        /// </summary>
        public ManualResetEvent Completed = new ManualResetEvent(false);

        public Recorder()
        {
            // The event is static, so this handler stays hooked across tests until Dispose removes
            // it.
            Instrument.RunStateChanged += Changed;
        }

        private void Changed(object sender, EventArgs e)
        {
            // Records the status state current when the event is handled.
            lock (States) States.Add(Instrument.Status.RunState);
            if (Instrument.Status.RunState == RunState.Complete)
                Completed.Set();
        }

        public void WaitComplete()
        {
            // Fails the test with a message instead of hanging when Complete is not seen within 20
            // seconds.
            Assert.True(Completed.WaitOne(20000), "run did not complete");
        }

        public void Dispose()
        {
            Instrument.RunStateChanged -= Changed;
        }
    }

    /// <summary>
    /// A fresh configuration folder with the simulator's settings and plate file (plate null for
    /// none), the port saved, and the instrument initialized and connected.
    /// </summary>
    private static string Connect(string plate, int tickMs = 1, string port = "USB")
    {
        // A new GUID for each call keeps each test's settings and plate apart, even though
        // ConfigSettings and Instrument are static.
        string config = Path.Combine(Path.GetTempPath(), "instrument-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(config, "Simulator"));
        // tickMs fills the {0} of Settings; the stop test passes 20 so the run lasts long enough
        // to be stopped midway.
        File.WriteAllText(Path.Combine(config, "Simulator", "Simulator.xml"), string.Format(Settings, tickMs));
        if (plate != null)
            File.WriteAllText(Path.Combine(config, "Simulator", "Plate.txt"), plate);
        // ConfigPath must be set before Load, and the port must be saved before Initialize,
        // because Initialize acts on the saved port.
        ConfigSettings.ConfigPath = config;
        ConfigSettings.Application.Load();
        ConfigSettings.Application.SetValue("Communications", "SerialPort", port);
        ConfigSettings.Application.Save();
        Instrument.Initialize();
        // With port None the instrument stays Idle, so waiting for Ready would only time out.
        if (port != "None")
            WaitFor(() => Instrument.Status.RunState == RunState.Ready);
        return config;
    }

    private static void WaitFor(Func<bool> condition)
    {
        // Polls every 5 ms for up to 20 seconds and fails with "timed out" rather than blocking
        // the test run.
        DateTime end = DateTime.Now.AddSeconds(20);
        while (!condition())
        {
            Assert.True(DateTime.Now < end, "timed out");
            Thread.Sleep(5);
        }
    }

    /// <summary>
    /// Makes the open protocol the given steps.
    /// </summary>
    private static void Open(params ProtocolSerializable[] steps)
    {
        // Replaces the whole script and points the current protocol at its first step, so StartRun
        // begins at step 0.
        Instrument.ProtocolFiles.Script.Clear();
        foreach (ProtocolSerializable ps in steps)
        {
            Protocol protocol = new Protocol();
            protocol.SetCurrProtocolSerobj(ps);
            Instrument.ProtocolFiles.Script.Add(protocol);
        }
        Instrument.CurrentInfo.ProtocolIndex = 0;
    }

    private static ProtocolSerializable Step(OperationType type, string map)
    {
        ProtocolSerializable ps = new ProtocolSerializable();
        ps.Label = "Test";
        ps.Type = type;
        ps.WellMap = map;
        return ps;
    }

    /// <summary>
    /// Builds a 96-character map of '0' with a '1' at each given index; for example, Wells(0, 14)
    /// marks A1 and B3.
    /// </summary>
    private static string Wells(params int[] wells)
    {
        char[] map = new string('0', 96).ToCharArray();
        foreach (int well in wells)
            map[well] = '1';
        return new string(map);
    }

    private static string Label(int well)
    {
        // Turns a well index into a row letter and a 1-based column: for 14, the row is 14 / 12 =
        // 1, giving 'B', and the column is 14 % 12 + 1 = 3, so the label is B3; 95 gives H12.
        return ((char)('A' + well / 12)).ToString() + (well % 12 + 1);
    }

    [Fact]
    public void InitializeConnectsOnUsbAndReportsTheSimulatorsModules()
    {
        using (Recorder recorder = new Recorder())
        {
            Connect(null);
            // Initialize passes through Initializing and then Connected before reaching Ready.
            Assert.Equal(new[] { RunState.Initializing, RunState.Connected, RunState.Ready }, recorder.States.ToArray());
        }
        Assert.True(Instrument.CheckConnected());
        Assert.Null(Instrument.Status.Error);
        // Modules in the settings are available, the others not
        Assert.True(Instrument.Status.LumoAvailable && Instrument.Status.FluoroAvailable && Instrument.Status.AbsAvailable);
        Assert.True(Instrument.Status.HeaterAvailable);
        Assert.False(Instrument.Status.Injector1Available || Instrument.Status.Injector2Available);
        Assert.Equal(PMTState.Activated, Instrument.Status.PMTState);
        // Filter indices follow the order of the filters attribute: 620 is third, so it is index
        // 2, and 540 is absent, so it gives -1.
        Assert.Equal(2, Instrument.AbsFilterIndex(620));
        Assert.Equal(-1, Instrument.AbsFilterIndex(540));
    }

    [Fact]
    public void PortNoneLeavesTheInstrumentIdleUnlessTheSimulatorIsOn()
    {
        Connect(null, port: "None");
        Assert.Equal(RunState.Idle, Instrument.Status.RunState);
        // The exact text Form1.InstrumentStatusHandler matches
        Assert.Equal("No port selected", Instrument.Status.Error.Message);
        Assert.False(Instrument.CheckConnected());
        // With no connection made there is no instrument configuration, so Config stays null.
        Assert.Null(Instrument.Config);

        // With the Simulator switch of the Advanced panel on (Form1.chkSimulator_CheckStateChanged)
        // the simulated instrument connects whatever the port
        string stick = Path.Combine(Path.GetTempPath(), "instrument-stick-" + Guid.NewGuid().ToString("N"));
        // FlashSettings.Advanced is loaded after FlashDrive points here, so the Simulator switch
        // is saved in this temporary folder.
        Directory.CreateDirectory(stick);
        ConfigSettings.Application.SetValue("UserInterface", "FlashDrive", stick);
        FlashSettings.Advanced.Load();
        FlashSettings.Advanced.SetValue("Advanced", "Simulator", true);
        FlashSettings.Advanced.Save();
        try
        {
            Instrument.Initialize();
            WaitFor(() => Instrument.Status.RunState == RunState.Ready);
            // The serial number from Simulator.xml shows that the simulator's configuration was
            // read.
            Assert.Equal("M96-4711", Instrument.Config.Instrument.sn);
        }
        finally
        {
            // Removes the stick folder, and with it the saved Simulator switch, even when the wait
            // above fails.
            Directory.Delete(stick, true);
        }
    }

    [Fact]
    public void LuminescenceReadRunsThroughTheStatesAndFillsPListFromThePlateFile()
    {
        // Well i reads 1000 + 37 i; H12 reads 0, which the luminescence limit raises to 1
        string plate = "# test plate\n" + string.Join("\n", Enumerable.Range(0, 96).Select(i =>
            Label(i) + " LUM=" + (i == 95 ? 0 : 1000 + 37 * i) + " ABS405=9"));
        // In the plate file each line gives a well label and its readings, and a line starting
        // with # is accepted. Only LUM matters to a luminescence step.
        Connect(plate);
        Open(Step(OperationType.Luminescence, new string('1', 96)));
        using (Recorder recorder = new Recorder())
        {
            Instrument.StartRun();
            recorder.WaitComplete();
            // No state is recorded before Running: the run goes straight to Running, then
            // Finishing, then Complete.
            Assert.Equal(new[] { RunState.Running, RunState.Finishing, RunState.Complete }, recorder.States.ToArray());
        }
        Assert.Null(Instrument.Status.Error);
        Assert.True(Instrument.Status.IsValidResult);
        // SuspendSerialization is cleared again once the run has completed.
        Assert.False(Instrument.SuspendSerialization);
        Assert.Equal(0, Instrument.Status.TimeRemaining);
        Assert.Equal((int)RunError.Success, Instrument.Status.RunError);

        // A single step gives a single results protocol in PList.
        ProtocolSerializable result = Instrument.PList.Single();
        Assert.Equal((int)RunError.Success, result.Result);
        Assert.Equal("SN: M96-4711", result.InstrumentSN);
        Assert.Equal(96, result.WellList.Count);
        for (int i = 0; i < 96; i++)
        {
            WellDetails well = result.WellList.Single(w => w.WellLabel == Label(i));
            // Each well holds one float reading: for i = 2 that is 1000 + 37 × 2 = 1074, while
            // H12's 0 is raised to 1.
            Assert.Equal(new object[] { i == 95 ? 1f : 1000f + 37 * i }, well.Result.ToArray());
            // A luminescence read leaves OD empty, even though the plate also gives ABS405 for
            // every well.
            Assert.Empty(well.OD);
        }
        // Form1 reads the well map of the results protocol at Finishing; the protocol itself
        // keeps no readings
        Assert.Equal(new string('1', 96), Instrument.Results.ResultsProtocol.GetCurrProtocolSerobj().WellMap);
        Assert.Empty(((Protocol)Instrument.ProtocolFiles.Script[0]).GetCurrProtocolSerobj().WellList);
    }

    [Fact]
    public void KineticReadGivesOneValuePerRead()
    {
        // A1 has three values for the three kinetic reads, and A2 has only one.
        Connect("A1 LUM=100,250,400\nA2 LUM=7\n");
        ProtocolSerializable ps = Step(OperationType.Luminescence, Wells(0, 1));
        ps.Kinetics = true;
        ps.KineticCount = 3;
        // KineticIntTime of 2 is the interval between reads, which shows in the start times
        // checked below.
        ps.KineticIntTime = 2;
        Open(ps);
        using (Recorder recorder = new Recorder())
        {
            Instrument.StartRun();
            recorder.WaitComplete();
        }
        ProtocolSerializable result = Instrument.PList[0];
        Assert.Equal(new object[] { 100f, 250f, 400f }, result.WellList.Single(w => w.WellLabel == "A1").Result.ToArray());
        // A list shorter than the reads repeats its last value
        Assert.Equal(new object[] { 7f, 7f, 7f }, result.WellList.Single(w => w.WellLabel == "A2").Result.ToArray());
        // RunNumber counts the reads taken, 3 here.
        Assert.Equal(3, result.WellList[0].RunNumber);
        Assert.Equal(3, result.StartTimes.Count);
        // Consecutive start times differ by the 2-second interval set above.
        Assert.Equal(2f, (float)result.StartTimes[1] - (float)result.StartTimes[0]);
    }

    [Fact]
    public void TwoWavelengthAbsorbanceReadGivesBothODs()
    {
        string config = Connect("A1 ABS405=0.512 ABS620=0.047\nB3 ABS405=1.25 ABS620=0.1\n");
        ProtocolSerializable ps = Step(OperationType.Absorbance, Wells(0, 14));
        // WaveLengthCount[0] = 2 asks for a two-wavelength read in the first entry of the
        // per-entry wavelength arrays.
        ps.WaveLengthCount[0] = 2;
        ps.WaveLength1 = new[] { "405", "" };
        ps.WaveLength2 = new[] { "B", "620" };
        Open(ps);
        using (Recorder recorder = new Recorder())
        {
            Instrument.StartRun();
            recorder.WaitComplete();
        }
        ProtocolSerializable result = Instrument.PList[0];
        // The first wavelength's reads come first, as COMProtocol.GetWellData reads them
        Assert.Equal(new object[] { 0.512f, 0.047f }, result.WellList.Single(w => w.WellLabel == "A1").OD.ToArray());
        Assert.Equal(new object[] { 1.25f, 0.1f }, result.WellList.Single(w => w.WellLabel == "B3").OD.ToArray());

        // Saved as Form1 saves a finished run, the result file reads back both wavelengths
        string file = Path.Combine(config, "result.xml");
        XMLUtility.SerializeData(file, Instrument.PList);
        COMProtocol report = new COMProtocol();
        // ReadResultFile returns 0 once the saved PList has been read back.
        Assert.Equal(0, report.ReadResultFile(file));
        // The arguments are step index, well label and reading index; the results compare as
        // strings made by float.ToString, and index 1 gives the second wavelength's OD.
        Assert.Equal(0.512f.ToString(), report.GetIndividualWellData(0, "A1", 0));
        Assert.Equal(0.047f.ToString(), report.GetIndividualWellData(0, "A1", 1));
    }

    [Fact]
    public void StoppingARunEndsItWithUserStop()
    {
        // A tick of 20 ms over 96 fluorescence wells makes the run long enough to stop while it is
        // Running.
        Connect(string.Join("\n", Enumerable.Range(0, 96).Select(i => Label(i) + " FLU=50")), tickMs: 20);
        Open(Step(OperationType.Fluorescence, new string('1', 96)));
        using (Recorder recorder = new Recorder())
        {
            Instrument.StartRun();
            WaitFor(() => Instrument.Status.RunState == RunState.Running);
            // Setting the temperature during a run throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => Instrument.SetTemperature(30));
            // A stopped run still passes through Finishing to Complete, as a normal end does.
            Instrument.StopAction();
            recorder.WaitComplete();
            Assert.Equal(new[] { RunState.Running, RunState.Finishing, RunState.Complete }, recorder.States.ToArray());
        }
        Assert.Equal((int)RunError.UserStop, Instrument.Status.RunError);
        Assert.Equal((int)RunError.UserStop, Instrument.PList[0].Result);
        // Stopped before the last well
        Assert.True(Instrument.PList[0].WellList.Count(w => w.Result.Count == 1) < 96);
    }

    [Fact]
    public void StartProblemsReachTheStatusError()
    {
        // No plate file: nothing runs and Form1 gets its "No plate detected"
        string config = Connect(null);
        Open(Step(OperationType.Luminescence, Wells(0)));
        using (Recorder recorder = new Recorder())
        {
            Instrument.StartRun();
            Assert.Empty(recorder.States);
        }
        Assert.Equal("No plate detected", Instrument.Status.Error.Message);
        Assert.Equal(RunState.Ready, Instrument.Status.RunState);
        Assert.False(Instrument.Status.Plate);

        // A plate without a reading for a well in the map: the run ends with the instrument's
        // error code, whose text InstrumentErrorException gives
        File.WriteAllText(Path.Combine(config, "Simulator", "Plate.txt"), "A1 LUM=5\n");
        // ClearError removes the earlier "No plate detected" error before the next start.
        Instrument.ClearError();
        Open(Step(OperationType.Luminescence, Wells(0, 1)));
        using (Recorder recorder = new Recorder())
        {
            Instrument.StartRun();
            recorder.WaitComplete();
        }
        Assert.IsType<InstrumentErrorException>(Instrument.Status.Error);
        // RunError holds the controller's no-reading code here, rather than a RunError value.
        Assert.Equal(Controller.ErrorNoReading, Instrument.Status.RunError);
        Assert.Equal(new InstrumentErrorException(Controller.ErrorNoReading).Message, Instrument.Status.Error.Message);
        // Wells read before the missing one keep their readings, so A1 still has its 5.
        Assert.Equal(new object[] { 5f }, Instrument.PList[0].WellList.Single(w => w.WellLabel == "A1").Result.ToArray());
    }
}
