/*
 * Maps the Categorias table to Category objects, handing BaseController the table name, column
 * names and a row converter for reads, inserts and updates. Dic gives the column name for each
 * Campos value, and both the converter and the write methods build their column lists from it, so
 * a renamed column needs a change only in Dic. Each method turns the items of the returned
 * ServerResponse into a typed Category list.
 */
using Talrolor.Classes;
using Talrolor.Classes.models;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using Useful.Lib.Classes;
using Useful.Lib.Classes.Controllers;

namespace Talrolor.Controllers
{
    public static class CategoryController
    {

        public static string NombreDeTablaEnDB = "Categorias";

        public enum Campos
        {
            ID,
            Descripcion
        }

        #region Diccionario Conexion DB
        public static Dictionary<Campos, string> Dic = new Dictionary<Campos, string>
        {
            {Campos.ID,"ID"},
            {Campos.Descripcion, "Descripcion"}
        };
        #endregion

        #region Convertidor y compilador de Query y objetos
        /// <summary>
        /// The reader comes in as object to fit the converter delegate BaseController takes. It
        /// must be an OleDbDataReader on a current row, because anything else leaves reader2 null
        /// and the next line throws. ID must also parse as an int.
        /// </summary>
        public static object ConvertirDeReaderAClase(object reader)
        {
            Category category = new Category();

            OleDbDataReader reader2 = reader as OleDbDataReader;

            category.ID = int.Parse(reader2[Dic[Campos.ID]].ToString());
            category.Description = reader2[Dic[Campos.Descripcion]].ToString();

            return category;
        }

        #endregion

        #region METODOS PUBLICOS DEL CONTROLADOR 
        #region Get one y get All
        public static ServerResponse GetAll(string where = "", AutoSearchResult auBusqueda = null, TopInformation TopInformation = null)
        {
            var restemp = BaseController.GetAll(NombreDeTablaEnDB, ConvertirDeReaderAClase, auBusqueda, TopInformation, where);

            return restemp;
        }
        public static List<Category> GetONe(string IdEnBaseDeDatos)
        {
            var restemp = BaseController.GetOne(NombreDeTablaEnDB, ConvertirDeReaderAClase, new List<string>() { }, new List<object>() { IdEnBaseDeDatos });

            // Cast<Category> throws if any item produced is not a Category.
            var resultado = restemp.items.Cast<Category>().ToList();

            return resultado;
        }
        #endregion

        /// <summary>
        /// Collects every column name in Dic except "ID", in Dic's enumeration order, so for this
        /// table the list holds only Descripcion. Save and Update pair it by position with their
        /// value lists, so lengths and order must match.
        /// </summary>
        public static List<string> GetCamposList()
        {
            var noid = new List<string>();

            foreach (var v in Dic) if (v.Value != "ID") noid.Add(v.Value);

            return noid;

        }

      

        #region Save, Update y Delete de la DB
        public static List<Category> Save(Category item)
        {
            // The ID column is left out, so the insert writes only Descripcion.
            var restemp = BaseController.Insert(NombreDeTablaEnDB, ConvertirDeReaderAClase, GetCamposList(), new List<object>() { item.Description });

            return restemp.items.Cast<Category>().ToList();
        }

        public static List<Category> Update(Category item)
        {
            // The values list holds only Descripcion; the row is matched by item.ID.
            var restemp = BaseController.Update(NombreDeTablaEnDB, ConvertirDeReaderAClase, Dic[Campos.ID], GetCamposList(), new List<object>() { item.Description }, item.ID);

            return restemp.items.Cast<Category>().ToList();
        }
        #endregion

        public static List<Category> ToList(ServerResponse response)
        {
            return response.items.Cast<Category>().ToList();
        }

        #endregion
    }
}
