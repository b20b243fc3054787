using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using UIControls;

namespace Modulus
{
	/// <summary>
	/// A full-screen wizard over the main form: the side list of its pages (RunProgress), the
	/// page's title and message, and Back, Cancel and Next (Finish on the last page). Each page
	/// checks and keeps its own settings when it is left.
	/// </summary>
	public class WizardFrame : Control
	{
		private const int frameWidth = 640;
		private const int frameHeight = 480;
		private const int titleLeft = 190;
		private const int buttonTop = 428;

		/// <summary>
		/// The pages of the wizard in order, as the side list draws them. BuildPages fills it.
		/// </summary>
		protected ArrayList wizPages = new ArrayList();
		protected int pageIndex = 0;

		private RunProgress runProgress;
		private Label title;
		private Label titleMessage;
		private TouchButton cmdBack;
		private TouchButton cmdCancel;
		private TouchButton cmdNext;

		/// <summary>
		/// Raised when the wizard closes, finished or cancelled.
		/// </summary>
		public event EventHandler WizardClosed;

		public WizardFrame(Control parent)
		{
			Bounds = new Rectangle(0, 0, frameWidth, frameHeight);
			BackColor = Guide.WizBackColor;
			Visible = false;
			parent.Controls.Add(this);

			runProgress = new RunProgress(wizPages, "WizProgress.png");
			Controls.Add(runProgress);

			title = new Label();
			title.Font = new Font("Tahoma", 16, FontStyle.Bold);
			title.BackColor = Color.Transparent;
			title.Bounds = new Rectangle(titleLeft, 8, frameWidth - titleLeft - 10, 30);
			Controls.Add(title);

			titleMessage = new Label();
			titleMessage.Font = Guide.SmallFont;
			titleMessage.BackColor = Color.Transparent;
			titleMessage.Bounds = new Rectangle(titleLeft, 40, frameWidth - titleLeft - 10, 34);
			Controls.Add(titleMessage);

			cmdBack = AddButton("Back", titleLeft, new EventHandler(cmdBack_Action));
			cmdCancel = AddButton("Cancel", titleLeft + 150, new EventHandler(cmdCancel_Action));
			cmdNext = AddButton("Next", frameWidth - 130, new EventHandler(cmdNext_Action));
		}

		private TouchButton AddButton(string label, int left, EventHandler action)
		{
			TouchButton button = new TouchButton();
			button.Bounds = new Rectangle(left, buttonTop, 120, 44);
			button.Text = label;
			button.Action += action;
			Controls.Add(button);
			return button;
		}

		/// <summary>
		/// Text under the page title, such as the read time estimates.
		/// </summary>
		public string TitleMessage
		{
			set { titleMessage.Text = value; }
		}

		/// <summary>
		/// Opens the wizard on its first page.
		/// </summary>
		protected void StartWizard()
		{
			foreach (Control control in Controls)
			{
				if (control is WizardPage)
					((WizardPage)control).Reset();
			}
			Guide.GuideNumPad.SetParent(this);
			Guide.GuideNumPad.Location = new Point(105, 80);
			BuildPages();
			pageIndex = 0;
			Visible = true;
			BringToFront();
			ShowPage();
		}

		/// <summary>
		/// Puts the wizard's pages, as the settings so far call for, into wizPages.
		/// </summary>
		protected virtual void BuildPages()
		{
		}

		/// <summary>
		/// The last page was left: the wizard's work is done.
		/// </summary>
		protected virtual void Finish()
		{
		}

		/// <summary>
		/// The wizard was cancelled: what it changed is undone.
		/// </summary>
		protected virtual void Cancel()
		{
		}

		protected WizardPage CurrentPage
		{
			get { return (WizardPage)wizPages[pageIndex]; }
		}

		private void ShowPage()
		{
			Guide.GuideNumPad.Close();
			TitleMessage = "";
			title.Text = CurrentPage.Title;
			CurrentPage.Active = true;
			UpdateButtons();
		}

		private void UpdateButtons()
		{
			cmdBack.InActive = (pageIndex == 0);
			cmdNext.Text = (pageIndex == wizPages.Count - 1) ? "Finish" : "Next";
			runProgress.Invalidate();
		}

		private void cmdNext_Action(object sender, EventArgs e)
		{
			if (CurrentPage.NextPage())
			{
				UpdateButtons();
				return;
			}
			// The page was left; the pages after it follow the choices made so far.
			BuildPages();
			if (pageIndex < wizPages.Count - 1)
			{
				pageIndex++;
				ShowPage();
			}
			else
			{
				Finish();
				Close();
			}
		}

		private void cmdBack_Action(object sender, EventArgs e)
		{
			if (CurrentPage.PrevPage())
			{
				UpdateButtons();
				return;
			}
			if (pageIndex > 0)
				pageIndex--;
			ShowPage();
		}

		private void cmdCancel_Action(object sender, EventArgs e)
		{
			Cancel();
			Close();
		}

		private void Close()
		{
			Guide.GuideNumPad.Close();
			Visible = false;
			if (WizardClosed != null)
				WizardClosed(this, EventArgs.Empty);
		}
	}
}
