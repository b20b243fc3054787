using System;
using System.Drawing;
using System.Windows.Forms;
using Modulus96.Instrument;

namespace Modulus
{
	/// <summary>
	/// The heater on the Read tab: whether it is on, and its set point. The heater is switched
	/// and set on the Tools tab.
	/// </summary>
	public class IncubationPanel : Panel
	{
		private Label heaterLabel;

		public IncubationPanel()
		{
			heaterLabel = new Label();
			heaterLabel.Font = new Font("Tahoma", 12, FontStyle.Regular);
			heaterLabel.TextAlign = ContentAlignment.MiddleLeft;
			heaterLabel.Dock = DockStyle.Fill;
			Controls.Add(heaterLabel);
			UpdateDisplay();
		}

		/// <summary>
		/// Shows the heater's state and set point again.
		/// </summary>
		public void UpdateDisplay()
		{
			InstrumentStatus status = Instrument.Status;
			if (!status.HeaterAvailable)
				heaterLabel.Text = "";
			else if (status.HeaterState == HeaterState.Active)
				heaterLabel.Text = string.Format("Heater {0:0.0} °C", status.TargetTempearature);
			else
				heaterLabel.Text = "Heater off";
		}
	}
}
