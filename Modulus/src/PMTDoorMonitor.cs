using System;
using System.Windows.Forms;
using UIControls;
using Modulus96.Instrument;

namespace Modulus
{
	/// <summary>
	/// Watches the instrument door while the luminescence detector (PMT) is active: an open door
	/// lets light onto it, so a warning stays on screen until the door is closed again.
	/// </summary>
	public class PMTDoorMonitor
	{
		private Dialog doorDialog;
		private bool warning = false;

		public PMTDoorMonitor(Form1 parent)
		{
			doorDialog = new Dialog("DialogLarge.png");
			doorDialog.SetParent(parent);
		}

		/// <summary>
		/// Checks the door against the PMT state of the last status.
		/// </summary>
		public void TestDoorState()
		{
			InstrumentStatus status = Instrument.Status;
			bool pmtActive = (status.PMTState == PMTState.Activated || status.PMTState == PMTState.Activating);
			if (!status.DoorClosed && pmtActive)
			{
				if (!warning)
				{
					warning = true;
					doorDialog.MessageIcon = MessageBoxIcon.Warning;
					doorDialog.Show("Door Open", "The luminescence detector is active. Close the instrument door.", DialogButtons.None);
				}
			}
			else if (warning)
			{
				warning = false;
				doorDialog.ForceClose();
			}
		}
	}
}
