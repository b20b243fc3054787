/*
 * Drives the Read tab of the running program as a user would, running each test body on the
 * program's own thread through ProgramFixture.Run. ReadTabFixture builds a private folder holding
 * the simulator settings, a plate whose luminescence rises by one per well, and a stick folder,
 * and starts the program once for the whole class. Buttons are pressed by raising mouse down and
 * mouse up through reflection, and private controls are reached by field name. Message dialogs are
 * closed by a timer that collects their text. When a run or prime must finish, the body returns
 * and the test thread polls the instrument status, then goes back to the program's thread to check
 * the windows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Modulus;
using Modulus.InjectorSetup;
using Modulus96.Instrument;
using Modulus96.LLC.Client;
using UIControls;
using Xunit;

/// <summary>
/// The program as ProgramFixture starts it, with the simulated instrument (fast timing, injector 1
/// only) and a plate file, and the user's protocols and results in a folder of their own.
/// </summary>
public class ReadTabFixture : ProgramFixture
{
    /// <summary>
    /// Root folder for the program's settings, simulator files, protocols and results; its Stick
    /// subfolder plays the USB stick.
    /// </summary>
    public string Folder;

    public ReadTabFixture()
    {
        // A GUID for each fixture keeps this folder apart from the folders of other test classes'
        // programs.
        Folder = Path.Combine(Path.GetTempPath(), "readtab-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(Folder, "Simulator"));
        File.WriteAllText(Path.Combine(Folder, "Simulator", "Simulator.xml"),
            "<Simulator>\n  <Instrument sn=\"RT-7\" />\n  <Luminescence sn=\"L-1\" />\n  <Absorbance sn=\"A-1\" filters=\"405,620\" />\n" +
            "  <Injector1 />\n  <Heater />\n  <Timing tick_ms=\"1\" seconds_per_tick=\"30\" pmt_warmup_s=\"0\" />\n</Simulator>\n");
        // Luminescence of well n (A1 = 1 ... H12 = 96) is 1000 + n
        File.WriteAllLines(Path.Combine(Folder, "Simulator", "Plate.txt"),
            Enumerable.Range(0, 96).Select(i => string.Format("{0}{1} LUM={2}", (char)('A' + i / 12), i % 12 + 1, 1001 + i)));

        // The setup runs on the program's thread after the settings are saved and before
        // Instrument.Initialize; the started condition waits for Ready.
        Start(Folder, Path.Combine(Folder, "Stick"), () =>
        {
            // Clears the static UIManager instance, the numpad and the instrument event fields
            // left behind by an earlier test class's program.
            FreshProgram();
            Directory.CreateDirectory(Path.Combine(Folder, "Stick"));
            // Protocols and results go under Folder, and the results path is the folder browsed
            // first.
            Instrument.ProtocolFiles.DataPath = Folder;
            Instrument.ProtocolFiles.BrowsedPath = Instrument.ProtocolFiles.GetResultPath();
        }, () => Instrument.Status.RunState == RunState.Ready);
    }
}

public class ReadTabTests : IClassFixture<ReadTabFixture>
{
    private ReadTabFixture program;
    private UIManager ui;
    private ReadTabPanel read;

    public ReadTabTests(ReadTabFixture program)
    {
        this.program = program;
        ui = program.UI;
        // The Read tab panel is a private field of the main form, so it is fetched by name.
        read = Field<ReadTabPanel>(ui.mainForm, "readTabPanel");
    }

    /// <summary>
    /// Pumps the message loop while waiting and once more afterwards, so work posted to the calling
    /// thread runs; called from the test thread, it only polls, because the program's thread runs
    /// its own loop.
    /// </summary>
    public static void WaitFor(Func<bool> condition)
    {
        DateTime end = DateTime.Now.AddSeconds(20);
        while (!condition())
        {
            Assert.True(DateTime.Now < end, "timed out");
            Application.DoEvents();
            Thread.Sleep(5);
        }
        Application.DoEvents();
    }

    static T Field<T>(object owner, string name)
    {
        // Walks up through the base types, because DeclaredOnly finds a field only on the type
        // that declares it; a name found nowhere throws MissingFieldException.
        for (Type type = owner.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (field != null)
                return (T)field.GetValue(owner);
        }
        throw new MissingFieldException(name);
    }

    /// <summary>A touch on the control: down then up over it.</summary>
    static void Press(Control c)
    {
        // OnMouseDown and OnMouseUp are protected, so reflection calls them to raise the events a
        // touch would raise, at point 5,5 inside the control.
        var args = new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);
        typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { args });
        typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { args });
    }

    static void Press(Control parent, string label)
    {
        // Single fails when no TouchButton directly under the parent has that text, or when more
        // than one does.
        Press(parent.Controls.OfType<TouchButton>().Single(b => b.Text == label));
    }

    /// <summary>
    /// Runs the action, closing each message dialog it opens; gives back their texts.
    /// </summary>
    static List<string> Dialogs(Action action)
    {
        var seen = new List<string>();
        var forms = new List<DialogFrm>();
        // A Windows Forms timer ticks through the message loop, so it still fires while action
        // waits inside a dialog. It reads each visible dialog's message and force-closes the
        // dialog.
        var timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            foreach (DialogFrm form in Application.OpenForms.OfType<DialogFrm>().Where(f => f.Visible).ToList())
            {
                seen.Add(form.DialogControl.MessageLabel.Text);
                form.DialogControl.ForceClose();
                forms.Add(form);
            }
        };
        timer.Start();
        action();
        timer.Stop();
        // The closed dialogs are disposed only after the action has returned.
        forms.ForEach(form => form.Dispose());
        return seen;
    }

    /// <summary>The Read tab with the factory protocol open, as it shows first.</summary>
    void OpenFactoryProtocol()
    {
        // Activates the tab, restores all protocols and then displays the current one, which
        // leaves the factory protocol named Protocol open.
        ui.ActivateTab(TabSelector.Tabs.Read);
        ui.RestoreAllProtocols();
        ui.DisplayCurrentProtocol();
    }

    [Fact]
    public void ProtocolEditsAreSavedUnderANewNameOrDiscarded()
    {
        program.Run(() =>
        {
            OpenFactoryProtocol();
            ProtocolSettingControl cmdProtocol = Field<ProtocolSettingControl>(read, "cmdProtocol");
            Assert.Equal("Protocol", cmdProtocol.Text);

            // Save as a user protocol under a new name
            Instrument.CurrentProtocol.GetCurrProtocolSerobj().KineticCount = 7;
            // Because the open step has been edited, pressing the protocol control offers Save or
            // Discard.
            Press(cmdProtocol);
            Press(ui.Dialog, "Save");
            ui.EditDialog.EditText = "My Kinetic";
            Press(ui.EditDialog, "Save");
            // The user protocol is written under Protocols, using the entered name both as the
            // file name and as the step label.
            string saved = Path.Combine(Folder("Protocols"), "My Kinetic.xml");
            var steps = new List<ProtocolSerializable>();
            XMLUtility.DeserializeData(saved, ref steps);
            Assert.Equal(7, steps.Single().KineticCount);
            Assert.Equal("My Kinetic", steps.Single().Label);
            Assert.Equal(ProtocolCat.User, Instrument.CurrentInfo.Category);
            Assert.Equal("My Kinetic", cmdProtocol.Text);
            // After the save the file pad stays open, and Cancel closes it.
            Assert.True(ui.FilePad.Visible);
            Press(ui.FilePad, "Cancel");

            // Discard goes back to the saved protocol; the factory list opens the factory one
            Instrument.CurrentProtocol.GetCurrProtocolSerobj().KineticCount = 9;
            Press(cmdProtocol);
            // Discard reloads the saved My Kinetic, so KineticCount goes back from 9 to 7.
            Press(ui.Dialog, "Discard");
            Assert.Equal(7, Instrument.CurrentProtocol.GetCurrProtocolSerobj().KineticCount);
            Press(ui.FilePad, "Factory");
            Assert.Equal("Protocol", ui.FilePad.SelectedProtocol);
            Press(ui.FilePad, "OK");
            Assert.Equal(ProtocolCat.Factory, Instrument.CurrentInfo.Category);
            Assert.Equal("Protocol", cmdProtocol.Text);
            Assert.False(Instrument.CurrentProtocol.Edited);
        });
    }

    string Folder(string name)
    {
        return Path.Combine(program.Folder, name);
    }

    [Fact]
    public void WizardSetsUpAKineticDualAbsorbanceStepAndRefusesReadingsOutOfRange()
    {
        program.Run(() =>
        {
            OpenFactoryProtocol();
            // The wizard sets RunState.Wizard while it is open and restores this state at Finish.
            RunState before = Instrument.Status.RunState;
            Press(read, "New Step");
            RunWizard wizard = Field<RunWizard>(read, "runWizard");
            Assert.True(wizard.Visible);
            Assert.True(ui.IsNewProtocolPageVisible);
            Assert.Equal(RunState.Wizard, Instrument.CurrentStatus.RunState);

            Press(Field<ChoicePage>(wizard, "typePage"), "Absorbance");
            Press(wizard, "Next");
            Press(Field<AbsDualPage>(wizard, "dualPage"), "Dual wavelength");
            Press(wizard, "Next");
            Press(wizard, "Next"); // 405 nm
            Press(wizard, "Next"); // 620 nm
            Press(Field<ChoicePage>(wizard, "modePage"), "Kinetic");
            Press(wizard, "Next");

            // 300 readings is refused with the limit message and 250 taken
            List<string> messages = Dialogs(() =>
            {
                // Clear, then 300, then Enter on the numpad enters 300, which is above the 250
                // limit.
                foreach (string key in new[] { "Clear", "3", "0", "0", "Enter" })
                    Press(Guide.GuideNumPad, key);
            });
            Assert.Contains("Range 2-250 readings", messages.Single());
            Press(wizard, "Next");
            // The interval sub page shows ReadTiming's estimates: 250 readings of 1 s over 96 wells
            Assert.Contains("Well read time:  4m 10s", Field<Label>(wizard, "titleMessage").Text);
            Assert.Contains("Plate read time:  6h 40m", Field<Label>(wizard, "titleMessage").Text);
            // Absorbance intervals are whole seconds, and the message says so
            messages = Dialogs(() =>
            {
                foreach (string key in new[] { "Clear", "0", ".", "5", "Enter" })
                    Press(Guide.GuideNumPad, key);
            });
            Assert.Contains("Range 1-60 seconds, in steps of 1 seconds", messages.Single());
            Press(wizard, "Next");
            // Pressing H takes row H's 12 wells out of the full map, leaving 96 − 12 = 84 wells.
            Press(Field<WellMapPage>(wizard, "wellMapPage"), "H");
            Press(wizard, "Finish");

            Assert.False(wizard.Visible);
            Assert.False(ui.IsNewProtocolPageVisible);
            Assert.Equal(before, Instrument.CurrentStatus.RunState);
            ProtocolSerializable step = Instrument.CurrentProtocol.GetCurrProtocolSerobj();
            // The new step is added after the factory protocol's step, so the script holds two
            // steps.
            Assert.Equal(2, Instrument.ProtocolFiles.Script.Count);
            Assert.Equal(OperationType.Absorbance, step.Type);
            Assert.Equal(2, step.GetWavelengthCount(InjectorID.NONE));
            Assert.Equal(new[] { 405, 620 }, new[] { step.GetWavelength1(InjectorID.NONE), step.GetWavelength2(InjectorID.NONE) });
            Assert.True(step.Kinetics);
            Assert.Equal(250, step.KineticCount);
            Assert.Equal(84, Instrument.CurrentProtocol.WellMapTotal(0));
            Assert.StartsWith("Absorbance 405 / 620 nm", Field<TouchLabel>(read, "stepDetails").Text);

            // Cancel takes a new step out again
            Press(read, "New Step");
            Press(wizard, "Cancel");
            Assert.Equal(2, Instrument.ProtocolFiles.Script.Count);
        });
    }

    [Fact]
    public void ReadWithItsNotesIsSavedLocallyAndOnTheStickAndTheOldestOfFiftyArchived()
    {
        string results = null;
        string oldest = "old0.xml";
        string name = null;
        program.Run(() =>
        {
            OpenFactoryProtocol();
            // Empties the results folder, then writes 50 empty files 10 ms apart so that their
            // file times order them, with old0.xml the oldest.
            results = Instrument.ProtocolFiles.GetDataDirectory().FullName;
            foreach (string file in Directory.GetFiles(results))
                File.Delete(file);
            for (int i = 0; i < 50; i++)
            {
                File.WriteAllText(Path.Combine(results, "old" + i + ".xml"), "");
                Thread.Sleep(10); // file times are only as fine as the kernel tick
            }
            // The Results tab lists the results folder on its file pad
            ui.ResultsFilePad.CreateFileList(-1);
            // Experiment notes for the next run
            Press(Field<ExperimentNotesSettingControl>(read, "cmdNotes"));
            // The experiment notes start out empty.
            Assert.Equal("", ui.EditExperimentNotesDialog.EditText);
            ui.EditExperimentNotesDialog.EditText = "Plate 7\nBuffer B";
            Press(ui.EditExperimentNotesDialog, "Save");
            // Start is pressed only once it is active again after the notes are saved.
            WaitFor(() => !Field<PlainButton>(read, "cmdStart").InActive);
            Press(read, "Start");
            // The results file name is known as soon as Start is pressed, while the run itself
            // completes after Run returns.
            name = Instrument.Status.ResultsFilename + ".xml";
        });
        // The test thread polls while the program's thread carries out the run and writes the
        // results file.
        WaitFor(() => Instrument.Status.RunState == RunState.Complete && File.Exists(Path.Combine(results, name)));
        program.Run(() =>
        {
            var steps = new List<ProtocolSerializable>();
            XMLUtility.DeserializeData(Path.Combine(results, name), ref steps);
            Assert.Equal(96, steps[0].WellList.Count);
            Assert.Equal("Plate 7\nBuffer B", steps[0].ExperimentNotes);
            // A12 is index 11 in the fixture's plate, so its reading is 1001 + 11 = 1012.
            Assert.Equal(1012f, (float)steps[0].WellList.Single(w => w.WellLabel == "A12").Result[0]);
            // A copy of the results file is also written to Valvabex/Data in the stick folder.
            Assert.True(File.Exists(Path.Combine(Folder("Stick"), "Valvabex", "Data", name)));
            // A 51st results file moves the oldest one to the archive instead of deleting it.
            Assert.True(File.Exists(Path.Combine(Instrument.ProtocolFiles.GetArchivePath(), oldest)));
            Assert.False(File.Exists(Path.Combine(results, oldest)));
            // A finished run switches to the Results tab and makes Start active again.
            Assert.True(Field<Panel>(ui.mainForm, "resultsTabPanel").Visible);
            Assert.False(Field<PlainButton>(read, "cmdStart").InActive);
        });
    }

    [Fact]
    public void UserPromptStepWaitsForTheUserUntilStopped()
    {
        program.Run(() =>
        {
            OpenFactoryProtocol();
            Press(read, "New Step");
            RunWizard wizard = Field<RunWizard>(read, "runWizard");
            Press(Field<ChoicePage>(wizard, "typePage"), "User Prompt");
            Press(wizard, "Next");
            Assert.True(Field<UserPromptPanel>(read, "userPromptPanel").Visible);
            // The prompt text is set on the new step directly.
            Instrument.CurrentProtocol.GetCurrProtocolSerobj().PromptText = "Add substrate";
            Press(read, "Start");
        });
        // Waits on the test thread; the short sleep then gives the program's thread time to update
        // the Read tab.
        WaitFor(() => Instrument.Status.IsUserPrompt);
        Thread.Sleep(100);
        program.Run(() =>
        {
            // Handles any status messages still queued before the checks run.
            Application.DoEvents();
            Assert.Equal(RunState.Running, Instrument.Status.RunState);
            Assert.StartsWith("Add substrate\nPress the instrument's button", Field<TouchLabel>(read, "runMessage").Text);
            Assert.True(DoorDialog().Visible); // the plate is out with the detector on
            // Stops the run while it waits at the prompt.
            Instrument.StopAction();
        });
        WaitFor(() => Instrument.Status.RunState == RunState.Complete);
        // A stop at the prompt ends the run with UserStop, as a stop during a read does.
        Assert.Equal((int)RunError.UserStop, Instrument.Status.RunError);
        // Stopped at the prompt, the instrument closes its door as at the prompt's end
        program.Run(() => Assert.False(DoorDialog().Visible));
    }

    Dialog DoorDialog()
    {
        // The door dialog is a private field of the PMT door monitor, which is itself a private
        // field of the main form.
        return Field<Dialog>(Field<PMTDoorMonitor>(ui.mainForm, "pmtDoorMonitor"), "doorDialog");
    }

    [Fact]
    public void InjectorWizardPrimesOnTheInstrumentAndRefusesAnInjectorNotFitted()
    {
        program.Run(() =>
        {
            Press(read, "Injectors");
            SetupWizard wizard = Field<SetupWizard>(read, "setupWizard");
            Press(wizard, "Next");
            Press(wizard, "Next"); // injector 1
            Press(wizard, "Finish"); // 500 µl
            // Finish with injector 1 and 500 µl starts a prime, so it is the pump state, not the
            // run state, that goes to Running.
            Assert.Equal(ActionOptions.Prime, SetupWizard.Actions);
            Assert.Equal(RunState.Running, Instrument.Status.PumpState);
        });
        // Waits for the pump to return to Ready, which marks the end of the prime.
        WaitFor(() => Instrument.Status.PumpState == RunState.Ready);
        program.Run(() =>
        {
            Application.DoEvents();
            Assert.Equal("Prime finished.", Field<TouchLabel>(read, "runMessage").Text);

            Press(read, "Injectors");
            SetupWizard wizard = Field<SetupWizard>(read, "setupWizard");
            Press(wizard, "Next");
            // The fixture's Simulator.xml fits only Injector1, so Finish for injector 2 shows
            // "Module not installed" and the pump stays Ready.
            Press(Field<ChoicePage>(wizard, "injectorPage"), "Injector 2");
            Press(wizard, "Next");
            List<string> messages = Dialogs(() => Press(wizard, "Finish"));
            Assert.Equal("Module not installed", messages.Single());
            Assert.Equal(RunState.Ready, Instrument.Status.PumpState);
        });
    }
}
