/*
 * Draws a 640x47 header strip above a results view and holds the buttons that drive it. OnPaint
 * draws the current protocol's name, read date and any run error, and turns the background red
 * when the result is not zero. The Previous, Next and List buttons hand navigation to the parent,
 * which must be a ResultsTabPanel because nearly every handler casts Parent to that type. The
 * analysis button steps the shared Instrument.CurrentStatus.ResultMode through Raw, CurveFit and
 * Graph, then saves the protocol list. The Excel button checks the registry, the locale and a
 * cached language-pack probe before RunExcelExport builds a workbook through the static App.app
 * COM instance.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using UIControls;
using Modulus96.LLC.Client;
using System.Runtime.InteropServices;
using log4net;
using Modulus96.Instrument;

using Resource = UIControls.Resource;
using Workbook = Microsoft.Office.Interop.Excel.Workbook;
using Worksheet = Microsoft.Office.Interop.Excel.Worksheet;
using XlWindowState = Microsoft.Office.Interop.Excel.XlWindowState;
using XlWBATemplate = Microsoft.Office.Interop.Excel.XlWBATemplate;

namespace Modulus
{
    /// <summary>
    /// The header holds no data of its own: it reads the protocol from the Protocol property, the
    /// run index from the parent and resultPanel, and the mode from Instrument.CurrentStatus, so
    /// callers must set Protocol and repaint after changing any of these.
    /// </summary>
    public class ResultsHeader : Panel
    {
        /*
         * Constants  **********
         */
        //Panel
        private const int btnTop = 2;
        /// <summary>
        /// Horizontal pixel offsets inside the 640-pixel-wide header; every button shares the
        /// vertical offset btnTop.
        /// </summary>
        private const int flashBtnLeft = 407;
        private const int experimentNotesBtn = 425;
        private const int nextBtnLeft = 528;
        private const int prevBtnLeft = 480;
        private const int listBtnLeft = 580;
        private const int folderLocationLeft = 368;
        private const int analysisLocationLeft = 310;
        private const int excelReportLocationLeft = 368;

        /// <summary>
        /// The unchecked cast is required because 0x80028018 is larger than int.MaxValue, so it
        /// becomes a negative int that can be compared directly with COMException.ErrorCode in
        /// SetAppLocaleLangPackStatus.
        /// </summary>
        private const int langPackNotInstalledErrorCode = unchecked((int)0x80028018);

        //Label
        private const int nameLeft = 1;
        private const int dateLeft = 1;
        //Icon
        private const int errIconLeft = 238;
        private const int errIconTop = 25;
        private const int errorLeft = 262;
        private const int errorTop = 25;
        /// <summary>
        /// The date line and the error message share this y offset; the error text starts at
        /// errorLeft, to the right of the icon drawn at errIconLeft.
        /// </summary>
        private const int dateTop = 28;


        /*
         * Members  **********
         */
        //Drawing
        private Bitmap errorIcon = null;
        /// <summary>
        /// Fonts and brushes are created once per header and reused on every paint, so the name is
        /// drawn in white Tahoma 11 and the date and error text in black Tahoma 9.
        /// </summary>
        private Font labelFont = new Font("Tahoma", 11, FontStyle.Regular);
        private Brush labelBrush = new SolidBrush(Color.White);
        private Font dateFont = new Font("Tahoma", 9, FontStyle.Regular);
        private Brush dateBrush = new SolidBrush(Color.Black);
        /// <summary>
        /// stdBackColor has the same value the constructor assigns, so a header that shows no error
        /// looks the same before and after its first paint.
        /// </summary>
        private Color stdBackColor = Color.FromArgb(149, 149, 149);
        private Color errBackColor = Color.FromArgb(233, 125, 125);

        /// <summary>
        /// Its RunIndex selects which multiplex protocol the analysis and export actions work on,
        /// and it is shown or hidden as the view switches to and from the graph.
        /// </summary>
        private ResultPanel resultPanel;

        //Buttons
        private PlainButton cmdPrevResults;
        private PlainButton cmdNextResults;
        private SettingControl cmdListResults;

        public ExperimentNotesSettingControl cmdExperimentNotes;
        public PlainButton cmdAnalysis;
        public PlainButton cmdExcelReport;

        /// <summary>
        /// Passed to Excel's Move in place of the argument that is left out, so ReverseSheets can
        /// give either a Before or an After sheet.
        /// </summary>
        private object missing = Type.Missing;

        /*
         * Constructors  **********
         */
        public ResultsHeader(Control parent, int left, int top, ResultPanel resultPanel)
        {
            // The notes button and the list button both open the same ResultsFilePad taken from
            // this singleton.
            UIManager uimanage = UIManager.Instance();

            Parent = parent;
            Location = new Point(left, top);
            Size = new Size(640, 47);
            BackColor = Color.FromArgb(149, 149, 149);

            //Experiment Notes button
            Point location = new Point(experimentNotesBtn, btnTop);
            cmdExperimentNotes = new ExperimentNotesSettingControl(uimanage.ResultsFilePad, location, "", "", "NotepadNormal.png", "NotepadDown.png", true);
            cmdExperimentNotes.Activation = TouchButton.ActivationState.Down; // event has finished once button is released
            cmdExperimentNotes.Momentary = false; // stay down when selected
            Controls.Add(cmdExperimentNotes);
            cmdExperimentNotes.BringToFront();

            location = new Point(analysisLocationLeft, btnTop);
            // The starting art is the raw-mode icon, which matches the art ProcessAnalysisAction
            // restores whenever the mode goes back to Raw.
            cmdAnalysis = new PlainButton(location, "RawBtnNormal.png", "RawBtnDown.png", "", cmdAnalysis_Action);
            Controls.Add(cmdAnalysis);

            location = new Point(excelReportLocationLeft, btnTop);
            cmdExcelReport = new PlainButton(location, "ExcelNormal.png", "ExcelDown.png", "", cmdExcelReport_Action);
            Controls.Add(cmdExcelReport);

            //Previous results button
            location = new Point(prevBtnLeft, btnTop);
            // Previous and Next get inactive art because ActivateButtons switches them between
            // enabled and disabled as the file position changes.
            cmdPrevResults = CreatePlainButton("PrevResultNormal.png", "PrevResultDown.png", "PrevResultInactive.png", location,
                                                new EventHandler(cmdPrevResults_Action));

            //Next results button
            location = new Point(nextBtnLeft, btnTop);
            cmdNextResults = CreatePlainButton("NextResultNormal.png", "NextResultDown.png", "NextResultInactive.png", location,
                                                new EventHandler(cmdNextResults_Action));

            //List results button
            location = new Point(listBtnLeft, btnTop);
            // The list button opens ResultsFilePad, and its EditedAction runs
            // cmdListResults_Action once the user has picked a file there.
            cmdListResults = CreateButton(uimanage.ResultsFilePad, "FileBtnNormal.png", "FileBtnDown.png", location);
            cmdListResults.EditedAction += new SettingControl.EditedEventHandler(cmdListResults_Action);
            cmdListResults.Momentary = false; // stay down when selected
            cmdListResults.UseBackColor = true;
            cmdListResults.DownTextColor = Color.Black;
            cmdListResults.CenterLabelVert = true;
            cmdListResults.CenterLabelHoriz = true;

            //Error Icon
            errorIcon = new Bitmap(Resource.ResourceImage("SmallStop.png"));

            //Results Panel
            this.resultPanel = resultPanel;

            // Touches on the bare header, outside any button, are routed to the sleep check in
            // ResultsHeader_MouseDown.
            this.MouseDown += new MouseEventHandler(ResultsHeader_MouseDown);
        }


        /// <summary>
        /// Unlike CreateButton, this uses Normal activation. It adds the button to the header and
        /// brings it to the front so it is not covered by the other controls.
        /// </summary>
        private PlainButton CreatePlainButton(string normalArt, string downArt, string inactiveArt, Point location, EventHandler action)
        {
            PlainButton button = new PlainButton(location, normalArt, downArt, inactiveArt, "", action);
            button.Activation = TouchButton.ActivationState.Normal;
            Controls.Add(button);
            button.BringToFront();
            return button;
        }

        /// <summary>
        /// Builds a momentary SettingControl that opens the given pad. The list button later sets
        /// Momentary to false again, so it stays down while selected.
        /// </summary>
        private SettingControl CreateButton(EditPad pad, string normalArt, string downArt, Point location)
        {
            SettingControl button = new SettingControl(pad, location, "", "", normalArt, downArt);
            button.Activation = TouchButton.ActivationState.Down; // event has finished once button is released
            button.Momentary = true; // unselected once pressed
            Controls.Add(button);
            button.BringToFront();
            return button;
        }


        /*
         * Methods  **********
         */
        public void ActivateButtons(int index, int fileCount)
        {
            // Both buttons are enabled first and then disabled case by case. For example, index 0
            // with fileCount 5 leaves Next enabled because 5-0=5, while index 4 gives 5-4=1, which
            // is less than 2, so Next is disabled at the last file.
            cmdPrevResults.InActive = false;
            cmdNextResults.InActive = false;

            // An index of -1 always disables Previous, and Next stays enabled only while at least
            // one file exists.
            if (index == -1)
            {
                cmdPrevResults.InActive = true;
                if (fileCount < 1)
                    cmdNextResults.InActive = true;
            }
            else
            {
                // At the first file, Previous stays usable only while the parent has a
                // RunningProtocol.
                if ( ( index == 0 ) && ( ((ResultsTabPanel)Parent).RunningProtocol == null ) )
                    cmdPrevResults.InActive = true;

                if (fileCount - index < 2)
                    cmdNextResults.InActive = true;
            }
        }


        /*
         * Events  **********
         */
        protected override void OnPaint(PaintEventArgs e)
        {
            //display curve fit type and date
            //error icon  and message, if any

            int WellIndex = ((ResultsTabPanel)Parent).getRunIndex();
            // Stays 0, and so draws no error, when there is no protocol or the run index is
            // outside the multiplex list.
            int err = 0;
            
            if (protocol != null)
            {
                // A protocol with no multiplex entries reports its own Result; otherwise the entry
                // at the parent's run index supplies the result, and below also the label and
                // operation type.
                if (protocol.GetCurrProtocolSerobj().MultiplexProtocolList.Count == 0)
                    err = protocol.GetCurrProtocolSerobj().Result;
                else if (WellIndex >= 0 && WellIndex < protocol.GetCurrProtocolSerobj().MultiplexProtocolList.Count)
                    err = protocol.GetCurrProtocolSerobj().MultiplexProtocolList[WellIndex].result;
            }

            if (protocol != null)
            {
                string nameText = "";
                if (protocol.GetCurrProtocolSerobj().MultiplexProtocolList.Count == 0)
                   nameText = protocol.GetCurrProtocolSerobj().Prefix + ":" + protocol.GetCurrProtocolSerobj().Label + "(" + protocol.GetCurrProtocolSerobj().Type + ")";
                else if (WellIndex >= 0 && WellIndex < protocol.GetCurrProtocolSerobj().MultiplexProtocolList.Count)
                   nameText = protocol.GetCurrProtocolSerobj().Prefix + ":" + protocol.GetCurrProtocolSerobj().MultiplexProtocolList[WellIndex].label + "(" + protocol.GetCurrProtocolSerobj().MultiplexProtocolList[WellIndex].operationType + ")";
                // If the run index is out of range, nameText stays empty, so nothing visible is
                // drawn on the name line.
                e.Graphics.DrawString(nameText, labelFont, labelBrush, nameLeft, 1);
            }

            if (protocol != null)
            {
                String dateText;
                // The multiplex branch indexes the list at WellIndex without a range check. An
                // index outside the list throws, and the catch then draws "No data read" in place
                // of the date, error and background update.
                try
                {
                    if (protocol.GetCurrProtocolSerobj().MultiplexProtocolList.Count == 0)
                        dateText = protocol.GetCurrProtocolSerobj().DateRead.ToLongDateString() + " " + protocol.GetCurrProtocolSerobj().DateRead.ToLongTimeString();
                    else
                        dateText = protocol.GetCurrProtocolSerobj().MultiplexProtocolList[WellIndex].dateRead.ToLongDateString() + " " + protocol.GetCurrProtocolSerobj().MultiplexProtocolList[WellIndex].dateRead.ToLongTimeString();
                    e.Graphics.DrawString(dateText, dateFont, dateBrush, dateLeft, dateTop);
                    // The message and icon go to the right of the date. ErrorMessage turns the
                    // numeric code into text.
                    if (err != (int)RunError.Success)
                    {
                        e.Graphics.DrawString(ErrorMessage(err), dateFont, dateBrush, errorLeft, dateTop);
                        e.Graphics.DrawImage(errorIcon, errIconLeft, errIconTop);
                    }

                    //make the header reflect error status
                    if (err == 0)
                        this.BackColor = stdBackColor;
                    else
                        this.BackColor = errBackColor;
                }
                catch
                {
                    // Because this path skips the BackColor assignment, the header keeps whichever
                    // background the last successful paint set.
                    string noData = "No data read";
                    e.Graphics.DrawString(noData, dateFont, dateBrush, dateLeft, dateTop);
                }
            }
        }


        /// <summary>
        /// Three RunError codes get fixed text. Any other code is handed to
        /// InstrumentErrorException only to read its Message; the exception is never thrown.
        /// </summary>
        private string ErrorMessage(int result)
        {
            if (result == (int)RunError.Unknown)
                return "Unknown error";
            else if (result == (int)RunError.UserStop)
                return "Run stopped by user";
            else if (result == (int)RunError.TempMismatch)
                return "Different temp. than specified";

            InstrumentErrorException ex = new InstrumentErrorException(result);
            return ex.Message;
        }

        /// <summary>
        /// The parent changes the displayed file, and Refresh repaints the header at once so it
        /// shows the parent's new state.
        /// </summary>
        private void cmdPrevResults_Action(object sender, EventArgs e)
        {
            ((ResultsTabPanel)Parent).DisplayPreviousFile();
            Refresh();
        }

        private void cmdNextResults_Action(object sender, EventArgs e)
        {
            ((ResultsTabPanel)Parent).DisplayNextFile();
            Refresh();
        }

        /// <summary>
        /// Clicks are ignored while the instrument is in the Wizard run state.
        /// </summary>
        private void cmdAnalysis_Action(object sender, EventArgs e)
        {
            if (Instrument.CurrentStatus.RunState == Modulus96.Instrument.RunState.Wizard)
                return;

            // A failed run is refused when it has several runs with two values per well, or when
            // the last well in WellList has no Result. In either case the user is told the run was
            // interrupted, and nothing else happens.
            if (protocol.GetMultiplexProtocol(resultPanel.RunIndex).Result != (int)RunError.Success)
            {
                ProtocolSerializable multiplexprotocol = protocol.GetMultiplexProtocol(resultPanel.RunIndex);

                if ((multiplexprotocol.RunCount > 1 && protocol.ValuesPerWell == 2) || multiplexprotocol.WellList[multiplexprotocol.WellList.Count - 1].Result == null)
                {
                    Instrument.MsgBox.MessageDialog("Curve Fitting", "Run was interrupted. Analysis cannot be performed.", MessageBoxIcon.Error);
                    return;
                }
            }

            // The wait cursor is shown only around the mode switch and is put back below. An
            // exception from ProcessAnalysisAction skips that reset.
            MouseCursor.Visible = true;
            Cursor.Current = Cursors.WaitCursor;

            // Only measuring steps have an analysis view. Other types only get the
            // wait cursor shown and then hidden.
            switch (protocol.GetMultiplexProtocol(resultPanel.RunIndex).Type)
            {
                case OperationType.Absorbance:
                case OperationType.Luminescence:
                case OperationType.Fluorescence:
                    ProcessAnalysisAction();
                    break;
                default:
                    break;
            }

            MouseCursor.Visible = false;
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Moves one step through the result modes: Raw goes to CurveFit after its checks, CurveFit
        /// goes to Raw for Measurement or OD 260/280 fits or to Graph for other fits, and Graph
        /// goes back to Raw. Each step ends in the shared tail below, which updates the parent,
        /// repaints and saves.
        /// </summary>
        private void ProcessAnalysisAction()
        {
            if (Instrument.CurrentStatus.ResultMode == ResultMode.Raw)
            {
                // An early return here and in the checks below leaves the mode, the art and the
                // saved file untouched.
                if (protocol.GetMultiplexProtocol(resultPanel.RunIndex).CurveFit == "Measurement" && protocol.GetMultiplexProtocol(resultPanel.RunIndex).Kinetics == true)
                    return;
                if (protocol.GetMultiplexProtocol(resultPanel.RunIndex).CurveFit == "Measurement")
                {
                    // The loop stops at the first well set to Measure, so SelectCnt is only ever 0
                    // or 1 and acts as a flag meaning "at least one measured well".
                    int SelectCnt = 0;
                    foreach (WellDetails wd in protocol.GetMultiplexProtocol(resultPanel.RunIndex).WellList)
                    {
                        if (wd.SelectState == SelectState.Measure)
                        {
                            SelectCnt++;
                            break;
                        }
                    }
                    if (SelectCnt == 0)
                        return;
                }

                // When there are two values per well and the parent's RatioType is "Both
                // Readings", a ratio must be chosen before curve fitting. OD 260/280 fits are
                // exempt from this check.
                if (resultPanel.getValuesPerWell() == 2 && ((ResultsTabPanel)Parent).RatioType == "Both Readings" && protocol.GetMultiplexProtocol(resultPanel.RunIndex).CurveFit != "OD 260/280")
                {
                    Instrument.MsgBox.MessageDialog("Curve Fitting", "Select ratio", MessageBoxIcon.Error);
                    return;
                }

                // The table is shown and the graph hidden, and the button art changes to the
                // calculator icon to show the new CurveFit mode.
                resultPanel.Show();
                ((ResultsTabPanel)Parent).cfGraphPanel.Hide();
                Instrument.CurrentStatus.ResultMode = ResultMode.CurveFit;
                ((PlainButton)cmdAnalysis).Art = new TouchButtonArt("CalcNormal.png", "CalcDown.png");
                ((ResultsTabPanel)Parent).DisplayConcentration(Instrument.Status.ResultMode);
            }
            else if (Instrument.CurrentStatus.ResultMode == ResultMode.CurveFit)
            {
                // These two fit types have no graph step, so a second press from CurveFit goes
                // straight back to Raw.
                if (protocol.GetMultiplexProtocol(resultPanel.RunIndex).CurveFit == "Measurement" || protocol.GetMultiplexProtocol(resultPanel.RunIndex).CurveFit == "OD 260/280")
                {
                    Instrument.CurrentStatus.ResultMode = ResultMode.Raw;
                    ((PlainButton)cmdAnalysis).Art = new TouchButtonArt("RawBtnNormal.png", "RawBtnDown.png");
                }
                else
                {
                    // Set when the dose-response fit rejects its input. The mode then stays
                    // CurveFit and the table stays visible.
                    bool mismatch = false;
                    if (protocol.GetMultiplexProtocol(resultPanel.RunIndex).CurveFit == "Dose-Response")
                    {
                        try
                        {
                            ((ResultsTabPanel)Parent).cfGraphPanel.CalculateXYArrays(Instrument.EC50XValues, Instrument.EC50YValues,
                                                                                     Instrument.CFAnalysis, Instrument.GetXSymbolPoints(protocol, resultPanel.RunIndex),
                                                                                     Instrument.GetYSymbolPoints(protocol, resultPanel.RunIndex),
                                                                                     protocol.GetMultiplexProtocol(resultPanel.RunIndex).Units);
                        }
                        catch (Exception e)
                        {
                            // Only this exact message text is handled. Any other exception is
                            // rethrown and leaves the click handler with the mode unchanged.
                            if (e.Message == "Input data is not correct for curve fitting.")
                            {
                                Instrument.MsgBox.MessageDialog("Curve Fitting", e.Message, MessageBoxIcon.Error);
                                mismatch = true;
                            }
                            else
                                throw;
                        }
                    }
                    else
                    {
                        ((ResultsTabPanel)Parent).cfGraphPanel.CalculateXYArrays(Instrument.CFAnalysis, Instrument.GetXSymbolPoints(protocol, resultPanel.RunIndex),
                                                                                 Instrument.GetYSymbolPoints(protocol, resultPanel.RunIndex),
                                                                                 protocol.GetMultiplexProtocol(resultPanel.RunIndex).Units);
                    }
                    if (!mismatch)
                    {
                        // Entering Graph mode hides the result table.
                        Instrument.CurrentStatus.ResultMode = ResultMode.Graph;
                        ((PlainButton)cmdAnalysis).Art = new TouchButtonArt("GraphNormal.png", "GraphDown.png");
                        resultPanel.Hide();
                    }
                }
            }
            else if (Instrument.CurrentStatus.ResultMode == ResultMode.Graph)
            {
                // From Graph mode the table is always restored and the mode goes back to Raw.
                resultPanel.Show();
                ((ResultsTabPanel)Parent).cfGraphPanel.Hide();
                Instrument.CurrentStatus.ResultMode = ResultMode.Raw;
                ((PlainButton)cmdAnalysis).Art = new TouchButtonArt("RawBtnNormal.png", "RawBtnDown.png");
            }

            ((ResultsTabPanel)Parent).UpdateFullBtn();
            ((ResultsTabPanel)Parent).UpdateResultMode(Instrument.CurrentStatus.ResultMode, protocol);

            // The table is repainted and its parent invalidated so both show the new mode straight
            // away.
            resultPanel.Refresh();
            resultPanel.Parent.Invalidate();

            // Save results
            XMLUtility.SerializeData(((ResultsTabPanel)Parent).CurrentOpenedResultFile, protocol.ProtocolList);
            Refresh();
        }

        /// <summary>
        /// The chosen file is shown, and its name is stored in AddProtocolFileName, which
        /// RunExcelExport later uses to build the source path.
        /// </summary>
        private void cmdListResults_Action(Object sender, SettingControl.LimitsEventArgs le)
        {
            UIManager uimanage = UIManager.Instance();

            string protocolFileName = uimanage.ResultsFilePad.SelectedProtocol;
            ((ResultsTabPanel)Parent).DisplayResult(protocolFileName);

            Instrument.CurrentStatus.AddProtocolFileName = protocolFileName;
        }

        private void ResultsHeader_MouseDown(Object sender, MouseEventArgs e)
        {
            // When EndSleepMode returns false, the touch is answered with the miss sound.
            if (!Sleep.EndSleepMode())
            {
                Sounds sounds = new Sounds();
                sounds.Miss();
            }
        }

        /// <summary>
        /// The order of checks is: Excel is installed, OS and application locales match, and the
        /// language pack is present. Only when all three pass does it show the wait dialog and
        /// export. The finally block restores the cursor, re-enables resultPanel and closes the
        /// dialog even when the export throws.
        /// </summary>
        private void cmdExcelReport_Action(Object sender, EventArgs e)
        {
            Dialog dialog = new Dialog("DialogLarge.png");
            DialogFrm dialogFrm = new DialogFrm(dialog);


            try
            {
                if (IsExcelInstalled())
                {
                    resultPanel.Enabled = false;

                    if (!RegionalSettings.IsOSAndAppLocaleSame)
                    {
                        // A locale mismatch shows an OK message and skips the language-pack probe
                        // and the export.
                        dialogFrm.Show("Excel export", AppConstants.OSMismatchErrorMsg, -1, DialogButtons.OK, null);
                        dialogFrm.Update();
                    }

                    else if (IsAppLocaleLangPackInstalled.HasValue)
                    {
                        // Reading the property runs the Excel probe the first time. A null result
                        // means the probe hit a different COM error, and the export is then
                        // skipped without another message.
                        if (!IsAppLocaleLangPackInstalled.Value)
                        {
                            dialogFrm.Show("Excel export", AppConstants.LanguagePackErrorMsg, -1, DialogButtons.OK, null);
                            dialogFrm.Update();
                        }

                        else
                        {
                            dialogFrm.Visible = true;
                            // we need to put up a dialog box - otherwise the
                            // user will have to wait a "long" time with no
                            // indication that anything is happening.
                            dialogFrm.ShowOnTop("Excel export", "Loading report. Please wait...", -1, DialogButtons.None, null);
                            dialogFrm.Update();

                            // Runs on the UI thread while the "Please wait" dialog is on top. The
                            // state parameter receives null.
                            RunExcelExport(null);
                        }
                    }

                    resultPanel.Enabled = true;
                    dialog.ForceClose();
                }
                else
                {
                    Instrument.MsgBox.MessageDialog("Excel reporting", "Microsoft Excel has to be installed to use this feature.", MessageBoxIcon.Error);
                }

            }
            catch (Exception ex)
            {
                // Any exception from the checks or the export goes to Instrument.ErrorStatus
                // instead of crashing the handler.
                Instrument.ErrorStatus(ex);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
                resultPanel.Enabled = true;
                dialog.ForceClose();
            }
        }

        /// <summary>
        /// Starts a hidden Excel and adds a worksheet workbook to find out whether the application
        /// locale is supported. Success caches true, and the matching COM code caches false. Any
        /// other COM error is logged and shown, leaving the cache null so the next read probes
        /// again. Excel is always quit and App.app cleared afterwards.
        /// </summary>
        private static void SetAppLocaleLangPackStatus()
        {
            try
            {
                App.app = new Microsoft.Office.Interop.Excel.ApplicationClass();
                App.app.Visible = false;
                App.app.Workbooks.Add(XlWBATemplate.xlWBATWorksheet);
                IsAppLocaleLangPackInstalled = true;
            }
            catch (COMException ex)
            {
               if (ex.ErrorCode == langPackNotInstalledErrorCode)
                   IsAppLocaleLangPackInstalled = false;

               else
               {
                   ILog logger = LogManager.GetLogger(typeof(ResultsHeader));
                   logger.Error("Error checking Language Pack Status: 0x" + ex.ErrorCode.ToString("X"));

                   MessageBox.Show("Error checking Language Pack Status. Error code: 0x" + ex.ErrorCode.ToString("X"));
               }
            }
            finally
            {
                if (App.app != null) App.app.Quit();
                App.app = null;
            }
        }

        /// <summary>
        /// Builds the source path from the browsed folder and the last selected protocol name; for
        /// example, "Results" and "Run1" give "Results\Run1.xml". It then fills a new workbook
        /// through ExcelExport.ExcelResult, deletes the default sheets and reverses the sheet
        /// order.
        /// </summary>
        private void RunExcelExport(Object state)
        {
            Workbook wb = null;
            ExcelExport.ExcelResult result = null;

            try
            {
                string dirPath = Instrument.ProtocolFiles.BrowsedPath + "\\" + Instrument.CurrentStatus.AddProtocolFileName + ".xml";

                App.app = new Microsoft.Office.Interop.Excel.ApplicationClass();
                App.app.Visible = false;
                App.app.Workbooks.Add(XlWBATemplate.xlWBATWorksheet);

                // The newly added workbook is the only one open in this Excel instance, so index
                // 1, which is 1-based in Excel, selects it.
                wb = App.app.Workbooks[1];
                result = new ExcelExport.ExcelResult(wb, App.app);

                result.Init(protocol, dirPath, ((ResultsTabPanel)Parent).RatioType);
                RemoveDefaultSheet(wb, result);
                ReverseSheets(wb);
            }
            catch (COMException ex)
            {
                ILog logger = LogManager.GetLogger(typeof(ResultsHeader));
                logger.Error("Error exporting results: 0x" + ex.ErrorCode.ToString("X"));

                MessageBox.Show("Results processing has been interrupted. Error code: 0x" + ex.ErrorCode.ToString("X"));
            }
            finally
            {
                // Unlike the probe, the finally block leaves Excel running and makes it visible
                // and maximized, so the user sees the report. This also happens after a COM error,
                // and App.app stays set.
                System.Threading.Thread.Sleep(10);
                readyToLoadReport = true;

                if (App.app != null)
                {
                    App.app.WindowState = XlWindowState.xlMaximized;
                    App.app.Visible = true;
                }
            }
        }

        /// <summary>
        /// Reverses the sheet order in place. Traced for sheets A,B,C: moving the first sheet after
        /// the last gives B,C,A; with i=3, B moves before A to give C,B,A; with i=2, C moves before
        /// B and the order stays C,B,A.
        /// </summary>
        private void ReverseSheets(Workbook wb)
        {
            int count = wb.Sheets.Count;
            ((Worksheet)App.app.Sheets[1]).Move(missing, wb.Sheets[count]);
            for (int i = count; i >= 2; i--)
            {
                ((Worksheet)App.app.Sheets[1]).Move(wb.Sheets[i], missing);
            }
        }

        /// <summary>
        /// Deletion is attempted only when there is more than one sheet, because Excel refuses to
        /// delete a workbook's last sheet. Each default name is deleted only if ExcelResult reports
        /// that it exists.
        /// </summary>
        private void RemoveDefaultSheet(Workbook wb, ExcelExport.ExcelResult res)
        {


            if (wb.Sheets.Count > 1)
            {
                if (res.SheetExists("Sheet1"))
                    ((Worksheet)App.app.Sheets["Sheet1"]).Delete();

                if (res.SheetExists("Sheet2"))
                    ((Worksheet)App.app.Sheets["Sheet2"]).Delete();

                if (res.SheetExists("Sheet3"))
                    ((Worksheet)App.app.Sheets["Sheet3"]).Delete();
            }
        }

        /// <summary>
        /// Excel counts as installed when the Excel.Application ProgID key exists under
        /// HKEY_CLASSES_ROOT.
        /// </summary>
        private bool IsExcelInstalled()
        {
            Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.ClassesRoot;
            Microsoft.Win32.RegistryKey key = rk.OpenSubKey("Excel.Application");

            if (key == null) return false;
            else return true;
        }

        private static bool readyToLoadReport = true;
        /// <summary>
        /// A null protocol makes OnPaint draw nothing; the analysis and export handlers use it
        /// without a null check.
        /// </summary>
        private Protocol protocol = null;

        /// <summary>
        /// A static tri-state cache shared by all headers: null means not yet known, or the last
        /// probe failed, and causes the getter to probe Excel.
        /// </summary>
        private static bool? isAppLocaleLangPackInstalled = null;
        private static bool? IsAppLocaleLangPackInstalled
        {
            get
            {
                if (!isAppLocaleLangPackInstalled.HasValue)
                    SetAppLocaleLangPackStatus();

                return isAppLocaleLangPackInstalled;
            }
            set
            {
                isAppLocaleLangPackInstalled = value;
            }
        }

        /// <summary>
        /// Setting the protocol does not repaint the header, so callers must call Refresh or
        /// Invalidate to show the new name, date and error.
        /// </summary>
        public Protocol Protocol
        {
            get { return protocol; }
            set { protocol = value; }
        }
    }
}
