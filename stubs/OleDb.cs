// Stand-in for System.Data.OleDb over the Access database engine, which exists on Windows only.
// It runs the same SQL on a SQLite file through Microsoft.Data.Sqlite and answers as the Access
// provider does where the controllers rely on it; only the members that Useful.Lib calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    /// <summary>
    /// Opens the connection string's Data Source as a SQLite database, without pooling; a file
    /// that does not exist is created from the .sql file of the same name beside it.
    /// </summary>
    public class OleDbConnection
    {
        private readonly string archivo;
        internal SqliteConnection sqlite;

        public OleDbConnection(string connectionString)
        {
            foreach (string parte in connectionString.Split(';'))
            {
                string[] claveValor = parte.Split('=', 2);
                if (claveValor.Length == 2 && claveValor[0].Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))
                    archivo = claveValor[1].Trim();
            }
        }

        public void Open()
        {
            bool nuevo = !File.Exists(archivo);
            sqlite = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = archivo, Pooling = false }.ToString());
            sqlite.Open();
            if (nuevo)
            {
                using SqliteCommand esquema = sqlite.CreateCommand();
                esquema.CommandText = File.ReadAllText(Path.ChangeExtension(archivo, ".sql"));
                esquema.ExecuteNonQuery();
            }
        }
    }

    public class OleDbParameterCollection
    {
        internal readonly List<object> valores = new List<object>();

        /// <summary>
        /// As with OLE DB, the name is ignored: values bind to the "?" placeholders in order.
        /// </summary>
        public void AddWithValue(string parameterName, object value)
        {
            valores.Add(value);
        }
    }

    public class OleDbCommand
    {
        private readonly string sql;
        private readonly OleDbConnection conexion;

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            sql = cmdText;
            conexion = connection;
        }

        public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

        /// <summary>
        /// Microsoft.Data.Sqlite binds by name, so each "?" outside a quoted literal becomes @pN.
        /// </summary>
        private SqliteCommand Preparar()
        {
            StringBuilder texto = new StringBuilder();
            bool enLiteral = false;
            int n = 0;
            foreach (char c in sql)
            {
                if (c == '\'') enLiteral = !enLiteral;
                if (c == '?' && !enLiteral) texto.Append("@p" + n++);
                else texto.Append(c);
            }
            SqliteCommand comando = conexion.sqlite.CreateCommand();
            comando.CommandText = texto.ToString();
            for (int i = 0; i < Parameters.valores.Count; i++)
                comando.Parameters.AddWithValue("@p" + i, Parameters.valores[i]);
            return comando;
        }

        public OleDbDataReader ExecuteReader()
        {
            return new OleDbDataReader(Preparar().ExecuteReader(), sql);
        }

        public int ExecuteNonQuery()
        {
            using SqliteCommand comando = Preparar();
            return comando.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Reads columns by name, as the Access provider does: without regard to case; a name that
    /// several result columns share is "Alias.Column" after its table's alias in the query; a
    /// DATETIME column comes back as DateTime and a BOOLEAN one as bool.
    /// </summary>
    public class OleDbDataReader : IDisposable
    {
        private static readonly Regex soloHora = new Regex(@"^\d{1,2}:\d{2}:\d{2}(\.\d+)?$");
        private static readonly DateTime diaCero = new DateTime(1899, 12, 30);
        private readonly SqliteDataReader lector;
        private readonly Dictionary<string, int> columnas = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private readonly string[] tipos;

        internal OleDbDataReader(SqliteDataReader lector, string sql)
        {
            this.lector = lector;
            Dictionary<string, string> alias = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (Match m in Regex.Matches(sql, @"(\w+)\s+as\s+(\w+)", RegexOptions.IgnoreCase))
                alias[m.Groups[1].Value] = m.Groups[2].Value;

            Dictionary<string, int> repetidos = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < lector.FieldCount; i++)
                repetidos[lector.GetName(i)] = repetidos.GetValueOrDefault(lector.GetName(i)) + 1;

            DataTable esquema = lector.FieldCount > 0 ? lector.GetSchemaTable() : null;
            tipos = new string[lector.FieldCount];
            for (int i = 0; i < lector.FieldCount; i++)
            {
                string nombre = lector.GetName(i);
                tipos[i] = lector.GetDataTypeName(i).ToUpperInvariant();
                if (repetidos[nombre] > 1)
                {
                    string tabla = esquema.Rows[i]["BaseTableName"] as string ?? "";
                    nombre = alias.GetValueOrDefault(tabla, tabla) + "." + nombre;
                }
                columnas.TryAdd(nombre, i);
            }
        }

        public bool Read()
        {
            return lector.Read();
        }

        public object this[string name]
        {
            get
            {
                if (!columnas.TryGetValue(name, out int i)) throw new IndexOutOfRangeException(name);
                object valor = lector.GetValue(i);
                if (valor is DBNull) return valor;
                if (tipos[i] == "BOOLEAN") return Convert.ToInt64(valor) != 0;
                if (tipos[i] == "DATETIME" && valor is string texto)
                {
                    // Access keeps a time alone on its day zero, and reads date text with the
                    // regional settings.
                    if (soloHora.IsMatch(texto)) return diaCero.Add(TimeSpan.Parse(texto, CultureInfo.InvariantCulture));
                    return DateTime.Parse(texto, CultureInfo.CurrentCulture);
                }
                return valor;
            }
        }

        public void Dispose()
        {
            lector.Dispose();
        }
    }
}
