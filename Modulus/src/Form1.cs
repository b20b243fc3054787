/*
 * Main instrument window for a fixed 640x480 screen. It stacks the Read, Results and Service tab
 * panels at one position, adds a footer, a tab selector and a hidden advanced panel, and registers
 * them with the UIManager singleton. Run-state events from UIManager set the footer stop button,
 * save finished results to the data directory and any flash drive, and are then passed to every
 * panel. Status events turn instrument errors into dialogs or start the external-control or
 * firmware-update flows. A firmware update runs in order: UpdateLDF, a 10-second start timer, then
 * a progress dialog driven by a 1-second timer while the LDF files are sent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using UIControls;
using Modulus96.Instrument;
using System.IO;
using Modulus96.LLC.Client;
using log4net;

namespace Modulus
{
	/// <summary>
	/// The main instrument form with tabs.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		// screen dimensions
		private const int screenHeight = 480;
		private const int screenWidth = 640;
		private const int tabSelectorLeftX = 0;
		private const int tabSelectorTopY = 0;
		private const int tabPanelLeftX = 0;
		/// <summary>
		/// Tab panels start 46 pixels down, below the tab selector, and are 360 high, so they end
		/// exactly where the footer starts (46 + 360 = 406).
		/// </summary>
		private const int tabPanelTopY = 46;
		private const int FooterLeftX = 0;
		private const int FooterTopY = 406;

		// form controls
		private Button cmdQuit;
		private TabSelector tabSelector;
		private Footer footer;
		private ResultsTabPanel resultsTabPanel;
		private ReadTabPanel readTabPanel;
		public ServiceTabPanel serviceTabPanel;
		private Button mouseCursorButton;
		private Button cmdSimulator;
		private CheckBox chkSimulator;
		private Panel advancedPanel;
        private CheckBox chkPMTActive;

        /// <summary>
        /// Asked to test the door state after each status event that carries no error.
        /// </summary>
        private PMTDoorMonitor pmtDoorMonitor;

		/// <summary>
		/// True until the Read tab is first shown, so protocols are restored and shown only on that
		/// first visit.
		/// </summary>
		private bool readPanelActivated = true;
		/// <summary>
		/// Appended to the results filename when the finished run's data is serialized.
		/// </summary>
		private string fileExtension = ".xml";
		/// <summary>
		/// Timers and progress dialog used by the firmware update flow; downloadDialog stays null
		/// until an update has started.
		/// </summary>
		private Timer startUpdateTimer;
        private Timer progressTimer;
        private ProgressDialog downloadDialog;

		/// <summary>
		/// Constructor for the form.
		/// </summary>
		public Form1()
		{
			// Required for Windows Form Designer support
			InitializeComponent();

            // The cursor setting is read from configuration and defaults to hidden when the key is
            // absent.
            MouseCursor.Visible = (bool)ConfigSettings.Application.GetValue("UserInterface", "ShowMouseCursor", false);

			UIManager ui = UIManager.Instance();

			// set the size of the form to the size of the screen.
			this.ClientSize = new Size(screenWidth, screenHeight);

			// The form is placed at (-1, -24), shifting it up and left by these offsets.
			int yOffset = 24;	// 24
			int xOffset = 1;	// 1
			this.Location = new System.Drawing.Point(
				-xOffset,
				-yOffset);

			// instantiate panel objects
			resultsTabPanel = new ResultsTabPanel(this);
			readTabPanel = new ReadTabPanel(this);
			serviceTabPanel = new ServiceTabPanel(this);

			// All three panels get the same location and size and overlap; DisplayTab decides
			// which one is visible. Added after the designer's advancedPanel, they sit behind it
			// in z-order.
			InitializePanel(readTabPanel);
			InitializePanel(resultsTabPanel);
			InitializePanel(serviceTabPanel);

			this.Controls.Add(resultsTabPanel);
			this.Controls.Add(readTabPanel);
			this.Controls.Add(serviceTabPanel);

            pmtDoorMonitor = new PMTDoorMonitor(this);

			// add footer object
			footer = new Footer(this, FooterLeftX, FooterTopY);
			ui.Footer = footer;

			// create, position and size the tab selector object and assign it to the panel.
			tabSelector = new TabSelector(this, tabSelectorLeftX, tabSelectorTopY);
			ui.TabSelector = tabSelector;
			
			ui.InstrumentRunStateChanged +=new EventHandler(InstrumentRunStateChangedHandler);
			ui.InstrumentStatus +=new EventHandler(InstrumentStatusHandler);

			// The checkboxes are set here before their CheckStateChanged handlers are attached, so
			// this first load does not reinitialize the instrument or change PMT activation.
			UpdateAdvancedPanel();
			chkSimulator.CheckStateChanged+=new EventHandler(chkSimulator_CheckStateChanged);
            chkPMTActive.CheckStateChanged += new EventHandler(chkPMTActive_CheckStateChanged);

			// KeyPreview lets the form see F1 before the focused child control does.
			KeyPreview = true;
			this.KeyDown+=new KeyEventHandler(Form1_KeyDown);

			resultsTabPanel.DisplayFirstFile(false);
		}

        /// <summary>
        /// Checking starts the PMT activation timer rather than activating at once; unchecking
        /// deactivates immediately. The start button is refreshed either way.
        /// </summary>
        private void chkPMTActive_CheckStateChanged(object sender, EventArgs e)
        {
            if (chkPMTActive.Checked)
            {
                Instrument.instrumentPMT.StartPMTActivationTimer();
            }
            else
            {
                Instrument.ActivatePMT(false);
            }
            this.UpdateStartButton();
        }

		private void Form1_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.F1)
			{
				// Marked handled so the focused control does not also process F1.
				e.Handled = true;
				UIManager ui = UIManager.Instance();
				ui.DisplayTabHelp(tabSelector.currentTab);
			}
		}

		private void Form1_Load(object sender, System.EventArgs e)
		{
			this.Activate();
		}

		private void InitializePanel( Panel thePanel )
		{
			thePanel.Location = new Point(tabPanelLeftX, tabPanelTopY);
			thePanel.Size = new Size(screenWidth, 360);	// height + header

			thePanel.BackColor = Color.Silver;
		}

		/// <summary>
		/// and clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region "properties"

		public bool SelectingFilter
		{ 
			get {return readTabPanel.SelectingFilter; }	
		}

		public Modulus96.Instrument.Help.Keys ResultTabKey
		{
			get {return resultsTabPanel.HelpKey;}
		}
		#endregion "properties"

		#region "private"

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.advancedPanel = new System.Windows.Forms.Panel();
            this.chkPMTActive = new System.Windows.Forms.CheckBox();
            this.chkSimulator = new System.Windows.Forms.CheckBox();
            this.mouseCursorButton = new System.Windows.Forms.Button();
            this.cmdSimulator = new System.Windows.Forms.Button();
            this.cmdQuit = new System.Windows.Forms.Button();
            this.advancedPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // advancedPanel
            // 
            this.advancedPanel.BackColor = System.Drawing.Color.LightGray;
            this.advancedPanel.Controls.Add(this.chkPMTActive);
            this.advancedPanel.Controls.Add(this.chkSimulator);
            this.advancedPanel.Controls.Add(this.mouseCursorButton);
            this.advancedPanel.Controls.Add(this.cmdSimulator);
            this.advancedPanel.Controls.Add(this.cmdQuit);
            this.advancedPanel.Location = new System.Drawing.Point(340, 115);
            this.advancedPanel.Name = "advancedPanel";
            this.advancedPanel.Size = new System.Drawing.Size(250, 260);
            this.advancedPanel.TabIndex = 0;
            this.advancedPanel.Visible = false;
            // 
            // chkPMTActive
            // 
            this.chkPMTActive.Location = new System.Drawing.Point(28, 156);
            this.chkPMTActive.Name = "chkPMTActive";
            this.chkPMTActive.Size = new System.Drawing.Size(83, 28);
            this.chkPMTActive.TabIndex = 0;
            this.chkPMTActive.Text = "PMT Active";
            // 
            // chkSimulator
            // 
            this.chkSimulator.Location = new System.Drawing.Point(28, 39);
            this.chkSimulator.Name = "chkSimulator";
            this.chkSimulator.Size = new System.Drawing.Size(83, 28);
            this.chkSimulator.TabIndex = 0;
            this.chkSimulator.Text = "Simulator";
            // 
            // mouseCursorButton
            // 
            this.mouseCursorButton.Location = new System.Drawing.Point(29, 100);
            this.mouseCursorButton.Name = "mouseCursorButton";
            this.mouseCursorButton.Size = new System.Drawing.Size(159, 40);
            this.mouseCursorButton.TabIndex = 1;
            this.mouseCursorButton.Text = "Hide Mouse Cursor";
            this.mouseCursorButton.Click += new System.EventHandler(this.mouseCursorButton_Click);
            // 
            // cmdSimulator
            // 
            this.cmdSimulator.Location = new System.Drawing.Point(130, 37);
            this.cmdSimulator.Name = "cmdSimulator";
            this.cmdSimulator.Size = new System.Drawing.Size(76, 31);
            this.cmdSimulator.TabIndex = 2;
            this.cmdSimulator.Text = "Monitor";
            this.cmdSimulator.Click += new System.EventHandler(this.cmdSimulator_Click);
            // 
            // cmdQuit
            // 
            this.cmdQuit.Location = new System.Drawing.Point(104, 200);
            this.cmdQuit.Name = "button1";
            this.cmdQuit.Size = new System.Drawing.Size(75, 23);
            this.cmdQuit.TabIndex = 3;
            this.cmdQuit.Text = "Quit";
            this.cmdQuit.Click += new System.EventHandler(this.Close_Click);
            // 
            // Form1
            // 
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(634, 472);
            this.Controls.Add(this.advancedPanel);
            this.Name = "Form1";
            this.Text = "Form1";
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form1_MouseDown);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.advancedPanel.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The instrument is disposed before the application exits.
		/// </summary>
		private void Close_Click(object sender, System.EventArgs e)
		{
			Instrument.Dispose();
			Application.Exit();
		}

		/// <summary>
		/// Shows one tab panel and hides the others; the Service panel is toggled through its own
		/// DisplayTab rather than Visible. The footer's complete status is shown only on the
		/// Results tab.
		/// </summary>
		public void DisplayTab(TabSelector.Tabs tabIndex)
		{
			switch(tabIndex)
			{
				case(TabSelector.Tabs.Read):
					resultsTabPanel.Visible = false;
					serviceTabPanel.DisplayTab(false);
					readTabPanel.Visible = true;

					if(readPanelActivated)
					{
						UIManager ui = UIManager.Instance();
						// readPanelActivated is cleared even when the new-protocol page is
						// visible, so in that case the restore is skipped for good.
						if(!ui.IsNewProtocolPageVisible)
						{
							ui.RestoreAllProtocols();
							ui.DisplayCurrentProtocol();
						}
						readPanelActivated = false;
					}
					footer.HideCompleteStatus = true;
					break;

				case(TabSelector.Tabs.Results):
					readTabPanel.Visible = false;
					serviceTabPanel.DisplayTab(false);
					resultsTabPanel.Visible = true;

					// Results are loaded only when no run is in progress, and only if the wanted
					// file differs from the last opened one; an index of -1 means show the first
					// file.
					if (ResultLazyLoadCondition())
					{
						int desiredIndex = resultsTabPanel.ResultsFileIndex;
						if(resultsTabPanel.LastOpenedResultsFileIndex != desiredIndex)
						{
							if(desiredIndex == -1)
							{
								resultsTabPanel.DisplayFirstFile(true);
							}
							else
							{
								resultsTabPanel.ReadDataFile(desiredIndex);
							}
						}
					}
					footer.HideCompleteStatus = false;
					break;

				case(TabSelector.Tabs.Service):
					readTabPanel.Visible = false;
					resultsTabPanel.Visible = false;
					serviceTabPanel.DisplayTab(true);
					footer.HideCompleteStatus = true;
					break;
			}
		}

		/// <summary>
		/// Returns false while the run state is Running or Finishing, true for every other state.
		/// </summary>
		private bool ResultLazyLoadCondition()
		{
			bool display = true;

			switch(Instrument.Status.RunState)
			{
				case(RunState.Running):
				case(RunState.Finishing):
					display = false;
					break;
			}
			return display;
		}

		public void CurrentProtocolChanged(Protocol protocol)
		{
			readTabPanel.DisplayProtocol(protocol);
		}

		public void ScriptListChanged()
		{
			readTabPanel.UpdateScriptingList();
		}

		/// <summary>
		/// Each branch handles one run state; whichever branch runs, all three panels are told
		/// about the new status at the end.
		/// </summary>
		private void InstrumentRunStateChangedHandler(object sender, EventArgs e)
		{
			InstrumentStatus status = Instrument.Status;

			if(status.RunState == RunState.Running)
            {
                footer.ShowStopButton(true);
			} 
            else if(status.RunState == RunState.Finishing)
			{
				UIManager ui = UIManager.Instance();
				footer.ShowStopButton(true);
				try
				{
					// A missing data directory resets the browsed path to an empty string,
					// repoints the results file pad at it and reports the old path.
					Instrument.ProtocolFiles.TestResultFileLimit(ui.ResultsFilePad.GetDateSortedFiles());
				}
				catch(DirectoryNotFoundException)
				{
					string originalPath = Instrument.ProtocolFiles.BrowsedPath;
					Instrument.ProtocolFiles.BrowsedPath = "";
					ui.ResultsFilePad.Directory = new DirectoryInfo(Instrument.ProtocolFiles.BrowsedPath);
					Instrument.MsgBox.MessageDialog("Data File Path", "Could not found path: "+originalPath, MessageBoxIcon.Error);
				}
                resultsTabPanel.RunningProtocol = Instrument.Results.ResultsProtocol;
                // A string of '0' characters as long as the well map; for a four-well map "0000",
                // an equal map means no wells are set, and the tab only switches if the instrument
                // is incubating, shaking or prompting.
                String tempString = new String('0', resultsTabPanel.RunningProtocol.GetCurrProtocolSerobj().WellMap.Length);
                if ((resultsTabPanel.RunningProtocol.GetCurrProtocolSerobj().WellMap != tempString) | status.IsIncubating | status.IsShaking | status.IsUserPrompt)
                {
                    ui.ActivateTab(TabSelector.Tabs.Results);
                }
            } 
            else if(status.RunState == RunState.UpdateMode)
			{
				UIManager ui = UIManager.Instance();
				// Any open dialog and the download progress dialog are closed before the
				// update-complete message, which has no buttons.
				ui.Dialog.ForceClose();
				if(downloadDialog != null)
				{
					downloadDialog.ForceClose();
				}
				ui.Dialog.Show("Update","Firmware update complete, turn instrument off then on", DialogButtons.none);
			} 
            else if(status.RunState == RunState.Complete)
			{
				if(Instrument.Status.IsValidResult && !Instrument.SuspendSerialization)
				{
                    // Results are saved as data directory + "\" + results filename + ".xml", only
                    // for valid results with serialization not suspended.
                    XMLUtility.SerializeData(Instrument.ProtocolFiles.GetDataDirectory() + @"\" + Instrument.Status.ResultsFilename + fileExtension, Instrument.PList);

					// save file to flash drive if it is there
					if(FlashDrive.Detected)
					{
						try
						{
							DirectoryInfo info = Instrument.ProtocolFiles.GetFlashDataDirectory();
							XMLUtility.SerializeData(info + @"\" + Instrument.Status.ResultsFilename + fileExtension, Instrument.PList);
							resultsTabPanel.SaveToCSVFile(Instrument.PList, info.FullName, Instrument.Status.ResultsFilename);
						}
						catch(DirectoryNotFoundException)
						{
							Instrument.MsgBox.MessageDialog("Saving Failed", "USB flash drive not found. Make sure the drive is plugged in.", MessageBoxIcon.Error);
						}
						catch(Exception)
						{
							Instrument.MsgBox.MessageDialog("Saving Failed", "Error saving data in USB flash drive", MessageBoxIcon.Error);
						}
					}
					resultsTabPanel.RunComplete();
				}
				footer.ShowStopButton(false);
			} 
            else 
            {
				footer.ShowStopButton(false);
			}
			readTabPanel.InstrumentRunStateChanged(status);
			resultsTabPanel.InstrumentRunStateChanged(status);
			serviceTabPanel.InstrumentRunStateChanged(status);
		}

		/// <summary>
		/// Results data is refreshed on every status event. On an error the instrument is cleared,
		/// stopped and interrupted before the error is reported, and the door test is skipped.
		/// </summary>
		private void InstrumentStatusHandler(object sender, EventArgs e)
		{
			resultsTabPanel.DataUpdate();
			Exception ex = Instrument.Status.Error;
			if(ex != null)
			{
				// if there's an error, clear it, stop and interrupt anything.
                Instrument.ClearError();
                Instrument.StopAction();
                Instrument.InterruptAction(true);

				UIManager ui = UIManager.Instance();

				// Types are compared exactly with GetType, so subclasses of these exceptions fall
				// through to the message switch.
				if (ex.GetType() == typeof(InstrumentAbortException))
				{
					// ignore these
				}
				else if (ex.GetType() == typeof(InstrumentErrorException))
				{
					Instrument.MsgBox.MessageDialog("Instrument Problem", ((InstrumentErrorException)ex).Message, MessageBoxIcon.Error);
					UpdateStartButton();
				}
				else
				{
					switch (ex.Message)
					{
						case ("No port selected"):
							// do nothing in this case
							break;
						case ("Control Disabled"):
							ShowExternalControl();
							break;
						case ("No plate detected"):
							// Panels are re-notified so their controls reflect the failed start
							// before the message appears.
							readTabPanel.InstrumentRunStateChanged(Instrument.Status);
							resultsTabPanel.InstrumentRunStateChanged(Instrument.Status);
							Instrument.MsgBox.MessageDialog("Start Problem", "No plate in instrument", MessageBoxIcon.Error);
							break;
						case ("Instrument Busy"):
							Instrument.MsgBox.MessageDialog("Start Problem", "Instrument Busy", MessageBoxIcon.Error);
							break;
						case ("Update Required"):
							UpdateLDF();
							break;
						default:
							// Unrecognised errors close any open dialogs first so the error dialog
							// is not hidden behind them.
							ui.Dialog.ForceClose();
							if(downloadDialog != null)
							{
								downloadDialog.ForceClose();
							}
							Instrument.MsgBox.ErrorDialog("Instrument Problem", ex.Message, ex);
							break;
					}
				}
				return;
			}
			pmtDoorMonitor.TestDoorState();

		}
		public void UpdateStartButton()
		{
			readTabPanel.UpdateStartButton();
		}

		public void UpdateHeaterRelatedControls()
		{
			readTabPanel.incubationPanel.UpdateDisplay();
			serviceTabPanel.UpdateHeaterButton();
		}

		public void CopySelectedFiles()
		{
			resultsTabPanel.CopyResults();
		}

		/// <summary>
		/// After the external-control screen, the UserInterface Enabled setting is saved as true
		/// and the instrument is reinitialized.
		/// </summary>
		private void ShowExternalControl()
		{
			ExternalDialog dialog = new ExternalDialog();
			dialog.ShowScreen();
			ConfigSettings.Application.SetValue("UserInterface", "Enabled", true);
			ConfigSettings.Application.Save();
			Instrument.Initialize();
		}

		#region firmware update methods and events

		/// <summary>
		/// Only a null file list counts as no files: the LDFUpdate flag is then cleared and the
		/// instrument reinitialized. Otherwise a modal, cancellable dialog is shown and the update
		/// starts 10 seconds later.
		/// </summary>
		private void UpdateLDF()
		{
			DialogFrm dialog = new DialogFrm();
			Update update = new Update();

			FileInfo[] ldfFiles = update.GetLDFFiles();
			if(ldfFiles == null)
			{
				dialog.Show("Update","No LDF files found to update", -1, DialogButtons.ok, null);
				ConfigSettings.Application.SetValue("UserInterface", "LDFUpdate", false);
				ConfigSettings.Application.Save();
				Instrument.Initialize();
			}
			else
			{
				UIManager ui = UIManager.Instance();
				ui.ShowMainForm(true);
				ui.Dialog.Modal = true;
				ui.Dialog.Show("Update","Preparing to update firmware", DialogButtons.cancel, new EventHandler(cmdCancel_Action));
				this.startUpdateTimer = new System.Windows.Forms.Timer();
				this.startUpdateTimer.Interval = 10000; // 10 seconds
				this.startUpdateTimer.Tick += new System.EventHandler(startUpdateTimer_Tick);
				this.startUpdateTimer.Enabled = true;
			}
		}

		/// <summary>
		/// Acts only while the start timer is still enabled, so a cancel after the update has begun
		/// does nothing.
		/// </summary>
		private void cmdCancel_Action(object sender, EventArgs e)
		{
			if ((startUpdateTimer != null) && startUpdateTimer.Enabled)
			{
				startUpdateTimer.Dispose();
				ConfigSettings.Application.SetValue("UserInterface", "LDFUpdate", false);
				ConfigSettings.Application.Save();
				Instrument.Initialize();
			}
		}

		private void startUpdateTimer_Tick(object sender, System.EventArgs e)
		{
			// The timer is stopped and disposed at once so this tick runs only once.
			startUpdateTimer.Enabled = false;
			startUpdateTimer.Dispose();
			UIManager ui = UIManager.Instance();
			ui.Dialog.ForceClose();

			this.progressTimer = new System.Windows.Forms.Timer();
			this.progressTimer.Interval = 1000; // 1 seconds
			this.progressTimer.Tick += new System.EventHandler(progressTimer_Tick);
			this.progressTimer.Enabled = true;
            
			this.downloadDialog = new ProgressDialog( );

			downloadDialog.SetParent(this);
			downloadDialog.Modal = true;
			// At one tick per second from progressTimer, a maximum of 80 makes the bar fill in
			// about 80 seconds.
			downloadDialog.progressBar.Maximum = 80; // 80 seconds
			downloadDialog.progressBar.Value = 0;
			downloadDialog.Show("Update", "Firmware update in progress", DialogButtons.none, new EventHandler(cmdComplete_Action));
			Update update = new Update();
			// The LDF file list is fetched again here rather than reused from UpdateLDF.
			FileInfo[] ldfFiles = update.GetLDFFiles();
			Instrument.SendFiles(ldfFiles);
		}
        /// <summary>
        /// Adds 1 per tick but never goes past Maximum; once Value reaches 80, later ticks leave it
        /// at 80.
        /// </summary>
        private void progressTimer_Tick(object sender, System.EventArgs e)
        {
            int newValue = downloadDialog.progressBar.Value+1;
            if (newValue <= downloadDialog.progressBar.Maximum)
            {
                downloadDialog.progressBar.Value = newValue;
            }
        }
		/// <summary>
		/// Stops progress updates when the progress dialog reports completion.
		/// </summary>
		private void cmdComplete_Action(object sender, EventArgs e)
		{
			progressTimer.Dispose();
		}
		#endregion

		#region Advanced Panel methods
		/// <summary>
		/// Plays the miss sound for presses on the form itself, outside any child control.
		/// </summary>
		private void Form1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Sounds sound = new Sounds();
			sound.Miss();
		}

		private void mouseCursorButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Any error while toggling the cursor is shown as a warning box instead of being
				// thrown.
				MouseCursor.Visible = !MouseCursor.Visible;
			}
			catch ( Exception ex )
			{
				{
					MessageBox.Show(ex.Message, ex.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}

		/// <summary>
		/// Reloads the advanced flash settings; Simulator defaults to false when unset.
		/// </summary>
		private void UpdateAdvancedPanel()
		{
			FlashSettings.Advanced.Load();
			bool simulator = (bool)FlashSettings.Advanced.GetValue("Advanced","Simulator",false);
			chkSimulator.Checked = simulator;
            chkPMTActive.Checked = (Instrument.Status.PMTState == PMTState.Activated);
		}

        public void ShowAdvancedPanel(bool state)
        {
            if (state)
            {
                // Changing Checked here fires chkPMTActive_CheckStateChanged, which can start
                // activation or deactivate the PMT. The box is disabled when the PMT is
                // unsupported.
                chkPMTActive.Checked = (Instrument.Status.PMTState == PMTState.Activated);
                chkPMTActive.Enabled = (Instrument.Status.PMTState != PMTState.Unsupported);
            }
            advancedPanel.Visible = state;
        }

		private void cmdSimulator_Click(object sender, System.EventArgs e)
		{
            Instrument.ShowClientForm(true);
		}

		/// <summary>
		/// Every simulator toggle is saved to flash settings and the instrument is reinitialized so
		/// the change takes effect.
		/// </summary>
		private void chkSimulator_CheckStateChanged(object sender, System.EventArgs e)
		{
			FlashSettings.Advanced.Load();
			FlashSettings.Advanced.SetValue("Advanced","Simulator",chkSimulator.Checked);
			FlashSettings.Advanced.Save();
			Instrument.Initialize();
		}
		#endregion
		#endregion "private"

	}
}
