/*
 * Opens the protocol file pad, first offering to save pending edits. When the current protocol is
 * edited and the script holds protocols, a Save/Discard/Cancel dialog appears. Save leads to a
 * name prompt that relabels and saves the protocol as a user protocol. Discard rejects the
 * changes, and Cancel only releases the control. Save and Discard both end in ShowFileList, which
 * points the file pad at the factory and user directories for the current operation type and then
 * shows it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Modulus96.Instrument;
using UIControls;


namespace Modulus
{
    public class ProtocolSettingControl : SettingControl
    {
        public ProtocolSettingControl (
            EditPad editPad,
            Point location,
            string preLabel, string postLabel,
            string normalArt, string downArt) : base(
            editPad, location, preLabel, postLabel, normalArt, downArt)
        {
            Modal = true;
            CenterLabelVert = true;
        }

        protected override void ShowPad()
        {
            UIManager uiManager = UIManager.Instance();

            // Both conditions must hold before the prompt appears; otherwise the file list opens
            // at once and unsaved edits are not mentioned.
            if (Instrument.CurrentProtocol.Edited && Instrument.ProtocolFiles.Script.Count > 0)
            {
                Dialog msgDlg = uiManager.Dialog;
                msgDlg.MessageIcon = MessageBoxIcon.Information;
                msgDlg.YesLabel = "Save";
                msgDlg.NoLabel = "Discard";
                msgDlg.MessageFont = new Font("Tahoma", 16, FontStyle.Regular);
                msgDlg.MessageLabel.BackColor = Color.FromArgb(224, 228, 226);
                msgDlg.MessageLabel.ForeColor = Color.Black;
                msgDlg.ButtonFont = new Font("Tahoma", 14, FontStyle.Regular);
                msgDlg.Show(
                    "Open Existing Protocol",
                    "Do you want to save the changes you made? You will lose your changes if you select \"Discard\"?",
                    16,
                    DialogButtons.YesNoCancel,
                    new EventHandler(cmdSaveChanges_Action));
                
            }
            else
            {
                ShowFileList();
            }
        }

        /// <summary>
        /// Handles the Save protocol  message dialog
        /// </summary>
        private void cmdSaveChanges_Action(object sender, EventArgs e)
        {
            UIManager uiManager = UIManager.Instance();
            UIControls.Dialog msgDlg = uiManager.Dialog;
            UIControls.EditDialog editDlg = uiManager.EditDialog;

            // Yes chains into the name dialog, whose handler continues the flow. No discards the
            // edits and opens the list. Cancel releases the button without showing the list.
            switch (msgDlg.DialogResult)
            {
                case DialogResult.Yes:
                    // The current protocol name fills the box, so accepting it unchanged saves
                    // under the same name.
                    editDlg.EditText = Instrument.CurrentInfo.Name;
                    editDlg.OKLabel = "Save";
                    editDlg.Show(
                        "Save Protocol As",
                        "",
                        DialogButtons.OKCancel,
                        new EventHandler(cmdSaveName_Action));
                    // Activate the edit dialog on save name action completion
                    break;
                case DialogResult.No:
                    Instrument.RejectProtocolChanges();
                    ShowFileList();
                    break;
                case DialogResult.Cancel:
                    this.State = false;
                    break;
            }
        }

        /// <summary>
        /// Handles the save new protocol name dialog
        /// </summary>
        private void cmdSaveName_Action(object sender, EventArgs e)
        {
            UIManager uiManager = UIManager.Instance();
            UIControls.EditDialog editDlg = uiManager.EditDialog;

            switch (editDlg.DialogResult)
            {
                case DialogResult.OK:
                    // A null or empty name ends the flow with an error message and no save, and
                    // the file list is not shown.
                    if (string.IsNullOrEmpty(editDlg.EditText))
                    {
                        Instrument.MsgBox.MessageDialog(
                            "Save Protocol As",
                            "Please type a protocol name.",
                            MessageBoxIcon.Error);

                        this.State = false;
                    }
                    else
                    {
                        // Save the current protocol to a new label as a user protocol
                        string oldFileName = this.Text;
                        // The new label and user category must be set before
                        // Instrument.SaveProtocol runs. The control's current Text is passed in as
                        // the old file name.
                        SaveProtocol(editDlg.EditText);
                        Instrument.SaveProtocol(Instrument.CurrentInfo, oldFileName);
                        Instrument.CurrentInfo.Name = editDlg.EditText;
                        uiManager.DisplayCurrentProtocol(); // update new protocol info 

                        this.State = false;
                        // The list opens only after the save, so it can include the newly saved
                        // user protocol.
                        ShowFileList();
                    }
                    break;
                case DialogResult.Cancel:
                    this.State = false;
                    break;
            }
        }

        /// <summary>
        /// update new label for current protocol
        /// </summary>
        private void SaveProtocol(string newName)
        {
            UIManager uiManager = UIManager.Instance();

            // Kept so the label can be restored if the info update or the redisplay throws.
            string oldName = Instrument.CurrentProtocol.GetCurrProtocolSerobj().Label;
            Instrument.CurrentProtocol.GetCurrProtocolSerobj().Label = newName;

            // The label itself is assigned before this block. On failure only the label is
            // reverted, and any CurrentInfo fields assigned before the exception keep their new
            // values.
            try
            {
                Instrument.CurrentInfo.Name = newName;
                Instrument.CurrentInfo.Category = ProtocolCat.User;                
                uiManager.DisplayCurrentProtocol();
            }
            catch (Exception ex)
            {
                // The message still shows the new label, because the label is restored only after
                // this call.
                Instrument.MsgBox.ErrorDialog("Protocol Save Error",
                    string.Format("Could not save \"{0}\"", Instrument.CurrentProtocol.GetCurrProtocolSerobj().Label),
                    ex
                );

                Instrument.CurrentProtocol.GetCurrProtocolSerobj().Label = oldName;
            }
        }

        /// <summary>
        /// Show the file list pad
        /// </summary>
        private void ShowFileList()
        {
            UIManager uiManager = UIManager.Instance();

            // enable to press button to stop opening protocol
            this.State = true;

            // A scratch ProtocolInfo used only to look up directories. Its category is switched
            // between the two lookups, so it yields the factory path first and then the user path
            // for the same operation type.
            ProtocolInfo info = new ProtocolInfo();
            info.OperationType = Instrument.CurrentInfo.OperationType;

            // Protocol lists
            info.Category = ProtocolCat.Factory;
            uiManager.FilePad.FactoryDirectory = Instrument.ProtocolFiles.GetProtocolDirectory(info);

            info.Category = ProtocolCat.User;
            uiManager.FilePad.UserDirectory = Instrument.ProtocolFiles.GetProtocolDirectory(info);

            // Decides which of the two lists the pad opens on, matching the category of the
            // protocol in use.
            if (Instrument.CurrentInfo.Category == ProtocolCat.Factory)
                uiManager.FilePad.Factory = true;
            else
                uiManager.FilePad.Factory = false;

            // Show the select protocol PAD to open a new protocol
            base.ShowPad();
        }
        

        /// <summary>
        /// Both shared dialogs are force-closed so that no prompt from this flow outlives the edit.
        /// </summary>
        public override bool EditComplete()
        {
            CloseDialog();

            return base.EditComplete();
        }

        private void CloseDialog()
        {
            // this function is trying to close unneccessary dialog
            UIManager uiManager = UIManager.Instance();
            uiManager.Dialog.ForceClose();
            uiManager.EditDialog.ForceClose();
        }
    }
}
