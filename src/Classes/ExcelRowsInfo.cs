/*
 * Holder for one imported spreadsheet row's values; the numbers and birth date start at their
 * defaults and every string starts empty, not null.
 */
using System;

namespace Talrolor.Classes
{
    public class ExcelRowsInfo
    {
        public int numero;
        public int distancia;
        public int categoria;
        public int documento;
        public DateTime nacimiento;
        public String apellido = "";
        public String nombre = "";
        public String genero = "";
        public String telefono = "";
        public String email = "";
        public String origen = "";
        public String equipo = "";
    }
}
