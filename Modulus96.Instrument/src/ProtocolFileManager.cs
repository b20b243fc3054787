/*
 * Keeps the in-memory script, an ArrayList of Protocol objects, and moves it to and from XML
 * protocol files. It also resolves the folders for protocols, results, the archive and a USB
 * drive. The constructor puts one default Protocol into the script so that GetProtocol and the
 * indexer have an entry before any file is opened. OpenProtocol clears the script and refills it
 * from ReadProtocolFile; SetDefault appends to it; SaveCurrentProtocol writes the whole script;
 * SaveNewProtocol writes one protocol. The local folder getters create missing folders and report
 * failures in a message box, while the USB lookup throws when the drive root is missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;

using UIControls;
using Modulus96.Instrument;

namespace Modulus96.Instrument
{
   [XmlInclude(typeof(Protocol))]
	public class ProtocolFileManager
	{
		/// <summary>
		/// The default protocol the constructor places in the script; GetProtocol returns it when
		/// the script is empty.
		/// </summary>
		private Protocol protocol = new Protocol();

		/// <summary>
		/// An untyped list whose entries the indexer and GetProtocol cast to Protocol; any other
		/// kind of item makes those casts throw InvalidCastException.
		/// </summary>
		private ArrayList script = new ArrayList();

		private string dataPath = "";

		/// <summary>
		/// The result-file count at which TestResultFileLimit moves one file to the archive.
		/// </summary>
		private const int maxDataFiles = 50;

		private string fileExtension = ".xml";

		private string browsedPath = "";

      /// <summary>
      /// Switches GetFiles between *.csv and the XML extension, which changes every data and
      /// archive listing.
      /// </summary>
      public bool CSVformat = false;

		/// <summary>
		/// When nothing has been set, falls back to Documents\Valvabex\Instinct Software\Results and
		/// caches that path.
		/// </summary>
		public string BrowsedPath
		{
			get
			{
				// Both null and empty trigger the default: a Results folder under the user's
				// Documents. This is the same folder GetResultPath gives while DataPath keeps its
				// default.
				if (string.IsNullOrEmpty(browsedPath))
				{
					browsedPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Valvabex\\Instinct Software\\Results");
				}
				return browsedPath;
			}
			set{browsedPath = value;}
		}

      public string DataPath
      {
         get 
         {
            // The same lazy caching: the default is computed once and kept until it is set.
            if (string.IsNullOrEmpty(dataPath))
            {
               dataPath = GetDataPath();
            }
            return dataPath;
         }
         set {dataPath = value;}
      }
	
		/// <summary>
		/// Has no bounds check of its own; ArrayList throws ArgumentOutOfRangeException for a bad
		/// index.
		/// </summary>
		public Protocol this[int index]
		{
			get{return (Protocol) script[index];}
			set{script[index] = value;}
		}

		public ArrayList Script
		{
			get{return script;}
			set{script = value;}
		}


      public ProtocolFileManager()
      {
         // Adds the default protocol while holding a lock on the list's SyncRoot.
         lock (script.SyncRoot) { script.Add(protocol); }
      }


		public Protocol GetProtocol(ProtocolInfo protocolInfo)
		{
			// With a non-empty script, an index below 0 or past the last entry throws; for a
			// three-entry script only 0 to 2 pass. With an empty script the index is ignored and
			// the default protocol is returned.
			if (script.Count > 0)
			{
				if (protocolInfo.ProtocolIndex < 0 || protocolInfo.ProtocolIndex > script.Count - 1)
				{
					throw new ArgumentOutOfRangeException("Invalid Script Index");
				}
			}

			if (script.Count > 0)
			{
				return (Protocol) script[protocolInfo.ProtocolIndex];
			}
			return protocol;
		}

      public void OpenProtocol(ProtocolInfo protocolInfo) 
      {
         // The directory is resolved, and created if needed, before the script is cleared. The
         // index is reset to 0 so GetProtocol points at the first loaded protocol.
         DirectoryInfo directory = GetProtocolDirectory(protocolInfo);
         Script.Clear();

			protocolInfo.ProtocolIndex = 0;

			List<ProtocolSerializable> prots = new List<ProtocolSerializable>();
			// Each record returned by ReadProtocolFile is wrapped in a new Protocol and appended
			// in list order. If the read throws, the script stays cleared.
			prots = protocol.ReadProtocolFile(directory, protocolInfo);
			Protocol newProtocol;
			foreach (ProtocolSerializable ps in prots)
			{
				newProtocol = new Protocol();

				newProtocol.SetCurrProtocolSerobj(ps);

				Script.Add(newProtocol);
			}

      }

		public void SaveCurrentProtocol(ProtocolInfo protocolInfo, string currentFileName)
		{
			DirectoryInfo directory = GetProtocolDirectory(protocolInfo);
			string fullname = directory.FullName + "\\" + protocolInfo.Name + fileExtension;
			// Saving under the name the file was opened from deletes the old file without asking.
			// Any other name that already exists shows the overwrite dialog, and only a No answer
			// stops the save.
			if (protocolInfo.Name == currentFileName)
			{
				File.Delete(fullname);
			}
			else if (File.Exists(fullname))
			{
				DialogFrm dialog = new DialogFrm();
				dialog.Show("New Protocol", "Protocol named " + protocolInfo.Name + " already exists. Overwrite?", -1, DialogButtons.YesNo, null);
				DialogResult button = dialog.DialogResult;
				if (button == DialogResult.No) 
				{
					return;
				}
			}
			List<ProtocolSerializable> prots = new List<ProtocolSerializable>();

			// Every protocol in the script is given the current protocol's label and the User
			// category, in memory as well as in the file. Only the first keeps its experiment
			// notes, so a file with several protocols carries one set of notes.
			for (int i = 0; i < Script.Count; i++)
			{
				Protocol temp = (Protocol)Script[i];

				temp.GetCurrProtocolSerobj().Label = Instrument.CurrentProtocol.GetCurrProtocolSerobj().Label;
				temp.GetCurrProtocolSerobj().Category = ProtocolCat.User;

				if (i > 0)
					temp.GetCurrProtocolSerobj().ExperimentNotes = "";

				prots.Add(temp.GetCurrProtocolSerobj());
			}

			// All records go into one file, written as a list.
			XMLUtility.SerializeData(fullname, prots);
		}

		public bool SaveNewProtocol(Protocol prot, ProtocolInfo protocolInfo) 
		{
			DirectoryInfo directory = GetProtocolDirectory(protocolInfo);
			string fullname = directory.FullName + "\\" + protocolInfo.Name + fileExtension;

			// Checked after fullname is built; for an empty name, the warning returns before any
			// file is touched.
			if (string.IsNullOrEmpty(protocolInfo.Name)) 
			{
				Instrument.MsgBox.MessageDialog("Finish", "Please type a protocol name.", MessageBoxIcon.Hand);
				return false;
			}
			
			if (File.Exists(fullname))
			{
				DialogFrm dialog = new DialogFrm();
				dialog.Show("New Protocol", "Protocol named " + protocolInfo.Name + " already exists. Overwrite?", -1, DialogButtons.YesNo, null);
				DialogResult button = dialog.DialogResult;
				if (button == DialogResult.No)
					return false;
			}

			List<ProtocolSerializable> prots = new List<ProtocolSerializable>();
			// Writes one protocol as a one-item list, the same file shape that SaveCurrentProtocol
			// produces.
			prots.Add(prot.GetCurrProtocolSerobj());

			XMLUtility.SerializeData(fullname, prots);
			return true;
		}

      public DirectoryInfo GetProtocolDirectory(ProtocolInfo protocolInfo)
      {
			// Creation failures show a message box instead of throwing, so callers may get back a
			// DirectoryInfo whose folder does not exist.
			DirectoryInfo dir = new DirectoryInfo(GetProtocolPath(protocolInfo));
			try 
			{
				if (!dir.Exists) 
				{
					dir.Create();
				}
			} 
			catch (Exception e) 
			{
				MessageBox.Show(e.Message, "Protocol File Path. Unable to create: " + GetProtocolPath(protocolInfo), 
					MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
			}
			return dir;
      }

		public bool TestResultFileLimit(FileInfo[] files) 
		{
			// With 50 or more files, the last entry of the array is copied to the archive,
			// overwriting a file of the same name, and then deleted; the array's order therefore
			// decides which file moves. Errors during the move are swallowed, and true is returned
			// anyway. For example, 50 files move one and return true, while 49 move nothing and
			// return false.
			if (files.Length >= maxDataFiles) 
			{
				try 
				{
					string archivedFilename = Path.Combine(GetArchiveDirectory().FullName, files[files.Length - 1].Name);
					files[files.Length - 1].CopyTo(archivedFilename, true);
					files[files.Length - 1].Delete();
				}
				catch {}
				return true;
			}
			return false;
		}
   
      public void SetDefault(ProtocolInfo protocolInfo, Protocol protocol)
      {
         // Forces the factory category, so the folder is the one beside the assembly, and reads
         // the file named "Protocol". The records are appended to the script without clearing it,
         // and any failure in the read is swallowed.
         protocolInfo.Category = ProtocolCat.Factory;
         DirectoryInfo dataDirectory = GetProtocolDirectory(protocolInfo);
	 		GetFiles(dataDirectory);
         protocolInfo.Name = "Protocol";
         try
         {
            List<ProtocolSerializable> prots = new List<ProtocolSerializable>();
            prots = protocol.ReadProtocolFile(dataDirectory, protocolInfo);
            Protocol newProtocol;
            foreach (ProtocolSerializable ps in prots)
            {
               newProtocol = new Protocol();

               newProtocol.SetCurrProtocolSerobj(ps);

               Script.Add(newProtocol);
            }
         }
         catch {}
      }

      private string GetProtocolPath(ProtocolInfo protocolInfo)
      {
         string path;
         // Factory protocols live in a Protocols folder beside the calling assembly's code base;
         // user protocols live under DataPath\Protocols.
         if (protocolInfo.Category == ProtocolCat.Factory)
         {
            Uri uri = new Uri(Assembly.GetCallingAssembly().GetName().CodeBase);
            path = Path.GetDirectoryName(uri.LocalPath);
            path = Path.Combine(path, "Protocols");
         }
         else
         {
            path = Path.Combine(DataPath, "Protocols");
         }
         return path;
      }

      public DirectoryInfo GetFlashDataDirectory()
      {
         return CheckUSBPath("\\Valvabex\\Data");
      }

      public DirectoryInfo GetFlashArchiveDirectory()
      {
         return CheckUSBPath("\\Valvabex\\Data\\Archive");
      }

      public DirectoryInfo GetFlashProtocolDirectory()
      {
         return CheckUSBPath("\\Valvabex\\Protocol");
      }

      private DirectoryInfo CheckUSBPath(string USBpath)
      {
         // The sub-path begins with a backslash and is joined onto FlashDrive.Root by plain string
         // concatenation.
         string path = FlashDrive.Root + USBpath;
         DirectoryInfo dir = new DirectoryInfo(path);
         // A missing sub-folder is created only when the drive root exists; otherwise
         // DirectoryNotFoundException is thrown. Unlike the local getters, creation errors here
         // propagate to the caller.
         if (!dir.Exists)
         {
            DirectoryInfo root = new DirectoryInfo(FlashDrive.Root);
            if (root.Exists)
            {
               dir.Create();
            }
            else
            {
               throw new DirectoryNotFoundException("USB flash drive not found");
            }
         }
         return dir;
      }
      
      public DirectoryInfo GetDataDirectory()
      {
			// The same create-on-demand and message-box behaviour as GetProtocolDirectory, applied
			// to DataPath\Results.
			DirectoryInfo dir = new DirectoryInfo(GetResultPath());
			try 
			{
				if (!dir.Exists) 
				{
					dir.Create();
				}
			} 
			catch (Exception e) 
			{
				MessageBox.Show(e.Message, "Data File Path. Unable to create: " + GetResultPath(), 
					MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
			}
			return dir;
      }

      public DirectoryInfo GetArchiveDirectory()
      {
			// The archive sits inside the results folder, at DataPath\Results\Archive.
			DirectoryInfo dir = new DirectoryInfo(GetArchivePath());
			try 
			{
				if (!dir.Exists) 
				{
					dir.Create();
				}
			} 
			catch (Exception e) 
			{
				MessageBox.Show(e.Message, "Archive File Path. Unable to create: " + GetArchivePath(), 
					MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
			}
			return dir;
      }

	/// <summary>
	/// Lists only the top level of the directory; CSVformat picks the file pattern.
	/// </summary>
	public FileInfo[] GetFiles(DirectoryInfo directory) 
   {
      if (CSVformat)
         return directory.GetFiles("*.csv");
      else
			return directory.GetFiles("*" + fileExtension);
	}

	public FileInfo[] GetDataFiles()
	{
		return GetFiles(GetDataDirectory());
	}

	public FileInfo[] GetArchiveFiles()
	{
		return GetFiles(GetArchiveDirectory());
	}
	
	/// <summary>
	/// Gives Documents\Valvabex\Instinct Software.
	/// </summary>
	private string GetDataPath()
	{
		// Built from the user's Documents folder plus two fixed sub-folders; it is the default
		// root for protocols, results and the archive.
		string path;

		string company = "Valvabex";
		path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
		path = Path.Combine(path, company);

		string application = "Instinct Software";
		path = Path.Combine(path, application);
		return path;
	}

	public string GetResultPath()
	{
		// Follows DataPath, so setting DataPath moves the results and archive folders with it.
		string path = Path.Combine(DataPath, "Results");
		return path;
	}

	public string GetArchivePath()
	{
		return Path.Combine(GetResultPath(), "Archive");
	}
	}
}
