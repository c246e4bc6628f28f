using System.Data.OleDb;

namespace Useful.Lib.Classes
{
    /// <summary>
    /// The connection to the Access file at raiz. Only one built with true holds a connection.
    /// </summary>
    public class DBFConnection
    {
        public static string raiz = "";
        public OleDbConnection conexion;

        public DBFConnection(bool conectar)
        {
            if (conectar)
                conexion = new OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + raiz);
        }

        public void Open()
        {
            conexion.Open();
        }
    }
}
