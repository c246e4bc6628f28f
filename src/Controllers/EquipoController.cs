/*
 * Maps rows of the Equipo table to Equipo objects and back, and hands all SQL work to
 * BaseController. Reads pass ConvertirDeReaderAClase as the converter for each row. Writes pass
 * the column names from GetCamposList, with a value list in the same order. Dic is the one source
 * of column names in both directions.
 */
using Talrolor.Classes.models;
using System.Collections.Generic;
using System.Linq;
using System.Data.OleDb;
using Useful.Lib.Classes;
using Useful.Lib.Classes.Controllers;

namespace Talrolor.Controllers
{
    public static class EquipoController
    {
        public static string NombreDeTablaEnDB = "Equipo";
        public enum Campos { ID, 
		Descripcion
        }

        /// <summary>
        /// Column names used for reading and writing. GetCamposList follows this order, so the
        /// value lists in Save and Update must follow it too.
        /// </summary>
        public static Dictionary<Campos, string> Dic = new Dictionary<Campos, string>
        {
            {Campos.ID , "ID"},			
            {Campos.Descripcion, "Descripcion"}   
        };

        #region Conversion de Tipos
        public static object ConvertirDeReaderAClase(object reader)
        {
            var r = new Equipo();
            var dr = reader as OleDbDataReader;

            // ID must hold integer text or int.Parse throws. A null Descripcion becomes an empty
            // string, because DBNull's text is empty.
            r.ID = int.Parse(dr[Dic[Campos.ID]].ToString());
            r.Descripcion = dr[Dic[Campos.Descripcion]].ToString();
            
            return r;
        }

        #endregion
        public static ServerResponse GetAll(string where = "", AutoSearchResult auBusqueda = null, TopInformation TopInformation = null)
        {
            var x = BaseController.GetAll(NombreDeTablaEnDB, ConvertirDeReaderAClase, auBusqueda, TopInformation, where);

            return x;
        }



        /// <summary>
        /// The id travels as the only value, with an empty column list. The result is cast to
        /// Equipo, so it depends on the converter above.
        /// </summary>
        public static List<Equipo> GetONe(string IdEnBaseDeDatos)
        {
            var lista2 = BaseController.GetOne(NombreDeTablaEnDB, ConvertirDeReaderAClase, new List<string>(), new List<object> { IdEnBaseDeDatos }).items.Cast<Equipo>().ToList();  
            return lista2;
        }


        #region Save
        public static List<string> GetCamposList()
        {
            var camposList = new List<string>();
            foreach (var campo in Dic)
            {
                // Skips the column whose name is "ID", so Descripcion is the only column written.
                if (campo.Value != Campos.ID.ToString())
                {
                    camposList.Add(campo.Value);
                }
            }

            return camposList;
        }

        public static List<Equipo> Save(Equipo item)
        {
            var lista = BaseController.Insert(NombreDeTablaEnDB, ConvertirDeReaderAClase, GetCamposList(), new List<object>
                {
							
                    item.Descripcion
                }).items.Cast<Equipo>().ToList();
            return lista;
        }


        #endregion

        #region Update
        public static List<Equipo> Update(Equipo item)
        {
            var lista = BaseController.Update(NombreDeTablaEnDB, ConvertirDeReaderAClase, Dic[Campos.ID], GetCamposList(), new List<object>
                {
							
                    item.Descripcion
                }, item.ID).items.Cast<Equipo>().ToList(); 
            return lista;
        }


        #endregion


        public static List<Equipo> ToList(ServerResponse response)
        {
            return response.items.Cast<Equipo>().ToList();
        }


    }
}
