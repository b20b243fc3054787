// Stand-in for the enums of Excel's automation interface (Microsoft.Office.Interop.Excel) and of the shared
// Office library (Microsoft.Office.Core) that the program uses. Only the members it names are declared, with
// the numbers the automation interface gives them.
namespace Microsoft.Office.Interop.Excel
{
    public enum XlCellType
    {
        xlCellTypeLastCell = 11
    }

    public enum XlDirection
    {
        xlToLeft = -4159
    }

    public enum XlHAlign
    {
        xlHAlignLeft = -4131,
        xlHAlignRight = -4152
    }

    public enum XlWBATemplate
    {
        xlWBATWorksheet = -4167
    }

    public enum XlWindowState
    {
        xlMaximized = -4137
    }
}

namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoFalse = 0,
        msoCTrue = 1
    }

    public enum MsoScaleFrom
    {
        msoScaleFromTopLeft = 0
    }
}
