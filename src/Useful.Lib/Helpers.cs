using System;
using System.IO;

namespace Useful.Lib
{
    /// <summary>
    /// A log the server keeps; nothing writes to it yet.
    /// </summary>
    public class TextLog
    {
    }

    public static class PathsStaticHelper
    {
        /// <summary>
        /// The images folder beside the program.
        /// </summary>
        public static string LossInteligenceImgPath = Path.Combine(AppContext.BaseDirectory, "images");
    }
}

namespace Useful.Lib.Deprecated
{
    /// <summary>
    /// The older connection type, kept for ServerApp.conn; nothing calls it.
    /// </summary>
    public class ConexionBaseDeDatos
    {
    }
}
