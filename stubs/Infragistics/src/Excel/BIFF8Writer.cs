// Stand-in for the Infragistics BIFF8Writer, written for this project over NPOI.
using System.IO;

namespace Infragistics.Excel
{
    public static class BIFF8Writer
    {
        /// <summary>Writes the workbook as an Excel 97-2003 (.xls) file.</summary>
        public static void WriteWorkbookToFile(Workbook workbook, string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                workbook.Book.Write(stream);
        }
    }
}
