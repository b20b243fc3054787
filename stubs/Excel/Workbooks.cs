// Stand-in for Excel's Workbooks collection, Workbook and Window objects (Microsoft.Office.Interop.Excel),
// held in memory by the stand-in Application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// The open workbooks, 1-based as in Excel. The last one added is the active one.
    /// </summary>
    public class Workbooks : IEnumerable
    {
        private readonly Application application;
        private readonly List<Workbook> books = new List<Workbook>();
        private int booksCreated;

        internal Workbooks(Application application)
        {
            this.application = application;
        }

        internal Workbook Active { get; private set; }

        /// <summary>
        /// A new workbook of one empty worksheet, "Sheet1", which becomes the active workbook. That is what
        /// the xlWBATWorksheet template gives, and what a blank workbook holds by default.
        /// </summary>
        public Workbook Add(object Template)
        {
            booksCreated++;
            Workbook book = new Workbook(application, "Book" + booksCreated);
            books.Add(book);
            Active = book;
            return book;
        }

        /// <summary>
        /// A workbook by position (1-based) or by name.
        /// </summary>
        public Workbook this[object Index]
        {
            get
            {
                string name = Index as string;
                if (name == null)
                {
                    int position = Convert.ToInt32(Index);
                    if (position >= 1 && position <= books.Count)
                    {
                        return books[position - 1];
                    }
                }
                else
                {
                    Workbook book = books.Find(b => String.Equals(b.Name, name, StringComparison.OrdinalIgnoreCase));
                    if (book != null)
                    {
                        return book;
                    }
                }
                throw new COMException("Invalid index.", Sheets.BadIndex);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return books.GetEnumerator();
        }

        internal void Clear()
        {
            books.Clear();
            Active = null;
        }
    }

    public class Workbook
    {
        private readonly Sheets sheets;

        internal Workbook(Application application, string name)
        {
            Application = application;
            Name = name;
            Window = new Window();
            sheets = new Sheets(this);
            sheets.Add(Type.Missing, Type.Missing, 1, Type.Missing);
        }

        internal Application Application { get; private set; }

        internal string Name { get; private set; }

        internal Window Window { get; private set; }

        internal Worksheet Active { get; set; }

        public object ActiveSheet
        {
            get { return Active; }
        }

        public Sheets Sheets
        {
            get { return sheets; }
        }
    }

    /// <summary>
    /// The workbook's window. Its settings only change how Excel would show the sheets, never a cell.
    /// </summary>
    public class Window
    {
        internal Window()
        {
        }

        public object Caption { get; set; }

        public bool FreezePanes { get; set; }

        public int SplitColumn { get; set; }

        public int SplitRow { get; set; }

        public object Zoom { get; set; }
    }
}
