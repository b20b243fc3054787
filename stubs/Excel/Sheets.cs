// Stand-in for Excel's Sheets collection and Worksheet object (Microsoft.Office.Interop.Excel): the sheets of an
// in-memory workbook in their tab order, each keeping its cell values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// The sheets of a workbook in tab order, 1-based as in Excel.
    /// </summary>
    public class Sheets
    {
        /// <summary>
        /// The COM error Excel raises for an index or name it has no sheet for.
        /// </summary>
        internal const int BadIndex = unchecked((int)0x8002000B);

        private readonly Workbook book;
        private readonly List<Worksheet> list = new List<Worksheet>();
        private int sheetsCreated;

        internal Sheets(Workbook book)
        {
            this.book = book;
        }

        public int Count
        {
            get { return list.Count; }
        }

        /// <summary>
        /// A sheet by position (1-based) or by name (any case).
        /// </summary>
        public object this[object Index]
        {
            get
            {
                string name = Index as string;
                if (name == null)
                {
                    int position = Convert.ToInt32(Index);
                    if (position >= 1 && position <= list.Count)
                    {
                        return list[position - 1];
                    }
                }
                else
                {
                    Worksheet sheet = Find(name);
                    if (sheet != null)
                    {
                        return sheet;
                    }
                }
                throw new COMException("Invalid index.", BadIndex);
            }
        }

        /// <summary>
        /// Adds Count new worksheets (one when missing) before Before, after After, or else before the active
        /// sheet, named "Sheet" with the next free number. The last one added becomes the active sheet and is
        /// returned.
        /// </summary>
        public object Add(object Before, object After, object Count, object Type)
        {
            int position;
            if (Before is Worksheet)
            {
                position = list.IndexOf((Worksheet)Before);
            }
            else if (After is Worksheet)
            {
                position = list.IndexOf((Worksheet)After) + 1;
            }
            else
            {
                position = book.Active == null ? 0 : list.IndexOf(book.Active);
            }

            int count = Count == Missing.Value ? 1 : Convert.ToInt32(Count);
            Worksheet sheet = null;
            for (int i = 0; i < count; i++)
            {
                string name;
                do
                {
                    sheetsCreated++;
                    name = "Sheet" + sheetsCreated;
                }
                while (Find(name) != null);

                sheet = new Worksheet(book, name);
                list.Insert(position + i, sheet);
            }
            book.Active = sheet;
            return sheet;
        }

        internal Worksheet Find(string name)
        {
            return list.Find(s => String.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        internal int IndexOf(Worksheet sheet)
        {
            return list.IndexOf(sheet);
        }

        internal void Remove(Worksheet sheet)
        {
            list.Remove(sheet);
        }

        internal void Insert(int position, Worksheet sheet)
        {
            list.Insert(position, sheet);
        }
    }

    /// <summary>
    /// One worksheet: its cell values by row and column, its column widths (which place pictures) and its
    /// pictures.
    /// </summary>
    public class Worksheet
    {
        /// <summary>
        /// The COM error Excel raises when a method cannot do what it is asked.
        /// </summary>
        internal const int MethodFailed = unchecked((int)0x800A03EC);

        internal const int MaxRows = 1048576;
        internal const int MaxColumns = 16384;

        // Excel's standard row height and column width (in characters of the standard font) for a new sheet.
        private const double RowHeight = 15;
        private const double StandardWidth = 8.43;

        private readonly Workbook book;
        private readonly Dictionary<long, object> cells = new Dictionary<long, object>();
        private readonly Dictionary<int, double> columnWidths = new Dictionary<int, double>();
        private readonly Shapes shapes;
        private string name;

        internal Worksheet(Workbook book, string name)
        {
            this.book = book;
            this.name = name;
            shapes = new Shapes(this);
        }

        internal Workbook Workbook
        {
            get { return book; }
        }

        /// <summary>
        /// The tab name. Excel refuses a name another sheet of the workbook has, one longer than 31
        /// characters, and one with any of : \ / ? * [ ].
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                Worksheet other = book.Sheets.Find(value);
                if ((other != null && other != this) || value.Length == 0 || value.Length > 31 ||
                    value.IndexOfAny(new char[] { ':', '\\', '/', '?', '*', '[', ']' }) >= 0)
                {
                    throw new COMException("That name is already taken or not allowed: " + value, MethodFailed);
                }
                name = value;
            }
        }

        /// <summary>
        /// Every cell of the sheet; Cells[row, column] is one cell.
        /// </summary>
        public Range Cells
        {
            get { return new Range(this, 1, 1, MaxRows, MaxColumns, false); }
        }

        /// <summary>
        /// Every column of the sheet; its Count is the number of columns.
        /// </summary>
        public Range Columns
        {
            get { return new Range(this, 1, 1, MaxRows, MaxColumns, true); }
        }

        public Shapes Shapes
        {
            get { return shapes; }
        }

        public void Activate()
        {
            book.Active = this;
        }

        public void Select(object Replace)
        {
            book.Active = this;
        }

        /// <summary>
        /// Removes the sheet. Excel refuses to remove the last sheet of a workbook.
        /// </summary>
        public void Delete()
        {
            Sheets sheets = book.Sheets;
            if (sheets.Count == 1)
            {
                throw new COMException("A workbook must contain at least one visible worksheet.", MethodFailed);
            }

            int position = sheets.IndexOf(this);
            sheets.Remove(this);
            if (book.Active == this)
            {
                book.Active = (Worksheet)sheets[Math.Min(position, sheets.Count - 1) + 1];
            }
        }

        /// <summary>
        /// Moves the sheet before the sheet Before, or after the sheet After.
        /// </summary>
        public void Move(object Before, object After)
        {
            Worksheet target = (Before as Worksheet) ?? (After as Worksheet);
            if (target == null || target.book != book)
            {
                throw new COMException("Move method of Worksheet class failed.", MethodFailed);
            }
            if (target == this)
            {
                return;
            }

            Sheets sheets = book.Sheets;
            sheets.Remove(this);
            sheets.Insert(sheets.IndexOf(target) + (Before is Worksheet ? 0 : 1), this);
        }

        /// <summary>
        /// The range an A1-style reference names: a cell ("B7"), a block ("A1:Z4"), whole rows ("11:3") or
        /// whole columns ("A:C"). With Cell2, the block that holds both.
        /// </summary>
        public Range get_Range(object Cell1, object Cell2)
        {
            int row1, col1, row2, col2;
            ParseReference(Convert.ToString(Cell1), out row1, out col1, out row2, out col2);
            if (Cell2 != Missing.Value)
            {
                int row3, col3, row4, col4;
                ParseReference(Convert.ToString(Cell2), out row3, out col3, out row4, out col4);
                row1 = Math.Min(row1, row3);
                col1 = Math.Min(col1, col3);
                row2 = Math.Max(row2, row4);
                col2 = Math.Max(col2, col4);
            }
            return new Range(this, row1, col1, row2, col2, false);
        }

        private static void ParseReference(string reference, out int row1, out int col1, out int row2, out int col2)
        {
            string[] parts = reference.Split(':');
            bool valid = parts.Length <= 2;
            int[] rows = new int[2];
            int[] cols = new int[2];
            bool[] hasRow = new bool[2];
            bool[] hasCol = new bool[2];
            for (int p = 0; valid && p < 2; p++)
            {
                string part = parts[Math.Min(p, parts.Length - 1)].Trim().Replace("$", "").ToUpperInvariant();
                int i = 0;
                while (i < part.Length && part[i] >= 'A' && part[i] <= 'Z')
                {
                    cols[p] = cols[p] * 26 + (part[i] - 'A' + 1);
                    i++;
                }
                hasCol[p] = i > 0;
                hasRow[p] = i < part.Length && int.TryParse(part.Substring(i), NumberStyles.None, null, out rows[p]);
                valid = (hasCol[p] || hasRow[p]) && (i == part.Length || hasRow[p]) &&
                        cols[p] <= MaxColumns && rows[p] <= MaxRows && (!hasRow[p] || rows[p] >= 1);
            }
            // Both ends name the same kind: cells, whole rows or whole columns.
            valid = valid && hasRow[0] == hasRow[1] && hasCol[0] == hasCol[1];
            if (!valid)
            {
                throw new COMException("Invalid reference: " + reference, MethodFailed);
            }

            row1 = hasRow[0] ? Math.Min(rows[0], rows[1]) : 1;
            row2 = hasRow[0] ? Math.Max(rows[0], rows[1]) : MaxRows;
            col1 = hasCol[0] ? Math.Min(cols[0], cols[1]) : 1;
            col2 = hasCol[0] ? Math.Max(cols[0], cols[1]) : MaxColumns;
        }

        internal object GetValue(int row, int col)
        {
            object value;
            cells.TryGetValue(Key(row, col), out value);
            return value;
        }

        /// <summary>
        /// An empty string or null empties the cell, as in Excel.
        /// </summary>
        internal void SetValue(int row, int col, object value)
        {
            if (value == null || (value is string && ((string)value).Length == 0))
            {
                cells.Remove(Key(row, col));
            }
            else
            {
                cells[Key(row, col)] = value;
            }
        }

        /// <summary>
        /// The last row and the last column holding a value (1, 1 on an empty sheet).
        /// </summary>
        internal void LastCell(out int lastRow, out int lastColumn)
        {
            lastRow = 1;
            lastColumn = 1;
            foreach (long key in cells.Keys)
            {
                lastRow = Math.Max(lastRow, (int)(key >> 16));
                lastColumn = Math.Max(lastColumn, (int)(key & 0xFFFF));
            }
        }

        internal void SetColumnWidth(int column, double width)
        {
            columnWidths[column] = width;
        }

        /// <summary>
        /// Distance in points from the sheet's left edge to the column's left edge.
        /// </summary>
        internal double ColumnLeft(int column)
        {
            double left = 0;
            for (int c = 1; c < column; c++)
            {
                left += ColumnPoints(c);
            }
            return left;
        }

        internal double RowTop(int row)
        {
            return (row - 1) * RowHeight;
        }

        /// <summary>
        /// The cell holding a point given in points from the sheet's top-left corner.
        /// </summary>
        internal Range CellAt(double left, double top)
        {
            int row = Math.Min(MaxRows, (int)(top / RowHeight) + 1);
            int column = 1;
            double right = ColumnPoints(1);
            while (column < MaxColumns && right <= left)
            {
                column++;
                right += ColumnPoints(column);
            }
            return new Range(this, row, column, row, column, false);
        }

        /// <summary>
        /// A column of w characters is 7w + 5 pixels wide, 0.75 points each.
        /// </summary>
        private double ColumnPoints(int column)
        {
            double width;
            if (!columnWidths.TryGetValue(column, out width))
            {
                width = StandardWidth;
            }
            return Math.Truncate(7 * width + 5) * 0.75;
        }

        private static long Key(int row, int col)
        {
            return ((long)row << 16) | (long)col;
        }
    }
}
