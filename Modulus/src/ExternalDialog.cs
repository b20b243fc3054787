using System;
using System.Drawing;
using System.Windows.Forms;
using UIControls;

namespace Modulus
{
	/// <summary>
	/// The screen shown while an external PC controls the instrument. It stays until the user
	/// takes control back at the touch screen.
	/// </summary>
	public class ExternalDialog : Form
	{
		private Label messageLabel;
		private PlainButton cmdReturn;

		public ExternalDialog()
		{
			FormBorderStyle = FormBorderStyle.None;
			StartPosition = FormStartPosition.CenterScreen;
			ShowInTaskbar = false;
			ClientSize = new Size(640, 480);
			BackColor = Color.FromArgb(64, 64, 64);

			messageLabel = new Label();
			messageLabel.Font = new Font("Tahoma", 18, FontStyle.Regular);
			messageLabel.ForeColor = Color.White;
			messageLabel.TextAlign = ContentAlignment.MiddleCenter;
			messageLabel.Bounds = new Rectangle(40, 120, 560, 120);
			messageLabel.Text = "The instrument is controlled by an external PC.";
			Controls.Add(messageLabel);

			cmdReturn = new PlainButton(new Point(240, 300), "BodyBtnNormal.png", "BodyBtnDown.png", "Take Control", new EventHandler(cmdReturn_Action));
			Controls.Add(cmdReturn);
		}

		/// <summary>
		/// Shows the screen and returns when the user takes control back.
		/// </summary>
		public void ShowScreen()
		{
			ShowDialog();
		}

		private void cmdReturn_Action(object sender, EventArgs e)
		{
			Close();
		}
	}
}
