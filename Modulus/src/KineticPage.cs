/*
 * Wizard page with two sub pages for a kinetic read: sub page 0 edits the number of readings and
 * sub page 1 the interval. Both number controls sit at the same spot and only one is visible at a
 * time. SubPageChanged loads the visible control from the current protocol, and SaveSetting writes
 * the edited value back and hides the number pad once the entry is valid. While the interval is
 * being typed, each key updates the parent RunWizard's title with estimated well and plate read
 * times, and the summary strings gain each saved value once the user moves past it.
 */
namespace Modulus
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using Modulus96.Instrument;
    using UIControls;

	public class KineticPage : WizardComplexPage
	{
        #region Constructors

		public KineticPage(Control parent, string title)
            :base(parent, title)
		{
            // Configure settings screen
            settingMessage = new TouchLabel();
            settingMessage.Size = new Size(settingMessWidth, settingMessHeight);
            settingMessage.Location = new Point(settingMessLeft,settingMessTop);
            settingMessage.Font = Guide.SmallFont;
            settingMessage.Text = Guide.Resources.GetString("readingsMessage");
			Controls.Add(settingMessage);
			settingMessage.BringToFront();
			
			// Kinetic number of readings (2-250)
            Point location = new Point(settingLeft, settingTop);
            // Both controls use this location; DisplaySettings switches which one is visible.
            cmdReadings = new NumberSettingControl(Guide.GuideNumPad, location, string.Empty, "Readings");
            cmdReadings.MinValue = 2;
            cmdReadings.MaxValue = 250;
			cmdReadings.StepValue = 1;
			cmdReadings.UseBackColor = true;
			cmdReadings.BackColor = Guide.WizBackColor;
			cmdReadings.ClosePadOnEdit = false;
			cmdReadings.InActive = true;
			cmdReadings.EditedAction += new NumberSettingControl.EditedEventHandler(this.cmdReadings_Action);
			Controls.Add(cmdReadings);
			cmdReadings.BringToFront();

            // Interval (.1-60 sec)
			cmdInterval = new NumberSettingControl(Guide.GuideNumPad, location, "Interval", "Secs");
            // UpdateKineticInterval replaces these limits, depending on the read type, each time
            // the interval sub page is shown.
            cmdInterval.MinValue = 0.1f;
            cmdInterval.MaxValue = 60;
			cmdInterval.StepValue = .1f;
			cmdInterval.UseBackColor = true;
			cmdInterval.BackColor = Guide.WizBackColor;
			cmdInterval.ClosePadOnEdit = false;
			cmdInterval.InActive = true;
			cmdInterval.EditedAction += new NumberSettingControl.EditedEventHandler(this.cmdInterval_Action);
            cmdInterval.KeyAction += new NumberSettingControl.KeyEventHandler(this.cmdInterval_KeyAction); 
			Controls.Add(cmdInterval);
			cmdInterval.BringToFront();

        }
        #endregion

        
        private void cmdInterval_KeyAction(object sender, SettingControl.KeyEventArgs ke)
        {
            // ke.EditValue is the value still being typed, so the times follow each key press and
            // are paired with the readings count already saved.
            UpdateTotalTimes(RunWizard.Protocol.GetCurrProtocolSerobj().KineticCount, ke.EditValue);
        }

		/// <summary>
		/// Times are truncated to whole seconds. Example: 10 readings at 1.5 s give a well time of
		/// 15 s; with WellMapTotal(0) of 96, the plate time is 1440 s, which TimeString shows as "
		/// 24m". Parent must be a RunWizard or the cast throws.
		/// </summary>
		public void UpdateTotalTimes(int readings, float interval)
		{

            ReadTiming timing = new ReadTiming();

            int wellSecs = (int)(interval * readings);
            int totalWellSeconds = (int)(RunWizard.Protocol.WellMapTotal(0) * interval * readings);

            string wellMessage = " Well read time: " + timing.TimeString(wellSecs);
            string plateMessage = "Plate read time: " + timing.TimeString(totalWellSeconds);
            ((RunWizard)Parent).TitleMessage = string.Format("{0}\n{1}", wellMessage, plateMessage);
		}
        #region Value Set Responses

		#region Number
        private void cmdReadings_Action(object sender, SettingControl.LimitsEventArgs le)
		{
            UIManager uiManager = UIManager.Instance();
			uiManager.KineticReadingsLimitMessage(le);
		}

        private void cmdInterval_Action(object sender, SettingControl.LimitsEventArgs le)
		{
            UIManager uiManager = UIManager.Instance();
			uiManager.kineticIntLimitMessage(le);
        }

        #endregion

        #endregion

        #region Overrides

        /// <summary>
        /// Index 0 saves the readings and any other index saves the interval. The value is written
        /// to the protocol whether or not EditComplete succeeds. When it fails, the keypad stays
        /// up, the title times are rebuilt from the stored values and false is returned.
        /// </summary>
        protected override bool SaveSetting(int index)
		{
            bool valid = true;
            
            if (index == 0)
            {
                valid = cmdReadings.EditComplete();
                RunWizard.Protocol.GetCurrProtocolSerobj().KineticCount = (int)cmdReadings.CurrentValue;
               
            }
            else
            {
                valid = cmdInterval.EditComplete();

                RunWizard.Protocol.GetCurrProtocolSerobj().KineticIntTime = cmdInterval.CurrentValue;
                if (!valid)
                {
                    UpdateTotalTimes(RunWizard.Protocol.GetCurrProtocolSerobj().KineticCount, RunWizard.Protocol.GetCurrProtocolSerobj().KineticIntTime);
                }
            }

            // Hide keypad
            if(valid)
            {
                Guide.GuideNumPad.Visible = false;
                ((RunWizard)Parent).TitleMessage = "";
            }
            return valid;
		}

		/// <summary>
		/// SetResultStrings runs even when the page is inactive, so the summary text still follows
		/// the sub page index.
		/// </summary>
		protected override void SubPageChanged()
		{
			if (Active)
				DisplaySettings();
			SetResultStrings();
        }

		private void DisplaySettings()
		{

			if (SubPageIndex == 0)
			{
                cmdInterval.Visible = false;
                cmdReadings.Visible = true;
				settingMessage.Text = Guide.Resources.GetString("kinReadingsMessage");
                cmdReadings.CurrentValue = RunWizard.Protocol.GetCurrProtocolSerobj().KineticCount;
                cmdReadings.Editing = true;
				cmdReadings.Invalidate();	
			}
			else
			{
                // Times and limits are set before CurrentValue, so the stored interval is loaded
                // under the limits for the current read type.
                UpdateTotalTimes(RunWizard.Protocol.GetCurrProtocolSerobj().KineticCount, RunWizard.Protocol.GetCurrProtocolSerobj().KineticIntTime);
                UpdateKineticInterval();
                cmdReadings.Visible = false;
                cmdInterval.Visible = true;
                settingMessage.Text = Guide.Resources.GetString("kinIntervalMessage");
                cmdInterval.CurrentValue = RunWizard.Protocol.GetCurrProtocolSerobj().KineticIntTime;
                cmdInterval.Editing = true;
                cmdInterval.Invalidate();
			}

            
		}

        /// <summary>
        /// Adjust the interval limits to the read mode. Luminescence can read as fast as .1s
        /// while Absorbance reads in whole seconds.
        /// </summary>
        public void UpdateKineticInterval()
        {
            // Read types other than these two keep whatever limits were set last.
            if (RunWizard.Protocol.GetCurrProtocolSerobj().Type == OperationType.AbsMeasure)
            {
                cmdInterval.MinValue = 1;
                cmdInterval.MaxValue = 60;
                cmdInterval.StepValue = 1;
            }
            else if (RunWizard.Protocol.GetCurrProtocolSerobj().Type == OperationType.Luminescence)
            {
                cmdInterval.MinValue = 0.1f;
                cmdInterval.MaxValue = 60;
                cmdInterval.StepValue = .1f;
            }
        }

        /// <summary>
        /// Although base class adds the readings and time pages, the sub title is actually
        /// 'Well' for both pages. Thus we have an extra sub page count
        /// </summary>
		protected override void SetSubTitles()
		{
			// Main sub title 
			subTitles = new string[1];
			subTitles[0] = Guide.Resources.GetString("well");
            subPageCount = 2;
		}

        public override string GetMainSubTitle()
        {
            return Guide.Resources.GetString("well");
        }

        protected override void SetSubValues()
        {
            // One group with two labels. It is rebuilt on each SetResultStrings call, so values
            // are never appended twice.
            subValues = new string[1][];
            subValues[0] = new string[2];
            subValues[0][0] = Guide.Resources.GetString("readings");
            subValues[0][1] = Guide.Resources.GetString("interval");
        }

        /// <summary>
        /// Once SubPageIndex reaches 1, the readings label gets the count, for example "Readings
        /// 10". The interval label gets its value and " s" only when the page is no longer active,
        /// for example "Interval 1.5 s".
        /// </summary>
        private void SetResultStrings()
        {
            SetSubValues();

            // Add numerical values
            // First page well results
            if (SubPageIndex >= 1)
            {
                subValues[0][0] += " " + RunWizard.Protocol.GetCurrProtocolSerobj().KineticCount.ToString();
            }
            
            if (SubPageIndex >= 1 && Active == false)
            {
                subValues[0][1] += " " + RunWizard.Protocol.GetCurrProtocolSerobj().KineticIntTime.ToString();
                subValues[0][1] += " s";
            }
        }

		/// <summary>
		/// Get sub title - only Main subtitles used
		/// </summary>
		public override string[] GetSubTitles(bool preActive)
		{
			return subTitles;
        }

        #endregion

        #region Size/Location Variable Declarations and Control Instances

        /// <summary>
        /// Position and size of the message label, used as Point and Size for the control.
        /// </summary>
        private const int settingMessTop = 280;
        private const int settingMessLeft = 60;
        private const int settingMessWidth = 360;
        private const int settingMessHeight = 60;

        private UIControls.TouchLabel settingMessage;
        /// <summary>
        /// Shared location of the readings and interval controls.
        /// </summary>
        private const int settingLeft = 190;
        private const int settingTop = 10;
        private UIControls.NumberSettingControl cmdReadings;
        private UIControls.NumberSettingControl cmdInterval;

        #endregion
		    


	}
}
