/*
 * Offers a radio-button choice of copy targets and starts copying the selected files to the chosen
 * one. A configured FlashDrive folder, when it exists, is the only choice. Otherwise every
 * removable drive is listed. With several entries the pad is shown, and Close copies to the
 * checked one. With exactly one entry the copy starts at once, and with none a message appears.
 */
using System.Collections;
using System.IO;
using UIControls;
using Modulus96.Instrument;
using Modulus96.LLC.Client;

namespace Modulus
{
    class RemovableDrive : RadioBtnPad
    {
        public RemovableDrive()
            : base()
        {
        }

        public override void ShowPad()
        {
            // Clears radios from the last showing, so repeated calls do not stack duplicate
            // entries.
            DeleteAllRadio();

            Initialize("FilterPad.png", "", true);
            ArrayList removeDrives = GetAvailableFlashDrives();
            foreach (string removableDrive in removeDrives)
            {
                AddRadio(removableDrive);
            }
            ActivateRadio(0);

            // Automatically copy results if one removable drive
            if (removeDrives.Count > 1)
            {
                base.ShowPad();
            }
            else if (removeDrives.Count == 1)
            {
                // A single target needs no choice, so it becomes the root and the copy runs
                // without showing the pad.
                FlashDrive.Root = (string)removeDrives[0];
                UIManager.Instance().mainForm.CopySelectedFiles();
            }
            else
            {
                UIManager.Instance().Dialog.Show(
                    "Copy",
                    "There is no USB drive connected.",
                    DialogButtons.OK,
                    null);
            }
        }

        /// <summary>
        /// The root is taken from the current selection before the copy starts.
        /// </summary>
        public override void Close()
        {
            FlashDrive.Root = UpdateRoot();
            UIManager.Instance().mainForm.CopySelectedFiles();
            base.Close();
        }

        /// <summary>
        /// Scans the drives again and indexes the new list with the pad's active radio, so the
        /// selection must still match the list's order. With no drives, the existing root is kept.
        /// </summary>
        public string UpdateRoot()
        {
            ArrayList removeDrives = GetAvailableFlashDrives();
            if (removeDrives.Count > 0) 
            {
                int activeIndex = this.ActiveIndex;
                return (string)removeDrives[activeIndex];
            }
            
            return FlashDrive.Root;
        }

        /// <summary>
        /// Prepare list of removable drives; a folder the settings name plays the one drive
        /// </summary>
        private ArrayList GetAvailableFlashDrives()
        {
            ArrayList removeDrives = new ArrayList();

            // An empty default means no folder is configured, which falls through to the drive
            // scan.
            string folder = (string)ConfigSettings.Application.GetValue("UserInterface", "FlashDrive", "");
            if (folder.Length > 0 && Directory.Exists(folder))
            {
                removeDrives.Add(folder);
                return removeDrives;
            }

            DriveInfo[] drives = DriveInfo.GetDrives();
            foreach (DriveInfo drive in drives)
            {
                if (drive.DriveType == DriveType.Removable)
                {
                    // Drive names are root paths such as E:\.
                    removeDrives.Add(drive.Name);
                }
            }

            return removeDrives;
        }
    }
}
