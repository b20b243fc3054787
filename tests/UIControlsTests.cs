using System;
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
        var args = new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);
        typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { args });
        typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { args });
    }

    static TouchButton Button(Control parent, string text)
    {
        return parent.Controls.OfType<TouchButton>().Single(b => b.Text == text);
    }

    /// <summary>Runs the touch once the modal loop that the next call starts is running.</summary>
    static void Later(Action touch)
    {
        var timer = new Timer { Interval = 300 };
        timer.Tick += (s, e) => { timer.Stop(); touch(); };
        timer.Start();
    }

    [Fact]
    public void DialogWithOkCancelRaisesTheActionOfTheButtonPressed()
    {
        var form = new DialogFrm();
        DialogResult seen = DialogResult.Abort;
        bool closedFirst = false;
        Later(() => Press(Button(form.DialogControl, "Cancel")));
        form.Show("Delete Archive", "Permanently delete?", -1, DialogButtons.OKCancel,
            (s, e) => { seen = form.DialogResult; closedFirst = !form.Visible; });
        Assert.Equal(DialogResult.Cancel, seen);
        Assert.True(closedFirst);

        form = new DialogFrm();
        form.DialogControl.YesLabel = "Save";
        Later(() => Press(Button(form.DialogControl, "Save")));
        form.Show("Open", "Save changes?", 16, DialogButtons.YesNoCancel, null);
        Assert.Equal(DialogResult.Yes, form.DialogResult);
    }

    [Fact]
    public void ForceCloseClosesAnOpenDialogOnceWithNoResult()
    {
        var dialog = new Dialog("DialogLarge.png");
        var form = new DialogFrm(dialog);
        int actions = 0;
        form.ShowOnTop("Excel export", "Loading report. Please wait...", -1, DialogButtons.None, (s, e) => actions++);
        Assert.True(form.Visible);
        Assert.Empty(dialog.Controls.OfType<TouchButton>());
        dialog.ForceClose();
        dialog.ForceClose();
        Assert.Equal(1, actions);
        Assert.False(form.Visible);
        Assert.Equal(DialogResult.None, dialog.DialogResult);
    }
}
