// Stand-in for Aspose.Cells' Workbook, Worksheet and Cells: opens .xls and .xlsx files through
// NPOI and exports a sheet's cells as text.
using System.Collections.Generic;
using System.Data;
using System.IO;
using NPOI.SS.UserModel;

namespace Aspose.Cells
{
    public class Workbook
    {
        public Workbook(string file)
        {
            using (FileStream stream = File.OpenRead(file))
            {
                IWorkbook book = WorkbookFactory.Create(stream);
                IFormulaEvaluator evaluator = book.GetCreationHelper().CreateFormulaEvaluator();
                for (int i = 0; i < book.NumberOfSheets; i++)
                {
                    Worksheets.Add(new Worksheet { Cells = new Cells(book.GetSheetAt(i), evaluator) });
                }
            }
        }

        public WorksheetCollection Worksheets { get; } = new WorksheetCollection();
    }

    public class WorksheetCollection : List<Worksheet>
    {
    }

    public class Worksheet
    {
        public Cells Cells { get; internal set; }
    }

    public class Cells
    {
        private readonly ISheet sheet;
        private readonly IFormulaEvaluator evaluator;
        private readonly DataFormatter formatter = new DataFormatter();

        internal Cells(ISheet sheet, IFormulaEvaluator evaluator)
        {
            this.sheet = sheet;
            this.evaluator = evaluator;
        }

        /// <summary>
        /// Index of the last row holding data, -1 for an empty sheet.
        /// </summary>
        public int MaxDataRow
        {
            get { return sheet.PhysicalNumberOfRows == 0 ? -1 : sheet.LastRowNum; }
        }

        /// <summary>
        /// Index of the last column holding data in any row, -1 for an empty sheet.
        /// </summary>
        public int MaxDataColumn
        {
            get
            {
                int max = -1;
                for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
                {
                    IRow row = sheet.GetRow(r);
                    if (row != null && row.LastCellNum - 1 > max)
                    {
                        max = row.LastCellNum - 1;
                    }
                }
                return max;
            }
        }

        /// <summary>
        /// The block of totalRows by totalColumns cells from (firstRow, firstColumn) as text; with
        /// exportColumnName its first row names the columns. Empty cells come out as DBNull.
        /// </summary>
        public DataTable ExportDataTableAsString(int firstRow, int firstColumn, int totalRows, int totalColumns, bool exportColumnName)
        {
            DataTable table = new DataTable();
            for (int c = 0; c < totalColumns; c++)
            {
                table.Columns.Add(exportColumnName ? Text(firstRow, firstColumn + c) : null, typeof(string));
            }
            for (int r = exportColumnName ? 1 : 0; r < totalRows; r++)
            {
                DataRow row = table.NewRow();
                for (int c = 0; c < totalColumns; c++)
                {
                    string text = Text(firstRow + r, firstColumn + c);
                    if (text != null)
                    {
                        row[c] = text;
                    }
                }
                table.Rows.Add(row);
            }
            return table;
        }

        private string Text(int row, int column)
        {
            ICell cell = sheet.GetRow(row)?.GetCell(column);
            return cell == null ? null : formatter.FormatCellValue(cell, evaluator);
        }
    }
}
