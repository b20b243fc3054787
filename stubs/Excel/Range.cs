// Stand-in for Excel's Range, Font and Interior objects (Microsoft.Office.Interop.Excel): a block of cells of an
// in-memory worksheet. Cell values go to the worksheet; formatting (fonts, fills, alignment, number formats,
// wrapping) is accepted and kept nowhere, since the stand-in writes values only.
using System;

namespace Microsoft.Office.Interop.Excel
{
    public class Range
    {
        private readonly Worksheet sheet;
        private readonly int row1, col1, row2, col2;
        private readonly bool columns;

        /// <summary>
        /// The cells from (row1, col1) to (row2, col2). A range of columns counts columns, not cells.
        /// </summary>
        internal Range(Worksheet sheet, int row1, int col1, int row2, int col2, bool columns)
        {
            this.sheet = sheet;
            this.row1 = row1;
            this.col1 = col1;
            this.row2 = row2;
            this.col2 = col2;
            this.columns = columns;
        }

        public Application Application
        {
            get { return sheet.Workbook.Application; }
        }

        /// <summary>
        /// Cells[row, column]: the cell at that position counted from this range's top-left cell. Setting it
        /// sets the cell's value.
        /// </summary>
        public object this[object RowIndex, object ColumnIndex]
        {
            get
            {
                int row = row1 + Convert.ToInt32(RowIndex) - 1;
                int col = col1 + Convert.ToInt32(ColumnIndex) - 1;
                return new Range(sheet, row, col, row, col, false);
            }
            set
            {
                sheet.SetValue(row1 + Convert.ToInt32(RowIndex) - 1, col1 + Convert.ToInt32(ColumnIndex) - 1, value);
            }
        }

        /// <summary>
        /// The value of a single cell (null when empty).
        /// </summary>
        public object Value2
        {
            get
            {
                if (row1 != row2 || col1 != col2)
                {
                    throw new NotSupportedException("The stand-in reads the value of single cells only.");
                }
                return sheet.GetValue(row1, col1);
            }
        }

        public int Row
        {
            get { return row1; }
        }

        public int Column
        {
            get { return col1; }
        }

        public int Count
        {
            get { return columns ? col2 - col1 + 1 : (row2 - row1 + 1) * (col2 - col1 + 1); }
        }

        /// <summary>
        /// Distance in points from the sheet's left edge (a double, as Excel gives it).
        /// </summary>
        public object Left
        {
            get { return sheet.ColumnLeft(col1); }
        }

        public object Top
        {
            get { return sheet.RowTop(row1); }
        }

        /// <summary>
        /// Width of every column of the range, in characters; it places pictures, not values.
        /// </summary>
        public object ColumnWidth
        {
            set
            {
                for (int col = col1; col <= col2; col++)
                {
                    sheet.SetColumnWidth(col, Convert.ToDouble(value));
                }
            }
        }

        public Font Font
        {
            get { return new Font(); }
        }

        public Interior Interior
        {
            get { return new Interior(); }
        }

        public object HorizontalAlignment { get; set; }

        public object NumberFormat { get; set; }

        public object WrapText { get; set; }

        public object Select()
        {
            return true;
        }

        /// <summary>
        /// xlCellTypeLastCell: the cell at the last row and last column of the sheet that hold a value.
        /// </summary>
        public Range SpecialCells(XlCellType Type, object Value)
        {
            int row, col;
            sheet.LastCell(out row, out col);
            return new Range(sheet, row, col, row, col, false);
        }

        /// <summary>
        /// The cell Ctrl+Left reaches from this range's top-left cell: the left end of a run of filled cells,
        /// else the next filled cell to the left, else column 1.
        /// </summary>
        public Range get_End(XlDirection Direction)
        {
            int col = col1;
            if (Filled(col) && col > 1 && Filled(col - 1))
            {
                while (col > 1 && Filled(col - 1))
                {
                    col--;
                }
            }
            else
            {
                col--;
                while (col > 1 && !Filled(col))
                {
                    col--;
                }
                col = Math.Max(col, 1);
            }
            return new Range(sheet, row1, col, row1, col, false);
        }

        private bool Filled(int col)
        {
            return sheet.GetValue(row1, col) != null;
        }
    }

    /// <summary>
    /// A range's font. Accepted only: the stand-in writes values, not formatting.
    /// </summary>
    public class Font
    {
        internal Font()
        {
        }

        public object Bold { get; set; }

        public object ColorIndex { get; set; }

        public object Italic { get; set; }

        public object Name { get; set; }

        public object Size { get; set; }
    }

    /// <summary>
    /// A range's fill. Accepted only: the stand-in writes values, not formatting.
    /// </summary>
    public class Interior
    {
        internal Interior()
        {
        }

        public object ColorIndex { get; set; }
    }
}
