using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using UIControls;

namespace Modulus
{
	/// <summary>
	/// A wizard page with a message and a column of radio buttons, one of which is down.
	/// </summary>
	public class RadioWizPage : WizardPage
	{
		private const int bodyLeft = 20;
		private const int bodyTop = 10;
		private const int bodyHeight = 55;
		private const int radioLeft = 40;
		private const int radioTop = 70;
		private const int radioGap = 6;

		private TouchLabel body;
		private ArrayList radios = new ArrayList();
		private string radioNormalArt = "";
		private string radioDownArt = "";

		public RadioWizPage(Control parent, string title)
			: base(parent, title)
		{
			body = new TouchLabel();
			body.Font = Guide.MediumFont;
			body.Bounds = new Rectangle(bodyLeft, bodyTop, Width - 2 * bodyLeft, bodyHeight);
			Controls.Add(body);
		}

		public string BodyText
		{
			set { body.Text = value; }
		}

		/// <summary>
		/// Art of the radios added after this is set; without art a radio is a plain button.
		/// </summary>
		public string RadioNormalArt
		{
			set { radioNormalArt = value; }
		}

		public string RadioDownArt
		{
			set { radioDownArt = value; }
		}

		public void AddRadio(string label)
		{
			TouchButton radio = new TouchButton();
			radio.Font = Guide.MediumFont;
			if (radioNormalArt.Length > 0)
			{
				// The label stands to the right of the radio art.
				radio.Art = new TouchButtonArt(radioNormalArt, radioDownArt);
				radio.PostLabel = label;
			}
			else
			{
				radio.Size = new Size(260, 32);
				radio.Text = label;
			}
			radio.Momentary = false;
			radio.Location = new Point(radioLeft, radioTop + radios.Count * (radio.Height + radioGap));
			radio.Action += new EventHandler(radio_Action);
			radios.Add(radio);
			Controls.Add(radio);
		}

		/// <summary>
		/// The index of the radio that is down, -1 when none is.
		/// </summary>
		public int ActiveIndex
		{
			get
			{
				for (int i = 0; i < radios.Count; i++)
				{
					if (((TouchButton)radios[i]).State)
						return i;
				}
				return -1;
			}
		}

		public void ActivateRadio(int index)
		{
			for (int i = 0; i < radios.Count; i++)
				((TouchButton)radios[i]).State = (i == index);
		}

		private void radio_Action(object sender, EventArgs e)
		{
			// A radio pressed again stays down.
			ActivateRadio(radios.IndexOf(sender));
		}
	}
}
