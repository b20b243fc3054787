using System;
using System.Drawing;
using System.Windows.Forms;
using Modulus96.Instrument;
using Modulus96.LLC.Client;

namespace Modulus
{
	/// <summary>
	/// The heading of the Tools tab: its title and the port and state of the instrument.
	/// </summary>
	public class ServiceHeader : Panel
	{
		private const int headerHeight = 50;
		private const int headerWidth = 640;

		private Label titleLabel;
		private Label stateLabel;

		public ServiceHeader(Control parent, int left, int top)
		{
			Location = new Point(left, top);
			Size = new Size(headerWidth, headerHeight);
			BackColor = Color.Transparent;

			titleLabel = new Label();
			titleLabel.Font = new Font("Tahoma", 18, FontStyle.Bold);
			titleLabel.BackColor = Color.Transparent;
			titleLabel.Location = new Point(10, 12);
			titleLabel.Size = new Size(200, 32);
			titleLabel.Text = "Tools";
			Controls.Add(titleLabel);

			stateLabel = new Label();
			stateLabel.Font = new Font("Tahoma", 12, FontStyle.Regular);
			stateLabel.BackColor = Color.Transparent;
			stateLabel.Location = new Point(220, 18);
			stateLabel.Size = new Size(410, 24);
			stateLabel.TextAlign = ContentAlignment.MiddleRight;
			Controls.Add(stateLabel);

			UIManager.Instance().InstrumentRunStateChanged += new EventHandler(InstrumentRunStateChanged);
			parent.Controls.Add(this);
		}

		/// <summary>
		/// Shows the header with fresh instrument details, or hides it.
		/// </summary>
		public void Display(bool show)
		{
			if (show)
				UpdateState();
			Visible = show;
		}

		private void InstrumentRunStateChanged(object sender, EventArgs e)
		{
			if (Visible)
				UpdateState();
		}

		private void UpdateState()
		{
			string port = (string)ConfigSettings.Application.GetValue("Communications", "SerialPort", "COM1");
			string state = Instrument.CheckConnected() ? "connected" : "not connected";
			stateLabel.Text = string.Format("Instrument {0} (port {1})", state, port);
		}
	}
}
