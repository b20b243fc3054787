/*
 * Exports the results of one or more instrument protocols into an open Excel workbook through COM
 * interop. It builds a Plate summary sheet, one data sheet per step, consolidated sheets for
 * looped runs, an Analysis sheet, per-step average sheets with curve-fit graphs, and a Notes
 * sheet. Init chooses the data source, and LoadExcelSheets drives the whole sequence in that fixed
 * order. Every writer works on the shared ws field, which SelectSheet re-fetches by the name held
 * in selectedSheetName, so that name must be set before writing. A running runIndex keeps the
 * count of instrument runs aligned across protocols, so blanks and curve fits read the right run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Microsoft.Office.Interop.Excel;
using Excel = Microsoft.Office.Interop.Excel;
using Modulus96.Instrument;
using System.IO;
using log4net;

namespace ExcelExport
{
   /// <summary>
   /// Holds one export session. The application, the workbook, the current worksheet, the target
   /// sheet name and the protocol data all live in fields, so every call on one instance shares and
   /// overwrites that state.
   /// </summary>
   public class ExcelResult
   {
       log4net.ILog log;

        /// <summary>
        /// app supplies ActiveWindow and the Sheets collection that SelectSheet looks names up in.
        /// wb is used by SheetExists and for adding new sheets.
        /// </summary>
        Excel.Application app = null;
        Excel.Workbook wb = null; //The workbook
        /// <summary>
        /// The worksheet that every write goes to. It is reassigned whenever a sheet is added and
        /// on every SelectSheet call, so its value depends on the last sheet selected.
        /// </summary>
        Excel.Worksheet ws = null; //Represents sheet1 and sheet2

        /// <summary>
        /// Passed for optional COM parameters, such as Before and After in Sheets.Add and the
        /// second argument of get_Range.
        /// </summary>
        object missing = Type.Missing;
        /// <summary>
        /// Name of the sheet that SelectSheet switches to. Each writer sets it before writing any
        /// cell; if it is left unchanged, the output lands on the previously named sheet.
        /// </summary>
        string selectedSheetName = "";
        /// <summary>
        /// Taken from the first protocol in LoadExcelSheets. It decides whether the consolidated
        /// pass runs, and it feeds the step-number arithmetic in GetProtocolNum.
        /// </summary>
        private int loopCount;
        /// <summary>
        /// The ratio option given to Init. WritePlateDetail compares it with the four ratio names
        /// and with "Both Readings".
        /// </summary>
        private string _ratioType;

        /// <summary>
        /// Scratch builders used only by RangeStyleForHeader to assemble a range address; each is
        /// cleared at the start of every use.
        /// </summary>
        System.Text.StringBuilder cellStart = new StringBuilder();
        System.Text.StringBuilder cellEnd = new StringBuilder();
        System.Text.StringBuilder cellRange = new StringBuilder();


        /// <summary>
        /// ws starts as the workbook's active sheet, and the logger is keyed to this type.
        /// </summary>
        public ExcelResult(Excel.Workbook wbook, Excel.Application application)
        {
            wb = wbook;
            app = application;
            ws = (Excel.Worksheet)wb.ActiveSheet;
            log = LogManager.GetLogger(typeof(ExcelResult));
        }


        private void LogInfo(string s)
        {
              log.Info(String.Format(s));
        }
        private void LogError(string s, Exception e)
        {
            log.Error(String.Format(s), e);
        }



        #region Export protocol methods

        /// <summary>
        /// The protocol data being exported. Init either refills it from the result file or
        /// replaces it with the caller's protocol, so every writer reads whichever source Init
        /// picked.
        /// </summary>
        Protocol prot = new Protocol();

        /// <summary>
        /// This method is called to export the protocol to Excel.
        /// </summary>
        /// <param name="protocol"></param>
        /// <param name="filename"></param>
        /// <param name="ratioType"></param>
        public void Init(Protocol protocol, string filename, string ratioType)
        {
            try
            {
                LogInfo("Start Exporting:" + filename + " " + DateTime.Now);

                _ratioType = ratioType;
                // When the instrument reports a completed run, results are read from the file and
                // the protocol argument is ignored. A non-empty message from ReadDataFile is
                // raised as an exception, so a failed read stops the export before any sheet is
                // touched.
                if (Modulus96.Instrument.Instrument.CurrentStatus.RunState == RunState.Completed)
                {
                    string msg;
                    prot.ReadDataFile(filename, out msg); //Read results from xml
                    if (!String.IsNullOrEmpty(msg))
                    {
                        throw new Exception(msg);
                    }
                }
                else
                {
                    prot = protocol;
                }

                // With no protocols nothing is written to the workbook; only a log line records
                // the case.
                if (prot.ProtocolList.Count > 0)
                {
                    LoadExcelSheets(filename);
                }
                else
                {
                    LogInfo("Protocol count is 0");
                }
                LogInfo("End Exporting:" + filename + " " + DateTime.Now);

            }
            catch (Exception e)
            {
                // Failures are logged here and rethrown to the caller, after the inner method that
                // failed has already logged its own message.
                LogError("Init failed:", e);
                throw e;
            }

            
        }

        

        /// <summary>
        /// This method retrieves the results and populates the protocol list in Protocol class.
        /// </summary>
        /// <param name="filename"></param>
        private void RetrieveResults(string filename)
        {
            // If the file does not exist, nothing happens and prot keeps its current contents.
            // Deserialization errors are logged and rethrown.
            try
            {
                //First check if the result file exists
                if (File.Exists(filename))
                {
                    prot.DeserializeData(filename);
                }
            }
            catch (Exception e)
            {
                LogError("Retrieve result failed:", e);
                throw e;
            }

        }

        /// <summary>
        /// This method is used to open a dialog box to select the result file.
        /// </summary>
        /// <returns></returns>
        private string OpenXMLFileDialog()
        {
            // Returns an empty string when the dialog is cancelled, so an empty name means no file
            // was chosen. Only .xml files are offered.
            string filename = "";
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Filter = "xml files (*.xml)|*.xml";
            dlg.InitialDirectory = "C:\\Users\\jdoe\\Documents\\Valvabex\\Instinct Software\\Results";  
            dlg.Title = "Select the result file";

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                filename = dlg.FileName;
            }

            return filename;
        }

        /// <summary>
        /// This method returns the column letter to be written to excel
        /// </summary>
        /// <param name="columnNumber"></param>
        /// <returns></returns>
        private string ColumnLetter(int columnNumber)
        {
            // Converts a 1-based column number to Excel letters. Above 26, the first letter comes
            // from (n-1)/26 and the second from (n-1)%26, each offset into A–Z. For 28, 27/26 = 1
            // gives A and 27%26 = 1 gives B, so "AB". For 52 the result is "AZ", and for 53 it is
            // "BA". At most two letters are produced, which covers columns up to 702.
            System.Text.StringBuilder colLetterBuilder = new StringBuilder();
            

            if (columnNumber > 26)
            {
                colLetterBuilder.Append(Convert.ToChar(Convert.ToInt32((columnNumber-1) / 26) + 64).ToString());        
                colLetterBuilder.Append(Convert.ToChar(((columnNumber-1) % 26) + 65).ToString());

            }
            else
            {
                // Single letters map 1 to 'A' (code 65) and 26 to 'Z'.
                colLetterBuilder.Append(Convert.ToChar(columnNumber + 64).ToString());
            }

            return colLetterBuilder.ToString();
        }

        /// <summary>
        /// This method checks if the sheet already exists in the excel
        /// </summary>
        /// <param name="wsName"></param>
        /// <returns></returns>
        public bool SheetExists(string wsName)
        {
            // Excel's Sheets collection is 1-based, so the loop runs from 1 through Count
            // inclusive. Names are compared with ordinary case-sensitive string equality.
            for (int i = 1; i <= wb.Sheets.Count; i++)
            {
                Excel.Worksheet worksheet = this.wb.Sheets[i] as Excel.Worksheet;
                if (worksheet.Name == wsName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This method loads the Excel sheets one after other.
        /// </summary>
        private void LoadExcelSheets(string filename)
        {
            try
            {

                app.ActiveWindow.Caption = filename;

                string protocolType;
                int protocolCount = prot.ProtocolList.Count;
                if (protocolCount > 0)
                {
                    // Only the first protocol's LoopCount is read. That single value then governs
                    // the consolidated pass and GetProtocolNum for every protocol.
                    loopCount = prot.ProtocolList[0].LoopCount;
                }
                // The per-protocol blocks on the Plate sheet start at row 10, below the
                // description block that DrawPlateDescHeader freezes at A8.
                int toRows = 10;
                int toCol = 1;

                if (!SheetExists("Plate"))
                {
                    // With Before and After both missing, Excel inserts the new sheet in front of
                    // the active one. Activating it means the next new sheet goes in front of this
                    // one.
                    ws = wb.Sheets.Add(missing, missing, 1, missing) as Excel.Worksheet;
                    ws.Name = "Plate";
                    ws.Activate();
                }
                // Setting the name lets SelectSheet find the Plate sheet whether it was just
                // created or was already present.
                selectedSheetName = "Plate";
                
                DrawPlateDescHeader("Protocol Description");
                WritePlateDescData(protocolCount, filename);


                // Counts instrument runs across all protocols. Types with plate detail advance it
                // inside WritePlateDetail, and other types add their RunCount here, so later
                // protocols still index the right runs. For example, a first protocol of another
                // type with RunCount 3 makes the next absorbance protocol start at runIndex 3.
                int runIndex=0; //For all protocols
                for(int i=0;i<protocolCount;i++)
                {
                    protocolType = prot.GetProtocolType(i);
                    // The summary line takes one row, and the plate detail starts one blank row
                    // further down.
                    toRows = WritePlateSummary(i,toRows, toCol,protocolType);
                    switch (protocolType)
                    {
                        case "Absorbance":
                        case "Fluorescence":
                        case "Luminescence":
                        {
                            toRows = WritePlateDetail(i,toRows + 1, toCol, protocolType, ref runIndex);
                            break;
                        }
                        default:
                        {
                            int runCount = prot.ProtocolList[i].RunCount;
                            runIndex += runCount;
                            break;
                        }

                    }
                    



                }

                // The first pass writes one StepN sheet for each absorbance, fluorescence or
                // luminescence protocol. A false return means the column limit was reached, and
                // the pass stops without writing the remaining step sheets.
                bool flag = false;
                for (int i = 0; i < protocolCount; i++)
                {
                    protocolType = prot.GetProtocolType(i);
                    switch (protocolType)
                    {
                        case "Absorbance":
                        case "Fluorescence":
                        case "Luminescence":
                        {
                            if (!WriteDataSheets(i, 5, 1, protocolType, protocolCount,false))
                            {
                                flag = true;
                            }
                            break;
                        }

                    }
                    if (flag)
                    {
                        break;
                    }


                }
                // The consolidated pass runs only when the first protocol loops more than once.
                // With consolidate set to true, each loop's columns are appended to a shared
                // "StepN Consolidated" sheet.
                if (loopCount > 1)
                {
                    flag = false;
                    for (int i = 0; i < protocolCount; i++)
                    {
                        protocolType = prot.GetProtocolType(i);
                        switch (protocolType)
                        {
                            case "Absorbance":
                            case "Fluorescence":
                            case "Luminescence":
                                {
                                    if (!WriteDataSheets(i, 5, 1, protocolType, protocolCount, true))
                                    {
                                        flag = true;
                                    }
                                    break;
                                }

                        }
                        if (flag)
                        {
                            break;
                        }


                    }
                }
                

                // The Analysis and average sheets are written after all data sheets, and each
                // loops over every protocol itself.
                WriteAnalysisSheet(protocolCount);


                WriteAverageSheet(protocolCount);
                
                
                if (!SheetExists("Notes"))
                {
                    ws = wb.Sheets.Add(missing, missing, 1, missing) as Excel.Worksheet;
                    ws.Name = "Notes";
                    ws.Activate();
                }
                selectedSheetName = "Notes";

                DrawNotesHeader();
                WriteNotesData();
            
            }
            catch (Exception e)
            {
                LogError("Load excel sheets failed:", e);
                throw e;
            }
        }
        /// <summary>
        /// This writes experiment details in the headers.
        /// </summary>
        /// <param name="steps"></param>
        /// <param name="filename"></param>
        private void WritePlateDescData(int steps,string filename)
        {

            SelectSheet();
            // These values sit in column B next to the labels DrawPlateDescHeader places in A3:A5.
            // The protocol name comes from the first protocol only.
            this.ws.Cells[3, 2] = prot.ProtocolList[0].Label;
            this.ws.Cells[4, 2] = filename;
            this.ws.Cells[5, 2] = steps;
           
        }

        /// <summary>
        /// This method writes plate summary for each protocol 
        /// </summary>
        private int WritePlateSummary(int protocolId, int row, int col, String type)
        {
            
            try
            {
                SelectSheet();
                // Step numbers are shown 1-based. The style ranges use fixed letters A and B:Z, so
                // they assume col is 1.
                this.ws.Cells[row, col] = "Step" + (protocolId + 1);
                RangeStyle("A" + row + ":A" + row, "Arial", true, false, 11, XlHAlign.xlHAlignLeft);
                this.ws.Cells[row, col + 1] = prot.GetSummaryForProtocolType(protocolId, type);
                RangeStyle("B" + row + ":Z" + row, "Arial", false, false, 8, XlHAlign.xlHAlignLeft);
            }
            catch (Exception e)
            {
                LogError("Write plate summary failed:", e);
                throw e;
            }
            // Returns the next free row, one below the summary line.
            return row + 1;
        }

        /// <summary>
        /// This method find the alaphabetical eqivalent of the given number
        /// </summary>
        /// <param name="plateCols"></param>
        /// <returns></returns>
        private string FindAlphaEquivalent(int plateCols)
        {
            // Gives the last sheet column of a plate grid whose row letters sit in column B and
            // whose data starts in column C, which is column plateCols + 2. A 12-column plate
            // gives column 14, "N"; a 24-column plate gives 26, "Z". Only the six listed plate
            // widths are mapped, and any other count returns an empty string.
            string alphaCol = "";
            switch (plateCols)
            {
                case 3:
                    alphaCol = "E";
                    break;
                case 4:
                    alphaCol = "F";
                    break; 
                case 6:
                    alphaCol = "H";
                    break;
                case 8:
                    alphaCol = "J";
                    break;
                case 12:
                   alphaCol = "N";
                    break;
                case 24:
                    alphaCol = "Z";
                    break;                
            }


            return alphaCol;
        }

        /// <summary>
        /// This method writes plate details
        /// </summary>
        /// <param name="protocolId"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <param name="type"></param>
        private int WritePlateDetail(int protocolId, int row, int col, string type, ref int runIndex )
        {
            
            try
            {
                
                SelectSheet();

                this.ws.Cells[row, col] = "Plate Results";
                RangeStyle("A" + row + ":Z" + row, "Arial", false, false, 8, XlHAlign.xlHAlignRight);


                int waveLengthCount = prot.GetWaveLengthCount(protocolId);

                // The number of iterations and the pairing of reads depend on the setup. With both
                // injectors there are two iterations, and the second read is one index after the
                // first. Otherwise each repeat is an iteration, and two-wavelength absorbance
                // pairs read i with read i + RunCount.
                int outerLoop; //Read1 Read2
                int repeats;
                int readsDoneTwice=1;
                int readNumber2Offset = -1;
                if (prot.AreBothInjectorsSelected(protocolId))
                {
                    repeats = 1;
                    outerLoop = 2;
                    readsDoneTwice = 2;
                    readNumber2Offset = 1;
                }
                else
                {
                    outerLoop = prot.GetRepeats(protocolId);
                    repeats = outerLoop;

                    if (type == "Absorbance" && waveLengthCount > 1)
                    {
                        readsDoneTwice = 2;
                        readNumber2Offset = prot.ProtocolList[protocolId].RunCount;
                    }
                }
                // A ratio block is written only when two readings exist per iteration and the
                // ratio option is not "Both Readings".
                bool writeRatio = readsDoneTwice > 1 && _ratioType != "Both Readings";

                int readNumber = 1; //Read number, excel display
                
                //Outer loop for reads of the plate
                //There are two reads if both injectors are selected e.g. GloMax luciferase + glow
                row = row + 1;
                // Each iteration writes a "Read n" label in column B and a plate grid starting in
                // column C. row is carried forward from each grid's return value.
                for(int i=0;i<outerLoop;i++)
                {
                    
                    this.ws.Cells[row, col + 1] = "Read " + readNumber;

                    if (type == "Absorbance")
                    {
                        // Only the first wavelength's label is written here; the second wavelength
                        // gets its own label above its own grid further down.
                        this.ws.Cells[row, col + 2] = "Wavelength " + prot.GetWaveLength(protocolId, 1); 
                    }

                    // Passing -1 and a null function writes raw values without any ratio.
                    row = WriteIndividualPlateData(row + 1, col +2, protocolId, i, type, -1, null);
                    RangeStyle("A" + row + ":Z" + row, "Arial", false, false, 8, XlHAlign.xlHAlignRight);
                    //If wavelength is >1 write additional data for read 1
                    if (type == "Absorbance" && waveLengthCount > 1)
                    {
                        row = row + 2;
                        this.ws.Cells[row, col + 2] = "Wavelength " + prot.GetWaveLength(protocolId, 2);
                          
                        // The second-wavelength grid reads index i + readNumber2Offset, which for
                        // absorbance is i plus the protocol's RunCount.
                        row = WriteIndividualPlateData(row + 1, col + 2, protocolId, i + readNumber2Offset, type, -1, null);
                       
                    }

                    if (writeRatio)
                    {
                        // With both injectors, repeats is 1 and outerLoop is 2, so the ratio
                        // appears only on the second iteration, after both reads are on the sheet.
                        // Otherwise repeats equals outerLoop, and every iteration gets a ratio.
                        if (repeats == outerLoop || i > 0)//Start writing after displaying 2 reads
                        {
                            ExcelResult.FuncDelegate<float, float, float> ratioFunc = null;
                            row = row + 2;
                            this.ws.Cells[row, col + 1] = "Ratio";
                            this.ws.Cells[row, col + 2] = _ratioType;
                            // Blank averages for this run are looked up by runIndex. Index 0 holds
                            // the first read's blank and index 1 the second's, and each lambda
                            // subtracts them before combining. For Read1 - Read2 with raw values
                            // 120 and 80 and blanks 10 and 5, the result is (120-10) - (80-5) =
                            // 35.
                            ArrayList averageBlank = Instrument.getAverageBlankValue(prot, runIndex);
                            if (_ratioType == "Read1 - Read2")
                            {
                                ratioFunc = ((float arg1, float arg2) => { return (arg1 - (float)averageBlank[0]) - (arg2 - (float)averageBlank[1]); });
                            }
                            else if (_ratioType == "Read2 - Read1")
                            {
                                ratioFunc = ((float arg1, float arg2) => { return (arg2 - (float)averageBlank[1]) - (arg1 - (float)averageBlank[0]); });
                            }
                            else if (_ratioType == "Read1 / Read2")
                            {
                                ratioFunc = ((float arg1, float arg2) => { return (arg1 - (float)averageBlank[0]) / (arg2 - (float)averageBlank[1]); });
                            }
                            else if (_ratioType == "Read2 / Read1")
                            {
                                ratioFunc = ((float arg1, float arg2) => { return (arg2 - (float)averageBlank[1]) / (arg1 - (float)averageBlank[0]); });
                                
                            }
                            // With both injectors, the ratio pairs index i - 1 = 0 with 0 + 1.
                            // Otherwise index i pairs with i + RunCount.
                            int readNumber2 = i;
                            if (repeats != outerLoop)
                            {
                                readNumber2 = i - 1;
                            }
                            row = WriteIndividualPlateData(row + 1, col + 2, protocolId, readNumber2, type, readNumber2Offset, ratioFunc);

                            // Each ratio that is written advances runIndex by one.
                            runIndex++;
                        }
                    }
                    else
                    {
                        // Without a ratio, runIndex jumps by the protocol's whole RunCount, and
                        // only on the first iteration.
                        if (i == 0)
                        {
                            runIndex = runIndex + prot.ProtocolList[protocolId].RunCount;
                        }
                    }

                    // Leaves two rows of spacing between read blocks.
                    row = row + 2;
                    readNumber++;
                    // readNumber counts from 1 to outerLoop within the loop; the reset only takes
                    // effect after the last iteration.
                    if(readNumber > outerLoop) //Start numbering the Read2 from 1
                    {
                        readNumber = 1;
                    }
                }
            }
            catch (Exception e)
            {
                LogError("Write plate detail failed:", e);
                throw e;
            }

            return row;
        }

        /// <summary>
        /// This method writes results for a well
        /// </summary>
        private int WriteIndividualPlateData(int rowStart, int colStart, int protocolId, int readNumber, 
            string type, int readNumber2Offset, ExcelResult.FuncDelegate<float, float, float> ratioFunc)
        {
            
                //Initialize variable
                string Alphabet = "";
                // The grid is built in exArray and written in one pass at the end. Column 0 holds
                // the row letter and columns 1..cols hold the well values, matching the sheet
                // range from B to FindAlphaEquivalent(cols). Column numbers go straight into the
                // header row, rowStart, and the data rows follow from rowStart + 1.
                int rows, cols;
                int col = colStart;
                int row = rowStart;

                rows = prot.ProtocolList[protocolId].PlateRows;
                cols = prot.ProtocolList[protocolId].PlateColumns;
                string[,] exArray = new string[rows, cols + 1];
            
                 
                try
                {
                    SelectSheet();
                    for (int x = 0; x < rows; x++)
                    {
                        RangeStyle("B" + row + ":Z" + row, "Arial", false, false, 8, XlHAlign.xlHAlignRight);
                        // Row letters come from character code 65 + x, so row 0 is A and row 7 is
                        // H.
                        Alphabet = Convert.ToChar(x + 65).ToString();
                        exArray[x, 0] = Alphabet;
                        for (int y = 0; y < cols; y++) //Foreach Columns
                        {
                            if (x == 0) //Write column header once
                            {
                                this.ws.Cells[row, col] = y + 1;
                            }
                            // Wells are addressed as the row letter plus a 1-based column, for
                            // example "B7".
                            string tmpRawData = prot.GetIndividualWellData(protocolId, Alphabet + (y + 1), readNumber, type);
                            if (!String.IsNullOrEmpty(tmpRawData))
                            {
                                // With a ratio function, a well gets a value only when both reads
                                // have data. If either read is "SAT", the result is "SAT". Two
                                // parsable numbers are combined by ratioFunc. A missing second
                                // read clears the cell, and an unparsable first value is kept as
                                // its raw text.
                                if (ratioFunc != null)
                                {
                                    string tmpRawData2 = prot.GetIndividualWellData(protocolId, Alphabet + (y + 1), readNumber + readNumber2Offset, type);
                                    if (!String.IsNullOrEmpty(tmpRawData2))
                                    {
                                        if (tmpRawData == "SAT" || tmpRawData2 == "SAT")
                                        {
                                            tmpRawData = "SAT";
                                        }
                                        else
                                        {
                                            float rawData1, rawData2;
                                            if (float.TryParse(tmpRawData, out rawData1) && float.TryParse(tmpRawData2, out rawData2))
                                            {
                                                float ratio = ratioFunc(rawData1, rawData2);
                                                tmpRawData = ratio.ToString();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        tmpRawData = "";
                                    }
                                }
                            }

                            exArray[x, y + 1] = tmpRawData;

                            // The italic mark for outliers goes on row + 1 because row still
                            // points one line above the data row being filled: the header line for
                            // x = 0, then the previous data row.
                            Excel.Range eRange = (Excel.Range)ws.Cells[row + 1, col];
                            if (prot.IsOutlier(protocolId, Alphabet + (y + 1)))
                            {
                                eRange.Font.Italic = true;
                            }
                            else
                            {
                                eRange.Font.Italic = false;
                            }

                            col++;
                        }
                        // After the increment, row points at the data row just filled. Even sheet
                        // rows get a shaded band from column C to the plate's last column.
                        row++;
                        col = colStart;
                        RangeStyle("B" + row + ":Z" + row, "Arial", false, false, 8, XlHAlign.xlHAlignLeft);
                        if (row % 2 == 0)
                        {
                            RangeStyleOnlyColor("C" + row + ":" + FindAlphaEquivalent(cols) + row, 1, 34);
                        }
                    }
                    // The range from row rowStart + 1 to the last data row, and from column B to
                    // the plate's last column, has exactly rows × (cols + 1) cells, which is the
                    // size of exArray.
                    SetRangeValues("B" + (rowStart + 1) + ":" + FindAlphaEquivalent(cols) + row, exArray, colStart);
                }
                catch (Exception e)
                {
                    LogError("Write individual plate data failed:", e);
                    throw e;
                }
            


           // Returns the last data row, rowStart + rows.
           return row;
        }

        #endregion

        #region Map Excel helper methods

        /// <summary>
        /// Turns the range address into numeric corners and copies array cells one by one, with
        /// array[0,0] going to the top-left cell and moving right, then down. The array must be at
        /// least as large as the range, or indexing runs past its bounds.
        /// </summary>
        public void SetRangeValues(string scope, string[,] array, int colStart)
        {
            try
            {
                int rowStart, colBegin;
                int rowEnd, colEnd;

                ConvertRangeToNumeric(scope, out rowStart, out colBegin, out rowEnd, out colEnd);
                int r = rowStart; //Row of excel
                int i = 0; //x row of array
                while (r <= rowEnd)
                {
                    int c = colBegin; //Col of excel
                    int j = 0; //y row of array
                    while (c <= colEnd)
                    {
                        ws.Cells[r, c] = array[i, j];
                        c++;
                        j++;
                    }
                    r++;
                    i++;
                }
            }
            catch (Exception e)
            {
                LogError("Set range values failed:", e);
                throw e;
            }
        }

        /// <summary>
        /// Builds an address such as "B3:N10" from numeric corners through GetAlphaNumericCell.
        /// </summary>
        private static string ConvertNumericToRange(int startRow, int startCol, int endRow, int endCol)
        {
            string cellStart = GetAlphaNumericCell(startRow, startCol);
            string cellEnd = GetAlphaNumericCell(endRow, endCol);

            return cellStart + ":" + cellEnd;
        }

        /// <summary>
        /// Builds the column letters from least significant to most significant and then reverses
        /// them. A remainder of 0 stands for Z, and subtracting 1 before dividing carries
        /// correctly: 52 gives Z, then 51/26 = 1 gives A, so "AZ"; 27 gives A, then 1 gives A, so
        /// "AA". The row number is appended after the letters.
        /// </summary>
        private static string GetAlphaNumericCell(int row, int col)
        {
            string alpha = "";
            while (col > 0)
            {
                if (col % 26 != 0)
                {
                    alpha += (char)((col % 26) + 64);
                }
                else
                {
                    alpha = alpha + "Z";
                    col = col - 1;
                }
                col = col / 26;
            }
            char[] charArray = alpha.ToCharArray();
            Array.Reverse(charArray);
            alpha = new string(charArray);
            alpha += row;

            return alpha;
        }

        /// <summary>
        /// Converts an alphanumeric array range to row column values
        /// For instance A1:B2 is from row 1 column 1 to row 2 column 2
        /// </summary>
        /// <param name="range">Excel Alphanumeric range containing : </param>
        /// <param name="startRow"></param>
        /// <param name="startCol"></param>
        /// <param name="endRow"></param>
        /// <param name="endCol"></param>
        private void ConvertRangeToNumeric(string range, out int startRow, out int startCol, out int endRow, out int endCol)
        {
            // Requires a two-part address such as "B3:N10"; each side is parsed separately.
            string[] cells = range.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
            GetNumericCell(cells[0], out startRow, out startCol);
            GetNumericCell(cells[1], out endRow, out endCol);
        }

        /// <summary>
        /// Gets the individual alphanumeric cell value and converts to numeric value
        /// For instance A1 maps onto 1, 1
        /// </summary>
        /// <param name="cell">Excel Alphanumeric cell</param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        private void GetNumericCell(String cell, out int row, out int col)
        {
            // Finds the first position from the left where the rest of the text parses as an
            // integer; that integer is the row. The letters before it are read as base-26 digits
            // with A = 1. For "AB12", position 2 parses 12, then B adds 2 and A adds 1 × 26,
            // giving column 28. Letters must be uppercase, because each digit is its character
            // code minus 64.
            row = 0;
            col = 0;
            int j = 0;
            //First seperate the number
            for (int i = 0; i < cell.Length; i++)
            {
                bool flag = Int32.TryParse(cell.Substring(i), out row);
                if (flag)
                {
                    j = i - 1;
                    break;
                }
            }
            //Then seperate the alphabet
            for (int i = j; i >= 0; i--)
            {
                col = col + (Convert.ToInt32(cell[i]) - 64) * ((int)Math.Pow(26, (j - i)));
            }
        }

        #endregion

        #region Excel Formatting

        /// <summary>
        /// Lays out the step sheet's header labels in rows 1 and 3. WriteLabelData fills the cells
        /// just right of each label, so the two methods share these fixed positions.
        /// </summary>
        private void DrawLabelHeader()
        {
           
            SelectSheet();
            this.ws.Cells[1, 1] = "Step:";  
            this.ws.Cells[1, 4] = "Type:";  
            this.ws.Cells[3, 1] = "Repeats:";  
            this.ws.Cells[3, 4] = "Kinetics:";
            this.ws.Cells[1, 7] = "Start Time:";

            RangeStyleWithColor("A1:Z4", "Arial", true, false, 8, 2, 25);
           
        }

        /// <summary>
        /// Writes "Wells" only when the table starts in column A, then one "Read n" heading per
        /// read for each wavelength, restarting at Read 1 for each wavelength. With 2 wavelengths
        /// and 3 reads starting at column 1, the headings fill B to G as Read 1–3 twice. The header
        /// style then spans from A to the last heading.
        /// </summary>
        private void DrawTableHeader(int rowStart, int colStart,int totalReads,string sheetName,int waveLengthCount)
        {
            SelectSheet();
            
            if (colStart == 1)
            {
                this.ws.Cells[rowStart, colStart] = "Wells";
            }
            colStart++;
            for (int i = 0; i < waveLengthCount; i++)
            {
                for (int j = 0; j < totalReads; j++)
                {
                    this.ws.Cells[rowStart, colStart] = "Read " + (j + 1);
                    colStart++;


                }
            }
         
            RangeStyleForHeader("A",rowStart.ToString() , ColumnLetter(colStart - 1), rowStart.ToString());
        }

        /// <summary>
        /// Styles and labels the description block in rows 1–7 and freezes panes at A8, so the
        /// block stays visible while the plate results below are scrolled.
        /// </summary>
        private void DrawPlateDescHeader(string text)
        {
            
            RangeStyleWithColor("A1:Z1", "Arial", true, true, 14, 2, 25);
            SelectSheet();
            this.ws.Cells[1, 1] = text;
            RangeStyle("A2:Z8", "Arial", false, false, 8, XlHAlign.xlHAlignLeft); 
         
            this.ws.Cells[3, 1] = "Protocol Name";
            this.ws.Cells[4, 1] = "Result Filename";
            this.ws.Cells[5, 1] = "Total Steps";

            RangeColumnWidth("A1:A1", 30);

            RangeStyleOnlyColor("A1:Z7", 2, 23);
            FreezePanes("Plate", "A8");
      
        }

        /// <summary>
        /// Styles the row from A to Z as a header, then writes either the "Time(s)" legend or the
        /// supplied times at colStart. The row is then recoloured with font index 1 on background
        /// 34.
        /// </summary>
        private void DrawTimesHeader(string[] obj, int rowStart, int colStart, string sheetName, bool drawLegend )
        {
            RangeStyleForHeader("A", rowStart.ToString(), "Z", rowStart.ToString());
            
            SelectSheet();
            if (drawLegend)
            {
                ws.Cells[rowStart, colStart] = "Time(s)";
            }
            else
            {
                if (obj != null)
                {
                    for (int i = 0; i < obj.Length; i++)
                    {
                        ws.Cells[rowStart, colStart] = obj[i];
                    }
                }
            }
            

            RangeStyleWithColor("A" + rowStart + ":Z" + rowStart, "Arial", false, false, 10, 1, 34);

        }

        /// <summary>
        /// With the standard-concentration column, the headings run to column J. Without it they
        /// run to K, and pathlength and extinction coefficient are added. The returned row equals
        /// the one passed in; WriteAverageSheet takes its next position from the sheet's last used
        /// cell.
        /// </summary>
        private int DrawAverageHeader(int row, bool stdcol)
        {

            string colNo = "";
            
            if (stdcol)
            {
                colNo = "J";
            }
            else
            {
                colNo = "K";
            }
            
            RangeStyle("A" + row + ":" + colNo + row, "Arial", true, false, 11, XlHAlign.xlHAlignLeft);

            SelectSheet();

            this.ws.Cells[row, 1] = "Wells";
            this.ws.Cells[row, 2] = "Label";
            this.ws.Cells[row, 3] = "Averaged Raw Data";
            if (stdcol)
            {
                this.ws.Cells[row, 4] = "Standard Concentration";
                this.ws.Cells[row, 5] = "Calculated Concentration";
                this.ws.Cells[row, 6] = "Stdev of average";
                this.ws.Cells[row, 7] = "CV%";
                this.ws.Cells[row, 8] = "Signal:Blank";
                this.ws.Cells[row, 9] = "Dilution";
                this.ws.Cells[row, 10] = "Averaged Data minus Blank";
                
            }
            else
            {

                this.ws.Cells[row, 4] = "Calculated Concentration";
                this.ws.Cells[row, 5] = "Stdev of average";
                this.ws.Cells[row, 6] = "CV%";
                this.ws.Cells[row, 7] = "Signal:Blank";
                this.ws.Cells[row, 8] = "Pathlength";
                this.ws.Cells[row, 9] = "Ext. Coefficient";
                this.ws.Cells[row, 10] = "Dilution";
                this.ws.Cells[row, 11] = "Averaged Data minus Blank";
                
                                
            }
            // Only A:J get a width of 15, while text wrapping is turned on for every column of the
            // sheet.
            RangeColumnWidth("A1:J1", 15);
            this.ws.Columns.WrapText= true;

            RangeStyleWithColor("A" + row + ":" + colNo + row, "Arial", true, false, 11, 2, 49);
            
            return row;
        }

        /// <summary>
        /// Kinetic protocols show max-min per well and drop the blank-corrected column, so their
        /// column widths cover A:G instead of A:H. Panes are frozen at A15 of the current sheet.
        /// </summary>
        private int DrawDoseAverageHeader(int row, bool kinetics)
        {

          
            RangeStyle("A" + row + ":H" + row, "Arial", true, false, 11, XlHAlign.xlHAlignLeft);

            SelectSheet();

            this.ws.Cells[row, 1] = "Sample";
            this.ws.Cells[row, 2] = "EC50";
            this.ws.Cells[row, 3] = "Wells";
            this.ws.Cells[row, 4] = "Label";
            if (kinetics)
            {
                this.ws.Cells[row, 5] = "Averaged max-min per well";
            }
            else
            {
                this.ws.Cells[row, 5] = "Averaged raw data";
            }
            this.ws.Cells[row, 6] = "CV%";
            this.ws.Cells[row, 7] = "Signal:Blank";
            if (!kinetics)
            {
                this.ws.Cells[row, 8] = "Averaged data minus Blank";
            }

            string colToApply = "A1:G1";
            if (!kinetics)
            {
                colToApply = "A1:H1";
            }

            RangeColumnWidth(colToApply, 15);
            this.ws.Columns.WrapText = true;

            RangeStyleWithColor("A" + row + ":H" + row, "Arial", false, false, 11, 1, 34);

            FreezePanes(this.ws.Name, "A15");
            return row;
        }

        /// <summary>
        /// Writes the title row for the Notes sheet and widens column A to 35 for the note text
        /// written at A3.
        /// </summary>
        private void DrawNotesHeader()
        {

            
            RangeStyleWithColor("A1:Z1", "Arial", true, true, 14, 2, 23);
            SelectSheet();
            this.ws.Cells[1, 1] = "Notes for the assay run";
            RangeStyle("A2:Z20", "Arial", false, false, 8, XlHAlign.xlHAlignLeft);
            RangeColumnWidth("A1:A1", 35);   
        }

        /// <summary>
        /// Applies the font name, weight, slant, size and horizontal alignment to an A1-style range
        /// on the current ws.
        /// </summary>
        private void RangeStyle(string cellScope, string fontName, bool bold, bool italic, int fontSize, XlHAlign align)
        {
            Excel.Range r = ws.get_Range(cellScope, missing);
            r.Font.Name = fontName;
            r.Font.Bold = bold;
            r.Font.Italic = italic;
            r.Font.Size = fontSize;
            r.HorizontalAlignment = align;

        }

        /// <summary>
        /// The indexes are Excel palette ColorIndex values. If either index lies outside 0–56, both
        /// fall back to font index 2 and interior index 1 instead of raising an error.
        /// </summary>
        private void RangeStyleWithColor(string cellScope, string fontName, bool bold, bool italic, int fontSize, int fontColor, int backColor)
        {

            Excel.Range r = ws.get_Range(cellScope, missing);

            r.Font.Name = fontName;
            r.Font.Bold = bold;
            r.Font.Italic = italic;
            r.Font.Size = fontSize;
           
            if (fontColor < 0 || fontColor > 56 || backColor < 0 || backColor > 56 )
            {
                r.Font.ColorIndex = 2;
                r.Interior.ColorIndex = 1;
                
            }
            else
            {
                r.Font.ColorIndex = fontColor;
                r.Interior.ColorIndex = backColor;
                
            }


        }

        /// <summary>
        /// Uses the same palette check as RangeStyleWithColor but changes only the colours, leaving
        /// the font settings alone.
        /// </summary>
        private void RangeStyleOnlyColor(string cellScope, int fontColor, int backColor)
        {

            Excel.Range r = ws.get_Range(cellScope, missing);

            
            if (fontColor < 0 || fontColor > 56 || backColor < 0 || backColor > 56)
            {
                r.Font.ColorIndex = 2;
                r.Interior.ColorIndex = 1;

            }
            else
            {
                r.Font.ColorIndex = fontColor;
                r.Interior.ColorIndex = backColor;

            }


        }

        /// <summary>
        /// Joins the column and row parts into an address such as "A5:G5" using the shared
        /// builders. It then applies the bold 10-point header style with font index 2 on interior
        /// 23.
        /// </summary>
        private void RangeStyleForHeader(string cellStartCol, string cellStartRow, 
            string cellEndCol, string cellEndRow)
        {
            
            

            cellStart.Remove(0, cellStart.Length);
            cellStart.Append(cellStartCol);
            cellStart.Append(cellStartRow);
            cellEnd.Remove(0, cellEnd.Length);
            cellEnd.Append(cellEndCol);
            cellEnd.Append(cellEndRow);
            cellRange.Remove(0, cellRange.Length);
            cellRange.Append(cellStart);
            cellRange.Append(":");
            cellRange.Append(cellEnd);

            RangeStyleWithColor(cellRange.ToString(), 
                "Arial", true, false, 10, 
                2, 
                23);

        }

        /// <summary>
        /// Sets the width of every column the range touches; callers pass one-row ranges such as
        /// "A1:J1".
        /// </summary>
        private void RangeColumnWidth(string cellScope, int width)
        {

            Excel.Range r = ws.get_Range(cellScope, missing);
            r.ColumnWidth = width;

        }

        /// <summary>
        /// Freezing is placed relative to the selected cell. So any existing freeze is removed, the
        /// target sheet is reselected, the cell is selected, and freezing is turned back on. Rows
        /// above and columns left of the cell stay fixed, so "A8" fixes rows 1–7. Zoom is reset to
        /// 100 and screen updating is turned on in the same sequence.
        /// </summary>
        private void FreezePanes(string sheetName, string freezeRange)
        {
            
            Excel.Range r = ws.get_Range(freezeRange, missing);
            
            r.Application.ActiveWindow.Zoom = 100;
            r.Application.ActiveWindow.FreezePanes = false;
            SelectSheet();
            r = ws.get_Range(freezeRange, missing);
            r.Select();
            r.Application.ActiveWindow.FreezePanes = true;
            r.Application.ScreenUpdating = true;

        }

        #endregion
       
        #region Excel New sheets

        /// <summary>
        /// Writes one protocol's well results as columns: one column per read for each wavelength,
        /// with well labels in column A from row tblRowStart + 2. In normal mode each step gets its
        /// own "StepN" sheet, starting at column tblcolstart. In consolidated mode the columns are
        /// appended after the last used column of row 7 on the shared sheet. Returns false when the
        /// column limit is reached.
        /// </summary>
        private bool WriteDataSheets(int i, int tblRowStart,int tblcolstart, string protocolType, 
            int protocolCount, bool consolidate)
        {

            int Rowrepeats, WelllengthCount;
            int ColRepeats;
            int tableRow;
            bool kinetics = false;
            string startTime = "";
            string[] times = null; string[] actualresults = null;

            try
            {
                kinetics = prot.IsKinetics(i);
                

                if (consolidate)
                {
                    // Kinetic protocols are not consolidated. Returning true lets the pass
                    // continue with the next protocol instead of stopping.
                    if (kinetics)
                    {
                        return true;
                    }
                    AddStepSheet(i, protocolCount);
                    // Row 7 is the first data row (tblRowStart 5 + 2), so its last filled column
                    // marks where the previous loop's columns end.
                    ColRepeats = LastColumnInOneRow(7);
                    
                }
                else
                {                    
                   
                    if (!SheetExists("Step" + (i + 1)))
                    {
                        ws = wb.Sheets.Add(missing, missing, 1, missing) as Excel.Worksheet;
                        ws.Name = "Step" + (i + 1) ;
                        ws.Activate();
                    }
                    selectedSheetName = "Step" + (i + 1);
                    ColRepeats = tblcolstart;
                }
                tableRow = tblRowStart;

                // Rowrepeats is the number of read columns per wavelength: 2 with both injectors,
                // RunCount for multi-wavelength absorbance, and otherwise the repeat count.
                if (prot.AreBothInjectorsSelected(i))
                {
                    Rowrepeats = 2;
                }
                else
                {
                    WelllengthCount = prot.GetWaveLengthCount(i);
                    if (protocolType == "Absorbance" && WelllengthCount > 1)
                    {
                        Rowrepeats = prot.ProtocolList[i].RunCount;
                    }
                    else
                    {
                        Rowrepeats = prot.GetRepeats(i);
                    }
                }

                // The wavelength count is read again here because the both-injectors branch above
                // does not set it.
                WelllengthCount = prot.GetWaveLengthCount(i);

                startTime = prot.GetProtocolStartTime(i, 0);

                SelectSheet();

                // The label header and values are written only when the table begins in column A.
                // That includes a consolidated sheet whose row 7 is still empty, but not later
                // loops appended to it.
                if (ColRepeats == 1) //If start is Column 1
                {
                    DrawLabelHeader();
                    WriteLabelData(i, Rowrepeats, protocolType, kinetics, startTime);
                }
                
                DrawTableHeader(tableRow, ColRepeats, Rowrepeats, 
                    ws.Name, WelllengthCount);

                // The "Time(s)" legend in column A of row tblRowStart + 1 is skipped for kinetic
                // protocols.
                if ((ColRepeats == 1) && !kinetics) //Only if start is Column 1 and there is no kinetics
                {
                    DrawTimesHeader(times, tblRowStart + 1, ColRepeats, ws.Name, true);
                }

                // Data starts two rows below the header row. The first data column is one right of
                // the table start, which is the same column where DrawTableHeader placed its first
                // Read heading.
                tableRow = tableRow + 2;
                ColRepeats = ColRepeats + 1;
                
                // The well label column is written once per consolidated sheet: for the first loop
                // group (step number i + 1), or always on a normal step sheet.
                if (!consolidate || (GetProtocolNum(i, protocolCount) == i + 1))
                {
                    // Labels are written before any data column. WriteResults reads column A of
                    // each row to find the well position for its outlier check, so column A must
                    // already hold the well names.
                    actualresults = prot.GetWellData(i, 0, WellData.WelllabelsforWritingresults, false, "");
                    WriteResults(actualresults, tableRow, tblcolstart, Rowrepeats, 
                        ws.Name, WelllengthCount, i, true);                   
                }

                // Writes one column per read index j, from 0 to Rowrepeats × WelllengthCount − 1.
                // For non-kinetic data, each column also gets its start times in row tblRowStart +
                // 1.
                for (int j = 0; j < (Rowrepeats * WelllengthCount); j++)
                {
                    if (!kinetics)
                    {
                        times = prot.GetStartTime(i, j);
                        DrawTimesHeader(times, tblRowStart + 1, ColRepeats, ws.Name, false);
                    }

                    actualresults = prot.GetWellData(i, j, WellData.actualresults, false, "");
                    WriteResults(actualresults, tableRow, ColRepeats, Rowrepeats, ws.Name, WelllengthCount, i, false);
                    ColRepeats = ColRepeats + 1;
                    // The limit is checked after each column, so the column that reaches the limit
                    // is still written before false is returned.
                    if (!ValidateColumnLimit(ColRepeats))
                    {
                        return false;
                    }
                }
                // Freezes column A and rows 1–6, keeping the labels and headings in view.
                FreezeColumn(1, 6);  //Freeze row
                return true;            
            }
            catch (Exception e)
            {
                LogError("Write data sheets failed:", e);
                throw e;
            }
        }

        /// <summary>
        /// This method validates the number of columns against the excel version
        /// </summary>
        /// <param name="col"></param>
        /// <returns></returns>
        private bool ValidateColumnLimit(int col)
        {
            // Only a version result of 11 enforces a limit. When col + 1 exceeds 245, the user
            // sees a dialog and false is returned; col 245 gives 246 > 245 and fails. Any other
            // version result always passes.
            int version = ReturnExcelVersion();
            if (version == 11 && (col + 1) > 245)
            {
                Instrument.MsgBox.MessageDialog("Excel reporting",
                    "Reached maximum column limit. Cannot display anymore data in this sheet.",
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fills the values next to DrawLabelHeader's labels. The start time in H1 gets the
        /// regional date-time number format and a wider column.
        /// </summary>
        private void WriteLabelData(int i, int wellRepeats, string protocolType, bool kinetics, string startTime)
        {
            SelectSheet();
            this.ws.Cells[1, 2] = i + 1;            
            this.ws.Cells[3, 2] = wellRepeats;            
            this.ws.Cells[1, 5] = protocolType;           
            this.ws.Cells[3, 5] = kinetics;            
            this.ws.Cells[1, 8] = startTime;
            
            Excel.Range r = ws.get_Range("H1:H1", missing);
            r.NumberFormat = Modulus.RegionalSettings.DateTimeFormat;
            RangeColumnWidth("H1:H1", 20);
        }

        /// <summary>
        /// Writes obj as one column starting at rowStart, styling each row from column A to
        /// colStart. The outlier check treats the text already in column A of that row as the well
        /// position, and even rows get interior colour 34. Label columns go to column A, and data
        /// columns go to colStart.
        /// </summary>
        private void WriteResults(string[] obj, int rowStart, 
            int colStart, int wellRepeats, string sheetName,
            int waveLengthCount, int protocolId, bool isLabel)
        {

            string wellPos;
            string colFindCell="";
           
            int row = rowStart;

            try
            {
                SelectSheet();
                // An n×1 array, so that SetRangeValues copies it down a single column.
                string[,] array = new string[obj.Length, 1];
                for (int i = 0; i < obj.Length; i++)
                {
                    wellPos = Convert.ToString(((Excel.Range)this.ws.Cells[row, 1]).Value2);
                    array[i, 0] = obj[i];
                    colFindCell = "A" + row + ":" + ColumnLetter(colStart) + row;
                    RangeStyle(colFindCell, "Arial", false, false, 8, XlHAlign.xlHAlignRight);
                    Excel.Range r = ws.get_Range(colFindCell, missing);
                    if (prot.IsOutlier(protocolId, wellPos))
                    {
                        r.Font.Italic = true;
                    }
                    else
                    {
                        r.Font.Italic = false;
                    }

                    if (row % 2 == 0)
                    {
                        r.Interior.ColorIndex = 34;
                    }
                    row++;
                }

                if (isLabel)
                {
                    SetRangeValues("A" + rowStart + ":A" + (row - 1), array, colStart);
                }
                else
                {
                    SetRangeValues(ColumnLetter(colStart) + rowStart + ":" + ColumnLetter(colStart) +
                   (row - 1), array, colStart);
                }

            }
            catch (Exception e)
            {
                LogError("Write results failed:", e);
                throw e;
            }
        }

        /// <summary>
        /// Writes every analysed protocol onto one shared "Analysis" sheet, using counter as a
        /// running row cursor across protocols. Fits in the first list and OD 260/280 get a summary
        /// and plate detail, then skip ahead with continue. Dose-Response breaks out of the switch
        /// and so also gets its sample group table. Unlisted fits write nothing.
        /// </summary>
        private void WriteAnalysisSheet(int protocolCount)
        {

          
            string curveFit="";
            int counter = 1;
            int summaryCol = 1;
            try
            {

                for (int i = 0; i < protocolCount; i++)
                {
                    if (prot.ProtocolHasAnalysis(i))
                    {
                        // The sheet is created by the first protocol that has analysis, and later
                        // protocols reuse it.
                        if (!SheetExists("Analysis"))
                        {
                            ws = wb.Sheets.Add(missing, missing, 1, missing) as Excel.Worksheet;
                            ws.Name = "Analysis";
                            ws.Activate();
                        }
                        selectedSheetName = "Analysis";
                        SelectSheet();
                        curveFit = prot.GetCurveFit(i);
                        switch (curveFit)
                        {
                            case "Measurement":
                            case "Linear Fit":
                            case "Quadratic Fit":
                            case "Cubic Fit":
                            case "2 Parameters":
                            case "4 Parameters":
                            case "Cubic Spline":
                            case "Point to Point":
                                {
                                    
                                    counter = WriteAnalysisOrAverageSummary(i, counter, summaryCol);
                                    counter = counter + 1;
                                    
                                    // A failure in the detail is reported on the sheet only if the
                                    // protocol did not finish successfully. For a successful run
                                    // the exception is rethrown.
                                    try
                                    {
                                        WriteAnalysisDetail(i, ref counter,  summaryCol, false);
                                    }
                                    catch(Exception)
                                    {
                                        if (prot.ProtocolList[i].Result != ProtocolResult.Successful)
                                        {
                                            counter = WriteAnalysisInterrupted(counter+2, summaryCol);
                                        }
                                        else
                                        {
                                            throw;
                                        }
                                    }
                                    // continue skips the sample group table written after the
                                    // switch.
                                    continue;
                                }
                            case "OD 260/280":
                                {
                                    counter = WritePathLengthAverageSummary(i, counter, summaryCol);
                                    counter = counter + 1;
                                    try
                                    {
                                        WriteAnalysisDetail(i, ref counter, summaryCol, false);
                                    }
                                    catch (Exception)
                                    {
                                        if (prot.ProtocolList[i].Result != ProtocolResult.Successful)
                                        {
                                            counter = WriteAnalysisInterrupted(counter + 2, summaryCol);
                                        }
                                        else
                                        {
                                            throw;
                                        }
                                    }
                                    continue;
                                }
                            case "Dose-Response":
                                {
                                    counter = WriteAnalysisOrAverageSummary(i, counter, summaryCol);
                                    counter = counter + 1;
                                    try
                                    {
                                        WriteAnalysisDetail(i, ref counter, summaryCol, true);
                                    }
                                    catch(Exception)
                                    {
                                        if (prot.ProtocolList[i].Result != ProtocolResult.Successful)
                                        {
                                            counter = WriteAnalysisInterrupted(counter + 2, summaryCol);
                                        }
                                        else
                                        {
                                            throw;
                                        }
                                    } break;
                                }
                            default:
                                {
                                    continue;
                                }
                        }

                        // Reached only by Dose-Response. The sample group names go one row further
                        // down, starting in column C.
                        counter = WriteSampleGroupTable(i, counter + 1, summaryCol + 2);

                    }

                }           

            }
            catch (Exception e)
            {
                LogError("Write analysis sheet failed:", e);
                throw e;
            }
        }

        /// <summary>
        /// Writes the fixed interrupted-run text through WriteErrorMessage.
        /// </summary>
        private int WriteAnalysisInterrupted(int summaryRow, int summaryCol)
        {
            return WriteErrorMessage(summaryRow, summaryCol, "Run was interrupted. Analysis cannot be performed.");

        }

        /// <summary>
        /// Writes a bold message in one cell and returns the row three below it as the next cursor
        /// position.
        /// </summary>
        private int WriteErrorMessage(int summaryRow, int summaryCol, string message)
             {
            this.ws.Cells[summaryRow, summaryCol] = message;
            Excel.Range MyRange = ((Excel.Range)this.ws.Cells[summaryRow, summaryCol]);
            MyRange.Font.Bold = true;

            return summaryRow + 3;
        }



        /// <summary>
        /// Moves down one row, then writes the sample group names across that row starting at col.
        /// The first null or empty entry ends the list. Returns the row it wrote on.
        /// </summary>
        private int WriteSampleGroupTable(int protocolId, int row, int col)
        {

            string[] sampleGroupArray = null;
            try
            {
                row++;
                sampleGroupArray = prot.GetWellData(protocolId, 0, WellData.Sample, true, "");
                SelectSheet();
                for (int i = 0; i < sampleGroupArray.Length; i++)
                {
                    if ((sampleGroupArray[i] == null) || (sampleGroupArray[i] == ""))
                    {
                        break;
                    }

                    RangeStyle("A" + row + ":Z" + row, "Arial", false, false, 8, XlHAlign.xlHAlignRight);
                    this.ws.Cells[row, col] = sampleGroupArray[i];
                    col++;


                }
            }
            catch (Exception e)
            {
                LogError("Write sample group table failed:", e);
                throw e;
            }

            return row;
        }

        

        

        //For dose response
        
        //Write average concentration for replicates

        private int WriteAnalysisOrAverageSummary(int protocolId, int row, int col)
        {
            
            // Writes a summary block: a coloured title row, then curve fit and units in rows +1
            // and +2. Fitted models also get an equation at columns col+3 and col+4 of row +1,
            // plus coefficients. The block spans six rows, or eleven for Dose-Response, whose
            // per-group coefficients fill rows +3 to +9. Returns the block's last row. Callers
            // send OD 260/280 to WritePathLengthAverageSummary instead.
            string writeRange = "";
            string curveFit = "";
            int outRow = 0;
            try
            {
                SelectSheet();
                this.ws.Cells[row, col] = "Plate map Step" + (protocolId + 1);
                RangeStyle("A" + row + ":A" + row, "Arial", true, false, 11, XlHAlign.xlHAlignLeft);
                RangeStyleWithColor("A" + row + ":Z" + row, "Arial", true, false, 11, 2, 49);
                this.ws.Cells[row + 1, col] = "Curve fit Model";
                
               
                curveFit = prot.GetCurveFit(protocolId);
                this.ws.Cells[row + 1, col + 1] = curveFit;
                this.ws.Cells[row + 2, col] = "Units";
                this.ws.Cells[row + 2, col + 1] = prot.GetUnits(protocolId); ;

                switch (curveFit)
                {
                    case "Measurement":
                        {
                            writeRange = "A" + (row + 1) + ":Z" + (row + 6);
                            outRow = row + 6;
                            break;
                        }
                    case "Linear Fit":
                        {
                            this.ws.Cells[row + 1, col + 3] = "Equation";
                            this.ws.Cells[row + 1, col + 4] = GetCFEquation(curveFit);
                            
                            writeRange = "A" + (row + 1) + ":Z" + (row + 6);
                            // The number passed to WriteParamData sets how many coefficients are
                            // shown: 2 writes A and B, 3 adds C, and 4 adds C and D.
                            WriteParamData(protocolId,  row,  col, 2);
                            outRow = row + 6;
                            break;
                        }
                    case "Quadratic Fit":
                        {
                            this.ws.Cells[row + 1, col + 3] = "Equation";
                            this.ws.Cells[row + 1, col + 4] = GetCFEquation(curveFit);
                            writeRange = "A" + (row + 1) + ":Z" + (row + 6);
                            WriteParamData(protocolId, row, col, 3);
                            outRow = row + 6;
                            break;
                        }
                    case "Cubic Fit":
                        {
                            this.ws.Cells[row + 1, col + 3] = "Equation";
                            this.ws.Cells[row + 1, col + 4] = GetCFEquation(curveFit);
                            writeRange = "A" + (row + 1) + ":Z" + (row + 6);
                            WriteParamData(protocolId, row, col, 4);
                            outRow = row + 6;
                            break;
                        }
                    case "2 Parameters":
                        {
                            this.ws.Cells[row + 1, col + 3] = "Equation";
                            this.ws.Cells[row + 1, col + 4] = GetCFEquation(curveFit);
                            writeRange = "A" + (row + 1) + ":Z" + (row + 6);
                            WriteParamData(protocolId, row, col, 2);
                            outRow = row + 6;
                            break;
                        }
                    case "4 Parameters":
                        {
                            this.ws.Cells[row + 1, col + 3] = "Equation";
                            this.ws.Cells[row + 1, col + 4] = GetCFEquation(curveFit);
                            writeRange = "A" + (row + 1) + ":Z" + (row + 6);
                            WriteParamData(protocolId, row, col, 4);
                            outRow = row + 6;
                            break;
                        }
                    case "Dose-Response":
                        {
                            this.ws.Cells[row + 1, col + 3] = "Equation";
                            this.ws.Cells[row + 1, col + 4] = GetCFEquation(curveFit);
                            
                            writeRange = "A" + (row + 1) + ":Z" + (row + 11);
                            WriteDoseResponseData(protocolId, row, col);
                            outRow = row + 11;
                            break;
                        }
                    case "Cubic Spline":
                        {
                            this.ws.Cells[row + 1, col + 3] = "Equation";
                            this.ws.Cells[row + 1, col + 4] = GetCFEquation(curveFit);
                            
                            writeRange = "A" + (row + 1) + ":Z" + (row + 6);
                            WriteParamData(protocolId, row, col, 4);
                            outRow = row + 6;
                            break;
                        }
                    case "Point to Point":
                        {
                            this.ws.Cells[row + 1, col + 3] = "Equation";
                            this.ws.Cells[row + 1, col + 4] = GetCFEquation(curveFit);
                           
                            writeRange = "A" + (row + 1) + ":Z" + (row + 6);
                            WriteParamData(protocolId, row, col, 2);
                            outRow = row + 6;
                            break;
                        }
                }

                RangeColumnWidth(writeRange, 11);

                RangeStyleWithColor(writeRange, "Arial", false, false, 8,
                    2,
                    23);
            }
           
            catch (Exception e)
            {
                LogError("Write analysis/average summary failed:", e);
                throw e;
            }
            return outRow;
        }

        

        /// <summary>
        /// Returns the display text of the model's equation. Cubic Spline and Point to Point get
        /// "N/A", and OD 260/280 or any unlisted name gives an empty string.
        /// </summary>
        private string GetCFEquation(string curvefit)
        {

            string eq = "";
            switch (curvefit)
            {
                case "Linear Fit":
                    {
                        eq = "y = A*x + B";
                        break;
                    }
                case "Quadratic Fit":
                    {
                        eq = "y = A*x^2 + B*x + C";
                        break;
                    }
                case "Cubic Fit":
                    {
                        eq = "y = A*x^3 + B* x^2 + C*x + D";
                        break;
                    }
                case "2 Parameters":
                    {
                        eq = "(Bmax*x) / (Kd + x)";
                        break;
                    }
                case "4 Parameters":
                    {
                        eq = "y = B+(((T-B)*x^s)/(x^s+(EC50)^s))";
                        break;
                    }
                case "Cubic Spline":
                    {
                        eq = "N/A";
                        break;
                    }
                case "Point to Point":
                    {
                        eq = "N/A";
                        break;
                    }
                case "OD 260/280":
                    {
                        eq = "";
                        break;
                    }
                case "Dose-Response":
                    {
                        eq = "y = B+(((T-B)*x^s)/(x^s+(EC50)^s))";
                        break;
                    }
            }

            return eq;
        }

        /// <summary>
        /// R2 and the standard error go in columns col and col+1 at rows +3 and +4. The
        /// coefficients go in columns col+3 and col+4 from row +2 down, below the equation at row
        /// +1. Any param other than 3 or 4 writes only A and B.
        /// </summary>
        private void WriteParamData(int protocolId, int row, int col, int param)
        {
            try
            {
                SelectSheet();

                this.ws.Cells[row + 3, col] = "R2";
                this.ws.Cells[row + 3, col + 1] = prot.GetR2Value(protocolId, 0);

                this.ws.Cells[row + 4, col] = "Standard Error";
                this.ws.Cells[row + 4, col + 1] = prot.GetStdError(protocolId, 0);
                    
                

                this.ws.Cells[row + 2, col + 3] = "A";
                // The coefficients here are read with group index -1, while WriteDoseResponseData
                // passes each group's own index.
                this.ws.Cells[row + 2, col + 4] = prot.GetCoeff(protocolId, -1, 0);
                this.ws.Cells[row + 3, col + 3] = "B";
                this.ws.Cells[row + 3, col + 4] = prot.GetCoeff(protocolId, -1, 1);

                if (param == 3)
                {
                    this.ws.Cells[row + 4, col + 3] = "C";
                    this.ws.Cells[row + 4, col + 4] = prot.GetCoeff(protocolId, -1, 2);
                }
                else if (param == 4)
                {
                    this.ws.Cells[row + 4, col + 3] = "C";
                    this.ws.Cells[row + 4, col + 4] = prot.GetCoeff(protocolId, -1, 2);
                    this.ws.Cells[row + 5, col + 3] = "D";
                    this.ws.Cells[row + 5, col + 4] = prot.GetCoeff(protocolId, -1, 3);

                }

                
            }
            catch (Exception e)
            {
                LogError("Write param data failed:", e);
                throw e;
            }
        }


        /// <summary>
        /// Writes one block per coefficient set, side by side and three columns apart. Each block
        /// has the group id at row +3, B, T, Ec50 and S at rows +4 to +7, R2 at +8 and the standard
        /// error at +9. Three groups starting at column 1 occupy columns 1, 4 and 7.
        /// </summary>
        private void WriteDoseResponseData(int protocolId, int row, int col)
        {
            try
            {
                int coeffCount = prot.GetCoeffCount(protocolId);
                SelectSheet();
                for (int i = 0; i < coeffCount; i++)
                {
                    this.ws.Cells[row + 3, col] = prot.GetSampleGroupId(protocolId, i);
                   
                    this.ws.Cells[row + 4, col] = "B";
                    this.ws.Cells[row + 4, col + 1] = prot.GetCoeff(protocolId, i, 0);
                    this.ws.Cells[row + 5, col] = "T";
                    this.ws.Cells[row + 5, col + 1] = prot.GetCoeff(protocolId, i, 1);
                    this.ws.Cells[row + 6, col] = "Ec50";
                    this.ws.Cells[row + 6, col + 1] = prot.GetCoeff(protocolId, i, 2);
                    this.ws.Cells[row + 7, col] = "S";
                    this.ws.Cells[row + 7, col + 1] = prot.GetCoeff(protocolId, i, 3);
                    
                    this.ws.Cells[row + 8, col] = "R2";
                    this.ws.Cells[row + 8, col + 1] = prot.GetR2Value(protocolId, i);
                  
                    this.ws.Cells[row + 9, col] = "Standard Error";
                    this.ws.Cells[row + 9, col + 1] = prot.GetStdError(protocolId, i);
                   
                    col = col + 3;
                }
                
            }
            catch (Exception e)
            {
                LogError("Write dose response data failed:", e);
                throw e;
            }
        }

        

        /// <summary>
        /// Like WriteAnalysisOrAverageSummary, but the values sit two columns right of their labels
        /// and there is no equation or coefficient list. Rows +1 to +6 get font index 1 on
        /// background 34. Returns row + 6.
        /// </summary>
        private int WritePathLengthAverageSummary(int protocolId, int row, int col)
        {
            
            int outRow = 0;
            try
            {
                SelectSheet();

                this.ws.Cells[row, col] = "Plate map Step" + (protocolId + 1);

                RangeStyle("A" + row + ":A" + row, "Arial", true, false, 11, XlHAlign.xlHAlignLeft);
                RangeStyleWithColor("A" + row + ":Z" + row, "Arial", true, false, 11, 2, 49);

                this.ws.Cells[row + 1, col] = "Curve fit Model";
                this.ws.Cells[row + 1, col + 2] = prot.GetCurveFit(protocolId);
                this.ws.Cells[row + 2, col] = "Units";
                this.ws.Cells[row + 2, col + 2] = prot.GetUnits(protocolId);

                RangeStyleWithColor("A" + (row + 1) + ":Z" + (row + 6), "Arial", false, false, 8,
                    1,
                    34);

                outRow = row + 6;
            }
            catch (Exception e)
            {
                LogError("Write path length average summary failed:", e);
                throw e;
            }

            return outRow;
            
        }

        /// <summary>
        /// Writes a plate of group labels, followed by one plate of analysed values per read,
        /// advancing the caller's row through the ref parameter. Both-injector, scanning and
        /// kinetic protocols show a single read; all others show one read per repeat.
        /// </summary>
        private void WriteAnalysisDetail(int protocolId, ref int row, int col, 
            bool doseResponse)
        {
            try
            {
                int outerLoop = 0;
                if (prot.AreBothInjectorsSelected(protocolId))
                {
                    outerLoop = 1;
                }
                else if (prot.IsScanning(protocolId) || prot.IsKinetics(protocolId))
                {
                    outerLoop = 1;
                }
                else
                {
                    outerLoop = prot.GetRepeats(protocolId);
                }

                int waveLengthCount = prot.GetWaveLengthCount(protocolId);
                row = row + 1;
                SelectSheet();               
                // The group-label plate uses read 0 and is written only when at least one read
                // follows.
                if (outerLoop > 0)
                {
                    RangeStyle("A" + row + ":Z" + row, "Arial", false, false, 8, XlHAlign.xlHAlignRight);
                    row = WriteIndividualAnalysisData(true, row, col + 2, protocolId, doseResponse, 0);
                    row = row + 2;
                }

                this.ws.Cells[row, col] = "Analyzed Step" + (protocolId + 1);
                RangeStyle("A" + row + ":Z" + row, "Arial", false, false, 8, XlHAlign.xlHAlignLeft);
                row = row + 1;
                for (int i = 0; i < outerLoop; i++)
                {
                    if (!prot.IsScanning(protocolId) && !prot.IsKinetics(protocolId)) //In case of scanning you just display the analyzed data
                    {
                        this.ws.Cells[row, col] = "Read" + (i + 1);
                    }
                    RangeStyle("A" + row + ":Z" + row, "Arial", false, false, 8, XlHAlign.xlHAlignRight);
                    row = WriteIndividualAnalysisData(false, row + 1, col + 2, protocolId, doseResponse, i);
                    // Two-wavelength absorbance with the Measurement fit adds a second plate for
                    // read i + outerLoop. With 3 repeats, that pairs reads 0/3, 1/4 and 2/5.
                    if (prot.GetProtocolType(protocolId) == "Absorbance" && 
                        prot.GetCurveFit(protocolId) == "Measurement" && waveLengthCount > 1)
                    {
                        row = row + 2;

                        row = WriteIndividualAnalysisData(false, row + 1, col + 2, protocolId, doseResponse, i + outerLoop);
                        RangeStyle("A" + row + ":Z" + row, "Arial", false, false, 8, XlHAlign.xlHAlignRight);
                    }
                    row = row + 2;
                }
            }
            catch (Exception e)
            {
                LogError("Write analysis detail failed:", e);
                throw e;
            }


        }

        /// <summary>
        /// Uses the same grid layout as WriteIndividualPlateData: column numbers on rowStart, row
        /// letters in column B, values from column C, and one bulk write at the end. The value per
        /// well depends on the mode. groupLabel gives group labels, which are sample group ids for
        /// dose-response. Kinetic dose-response gives the max-min difference. Otherwise the
        /// concentration for the read is shown, with outliers in italics.
        /// </summary>
        private int WriteIndividualAnalysisData(bool groupLabel, int rowStart, int colStart, int protocolId, bool doseResponse, int readNumber)
        {
            

            //Initialize variable
            string Alphabet = "";
            int rows, cols;
            
            int col = colStart;
            
            int row = rowStart;

            rows = prot.GetPlateRows(protocolId);
            cols = prot.GetPlateCols(protocolId);
            string[,] exArray = new string[rows, cols + 1];
            
            try
            {
                SelectSheet();
                
                for (int x = 0; x < rows; x++)
                {
                    RangeStyle("B" + row + ":Z" + row, "Arial", false, false, 8, XlHAlign.xlHAlignRight);
                    Alphabet = Convert.ToChar(x + 65).ToString();
                    exArray[x, 0] = Alphabet;
                    for (int y = 0; y < cols; y++) //Foreach Columns
                    {

                        if (x == 0) //Write column header once
                        {
                            this.ws.Cells[row, col] = y + 1;
                        }
                        if (doseResponse)
                        {
                            if (groupLabel)
                            {
                                exArray[x, y + 1] = prot.GetIndividualWellSampleGroupId(protocolId, Alphabet + (y + 1));
                                
                            }
                            else
                            {
                                if (prot.IsKinetics(protocolId))
                                {
                                    exArray[x, y + 1] = prot.GetIndividualWellMaxMinDiff(protocolId, Alphabet + (y + 1)).ToString();
                                    
                                }
                                else
                                {
                                    exArray[x, y + 1] = prot.GetIndividualWellConcentration(protocolId, Alphabet + (y + 1), readNumber);
                                
                                    // Italics go on row + 1 for the same reason as in
                                    // WriteIndividualPlateData: row is still one line above the
                                    // data row being filled.
                                    Excel.Range eRange = (Excel.Range)ws.Cells[row + 1, col];
                                    if (prot.IsOutlier(protocolId, Alphabet + (y + 1)))
                                    {
                                        eRange.Font.Italic = true;
                                    }
                                    else
                                    {
                                        eRange.Font.Italic = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (groupLabel)
                            {
                                exArray[x, y + 1] = prot.GetIndividualWellGroupId(protocolId, Alphabet + (y + 1));
                            }
                            else
                            {
                                exArray[x, y + 1] = prot.GetIndividualWellConcentration(protocolId, Alphabet + (y + 1), readNumber);
                                Excel.Range eRange = (Excel.Range)ws.Cells[row + 1, col];
                                if (prot.IsOutlier(protocolId, Alphabet + (y + 1)))
                                {
                                    eRange.Font.Italic = true;
                                }
                                else
                                {
                                    eRange.Font.Italic = false;
                                }
                            }
                        }                        

                       

                        col++;
                    }
                    row++;
                    col = colStart;
                    RangeStyle("B" + row + ":Z" + row, "Arial", false, false, 8, XlHAlign.xlHAlignRight);

                    if (row % 2 == 0)
                    {
                        RangeStyleOnlyColor("C" + row + ":" + FindAlphaEquivalent(cols) + row, 1, 34);
                    }
                }
                SetRangeValues("B" + (rowStart + 1) + ":" + FindAlphaEquivalent(cols) + row, exArray, colStart);


            }
            catch (Exception e)
            {
                LogError("Write individual analysis data failed:", e);
                throw e;
            }
            return row;
        }

        /// <summary>
        /// For each analysed protocol, appends to its StepN average sheet a summary, a column
        /// header and the average rows, then a graph and coefficients for each run. Positions come
        /// from the sheet's last used cell, so each block lands below whatever the sheet already
        /// holds, including earlier loops sharing it. runIndex advances once per graphed run, and
        /// by RunCount for protocols without analysis.
        /// </summary>
        private void WriteAverageSheet(int protocolCount)
        {

            int counter;
            bool kinetics;
            Excel.Range MyRange;
            // Carries the blank average from WriteBlankForDoseAverage into WriteDoseAverageDetail.
            // It is declared outside the protocol loop, so it keeps an earlier protocol's value
            // until a new blank is read.
            double avgblankrawdata=0;
            string curvefit = "";
            int runIndex = 0;
            try
            {
                counter =1;
                
                for (int i = 0; i < protocolCount; i++)
                {
                    // This local hides the loopCount field, so GetProtocolNum still sees the first
                    // protocol's loop count.
                    int loopCount;
                    if (prot.ProtocolHasAnalysis(i))
                    {
                        curvefit = prot.GetCurveFit(i);
                        int summaryCol = 1;
                        switch (curvefit)
                        {
                            case "Measurement":
                            case "Linear Fit":
                            case "Quadratic Fit":
                            case "Cubic Fit":
                            case "2 Parameters":
                            case "4 Parameters":
                            case "Cubic Spline":
                            case "Point to Point":
                                {
                                    
                                    AddAverageSheet(i, protocolCount, false, ref counter);
                                    // xlCellTypeLastCell gives the bottom row of the used area, so
                                    // counter + 2 leaves a blank row before the new block.
                                    counter = ws.Cells.SpecialCells(Excel.XlCellType.xlCellTypeLastCell, Type.Missing).Row;
                                    counter = WriteAnalysisOrAverageSummary(i, counter+2, summaryCol);
                                    
                                    counter = ws.Cells.SpecialCells(Excel.XlCellType.xlCellTypeLastCell, Type.Missing).Row;                                          
                                    // The average header goes one row below the summary. Passing
                                    // true adds the standard concentration column.
                                    counter = DrawAverageHeader(counter+1, true);
                                    
                                    counter = ws.Cells.SpecialCells(Excel.XlCellType.xlCellTypeLastCell, Type.Missing).Row;                                          
                                    counter = counter + 1;

                                    
                                    try
                                    {
                                        
                                        WriteAverageDetail(i, ref counter, summaryCol, true);
                                    }
                                    catch(Exception)
                                    {
                                        if (prot.ProtocolList[i].Result != ProtocolResult.Successful)
                                        {
                                            counter = WriteAnalysisInterrupted(counter+2, summaryCol);
                                        }
                                        else
                                        {
                                            throw;
                                        }
                                    } break;

                                }
                            case "OD 260/280":
                                {
                                                                       
                                    AddAverageSheet(i, protocolCount, false, ref counter);
                                    counter = ws.Cells.SpecialCells(Excel.XlCellType.xlCellTypeLastCell, Type.Missing).Row;
                                    counter = WritePathLengthAverageSummary(i, counter+2, summaryCol);
                                    
                                    counter = ws.Cells.SpecialCells(Excel.XlCellType.xlCellTypeLastCell, Type.Missing).Row;
                                    
                                    counter = DrawAverageHeader(counter+1,false);
                                    
                                    counter = ws.Cells.SpecialCells(Excel.XlCellType.xlCellTypeLastCell, Type.Missing).Row;
                                    counter = counter + 1;

                                    

                                    try
                                    {
                                        WriteAverageDetail(i, ref counter, summaryCol, false);
                                    }
                                    catch(Exception)
                                    {
                                        if (prot.ProtocolList[i].Result != ProtocolResult.Successful)
                                        {
                                            counter = WriteAnalysisInterrupted(counter + 2, summaryCol);
                                        }
                                        else
                                        {
                                            throw;
                                        }
                                    }
                                    break;

                                }
                            case "Dose-Response":
                                {
                                    

                                    AddAverageSheet(i, protocolCount, true, ref counter);
                                    counter = ws.Cells.SpecialCells(Excel.XlCellType.xlCellTypeLastCell, Type.Missing).Row;
                                    counter = WriteAnalysisOrAverageSummary(i, counter+2, summaryCol);
                                    counter = ws.Cells.SpecialCells(Excel.XlCellType.xlCellTypeLastCell, Type.Missing).Row;
                                    kinetics = prot.IsKinetics(i);
                                    counter = DrawDoseAverageHeader(counter+1, kinetics);

                                    counter = ws.Cells.SpecialCells(Excel.XlCellType.xlCellTypeLastCell, Type.Missing).Row;
                                    counter = counter + 1;
                                    try
                                    {
                                        
                                        // The blank row is written first, so its average raw data
                                        // is known before the sample rows subtract it.
                                        WriteBlankForDoseAverage(i, ref counter, summaryCol, false,
                                            kinetics, ref avgblankrawdata);
                               
                                        
                                        counter = ws.Cells.SpecialCells(Excel.XlCellType.xlCellTypeLastCell, Type.Missing).Row;
                                        counter = counter + 1;

                                        WriteDoseAverageDetail(i, ref counter, summaryCol, false,
                                            kinetics, avgblankrawdata);
                                    }
                                    catch(Exception)
                                    {
                                        if (prot.ProtocolList[i].Result != ProtocolResult.Successful)
                                        {
                                            counter = WriteAnalysisInterrupted(counter + 2, summaryCol);
                                        }
                                        else
                                        {
                                            throw;
                                        }
                                    }

                                    
                                    break;

                                }
                        }

                        // Leaves three rows of space before the graphs.
                        counter = counter + 3;                        
                        // Kinetic protocols get one graph; all others get one per run.
                        if (prot.ProtocolList[i].Kinetics)
                        {
                            loopCount = 1;
                        }
                        else
                        {
                            loopCount = prot.ProtocolList[i].RunCount;
                        }
                        for (int j = 0; j < loopCount; j++)
                        {
                            // A "Read n" heading is written only when there are several runs and
                            // the fit produces a graph.
                            if (loopCount > 1 && 
                               (prot.ProtocolList[i].CurveFit != "Measurement") &&
                                (prot.ProtocolList[i].CurveFit != "OD 260/280")
                               )
                            {
                                ws.Cells[counter, summaryCol] = "Read " + (j + 1);
                                
                                
                                MyRange = ((Excel.Range)ws.Cells[counter, summaryCol]);
                                MyRange.Font.Bold = true;
                                counter++;
                            }


                            // The graph goes one column right of the summary column at the current
                            // row. WriteResultGraph then moves curveFitRow and curveFitColumn past
                            // the picture, and the coefficients are written from counter down in
                            // the column after it. The larger of the two end rows becomes the next
                            // position.
                            int curveFitRow = counter;
                            int curveFitColumn = summaryCol + 1;
                            try
                            {
                                WriteResultGraph(i, j, runIndex, ref curveFitRow, ref curveFitColumn);
                                WriteCoefficientValues(i, ref counter, ref curveFitColumn);
                                counter = Math.Max(counter, curveFitRow);
                            }
                            catch (Exception e)
                            {
                                // An unfinished run gets the interrupted note. The two known
                                // curve-fit messages are written as text, and any other error is
                                // rethrown.
                                if (prot.ProtocolList[i].Result != ProtocolResult.Successful)
                                {
                                   counter = WriteAnalysisInterrupted(Math.Max(counter, curveFitRow) + 2, 
                                       curveFitColumn);
                                }
                                else if (e.Message == "Insufficient number of data points!" || e.Message == "Input data is not correct for curve fitting.")
                                {
                                    counter = WriteErrorMessage(Math.Max(counter, curveFitRow) + 2, curveFitColumn, e.Message);
                                }
                                else
                                {
                                    throw;
                                }
                            }
                            counter = counter + 1;
                            // runIndex advances even when the graph failed, so the next run still
                            // lines up with its data.
                            runIndex++;
                        }
                    }
                    else
                    {
                        // Protocols without analysis still consume their runs in the shared count.
                        int runCount = prot.ProtocolList[i].RunCount;
                        runIndex += runCount;
                    }

                    

                }
            }
            catch (Exception e)
            {
                LogError("Write average sheet failed:", e);
                throw e;
            }
        }

        /// <summary>
        /// Only fitted models produce a graph. The fit is recalculated for runIndex through the
        /// Instrument helpers, drawn on a CFGraphPanel, saved as an image to a temporary file and
        /// inserted with its top-left corner at cell (row, col). On return, row and col point one
        /// past the cell under the picture's bottom-right corner.
        /// </summary>
        private void WriteResultGraph(int protocolId, int readNumber, int runIndex, ref int row, ref int col)
        {

            ProtocolSerializable protocol = prot.ProtocolList[protocolId];

            if (protocol.CurveFit != "Measurement" &&
                        protocol.CurveFit != "OD 260/280")
            {   
                Modulus.CFGraphPanel pnlCF = new Modulus.CFGraphPanel();
               
                if (protocol.CurveFit == "Dose-Response")
                {
                    // These calls leave their results in Instrument members such as CFAnalysis and
                    // EC50XValues. CalculateXYArrays reads them here, and WriteCoefficientValues
                    // reads them afterwards, so both must follow the calculation for the same run.
                    Instrument.CalculateDoseResponseData(prot, 0, runIndex);
                }
                else if (protocol.CurveFit == "OD 260/280")
                {
                    Instrument.CalculateOD260Data(prot, 0, runIndex);
                }
                else
                {
                    Instrument.CalculateCFData(prot, 0, runIndex);
                }
                if (protocol.CurveFit == "Dose-Response")
                {
                    pnlCF.CalculateXYArrays(Instrument.EC50XValues, Instrument.EC50YValues,
                    Instrument.CFAnalysis, Instrument.GetXSymbolPoints(prot, runIndex), Instrument.GetYSymbolPoints(prot, runIndex), protocol.Units);
                }
                else
                {
                    pnlCF.CalculateXYArrays(Instrument.CFAnalysis, Instrument.GetXSymbolPoints(prot, runIndex), Instrument.GetYSymbolPoints(prot, runIndex), protocol.Units);
                }

                //Create the image
                String tempFile = System.IO.Path.GetTempFileName();
                CaptureControlAsImage(pnlCF.CFGraph, tempFile);

                Excel.Range MyRange = (Microsoft.Office.Interop.Excel.Range)ws.Cells[row, col];
                // The picture is inserted at the panel's size, then rescaled to 100% of the
                // original image so it keeps its native dimensions.
                Excel.Shape MyShape = ws.Shapes.AddPicture(tempFile, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, (float)(double)MyRange.Left, (float)(double)MyRange.Top, pnlCF.CFGraph.Width, pnlCF.CFGraph.Height);                
                MyShape.ScaleHeight(1.0f, Microsoft.Office.Core.MsoTriState.msoCTrue, Microsoft.Office.Core.MsoScaleFrom.msoScaleFromTopLeft);
                MyShape.ScaleWidth(1.0f, Microsoft.Office.Core.MsoTriState.msoCTrue, Microsoft.Office.Core.MsoScaleFrom.msoScaleFromTopLeft);

                row = MyShape.BottomRightCell.Row + 1;
                col = MyShape.BottomRightCell.Column + 1;
                // A space is written in the cell directly below the picture's bottom-right cell,
                // so that cell counts as used. The xlCellTypeLastCell lookups in WriteAverageSheet
                // then land below the picture, which is not itself a cell.
                ws.Cells[row, col - 1] = " ";
                
                try
                {
                    // A failure to delete the temporary image is ignored.
                    System.IO.File.Delete(tempFile);
                }
                catch (Exception)
                {
                }
                
            }
        
        }


        /// <summary>
        /// Reads the fit results left by the preceding WriteResultGraph call and writes name–value
        /// pairs down two columns from (row, col), advancing row through the ref parameter. Values
        /// under 10000 use three decimals, and larger ones use the exponent format.
        /// </summary>
        private void WriteCoefficientValues(int protocolId, ref int row, ref int col)
        {
            ProtocolSerializable protocol = prot.ProtocolList[protocolId];

            if (protocol.CurveFit != "Measurement" &&
                        protocol.CurveFit != "OD 260/280")
            {
                if (protocol.CurveFit == "Dose-Response")
                {
                    string[] loopvalueColString = { "B", "T", "EC50", "S" };
                    // Dose-response writes one set of B, T, EC50 and S, followed by its R2, for
                    // each group. The number of values per set follows SolutionVector.Count, which
                    // must not exceed the four names.
                    for (int j = 0; j < Instrument.DoseResponseCoeff.Count; j++)
                    {
                        for (int i = 0; i < Instrument.CFAnalysis.SolutionVector.Count; i++)
                        {
                            double tmpval = Convert.ToDouble(((ArrayList)Instrument.DoseResponseCoeff[j])[i]);
                            if (tmpval < 10000)
                            {
                                ws.Cells[row, col] = loopvalueColString[i];
                                ws.Cells[row, col + 1] = tmpval.ToString("0.000");

                            }
                            else
                            {
                                ws.Cells[row, col] = loopvalueColString[i];
                                ws.Cells[row, col + 1] = tmpval.ToString("0.##0 e-0");
                            }
                            row = row + 1;
                        }
                        ws.Cells[row, col] = "R2";
                        ws.Cells[row, col + 1] = Convert.ToDouble(Instrument.DoseResponseR2[j]).ToString("0.0000");
                        row = row + 1;
                    }
                   
                    
                    
                }
                else
                {
                    string[] loopvalueColString = { "A", "B", "C", "D" };
                    // 4 Parameters uses the B, T, EC50 and S names, and the other fits use A to D.
                    // Any coefficient beyond the fourth is named by ColumnLetter, so index 4 shows
                    // "E".
                    if (protocol.CurveFit == "4 Parameters")
                    {
                        loopvalueColString = new string[] { "B", "T", "EC50", "S" };
                    }

                    for (int i = 0; i < Instrument.CFAnalysis.SolutionVector.Count; i++)
                    {
                        double tmpval = Convert.ToDouble((double)Instrument.CFAnalysis.SolutionVector[i]);
                        if (tmpval < 10000)
                        {
                            ws.Cells[row, col] = i < loopvalueColString.Length ? loopvalueColString[i] : ColumnLetter(i + 1);
                            ws.Cells[row, col + 1] = tmpval.ToString("0.000");
                        }
                        else
                        {
                            ws.Cells[row, col] = i < loopvalueColString.Length ? loopvalueColString[i] : ColumnLetter(i + 1);
                            ws.Cells[row, col + 1] = tmpval.ToString("0.##0 e-0");
                        }
                        row = row + 1;
                    }

                    ws.Cells[row, col] = "R2";
                    ws.Cells[row, col + 1] = Instrument.CFAnalysis.R2.ToString("0.0000");
                    row = row + 1;

                    // The standard deviation follows R2 and uses the same 10000 cut-over between
                    // formats.
                    if (Instrument.CFAnalysis.StandardDeviationValue < 10000)
                    {
                        ws.Cells[row, col] = "StdDev ";
                        ws.Cells[row, col + 1] = Instrument.CFAnalysis.StandardDeviationValue.ToString("0.000");
                    }
                    else
                    {
                        ws.Cells[row, col] = "StdDev ";
                        ws.Cells[row, col + 1] = Instrument.CFAnalysis.StandardDeviationValue.ToString("0.##0 e-0");
                    }
                    row = row + 1;
                    
                }
                
            }
        
        }

      
        /// <summary>
        /// Renders the control into a bitmap of its own size with DrawToBitmap and saves the bitmap
        /// to fileName.
        /// </summary>
        private void CaptureControlAsImage(System.Windows.Forms.Control control, string fileName)
        {
            
            using (var graphics = control.CreateGraphics())
            {
                System.Drawing.Bitmap img = new System.Drawing.Bitmap(
                  control.Width,
                  control.Height);
                control.DrawToBitmap(
                    img,
                    new System.Drawing.Rectangle(System.Drawing.Point.Empty, control.Size));

                img.Save(fileName);
            }


            
        }


        /// <summary>
        /// Average sheets are named from GetProtocolNum, so looped copies of the same script step
        /// share one sheet, with the suffix _average or _dose_response_average. The row reset
        /// applies only to a new sheet, and callers replace it at once with the sheet's last used
        /// row.
        /// </summary>
        private void AddAverageSheet(int protocolId, int protocolCount, bool isDoseResponse, ref int row)
        {
            int protocolNum; String sheetName;

            protocolNum = GetProtocolNum(protocolId, protocolCount);
            sheetName = "Step" + protocolNum;
            if (isDoseResponse)
            {
                sheetName = sheetName + "_dose_response_average"; 
            }
            else
            {
                sheetName = sheetName + "_average";
            }

            if (!SheetExists(sheetName))
            {
                ws = wb.Sheets.Add(missing, missing, 1, missing) as Excel.Worksheet;
                ws.Name = sheetName;
                ws.Activate();
                row = 1;                 
            }

            selectedSheetName = sheetName;
            SelectSheet();
        }

        /// <summary>
        /// Uses the same step numbering to name the consolidated sheet "StepN Consolidated". A new
        /// sheet is not activated here, but SelectSheet activates it.
        /// </summary>
        private void AddStepSheet(int protocolId, int protocolCount)
        {
            int protocolNum; String sheetName;

            protocolNum = GetProtocolNum(protocolId, protocolCount);
            sheetName = "Step" + protocolNum + " Consolidated";
            if (!SheetExists(sheetName))
            {
                ws = wb.Sheets.Add(missing, missing, 1, missing) as Excel.Worksheet;
                ws.Name = sheetName;
            }

            selectedSheetName = sheetName;
            SelectSheet();
        }

        /// <summary>
        /// Maps a protocol index to its 1-based step within one loop. A ScriptCount of at least 1
        /// is taken as the number of steps per loop. Otherwise the count is protocolCount /
        /// loopCount, or protocolCount when loopCount is larger. With 6 protocols, loopCount 3 and
        /// no ScriptCount, there are 2 steps per loop, so index 3 gives 3 % 2 + 1 = 2.
        /// </summary>
        private int GetProtocolNum(int protocolId, int protocolCount)
        {
            int scriptCount = prot.ProtocolList[protocolId].ScriptCount;
            if (scriptCount < 1)
            {
                if (loopCount > protocolCount)
                {
                    scriptCount = protocolCount;
                }
                else
                {
                    scriptCount = protocolCount / loopCount;
                }
            }
            return (protocolId % scriptCount)+1;

        }

        /// <summary>
        /// Writes one row per label: the group's wells in column col, the label at col+1 and the
        /// averaged raw data at col+2. From col+startCol follow the concentration, standard
        /// deviation, CV, signal-to-blank, dilution and blank-corrected value. OD 260/280 inserts
        /// pathlength and extinction coefficient before dilution. startCol is 4 when the standard
        /// concentration column is present, and 3 otherwise.
        /// </summary>
        private void WriteAverageDetail(int protocolId, ref int row, 
            int col, bool stdcol)
        {
            
            string[] ExactResult = null;
            string[] WellGrps = null;
            string curvefit, concentration = "", grpName = "";
            float coef = 0;
            double avgrawdata, avgblankrawdata = 0;

            try
            {
                curvefit = prot.GetCurveFit(protocolId);
                SelectSheet();
                ExactResult = prot.GetWellData(protocolId, 0, WellData.WellsWithSamples, true, "");

                
                for (int i = 0; i < ExactResult.Length; i++)
                {
                    // The label list ends at the first null or empty entry.
                    if ((ExactResult[i] == null) || (ExactResult[i] == ""))
                    {
                        break;
                    }
                    if( curvefit == "OD 260/280")
                    {
                        RangeStyle("A" + row + ":K" + row, "Arial", false, false, 8, XlHAlign.xlHAlignRight);
                    }
                    else
                    {
                        RangeStyle("A" + row + ":J" + row, "Arial", false, false, 8, XlHAlign.xlHAlignRight);
                    }


                    this.ws.Cells[row, col + 1] = ExactResult[i];
                    WellGrps = prot.GetWellSubGroup(protocolId,
                        ExactResult[i], "");

                    grpName = "";
                    // The wells in the group are joined with a space after each one, for example
                    // "A1 A2 ".
                    for (int j = 0; j < WellGrps.Length; j++)
                    {
                        if ((WellGrps[j] == null) || (WellGrps[j] == ""))
                        {
                            break;
                        }

                        grpName = grpName + WellGrps[j] + " ";

                    }
                    this.ws.Cells[row, col] = grpName;

                    
                    int startCol;
                    if (stdcol)
                    {
                        this.ws.Cells[row, col + 3] = prot.GetConcentration(protocolId,
                            ExactResult[i], true,false);
                        startCol = 4;
                    }
                    else
                    {
                        startCol = 3;
                    }
                    avgrawdata = prot.GetAvgRawData(protocolId,
                        ExactResult[i], "");

                    // The blank's average is recorded when its row is reached, so only rows listed
                    // after the blank are corrected by it; earlier rows subtract 0.
                    if (ExactResult[i] != null && ExactResult[i] == "blank")
                    {
                        avgblankrawdata = avgrawdata;
                    }

                    // An average of exactly 0 is shown as "SAT" in the raw column and the five
                    // columns that follow.
                    if (avgrawdata == 0)
                    {
                        this.ws.Cells[row, col + 2] = "SAT";
                        this.ws.Cells[row, col + startCol] = "SAT"; 
                        this.ws.Cells[row, col + startCol + 1] = "SAT";
                        this.ws.Cells[row, col + startCol + 2] = "SAT";
                        this.ws.Cells[row, col + startCol + 3] = "SAT";
                        this.ws.Cells[row, col + startCol + 4] = "SAT";
                    }

                    else
                    {
                        this.ws.Cells[row, col + 2] = avgrawdata.ToString();
                        concentration = prot.GetConcentration(protocolId,
                             ExactResult[i], false,false);
                        // A concentration of "-999", or "n/a" on an unknown or blank label, fills
                        // the five derived columns with "n/a".
                        if (concentration == "-999" || 
                            ((prot.IsUnknown(protocolId, ExactResult[i]) || 
                            (ExactResult[i] != null && ExactResult[i] == "blank")) 
                            && concentration == "n/a"))
                        {
                            
                            this.ws.Cells[row, col + startCol] = "n/a"; 
                            this.ws.Cells[row, col + startCol + 1] = "n/a";
                            this.ws.Cells[row, col + startCol + 2] = "n/a";
                            this.ws.Cells[row, col + startCol + 3] = "n/a";
                            this.ws.Cells[row, col + startCol + 4] = "n/a";
                        }
                        else
                        {
                            this.ws.Cells[row, col + startCol] = concentration;

                            this.ws.Cells[row, col + startCol + 1] =
                                prot.GetStdDev(protocolId, ExactResult[i]).ToString();
                            coef = prot.GetCV(protocolId, ExactResult[i]);
                            // The p2 format shows CV as a percentage with two decimals, so 0.0523
                            // appears as about 5.23 %.
                            this.ws.Cells[row, col + startCol + 2] = String.Format(
                                "{0:p2}", coef);

                            this.ws.Cells[row, col + startCol + 3] = prot.GetSignalBlankRatio(
                                protocolId, ExactResult[i]).ToString();
                            this.ws.Cells[row, col + startCol + 4] =
                                Convert.ToString(avgrawdata - avgblankrawdata);
                            

                        }
                    }
                    // These writes replace the col+startCol+4 cell written above. It becomes the
                    // pathlength for OD 260/280 and the dilution value otherwise, and the
                    // blank-corrected value moves further right.
                    if (curvefit == "OD 260/280")
                    {
                        this.ws.Cells[row, col + startCol + 4] =
                           prot.GetPathLen(protocolId, ExactResult[i]).ToString();

                        if (ExactResult[i] != null && ExactResult[i] == "blank")
                        {
                            this.ws.Cells[row, col + startCol + 5] = "n/a";
                        }
                        else
                        {
                            this.ws.Cells[row, col + startCol + 5] =
                               prot.GetExtCoeff(protocolId, ExactResult[i]);
                        }
                        this.ws.Cells[row, col + startCol + 6] =
                           prot.GetConcentration(protocolId, ExactResult[i], false, true);
                        this.ws.Cells[row, col + startCol + 7] =
                            Convert.ToString(avgrawdata - avgblankrawdata);

                    }
                    else
                    {
                        this.ws.Cells[row, col + startCol + 4] =
                            prot.GetConcentration(protocolId, ExactResult[i], false,true);
                        this.ws.Cells[row, col + startCol + 5] =
                            Convert.ToString(avgrawdata - avgblankrawdata);
                    }
                    row = row + 1;
                }
                
            }
            catch (Exception e)
            {
                LogError("Write average detail failed:", e);
                throw e;
            }
        }

        /// <summary>
        /// Writes a row for the first label named "blank" only, with "n/a" under Sample and EC50
        /// and "0" in the blank-corrected column. For non-kinetic protocols, the blank's average
        /// raw data is returned through avgBlankRawData. Without a blank label, no row is written
        /// and the value is left as it was. row is not advanced; the caller moves on by the last
        /// used cell.
        /// </summary>
        private void WriteBlankForDoseAverage(int protocolId, ref int row,
            int col, bool stdcol, bool kinetics, ref double avgBlankRawData)
        {

            string[] ExactResult = null;
            string[] WellGrps = null;
            string grpName = "";
            float coef = 0;            
            
            try
            {
                
                SelectSheet();
                ExactResult = prot.GetWellData(protocolId, 0, WellData.WellsWithSamples, true, "");

                for (int i = 0; i < ExactResult.Length; i++)
                {
                    if (ExactResult[i] != null && ExactResult[i] == "blank")
                    {
                        if (kinetics)
                        {
                            RangeStyle("A" + row + ":G" + row, "Arial", false, false, 8, XlHAlign.xlHAlignRight);
                        }
                        else
                        {
                            RangeStyle("A" + row + ":H" + row, "Arial", false, false, 8, XlHAlign.xlHAlignRight);
                        }


                        this.ws.Cells[row, col] = "n/a"; 
                        this.ws.Cells[row, col + 1] = "n/a";
                        this.ws.Cells[row, col + 3] = ExactResult[i];
                        WellGrps = prot.GetWellSubGroup(protocolId,
                            ExactResult[i], "");

                        grpName = "";
                        for (int j = 0; j < WellGrps.Length; j++)
                        {
                            if ((WellGrps[j] == null) || (WellGrps[j] == ""))
                            {
                                break;
                            }

                            grpName = grpName + WellGrps[j] + " ";
                        }
                        this.ws.Cells[row, col + 2] = grpName;

                        if (kinetics)
                        {
                            this.ws.Cells[row, col + 4] = prot.GetAvgMaxMinPerWell(protocolId,
                                ExactResult[i]).ToString();                            
                        }
                        else
                        {
                            avgBlankRawData = prot.GetAvgRawData(protocolId,
                            ExactResult[i], "");
                            // Zero is treated as saturated, as in the other average writers.
                            if (avgBlankRawData == 0)
                            {
                                
                                this.ws.Cells[row, col + 4] = "SAT"; 
                                this.ws.Cells[row, col + 5] = "SAT";
                            }
                            else
                            {
                                this.ws.Cells[row, col + 4] = avgBlankRawData.ToString();
                                coef = prot.GetCV(protocolId, ExactResult[i]);
                                this.ws.Cells[row, col + 5] = String.Format(
                                    "{0:p2}", coef);
                            }
                        }

                        this.ws.Cells[row, col + 6] =
                            prot.GetSignalBlankRatio(protocolId, ExactResult[i]).ToString();
                            
                        if (!kinetics)
                        {                            
                            this.ws.Cells[row, col + 7] = "0";                            
                        }
                        if (kinetics)
                        {
                            RangeStyle("A" + row + ":G" + row, "Arial", false, false, 8, XlHAlign.xlHAlignRight);
                        }
                        else
                        {
                            RangeStyle("A" + row + ":H" + row, "Arial", false, false, 8, XlHAlign.xlHAlignRight);
                        }
                        break;
                    }
                }

            }
            catch (Exception e)
            {
                LogError("Write blank for dose average failed:", e);
                throw e;
            }
        }

        //Write combined data

        private void WriteDoseAverageDetail(int protocolId, ref int row,
            int col, bool stdcol, bool kinetics, 
            double avgBlankRawData)
        {

            // For each sample group, writes the sample name and its EC50 on the group's first row.
            // It then writes one row per well in that sample, with the wells, label, average or
            // max-min value, CV, signal-to-blank and, for non-kinetic data, the value minus the
            // blank average. Rows advance through the ref row, and each list ends at its first
            // null or empty entry.
            string[] ExactResult = null;
            string[] WellGrps = null;
            string[] SampleWells = null;
            string grpName="";
            
            float coef = 0;            
            double avgrawdata = 0;

            try
            {
                
                SelectSheet();
                ExactResult = prot.GetWellData(protocolId, 0, 
                         WellData.Sample, true, "");

                for (int i = 0; i < ExactResult.Length; i++)
                {

                    if ((ExactResult[i] == null) || (ExactResult[i] == ""))
                    {
                        break;
                    }
                    if (kinetics)
                    {
                        RangeStyle("A" + row + ":G" + row, "Arial", false, false, 8, XlHAlign.xlHAlignRight);
                    }
                    else
                    {
                        RangeStyle("A" + row + ":H" + row, "Arial", false, false, 8, XlHAlign.xlHAlignRight);
                    }


                    this.ws.Cells[row, col] = ExactResult[i];
                    this.ws.Cells[row, col + 1] = prot.GetGroupEC50(protocolId, 
                        ExactResult[i]).ToString();
                   

                    SampleWells = prot.GetWellData(protocolId, 0, WellData.SampleWells, true,
                        ExactResult[i]);

                    // Each well of the sample gets its own row. Its sub-group lookup is narrowed
                    // to the current sample name.
                    for (int x = 0; x < SampleWells.Length; x++)
                    {
                        if ((SampleWells[x] == null) || (SampleWells[x] == ""))
                        {
                            break;
                        }

                        WellGrps = prot.GetWellSubGroup(protocolId,
                            SampleWells[x], ExactResult[i]);

                        grpName = "";
                        for (int j = 0; j < WellGrps.Length; j++)
                        {
                            if ((WellGrps[j] == null) || (WellGrps[j] == ""))
                            {
                                break;
                            }

                            grpName = grpName + WellGrps[j] + " ";

                        }
                        this.ws.Cells[row, col + 2] = grpName;

                        this.ws.Cells[row, col + 3] = SampleWells[x];
                        if (kinetics)
                        {
                            this.ws.Cells[row, col + 4] = prot.GetAvgMaxMinPerWell(protocolId,
                                SampleWells[x]).ToString();
                        }
                        else
                        {
                            avgrawdata = prot.GetAvgRawData(protocolId,
                            SampleWells[x], ExactResult[i]);

                            if (avgrawdata == 0)
                            {
                                
                                this.ws.Cells[row, col + 4] = "SAT"; 
                                this.ws.Cells[row, col + 5] = "SAT";
                            }
                            else
                            {
                                this.ws.Cells[row, col + 4] = avgrawdata.ToString();
                                coef = prot.GetCV(protocolId, SampleWells[x]);
                                this.ws.Cells[row, col + 5] = String.Format(
                                    "{0:p2}", coef);
                            }
                        }

                        this.ws.Cells[row, col + 6] = prot.GetSignalBlankRatio(protocolId,
                            SampleWells[x]).ToString();

                        
                        if (!kinetics)
                        {

                            this.ws.Cells[row, col + 7] =
                                Convert.ToString(avgrawdata - avgBlankRawData);
                        }

                        row = row + 1;
                        if (kinetics)
                        {
                            RangeStyle("A" + row + ":G" + row, "Arial", false, false, 8, XlHAlign.xlHAlignRight);
                        }
                        else
                        {
                            RangeStyle("A" + row + ":H" + row, "Arial", false, false, 8, XlHAlign.xlHAlignRight);
                        }


                    }
                }
            }
            catch (Exception e)
            {
                LogError("Write dose average detail failed:", e);
                throw e;
            }

        }

        private void WriteNotesData()
        {
            // Writes the experiment notes into A3 of the current sheet, which DrawNotesHeader has
            // just selected as Notes.
            this.ws.Cells[3, 1] = prot.GetExperimentNotes(); 
        }

        #endregion

        /// <summary>
        /// Looks the sheet up by name in the application's Sheets, which belong to the active
        /// workbook, and makes it both selected and active. An unknown name throws, and the error
        /// is logged and rethrown.
        /// </summary>
        private void SelectSheet()
        {
            try
            {
                ws = (Excel.Worksheet)app.Sheets[selectedSheetName];
                ws.Select(missing);
                ws.Activate();
            }
            catch (Exception e)
            {
                LogError("Select sheet failed:", e);
                throw e;
            }
        }

        /// <summary>
        /// Starts at the sheet's last column in the given row and moves left, as Ctrl+Left does, to
        /// the last filled cell. An empty row yields column 1.
        /// </summary>
        private int LastColumnInOneRow(int row)
        {
            
            SelectSheet();
            Excel.Range columnRange = (Excel.Range)ws.Cells[row, ws.Columns.Count];
            int colNum = columnRange.get_End(Excel.XlDirection.xlToLeft).Column;

            return colNum;
        }

        /// <summary>
        /// Splits after column 1 and row 6 and freezes, so column A and rows 1–6 stay in view.
        /// </summary>
        private void FreezeColumn(int splitCol, int splitRow)
        {
            app.ActiveWindow.SplitColumn = splitCol;
            app.ActiveWindow.SplitRow = splitRow;
            app.ActiveWindow.FreezePanes = true;
        }



        #region Version of Instinct
        /// <summary>
        /// Returns the version of instinct installed
        /// </summary>
        /// <returns></returns>
        public int ReturnExcelVersion()
        {
            // Compares the first four characters of the running application's ProductVersion, as
            // reported by Windows Forms, with each listed version string and returns its major
            // number. No match returns 0.
            if (System.Windows.Forms.Application.ProductVersion.Substring(0, 4) == "12.0")
            {
                return 12;
            }
            else if (System.Windows.Forms.Application.ProductVersion.Substring(0, 4) == "11.0")
            {
                return 11;
            }
            else if (System.Windows.Forms.Application.ProductVersion.Substring(0, 4) == "10.0")
            {
                return 10;
            }
            else if (System.Windows.Forms.Application.ProductVersion.Substring(0, 4) == "9.0")
            {
                return 9;
            }
            else if (System.Windows.Forms.Application.ProductVersion.Substring(0, 4) == "8.0")
            {
                return 8;
            }
            else if (System.Windows.Forms.Application.ProductVersion.Substring(0, 4) == "7.0")
            {
                return 7;
            }
            else
            {
                return 0;
            }
        }
        #endregion

        #region Delegate
        /// <summary>
        /// A two-argument function type, used for the ratio lambdas built in WritePlateDetail and
        /// passed through WriteIndividualPlateData.
        /// </summary>
        private delegate TResult FuncDelegate<T1, T2, TResult>(T1 arg1, T2 arg2);
        #endregion
    }
}
