// Stand-in for the Infragistics Excel workbook, worksheets and merged regions, written for this
// project over NPOI (HSSF: the BIFF8 .xls format).
using System.Collections.Generic;
using System.Collections.ObjectModel;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace Infragistics.Excel
{
    public class Workbook
    {
        public Workbook()
        {
            Book = new HSSFWorkbook();
            Worksheets = new WorksheetCollection(this);
        }

        internal HSSFWorkbook Book { get; private set; }

        public WorksheetCollection Worksheets { get; private set; }
    }

    public class WorksheetCollection : ReadOnlyCollection<Worksheet>
    {
        private readonly Workbook workbook;

        internal WorksheetCollection(Workbook workbook) : base(new List<Worksheet>())
        {
            this.workbook = workbook;
        }

        public Worksheet Add(string name)
        {
            Worksheet sheet = new Worksheet(workbook, workbook.Book.CreateSheet(name));
            Items.Add(sheet);
            return sheet;
        }
    }

    public class Worksheet
    {
        internal Worksheet(Workbook workbook, ISheet sheet)
        {
            Workbook = workbook;
            Sheet = sheet;
            MergedCellsRegions = new WorksheetMergedCellsRegionCollection(sheet);
        }

        public Workbook Workbook { get; private set; }

        internal ISheet Sheet { get; private set; }

        /// <summary>
        /// Name is read-only in this stub, unlike Infragistics, where a worksheet can be renamed by
        /// setting Name.
        /// </summary>
        public string Name
        {
            get { return Sheet.SheetName; }
        }

        public WorksheetMergedCellsRegionCollection MergedCellsRegions { get; private set; }
    }

    public class WorksheetMergedCellsRegionCollection
    {
        private readonly ISheet sheet;

        internal WorksheetMergedCellsRegionCollection(ISheet sheet)
        {
            this.sheet = sheet;
        }

        public int Count
        {
            get { return sheet.NumMergedRegions; }
        }

        /// <summary>Merges the cells from (firstRow, firstColumn) to (lastRow, lastColumn), zero-based.</summary>
        public void Add(int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            // Add returns nothing in this stub, while the Infragistics Add returns the new
            // WorksheetMergedCellsRegion.
            sheet.AddMergedRegion(new CellRangeAddress(firstRow, lastRow, firstColumn, lastColumn));
        }
    }
}
