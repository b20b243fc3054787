using System;
using System.IO;
using System.Windows.Forms;
using UIControls;
using Modulus96.Instrument;
using Modulus96.LLC.Client;

namespace Modulus
{
	/// <summary>
	/// Instrument firmware update from the LDF files on the USB flash drive. Setting
	/// UserInterface/LDFUpdate makes the instrument ask for the update ("Update Required") when it
	/// connects; Form1 then sends the files.
	/// </summary>
	public class Update
	{
		private const string ldfPattern = "*.ldf";

		public Update()
		{
		}

		/// <summary>
		/// The LDF files in the flash drive's root folder, or null when there are none.
		/// </summary>
		public FileInfo[] GetLDFFiles()
		{
			if (!FlashDrive.Detected)
				return null;
			DirectoryInfo root = new DirectoryInfo(FlashDrive.Root);
			if (!root.Exists)
				return null;
			FileInfo[] files = root.GetFiles(ldfPattern);
			if (files.Length == 0)
				return null;
			Array.Sort(files, delegate(FileInfo a, FileInfo b) { return string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase); });
			return files;
		}

		/// <summary>
		/// Starts the firmware update. From the Tools tab (testMode) the user confirms first.
		/// </summary>
		public void ConfirmUpdate(bool testMode)
		{
			if (GetLDFFiles() == null)
			{
				Instrument.MsgBox.MessageDialog("Update", "No LDF files found to update", MessageBoxIcon.Information);
				return;
			}
			if (testMode)
			{
				Dialog dialog = UIManager.Instance().Dialog;
				dialog.Modal = true;
				dialog.MessageIcon = MessageBoxIcon.Question;
				dialog.Show("Software Update", "Update the instrument firmware from the USB flash drive?", DialogButtons.YesNo, new EventHandler(dialog_Action));
			}
			else
			{
				StartUpdate();
			}
		}

		private void dialog_Action(object sender, EventArgs e)
		{
			Dialog dialog = (Dialog)sender;
			dialog.Modal = false;
			dialog.MessageIcon = MessageBoxIcon.None;
			if (dialog.DialogResult == DialogResult.Yes)
			{
				StartUpdate();
			}
		}

		private void StartUpdate()
		{
			ConfigSettings.Application.SetValue("UserInterface", "LDFUpdate", true);
			ConfigSettings.Application.Save();
			Instrument.Initialize();
		}
	}
}
