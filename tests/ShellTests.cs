/*
 * Drives the running program's windows through its controls and checks what they show and save.
 * ShellFixture writes a private config folder holding a simulator description, then starts the
 * program once through ProgramFixture. All ShellTests tests share that single program instance
 * through the class fixture and run their bodies through shell.Run. The tests reach private
 * controls and handlers by reflection (Field, Call, Press) and pump the WinForms message loop with
 * WaitFor and Dialogs so that timers and dialogs get to run. Because the instance is shared, tests
 * that change instrument status, settings or the stick folder put the old state back at their end
 * or in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Modulus;
using Modulus96.Instrument;
using Modulus96.LLC.Client;
using UIControls;
using Xunit;

using Help = Modulus96.Instrument.Help;

/// <summary>
/// The program as ProgramFixture starts it, with the simulated instrument of a Simulator.xml of
/// its own.
/// </summary>
public class ShellFixture : ProgramFixture
{
    /// <summary>
    /// A fresh temp folder per fixture, named with a GUID so repeated or parallel runs never share
    /// one; it is the config folder given to Start.
    /// </summary>
    public string Config;
    /// <summary>
    /// Sits inside Config but is not created here; tests create and delete it themselves to make a
    /// stick folder appear or vanish, and delete it again in finally.
    /// </summary>
    public string Stick;

    public ShellFixture()
    {
        // Guid format "N" gives 32 hex digits with no hyphens, so the name is a plain folder name.
        Config = Path.Combine(Path.GetTempPath(), "shell-" + Guid.NewGuid().ToString("N"));
        Stick = Path.Combine(Config, "Stick");
        // CreateDirectory also makes Config itself, since it creates every missing parent.
        Directory.CreateDirectory(Path.Combine(Config, "Simulator"));
        // The Instrument, Luminescence and Absorbance sn values and fp_rev come back as the
        // expected texts in InformationShowsTheSoftwareVersionAndTheInstrumentsSerialNumbers, so a
        // change here needs a change there; there is no fluorescence element, which is why that
        // test expects an empty FluoValue.
        File.WriteAllText(Path.Combine(Config, "Simulator", "Simulator.xml"),
            "<Simulator>\n" +
            "  <Instrument sn=\"M96-2210\" />\n" +
            "  <Controller fw_id=\"LLC-S\" fw_rev=\"2.3\" fp_rev=\"7\" nv_rev=\"4\" loader=\"1.9\" />\n" +
            "  <Luminescence sn=\"LUM-31\" />\n" +
            "  <Absorbance sn=\"ABS-8\" filters=\"405,450,620\" />\n" +
            "  <Heater />\n" +
            "  <Timing tick_ms=\"1\" seconds_per_tick=\"30\" pmt_warmup_s=\"1\" />\n" +
            "</Simulator>\n");
        // Runs only after Simulator.xml is written, so the file is already in place when the
        // program starts with this config folder.
        Start(Config, Stick, () => { }, () => Instrument.CheckConnected());
    }
}

/// <summary>
/// xUnit builds one ShellFixture for the whole class and passes it to each test's constructor, so
/// whatever one test leaves behind is seen by the tests that run after it, in any order.
/// </summary>
public class ShellTests : IClassFixture<ShellFixture>
{
    private ShellFixture shell;
    /// <summary>
    /// The program's Form1, taken once per test instance from the fixture's UI.
    /// </summary>
    private Form1 main;

    public ShellTests(ShellFixture shell)
    {
        this.shell = shell;
        main = shell.UI.mainForm;
    }

    /// <summary>
    /// Polls about every 10 ms, pumping messages each time so timers and invokes on this thread can
    /// move the program on; an Assert fails the test after 20 seconds. The final DoEvents lets
    /// handlers queued by the change that made the condition true run before the caller asserts.
    /// </summary>
    public static void WaitFor(Func<bool> condition)
    {
        DateTime end = DateTime.Now.AddSeconds(20);
        while (!condition())
        {
            Assert.True(DateTime.Now < end, "timed out");
            Application.DoEvents();
            Thread.Sleep(10);
        }
        Application.DoEvents();
    }

    /// <summary>
    /// Reads an instance field by name from the owner's runtime type, public or not; an unknown
    /// name makes GetField return null, so a renamed field fails here with a
    /// NullReferenceException. Private fields declared on a base class are not found.
    /// </summary>
    static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
    }

    /// <summary>
    /// Only non-public instance methods are found, since Public is not in the flags; an exception
    /// thrown by the target arrives wrapped in a TargetInvocationException.
    /// </summary>
    static void Call(object owner, string name, params object[] args)
    {
        owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
    }

    /// <summary>A touch on the control: down then up over it.</summary>
    static void Press(Control c)
    {
        // OnMouseDown and OnMouseUp are protected, so they are reached by reflection; Invoke on
        // the virtual method runs the control's own override. The point (5,5) lies inside any
        // control at least 6 pixels wide and high.
        var args = new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);
        typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { args });
        typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { args });
    }

    static TouchButton Button(Control parent, string text)
    {
        // Only direct children are searched, and Single fails when the text matches no TouchButton
        // or more than one.
        return parent.Controls.OfType<TouchButton>().Single(b => b.Text == text);
    }

    /// <summary>
    /// Runs the action and closes every message dialog it opens; gives back the message
    /// texts in order.
    /// </summary>
    static List<string> Dialogs(Action action)
    {
        var seen = new List<string>();
        // A WinForms timer ticks on the UI thread inside any message loop, including a modal
        // dialog's own, so a dialog opened by action is closed while action is still blocked in
        // it.
        var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            // Only visible DialogFrm forms are read; ToList copies the list first because
            // ForceClose changes Application.OpenForms during the loop.
            foreach (DialogFrm form in Application.OpenForms.OfType<DialogFrm>().Where(f => f.Visible).ToList())
            {
                seen.Add(form.DialogControl.MessageLabel.Text);
                form.DialogControl.ForceClose();
            }
        };
        timer.Start();
        action();
        // After action returns, pumping goes on for 400 ms, so a dialog shown a little later still
        // meets about four ticks at the 100 ms interval.
        DateTime end = DateTime.Now.AddMilliseconds(400);
        while (DateTime.Now < end)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
        // Stopped before returning so it cannot close dialogs that belong to a later test.
        timer.Stop();
        return seen;
    }

    Panel Tab(string name)
    {
        return Field<Panel>(main, name);
    }

    [Fact]
    public void StartShowsTheMainWindowFramedWithTheReadTabFirstAndTheSavedSoundSetting()
    {
        shell.Run(() =>
        {
            Assert.IsType<Bezel>(shell.UI.StartForm);
            Assert.Same(shell.UI.StartForm, main.MdiParent);
            Assert.Equal(new Size(640, 480), main.Size);
            // Set explicitly because an earlier test in the shared program may have left another
            // tab showing.
            shell.UI.ActivateTab(TabSelector.Tabs.Read);
            Assert.True(Tab("readTabPanel").Visible);
            Assert.False(Tab("resultsTabPanel").Visible);
            Assert.False(main.serviceTabPanel.Visible);
            // SoundOff was saved as true before the start
            Assert.True(Sounds.SoundsOff);
            Assert.True(Field<TouchButton>(main.serviceTabPanel, "cmdSound").State);
            // The results pad lists the results folder from the start: the first run's archive limit counts it
            string result = Path.Combine(Instrument.ProtocolFiles.GetResultPath(), "start-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(result, "");
            try { Assert.Contains(shell.UI.ResultsFilePad.GetDateSortedFiles(), f => f.FullName == result); }
            finally { File.Delete(result); }
        });
    }

    [Fact]
    public void TabsSwitchAndHelpButtonAndF1ShowTheTopicOfTheTab()
    {
        shell.Run(() =>
        {
            // The strip holds one TouchButton per tab, found by its text, and exactly one
            // PlainButton, the help button, which Single at 159 requires.
            TabSelector tabs = Field<TabSelector>(main, "tabSelector");
            SkinPanel strip = Field<SkinPanel>(tabs, "skinPanel");
            Press(Button(strip, "Tools"));
            Assert.True(main.serviceTabPanel.Visible);
            Assert.False(Tab("readTabPanel").Visible);

            // Hidden after each check so the next Visible assertion tests the new request and not
            // a window left open.
            Help help = Field<Help>(shell.UI, "helpForm");
            Press(strip.Controls.OfType<PlainButton>().Single());
            Assert.True(help.Visible);
            Assert.Equal("Tools", Field<Label>(help, "headerLabel").Text);
            help.Hide();

            Press(Button(strip, "Results"));
            Assert.True(Tab("resultsTabPanel").Visible);
            // F1 goes through the protected OnKeyDown of main; the help header follows the tab
            // that is active at that moment.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, new object[] { new KeyEventArgs(Keys.F1) });
            Assert.True(help.Visible);
            Assert.Equal("Results", Field<Label>(help, "headerLabel").Text);
            help.Hide();
        });
    }

    [Fact]
    public void SoundButtonSavesItsStateForTheNextStart()
    {
        shell.Run(() =>
        {
            // Pressed twice, so the test ends with the sound state it found.
            TouchButton sound = Field<TouchButton>(main.serviceTabPanel, "cmdSound");
            bool before = sound.State;
            Press(sound);
            Assert.Equal(!before, Sounds.SoundsOff);
            // Load reads the settings again from storage, so the check is on the saved value; if
            // the key were missing, GetValue would give back the default before, which never
            // equals !before.
            ConfigSettings.Application.Load();
            Assert.Equal(!before, (bool)ConfigSettings.Application.GetValue("UserInterface", "SoundOff", before));
            Press(sound);
            Assert.Equal(before, Sounds.SoundsOff);
        });
    }

    [Fact]
    public void InformationShowsTheSoftwareVersionAndTheInstrumentsSerialNumbers()
    {
        shell.Run(() =>
        {
            TouchButton info = Field<TouchButton>(main.serviceTabPanel, "cmdDetails");
            SerialNoPad pad = Field<SerialNoPad>(main.serviceTabPanel, "detailsPad");
            // Every expected pad text except the software version comes from the fixture's
            // Simulator.xml.
            Press(info);
            Assert.True(pad.Visible);
            Assert.Equal("3.1.3 (Rev 11073)", pad.UIValue.Text);
            Assert.Equal("SN:M96-2210", pad.ModulusValue.Text);
            Assert.Equal("SN:LUM-31", pad.LumValue.Text);
            Assert.Equal("SN:ABS-8", pad.AbsValue.Text);
            Assert.Equal("", pad.FluoValue.Text);
            Assert.Equal("7", pad.FPGAValue.Text);
            Press(Button(pad, "Close"));
            Assert.False(pad.Visible);
            // Close hides the pad and also clears the Information button's toggle state.
            Assert.False(info.State);
        });
    }

    [Fact]
    public void HeaterGoesOnAtTheSetPointAndOffAgainAndTheReadTabFollows()
    {
        shell.Run(() =>
        {
            TouchButton heater = Field<TouchButton>(main.serviceTabPanel, "cmdHeater");
            NumberSettingControl target = Field<NumberSettingControl>(main.serviceTabPanel, "cmdTargetTemp");
            Label readTabHeater = Field<ReadTabPanel>(main, "readTabPanel").incubationPanel.Controls.OfType<Label>().Single();
            // InActive false means the heater button takes presses.
            Assert.False(heater.InActive);
            Assert.Equal("Heater off", readTabHeater.Text);
            // The set point is typed before the heater is switched on, and the Read tab label
            // shows that number with °C.
            target.Text = "37.5";
            Press(heater);
            Assert.True(heater.State);
            Assert.Equal(HeaterState.Active, Instrument.Status.HeaterState);
            Assert.Equal("Heater 37.5 °C", readTabHeater.Text);
            Press(heater);
            Assert.False(heater.State);
            Assert.Equal(HeaterState.Inactive, Instrument.Status.HeaterState);
            Assert.Equal("Heater off", readTabHeater.Text);
            // Leaves the set point at 20 for the tests that run after this one.
            target.Text = "20";
        });
    }

    [Fact]
    public void HeaterSetPointOutsideFiveToFortyFiveIsReplacedAndReported()
    {
        shell.Run(() =>
        {
            NumberSettingControl target = Field<NumberSettingControl>(main.serviceTabPanel, "cmdTargetTemp");
            // The set point takes edits when the instrument is neither connecting nor connected
            InstrumentStatus idle = new InstrumentStatus(Instrument.Status);
            idle.RunState = RunState.Idle;
            main.serviceTabPanel.InstrumentRunStateChanged(idle);
            NumPad pad = shell.UI.NumPad;
            List<string> messages = Dialogs(() =>
            {
                // Pressing the set point opens the shared NumPad; keys 5, 0, Enter enter 50, which
                // lies above 45, so it is replaced by 45 and reported in exactly one dialog.
                Press(target);
                foreach (string key in new[] { "5", "0", "Enter" })
                    Press(Button(pad, key));
            });
            Assert.Equal(45f, Convert.ToSingle(target.Text));
            Assert.Single(messages);
            Assert.StartsWith("Changed 50 to 45", messages[0]);
            pad.Close();
            main.serviceTabPanel.InstrumentRunStateChanged(Instrument.Status);
        });
    }

    [Fact]
    public void PortChoiceIsSavedAndTheInstrumentIsInitialisedOnIt()
    {
        shell.Run(() =>
        {
            ComboBox ports = Field<ComboBox>(main.serviceTabPanel, "portComboBox");
            // The first two items are None and USB, in that order.
            Assert.Equal(new[] { "None", "USB" }, ports.Items.Cast<string>().Take(2));
            ports.SelectedIndex = ports.Items.IndexOf("None");
            // The disconnection is not finished when SelectedIndex returns, so the test polls for
            // it.
            WaitFor(() => !Instrument.CheckConnected());
            ConfigSettings.Application.Load();
            Assert.Equal("None", (string)ConfigSettings.Application.GetValue("Communications", "SerialPort", ""));

            // Ends on USB so later tests find the instrument connected again.
            ports.SelectedIndex = ports.Items.IndexOf("USB");
            WaitFor(() => Instrument.CheckConnected());
            ConfigSettings.Application.Load();
            Assert.Equal("USB", (string)ConfigSettings.Application.GetValue("Communications", "SerialPort", ""));
        });
    }

    [Fact]
    public void StickWithAdvancedEnabledBringsTheAdvancedPanelAndSoftwareUpdate()
    {
        shell.Run(() =>
        {
            Update update = new Update();
            // The stick folder does not exist yet; later, at 306, it exists but holds no .ldf
            // files, and both cases give null.
            Assert.Null(update.GetLDFFiles());
            Directory.CreateDirectory(shell.Stick);
            try
            {
                FlashSettings.Advanced.Load();
                // Saved before the ticks so the tick that finds the stick reads Advanced as
                // enabled.
                FlashSettings.Advanced.SetValue("Advanced", "Enabled", true);
                FlashSettings.Advanced.Save();
                int changes = 0;
                EventHandler counter = (s, e) => changes++;
                shell.UI.FlashStateChanged += counter;
                // Two ticks with the stick present: only the first sees a change, so
                // FlashStateChanged fires once.
                Call(shell.UI, "flashTimer_Tick", null, EventArgs.Empty);
                Call(shell.UI, "flashTimer_Tick", null, EventArgs.Empty);
                Assert.Equal(1, changes);

                PlainButton advanced = Field<PlainButton>(main.serviceTabPanel, "cmdAdvanced");
                Assert.Equal("Advanced", advanced.Text);
                Assert.NotNull(Field<TouchButton>(main.serviceTabPanel, "cmdUpdate"));
                Press(advanced);
                Assert.True(Field<Panel>(main, "advancedPanel").Visible);
                Press(advanced);
                Assert.False(Field<Panel>(main, "advancedPanel").Visible);

                // Update sends the stick's firmware files in name order; none at all is null
                Assert.Null(update.GetLDFFiles());
                File.WriteAllText(Path.Combine(shell.Stick, "b.ldf"), "2");
                File.WriteAllText(Path.Combine(shell.Stick, "a.ldf"), "1");
                Assert.Equal(new[] { "a.ldf", "b.ldf" }, update.GetLDFFiles().Select(f => f.Name));

                // A drive that is taken out and put back makes no second button
                Directory.Delete(shell.Stick, true);
                Call(shell.UI, "flashTimer_Tick", null, EventArgs.Empty);
                Directory.CreateDirectory(shell.Stick);
                Call(shell.UI, "flashTimer_Tick", null, EventArgs.Empty);
                // Taking the stick away and putting it back adds two changes, 1 + 2 = 3.
                Assert.Equal(3, changes);
                Assert.Single(main.serviceTabPanel.Controls.OfType<PlainButton>().Where(b => b.Text == "Advanced"));
                shell.UI.FlashStateChanged -= counter;
            }
            finally
            {
                // Deleting the stick and ticking once more lets the program see it gone before the
                // next test.
                Directory.Delete(shell.Stick, true);
                Call(shell.UI, "flashTimer_Tick", null, EventArgs.Empty);
            }
        });
    }

    [Fact]
    public void CopyToUSBCopiesTheOpenResultAndItsCsvToTheStickFolder()
    {
        shell.Run(() =>
        {
            // Saved so finally can put the browsed folder back after the result set up by the
            // ResultsTests helpers.
            string browsed = Instrument.ProtocolFiles.BrowsedPath;
            ResultsTests.ResultsFolder(ResultsTests.MakeResult("Linear Fit", c => c));
            Directory.CreateDirectory(shell.Stick);
            try
            {
                ResultsTabPanel results = Field<ResultsTabPanel>(main, "resultsTabPanel");
                results.DisplayFirstFile(true);
                Press(Button(results, "Copy to USB"));
                // Copies land in Valvabex\Data under the stick folder.
                string data = Path.Combine(shell.Stick, "Valvabex", "Data");
                Assert.Equal("1 result file(s) copied to " + data, shell.UI.Dialog.MessageLabel.Text);
                Assert.True(File.Exists(Path.Combine(data, "Assay.xml")));
                Assert.StartsWith("A3", File.ReadAllLines(Path.Combine(data, "Assay.csv"))[4]);

                // Without the folder (and no removable drive here) nothing is copied
                Directory.Delete(shell.Stick, true);
                Press(Button(results, "Copy to USB"));
                Assert.Equal("There is no USB drive connected.", shell.UI.Dialog.MessageLabel.Text);
                // The folder is still absent, so the second press created nothing.
                Assert.False(Directory.Exists(shell.Stick));
            }
            finally
            {
                shell.UI.Dialog.ForceClose();
                if (Directory.Exists(shell.Stick))
                    Directory.Delete(shell.Stick, true);
                Instrument.ProtocolFiles.BrowsedPath = browsed;
            }
        });
    }

    [Fact]
    public void InstrumentErrorsShowTheDialogsForm1RoutesThemTo()
    {
        shell.Run(() =>
        {
            // Form1 turns "No plate detected" into the text "No plate in instrument"; an abort and
            // "No port selected" show no dialog, and Status.Error stays null afterwards.
            Assert.Equal(new[] { "Instrument Busy" }, Dialogs(() => Instrument.ErrorStatus(new Exception("Instrument Busy"))));
            Assert.Equal(new[] { "No plate in instrument" }, Dialogs(() => Instrument.ErrorStatus(new Exception("No plate detected"))));
            Assert.Empty(Dialogs(() => Instrument.ErrorStatus(new InstrumentAbortException())));
            Assert.Empty(Dialogs(() => Instrument.ErrorStatus(new Exception("No port selected"))));
            Assert.Null(Instrument.Status.Error);
        });
    }

    [Fact]
    public void ClosingIsRefusedWhileARunIsInProgress()
    {
        shell.Run(() =>
        {
            // Kept so finally can put the run state back, otherwise later tests would find a run
            // in progress.
            RunState state = Instrument.Status.RunState;
            Instrument.Status.RunState = RunState.Running;
            try
            {
                // The close is refused: one dialog is shown and closed by Dialogs, and the start
                // form stays visible.
                List<string> messages = Dialogs(() => shell.UI.StartForm.Close());
                Assert.Equal(new[] { "Stop instrument running before closing application" }, messages);
                Assert.True(shell.UI.StartForm.Visible);
            }
            finally
            {
                Instrument.Status.RunState = state;
            }
        });
    }

    [Fact]
    public void OpenDoorIsWarnedOfOnlyWhileThePMTIsActive()
    {
        shell.Run(() =>
        {
            // TestDoorState is called directly instead of waiting for the monitor, and the warning
            // shows only with the door open and the PMT Activated.
            PMTDoorMonitor monitor = Field<PMTDoorMonitor>(main, "pmtDoorMonitor");
            Dialog warning = Field<Dialog>(monitor, "doorDialog");
            InstrumentStatus status = Instrument.Status;
            PMTState pmt = status.PMTState;
            bool door = status.DoorClosed;
            try
            {
                status.DoorClosed = false;
                status.PMTState = PMTState.Deactivated;
                monitor.TestDoorState();
                Assert.False(warning.Visible);
                status.PMTState = PMTState.Activated;
                monitor.TestDoorState();
                Assert.True(warning.Visible);
                status.DoorClosed = true;
                monitor.TestDoorState();
                Assert.False(warning.Visible);
            }
            finally
            {
                // Restored in finally because these fields live on the shared Instrument.Status.
                status.PMTState = pmt;
                status.DoorClosed = door;
            }
        });
    }
}
