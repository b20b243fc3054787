using System;
using System.Drawing;
using System.Windows.Forms;
using Modulus96.Instrument;

namespace Modulus
{
	/// <summary>
	/// The Read tab. This holds what the main form calls; the protocol choice, the step list and
	/// the run controls belong to the read workflow.
	/// </summary>
	public class ReadTabPanel : Panel
	{
		/// <summary>
		/// The incubation settings of the current protocol.
		/// </summary>
		public IncubationPanel incubationPanel;

		private Label protocolLabel;
		private bool selectingFilter = false;

		public ReadTabPanel(Form1 parent)
		{
			Parent = parent;
			incubationPanel = new IncubationPanel();

			protocolLabel = new Label();
			protocolLabel.Font = new Font("Tahoma", 14, FontStyle.Regular);
			protocolLabel.BackColor = Color.Transparent;
			protocolLabel.Bounds = new Rectangle(20, 20, 600, 30);
			Controls.Add(protocolLabel);
		}

		/// <summary>
		/// True while the fluorescence filter pad is open.
		/// </summary>
		public bool SelectingFilter
		{
			get { return selectingFilter; }
		}

		public void DisplayProtocol(Protocol protocol)
		{
			protocolLabel.Text = "Protocol: " + protocol.GetCurrProtocolSerobj().Label;
		}

		public void UpdateScriptingList()
		{
		}

		public void UpdateStartButton()
		{
		}

		public void InstrumentRunStateChanged(InstrumentStatus status)
		{
		}
	}
}
