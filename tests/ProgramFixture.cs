using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Modulus;
using Modulus96.Instrument;
using Modulus96.LLC.Client;

/// <summary>
/// The program as App.Main builds it, on a thread of its own with its message loop: the settings
/// in a folder of their own (the simulated instrument on port USB, sound off, a folder that plays
/// the USB stick), then UIManager and its start form. UIManager and Instrument are static, so the
/// tests of a class share one start.
/// </summary>
public abstract class ProgramFixture : IDisposable
{
    public UIManager UI;
    private Control marshal;

    /// <summary>
    /// Starts the program after the given set-up, and returns once started holds.
    /// </summary>
    protected void Start(string config, string stick, Action setup, Func<bool> started)
    {
        ManualResetEvent ready = new ManualResetEvent(false);
        Exception failed = null;
        Thread uiThread = new Thread(() =>
        {
            try
            {
                ConfigSettings.ConfigPath = config;
                ConfigSettings.Application.Load();
                ConfigSettings.Application.SetValue("Communications", "SerialPort", "USB");
                ConfigSettings.Application.SetValue("UserInterface", "SoundOff", true);
                ConfigSettings.Application.SetValue("UserInterface", "FlashDrive", stick);
                ConfigSettings.Application.Save();
                setup();

                Instrument.Initialize();
                UI = UIManager.Instance();
                UI.Initialize();
                Instrument.StartForm = UI.StartForm;
                UI.StartForm.Show();
                marshal = new Control();
                marshal.CreateControl();
                ShellTests.WaitFor(started);
            }
            catch (Exception ex)
            {
                failed = ex;
            }
            ready.Set();
            Application.Run();
        });
        uiThread.SetApartmentState(ApartmentState.STA);
        uiThread.IsBackground = true;
        uiThread.Start();
        ready.WaitOne();
        if (failed != null)
            ExceptionDispatchInfo.Capture(failed).Throw();
    }

    /// <summary>
    /// Runs a test's body on the program's thread.
    /// </summary>
    public void Run(Action body)
    {
        Exception failed = null;
        marshal.Invoke((MethodInvoker)(() =>
        {
            try { body(); }
            catch (Exception ex) { failed = ex; }
        }));
        if (failed != null)
            ExceptionDispatchInfo.Capture(failed).Throw();
    }

    public void Dispose()
    {
        // The instrument stays for other tests; its events no longer go to this thread, and the
        // windows of this program go.
        Run(() =>
        {
            Instrument.Dispose();
            Instrument.StartForm = null;
            UI.StartForm.Dispose();
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => !f.InvokeRequired).ToList())
                form.Dispose();
        });
        // The thread stays, idle, to the end of the run: a thread of windows that ends while the
        // next tests show theirs upsets mono's windowing.
        FreshProgram();
    }

    /// <summary>
    /// Other test classes start the program too, each on a thread of its own: the
    /// singletons that hold its windows start afresh.
    /// </summary>
    internal static void FreshProgram()
    {
        BindingFlags statics = BindingFlags.NonPublic | BindingFlags.Static;
        typeof(UIManager).GetField("instance", statics).SetValue(null, null);
        typeof(Guide).GetField("guideNumPad", statics).SetValue(null, null);
        typeof(Instrument).GetField("RunStateChanged", statics).SetValue(null, null);
        typeof(Instrument).GetField("StatusChanged", statics).SetValue(null, null);
        typeof(Instrument).GetField("HeaterActivationChange", statics).SetValue(null, null);
    }
}
