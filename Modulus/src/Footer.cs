/*
 * Shows the instrument's run state in a strip below the tabs, with the outcome of the last run and
 * a Stop button that other code shows or hides. Two UIManager events both lead to UpdateStatus,
 * which rebuilds the text from Instrument.Status each time. Apart from its controls, the strip
 * keeps only the hide flag. The outcome label is visible only when that flag allows it and the
 * label has text, and the setter and UpdateStatus apply the same test.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using UIControls;
using Modulus96.Instrument;

namespace Modulus
{
	/// <summary>
	/// The strip under the tabs: the run status of the instrument and the button that stops a run.
	/// </summary>
	public class Footer : Panel
	{
		private const int footerHeight = 74;
		private const int footerWidth = 640;

		private Label statusLabel;
		private Label completeLabel;
		private PlainButton cmdStop;
		private bool hideCompleteStatus = true;

		public Footer(Form1 parent, int left, int top)
		{
			Location = new Point(left, top);
			Size = new Size(footerWidth, footerHeight);
			BackColor = Color.FromArgb(64, 64, 64);

			statusLabel = new Label();
			statusLabel.Font = new Font("Tahoma", 14, FontStyle.Regular);
			statusLabel.ForeColor = Color.White;
			statusLabel.BackColor = Color.Transparent;
			statusLabel.Location = new Point(10, 10);
			statusLabel.Size = new Size(400, 26);
			Controls.Add(statusLabel);

			// The outcome of the last run, shown on the Results tab only.
			completeLabel = new Label();
			completeLabel.Font = new Font("Tahoma", 12, FontStyle.Regular);
			completeLabel.ForeColor = Color.White;
			completeLabel.BackColor = Color.Transparent;
			completeLabel.Location = new Point(10, 40);
			completeLabel.Size = new Size(400, 24);
			completeLabel.Visible = false;
			Controls.Add(completeLabel);

			cmdStop = new PlainButton(new Point(footerWidth - 170, 14), "BodyBtnNormal.png", "BodyBtnDown.png", "Stop", new EventHandler(cmdStop_Action));
			cmdStop.Visible = false;
			Controls.Add(cmdStop);

			// Run state changes and plain status updates both redraw the same text.
			UIManager ui = UIManager.Instance();
			ui.InstrumentRunStateChanged += new EventHandler(InstrumentChanged);
			ui.InstrumentStatus += new EventHandler(InstrumentChanged);

			parent.Controls.Add(this);
			// Fills the labels now, before either event has arrived.
			UpdateStatus();
		}

		/// <summary>
		/// True hides the outcome of the last run.
		/// </summary>
		public bool HideCompleteStatus
		{
			set
			{
				hideCompleteStatus = value;
				completeLabel.Visible = !hideCompleteStatus && completeLabel.Text.Length > 0;
			}
		}

		public void ShowStopButton(bool show)
		{
			cmdStop.Visible = show;
		}

		private void cmdStop_Action(object sender, EventArgs e)
		{
			Instrument.StopAction();
		}

		private void InstrumentChanged(object sender, EventArgs e)
		{
			UpdateStatus();
		}

		/// <summary>
		/// Shows the run state, and while running the step, the well and the time left.
		/// </summary>
		private void UpdateStatus()
		{
			InstrumentStatus status = Instrument.Status;
			switch (status.RunState)
			{
				case RunState.Running:
					string text = string.Format("Running step {0}", status.RunNumber);
					if (status.IsReading)
						text += "  Well " + status.WellName;
					if (status.TimeRemaining > 0)
						text += string.Format("  {0}:{1:00} left", status.TimeRemaining / 60, status.TimeRemaining % 60);
					statusLabel.Text = text;
					// A new run clears the last outcome, so the outcome stays hidden until this
					// run completes.
					completeLabel.Text = "";
					break;
				case RunState.Finishing:
					statusLabel.Text = "Finishing";
					break;
				case RunState.Complete:
					statusLabel.Text = "Ready";
					// Any run error other than Success reads as stopped. Finishing and the other
					// states leave the outcome text as it was.
					completeLabel.Text = (status.RunError == (int)RunError.Success) ? "Run complete" : "Run stopped";
					break;
				case RunState.Ready:
					statusLabel.Text = "Ready";
					break;
				case RunState.Initializing:
					statusLabel.Text = "Connecting to instrument";
					break;
				case RunState.UpdateMode:
					statusLabel.Text = "Firmware updated";
					break;
				// Any run state not listed above reads as not connected.
				default:
					statusLabel.Text = "Instrument not connected";
					break;
			}
			completeLabel.Visible = !hideCompleteStatus && completeLabel.Text.Length > 0;
		}
	}
}
