using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Modulus96.Instrument;

using Help = Modulus96.Instrument.Help;

namespace Modulus
{
	/// <summary>
	/// The Results tab. This holds what the main form, the Tools tab and the results header call;
	/// showing, stepping through, copying and exporting results belong to the results view.
	/// </summary>
	public class ResultsTabPanel : Panel
	{
		/// <summary>
		/// Set by the Tools tab's archive delete: copy every file in dataFiles, and deleteOnServiceTab
		/// stays true only when the copy worked.
		/// </summary>
		public bool copyAll = false;
		public FileInfo[] dataFiles;
		public bool deleteOnServiceTab = false;

		private Protocol runningProtocol;
		private ResultPanel resultPanel;
		private int resultsFileIndex = -1;
		private int lastOpenedResultsFileIndex = -1;
		private string currentOpenedResultFile = "";
		private string ratioType = "Both Readings";

		public ResultsTabPanel(Control parent)
		{
			Parent = parent;
			resultPanel = new ResultPanel();
			Controls.Add(resultPanel);
		}

		public Help.Keys HelpKey
		{
			get { return Help.Keys.HELP_RESULTS; }
		}

		/// <summary>
		/// The protocol of the run in progress.
		/// </summary>
		public Protocol RunningProtocol
		{
			get { return runningProtocol; }
			set { runningProtocol = value; }
		}

		/// <summary>
		/// The result file wanted on screen; -1 for none.
		/// </summary>
		public int ResultsFileIndex
		{
			get { return resultsFileIndex; }
		}

		/// <summary>
		/// The result file last read; -1 for none.
		/// </summary>
		public int LastOpenedResultsFileIndex
		{
			get { return lastOpenedResultsFileIndex; }
		}

		public string CurrentOpenedResultFile
		{
			get { return currentOpenedResultFile; }
		}

		public string RatioType
		{
			get { return ratioType; }
		}

		public int getRunIndex()
		{
			return resultPanel.RunIndex;
		}

		public void DisplayFirstFile(bool reload)
		{
		}

		public void ReadDataFile(int index)
		{
		}

		public void DisplayNextFile()
		{
		}

		public void DisplayPreviousFile()
		{
		}

		public void DisplayResult(string protocolFileName)
		{
		}

		public void DisplayConcentration(ResultMode mode)
		{
		}

		public void UpdateFullBtn()
		{
		}

		public void UpdateResultMode(ResultMode mode, Protocol protocol)
		{
		}

		public void DataUpdate()
		{
		}

		public void RunComplete()
		{
		}

		public void CopyResults()
		{
		}

		public void SaveToCSVFile(List<ProtocolSerializable> list, string directory, string filename)
		{
		}

		public void InstrumentRunStateChanged(InstrumentStatus status)
		{
		}
	}
}
