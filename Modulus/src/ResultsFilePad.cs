/*
 * Lists result files from the browsed folder by name, without extension, in the order
 * GetDateSortedFiles returns. CSVformat chooses between .csv and .xml files. A Browse button
 * changes the shared BrowsedPath and rebuilds the list. A Delete button asks for confirmation,
 * removes every checked file, rebuilds the list and resets the selection. GetFlashDataDirectory
 * resolves a data folder under a fixed mount root and creates it when the root exists.
 */
using System;
using UIControls;

namespace Modulus
{
    using System;
    using System.Collections;
    using System.Windows.Forms;
    using System.Drawing;
    using System.IO;

    using Modulus96.Instrument;

    /// <summary>
    /// Inherits from the UIControls.FilePad.
    /// This class adds a spacer, delete button and a browse button to the FilePad.
    /// </summary>
    public class ResultsFilePad : FilePad
    {
        /// <summary>
        /// Fixed mount prefix joined to subpaths in CheckUSBPath.
        /// </summary>
        static string root = "\\Thumb Drive";

        // Buttons
        private PlainButton cmdDelete;
        private PlainButton cmdBrowse;

        // Instance variables
        private Dialog confirmDlg;

        // Define multiselect flag
        public bool copySelected = false;

        // Define file extension
        private const string fileExtension = ".xml";

        /// <summary>
        /// Constructor
        /// </summary>
        public ResultsFilePad()
            : base()
        {
            Initialize("ResultsPadNormal.png", "ResultsPadDown.png", true);
            // Narrows the list so the delete and browse column fits at the right edge.
            fileListBox.Size = new Size(420, 271);
            CreateButtons();
        }

        /// <summary>
        /// Create the buttons
        /// </summary>
        private void CreateButtons()
        {
            // The buttons sit in a column near the right edge; for a pad 500 wide, x is 500 − 70 +
            // 9 = 439.
            Point location = new Point(Width - 70 + 9, 112);
            cmdDelete = CreateButton("DeleteBtnNormal.png", "DeleteBtnDown.png", location, new EventHandler(cmdDelete_Action));

            // Browse shares Delete's left edge and sits below it.
            location = new Point(cmdDelete.Left, 157);
            cmdBrowse = CreateButton("BrowseBtnNormal.png", "BrowseBtnDown.png", location, new EventHandler(cmdBrowse_Action));
        }

        /// <summary>
        /// Create buttons
        /// </summary>
        private PlainButton CreateButton(string normalArt, string downArt, Point location, EventHandler action)
        {
            PlainButton newBtn = new PlainButton(location, normalArt, downArt, "", action);
            Controls.Add(newBtn);
            newBtn.BringToFront();

            return newBtn;
        }

        /// <summary>
        /// Performs the delete button action
        /// </summary>
        private void cmdDelete_Action(Object sender, EventArgs e)
        {
            // A new confirmation dialog is built on each press and kept in confirmDlg for
            // DeleteFile.
            confirmDlg = new Dialog("DialogLarge.png");
            confirmDlg.SetParent(Parent);
            confirmDlg.Modal = true;

            // With nothing checked, no confirmation is shown and nothing happens.
            if (fileListBox.GetCheckedItemsCount() > 0)
            {
                string message = "Permanently delete selected results?";
                confirmDlg.Show("Confirm Delete", message, DialogButtons.OKCancel, new EventHandler(DeleteFile));
                // The pad stays disabled while the confirmation is up; DeleteFile enables it again
                // whatever the answer.
                this.EnablePad(false);
            }
        }

        /// <summary>
        /// Performs the browse button action
        /// </summary>
        private void cmdBrowse_Action(Object sender, EventArgs e)
        {
            FolderBrowserDialog browsedDlg = new FolderBrowserDialog();
            // The browser opens at the current folder, and a new choice is stored back into
            // BrowsedPath.
            browsedDlg.SelectedPath = Instrument.ProtocolFiles.BrowsedPath;
            if (browsedDlg.ShowDialog() == DialogResult.OK)
            {
                Instrument.ProtocolFiles.BrowsedPath = browsedDlg.SelectedPath;
                // The list is rebuilt from the new folder and the first item is selected.
                CreateFileList(-1);
                this.fileListBox.MoveSelection(0);
            }
        }

        /// <summary>
        /// Gets the currently selected result
        /// </summary>
        public string SelectedResult
        {
            get
            {
                return fileListBox.SelectedItemName;
            }
        }

        /// <summary>
        /// Joins root and subpath. The subfolder is created only when the mount root exists;
        /// otherwise DirectoryNotFoundException is thrown.
        /// </summary>
        private DirectoryInfo CheckUSBPath(string USBpath)
        {
            // The /Thumb Drive mount path is always the same buth the /Data folder is new
            // and might not exist on first use
            string destDir = root + USBpath;
            DirectoryInfo di = new DirectoryInfo(destDir);
            if (!di.Exists)
            {
                DirectoryInfo d = new DirectoryInfo(root);
                if (d.Exists)
                {
                    di.Create();
                }
                else
                {
                    throw new DirectoryNotFoundException("USB flash drive not found");
                }
            }
            return di;
        }

        public DirectoryInfo GetFlashDataDirectory()
        {
            // For example, this resolves to \Thumb Drive\Modulus Microplate\Data.
            return CheckUSBPath("\\Modulus Microplate\\Data"); 
        }
 

        private void DeleteFile(Object sender, EventArgs e)
        {
            try
            {
                this.EnablePad(true);
                if (confirmDlg.DialogResult == DialogResult.OK)
                {
                    // Checked items are matched to files by the name the list shows, in the
                    // folder CreateFileList listed.
                    for (int i = 0; i < fileListBox.Items.Count; i++)
                    {
                        if (fileListBox.Items[i].Checked)
                        {
                            // Rebuilds the file name from the displayed name and the current
                            // format; for example, Run1 in CSV mode deletes Run1.csv in the listed
                            // folder.
                            new FileInfo(Path.Combine(directory.FullName, fileListBox.Items[i].Name + (CSVformat ? ".csv" : fileExtension))).Delete();
                        }
                    }
                    // Refreshes the list so deleted names disappear before the selection moves.
                    CreateFileList(-1);

                    // Multi-select mode is left after a delete, the OK button is made active, and
                    // the list goes back to the first item.
                    if (fileListBox.MultiSelectMode)
                    {
                        fileListBox.MultiSelectMode = false;
                        CmdOK.InActive = false;
                        fileListBox.ItemsListIndex = 0;
                        this.fileListBox.MoveSelection(0);
                    }
                    else
                    {
                        this.fileListBox.MoveSelection(0);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a locked file, shows the exception text. Files deleted
                // before the failure stay deleted.
                MessageBox.Show(ex.ToString(), "delete file error");
            }

        }

        /// <summary>
        /// Overriden to process results file format
        /// </summary>
        public override void CreateFileList(int operationType)
        {

            directory = new DirectoryInfo(Instrument.ProtocolFiles.BrowsedPath);
            if (!directory.Exists)
            {
                // The missing path is kept for the error message before BrowsedPath is cleared.
                string tempPath = Instrument.ProtocolFiles.BrowsedPath;
                 
                Instrument.ProtocolFiles.BrowsedPath = "";
                directory = new DirectoryInfo(Instrument.ProtocolFiles.BrowsedPath);

                Instrument.MsgBox.MessageDialog("Data File Path", "Could not found path: " + tempPath, MessageBoxIcon.Error);
            }

            // The list box's own item list is filled in place, so the box shows the new names
            // without a copy.
            ArrayList fileList = fileListBox.ItemsList;

            // read csv
            string fileSearchPattern;
            if (CSVformat == true)
            {
                fileSearchPattern = "*.csv";
            }
            else
            {
                fileSearchPattern = "*" + fileExtension;
            }
                
            fileList.Clear();
            if (directory != null)
            {
                FileInfo[] files = directory.GetFiles(fileSearchPattern);
                files = GetDateSortedFiles(files);

                for (int index = 0; index < files.Length; index++)
                {
                    // Drops the last four characters, which covers both .csv and .xml; for
                    // example, Run1.xml becomes Run1.
                    fileList.Add(files[index].Name.Substring(0, files[index].Name.Length - 4));
                }
            }
        }
    }
}
