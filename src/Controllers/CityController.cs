/*
 * Maps the Ciudades table to City objects for BaseController reads, inserts and updates. The
 * column names in Dic are used both to read rows and to list the columns written. Unlike the
 * category table, the key column cod, read into CodigoPostal, is also a value the caller supplies
 * on insert. Results come back in a ServerResponse whose items are cast to City.
 */
using Talrolor.Classes;
using Talrolor.Classes.models;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using Useful.Lib.Classes;
using Useful.Lib.Classes.Controllers;

namespace Talrolor.Controllers
{
    public static class CityController
    {

        public static string NombreDeTablaEnDB = "Ciudades";

        public enum Campos
        {
            cod,
            cod_descripcion,
            pcia_descripcion
        }

        #region Diccionario Conexion DB
        public static Dictionary<Campos, string> Dic = new Dictionary<Campos, string>
        {
            {Campos.cod,"cod"},
            {Campos.cod_descripcion, "cod_descripcion"},
            {Campos.pcia_descripcion, "pcia_descripcion"}
        };
        #endregion

        #region Convertidor y compilador de Query y objetos
        /// <summary>
        /// The reader must be an OleDbDataReader on a current row, and cod must parse as an int.
        /// Both text columns are trimmed, so values padded in the table come back without leading
        /// or trailing spaces.
        /// </summary>
        public static object ConvertirDeReaderAClase(object reader)
        {
            City city = new City();

            OleDbDataReader reader2 = reader as OleDbDataReader;

            city.CodigoPostal = int.Parse(reader2[Dic[Campos.cod]].ToString());
            city.Nombre = reader2[Dic[Campos.cod_descripcion]].ToString().Trim();
            city.Provincia = reader2[Dic[Campos.pcia_descripcion]].ToString().Trim();

            return city;
        }

        #endregion

        #region METODOS PUBLICOS DEL CONTROLADOR 
        #region Get one y get All
        public static ServerResponse GetAll(string where = "", AutoSearchResult auBusqueda = null, TopInformation TopInformation = null)
        {
            var restemp = BaseController.GetAll(NombreDeTablaEnDB, ConvertirDeReaderAClase, auBusqueda, TopInformation, where);

            return restemp;
        }
        public static List<City> GetONe(string IdEnBaseDeDatos)
        {
            // Unlike the category lookup, this passes all three column names along with the single
            // id value.
            var restemp = BaseController.GetOne(NombreDeTablaEnDB, ConvertirDeReaderAClase,new List<string>() { Dic[Campos.cod], Dic[Campos.cod_descripcion], Dic[Campos.pcia_descripcion] }, new List<object>() { IdEnBaseDeDatos });

            var resultado = restemp.items.Cast<City>().ToList();

            return resultado;
        }
        #endregion

        /// <summary>
        /// No column here is named "ID", so the filter keeps all three names: cod, cod_descripcion
        /// and pcia_descripcion. These line up with the three values Save and Update pass, in that
        /// order.
        /// </summary>
        public static List<string> GetCamposList()
        {
            var noid = new List<string>();

            foreach (var v in Dic) if (v.Value != "ID") noid.Add(v.Value);

            return noid;

        }

      

        #region Save, Update y Delete de la DB
        public static List<City> Save(City item)
        {
            var restemp = BaseController.Insert(NombreDeTablaEnDB, ConvertirDeReaderAClase, GetCamposList(), new List<object>() { item.CodigoPostal, item.Nombre,item.Provincia });

            return restemp.items.Cast<City>().ToList();
        }

        public static List<City> Update(City item)
        {
            // cod is passed as the key column name, and CodigoPostal is also first in the value
            // list, matching the column order from GetCamposList.
            var restemp = BaseController.Update(NombreDeTablaEnDB, ConvertirDeReaderAClase, Dic[Campos.cod], GetCamposList(), new List<object>() { item.CodigoPostal, item.Nombre, item.Provincia });

            return restemp.items.Cast<City>().ToList();
        }
        #endregion

        public static List<City> ToList(ServerResponse response)
        {
            return response.items.Cast<City>().ToList();
        }

        #endregion
    }

   
}
