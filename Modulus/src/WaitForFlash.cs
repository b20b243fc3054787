using System;
using System.Drawing;
using System.Windows.Forms;
using UIControls;
using Modulus96.Instrument;

namespace Modulus
{
	/// <summary>
	/// Asks for a USB flash drive and waits for it; once a drive is there the operation runs.
	/// Cancel gives up without running it.
	/// </summary>
	public class WaitForFlash : Form
	{
		/// <summary>
		/// The work that needs the drive.
		/// </summary>
		public delegate void Operation();

		private Label titleLabel;
		private Label messageLabel;
		private PlainButton cmdCancel;
		private bool found = false;

		public WaitForFlash(string title, string message)
		{
			FormBorderStyle = FormBorderStyle.None;
			StartPosition = FormStartPosition.CenterScreen;
			ShowInTaskbar = false;
			ClientSize = new Size(420, 240);
			BackColor = Color.FromArgb(64, 64, 64);

			titleLabel = new Label();
			titleLabel.Font = new Font("Tahoma", 14, FontStyle.Bold);
			titleLabel.ForeColor = Color.White;
			titleLabel.TextAlign = ContentAlignment.MiddleCenter;
			titleLabel.Bounds = new Rectangle(0, 0, 420, 40);
			titleLabel.Text = title;
			Controls.Add(titleLabel);

			messageLabel = new Label();
			messageLabel.Font = new Font("Tahoma", 14, FontStyle.Regular);
			messageLabel.ForeColor = Color.White;
			messageLabel.TextAlign = ContentAlignment.MiddleCenter;
			messageLabel.Bounds = new Rectangle(16, 50, 388, 110);
			messageLabel.Text = (message.Length > 0) ? message + "\r\n\r\nInsert a USB flash drive" : "Insert a USB flash drive";
			Controls.Add(messageLabel);

			cmdCancel = new PlainButton(new Point(130, 176), "BodyBtnNormal.png", "BodyBtnDown.png", "Cancel", new EventHandler(cmdCancel_Action));
			Controls.Add(cmdCancel);
		}

		/// <summary>
		/// Waits for a drive, then runs the operation. Returns at once when a drive is already there.
		/// </summary>
		public void ShowDialog(Operation operation)
		{
			EventHandler flashHandler = new EventHandler(FlashStateChanged);
			UIManager.Instance().FlashStateChanged += flashHandler;
			try
			{
				if (FlashDrive.Detected)
					found = true;
				else
					ShowDialog();
			}
			finally
			{
				UIManager.Instance().FlashStateChanged -= flashHandler;
			}
			if (found)
				operation();
		}

		private void FlashStateChanged(object sender, EventArgs e)
		{
			if (FlashDrive.Detected)
			{
				found = true;
				Close();
			}
		}

		private void cmdCancel_Action(object sender, EventArgs e)
		{
			Close();
		}
	}
}
