/*
 * Maps the Parciales table, where each row ties a time check to an EventoNumeros row, to Parcial
 * objects and back through BaseController. Reads turn each OleDbDataReader row into a Parcial with
 * ConvertirDeReaderAClase. Writes pair the non-ID column names from GetCamposList by position with
 * the values listed in Save or Update.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using Talrolor.Classes.models;
using Useful.Lib.Classes;
using Useful.Lib.Classes.Controllers;

namespace Talrolor.Controllers
{
    public static class PartialController
    {
        public static string NombreDeTablaEnDB = "Parciales";
        public enum Campos
        {
            ID,
            Fk_EventoNumero,
            TiempoCheck
        }

        public static Dictionary<Campos, String> Dic = new Dictionary<Campos, string>()
        {
            {Campos.ID                  , "ID"},
            {Campos.Fk_EventoNumero   , "Fk_EventoNumero"},
            {Campos.TiempoCheck           , "TiempoCheck"}
        };

        public static object ConvertirDeReaderAClase(object reader)
        {
            Parcial r = new Parcial();
            var _reader = reader as OleDbDataReader;

      
            // ID and the foreign key are parsed strictly, so an empty or non-numeric value throws
            // and stops the conversion of that row.
            r.ID = int.Parse(_reader[Dic[Campos.ID]].ToString());
            
            
            r.Fk_EventoNumero = int.Parse(_reader[Dic[Campos.Fk_EventoNumero]].ToString());
            
            try
            {
                // Only the text after the first space is parsed as the time; a missing or
                // malformed part is caught and leaves TiempoCheck at zero.
                var srp = _reader["TiempoCheck"].ToString().Split(' ');
                r.TiempoCheck = TimeSpan.Parse(srp[1]);
            }
            catch (Exception e)
            {
            }


            return r;
        }

        public static ServerResponse GetAll(string where = "", AutoSearchResult auBusqueda = null,
            TopInformation TopInformation = null)
        {
            var serverResponse = BaseController.GetAll(NombreDeTablaEnDB, ConvertirDeReaderAClase, auBusqueda,
                TopInformation, where, false);

            return serverResponse;
        }


        public static List<Parcial> GetONe(string IdEnBaseDeDatos)
        {
            return
                BaseController.GetOne(NombreDeTablaEnDB, ConvertirDeReaderAClase, new List<string>(),
                    new List<object>() {IdEnBaseDeDatos}).items
                    .Cast<Parcial>().ToList();
        }

        /// <summary>
        /// Yields Fk_EventoNumero and TiempoCheck in dictionary order, and the value lists in Save
        /// and Update must keep that order.
        /// </summary>
        public static List<string> GetCamposList()
        {
            List<string> camposList = new List<string>();

            foreach (var campo in Dic)
                if (campo.Value != "ID")
                    camposList.Add(campo.Value);

            return camposList;
        }

        /// <summary>
        /// TiempoCheck is written in TimeSpan's default format, so 1 min 30 s becomes "00:01:30"
        /// and a span with days becomes, for example, "1.02:00:00".
        /// </summary>
        public static List<Parcial> Save(Parcial item)
        {
            return
                BaseController.Insert(NombreDeTablaEnDB, ConvertirDeReaderAClase,
                        PartialController.GetCamposList(),
                        new List<object>()
                        {
                            item.Fk_EventoNumero,
                            item.TiempoCheck.ToString()
                        }).items

                    .Cast<Parcial>().ToList();
        }


        /// <summary>
        /// Rewrites both non-key columns of the row whose ID equals item.ID.
        /// </summary>
        public static List<Parcial> Update(Parcial item)
        {
            return
                BaseController.Update(NombreDeTablaEnDB, ConvertirDeReaderAClase, PartialController.Dic[Campos.ID],
                        PartialController.GetCamposList(),
                        new List<object>()
                        {
                            item.Fk_EventoNumero,
                            item.TiempoCheck.ToString()
                        },
                        item.ID, false).items
                    .Cast<Parcial>().ToList();
        }


        /// <summary>
        /// Cast throws if the response holds anything other than Parcial items.
        /// </summary>
        public static List<Parcial> ToList(ServerResponse response)
        {
            return response.items.Cast<Parcial>().ToList();
        }
    }
}
