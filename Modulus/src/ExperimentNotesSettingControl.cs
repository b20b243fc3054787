/*
 * Lets the user edit experiment notes in a shared multi-line edit dialog, in one of two modes
 * fixed by the constructor flag. In the first mode, the dialog is filled from the first script
 * protocol's notes, and Save writes the text back to that protocol and to the current protocol. In
 * the edit mode, the dialog is filled from the current status, and Save changes the first record
 * of the results XML file in the browsed folder. When a flash drive is detected, that file is also
 * written to the flash data directory. Both handlers end by setting State to false.
 */
using System;
using System.Collections.Generic;
using UIControls;

using System.Windows.Forms;

using Modulus96.Instrument;

namespace Modulus
{
    public class ExperimentNotesSettingControl : SettingControl
    {        
        /// <summary>
        /// Line limit for the notes dialog. The dialog is fetched from UIManager in every method,
        /// so the limit is applied again in each handler.
        /// </summary>
        private const int MAX_LINES = 5;
        /// <summary>
        /// Set from the constructor flag. It picks both the prefill source in ShowPad and which of
        /// the two handlers receives the dialog result.
        /// </summary>
        private bool isEdit = false;
        /// <summary>
        /// Appended to AddProtocolFileName to form the results file name in edit mode.
        /// </summary>
        private string fileExtension = ".xml";

        public ExperimentNotesSettingControl(
            EditPad editPad,
            System.Drawing.Point location,
            string preLabel, string postLabel,
            string normalArt, string downArt,
            bool flag)
            : base(editPad, location, preLabel, postLabel, normalArt, downArt) 
        {
            Modal = true;
            CenterLabelVert = true;

            this.isEdit = flag;
        }

        protected override void ShowPad()
        {
            UIManager uiManager = UIManager.Instance();
            EditDialog editDlg = uiManager.EditExperimentNotesDialog;
            
            editDlg.MultiLine = true;
            editDlg.MaxLines = MAX_LINES;

            // Without a script protocol there is no stored note to show, so the placeholder text
            // fills the box.
            if (!this.isEdit)
            {
                if (Instrument.ProtocolFiles.Script.Count > 0)
                {
                    editDlg.EditText = ((Protocol)Instrument.ProtocolFiles.Script[0]).GetCurrProtocolSerobj().ExperimentNotes;
                }
                else
                {
                    editDlg.EditText = "Enter Notes";
                }
            }
            else
            {
                editDlg.EditText = Instrument.CurrentStatus.ExperimentNotes;
            }

            editDlg.OKLabel = "Save";
            editDlg.Modal = true;
            
            if (this.isEdit)
            {
                // The handler matches the prefill branch above, so the text is saved back to the
                // place it was read from.
                editDlg.Show("Experiment Notes", "", DialogButtons.OKCancel, new EventHandler(cmdEditNotes_Action));
            }
            else
            {
                editDlg.Show("Experiment Notes", "", DialogButtons.OKCancel, new EventHandler(cmdSaveNotes_Action));
            }
        }

        public void cmdSaveNotes_Action(Object sender, EventArgs e)
        {
            UIManager uiManager = UIManager.Instance();
            EditDialog editDlg = uiManager.EditExperimentNotesDialog;
            editDlg.MultiLine = true;
            editDlg.MaxLines = MAX_LINES;
            // The dialog's result is only meaningful once it has closed; any result other than OK
            // skips every write.
            DialogResult result = editDlg.DialogResult;

            if (result == DialogResult.OK)
            {
                // The current protocol below is updated even when the script is empty.
                if (Instrument.ProtocolFiles.Script.Count > 0)
                {
                    ((Protocol)Instrument.ProtocolFiles.Script[0]).GetCurrProtocolSerobj().ExperimentNotes = editDlg.EditText;
                }
                Instrument.CurrentProtocol.GetCurrProtocolSerobj().ExperimentNotes = editDlg.EditText;
            }
            
            this.State = false;
            
            uiManager.Dialog.ForceClose();
        }

        public void cmdEditNotes_Action(Object sender, EventArgs e)
        {
            UIManager uiManager = UIManager.Instance();
            EditDialog editDlg = uiManager.EditExperimentNotesDialog;
            editDlg.MultiLine = true;
            editDlg.MaxLines = MAX_LINES;
            DialogResult result = editDlg.DialogResult;

            if (result == DialogResult.OK)
            {
                // For example, a BrowsedPath of D:\Results and an AddProtocolFileName of Run1 give
                // D:\Results\Run1.xml.
                string dirPath = Instrument.ProtocolFiles.BrowsedPath;
                string filename = dirPath + "\\" + Instrument.CurrentStatus.AddProtocolFileName + fileExtension;
                List<ProtocolSerializable> list = new List<ProtocolSerializable>();
                // The list is filled by reference from the file; when no records come back, the
                // count check below skips all updates and writes.
                XMLUtility.DeserializeData(filename, ref list);

                if (list.Count > 0)
                {
                    // Only the first record's notes change; any further records are written back
                    // as they were read.
                    list[0].ExperimentNotes = editDlg.EditText;
                    Instrument.CurrentStatus.ExperimentNotes = editDlg.EditText;
                    ((ResultsHeader)this.Parent).Protocol.SetExperimentNotes(editDlg.EditText);

                    // The list is written back only when it was read.
                    XMLUtility.SerializeData(filename, list);

                    // The flash copy uses the same file name under the flash data directory and
                    // holds the same updated list.
                    if (FlashDrive.Detected)
                    {
                        // save the results to usb drive
                        XMLUtility.SerializeData(
                            Instrument.ProtocolFiles.GetFlashDataDirectory()
                            + "\\" + Instrument.CurrentStatus.AddProtocolFileName + fileExtension, 
                            list);
                    } 
                }
            }

            this.State = false;
        }

        /// <summary>
        /// Both shared dialogs are force-closed before the base class finishes the edit.
        /// </summary>
        public override bool EditComplete()
        {
            CloseDialog();
            return base.EditComplete();
        }

        private void CloseDialog()
        {
            UIManager uiManager = UIManager.Instance();
            uiManager.Dialog.ForceClose();
            uiManager.EditDialog.ForceClose();
        }
    }
}
