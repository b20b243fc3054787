using System;
using System.Windows.Forms;

namespace Modulus
{
	/// <summary>
	/// A wizard page made of sub pages, one setting each. Next saves the sub page's setting and
	/// moves to the following sub page; only after the last one does the wizard move on. The side
	/// list shows subTitles, each with its subValues.
	/// </summary>
	public class WizardComplexPage : WizardPage
	{
		protected string[] subTitles;
		protected string[][] subValues;
		protected int subPageCount = 1;

		public WizardComplexPage(Control parent, string title)
			: base(parent, title)
		{
			SetSubTitles();
			SetSubValues();
		}

		/// <summary>
		/// Entering the page starts at its first sub page; leaving it refreshes the side list
		/// values.
		/// </summary>
		public override bool Active
		{
			set
			{
				if (value)
					SubPageIndex = 0;
				base.Active = value;
				SubPageChanged();
			}
		}

		/// <summary>
		/// Saves the sub page's setting. Returns true while the page keeps the wizard: the
		/// setting was refused, or there is a further sub page.
		/// </summary>
		public override bool NextPage()
		{
			if (!SaveSetting(SubPageIndex))
				return true;
			if (SubPageIndex < subPageCount - 1)
			{
				SubPageIndex++;
				SubPageChanged();
				return true;
			}
			return base.NextPage();
		}

		public override bool PrevPage()
		{
			if (SubPageIndex > 0)
			{
				SubPageIndex--;
				SubPageChanged();
				return true;
			}
			return base.PrevPage();
		}

		public override string[] GetSubTitles(bool preActive)
		{
			return subTitles;
		}

		public override string[] GetSubValues(int SubTitleIndex)
		{
			if (subValues == null || SubTitleIndex >= subValues.Length)
				return null;
			return subValues[SubTitleIndex];
		}

		/// <summary>
		/// Back to the first sub page, with the side list values taken from the protocol again.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			SubPageIndex = 0;
			SetSubValues();
		}

		public virtual string GetMainSubTitle()
		{
			return Title;
		}

		/// <summary>
		/// Takes the setting of sub page index into the protocol; false when it was refused.
		/// </summary>
		protected virtual bool SaveSetting(int index)
		{
			return true;
		}

		/// <summary>
		/// The sub page (SubPageIndex) changed, or the page was entered or left.
		/// </summary>
		protected virtual void SubPageChanged()
		{
		}

		protected virtual void SetSubTitles()
		{
		}

		protected virtual void SetSubValues()
		{
		}
	}
}
