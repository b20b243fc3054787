using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Modulus96.Instrument;
using UIControls;

using Help = Modulus96.Instrument.Help;

namespace Modulus
{
	/// <summary>
	/// The Results tab: the header (name, date, error, file and analysis buttons), the plate grid
	/// or the curve-fit graph, the run selector and the view settings (full plate, ratio, curve
	/// fit, absorbance method, copy to a USB drive). It shows the result files of the results
	/// folder newest first, or the run in progress.
	/// </summary>
	public class ResultsTabPanel : Panel
	{
		private const int headerHeight = 47;
		private const int gridWidth = 518;
		private const int sideLeft = 522;
		private const int sideWidth = 114;
		private const int sideButtonHeight = 36;

		private static readonly string[] ratioTypes = { "Both Readings", "Read1 / Read2", "Read2 / Read1", "Read1 - Read2", "Read2 - Read1" };
		private static readonly string[] curveFits = { "Measurement", "Linear Fit", "Quadratic Fit", "Cubic Fit", "2 Parameters", "4 Parameters", "Cubic Spline", "Point to Point", "OD 260/280", "Dose-Response" };
		private static readonly string[] absMethods = { "AB", "%T", "%A" };

		/// <summary>
		/// Set by the Tools tab's archive delete: copy every file in dataFiles, and deleteOnServiceTab
		/// stays true only when the copy worked.
		/// </summary>
		public bool copyAll = false;
		public FileInfo[] dataFiles;
		public bool deleteOnServiceTab = false;

		public CFGraphPanel cfGraphPanel;

		private Protocol runningProtocol;
		private Protocol protocol;
		private Protocol liveProtocol;
		private ResultPanel resultPanel;
		private ResultsHeader header;
		private RunPanel runPanel;
		private TouchButton cmdFull;
		private TouchButton cmdRatio;
		private TouchButton cmdCurveFit;
		private TouchButton cmdAbsMethod;
		private TouchButton cmdCopy;
		private RadioBtnPad ratioPad;
		private RemovableDrive removableDrive;
		private int resultsFileIndex = -1;
		private int lastOpenedResultsFileIndex = -1;
		private string currentOpenedResultFile = "";
		private string ratioType = "Both Readings";
		// The run last analysed, so that the CurveFit view analyses a run when it comes on screen.
		private int analysedRun = -1;

		public ResultsTabPanel(Control parent)
		{
			Parent = parent;

			resultPanel = new ResultPanel();
			resultPanel.Location = new Point(0, headerHeight);
			resultPanel.Size = new Size(gridWidth, 313);
			Controls.Add(resultPanel);

			cfGraphPanel = new CFGraphPanel();
			cfGraphPanel.Location = resultPanel.Location;
			cfGraphPanel.Size = resultPanel.Size;
			cfGraphPanel.Visible = false;
			Controls.Add(cfGraphPanel);

			header = new ResultsHeader(this, 0, 0, resultPanel);

			runPanel = new RunPanel(this, resultPanel);
			runPanel.Location = new Point(sideLeft - 4, headerHeight + 4);

			int top = runPanel.Bottom + 6;
			cmdFull = CreateSideButton("Full Plate", ref top, new EventHandler(cmdFull_Action));
			cmdRatio = CreateSideButton(ratioType, ref top, new EventHandler(cmdRatio_Action));
			cmdCurveFit = CreateSideButton("", ref top, new EventHandler(cmdCurveFit_Action));
			cmdAbsMethod = CreateSideButton(absMethods[0], ref top, new EventHandler(cmdAbsMethod_Action));
			cmdCopy = CreateSideButton("Copy to USB", ref top, new EventHandler(cmdCopy_Action));

			ratioPad = new RadioBtnPad();
			ratioPad.Initialize("FilterPad.png", "", true);
			foreach (string ratio in ratioTypes)
				ratioPad.AddRadio(ratio);
			ratioPad.SetParent(this);
			ratioPad.Location = new Point(200, 50);
			ratioPad.ClosedAction += new EventHandler(ratioPad_ClosedAction);

			removableDrive = new RemovableDrive();
			removableDrive.SetParent(this);
			removableDrive.Location = new Point(200, 50);


			// The file pad (on the main form) opens over the tab.
			UIManager.Instance().ResultsFilePad.Location = new Point(70, 5);

			UpdateControls();
		}

		private TouchButton CreateSideButton(string text, ref int top, EventHandler action)
		{
			TouchButton button = new TouchButton();
			button.Bounds = new Rectangle(sideLeft, top, sideWidth, sideButtonHeight);
			button.Font = new Font("Tahoma", 9, FontStyle.Regular);
			button.Text = text;
			button.Momentary = true;
			button.Action += action;
			Controls.Add(button);
			top += sideButtonHeight + 6;
			return button;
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
		/// The result file wanted on screen; -1 for none (or the run in progress).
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

		/// <summary>
		/// The full path of the result file on screen.
		/// </summary>
		public string CurrentOpenedResultFile
		{
			get { return currentOpenedResultFile; }
		}

		/// <summary>
		/// How a read with two values per well is analysed: "Both Readings" or one of the ratios.
		/// </summary>
		public string RatioType
		{
			get { return ratioType; }
		}

		public int getRunIndex()
		{
			return resultPanel.RunIndex;
		}

		#region Files

		/// <summary>
		/// The result files of the results folder, newest first (the file pad's order).
		/// </summary>
		private FileInfo[] ResultFiles()
		{
			DirectoryInfo directory = new DirectoryInfo(Instrument.ProtocolFiles.BrowsedPath);
			if (!directory.Exists)
				return new FileInfo[0];
			return UIManager.Instance().ResultsFilePad.GetDateSortedFiles(directory.GetFiles("*.xml"));
		}

		/// <summary>
		/// Shows the newest result file; without reload, a result already on screen stays.
		/// </summary>
		public void DisplayFirstFile(bool reload)
		{
			if (!reload && protocol != null)
				return;
			if (ResultFiles().Length > 0)
			{
				ReadDataFile(0);
			}
			else
			{
				ShowResult(null, -1, "");
			}
		}

		/// <summary>
		/// Reads the result file at index (newest first) and shows it.
		/// </summary>
		public void ReadDataFile(int index)
		{
			FileInfo[] files = ResultFiles();
			if (index < 0 || index >= files.Length)
			{
				DisplayFirstFile(true);
				return;
			}
			Protocol result = new Protocol();
			string msg;
			result.ReadDataFile(files[index].FullName, out msg);
			if (msg.Length > 0)
			{
				Instrument.MsgBox.MessageDialog("Results", msg, MessageBoxIcon.Error);
				return;
			}
			ShowResult(result, index, files[index].FullName);
		}

		public void DisplayNextFile()
		{
			if (resultsFileIndex + 1 < ResultFiles().Length)
				ReadDataFile(resultsFileIndex + 1);
		}

		/// <summary>
		/// Steps back to the newer file; from the newest, to the run in progress.
		/// </summary>
		public void DisplayPreviousFile()
		{
			if (resultsFileIndex > 0)
				ReadDataFile(resultsFileIndex - 1);
			else if (resultsFileIndex == 0 && liveProtocol != null)
				ShowResult(liveProtocol, -1, "");
		}

		/// <summary>
		/// Shows the result file of that name (without extension) in the results folder.
		/// </summary>
		public void DisplayResult(string protocolFileName)
		{
			FileInfo[] files = ResultFiles();
			for (int i = 0; i < files.Length; i++)
			{
				if (Path.GetFileNameWithoutExtension(files[i].Name) == protocolFileName)
				{
					ReadDataFile(i);
					return;
				}
			}
		}

		/// <summary>
		/// Puts a result on screen in the Raw view, and keeps the status's file name and notes in
		/// step with it (the Excel export and the notes edit use them).
		/// </summary>
		private void ShowResult(Protocol result, int index, string file)
		{
			protocol = result;
			resultsFileIndex = index;
			currentOpenedResultFile = file;
			if (file.Length > 0)
			{
				lastOpenedResultsFileIndex = index;
				Instrument.CurrentStatus.AddProtocolFileName = Path.GetFileNameWithoutExtension(file);
			}
			if (result != null)
				Instrument.CurrentStatus.ExperimentNotes = result.GetExperimentNotes();

			Instrument.CurrentStatus.ResultMode = ResultMode.Raw;
			header.cmdAnalysis.Art = new TouchButtonArt("RawBtnNormal.png", "RawBtnDown.png");
			cfGraphPanel.Hide();
			resultPanel.Show();

			header.Protocol = result;
			resultPanel.Protocol = result;
			resultPanel.DrawData(false, ResultMode.Raw);
			header.ActivateButtons(index, ResultFiles().Length);
			runPanel.UpdatePanel();
			UpdateControls();
			header.Refresh();
		}

		#endregion

		#region Run in progress

		/// <summary>
		/// A run that reads wells is shown as it goes.
		/// </summary>
		public void InstrumentRunStateChanged(InstrumentStatus status)
		{
			if (status.RunState == RunState.Running && Instrument.PList != null && Instrument.PList.Count > 0
				&& (liveProtocol == null || liveProtocol.ProtocolList[0] != Instrument.PList[0]))
			{
				liveProtocol = new Protocol();
				liveProtocol.SetProtocolSerializable(Instrument.PList[0]);
				for (int i = 1; i < Instrument.PList.Count; i++)
					liveProtocol.ProtocolList.Add(Instrument.PList[i]);
				ShowResult(liveProtocol, -1, "");
			}
		}

		/// <summary>
		/// New readings: the run on screen is redrawn.
		/// </summary>
		public void DataUpdate()
		{
			if (protocol != null && protocol == liveProtocol)
			{
				runPanel.UpdatePanel();
				resultPanel.Invalidate();
			}
		}

		/// <summary>
		/// The finished run has been saved: it is shown from its file, the newest.
		/// </summary>
		public void RunComplete()
		{
			liveProtocol = null;
			runningProtocol = null;
			UIManager.Instance().ResultsFilePad.CreateFileList(-1);
			DisplayFirstFile(true);
		}

		#endregion

		#region Analysis

		/// <summary>
		/// Analyses the run on screen by its step's curve fit and shows the concentrations. A fit
		/// the data cannot take is reported and the view goes back to Raw.
		/// </summary>
		public void DisplayConcentration(ResultMode mode)
		{
			int read;
			ProtocolSerializable step = resultPanel.CurrentStep(out read);
			Instrument.AnalysisRatioType = ratioType;
			analysedRun = resultPanel.RunIndex;
			try
			{
				if (step.CurveFit == "Dose-Response")
					Instrument.CalculateDoseResponseData(protocol, 0, resultPanel.RunIndex);
				else if (step.CurveFit == "OD 260/280")
					Instrument.CalculateOD260Data(protocol, 0, resultPanel.RunIndex);
				else
					Instrument.CalculateCFData(protocol, 0, resultPanel.RunIndex);
			}
			catch (InvalidOperationException ex)
			{
				Instrument.MsgBox.MessageDialog("Curve Fitting", ex.Message, MessageBoxIcon.Error);
				Instrument.CurrentStatus.ResultMode = ResultMode.Raw;
				header.cmdAnalysis.Art = new TouchButtonArt("RawBtnNormal.png", "RawBtnDown.png");
				mode = ResultMode.Raw;
			}
			resultPanel.DrawData(true, mode);
		}

		/// <summary>
		/// The view mode changed (Raw, CurveFit, Graph).
		/// </summary>
		public void UpdateResultMode(ResultMode mode, Protocol protocol)
		{
			if (mode != ResultMode.Graph)
				resultPanel.DrawData(false, mode);
			UpdateControls();
		}

		#endregion

		#region Side buttons

		private void UpdateControls()
		{
			UpdateFullBtn();
			UpdateRatioBtn();
			UpdateCFSettingControl();
			UpdateAbsMethod();
			cmdCopy.InActive = currentOpenedResultFile.Length == 0;
			// Without a result there is nothing to analyse or export.
			header.cmdAnalysis.InActive = protocol == null;
			header.cmdExcelReport.InActive = protocol == null;
		}

		/// <summary>
		/// The full-plate switch is offered when the wells read leave part of the plate off.
		/// </summary>
		public void UpdateFullBtn()
		{
			cmdFull.Visible = protocol != null && resultPanel.PartPlate && !resultPanel.getMultiplexKinetics();
			cmdFull.Text = resultPanel.FullPlate ? "Wells Read" : "Full Plate";
		}

		/// <summary>
		/// The ratio choice is offered for two values per well.
		/// </summary>
		public void UpdateRatioBtn()
		{
			cmdRatio.Visible = protocol != null && resultPanel.getValuesPerWell() == 2;
			cmdRatio.Text = ratioType;
		}

		/// <summary>
		/// Shows the curve fit of the step on screen; in the CurveFit view a new run is analysed.
		/// </summary>
		public void UpdateCFSettingControl()
		{
			cmdCurveFit.Visible = protocol != null;
			if (protocol == null)
				return;
			int read;
			ProtocolSerializable step = resultPanel.CurrentStep(out read);
			cmdCurveFit.Text = step.CurveFit;
			if (Instrument.CurrentStatus.ResultMode == ResultMode.CurveFit && resultPanel.Mode == ResultMode.CurveFit && resultPanel.RunIndex != analysedRun)
				DisplayConcentration(ResultMode.CurveFit);
		}

		/// <summary>
		/// The absorbance method (AB, %T, %A) is offered for absorbance steps.
		/// </summary>
		public void UpdateAbsMethod()
		{
			int read;
			cmdAbsMethod.Visible = protocol != null && resultPanel.CurrentStep(out read).Type == OperationType.Absorbance;
			cmdAbsMethod.Text = absMethods[(int)resultPanel.AbsMethod];
		}

		private void cmdFull_Action(object sender, EventArgs e)
		{
			resultPanel.FullPlate = !resultPanel.FullPlate;
			runPanel.UpdatePanel();
		}

		private void cmdRatio_Action(object sender, EventArgs e)
		{
			ratioPad.ActivateRadio(Array.IndexOf(ratioTypes, ratioType));
			ratioPad.ShowPad();
		}

		private void ratioPad_ClosedAction(object sender, EventArgs e)
		{
			if (ratioPad.ActiveIndex < 0)
				return;
			ratioType = ratioTypes[ratioPad.ActiveIndex];
			resultPanel.RatioType = ratioType;
			Instrument.AnalysisRatioType = ratioType;
			if (Instrument.CurrentStatus.ResultMode == ResultMode.CurveFit)
				DisplayConcentration(ResultMode.CurveFit);
			UpdateControls();
			resultPanel.Invalidate();
		}

		/// <summary>
		/// Steps the step's curve fit to the next kind; in the CurveFit view it is analysed again.
		/// </summary>
		private void cmdCurveFit_Action(object sender, EventArgs e)
		{
			int read;
			ProtocolSerializable step = resultPanel.CurrentStep(out read);
			step.CurveFit = curveFits[(Array.IndexOf(curveFits, step.CurveFit) + 1) % curveFits.Length];
			if (Instrument.CurrentStatus.ResultMode == ResultMode.CurveFit)
				DisplayConcentration(ResultMode.CurveFit);
			UpdateControls();
		}

		private void cmdAbsMethod_Action(object sender, EventArgs e)
		{
			resultPanel.AbsMethod = (AbsCalc)(((int)resultPanel.AbsMethod + 1) % absMethods.Length);
			UpdateAbsMethod();
			resultPanel.Invalidate();
		}

		private void cmdCopy_Action(object sender, EventArgs e)
		{
			removableDrive.ShowPad();
		}

		#endregion

		#region Saving

		/// <summary>
		/// Copies the result on screen (or, for the Tools tab, every file of dataFiles) with its
		/// CSV to the USB drive's data folder. A failure is reported and clears deleteOnServiceTab.
		/// </summary>
		public void CopyResults()
		{
			try
			{
				DirectoryInfo target = Instrument.ProtocolFiles.GetFlashDataDirectory();
				List<FileInfo> files = new List<FileInfo>();
				if (copyAll)
				{
					if (dataFiles != null)
						files.AddRange(dataFiles);
				}
				else if (currentOpenedResultFile.Length > 0)
				{
					files.Add(new FileInfo(currentOpenedResultFile));
				}
				foreach (FileInfo file in files)
				{
					file.CopyTo(Path.Combine(target.FullName, file.Name), true);
					if (file.Extension == ".xml")
					{
						List<ProtocolSerializable> list = new List<ProtocolSerializable>();
						XMLUtility.DeserializeData(file.FullName, ref list);
						SaveToCSVFile(list, target.FullName, Path.GetFileNameWithoutExtension(file.Name));
					}
				}
				UIManager.Instance().Dialog.Show("Copy", files.Count + " result file(s) copied to " + target.FullName, DialogButtons.OK, null);
			}
			catch (Exception ex)
			{
				deleteOnServiceTab = false;
				Instrument.MsgBox.MessageDialog("Saving Failed", "Error saving data in USB flash drive: " + ex.Message, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Writes the result as directory\filename.csv: per step its name, type and date, then one
		/// line per well with its label, group and readings.
		/// </summary>
		public void SaveToCSVFile(List<ProtocolSerializable> list, string directory, string filename)
		{
			string separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
			StringBuilder csv = new StringBuilder();
			foreach (ProtocolSerializable step in list)
			{
				csv.AppendLine(string.Join(separator, new string[] { step.Label, step.Type.ToString(), step.DateRead.ToString(), step.CurveFit }));
				if (step.WellList.Count == 0)
				{
					csv.AppendLine();
					continue;
				}
				List<string> heading = new List<string>(new string[] { "Well", "Group", "Concentration" });
				int reads = Math.Max(1, step.RunCount);
				int values = Instrument.ValuesPerWell(step);
				for (int v = 0; v < values; v++)
					for (int r = 0; r < reads; r++)
						heading.Add("Read " + (r + 1) + (values > 1 ? " W" + (v + 1) : ""));
				csv.AppendLine(string.Join(separator, heading.ToArray()));
				foreach (WellDetails wd in step.WellList)
				{
					List<string> line = new List<string>();
					line.Add(wd.WellLabel);
					line.Add(wd.StandardReplicateGroupId);
					line.Add(wd.SelectState == SelectState.STANDARD || wd.SelectState == SelectState.UNKNOWN ? wd.ConcDil.ToString() : "");
					for (int v = 0; v < values; v++)
					{
						for (int r = 0; r < reads; r++)
						{
							double value = Instrument.Value(step, wd, r, v);
							line.Add(double.IsNaN(value) ? "" : value.ToString());
						}
					}
					csv.AppendLine(string.Join(separator, line.ToArray()));
				}
				csv.AppendLine();
			}
			File.WriteAllText(Path.Combine(directory, filename + ".csv"), csv.ToString());
		}

		#endregion
	}
}
