// Stand-in for Excel's Application object (Microsoft.Office.Interop.Excel.Application and ApplicationClass).
// Excel cannot run on these machines, so this keeps its workbooks in memory. When the program makes the
// application visible, as Excel would show its workbooks to the user, every sheet of every workbook is written
// to a CSV file: <folder>/<workbook title>/<sheet name>.csv, where the folder is the EXCEL_CSV_DIR environment
// variable (default: the "Excel" folder in the user's home) and the title is the file name in the window
// caption (else the workbook name, "Book1"...).
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    public interface Application
    {
        Window ActiveWindow { get; }
        bool ScreenUpdating { get; set; }
        Sheets Sheets { get; }
        bool Visible { get; set; }
        XlWindowState WindowState { get; set; }
        Workbooks Workbooks { get; }
        void Quit();
    }

    public class ApplicationClass : Application
    {
        /// <summary>
        /// Environment variable naming the folder the workbooks are written to when shown.
        /// </summary>
        public const string FolderVariable = "EXCEL_CSV_DIR";

        private readonly Workbooks workbooks;
        private bool visible;

        public ApplicationClass()
        {
            workbooks = new Workbooks(this);
        }

        public Window ActiveWindow
        {
            get { return workbooks.Active == null ? null : workbooks.Active.Window; }
        }

        public bool ScreenUpdating { get; set; } = true;

        public Sheets Sheets
        {
            get { return workbooks.Active == null ? null : workbooks.Active.Sheets; }
        }

        /// <summary>
        /// Showing the application writes out every open workbook.
        /// </summary>
        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (visible)
                {
                    foreach (Workbook book in workbooks)
                    {
                        WriteWorkbook(book);
                    }
                }
            }
        }

        public XlWindowState WindowState { get; set; }

        public Workbooks Workbooks
        {
            get { return workbooks; }
        }

        /// <summary>
        /// Closes every workbook without saving, as Excel does when it is quit from automation.
        /// </summary>
        public void Quit()
        {
            visible = false;
            workbooks.Clear();
        }

        private static void WriteWorkbook(Workbook book)
        {
            string folder = Environment.GetEnvironmentVariable(FolderVariable);
            if (String.IsNullOrEmpty(folder))
            {
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Excel");
            }

            // The caption is a path in the program's own form, so both separators are cut.
            string title = Convert.ToString(book.Window.Caption);
            title = title.Substring(title.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
            title = Path.GetFileNameWithoutExtension(title);
            if (String.IsNullOrEmpty(title))
            {
                title = book.Name;
            }

            // The folder holds this workbook only: files of sheets it no longer has go.
            string bookFolder = Path.Combine(folder, title);
            Directory.CreateDirectory(bookFolder);
            foreach (string old in Directory.GetFiles(bookFolder, "*.csv"))
            {
                File.Delete(old);
            }
            for (int i = 1; i <= book.Sheets.Count; i++)
            {
                Worksheet sheet = (Worksheet)book.Sheets[i];
                File.WriteAllText(Path.Combine(bookFolder, sheet.Name + ".csv"), ToCsv(sheet), new UTF8Encoding(false));
            }
            Console.Error.WriteLine("Excel stand-in: wrote {0} sheets to {1}", book.Sheets.Count, bookFolder);
        }

        /// <summary>
        /// The cells from A1 to the last cell holding a value, one line per row, as Excel shows them.
        /// </summary>
        private static string ToCsv(Worksheet sheet)
        {
            int lastRow, lastColumn;
            sheet.LastCell(out lastRow, out lastColumn);

            StringBuilder csv = new StringBuilder();
            for (int row = 1; row <= lastRow; row++)
            {
                for (int col = 1; col <= lastColumn; col++)
                {
                    if (col > 1)
                    {
                        csv.Append(',');
                    }
                    csv.Append(CsvField(sheet.GetValue(row, col)));
                }
                csv.Append("\r\n");
            }
            return csv.ToString();
        }

        private static string CsvField(object value)
        {
            string text;
            if (value is bool)
            {
                text = (bool)value ? "TRUE" : "FALSE";
            }
            else
            {
                text = Convert.ToString(value, CultureInfo.CurrentCulture);
            }

            if (text.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) >= 0)
            {
                text = "\"" + text.Replace("\"", "\"\"") + "\"";
            }
            return text;
        }
    }
}
