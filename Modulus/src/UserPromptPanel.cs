/*
 * Panel that holds one multi-line text setting of up to five lines, edited with an on-screen
 * keypad. Each edit is written at once to the current protocol's PromptText, and Update loads the
 * text from a given protocol. A mouse press on the panel ends sleep mode, or plays a miss sound if
 * it cannot.
 */
namespace Modulus
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using Modulus96.Instrument;
    using UIControls;

    // Creates the control interface for setting up the User Prompt wizard page
	public class UserPromptPanel : Control
	{
        #region Constants

        private const int MAX_LINES = 5;
        private const int panelWidth = 520;
        private const int panelHeight = 220;
        private const int textBtnLeft = 10;
        private const int textBtnTop = 10;
  
        #endregion
		#region Class Instances

        private KeyPad keyPad;

        // Input Text box
        private KeySettingControl cmdUserPromptSetting;

        #endregion

        #region Constructors

        public UserPromptPanel(Control parent, int left, int top)
        {
            // Must run before CreateControls, which reads Parent.Parent to place the keypad.
            parent.Controls.Add(this);

            this.Top = top;
            this.Left = left;
            this.Size = new Size(panelWidth, panelHeight);
            CreateControls();

            this.MouseDown +=new MouseEventHandler(UserPromptPanel_MouseDown);
        }
        #endregion

        #region Creation Logic

        private void CreateControls()
        {

            keyPad = new KeyPad();
            // The keypad belongs to the grandparent control, not to this panel.
            keyPad.SetParent(Parent.Parent);

            CreateInputTextBox();
        }


        // new protocols should clear error message and use default condition so user can proceed without correcting 
        // an old error message.
        public bool InActive
        {
            set { cmdUserPromptSetting.InActive = value; }
        }

        private void CreateInputTextBox()
        {
            cmdUserPromptSetting = new KeySettingControl(keyPad
                                                        , new Point(textBtnLeft, textBtnTop)
                                                        , string.Empty
                                                        , string.Empty
                                                        , "DialogSettingMultiLineNormal.png"
                                                        , "DialogSettingMultiLineDown.png"
                                                        , true);
            cmdUserPromptSetting.Text = "Enter Message";
            cmdUserPromptSetting.ClosePadOnEdit = true;
            // Only this control's notification is switched off; the panel still shows the keypad
            // for editing.
            cmdUserPromptSetting.Notify = false;// for some reason to many alert boxes populate the screen of we allow all
            cmdUserPromptSetting.MultiLine = true;
            cmdUserPromptSetting.MaxLines = MAX_LINES;
            Controls.Add(cmdUserPromptSetting);
            cmdUserPromptSetting.EditedAction += new SettingControl.EditedEventHandler(cmdUserPromptSetting_Action);
            cmdUserPromptSetting.BringToFront();

        }

        private void cmdUserPromptSetting_Action(object sender, EventArgs e)
        {
            // Writes to Instrument.CurrentProtocol, not to the protocol last passed to Update.
            Instrument.CurrentProtocol.GetCurrProtocolSerobj().PromptText = cmdUserPromptSetting.Text;
        }

        /// <summary>
        /// Only loads the text; edits are saved by cmdUserPromptSetting_Action.
        /// </summary>
        public void Update(Protocol protocol)
        {
            cmdUserPromptSetting.Text = protocol.GetCurrProtocolSerobj().PromptText;
         }

        protected void UserPromptPanel_MouseDown(object sender, MouseEventArgs e)
        {
            // no key touch should result in a sleep action
            if (!Sleep.EndSleepMode())
            {
                Sounds sounds = new Sounds();
                sounds.Miss();
                return;
            }
        }

        #endregion
    }
}
