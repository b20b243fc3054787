/*
 * Builds the Read tab and keeps it in step with the open protocol and the instrument. Actions here
 * change Instrument.CurrentInfo or the script, then ask UIManager to show the current protocol
 * again. Instrument status events and the public run-state call decide which buttons are inactive
 * and what message stands under the step details. The current step is shared through
 * Instrument.CurrentInfo.ProtocolIndex, which the step buttons, Delete Step and the script list
 * all read or write.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using UIControls;
using Modulus96.Instrument;
using Modulus.InjectorSetup;

namespace Modulus
{
	/// <summary>
	/// The Read tab: the open protocol (chosen on the file pad, saved or discarded), its experiment
	/// notes, the script of its steps with the step shown, the run wizard that sets a step up, the
	/// injector maintenance wizard, the heater, and Start.
	/// </summary>
	public class ReadTabPanel : Panel
	{
		private const int stepButtonWidth = 100;
		private const int stepButtonHeight = 34;
		/// <summary>
		/// At most this many step buttons fit in the row, so UpdateScriptingList shows a window of
		/// the script this wide.
		/// </summary>
		private const int maxStepButtons = 6;

		/// <summary>
		/// The heater's state and set point.
		/// </summary>
		public IncubationPanel incubationPanel;

		private ProtocolSettingControl cmdProtocol;
		private ExperimentNotesSettingControl cmdNotes;
		private PlainButton cmdStart;
		private TouchButton cmdNewStep;
		private TouchButton cmdEditStep;
		private TouchButton cmdDeleteStep;
		private TouchButton cmdInjectors;
		private ArrayList stepButtons = new ArrayList();
		private TouchLabel stepDetails;
		private TouchLabel runMessage;
		private UserPromptPanel userPromptPanel;
		private RunWizard runWizard;
		private SetupWizard setupWizard;
		/// <summary>
		/// Set while the injector setup is seen running, so that the first status after it stops
		/// shows the done message once.
		/// </summary>
		private bool pumpRan = false;

		public ReadTabPanel(Form1 parent)
		{
			Parent = parent;
			UIManager ui = UIManager.Instance();

			cmdProtocol = new ProtocolSettingControl(ui.FilePad, new Point(10, 8), "Protocol", "", "", "");
			cmdProtocol.Size = new Size(330, 43);
			cmdProtocol.EditedAction += new SettingControl.EditedEventHandler(cmdProtocol_Action);
			Controls.Add(cmdProtocol);

			cmdNotes = new ExperimentNotesSettingControl(null, new Point(350, 8), "", "Notes", "NotepadNormal.png", "NotepadDown.png", false);
			Controls.Add(cmdNotes);

			cmdStart = new PlainButton(new Point(470, 6), "BodyBtnNormal.png", "BodyBtnDown.png", "Start", new EventHandler(cmdStart_Action));
			Controls.Add(cmdStart);

			cmdNewStep = AddButton("New Step", 10, new EventHandler(cmdNewStep_Action));
			cmdEditStep = AddButton("Edit Step", 116, new EventHandler(cmdEditStep_Action));
			cmdDeleteStep = AddButton("Delete Step", 222, new EventHandler(cmdDeleteStep_Action));
			cmdInjectors = AddButton("Injectors", 328, new EventHandler(cmdInjectors_Action));

			incubationPanel = new IncubationPanel();
			incubationPanel.Bounds = new Rectangle(440, 98, 190, stepButtonHeight);
			Controls.Add(incubationPanel);

			stepDetails = new TouchLabel();
			stepDetails.Font = new Font("Tahoma", 12, FontStyle.Regular);
			stepDetails.Bounds = new Rectangle(10, 142, 620, 150);
			Controls.Add(stepDetails);

			runMessage = new TouchLabel();
			runMessage.Font = new Font("Tahoma", 12, FontStyle.Bold);
			runMessage.Bounds = new Rectangle(10, 296, 620, 60);
			Controls.Add(runMessage);

			userPromptPanel = new UserPromptPanel(this, 10, 138);
			userPromptPanel.Visible = false;

			runWizard = new RunWizard(parent);
			// Only the run wizard reports its closing, and the refresh this triggers shows a new
			// or edited step.
			runWizard.WizardClosed += new EventHandler(wizard_Closed);
			setupWizard = new SetupWizard(parent);

			// Every status update recomputes the inactive buttons and the run message.
			ui.InstrumentStatus += new EventHandler(InstrumentStatusChanged);
		}

		private TouchButton AddButton(string label, int left, EventHandler action)
		{
			TouchButton button = new TouchButton();
			button.Bounds = new Rectangle(left, 98, stepButtonWidth, stepButtonHeight);
			button.Text = label;
			button.Action += action;
			Controls.Add(button);
			return button;
		}

		/// <summary>
		/// True while the run wizard is choosing the fluorescence filter.
		/// </summary>
		public bool SelectingFilter
		{
			get { return runWizard.SelectingFilter; }
		}

		/// <summary>
		/// Shows the open protocol's name and the step given.
		/// </summary>
		public void DisplayProtocol(Protocol protocol)
		{
			ProtocolSerializable ps = protocol.GetCurrProtocolSerobj();
			cmdProtocol.Text = Instrument.CurrentInfo.Name;

			// A user prompt step shows its prompt panel in place of the step details.
			bool prompt = (ps.Type == OperationType.UserPrompt);
			userPromptPanel.Visible = prompt;
			stepDetails.Visible = !prompt;
			if (prompt)
				userPromptPanel.Update(protocol);
			else
				stepDetails.Text = Describe(protocol);
			UpdateStartButton();
		}

		/// <summary>
		/// One button per step of the script; the current step's button is down.
		/// </summary>
		public void UpdateScriptingList()
		{
			// The old buttons are removed and disposed before new ones are made, so repeated calls
			// do not pile up controls.
			foreach (TouchButton button in stepButtons)
			{
				Controls.Remove(button);
				button.Dispose();
			}
			stepButtons.Clear();

			ArrayList script = Instrument.ProtocolFiles.Script;
			// Once the current step is past the sixth, the window ends at it. With ProtocolIndex 8
			// the first button shown is index 3, so buttons 4 to 9 appear. With index 2 the window
			// starts at 0.
			int first = Math.Max(0, Instrument.CurrentInfo.ProtocolIndex - maxStepButtons + 1);
			for (int i = first; i < script.Count && i < first + maxStepButtons; i++)
			{
				TouchButton button = new TouchButton();
				button.Bounds = new Rectangle(10 + (i - first) * (stepButtonWidth + 4), 56, stepButtonWidth, stepButtonHeight);
				button.Font = new Font("Tahoma", 10, FontStyle.Regular);
				button.Text = string.Format("{0} {1}", i + 1, TypeName(((Protocol)script[i]).GetCurrProtocolSerobj().Type));
				button.State = (i == Instrument.CurrentInfo.ProtocolIndex);
				// The tag keeps the script index that stepButton_Action makes current.
				button.Tag = i;
				button.Action += new EventHandler(stepButton_Action);
				Controls.Add(button);
				stepButtons.Add(button);
			}
			UpdateStartButton();
		}

		/// <summary>
		/// Start is available when the instrument is connected and idle, the script has a step,
		/// the luminescence detector is not warming up and the injectors are not being set up; the
		/// script cannot be changed during a run.
		/// </summary>
		public void UpdateStartButton()
		{
			InstrumentStatus status = Instrument.Status;
			bool idle = (status.RunState == RunState.Ready || status.RunState == RunState.Complete);
			// A run can start only from Ready or Complete, so Finishing still counts as busy. It
			// also waits for the luminescence detector to finish activating and for any injector
			// setup to end.
			cmdStart.InActive = !idle || Instrument.ProtocolFiles.Script.Count == 0 || status.PMTState == PMTState.Activating || status.PumpState == RunState.Running;
			bool running = (status.RunState == RunState.Running || status.RunState == RunState.Finishing);
			cmdNewStep.InActive = running;
			cmdEditStep.InActive = running || Instrument.ProtocolFiles.Script.Count == 0;
			// Delete needs at least two steps, so deleting never leaves the script empty.
			cmdDeleteStep.InActive = running || Instrument.ProtocolFiles.Script.Count < 2;
			// The injector wizard needs an idle instrument with at least one injector fitted and
			// no setup already running.
			cmdInjectors.InActive = !idle || !(status.Injector1Available || status.Injector2Available) || status.PumpState == RunState.Running;
			cmdProtocol.InActive = running;
			cmdNotes.InActive = running;
			userPromptPanel.InActive = running;
		}

		/// <summary>
		/// Uses the status passed in with the run state change rather than reading
		/// Instrument.Status again.
		/// </summary>
		public void InstrumentRunStateChanged(InstrumentStatus status)
		{
			UpdateStartButton();
			ShowRunMessage(status);
		}

		private void InstrumentStatusChanged(object sender, EventArgs e)
		{
			UpdateStartButton();
			ShowRunMessage(Instrument.Status);
		}

		/// <summary>
		/// While a run waits at a user prompt step, its message and how to go on; while the
		/// injector setup runs, its action.
		/// </summary>
		private void ShowRunMessage(InstrumentStatus status)
		{
			string text = "";
			// The injector setup message comes first. A user prompt is shown only when no setup is
			// running or has just finished.
			if (status.PumpState == RunState.Running)
			{
				text = string.Format(SetupWizard.GetResString("running"), SetupWizard.ActionName);
				pumpRan = true;
			}
			else if (pumpRan)
			{
				// Shown on the first update after the setup stops. The flag is then cleared, so
				// later updates fall through to the other cases.
				text = string.Format(SetupWizard.GetResString("done"), SetupWizard.ActionName);
				pumpRan = false;
			}
			else if (status.RunState == RunState.Running && status.IsUserPrompt)
			{
				// RunNumber counts from 1, so run number 3 reads the prompt at PList index 2. When
				// the number is out of range, only the instruction line is shown.
				int step = status.RunNumber - 1;
				if (step >= 0 && step < Instrument.PList.Count)
					text = Instrument.PList[step].PromptText + "\n";
				text += "Press the instrument's button to continue, or Stop.";
			}
			runMessage.Text = text;
		}

		/// <summary>
		/// The settings of a step in words, with the read time estimate for a read.
		/// </summary>
		private string Describe(Protocol protocol)
		{
			ProtocolSerializable ps = protocol.GetCurrProtocolSerobj();
			ReadTiming timing = new ReadTiming();
			string text = TypeName(ps.Type);
			switch (ps.Type)
			{
				// Shaking and incubation return here, without injector, well or read time lines.
				case OperationType.Shaking:
					return string.Format("{0} {1} s, {2}", text, ps.ShakeTime, ps.ShakeIntensity);
				case OperationType.Incubation:
					return string.Format("{0} at {1:0.0} °C for {2}", text, ps.IncubateTemp, timing.TimeString(ps.IncubateTime));
				case OperationType.Luminescence:
					text += string.Format(", integration {0} s", ps.GetIntegrationTime(InjectorID.Injector1));
					break;
				case OperationType.Fluorescence:
					text += ", filter " + ps.FluoroFilter;
					break;
				case OperationType.Absorbance:
					text += " " + ps.GetWavelength1(InjectorID.NONE);
					if (ps.GetWavelengthCount(InjectorID.NONE) > 1)
						text += " / " + ps.GetWavelength2(InjectorID.NONE);
					text += " nm";
					break;
			}
			// Injectors 0 and 1 show as Injector 1 and 2, and only those set to inject are listed.
			for (int i = 0; i < 2; i++)
			{
				if (ps.Inject[i])
					text += string.Format("\nInjector {0}: {1} µl, delay {2} s", i + 1, ps.Volume[i], ps.Delay[i]);
			}
			text += string.Format("\n{0} wells", protocol.WellMapTotal(0));
			// An injection step gets no read time estimate.
			if (ps.Type == OperationType.Dispense)
				return text;

			int seconds;
			// A kinetic read is timed across all its readings; otherwise the estimate is for a
			// single plate read.
			if (ps.Kinetics)
			{
				text += string.Format(", kinetic: {0} readings every {1} s", ps.KineticCount, ps.KineticIntTime);
				seconds = timing.KinPlateTime(protocol);
			}
			else
			{
				seconds = timing.PlateTime(protocol, false);
			}
			text += "\nPlate read time:" + timing.TimeString(seconds);
			return text;
		}

		private static string TypeName(OperationType type)
		{
			switch (type)
			{
				// Enum names are shown as they stand, apart from these two.
				case OperationType.Dispense:
					return "Injection";
				case OperationType.UserPrompt:
					return "User Prompt";
				default:
					return type.ToString();
			}
		}

		/// <summary>
		/// A protocol was picked on the file pad: it is opened from the folder the pad showed.
		/// </summary>
		private void cmdProtocol_Action(object sender, SettingControl.LimitsEventArgs le)
		{
			UIManager ui = UIManager.Instance();
			string name = ui.FilePad.SelectedProtocol;
			// When nothing is picked, the open protocol stays as it was.
			if (string.IsNullOrEmpty(name))
				return;

			ProtocolInfo factory = new ProtocolInfo();
			factory.Category = ProtocolCat.Factory;
			string factoryPath = Instrument.ProtocolFiles.GetProtocolDirectory(factory).FullName;
			ProtocolCat category = ProtocolCat.User;
			// A file of that name in the factory folder makes it a factory protocol, and a match
			// anywhere else leaves User. A later file never undoes a factory match.
			foreach (FileInfo file in ui.FilePad.GetDateSortedFiles())
			{
				if (Path.GetFileNameWithoutExtension(file.Name) == name && file.DirectoryName == factoryPath)
					category = ProtocolCat.Factory;
			}

			ProtocolInfo info = Instrument.CurrentInfo;
			info.Name = name;
			info.Category = category;
			try
			{
				Instrument.ProtocolFiles.OpenProtocol(info);
			}
			catch (Exception ex)
			{
				Instrument.MsgBox.ErrorDialog("Open Protocol", string.Format("Could not open \"{0}\"", name), ex);
			}
			// Runs after a failed open too, so the screen shows whichever protocol is current
			// then.
			ui.DisplayCurrentProtocol();
		}

		private void cmdStart_Action(object sender, EventArgs e)
		{
			Instrument.StartRun();
		}

		private void stepButton_Action(object sender, EventArgs e)
		{
			Instrument.CurrentInfo.ProtocolIndex = (int)((Control)sender).Tag;
			UIManager.Instance().DisplayCurrentProtocol();
		}

		private void cmdNewStep_Action(object sender, EventArgs e)
		{
			runWizard.ShowWizard(true);
		}

		private void cmdEditStep_Action(object sender, EventArgs e)
		{
			runWizard.ShowWizard(false);
		}

		private void cmdDeleteStep_Action(object sender, EventArgs e)
		{
			ArrayList script = Instrument.ProtocolFiles.Script;
			int index = Instrument.CurrentInfo.ProtocolIndex;
			script.RemoveAt(index);
			// The index stays where it was unless it would run past the end, in which case it
			// moves to the new last step. Deleting index 2 of three steps leaves index 1, and
			// deleting index 0 keeps 0.
			Instrument.CurrentInfo.ProtocolIndex = Math.Min(index, script.Count - 1);
			UIManager.Instance().DisplayCurrentProtocol();
		}

		private void cmdInjectors_Action(object sender, EventArgs e)
		{
			setupWizard.ShowWizard();
		}

		private void wizard_Closed(object sender, EventArgs e)
		{
			// Shows the current protocol again once the run wizard has closed.
			UIManager.Instance().DisplayCurrentProtocol();
		}
	}
}
