/*
 * Hosts the application's other forms as MDI children inside a fixed-size frame with an embedded
 * background image. The constructor parents the guide, main, help and setup forms, removes the
 * borders of the guide and main forms and places all four at (20, 20). AddForm parents any later
 * form. The user cannot close the frame while the instrument is starting up, running or unloading.
 */
using System;
using System.Drawing ;
using System.Reflection ;
using System.ComponentModel ;
using System.Windows.Forms ;

using log4net; using Modulus96.Instrument;

namespace Modulus

{
	/// <summary>
	/// Bezel, a graphical resource that forms the background of the Application.
	/// </summary>
	public class Bezel : System.Windows.Forms.Form
	{
		/// <summary>
		/// Builds no layout and parents no forms; only the four-form constructor does that.
		/// </summary>
		public Bezel()
		{}

		public Bezel(Form mainForm, Form guideForm, Form helpForm, Form setupForm)
		{
			InitializeComponent();
			IsMdiContainer = true;
			guideForm.MdiParent = this;
			mainForm.MdiParent = this;
			helpForm.MdiParent = this;
			setupForm.MdiParent = this;

			Bitmap bmp = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Modulus.Bezel.png"));
			this.BackgroundImage = bmp;

			// This sub Application acts as a bezel for the other sub Applications
			// Some settings here ensure that they are visible
			guideForm.FormBorderStyle = FormBorderStyle.None;
			mainForm.FormBorderStyle = FormBorderStyle.None;

			// A 640x480 child at (20, 20) in the 680x520 client area leaves a 20-pixel margin on
			// every side for the bezel art.
			int formWidth = 640;
			int formHeight = 480;

			guideForm.ClientSize = new Size(formWidth, formHeight);
			guideForm.StartPosition = FormStartPosition.Manual;
			guideForm.Location = new Point(20, 20);

			mainForm.ClientSize = new Size(formWidth, formHeight);
			mainForm.StartPosition = FormStartPosition.Manual;
			mainForm.Location = new Point(20, 20);

			helpForm.StartPosition = FormStartPosition.Manual;
			helpForm.Location = new Point(20, 20);

			setupForm.StartPosition = FormStartPosition.Manual;
			setupForm.Location = new Point(20, 20);

			this.StartPosition = FormStartPosition.CenterScreen;
			this.MaximizeBox = false;
		}

		public void AddForm(Form form)
		{
			// Unlike the constructor's forms, a form added here is centred rather than placed at
			// (20, 20).
			form.MdiParent = this;
			form.StartPosition = FormStartPosition.CenterScreen;
		}
   
		protected override void Dispose (bool disposing)
		{
		 base.Dispose (disposing) ;
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(Bezel));

			SuspendLayout();
		 
			AutoScaleBaseSize = new Size(5, 13);
			ClientSize = new Size(680, 520);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			Name = "Bezel";
			SizeGripStyle = SizeGripStyle.Hide;
			Text = "Instinct Software";
			FormClosing+=new FormClosingEventHandler(Bezel_FormClosing);

			Load += new EventHandler(Bezel_Load);
			ResumeLayout(false);
		}

		protected override void OnPaint (PaintEventArgs e)
		{
			base.OnPaint (e) ;
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
		}

		private void Bezel_Load(object sender, System.EventArgs e)
		{
			Activate();
		}

		private void Bezel_FormClosing(object sender, FormClosingEventArgs e)
		{
			RunState state = Instrument.Status.RunState;
			// Closes for any reason other than UserClosing, such as shutdown, are never cancelled
			// here.
			if(e.CloseReason == CloseReason.UserClosing)
			{
				if ((state == RunState.RUN_IN_PROGRESS) || (state == RunState.UNLOAD) || (state == RunState.STARTUP))
				{
					e.Cancel = true;
					UIManager.Instance();
					Instrument.MsgBox.MessageDialog("Instrument Busy", "Stop instrument running before closing application", MessageBoxIcon.Hand);
				}
			}
		 }
	}
}
