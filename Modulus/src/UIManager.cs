using System;
using System.Drawing;
using System.Windows.Forms;
using UIControls;
using Modulus96.Instrument;
using Modulus96.LLC.Client;

using Help = Modulus96.Instrument.Help;

namespace Modulus
{
	/// <summary>
	/// Builds the program's screens and holds what they share: the main form, the dialogs and
	/// pads, and the instrument's events passed on to the UI thread.
	/// </summary>
	public class UIManager
	{
		private static UIManager instance;

		/// <summary>
		/// The main form with the tabs.
		/// </summary>
		public Form1 mainForm;

		private Form startForm;
		private Bezel bezel;
		private Help helpForm;
		private Form guideForm;
		private Form setupForm;
		private Footer footer;
		private TabSelector tabSelector;

		private Dialog dialog;
		private EditDialog editDialog;
		private EditDialog editExperimentNotesDialog;
		private NumPad numPad;
		private FilePad filePad;
		private ResultsFilePad resultsFilePad;

		// The USB stick is looked for on this timer; FlashStateChanged is raised when it comes or goes.
		private Timer flashTimer;
		private bool flashDetected = false;
		private const int flashPollInterval_ms = 1000;

		/// <summary>
		/// The instrument's run state changed (raised on the UI thread).
		/// </summary>
		public event EventHandler InstrumentRunStateChanged;

		/// <summary>
		/// The instrument's status changed: progress, readings, errors, door (raised on the UI thread).
		/// </summary>
		public event EventHandler InstrumentStatus;

		/// <summary>
		/// A USB flash drive was plugged in or removed.
		/// </summary>
		public event EventHandler FlashStateChanged;

		private UIManager()
		{
			dialog = new Dialog("DialogLarge.png");
			editDialog = new EditDialog();
			editExperimentNotesDialog = new EditDialog();
			numPad = new NumPad();
			filePad = new FilePad();
			resultsFilePad = new ResultsFilePad();
		}

		public static UIManager Instance()
		{
			if (instance == null)
			{
				instance = new UIManager();
			}
			return instance;
		}

		/// <summary>
		/// Builds the screens. On the instrument's own panel (Windows CE) the main form fills the
		/// screen; elsewhere the Bezel frames it. The first tab is shown at the end.
		/// </summary>
		public void Initialize()
		{
			// The sound setting is read before the Tools tab shows it.
			Sounds.SoundsOff = (bool)ConfigSettings.Application.GetValue("UserInterface", "SoundOff", false);

			mainForm = new Form1();
			dialog.SetParent(mainForm);
			editDialog.SetParent(mainForm);
			editExperimentNotesDialog.SetParent(mainForm);
			numPad.SetParent(mainForm);
			filePad.SetParent(mainForm);
			resultsFilePad.SetParent(mainForm);
			// The results pad lists the results folder (made if missing) from the start, so the
			// archive limit of the first run counts its files.
			resultsFilePad.Directory = Instrument.ProtocolFiles.GetDataDirectory();

			helpForm = new Help();
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				startForm = mainForm;
			}
			else
			{
				// The Bezel also frames a guide and a setup screen, which stay empty.
				guideForm = new Form();
				setupForm = new Form();
				bezel = new Bezel(mainForm, guideForm, helpForm, setupForm);
				// The frame and its art are laid out in pixels; a default font of another size
				// (as on mono) must not stretch them.
				bezel.AutoScale = false;
				// Without a border the forms are as big as their client area (mono sizes a framed
				// child's client area as if it had a border).
				mainForm.Size = new Size(640, 480);
				guideForm.Size = new Size(640, 480);
				startForm = bezel;
				mainForm.Show();
			}

			Instrument.RunStateChanged += new EventHandler(Instrument_RunStateChanged);
			Instrument.StatusChanged += new EventHandler(Instrument_StatusChanged);
			Instrument.HeaterActivationChange += new Instrument.HeaterActivationChangeHandler(Instrument_HeaterActivationChange);

			flashTimer = new Timer();
			flashTimer.Interval = flashPollInterval_ms;
			flashTimer.Tick += new EventHandler(flashTimer_Tick);
			flashTimer.Start();

			ActivateTab(TabSelector.Tabs.Read);
			// The instrument may have changed state before anything listened; an error it
			// reported then is shown once the screen is up.
			Instrument_RunStateChanged(this, EventArgs.Empty);
			startForm.Shown += new EventHandler(startForm_Shown);
		}

		private void startForm_Shown(object sender, EventArgs e)
		{
			if (Instrument.Status.Error != null)
				Instrument_StatusChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// The form that Application.Run shows.
		/// </summary>
		public Form StartForm
		{
			get { return startForm; }
		}

		public Footer Footer
		{
			set { footer = value; }
		}

		public TabSelector TabSelector
		{
			set { tabSelector = value; }
		}

		public Dialog Dialog
		{
			get { return dialog; }
		}

		public EditDialog EditDialog
		{
			get { return editDialog; }
		}

		public EditDialog EditExperimentNotesDialog
		{
			get { return editExperimentNotesDialog; }
		}

		public NumPad NumPad
		{
			get { return numPad; }
		}

		/// <summary>
		/// The protocol file pad.
		/// </summary>
		public FilePad FilePad
		{
			get { return filePad; }
		}

		public ResultsFilePad ResultsFilePad
		{
			get { return resultsFilePad; }
		}

		/// <summary>
		/// True while the new-protocol page (the run wizard) is on screen: the run state is
		/// Wizard then.
		/// </summary>
		public bool IsNewProtocolPageVisible
		{
			get { return Instrument.CurrentStatus.RunState == RunState.Wizard; }
		}

		public void ActivateTab(TabSelector.Tabs tab)
		{
			tabSelector.ActivateTab(tab);
		}

		/// <summary>
		/// Shows the help topic of a tab; the Results tab's topic follows what it shows.
		/// </summary>
		public void DisplayTabHelp(TabSelector.Tabs tab)
		{
			Help.Keys key;
			switch (tab)
			{
				case TabSelector.Tabs.Read:
					key = Help.Keys.HELP_READ;
					break;
				case TabSelector.Tabs.Results:
					key = mainForm.ResultTabKey;
					break;
				case TabSelector.Tabs.Service:
					key = Help.Keys.HELP_TOOLS;
					break;
				default:
					key = Help.Keys.HELP_CONTENTS;
					break;
			}
			helpForm.ShowTopic(key);
		}

		/// <summary>
		/// Brings the main form to the front (true), hiding the help screen, or hides it (false).
		/// </summary>
		public void ShowMainForm(bool show)
		{
			if (show)
			{
				helpForm.Hide();
				mainForm.Show();
				mainForm.BringToFront();
			}
			else
			{
				mainForm.Hide();
			}
		}

		/// <summary>
		/// Reloads the protocol script from the factory default protocol.
		/// </summary>
		public void RestoreAllProtocols()
		{
			ProtocolFileManager files = Instrument.ProtocolFiles;
			Protocol protocol = Instrument.CurrentProtocol;
			ProtocolInfo info = Instrument.CurrentInfo;
			files.Script.Clear();
			info.ProtocolIndex = 0;
			files.SetDefault(info, protocol);
			// Without a factory protocol the script keeps the one it had.
			if (files.Script.Count == 0)
			{
				files.Script.Add(protocol);
			}
		}

		/// <summary>
		/// Shows the current protocol and the script on the Read tab.
		/// </summary>
		public void DisplayCurrentProtocol()
		{
			mainForm.CurrentProtocolChanged(Instrument.CurrentProtocol);
			mainForm.ScriptListChanged();
		}

		/// <summary>
		/// Tells the user a kinetic readings count was replaced by the nearest allowed one.
		/// </summary>
		public void KineticReadingsLimitMessage(SettingControl.LimitsEventArgs le)
		{
			if (le.OutOfLimits)
			{
				Instrument.MsgBox.MessageDialog("Readings Error", string.Format("Changed {0} to {1} \r\n\r\nRange 2-250 readings", le.EditValue, le.ReplaceValue), MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Tells the user a kinetic interval was replaced by the nearest allowed one, with the
		/// limits the interval setting holds to (they depend on the read mode).
		/// </summary>
		public void kineticIntLimitMessage(SettingControl.LimitsEventArgs le)
		{
			if (le.OutOfLimits)
			{
				Instrument.MsgBox.MessageDialog("Interval Error", string.Format("Changed {0} to {1} \r\n\r\nRange {2}-{3} seconds, in steps of {4} seconds", le.EditValue, le.ReplaceValue, le.MinValue, le.MaxValue, le.StepValue), MessageBoxIcon.Warning);
			}
		}

		private void Instrument_RunStateChanged(object sender, EventArgs e)
		{
			// The heater's controls follow the modules the instrument reports once connected.
			Instrument_HeaterActivationChange();
			Raise(InstrumentRunStateChanged, true);
		}

		private void Instrument_HeaterActivationChange()
		{
			Raise(delegate { mainForm.UpdateHeaterRelatedControls(); }, false);
		}

		private void Instrument_StatusChanged(object sender, EventArgs e)
		{
			Raise(InstrumentStatus, false);
		}

		/// <summary>
		/// Raises an event on the main form's thread. A run-state change waits until it has been
		/// handled, so the forms see every state in order.
		/// </summary>
		private void Raise(EventHandler handler, bool wait)
		{
			if (handler == null)
				return;
			if (mainForm.IsHandleCreated && mainForm.InvokeRequired)
			{
				if (wait)
					mainForm.Invoke(handler, this, EventArgs.Empty);
				else
					mainForm.BeginInvoke(handler, this, EventArgs.Empty);
			}
			else
			{
				handler(this, EventArgs.Empty);
			}
		}

		private void flashTimer_Tick(object sender, EventArgs e)
		{
			bool detected = FlashDrive.Detected;
			if (detected != flashDetected)
			{
				flashDetected = detected;
				if (FlashStateChanged != null)
					FlashStateChanged(this, EventArgs.Empty);
			}
		}
	}
}
