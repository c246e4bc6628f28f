using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;

namespace Useful.Lib.Classes.Controllers
{
    /// <summary>
    /// Reads and writes the tables of the shared connection for every controller. Values always
    /// travel as "?" parameters, in order. The program calls it from several threads on one
    /// connection, so every call holds one lock.
    /// </summary>
    public static class BaseController
    {
        public static DBFConnection conextion;
        private static readonly object candado = new object();

        /// <summary>
        /// SELECT * FROM tabla, filtered by where (texts such as " 1 AND Abierto = true ") and by
        /// the search condition; with top, only that page of rows is converted.
        /// </summary>
        public static ServerResponse GetAll(string tabla, Func<object, object> convertir, AutoSearchResult busqueda, TopInformation top, string where = "", bool mostrarConsulta = true)
        {
            List<string> condiciones = new List<string>();
            if (!string.IsNullOrEmpty(where)) condiciones.Add(where);
            if (busqueda != null && busqueda.condicion != "") condiciones.Add(busqueda.condicion);
            string consulta = "SELECT * FROM " + tabla;
            if (condiciones.Count > 0) consulta += " WHERE " + string.Join(" AND ", condiciones);
            return Consultar(consulta, convertir, busqueda == null ? null : busqueda.valores, top, mostrarConsulta);
        }

        /// <summary>
        /// Runs a whole query, which already holds its where when where is given; the search
        /// condition is added to it.
        /// </summary>
        public static ServerResponse CustomQueryGet(string query, Func<object, object> convertir, AutoSearchResult busqueda, TopInformation top, string where = "")
        {
            if (busqueda != null && busqueda.condicion != "")
                query += (string.IsNullOrEmpty(where) ? " WHERE " : " AND ") + busqueda.condicion;
            return Consultar(query, convertir, busqueda == null ? null : busqueda.valores, top, true);
        }

        /// <summary>
        /// The rows whose campos[i] equals valores[i]; with no campos, the ID column.
        /// </summary>
        public static ServerResponse GetOne(string tabla, Func<object, object> convertir, List<string> campos, List<object> valores)
        {
            if (campos.Count == 0) campos = new List<string>() { "ID" };
            int cantidad = Math.Min(campos.Count, valores.Count);
            string consulta = "SELECT * FROM " + tabla + " WHERE " + string.Join(" AND ", campos.Take(cantidad).Select(c => c + " = ?"));
            return Consultar(consulta, convertir, valores.Take(cantidad).ToList(), null, true);
        }

        /// <summary>
        /// Inserts one row and answers it as stored, read back by its new ID.
        /// </summary>
        public static ServerResponse Insert(string tabla, Func<object, object> convertir, List<string> campos, List<object> valores)
        {
            string sentencia = "INSERT INTO " + tabla + " (" + string.Join(", ", campos) + ") VALUES (" + string.Join(", ", campos.Select(c => "?")) + ")";
            lock (candado)
            {
                Ejecutar(sentencia, valores, true);
                return Consultar("SELECT * FROM " + tabla + " WHERE ID = (SELECT MAX(ID) FROM " + tabla + ")", convertir, null, null, true);
            }
        }

        /// <summary>
        /// Updates the row whose campoId equals id, or, without id, the value that stands for
        /// campoId in campos; answers the updated row. With neither, nothing is updated.
        /// </summary>
        public static ServerResponse Update(string tabla, Func<object, object> convertir, string campoId, List<string> campos, List<object> valores, object id = null, bool mostrarConsulta = true)
        {
            if (id == null && campos.IndexOf(campoId) >= 0) id = valores[campos.IndexOf(campoId)];
            if (id == null) return new ServerResponse();
            string sentencia = "UPDATE " + tabla + " SET " + string.Join(", ", campos.Select(c => c + " = ?")) + " WHERE " + campoId + " = ?";
            lock (candado)
            {
                Ejecutar(sentencia, valores.Concat(new object[] { id }).ToList(), mostrarConsulta);
                return GetOne(tabla, convertir, new List<string>() { campoId }, new List<object>() { id });
            }
        }

        public static void Delete(string tabla, string campoId, object id)
        {
            Ejecutar("DELETE FROM " + tabla + " WHERE " + campoId + " = ?", new List<object>() { id }, true);
        }

        /// <summary>
        /// "(c1 LIKE ? OR c2 LIKE ?)" with "%texto%" for each column; no condition for an empty
        /// text.
        /// </summary>
        public static AutoSearchResult GenerarStringDeBusqueda(List<string> campos, string texto)
        {
            AutoSearchResult resultado = new AutoSearchResult();
            if (string.IsNullOrWhiteSpace(texto)) return resultado;
            resultado.condicion = "(" + string.Join(" OR ", campos.Select(c => c + " LIKE ?")) + ")";
            resultado.valores = campos.Select(c => (object)("%" + texto.Trim() + "%")).ToList();
            return resultado;
        }

        /// <summary>
        /// The value to store for a date: an unset date (DateTime.MinValue, which Access
        /// refuses) is stored as NULL.
        /// </summary>
        public static object ToDateTime(DateTime fecha)
        {
            if (fecha == DateTime.MinValue) return DBNull.Value;
            return fecha;
        }

        private static OleDbCommand Comando(string sentencia, List<object> valores, bool mostrarConsulta)
        {
            if (mostrarConsulta) Console.WriteLine(sentencia);
            OleDbCommand comando = new OleDbCommand(sentencia, conextion.conexion);
            if (valores != null)
                for (int i = 0; i < valores.Count; i++)
                    comando.Parameters.AddWithValue("p" + i, valores[i] ?? DBNull.Value);
            return comando;
        }

        private static void Ejecutar(string sentencia, List<object> valores, bool mostrarConsulta)
        {
            lock (candado)
            {
                Comando(sentencia, valores, mostrarConsulta).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Converts every row, or with top only the rows of page top.pageNumber, and counts the
        /// pages that the whole result fills (at least 1).
        /// </summary>
        private static ServerResponse Consultar(string consulta, Func<object, object> convertir, List<object> valores, TopInformation top, bool mostrarConsulta)
        {
            ServerResponse respuesta = new ServerResponse();
            lock (candado)
            {
                using (OleDbDataReader lector = Comando(consulta, valores, mostrarConsulta).ExecuteReader())
                {
                    int fila = 0;
                    while (lector.Read())
                    {
                        if (top == null || (fila >= (top.pageNumber - 1) * top.pageSize && fila < top.pageNumber * top.pageSize))
                            respuesta.items.Add(convertir(lector));
                        fila++;
                    }
                    if (top != null) respuesta.PagesQuantity = Math.Max(1, (fila + top.pageSize - 1) / top.pageSize);
                }
            }
            return respuesta;
        }
    }
}
