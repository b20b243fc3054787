/*
 * Three wizard pages that tie touch controls to settings, either through the getter and setter
 * delegates they are given or through the current protocol step's well map. Each page reads its
 * values in when Active is set to true and writes them back when it is set to false, so a value is
 * only saved if the page was shown first. ChoicePage stores an index, SettingsPage stores floats
 * checked against limits, and WellMapPage stores a string of '1' and '0' characters, one per well.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using UIControls;
using Modulus96.Instrument;

namespace Modulus
{
	/// <summary>
	/// A radio page bound to one setting: entering it shows the setting's choice, leaving it
	/// stores the radio chosen.
	/// </summary>
	public class ChoicePage : RadioWizPage
	{
		/// <summary>
		/// The getter returns the index of the radio to light on entry; the setter receives the
		/// chosen index on leave.
		/// </summary>
		public delegate int Getter();
		public delegate void Setter(int index);

		private string[] labels;
		private Getter getter;
		private Setter setter;

		public ChoicePage(Control parent, string title, string body, string[] labels, Getter getter, Setter setter)
			: base(parent, title)
		{
			this.labels = labels;
			this.getter = getter;
			this.setter = setter;
			BodyText = body;
			foreach (string label in labels)
				AddRadio(label);
		}

		public override bool Active
		{
			set
			{
				base.Active = value;
				if (value)
				{
					ActivateRadio(getter());
				}
				else if (ActiveIndex >= 0)
				{
					// Radios were added in the order of labels, so ActiveIndex also picks the
					// label shown as the page's Result.
					setter(ActiveIndex);
					Result = labels[ActiveIndex];
				}
			}
		}
	}

	/// <summary>
	/// A page of number settings, one per sub page, typed on the guide's number pad. A value
	/// outside its limits is refused with the limit message and the pad stays open.
	/// </summary>
	public class SettingsPage : WizardComplexPage
	{
		public delegate float Getter();
		public delegate void Setter(float value);

		private class Setting
		{
			public string Name;
			public string Unit;
			public string Message;
			public float Min;
			public float Max;
			public float Step;
			public Getter Get;
			public Setter Set;
		}

		/// <summary>
		/// Stays null until SetSubTitles creates it, so AddSetting needs SetSubTitles to have run
		/// first.
		/// </summary>
		private List<Setting> settings;
		private NumberSettingControl cmdSetting;
		private TouchLabel settingMessage;

		public SettingsPage(Control parent, string title)
			: base(parent, title)
		{
			settingMessage = new TouchLabel();
			settingMessage.Bounds = new Rectangle(60, 280, 360, 60);
			settingMessage.Font = Guide.SmallFont;
			Controls.Add(settingMessage);

			cmdSetting = new NumberSettingControl(Guide.GuideNumPad, new Point(190, 10), "", "");
			cmdSetting.UseBackColor = true;
			cmdSetting.BackColor = Guide.WizBackColor;
			// The pad stays open after an edit so an out-of-limits value can be typed again;
			// SaveSetting hides it only once an edit is complete.
			cmdSetting.ClosePadOnEdit = false;
			cmdSetting.EditedAction += new SettingControl.EditedEventHandler(cmdSetting_Action);
			Controls.Add(cmdSetting);
		}

		public void AddSetting(string name, string unit, string message, float min, float max, float step, Getter get, Setter set)
		{
			Setting setting = new Setting();
			setting.Name = name;
			setting.Unit = unit;
			setting.Message = message;
			setting.Min = min;
			setting.Max = max;
			setting.Step = step;
			setting.Get = get;
			setting.Set = set;
			settings.Add(setting);
			// subPageCount follows the list, so each added setting becomes one more sub page.
			subPageCount = settings.Count;
			SetSubTitles();
		}

		protected override void SetSubTitles()
		{
			if (settings == null)
				settings = new List<Setting>();
			subTitles = new string[settings.Count];
			for (int i = 0; i < settings.Count; i++)
				subTitles[i] = settings[i].Name;
		}

		protected override void SetSubValues()
		{
			subValues = new string[settings.Count][];
			for (int i = 0; i < settings.Count; i++)
			{
				subValues[i] = new string[1];
				// A getter returning 12.5 with unit "s" gives the display value "12.5 s".
				subValues[i][0] = settings[i].Get().ToString() + " " + settings[i].Unit;
			}
		}

		protected override void SubPageChanged()
		{
			SetSubValues();
			// The value list is refreshed even when the page is hidden; the number control is
			// loaded only for the shown sub page of an active page with settings.
			if (!Active || settings.Count == 0)
				return;

			Setting setting = settings[SubPageIndex];
			cmdSetting.MinValue = setting.Min;
			cmdSetting.MaxValue = setting.Max;
			cmdSetting.StepValue = setting.Step;
			cmdSetting.PostLabel = setting.Unit;
			cmdSetting.CurrentValue = setting.Get();
			settingMessage.Text = setting.Message;
			cmdSetting.Editing = true;
			cmdSetting.Invalidate();
		}

		protected override bool SaveSetting(int index)
		{
			// The setter gets CurrentValue whether or not the edit completed; the return value
			// tells the caller whether it passed.
			bool valid = cmdSetting.EditComplete();
			settings[index].Set(cmdSetting.CurrentValue);
			if (valid)
				Guide.GuideNumPad.Visible = false;
			return valid;
		}

		private void cmdSetting_Action(object sender, SettingControl.LimitsEventArgs le)
		{
			// The warning names the typed value, the value put in its place and the setting's
			// range, for example "Range 0-100 s".
			if (le.OutOfLimits)
			{
				Setting setting = settings[SubPageIndex];
				Instrument.MsgBox.MessageDialog(setting.Name + " Error",
					string.Format("Changed {0} to {1} \r\n\r\nRange {2}-{3} {4}", le.EditValue, le.ReplaceValue, setting.Min, setting.Max, setting.Unit),
					MessageBoxIcon.Warning);
			}
		}
	}

	/// <summary>
	/// The wells of the plate to read: one button per well, and a row letter or column number
	/// that sets or clears the whole row or column.
	/// </summary>
	public class WellMapPage : WizardPage
	{
		/// <summary>
		/// Pixel layout: the well at row r and column c sits at (40 + 32c, 40 + 30r), so row 1,
		/// column 2 is at (104, 70). Each button is 2 pixels smaller than its cell, which leaves a
		/// gap.
		/// </summary>
		private const int wellLeft = 40;
		private const int wellTop = 40;
		private const int wellWidth = 32;
		private const int wellHeight = 30;

		private int rows;
		private int columns;
		private TouchButton[] wells;

		public WellMapPage(Control parent, string title, int rows, int columns)
			: base(parent, title)
		{
			this.rows = rows;
			this.columns = columns;
			wells = new TouchButton[rows * columns];
			for (int r = 0; r < rows; r++)
			{
				// Row headers sit one cell left of column 0, and column headers sit one cell above
				// row 0.
				AddHeader(((char)('A' + r)).ToString(), new Point(wellLeft - wellWidth, wellTop + r * wellHeight), r, -1);
				for (int c = 0; c < columns; c++)
				{
					TouchButton well = new TouchButton();
					well.Bounds = new Rectangle(wellLeft + c * wellWidth, wellTop + r * wellHeight, wellWidth - 2, wellHeight - 2);
					well.Momentary = false;
					well.Font = Guide.SmallFont;
					Controls.Add(well);
					// Wells are stored row by row, at index r * columns + c.
					wells[r * columns + c] = well;
				}
			}
			for (int c = 0; c < columns; c++)
				AddHeader((c + 1).ToString(), new Point(wellLeft + c * wellWidth, wellTop - wellHeight), -1, c);
		}

		private void AddHeader(string label, Point location, int row, int column)
		{
			TouchButton header = new TouchButton();
			header.Bounds = new Rectangle(location, new Size(wellWidth - 2, wellHeight - 2));
			header.Text = label;
			header.Font = Guide.SmallFont;
			// X holds the column and Y the row; -1 marks the unused one so that header_Action
			// matches only this header's line.
			header.Tag = new Point(column, row);
			header.Action += new EventHandler(header_Action);
			Controls.Add(header);
		}

		/// <summary>
		/// A header sets its row or column when any well of it is clear, and clears it otherwise.
		/// </summary>
		private void header_Action(object sender, EventArgs e)
		{
			Point line = (Point)((Control)sender).Tag;
			List<TouchButton> lineWells = new List<TouchButton>();
			for (int i = 0; i < wells.Length; i++)
			{
				// i / columns is the well's row and i % columns its column. With 12 columns, index
				// 14 is row 1 (B), column 2 (header "3"). The -1 never matches.
				if (i / columns == line.Y || i % columns == line.X)
					lineWells.Add(wells[i]);
			}
			// One clear well is enough to set the whole line; a fully set line is cleared.
			bool set = lineWells.Exists(delegate(TouchButton well) { return !well.State; });
			foreach (TouchButton well in lineWells)
				well.State = set;
		}

		public override bool Active
		{
			set
			{
				base.Active = value;
				string map = RunWizard.Protocol.GetCurrProtocolSerobj().WellMap;
				if (value)
				{
					// A well is set only where the map has '1' at its index; a map shorter than
					// the plate leaves the remaining wells clear.
					for (int i = 0; i < wells.Length; i++)
						wells[i].State = (i < map.Length && map[i] == '1');
				}
				else
				{
					char[] bits = new char[wells.Length];
					int count = 0;
					for (int i = 0; i < wells.Length; i++)
					{
						bits[i] = wells[i].State ? '1' : '0';
						if (wells[i].State)
							count++;
					}
					// The stored map always has one character per well, whatever its length was
					// before.
					RunWizard.Protocol.GetCurrProtocolSerobj().WellMap = new string(bits);
					Result = count + " " + Guide.Resources.GetString("wells");
				}
			}
		}
	}
}
