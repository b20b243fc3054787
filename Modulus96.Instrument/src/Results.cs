/*
 * Holds the protocol that carries a finished run's results, together with helpers for saving it.
 * CopyDataSet must run first: it stamps the read time and instrument serial onto the source
 * protocol, takes a copy, and keeps that copy. Prefix, DateRead, InstrumentSN and FluoOpticalKitID
 * all read and write the copy's serialized object. SaveFinalResult records the run error code,
 * writes the data file and reports any failure in an error dialog. GetDateSortedFiles and
 * DataLimits are separate helpers for ordering file lists and clamping readings.
 */
using System;
using System.IO;
using UIControls;
using Modulus96.Instrument;

namespace Modulus96.Instrument
{
	public class Results
	{
		/// <summary>
		/// Null until CopyDataSet runs; any property that reaches into it throws
		/// NullReferenceException before then.
		/// </summary>
		private Protocol resultsProtocol;

		private string fileExtension = ".xml";

        private string filename;

		public Results()
		{
		}
		
		public void CopyDataSet(Protocol protocolDataSet)
		{
			resultsProtocol = new Protocol();
         // The stamps are set on the source before CopyProtocolSerobj is read, so the copy is
         // taken after them.
         protocolDataSet.GetCurrProtocolSerobj().DateRead = DateTime.Now;
         protocolDataSet.GetCurrProtocolSerobj().InstrumentSN = "SN: " + Instrument.Config.Instrument.sn;
         ProtocolSerializable copy = protocolDataSet.CopyProtocolSerobj;
			resultsProtocol.SetProtocolSerializable(copy);
			// The plate dimensions are assigned again from the source after the copy.
			resultsProtocol.GetCurrProtocolSerobj().PlateColumns = protocolDataSet.GetCurrProtocolSerobj().PlateColumns;
			resultsProtocol.GetCurrProtocolSerobj().PlateRows = protocolDataSet.GetCurrProtocolSerobj().PlateRows;
		}

		public Protocol ResultsProtocol
		{
			get {return resultsProtocol;}
		}
		
		public string Prefix
		{
			get { return resultsProtocol.GetCurrProtocolSerobj().Prefix; }
			set { resultsProtocol.GetCurrProtocolSerobj().Prefix = value; }
		}
		
      /// <summary>
      /// Get and Set method for date time read
      /// </summary>
      public DateTime DateRead
      {
         get {return resultsProtocol.GetCurrProtocolSerobj().DateRead;}
         set {resultsProtocol.GetCurrProtocolSerobj().DateRead = value;}		
      }

      public string InstrumentSN
      {
         get {return resultsProtocol.GetCurrProtocolSerobj().InstrumentSN;}
         set {resultsProtocol.GetCurrProtocolSerobj().InstrumentSN = value;}
      }

      public string FluoOpticalKitID
      {
         get { return resultsProtocol.GetCurrProtocolSerobj().FluoOpticalKitID; }
         set { resultsProtocol.GetCurrProtocolSerobj().FluoOpticalKitID = value; }
      }


      public string Filename 
      {
         get { return filename; } 
         set { filename = value; }
      }

		public void SaveFinalResult(FileInfo[] archiveFiles) 
		{
			// The run error code from the instrument status is stored as the result before
			// writing, so a failed run is saved with its code.
			resultsProtocol.GetCurrProtocolSerobj().Result = Instrument.Status.RunError;
			try 
			{
				// The wait cursor is shown during the write and restored in finally, whether or
				// not the write succeeds.
				MouseCursor.Visible = true;
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
				resultsProtocol.WriteDataFile();
			}
			catch (Exception ex) 
			{
				Instrument.MsgBox.ErrorDialog("Results Save Error", string.Format("Could not save \"{0}\"", resultsProtocol.GetCurrProtocolSerobj().Label), ex);
			}
			finally 
			{
				MouseCursor.Visible = false;
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
			}
		}

		private void DeleteFile(string fileName) 
		{
			try 
			{
				ProtocolFileManager fileManager = new ProtocolFileManager();
				string fullName = fileManager.GetResultPath() + "\\" + fileName + fileExtension;
				FileInfo file = new FileInfo(fullName);
				// Only a zero-length file is deleted. A missing file makes FileInfo.Length throw,
				// and that exception, like any other failure here, is swallowed.
				if (file.Length == 0) 
				{
					File.Delete(fullName);
				}
			}
			catch {}
		}
		
		public FileInfo[] GetDateSortedFiles(FileInfo[] dataFiles)
		{
			DateTime[] fileTimes = new DateTime[dataFiles.Length];
			for (int i = 0; i < dataFiles.Length; i++)
			{
            fileTimes[i] = dataFiles[i].CreationTime;
			}
			// Sorts dataFiles in place, keyed by their creation times through DateComparer, and
			// returns the same array instance.
			Array.Sort(fileTimes, dataFiles, new DateComparer());
			return dataFiles;
		}
		
		public float DataLimits(float data) 
		{
			float value = data;
			// Luminescence readings are raised to at least 1 and, in kinetics mode, capped at
			// 5.0e7; other types pass through unchanged. For example, -3 becomes 1, and 6e7
			// becomes 5e7 only when kinetics is on.
			if (resultsProtocol.GetCurrProtocolSerobj().Type == OperationType.Luminescence) 
			{
				value = Math.Max(1, value);
				if (resultsProtocol.GetCurrProtocolSerobj().Kinetics)
				{
					value = Math.Min(5.0e7f, value);	
				}
			}
			return value;
		}
	}
}
