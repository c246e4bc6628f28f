using Talrolor.Classes;
using System;
using System.Collections.Generic;
using System.Windows;
using Excel = Microsoft.Office.Interop.Excel;

namespace Talrolor.ViewModels.Ambs
{
    public class ExcelHandler
    {
        /// <summary>
        /// Excel application instance, replaced by a new one on each call to ToDb or CreateNew.
        /// </summary>
        public Microsoft.Office.Interop.Excel.Application excel;

        /// <summary>
        /// Set only by CreateNew, so Save needs CreateNew to have run first.
        /// </summary>
        public Microsoft.Office.Interop.Excel.Workbook wb;
        public Microsoft.Office.Interop.Excel.Worksheet ws;

        
        /// <summary>
        /// Opens the file in a new Excel instance and reads the first worksheet from row 2 through
        /// the last used row, building one ExcelRowsInfo per row. It then closes the workbook and
        /// returns the list.
        /// </summary>
        public List<Classes.ExcelRowsInfo> ToDb(String fileName)
        {
            
            var list = new List<ExcelRowsInfo>();

            excel = new Microsoft.Office.Interop.Excel.Application();

            var workbooks = excel.Workbooks;
            var workbook = workbooks.Open(fileName);


            ws = workbook.Worksheets[1];
            // The last used cell gives the final data row; row 1 is skipped as a header.
            var lastCell = ws.Cells.SpecialCells(Excel.XlCellType.xlCellTypeLastCell);

            var lastRow = lastCell.Row;
            var digitsOnly = new System.Text.RegularExpressions.Regex("[^\\d]");
            var digitsOnlyAndHyphen = new System.Text.RegularExpressions.Regex(@"[^\d\-]");
            for (var i = 2; i <= lastRow; i++)
            {

                DateTime dob;
                // Appending "" turns a null cell into an empty string, and a failed TryParse
                // leaves 0.
                Int32.TryParse(ws.Cells[i, 1].Value + "", out int num);
                // Non-digits are stripped before parsing, so "10 km" gives 10 and "12.345.678"
                // gives 12345678.
                Int32.TryParse(digitsOnly.Replace(ws.Cells[i,2].Value + "",  "" ), out int dst);
                Int32.TryParse(digitsOnly.Replace(ws.Cells[i, 7].Value + "", ""), out int doc);

                // Parses the cell's displayed text, and if that fails dob stays DateTime.MinValue.
                DateTime.TryParseExact(((string)(ws.Cells[i, 8].Text + "")).Trim(), "dd/MM/yyyy", null, System.Globalization.DateTimeStyles.None, out dob);

                Console.WriteLine("NAC  " + dob.ToShortDateString());

                ExcelRowsInfo row = new ExcelRowsInfo
                {
                    numero = num,
                    distancia = dst,
                    apellido = ws.Cells[i, 3].Value,
                    nombre = ws.Cells[i, 4].Value,
                    genero = ws.Cells[i, 5].Value,
                    categoria = ToCategoria(ws.Cells[i, 6].Value + "", digitsOnlyAndHyphen),
                    documento = doc,
                    nacimiento = dob,
                    telefono = (ws.Cells[i, 12].Value + ""),
                    email = (ws.Cells[i, 13].Value + ""),
                    origen = (ws.Cells[i, 14].Value + ""),
                    equipo = (ws.Cells[i, 15].Value + "")
                };
                list.Add(row);
            }
            workbook.Close();

            return list;
        }

        
        /// <summary>
        /// Maps category text to a code. Empty text gives 0, text containing "29" gives 1 and "60"
        /// gives 5; otherwise a last hyphen-separated number of 39, 49 or 59 gives 2, 3 or 4, and
        /// anything else gives 0.
        /// </summary>
        int ToCategoria(String value, System.Text.RegularExpressions.Regex digitsOnlyAndHyphen)
        {
            if(value.Trim() == "")
                return 0;

            var repl = digitsOnlyAndHyphen.Replace(value,"");
            Console.WriteLine("abuela "+repl);
            // The substring checks run before the split, so "20-29" returns 1 without reaching the
            // switch.
            if (repl.IndexOf("29") != -1)
                return 1;
            if (repl.IndexOf("60") != -1)
                return 5;

            var words = repl.Split('-');

            var res = 0;
            var num = 0;
            // For "Cat 40-49" the filtered text is "40-49", the last piece "49" parses, and the
            // result is 3.
            Int32.TryParse(words[words.Length-1], out num);
            switch(num)
            {
                case 39: res = 2;
                    break;
                case 49: res = 3;
                    break;
                case 59: res = 4;
                    break;
                default:
                    break;
            }

            return res;
        }


        /// <summary>
        /// Opens a visible Excel window with a new blank workbook and writes a string into cell A1
        /// of its first sheet, keeping wb and ws for later calls.
        /// </summary>
        public void CreateNew()
        {
            excel = new Excel.Application();
            excel.Visible = true;
            wb = excel.Workbooks.Add(System.Reflection.Missing.Value);

            ws = wb.Worksheets[1];
            ws.Cells[1, 1].Value = "esto es un test";

            
        }

        public void Save(String filename)
        {
           
            wb.Close();
        }

    }
}
