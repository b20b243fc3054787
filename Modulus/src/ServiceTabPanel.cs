/*
 * Builds and runs the service tab: a touch panel of buttons and selectors for viewing instrument
 * details, driving the heater, toggling sound, choosing the serial port and locale, copying logs
 * and deleting archived results. The controls sit in two columns, and NextButtonLoc hands out one
 * row after another in the order the Create methods run. Settings changes follow the pattern
 * ConfigSettings.Application Load, SetValue, Save, and port or external-control changes then
 * reinitialize the instrument. Flash drive events add the Advanced and Software Update buttons
 * later. InstrumentRunStateChanged hides or locks the settings controls while the instrument is
 * connected or initializing.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Diagnostics;
using System.Reflection;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Microsoft.Win32;
using Modulus96.Instrument;
using log4net;

using Instrument = Modulus96.Instrument.Instrument;
using FlashSettings = Modulus96.Instrument.FlashSettings;
using InstrumentStatus = Modulus96.Instrument.InstrumentStatus;


namespace Modulus
{
	/// <summary>
	/// Tab used to display the service pages for maintaining the Modulus
	/// </summary>
	public class ServiceTabPanel : Panel
	{
		#region Constructor
		
		/// <summary>
		/// Parent is set first because CreateDetailsButton hands it to the details pad.
		/// CreateControls runs last, after the header and the sub-panel art exist. The heater event
		/// is static on Instrument, so it holds a reference to this panel for as long as it stays
		/// subscribed.
		/// </summary>
		public ServiceTabPanel( Control parent )
		{
			Parent = parent;
			this.MouseDown += new MouseEventHandler(ServiceTabPanel_MouseDown);
			Modulus96.Instrument.Instrument.HeaterActivationChange += new Modulus96.Instrument.Instrument.HeaterActivationChangeHandler(Instrument_HeaterActivationChange);
			AdvancedMonitor();
			serviceHeader = new ServiceHeader(this, 0, 0);
			subPanelArt = new Bitmap(UIControls.Resource.ResourceImage("ServiceSubPanel.png"));
			CreateControls();
		}

		#endregion
	
		#region Advanced
			/// <summary>
			/// Catch flash status changes due to flashdrive connect and disconnect events
			/// </summary>
			private void AdvancedMonitor()
			{
				// The subscription is made once, from the constructor. The buttons are then
				// created by FlashStatusHandler whenever a drive shows up.
				UIManager uiManager = UIManager.Instance();
				uiManager.FlashStateChanged += new EventHandler(FlashStatusHandler);
			}
			
			/// <summary>
			/// Runs on every flash state change, both connect and disconnect. Each button is
			/// created only while its field is still null, so it appears once at most. When the
			/// Advanced setting is disabled, cmdAdvanced stays null and the check is tried again on
			/// the next event.
			/// </summary>
			private void FlashStatusHandler(object sender, EventArgs e)
			{
				if (cmdAdvanced == null && FlashDrive.Detected)
				{
					CreateAdvancedButton();
				}
				// The Update button needs the Advanced/Enabled flag from the flash settings, which
				// are reloaded here. The button is created hidden, and the run-state call below
				// then shows it unless the instrument is connected or initializing.
				if( (cmdUpdate == null&&FlashDrive.Detected))
				{
					FlashSettings.Advanced.Load();
					if ((bool)FlashSettings.Advanced.GetValue("Advanced", "Enabled", false))
					{
						CreateUpdateButton();
						this.InstrumentRunStateChanged(Instrument.Status); //to control whether the software upate button is visible
					}
				}
				if(FlashDrive.Detected)
				{
					// The calibration check runs on every event that finds a drive, including a
					// repeat detection after the buttons exist.
					Instrument.CheckCalibration();
				}
			}

		#endregion
		
		#region Controls
				
		// creates the various buttons for the panel
		private void CreateControls()
		{
			// Order matters. CreateTargetTempButton places its control relative to cmdHeater, so
			// the heater button must already exist. Each NextButtonLoc call also takes the next
			// row in its column.
			CreateDetailsButton();
			CreateHeaterButton();
			CreateTargetTempButton();
			CreateSoundButton();
			CreatePortSelector();
            CreateLocaleSelector();
		}
		
		private void CreateUpdateButton()
		{
			// Takes the next row in the right-hand settings column, after the locale selector if
			// the controls were built first.
			cmdUpdate = CreateSubPanelButton(NextButtonLoc(BtnClass.setting),
						"UpdateBtnNormal.png", "UpdateBtnDown.png", "Software Update",
						new EventHandler(cmdUpdate_Action));
			cmdUpdate.Visible = false;
			this.Controls.Add(cmdUpdate);
		}
		
		private void cmdUpdate_Action( object sender, EventArgs e )
		{
			// Passing true runs the update confirmation in its test mode, as noted below.
			Update dlg = new Update();
			dlg.ConfirmUpdate(true); // in updateTest mode
		}
		
		private void CreateCopyLogButton()
		{
			// Goes into the left info column.
			cmdCopyLog = CreateSubPanelButton( this.NextButtonLoc(BtnClass.info),
										"FlashBtnNormal.png", "FlashBtnDown.png", "Copy Event Log",
										new EventHandler(cmdCopyLog_Action) );
			this.Controls.Add( cmdCopyLog );
		}
		
		private void CreateHeaterButton()
		{
			// In the info column this is the second row: (30,130), just below Information at
			// (30,75).
			cmdHeater = CreateSubPanelButton( this.NextButtonLoc(BtnClass.info),
										"HeatNormal.png", "HeatDown.png", "Activate Heater",
										new EventHandler(cmdHeater_Action) );

			// A latching toggle whose State is true while pressed. Notify is turned on here,
			// unlike the default in CreateSubPanelButton.
			cmdHeater.Momentary = false;
			cmdHeater.Notify = true;
			this.Controls.Add( cmdHeater );
		}
		
		/// <summary>
		/// State is already flipped when this runs. True means the heater should turn on at the
		/// target text, and false sends a 0 setpoint and deactivates it.
		/// </summary>
		private void cmdHeater_Action( object sender, EventArgs e )
		{
			
			if( Instrument.CheckConnected() )
			{
				try
				{	if(cmdHeater.State)
					{
						// The setpoint is sent before the heater is activated. TargetTemp is
						// stored only after both calls succeed.
						Instrument.SetTemperature(Convert.ToSingle(cmdTargetTemp.Text));
						Instrument.HeaterStatus(HeaterState.Active);
						Instrument.TargetTemp = Convert.ToSingle(cmdTargetTemp.Text);
					}
					else
					{	Instrument.SetTemperature((float)0);
					
						Instrument.HeaterStatus(HeaterState.Inactive);
					}
				}
				catch( InvalidOperationException )
				{
					// An InvalidOperationException from the instrument means the command did not
					// take, so the toggle goes back to its earlier position.
					cmdHeater.State = !cmdHeater.State; //unpress one that didn't go through
					Instrument.MsgBox.MessageDialog("Instrument Error", "Instrument Busy", MessageBoxIcon.Error);
				}
			}
			// This runs even when CheckConnected is false. A pressed button is released while the
			// instrument reports Idle, so the toggle cannot show the heater on in that state.
			if ((Instrument.Status.RunState == RunState.Idle) && cmdHeater.State ) {
				cmdHeater.State = false;
			}
			Parent.Refresh();
		}
		
		private void CreateTargetTempButton()
		{
			UIManager uiManager = UIManager.Instance();
			// Sits 180 pixels to the right of the heater button on the same row, and edits through
			// the shared numeric pad.
			cmdTargetTemp = new UIControls.NumberSettingControl((UIControls.EditPad)uiManager.NumPad, new Point(cmdHeater.Left + 180, cmdHeater.Top), "", "°C" );
			cmdTargetTemp.EditedAction += new UIControls.SettingControl.EditedEventHandler(cmdTargetTemp_Action);
			// The range is 5 to 45 °C in 0.1 steps, starting at 20. The control reports entries
			// outside this range through EditedAction.
			cmdTargetTemp.MinValue = 5;
			cmdTargetTemp.MaxValue = 45;
			cmdTargetTemp.StepValue = 0.1f;
			cmdTargetTemp.Text = "20";
			this.Controls.Add(cmdTargetTemp);
		}
		
		private void cmdTargetTemp_Action( object sender, UIControls.SettingControl.LimitsEventArgs le )
		{	
			// When the edit was out of limits, the control has already replaced it. The message
			// shows both the typed value and the value that replaced it.
			if (le.OutOfLimits) {
				Instrument.MsgBox.MessageDialog("Temperature Error", string.Format("Changed {0} to {1} \r\n\r\nRange 5-45 °C, in steps of " + 0.1.ToString() + " °C", le.EditValue, le.ReplaceValue), MessageBoxIcon.Warning);
			}
			// A new setpoint goes to the instrument right away only while the heater toggle is on.
			// Otherwise it is just kept in the text and used the next time the heater is switched
			// on.
			if (cmdHeater.State && Instrument.CheckConnected()) {
				Instrument.SetTemperature(Convert.ToSingle(cmdTargetTemp.Text));
				Instrument.TargetTemp = Convert.ToSingle(cmdTargetTemp.Text);
			}
		}
		
		/// <summary>
		/// Write-only, and it reaches only the Information button. The other controls are locked
		/// through InstrumentRunStateChanged.
		/// </summary>
		public bool InActive
		{
			set
			{
				cmdDetails.InActive = value;
			}
		}

		
		private void CreateDeleteButton()
		{
			cmdDelete = CreateSubPanelButton( this.NextButtonLoc(BtnClass.info),
												"DeleteBtnNormal.png", "DeleteBtnDown.png", "Delete Archive",
												new EventHandler(cmdDelete_Action) );
			this.Controls.Add(cmdDelete);
		}
		
		/// <summary>
		/// The count in the first prompt comes from the archive list at this moment.
		/// </summary>
		private void cmdDelete_Action( object sender, EventArgs e )
		{
			ProtocolFileManager pfm = new ProtocolFileManager();        
			FileInfo[] dataFiles = pfm.GetArchiveFiles(); 
			
            UIControls.DialogFrm dlg = new UIControls.DialogFrm();
			// Yes copies everything to flash and then deletes. Both No and Cancel fall through to
			// a second OK/Cancel confirmation before anything is deleted.
			dlg.Show("Delete Archive", " All " + dataFiles.Length + " archived files will be PERMANENTLY deleted. Do you want to " +
                "transfer the files to USB Flash Drive first?"  ,-1, UIControls.DialogButtons.YesNoCancel, new EventHandler(this.SaveResults));

			DialogResult result = dlg.DialogResult;
			if (result == DialogResult.Yes)
			{
				// A separate ResultsTabPanel performs the copy, using the full date-sorted file
				// list from the shared results pad. Its deleteOnServiceTab flag decides whether
				// deletion follows.
				ResultsTabPanel rTab = new ResultsTabPanel(Parent);
				rTab.deleteOnServiceTab = true;
				rTab.copyAll = true;
				UIManager uiManager = UIManager.Instance();
				rTab.dataFiles = uiManager.ResultsFilePad.GetDateSortedFiles();  // copy all files req.
				rTab.CopyResults();

				if (rTab.deleteOnServiceTab) // still true if no error was encountered in saving
				{
					DeleteArchiveFiles();
					ShowDeleteComplete();
				}
			}
			else
			{
				dlg.Show("Delete Archive","Permanently delete all Archived Results Files", -1, UIControls.DialogButtons.OKCancel, new EventHandler(SaveResults));
				result = dlg.DialogResult;
				if (result == DialogResult.OK)
				{
					DeleteArchiveFiles();
					ShowDeleteComplete();
				}
			}
			
		}
		
		/// <summary>
		/// The archive list is fetched again, so files added after the count was shown are deleted
		/// as well. If a Delete call throws, the loop stops and the exception leaves this method,
		/// so ShowDeleteComplete is not reached.
		/// </summary>
		private void DeleteArchiveFiles() {
			ProtocolFileManager pfm = new ProtocolFileManager();        
			FileInfo[] dataFiles = pfm.GetArchiveFiles();
			UIManager uiManager = UIManager.Instance();
			UIControls.Dialog dlg = uiManager.Dialog;
			dlg.Modal = true;
			dlg.Show("Delete Archive", "Deleting all archived files", UIControls.DialogButtons.None, null);
			// Lets the modal progress dialog paint before the blocking delete loop starts.
			Application.DoEvents();
			for (int index = 0; index < dataFiles.Length;index++)
			{
				dataFiles[index].Delete();
			}
		}
		
		/// <summary>
		/// Reuses the shared UIManager dialog, this time with an OK button.
		/// </summary>
		private void ShowDeleteComplete() {
			UIManager uiManager = UIManager.Instance();
			UIControls.Dialog dlg = uiManager.Dialog;
			dlg.Modal = true;
			dlg.Show("Delete Results","Archived results deleted.", UIControls.DialogButtons.OK, null);
		}

		private void SaveResults(object sender, EventArgs e)
		{
		}

		// creates the buttons for the display information subpanel
		private UIControls.TouchButton CreateSubPanelButton( Point location, string normalArt, string downArt, string label, EventHandler action )
		{
			// Every sub-panel button starts momentary, with Notify off, Tahoma 14 and the panel
			// grey background. Callers switch Momentary and Notify for the toggle buttons.
			UIControls.TouchButton button = new UIControls.TouchButton();
			button.SettingLocation = location;
			button.Art = new UIControls.TouchButtonArt( normalArt, downArt, "" );
			button.Activation = UIControls.TouchButton.ActivationState.PressMove;
			button.Momentary = true;
			button.SetFont( new Font("Tahoma", 14, FontStyle.Regular) );
			button.DownTextColor = Color.Black;
			button.PostLabel = label;
			button.UseBackColor = true;
			button.BackColor = subPanelBackColor;
			button.Notify = false;
			button.Action += action;
			return button;
		}
		
		/// <summary>
		/// With a drive present the copy runs at once. Otherwise the WaitForFlash dialog gets
		/// CopyLogs as the operation to run.
		/// </summary>
		private void cmdCopyLog_Action( object sender, EventArgs e )
		{
			if(FlashDrive.Detected)
			{
				CopyLogs();
			}
			else
			{
				WaitForFlash dialog = new WaitForFlash("Copy Log File", "");
				dialog.ShowDialog(new WaitForFlash.Operation(CopyLogs));
			}
			
		}

        private void CopyLogs()
        {
            // The drive root is the destination, and every file is written under its own name with
            // overwrite on.
            DirectoryInfo destinationRoot = new DirectoryInfo(FlashDrive.Root);

            // The source folder is the executable's directory, taken from the assembly CodeBase
            // URI, with AppConstants.LogsPath joined by plain string concatenation.
            Uri uri = new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase);
            string assemblyFolder = Path.GetDirectoryName(uri.LocalPath);

            DirectoryInfo sourceRoot = new DirectoryInfo(assemblyFolder + AppConstants.LogsPath);
            FileInfo[] logFiles = sourceRoot.GetFiles("EventLog*");
            FileInfo llcFile = new FileInfo(Path.Combine(Modulus96.LLC.Client.ConfigSettings.ConfigPath,
                                                           "ConfigSettings.xml"));
            // Three sets are copied: files matching EventLog*, files matching *SerialLog*, and the
            // LLC ConfigSettings.xml, which is copied only if it exists.
            FileInfo[] serialFiles = sourceRoot.GetFiles("*SerialLog*");

            UIManager uiManager = UIManager.Instance();
            try
            {
                // The pointer is shown as a wait cursor during the copy and reset on the success
                // path and in both catch blocks.
                UIControls.MouseCursor.Visible = true;
                Cursor.Current = Cursors.WaitCursor;
                for (int index = 0; index < logFiles.Length; index++)
                {
                    string filePath = destinationRoot.FullName + "\\" +
                                      logFiles[index].Name;
                    logFiles[index].CopyTo(filePath, true);
                }
                for (int index = 0; index < serialFiles.Length; index++)
                {
                    string filePath = destinationRoot.FullName + "\\" +
                                      serialFiles[index].Name;
                    serialFiles[index].CopyTo(filePath, true);

                }
                if (llcFile.Exists)
                    llcFile.CopyTo(destinationRoot.FullName + "\\" + llcFile.Name, true);


                UIControls.MouseCursor.Visible = false;
                Cursor.Current = Cursors.Default;

                Instrument.MsgBox.MessageDialog("Copy Log File", "Log file(s) copied to flash drive", MessageBoxIcon.Information);
            }
            catch (DirectoryNotFoundException)
            {
                // A missing directory, usually the drive being pulled during the copy, gets a
                // plain message. Other exceptions get the error dialog and are also written to the
                // log.
                Cursor.Current = Cursors.Default;
                Instrument.MsgBox.MessageDialog("Copy Log File Failed", "USB flash drive not found. Make sure the drive is plugged in.", MessageBoxIcon.Error);
                return;
            }
            catch (Exception ex)
            {
                UIControls.MouseCursor.Visible = false;
                Cursor.Current = Cursors.Default;
                Instrument.MsgBox.ErrorDialog("Copy Log File Failed", "Error during file copy.", ex);
                ILog logger = LogManager.GetLogger(typeof(ServiceTabPanel));
                if (logger.IsErrorEnabled)
                    logger.Error("USB Copy Log Error", ex);
                return;
            }
        }

		/// <summary>
		/// Produces the version text for the first line of the details pad.
		/// </summary>
		private string BuildVersionString()
		{
			string loader = "";

			if(loader == "")
			{
				return string.Format("{0}", "3.1.3 (Rev 11073)");
			}
			else
			{
				return string.Format("{0}    Platform: {1}", "3.1.3 (Rev 11073)", loader);
			}
		}

		private void CreateSoundButton()
		{
			// NextButtonLoc returns a copy of the Point struct, so the 3-pixel nudge moves only
			// this button and not the column's running position. The first settings row becomes
			// (347,78).
			Point loc = this.NextButtonLoc(BtnClass.setting);
			loc.Y += 3;
			cmdSound = CreateSubPanelButton( loc,
											"SoundBtnNormal.png", "SoundBtnDown.png", "Sound On/Off",
											new EventHandler(cmdSound_Action) );
			cmdSound.Momentary = false;
			cmdSound.Notify = true;
			this.Controls.Add( cmdSound );
			// The toggle's State mirrors SoundsOff, so pressed means muted.
			cmdSound.State = UIControls.Sounds.SoundsOff;
		}
		
		/// <summary>
		/// The new state takes effect at once through Sounds.SoundsOff and is persisted as
		/// UserInterface/SoundOff. Loading first means the save writes the stored settings plus
		/// this one key.
		/// </summary>
		private void cmdSound_Action( object sender, EventArgs e )
		{
			UIControls.Sounds.SoundsOff = ((UIControls.TouchButton)sender).State;
			Modulus96.LLC.Client.ConfigSettings.Application.Load();
			Modulus96.LLC.Client.ConfigSettings.Application.SetValue("UserInterface", "SoundOff", UIControls.Sounds.SoundsOff);
			Modulus96.LLC.Client.ConfigSettings.Application.Save();
		}
		
		private void CreateAlignButton()
		{
			// A PlainButton takes its location and art directly, unlike the sub-panel buttons.
			cmdAlign = new UIControls.PlainButton( NextButtonLoc(BtnClass.setting),
										"BodyBtnNormal.png", "BodyBtnDown.png", "Calibrate",
										new EventHandler(cmdAlign_Action) );
			this.Controls.Add( cmdAlign );
		}
		
		/// <summary>
		/// A failed calibration is shown in a standard warning box captioned with the exception
		/// type name.
		/// </summary>
		private void cmdAlign_Action( object sender, EventArgs e )
		{
			try
			{
				UIControls.TouchScreen.Calibrate();
			}
			catch( Exception ex )
			{
				MessageBox.Show( ex.Message, ex.GetType().Name , MessageBoxButtons.OK, MessageBoxIcon.Warning,
				                 MessageBoxDefaultButton.Button1);
			}
		}
		
		/// <summary>
		/// Creates nothing unless the flash Advanced/Enabled flag is true. The button takes the
		/// next info row, for example (30,185) after Information and Heater.
		/// </summary>
		private void CreateAdvancedButton()
		{
			FlashSettings.Advanced.Load();
			if ((bool)FlashSettings.Advanced.GetValue("Advanced", "Enabled", false))
			{
				cmdAdvanced = new UIControls.PlainButton( NextButtonLoc(BtnClass.info),
									"BodyBtnNormal.png", "BodyBtnDown.png", "Advanced",
									new EventHandler(cmdAdvanced_Action) );
				// A toggle, whose State is passed to ShowPanel to open or close the advanced
				// panel.
				cmdAdvanced.Momentary = false;
				this.Controls.Add( cmdAdvanced );
			}
		}
		
		private void cmdAdvanced_Action( object sender, EventArgs e )
		{
			ShowPanel(((UIControls.TouchButton)sender).State );
		}

		private void CreateExternalButton()
		{
			cmdExternal = CreateSubPanelButton(NextButtonLoc(BtnClass.setting),
			                                   "PCBtnNormal.png", "PCBtnDown.png", "External PC Control",
			                                   new EventHandler(cmdExternal_Action));
			this.Controls.Add(cmdExternal);
		}
		
		/// <summary>
		/// Sets UserInterface/Enabled to false and reinitializes the instrument so the change takes
		/// effect.
		/// </summary>
		private void cmdExternal_Action(object sender, EventArgs e)
		{
			
			Modulus96.LLC.Client.ConfigSettings.Application.SetValue("UserInterface", "Enabled", false);
			Modulus96.LLC.Client.ConfigSettings.Application.Save();
			Instrument.Initialize();
		}
		
		
		/// <summary>
		/// The cast requires Parent to be the Form1 main window, or it throws InvalidCastException.
		/// </summary>
		private void ShowPanel( bool state )
		{
			((Form1)Parent).ShowAdvancedPanel(state);
		}
		
		private void CreateDetailsButton()
		{
			// The details pad is a field created with the panel. It is parented to the main window
			// at (110,95) rather than to this panel.
			detailsPad.SetParent( Parent);
			detailsPad.Location = new Point(110, 95);
			detailsPad.ClosedAction += new EventHandler(detailsPad_ClosedAction);
            	
			Point loc = this.NextButtonLoc(BtnClass.info);
			// The first info row: (30,75).
			cmdDetails = CreateSubPanelButton( loc, 
										"InfoBtnNormal.png", "InfoBtnDown.png", "Information",
										new EventHandler(cmdDetails_Action) );
			cmdDetails.Momentary = false;
			cmdDetails.DownTextColor = Color.Black;
			this.Controls.Add( cmdDetails );
		}
		
		/// <summary>
		/// Closing the pad releases its modal hold and pops the toggle back up, so the button and
		/// the pad stay in step.
		/// </summary>
		private void detailsPad_ClosedAction( object sender, EventArgs e )
		{
			UIControls.ButtonManager.ModalControl(detailsPad, false);
			cmdDetails.State = false;
		}
		
		/// <summary>
		/// Pressing while the pad is open closes it, and the close handler then unpresses the
		/// button. Otherwise the values are refreshed before the pad is shown modally.
		/// </summary>
		private void cmdDetails_Action( object sender, EventArgs e )
		{
			if (detailsPad.Visible)
			{
				detailsPad.Close();
			}
			else
			{
				SetValues();
				UIControls.ButtonManager.ModalControl(detailsPad, true);
				detailsPad.ShowPad();
			}
		}

		/// <summary>
		/// Each field is cleared first, so a module that is not available leaves its line empty.
		/// </summary>
		private void SetValues()
		{
			detailsPad.ClearAll();
			detailsPad.UIValue.Text = BuildVersionString();
			
			Modulus96.LLC.Client.InstrumentConfig config = Instrument.Config;
			if (config != null)
			{
				// One "SN:{0}" template formats every serial number. The filter line adds its set
				// name, giving "SN:<serial> <set>".
				string values = "SN:{0}";
				detailsPad.ModulusValue.Text = string.Format(values, config.Instrument.sn);
				detailsPad.LLCValue.Text = "";
				detailsPad.FWValue.Text = string.Format("{0} (Rev {1})  {2}", config.Controller.fw_id ,config.Controller.fw_rev, config.LoaderVersion);
				detailsPad.FPGAValue.Text = string.Format("{0}",config.Controller.fp_rev);
				detailsPad.NVRAMValue.Text = string.Format("{0}",config.Controller.nv_rev);
				// The module queries talk to the instrument. Any failure puts the busy text on the
				// filter line, and the lines filled before the failure stay as they are.
				try
				{
					if (Instrument.Status.FluoroAvailable)
					{
						Modulus96.LLC.Structures.HD_FLUO fluoParams = Instrument.GetFluoParams();
						detailsPad.FluoValue.Text = string.Format(values, fluoParams.hsn);
						//only report if occupied
						if (fluoParams.fsg != "NOFILTER")
						{
							detailsPad.FilterValue.Text = string.Format(values + " {1}", fluoParams.fsn, fluoParams.fsg); //show filterset mode
						}
					}
					if (Instrument.Status.LumoAvailable)
					{
						Modulus96.LLC.Structures.HD_LPMT lumoParams = Instrument.GetLPMTParams();
						detailsPad.LumValue.Text = string.Format(values, lumoParams.sn);
					}
					if (Instrument.Status.AbsAvailable)
					{
						Modulus96.LLC.Structures.HD_ABSB absParams = Instrument.GetABSBParams();
						detailsPad.AbsValue.Text = string.Format(values, absParams.sn);
					}
				}
				catch
				{
					detailsPad.FilterValue.Text = "Not available,instrument busy";
				}
			}
		}
		
		private void CreatePortSelector()
		{
			// DropDownList allows only the listed entries, so the saved value is always one of
			// None, USB or a detected port name.
			portComboBox = new ComboBox();
			portComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

			// The list is filled before the change handler is attached, so the initial selection
			// does not save settings or reinitialize the instrument.
			AddPorts();
			Point loc = this.NextButtonLoc(BtnClass.setting);
			loc.Y += 8;
			portComboBox.Location = loc;
			portComboBox.Size = new Size(66, 21);
			portComboBox.SelectedValueChanged += new EventHandler(portComboBox_SelectedValueChanged);
			this.Controls.Add(portComboBox);
			CreatePortLabel();
			// The port list is refreshed each time the list is opened, so ports added after
			// startup appear.
			portComboBox.DropDown += new EventHandler(portComboBox_DropDown);
			
		}

		private void portComboBox_DropDown(object sender, EventArgs e)
		{
			//selected valued changed was changing to noe wicj was heating the instruemnt to 20 deg
			portComboBox.SelectedValueChanged -= portComboBox_SelectedValueChanged;
			// The handler is detached during the refresh so that rebuilding the list and
			// reselecting the saved port cause no save and no reinitialize.
			AddPorts();
			portComboBox.SelectedValueChanged += portComboBox_SelectedValueChanged;
		}
		
		private void AddPorts()
		{
			// For example, ports {"COM3","COM1"} give the items None, USB, COM1, COM3. A saved
			// "COM3" then selects index 3.
			string[] PortList = SerialPort.GetPortNames();
			Array.Sort(PortList); //this is requird as sort order depends on serial driver
			portComboBox.Items.Clear();
			portComboBox.Items.Add("None");
			portComboBox.Items.Add("USB");
			portComboBox.Items.AddRange( PortList );
			portComboBox.MaxDropDownItems = portComboBox.Items.Count;
			
			//Adjust index value to match combo listclass string value
			Modulus96.LLC.Client.ConfigSettings.Application.Load() ;
			string selectedPortName = (string)Modulus96.LLC.Client.ConfigSettings.Application.GetValue("Communications", "SerialPort", "COM1");
			int Index = portComboBox.Items.IndexOf(selectedPortName);
			
			//Select the first entry if not found
			if ( Index < 0 )
				Index = 0;

			portComboBox.SelectedIndex = Index;
		}
		
		/// <summary>
		/// Stores the displayed text as Communications/SerialPort and reinitializes the instrument
		/// so it reconnects on the chosen port.
		/// </summary>
		private void portComboBox_SelectedValueChanged(object sender, EventArgs e)
		{
			Modulus96.LLC.Client.ConfigSettings.Application.Load() ;
			Modulus96.LLC.Client.ConfigSettings.Application.SetValue("Communications", "SerialPort", portComboBox.Text);
			Modulus96.LLC.Client.ConfigSettings.Application.Save();
			Instrument.Initialize();            
		}
		
		private void CreatePortLabel()
		{
			portLabel = new Label();
			portLabel.Font = new Font("Tahoma", 14, FontStyle.Regular);
			portLabel.BackColor = subPanelBackColor;
			portLabel.Size = new Size(156, 23);
			// Sits directly to the right of the combo box, so the combo box must already be
			// placed.
			portLabel.Location = new Point(portComboBox.Right, portComboBox.Top );
			portLabel.Text = "Instrument Port";
			portLabel.TextAlign = ContentAlignment.TopRight;
			this.Controls.Add(portLabel);
		}
		private void CreateLocaleSelector()
		{
            localeSelectorComboBox = new ComboBox();
			localeSelectorComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            localeSelectorComboBox.Items.Clear();

            // Items are the display names from AppLocales. The handler maps the selected name back
            // to its key with RegionalSettings.GetKey.
            foreach (string Locale in RegionalSettings.AppLocales.Values)
            {
                localeSelectorComboBox.Items.Add(Locale);
            }

			// The third settings row: (347,185) moved down 8 to (347,193).
			Point loc = this.NextButtonLoc(BtnClass.setting);
			loc.Y += 8;
            localeSelectorComboBox.Location = loc;
            localeSelectorComboBox.Size = new Size(115, 21); 

            // Preselects the entry matching the current locale LCID.
            localeSelectorComboBox.SelectedIndex = localeSelectorComboBox.Items.IndexOf(RegionalSettings.AppLocales[RegionalSettings.ApplicationCurrentLocaleLCID]);
            // Both events go to the same handler. That handler acts only when the selection
            // differs from the current locale, so closing the list without a change does nothing.
            localeSelectorComboBox.SelectionChangeCommitted += new EventHandler(localeSelectorComboBox_SelectedValueChanged);
            localeSelectorComboBox.DropDownClosed += new EventHandler(localeSelectorComboBox_SelectedValueChanged);
            
            this.Controls.Add(localeSelectorComboBox);

            CreateLocaleLabel();
		}
		
		private void CreateLocaleLabel()
		{
            localeLabel = new System.Windows.Forms.Label();
            localeLabel.Font = new Font("Tahoma", 14, FontStyle.Regular);
            localeLabel.BackColor = subPanelBackColor;
            localeLabel.Size = new System.Drawing.Size(156, 23);
            localeLabel.Location = new Point(localeSelectorComboBox.Right, localeSelectorComboBox.Top);
            localeLabel.Text = "Set Locale";
            localeLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.Controls.Add(localeLabel);
		}
		
        /// <summary>
        /// set the locale key to INIfile
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void localeSelectorComboBox_SelectedValueChanged(object sender, EventArgs e)
		{
            // The restart question is asked only for a real change. The answer arrives later
            // through localeSelectorComboBox_Action on the shared dialog.
            if (localeSelectorComboBox.SelectedIndex != localeSelectorComboBox.Items.IndexOf(RegionalSettings.AppLocales[RegionalSettings.ApplicationCurrentLocaleLCID]))
            {
                string strMessage = string.Empty;
                UIManager uiManager = UIManager.Instance();
                UIControls.Dialog dlg = uiManager.Dialog;
                dlg.MessageIcon = MessageBoxIcon.Question;
                dlg.MessageFont = new Font("Tahoma", 16, FontStyle.Regular);
                dlg.MessageLabel.BackColor = Color.FromArgb(224, 228, 226);
                dlg.MessageLabel.ForeColor = Color.Black;
                dlg.Modal = true;
                // The tool buttons are disabled while the restart question is open. Answering No or
                // Cancel turns them back on.
                SetToolControlsState(false);                        // by default btns will turn back on
                // The message is the chosen locale name followed by the restart warning text.
                strMessage = localeSelectorComboBox.Text + AppConstants.RestartWarningPC;
                dlg.Show(AppConstants.LocaleChangeDialogHeader, strMessage, UIControls.DialogButtons.YesNoCancel, new EventHandler(localeSelectorComboBox_Action));
            }
		}

        /// <summary>
        /// change the locale settings in ini file. if the locale is changed, restart is required.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void localeSelectorComboBox_Action(object sender, EventArgs e)
		{
            string strMessage = string.Empty;
            UIManager uiManager = UIManager.Instance();
            UIControls.Dialog dlg = uiManager.Dialog;
            // Reads the answer from the shared UIManager dialog that was shown with this callback.
            switch (dlg.DialogResult)
            {
                case DialogResult.Cancel:
                case DialogResult.No:
                    // No or Cancel puts the selector back on the current locale and releases the
                    // modal dialog.
                    localeSelectorComboBox.SelectedIndex = localeSelectorComboBox.Items.IndexOf(RegionalSettings.AppLocales[RegionalSettings.ApplicationCurrentLocaleLCID]);
                    dlg.Modal = false;
                    SetToolControlsState(true);         // restore all control state to it's origional..          
                    break;
                case DialogResult.Yes:
                    Modulus96.LLC.Client.ConfigSettings.Application.Load();
                    // Yes stores the key for the chosen name under the locale settings node before
                    // the application exits.
                    Modulus96.LLC.Client.ConfigSettings.Application.SetValue(AppConstants.LocaleSettingsNode,
                                       AppConstants.SelectedLocaleNode, RegionalSettings.GetKey(localeSelectorComboBox.SelectedItem.ToString()));
                    Modulus96.LLC.Client.ConfigSettings.Application.Save();
                    Application.Exit();           //exit focefully to make sure resource has been reloaded
                    break;
            }
		}

        /// <summary>
        /// Several buttons are created only through flash events or other creators, so each one is
        /// null-checked before use.
        /// </summary>
        private void SetToolControlsState(bool state)
        {
            if (cmdAdvanced != null)
                cmdAdvanced.Enabled = state;
            // have to keep service tab avlible...
            if (cmdDetails != null)
                cmdDetails.Enabled = state;
            if (cmdHeater != null)
                cmdHeater.Enabled = state;
            if (cmdDelete != null)
                cmdDelete.Enabled = state;
            if (cmdUpdate != null)
                cmdUpdate.Enabled = state;
            if (cmdCopyLog != null)
                cmdCopyLog.Enabled = state;
            if (cmdExternal != null)
                cmdExternal.Enabled = state;
            if (cmdAlign != null)
                cmdAlign.Enabled = state;
            if (cmdSound != null)
                cmdSound.Enabled = state;
        }

		#endregion

		#region Properties

		// Monitors the instrument status changes
		public void InstrumentRunStateChanged(InstrumentStatus newStatus )
		{
			// Connected and Initializing both hide the port, locale, external and update controls
			// and lock the heater and its setpoint. Every other run state shows them and unlocks
			// them again.
			if (newStatus.RunState == RunState.Connected || newStatus.RunState == RunState.Initializing)
			{
				if (cmdExternal != null)
				{
					cmdExternal.Visible = false;
				}
				if (cmdUpdate != null)
				{
					cmdUpdate.Visible = false;
				}
				if (portComboBox != null)
				{
					portComboBox.Visible = false;
				}
				if (portLabel != null)
				{
					portLabel.Visible = false;
				}
				if (cmdHeater != null)
				{
					cmdHeater.InActive = true;
				}
				if (cmdTargetTemp != null)
				{
					cmdTargetTemp.InActive = true;
				}
				if (localeSelectorComboBox != null)
				{
					localeSelectorComboBox.Visible = false;
				}
				if (localeLabel != null)
				{
					localeLabel.Visible = false;
				}
			}
			else
			{
				if (cmdExternal != null)
				{
					cmdExternal.Visible = true;
				}
				if (cmdUpdate != null)
				{
					// This shows the update button for any state other than these two, once it has
					// been created.
					cmdUpdate.Visible = true;
				}
				if (portComboBox != null)
				{
					portComboBox.Visible = true;
				}
				if (portLabel != null)
				{
					portLabel.Visible = true;
				}
				if (cmdHeater != null)
				{
					cmdHeater.InActive = false;
				}
				if (cmdTargetTemp != null)
				{
					cmdTargetTemp.InActive = false;
				}
				if (localeSelectorComboBox != null)
				{
					localeSelectorComboBox.Visible = true;
				}
				if (localeLabel != null)
				{
					localeLabel.Visible = true;
				}
			}
		}
		
		// Controls the display of the tab
		public void DisplayTab( bool state )
		{
			// When the tab is hidden, an open advanced panel is closed and its toggle unpressed,
			// so it is not still open when the tab comes back.
			if (!state )
			{
				if (cmdAdvanced != null)
				{
					//clear advanced panels if exsist and if not on and ret priv to false 
					ShowPanel(false);
					cmdAdvanced.State = false;
				}
			}
			serviceHeader.Display(state);
			this.Visible = state;
		}
		
		// Draws the background color
		protected override void OnPaintBackground( PaintEventArgs e )
		{
			base.OnPaintBackground(e);
			// Draws the sub-panel art twice at y=56: once 10 pixels from the left edge, and once
			// with its right edge at x=630.
			e.Graphics.DrawImage(subPanelArt, panelGap, panelTop);
			e.Graphics.DrawImage(subPanelArt, 630-subPanelArt.Width, panelTop);
			
		}
		
		#endregion
		
		#region Events

		private void ServiceTabPanel_MouseDown(object sender, MouseEventArgs e)
		{
			// The miss sound plays only when EndSleepMode returns false for a touch on the bare
			// panel.
			if (!UIControls.Sleep.EndSleepMode())
			{
				UIControls.Sounds S = new UIControls.Sounds();
				S.Miss();
			}
		}
		
		#endregion
		#region Private Instance Data

		
		/// <summary>
		/// Pixel constants for the panel art and the two button columns.
		/// </summary>
		private const int panelGap = 10;
		private const int panelTop = 56;
		private const int buttonsTop = 75;
		/// <summary>
		/// Row pitch. Each NextButtonLoc call moves its column down by 55 pixels.
		/// </summary>
		private const int vertBtnSpace = 55;
		private const int buttonsLeft = 30; // left side
		private const int rightButtonsLeft = 347;
		/// <summary>
		/// Both columns start at y=20, so the first row handed out is y=75.
		/// </summary>
		private Point infoBtnsLoc = new Point(buttonsLeft, 20);
		private Point settingBtnsLoc = new Point(rightButtonsLeft, 20);

		private ServiceHeader serviceHeader;
		
		private Bitmap subPanelArt;
		/// <summary>
		/// Shared by the buttons and labels so they match the grey of the sub-panel art.
		/// </summary>
		private Color subPanelBackColor = Color.FromArgb(210, 210, 210);
		private UIControls.TouchButton cmdSound;

		private UIControls.PlainButton cmdAlign;
		private UIControls.PlainButton cmdAdvanced;
		
		private UIControls.TouchButton cmdExternal;
		
		private UIControls.TouchButton cmdDetails;
		private UIControls.TouchButton cmdCopyLog;
		/// <summary>
		/// Created with the panel, not in CreateDetailsButton, so it exists before it is parented.
		/// </summary>
		private UIControls.SerialNoPad detailsPad = new UIControls.SerialNoPad();
		private ComboBox portComboBox;
        private ComboBox localeSelectorComboBox;
        private Label portLabel;
        private Label localeLabel;

		private UIControls.TouchButton cmdUpdate;
		private UIControls.TouchButton cmdDelete;
		private UIControls.TouchButton cmdHeater;
		private UIControls.NumberSettingControl cmdTargetTemp;
        #endregion

		#region Private Helpers
		// determines the next available spot for a sub panel button
		private Point NextButtonLoc(BtnClass btnClass)
		{
			// Advances the column's stored position and returns a copy. The info column gives
			// (30,75), then (30,130), then (30,185).
			switch (btnClass)
			{
				case BtnClass.info:
					{
						infoBtnsLoc.Y += vertBtnSpace;
						return infoBtnsLoc;
					}
				case BtnClass.setting:
					{
						settingBtnsLoc.Y += vertBtnSpace;
						return settingBtnsLoc;
					}
				default:
					{
						break;
					}
			}
			// Reached only for a value outside the enum. It returns the current info position
			// without advancing it.
			return infoBtnsLoc;
		}
		#endregion
		#region Private Data
		private enum BtnClass
		{
			info,
			setting
		}
		#endregion

		/// <summary>
        /// Update the Heater btn availablity based on the status
        /// </summary>
        public void UpdateHeaterButton()
		{
			// Shows or hides the heater toggle and its setpoint together. When shown, the toggle
			// is synced with the instrument's current heater state.
			if (Instrument.Status.HeaterAvailable)
			{
				cmdHeater.Visible = true;
				cmdTargetTemp.Visible = true;
				Instrument_HeaterActivationChange();
			}
			else
			{
				cmdHeater.Visible = false;
				cmdTargetTemp.Visible = false;
			}
		}

		/// <summary>
		/// Runs from the static instrument event and from UpdateHeaterButton. It only releases the
		/// toggle when the heater is inactive and never presses it.
		/// </summary>
		private void Instrument_HeaterActivationChange()
        {
            //if for some reason the inst settings change and turn off the heater, 
            //turn off the heater setting in device setup tab
            if (Instrument.Status.HeaterState == HeaterState.Inactive)
            {
                //set in device setup tab settings
                cmdHeater.State = false;
            }
        }
	}
}
