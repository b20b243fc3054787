using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Modulus96.Instrument;

namespace UIControls
{
    /// <summary>
    /// A pad listing the files of a folder, newest first, by name without the extension. OK
    /// hands the selected file to the setting control that opened the pad. For protocols the
    /// pad holds a factory and a user folder and a button to switch between them.
    /// </summary>
    public class FilePad : EditPad
    {
        private const int buttonSize = 43;
        private const int listLeft = 10;
        private const int listTop = 40;

        protected DirectoryInfo directory;
        protected FileListBox fileListBox;
        protected bool csvFormat = false;

        private DirectoryInfo factoryDirectory;
        private DirectoryInfo userDirectory;
        private bool factory = false;

        private TouchButton cmdOK;
        private TouchButton cmdCancel;
        private TouchButton cmdFolder;
        private TouchButton cmdUp;
        private TouchButton cmdDown;

        public FilePad()
        {
            Size = new Size(500, 350);
            fileListBox = new FileListBox();
            fileListBox.Location = new Point(listLeft, listTop);
            fileListBox.Size = new Size(Width - 90, Height - listTop - 10);
            fileListBox.MultiSelectChanged += new EventHandler(fileListBox_MultiSelectChanged);
            Controls.Add(fileListBox);

            Font = new Font("Tahoma", 11, FontStyle.Regular);
            cmdOK = AddKey("OK", Rectangle.Empty, new EventHandler(cmdOK_Action));
            cmdCancel = AddKey("Cancel", Rectangle.Empty, new EventHandler(cmdCancel_Action));
            cmdFolder = AddKey("User", Rectangle.Empty, new EventHandler(cmdFolder_Action));
            cmdFolder.Visible = false;
            cmdUp = AddKey("Up", Rectangle.Empty, new EventHandler(cmdUp_Action));
            cmdDown = AddKey("Down", Rectangle.Empty, new EventHandler(cmdDown_Action));
            PlaceButtons();
        }

        /// <summary>
        /// Sets the pad's art (the pad takes its size) and whether the files carry checks for
        /// picking several at once.
        /// </summary>
        public void Initialize(string normalArt, string downArt, bool checks)
        {
            SetArt(normalArt, downArt);
            fileListBox.CheckBoxes = checks;
            PlaceButtons();
        }

        /// <summary>
        /// The pad's own buttons sit in a column just inside the right edge: OK and Cancel at the
        /// top, the folder switch in the middle, the page buttons at the bottom.
        /// </summary>
        private void PlaceButtons()
        {
            int left = Width - 70 + 9;
            cmdOK.Bounds = new Rectangle(left, 22, buttonSize, buttonSize);
            cmdCancel.Bounds = new Rectangle(left, 67, buttonSize, buttonSize);
            cmdFolder.Bounds = new Rectangle(left, 202, buttonSize, buttonSize);
            cmdUp.Bounds = new Rectangle(left, Height - 2 * (buttonSize + 5), buttonSize, buttonSize);
            cmdDown.Bounds = new Rectangle(left, Height - buttonSize - 5, buttonSize, buttonSize);
        }

        public TouchButton CmdOK
        {
            get { return cmdOK; }
        }

        /// <summary>
        /// The list shows .csv files rather than .xml files.
        /// </summary>
        public bool CSVformat
        {
            get { return csvFormat; }
        }

        public DirectoryInfo Directory
        {
            set { directory = value; }
        }

        public DirectoryInfo FactoryDirectory
        {
            set
            {
                factoryDirectory = value;
                cmdFolder.Visible = true;
            }
        }

        public DirectoryInfo UserDirectory
        {
            set
            {
                userDirectory = value;
                cmdFolder.Visible = true;
            }
        }

        /// <summary>
        /// True lists the factory folder, false the user folder.
        /// </summary>
        public bool Factory
        {
            set
            {
                factory = value;
                directory = factory ? factoryDirectory : userDirectory;
                cmdFolder.Text = factory ? "User" : "Factory";
            }
        }

        /// <summary>
        /// The name (without extension) of the file selected.
        /// </summary>
        public string SelectedProtocol
        {
            get { return fileListBox.SelectedItemName; }
        }

        /// <summary>
        /// Lists the directory's files, newest first. The operation type is not used here.
        /// </summary>
        public virtual void CreateFileList(int operationType)
        {
            fileListBox.ItemsList.Clear();
            foreach (FileInfo file in GetDateSortedFiles())
                fileListBox.ItemsList.Add(Path.GetFileNameWithoutExtension(file.Name));
        }

        /// <summary>
        /// The directory's files of the listed kind, newest first.
        /// </summary>
        public FileInfo[] GetDateSortedFiles()
        {
            if (directory == null)
                return new FileInfo[0];
            return GetDateSortedFiles(directory.GetFiles(csvFormat ? "*.csv" : "*.xml"));
        }

        /// <summary>
        /// Sorts the files in place by creation time, newest first, and returns them.
        /// </summary>
        public FileInfo[] GetDateSortedFiles(FileInfo[] files)
        {
            DateTime[] times = new DateTime[files.Length];
            for (int i = 0; i < files.Length; i++)
                times[i] = files[i].CreationTime;
            Array.Sort(times, files, new DateComparer());
            return files;
        }

        /// <summary>
        /// A disabled pad takes no touches (while a dialog over it is open).
        /// </summary>
        public void EnablePad(bool enable)
        {
            fileListBox.Enabled = enable;
            foreach (Control control in Controls)
            {
                TouchButton button = control as TouchButton;
                if (button != null)
                    button.InActive = !enable;
            }
            if (enable)
                cmdOK.InActive = fileListBox.MultiSelectMode;
            fileListBox.Invalidate();
        }

        /// <summary>
        /// Opens on a fresh list with the newest file selected.
        /// </summary>
        public override void ShowPad()
        {
            CreateFileList(-1);
            fileListBox.MoveSelection(0);
            base.ShowPad();
        }

        private void fileListBox_MultiSelectChanged(object sender, EventArgs e)
        {
            // Several checked files cannot be opened, so OK waits until the checks are gone.
            cmdOK.InActive = fileListBox.MultiSelectMode;
        }

        private void cmdOK_Action(object sender, EventArgs e)
        {
            Enter();
        }

        private void cmdCancel_Action(object sender, EventArgs e)
        {
            Close();
        }

        private void cmdFolder_Action(object sender, EventArgs e)
        {
            Factory = !factory;
            CreateFileList(-1);
            fileListBox.MoveSelection(0);
        }

        private void cmdUp_Action(object sender, EventArgs e)
        {
            fileListBox.ScrollPage(-1);
        }

        private void cmdDown_Action(object sender, EventArgs e)
        {
            fileListBox.ScrollPage(1);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            string folder = directory == null ? "" : directory.FullName;
            TextRenderer.DrawText(e.Graphics, folder, Font, new Rectangle(listLeft, 8, Width - 90, listTop - 12), Color.Black,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.PathEllipsis);
        }
    }
}
