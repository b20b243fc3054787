/*
 * Tests the touch controls by calling Control's protected OnMouseDown and OnMouseUp through
 * reflection and finding buttons by their label text. Dialogs that block in Show get their touch
 * from a Windows Forms timer started just before the call, so the touch runs inside the dialog's
 * message loop and the asserts run after Show returns. Other tests build a form, attach a pad or
 * dialog with SetParent, show it, then touch keys and check the events, visibility and values.
 * Sleep's settings and Instrument's protocol files and current protocol are static, so each test
 * sets the values it depends on.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using UIControls;
using Xunit;

public class UIControlsTests
{
    /// <summary>A touch on the button: down then up over it, through its own mouse handlers.</summary>
    static void Press(Control c)
    {
        // Point (5, 5) is relative to the control, so it lands inside even a small button, with
        // one click and no wheel movement.
        var args = new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);
        // The method is looked up on Control, but Invoke dispatches virtually, so the control's
        // own override of the handler runs.
        typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { args });
        typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { args });
    }

    static TouchButton Button(Control parent, string text)
    {
        // Single searches only direct children and throws when no button or more than one carries
        // the text, so a missing or repeated label fails the test.
        return parent.Controls.OfType<TouchButton>().Single(b => b.Text == text);
    }

    /// <summary>Runs the touch once the modal loop that the next call starts is running.</summary>
    static void Later(Action touch)
    {
        // This timer ticks through the message loop of the calling thread, so the touch can only
        // run once a loop is pumping, such as the modal loop of the dialog shown next.
        var timer = new Timer { Interval = 300 };
        // Stopping before the touch makes it fire once even if the touch itself pumps messages.
        timer.Tick += (s, e) => { timer.Stop(); touch(); };
        timer.Start();
    }

    [Fact]
    public void DialogWithOkCancelRaisesTheActionOfTheButtonPressed()
    {
        var form = new DialogFrm();
        // Abort matches neither expected result, so the assert below proves the callback ran and
        // stored the result.
        DialogResult seen = DialogResult.Abort;
        bool closedFirst = false;
        Later(() => Press(Button(form.DialogControl, "Cancel")));
        form.Show("Delete Archive", "Permanently delete?", -1, DialogButtons.OKCancel,
            (s, e) => { seen = form.DialogResult; closedFirst = !form.Visible; });
        Assert.Equal(DialogResult.Cancel, seen);
        Assert.True(closedFirst);

        form = new DialogFrm();
        // Relabelling the Yes button does not change its result: pressing "Save" still yields Yes.
        form.DialogControl.YesLabel = "Save";
        Later(() => Press(Button(form.DialogControl, "Save")));
        form.Show("Open", "Save changes?", 16, DialogButtons.YesNoCancel, null);
        Assert.Equal(DialogResult.Yes, form.DialogResult);
    }

    [Fact]
    public void MessageDialogsCloseOnTheButtonPressedAndErrorsShowTheirDetails()
    {
        // Last picks the DialogFrm opened most recently, which is the one MessageDialog creates
        // below.
        Later(() => Press(Button(Application.OpenForms.OfType<DialogFrm>().Last().DialogControl, "OK")));
        new Modulus96.Instrument.MessageDialogDisplay().MessageDialog("Data File Path", "Could not found path: /x", MessageBoxIcon.Error);
        Assert.DoesNotContain(Application.OpenForms.OfType<DialogFrm>(), f => f.Visible);

        string details = null;
        Later(() =>
        {
            var dialog = Application.OpenForms.OfType<DialogFrm>().Last().DialogControl;
            // The details text is read before OK is pressed, while the dialog is still open.
            details = dialog.Controls.OfType<TextBox>().Single().Text;
            Press(Button(dialog, "OK"));
        });
        new Modulus96.Instrument.MessageDialogDisplay().ErrorDialog("Results Save Error", "Could not save",
            new IOException("disk full", new UnauthorizedAccessException("read-only")));
        // Both the outer exception and its inner exception appear in the details, each with its
        // full type name.
        Assert.Contains("System.IO.IOException: disk full", details);
        Assert.Contains("System.UnauthorizedAccessException: read-only", details);
    }

    [Fact]
    public void ForceCloseClosesAnOpenDialogOnceWithNoResult()
    {
        var dialog = new Dialog("DialogLarge.png");
        var form = new DialogFrm(dialog);
        int actions = 0;
        // ShowOnTop returns without blocking, as the Visible check on the next line shows, and
        // DialogButtons.None leaves the dialog without any touch buttons.
        form.ShowOnTop("Excel export", "Loading report. Please wait...", -1, DialogButtons.None, (s, e) => actions++);
        Assert.True(form.Visible);
        Assert.Empty(dialog.Controls.OfType<TouchButton>());
        dialog.ForceClose();
        // The second ForceClose must not run the action again, so actions stays at 1.
        dialog.ForceClose();
        Assert.Equal(1, actions);
        Assert.False(form.Visible);
        Assert.Equal(DialogResult.None, dialog.DialogResult);
    }

    [Fact]
    public void DoorClosedRelabelsTheYesButtonOnTheUiThread()
    {
        var form = new DialogFrm();
        form.ShowOnTop("Door", "Close the door and press Yes", -1, DialogButtons.YesNo, null);
        // The call is made on the test thread, which created the form and so serves as its UI
        // thread.
        form.OnDoorClosed();
        Assert.Single(form.DialogControl.Controls.OfType<TouchButton>(), b => b.Text == "Open Door");
        form.DialogControl.ForceClose();
    }

    /// <summary>Touches the keys of a pad by their labels.</summary>
    static void Keys(Control pad, params string[] keys)
    {
        foreach (string key in keys)
            Press(Button(pad, key));
    }

    [Fact]
    public void NumberSettingRefusesAValueOutsideItsLimitsAndRaisesTheLimitEvent()
    {
        // The heater target as the Tools tab sets it up: 5 to 45 in 0.1 steps, starting at 20.
        var form = new Form { ClientSize = new Size(640, 480) };
        var pad = new NumPad();
        pad.SetParent(form);
        var target = new NumberSettingControl(pad, new Point(200, 20), "", "\u00b0C");
        target.MinValue = 5;
        target.MaxValue = 45;
        target.StepValue = 0.1f;
        target.Text = "20";
        form.Controls.Add(target);
        form.Show();
        SettingControl.LimitsEventArgs seen = null;
        target.EditedAction += (s, le) => seen = le;

        // Touching the setting opens its number pad.
        Press(target);
        Assert.True(pad.Visible);
        // 50 is above the maximum of 45, so the event carries 50 as typed and 45 as the
        // replacement, the text becomes 45 and the pad stays open for another try.
        Keys(pad, "5", "0", "Enter");
        Assert.True(seen.OutOfLimits);
        Assert.Equal(50f, seen.EditValue);
        Assert.Equal(45f, seen.ReplaceValue);
        Assert.Equal(45f, Convert.ToSingle(target.Text));
        Assert.True(pad.Visible);

        // 37.5 lies within 5 to 45 and on a 0.1 step, so it is accepted and the pad closes.
        Keys(pad, "3", "7", ".", "5", "Enter");
        Assert.False(seen.OutOfLimits);
        Assert.Equal(37.5f, Convert.ToSingle(target.Text));
        Assert.False(pad.Visible);
        form.Dispose();
    }

    [Fact]
    public void KineticIntervalKeepsItsPadOpenReportsKeysAndRefusesOffStepValues()
    {
        // The kinetic interval as the wizard page sets it up: 0.1 to 60 s in 0.1 steps, the pad
        // left open, and each key reported before the value is taken.
        var form = new Form { ClientSize = new Size(640, 480) };
        var pad = new NumPad();
        pad.SetParent(form);
        var interval = new NumberSettingControl(pad, new Point(20, 20), "Interval", "Secs");
        interval.MinValue = 0.1f;
        interval.MaxValue = 60;
        interval.StepValue = .1f;
        // The pad stays open after each value that is taken.
        interval.ClosePadOnEdit = false;
        form.Controls.Add(interval);
        form.Show();
        float typed = -1;
        interval.KeyAction += (s, ke) => typed = ke.EditValue;
        SettingControl.LimitsEventArgs seen = null;
        interval.EditedAction += (s, le) => seen = le;

        interval.CurrentValue = 1.5f;
        interval.Editing = true;
        // KeyAction reports the key's value as 0 before any value is taken. 0 is below the 0.1
        // minimum, so EditComplete returns false and the value is replaced by 0.1.
        Keys(pad, "0");
        Assert.Equal(0f, typed);
        Assert.False(interval.EditComplete());
        Assert.Equal(0.1f, interval.CurrentValue);
        Assert.True(seen.OutOfLimits);

        // 2.27 is not on a 0.1 step, so it is reported out of limits and replaced by 2.3, and the
        // pad stays open.
        Keys(pad, "2", ".", "2", "7", "Enter");
        Assert.True(seen.OutOfLimits);
        Assert.Equal(2.3f, interval.CurrentValue, 3);
        Assert.True(pad.Visible);

        // Up moves one step, from 2.3 to 2.4, which is within limits.
        Keys(pad, "Up", "Enter");
        Assert.Equal(2.4f, interval.CurrentValue, 3);
        Assert.False(seen.OutOfLimits);
        interval.CurrentValue = 60;
        interval.Editing = true;
        // At the 60 maximum, Up would give 60.1, so the value stays at 60 and EditComplete reports
        // true.
        Keys(pad, "Up");
        Assert.True(interval.EditComplete());
        Assert.Equal(60f, interval.CurrentValue);
        Assert.True(pad.Visible);
        form.Dispose();
    }

    [Fact]
    public void ModalDialogKeepsButtonsOutsideItFromActing()
    {
        var form = new Form { ClientSize = new Size(640, 480) };
        int outside = 0;
        var button = new PlainButton(new Point(0, 0), "BodyBtnNormal.png", "BodyBtnDown.png", "Advanced", (s, e) => outside++);
        form.Controls.Add(button);
        var dialog = new Dialog("DialogLarge.png");
        dialog.SetParent(form);
        // While the modal dialog is shown, touches on the form's other buttons are ignored.
        dialog.Modal = true;
        form.Show();
        int answered = 0;
        dialog.Show("Delete Results", "Archived results deleted.", DialogButtons.OK, (s, e) => answered++);

        // The outside button's action does not run while the dialog is open.
        Press(button);
        Assert.Equal(0, outside);
        Press(Button(dialog, "OK"));
        Assert.Equal(1, answered);
        Assert.Equal(DialogResult.OK, dialog.DialogResult);
        // Once OK has closed the dialog, the same button acts again.
        Press(button);
        Assert.Equal(1, outside);
        form.Dispose();
    }

    [Fact]
    public void RadioPadKeepsOneChoiceDownAndClosesOnAChoice()
    {
        var form = new Form { ClientSize = new Size(640, 480) };
        var pad = new RadioBtnPad();
        pad.SetParent(form);
        pad.Initialize("FilterPad.png", "", true);
        pad.AddRadio("/media/a");
        pad.AddRadio("/media/b");
        // The first choice starts held down.
        pad.ActivateRadio(0);
        int closed = 0;
        pad.ClosedAction += (s, e) => closed++;
        form.Show();
        pad.ShowPad();

        // One touch moves the choice, releases the other button, raises ClosedAction once and
        // hides the pad.
        Press(Button(pad, "/media/b"));
        Assert.Equal(1, pad.ActiveIndex);
        Assert.False(Button(pad, "/media/a").State);
        Assert.True(Button(pad, "/media/b").State);
        Assert.Equal(1, closed);
        Assert.False(pad.Visible);
        form.Dispose();
    }

    [Fact]
    public void SleepBlanksAfterTheInactiveSpanAndTheFirstTouchOnlyWakes()
    {
        // Sleep is not active yet, so ending it reports false.
        Assert.False(Sleep.EndSleepMode());
        Sleep.InactiveSpan = TimeSpan.FromMilliseconds(200);
        Sleep.StartTimer();
        var until = DateTime.Now.AddSeconds(4);
        var blank = (Func<Form>)(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.BackColor == Color.Black && f.Visible));
        // The loop pumps messages for up to four seconds, waiting for a visible black form to
        // appear.
        while (blank() == null && DateTime.Now < until)
            Application.DoEvents();
        Assert.NotNull(blank());

        // The long span keeps the screen from blanking again right after it wakes.
        Sleep.InactiveSpan = TimeSpan.FromHours(2);
        // The first call wakes the screen and reports true, and the black form is gone. A second
        // call finds nothing to end.
        Assert.True(Sleep.EndSleepMode());
        Assert.Null(blank());
        Assert.False(Sleep.EndSleepMode());
    }

    [Fact]
    public void ResultsFilePadListsAFolderNewestFirstAndDeletesTheCheckedFiles()
    {
        // A fresh folder named with a GUID keeps the test apart from other files.
        string dir = Path.Combine(Path.GetTempPath(), "results-pad-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        foreach (string name in new[] { "old.xml", "mid.xml", "new.xml", "notes.txt" })
        {
            File.WriteAllText(Path.Combine(dir, name), "<r/>");
            // The pause gives each file a later write time, so the newest-first order is fixed:
            // new, mid, old.
            System.Threading.Thread.Sleep(30);
        }
        Modulus96.Instrument.Instrument.ProtocolFiles.BrowsedPath = dir;
        var form = new Form { ClientSize = new Size(640, 480) };
        var pad = new Modulus.ResultsFilePad();
        pad.SetParent(form);
        form.Show();
        pad.ShowPad();

        var list = pad.Controls.OfType<FileListBox>().Single();
        // Only the .xml files are listed, shown without their extension.
        Assert.Equal(new[] { "new", "mid", "old" }, Enumerable.Range(0, list.Items.Count).Select(i => list.Items[i].Name));
        Assert.Equal("new", pad.SelectedProtocol);

        // The touch points are at y 40 and 70, which here fall on rows 1 and 2 (mid and old).
        foreach (int row in new[] { 1, 2 })
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(list, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 10, row * 30 + 10, 0) });
        Assert.Equal(2, list.GetCheckedItemsCount());
        // CmdOK is inactive while files are checked.
        Assert.True(pad.CmdOK.InActive);

        // The pad's button at Top 112 opens a confirm dialog on the form, and its OK deletes the
        // checked files.
        Press(pad.Controls.OfType<PlainButton>().Single(b => b.Top == 112));
        Press(Button(form.Controls.OfType<Dialog>().Single(d => d.Visible), "OK"));
        // mid.xml and old.xml are gone, and notes.txt, which was never listed, is left in place.
        Assert.Equal(new[] { "new.xml", "notes.txt" }, Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n));
        Assert.Equal(1, list.Items.Count);
        Assert.False(pad.CmdOK.InActive);
        form.Dispose();
        Directory.Delete(dir, true);
    }

    [Fact]
    public void PromptTypedOnTheKeyPadBecomesTheProtocolPromptUpToFiveLines()
    {
        var factory = new Modulus96.Instrument.ProtocolInfo();
        factory.Category = Modulus96.Instrument.ProtocolCat.Factory;
        factory.Name = "Protocol";
        // Opening a factory protocol gives Instrument a current protocol to hold the prompt.
        Modulus96.Instrument.Instrument.ProtocolFiles.OpenProtocol(factory);
        var form = new Form { ClientSize = new Size(640, 480) };
        var page = new Panel { Size = new Size(600, 300) };
        form.Controls.Add(page);
        var panel = new Modulus.UserPromptPanel(page, 10, 10);
        form.Show();
        // The prompt panel adds its KeyPad to the form, not to the page.
        var pad = form.Controls.OfType<KeyPad>().Single();

        Press(panel.Controls.OfType<KeySettingControl>().Single());
        // Of the six Enters, only four take effect, because the prompt stops at five lines: "Add
        // dye", "mix" and three empty lines.
        Keys(pad, "A", "d", "d", "Space", "d", "y", "e", "Enter", "m", "i", "x", "Enter", "Enter", "Enter", "Enter", "Enter", "OK");
        Assert.Equal("Add dye\nmix\n\n\n", Modulus96.Instrument.Instrument.CurrentProtocol.GetCurrProtocolSerobj().PromptText);
        Assert.False(pad.Visible);
        form.Dispose();
    }
}
