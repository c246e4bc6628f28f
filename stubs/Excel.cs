// Stand-in for Microsoft.Office.Interop.Excel: Excel over COM exists on Windows only and its
// interop package is not served. It works on the real workbook file (.xlsx, .xlsm) through
// ClosedXML, with only the members that ExcelHandler calls.
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlCellType
    {
        xlCellTypeLastCell = 11
    }

    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();
        public bool Visible { get; set; }
    }

    public class Workbooks
    {
        public Workbook Open(string Filename)
        {
            return new Workbook(new XLWorkbook(Filename));
        }

        /// <summary>
        /// A new workbook with one sheet; the template is not used.
        /// </summary>
        public Workbook Add(object Template)
        {
            XLWorkbook libro = new XLWorkbook();
            libro.AddWorksheet();
            return new Workbook(libro);
        }
    }

    public class Workbook
    {
        private readonly XLWorkbook libro;

        internal Workbook(XLWorkbook libro)
        {
            this.libro = libro;
        }

        public Sheets Worksheets => new Sheets(libro);

        public void Close()
        {
            libro.Dispose();
        }
    }

    public class Sheets
    {
        private readonly XLWorkbook libro;

        internal Sheets(XLWorkbook libro)
        {
            this.libro = libro;
        }

        /// <summary>
        /// Counted from 1, as in Excel.
        /// </summary>
        public Worksheet this[int Index] => new Worksheet(libro.Worksheet(Index));
    }

    public class Worksheet
    {
        private readonly IXLWorksheet hoja;

        internal Worksheet(IXLWorksheet hoja)
        {
            this.hoja = hoja;
        }

        public Range Cells => new Range(hoja, hoja.Range(1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber));
    }

    public class Range
    {
        private readonly IXLWorksheet hoja;
        private readonly IXLRange rango;

        internal Range(IXLWorksheet hoja, IXLRange rango)
        {
            this.hoja = hoja;
            this.rango = rango;
        }

        private IXLCell Celda => rango.FirstCell();

        /// <summary>
        /// One cell, counted from 1 within this range.
        /// </summary>
        public dynamic this[object RowIndex, object ColumnIndex] =>
            new Range(hoja, rango.Cell(System.Convert.ToInt32(RowIndex), System.Convert.ToInt32(ColumnIndex)).AsRange());

        /// <summary>
        /// As Excel gives it: a number as double, text as string, a date as DateTime, an empty
        /// cell as null.
        /// </summary>
        public object Value
        {
            get
            {
                XLCellValue valor = Celda.Value;
                if (valor.IsBlank) return null;
                if (valor.IsNumber) return valor.GetNumber();
                if (valor.IsDateTime) return valor.GetDateTime();
                if (valor.IsBoolean) return valor.GetBoolean();
                return valor.ToString();
            }
            set { Celda.Value = XLCellValue.FromObject(value); }
        }

        /// <summary>
        /// The cell as Excel displays it, through its number format; a date with the built-in
        /// short-date format (14) in the current culture's short-date pattern, as Excel does.
        /// </summary>
        public string Text => Celda.Value.IsDateTime && Celda.Style.NumberFormat.NumberFormatId == 14
            ? Celda.Value.GetDateTime().ToString("d", System.Globalization.CultureInfo.CurrentCulture)
            : Celda.GetFormattedString();

        public int Row => Celda.Address.RowNumber;

        /// <summary>
        /// The last used cell of the sheet (A1 on an empty sheet).
        /// </summary>
        public Range SpecialCells(XlCellType Type)
        {
            return new Range(hoja, (hoja.LastCellUsed() ?? hoja.Cell(1, 1)).AsRange());
        }
    }
}
