/*
 * Maps the Personas table to Person objects and back through BaseController. Dic names each
 * column, and ConvertirDeReaderAClase builds a Person from one OleDbDataReader row. Save and
 * Update send the non-ID columns from GetCamposList, paired by position with the item's values.
 * The joined read in EventoNumerosController names these same columns as literal strings, so a
 * rename here must be repeated there.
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
    public static class PersonController
    {
        public static string NombreDeTablaEnDB = "Personas";
        public enum Campos
        {
            ID,
            Documento,
            NombreApellido,
            Telefono,
            DireccionEmail,
            Origen,
            Sex,
            Nacimiento
        }

        /// <summary>
        /// The order of entries fixes the column order for GetCamposList, and the value lists in
        /// Save and Update follow that same order.
        /// </summary>
        public static Dictionary<Campos, String> Dic = new Dictionary<Campos, string>()
        {
            {Campos.ID                  , "ID"},
            {Campos.Documento   , "Documento"},
            {Campos.NombreApellido           , "NombreApellido"},
            {Campos.Telefono      , "Telefono"},
            {Campos.DireccionEmail        , "DireccionEmail"},
            {Campos.Origen            , "Origen"},
            {Campos.Sex          , "Sex"},
            {Campos.Nacimiento         , "Nacimiento"}
        };
        /// <summary>
        /// ID and Documento are parsed strictly and throw on empty or non-numeric text; text
        /// columns are copied as ToString returns them, and only a failed birth-date parse is
        /// tolerated.
        /// </summary>
        public static object ConvertirDeReaderAClase(object reader)
        {
            Person r = new Person();
            var _reader = reader as OleDbDataReader;

      
            r.ID = int.Parse(_reader[ Dic[Campos.ID] ].ToString());
            
            
            r.NroDoc = int.Parse(_reader[ Dic[Campos.Documento]].ToString());
            
            r.NombreApellido =( _reader[ Dic[Campos.NombreApellido]].ToString());
            
            r.Telefono =( _reader[Dic[Campos.Telefono]].ToString());
            
            r.Email =( _reader[Dic[Campos.DireccionEmail]].ToString());
            
            r.Origen =( _reader[Dic[Campos.Origen]].ToString());
            
            r.Sexo =( _reader[Dic[Campos.Sex]].ToString());
            try
            {
                // An empty birth date is skipped; otherwise the text must match day/month/year
                // with a one- or two-digit hour and two-digit minutes and seconds, or the catch
                // leaves Nacimiento at its default.
                if (_reader[Dic[Campos.Nacimiento]].ToString()!="")
                {
                    r.Nacimiento =
                        DateTime.ParseExact(_reader[Dic[Campos.Nacimiento]].ToString(), "dd/MM/yyyy H:mm:ss",
                            null);
                }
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


        public static List<Person> GetONe(string IdEnBaseDeDatos)
        {
            return
                BaseController.GetOne(NombreDeTablaEnDB, ConvertirDeReaderAClase, new List<string>(),
                    new List<object>() {IdEnBaseDeDatos}).items
                    .Cast<Person>().ToList();
        }

        /// <summary>
        /// Every column except ID, in Dic order; the key is never written as a value and is passed
        /// separately to Update.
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
        /// Values follow the GetCamposList order; the birth date is sent as the current culture's
        /// short date string, with no time part.
        /// </summary>
        public static List<Person> Save(Person item)
        {
            return
                BaseController.Insert(NombreDeTablaEnDB, ConvertirDeReaderAClase,
                        PersonController.GetCamposList(),
                        new List<object>()
                        {
                            item.NroDoc,
                            item.NombreApellido,
                            item.Telefono,
                            item.Email,
                            item.Origen,
                            item.Sexo,
                            item.Nacimiento.ToShortDateString()
                        }).items

                    .Cast<Person>().ToList();
        }


        /// <summary>
        /// Uses the same value order as Save and finds the row by the ID column and item.ID.
        /// </summary>
        public static List<Person> Update(Person item)
        {
            return
                BaseController.Update(NombreDeTablaEnDB, ConvertirDeReaderAClase, PersonController.Dic[Campos.ID],
                        PersonController.GetCamposList(),
                        new List<object>()
                        {
                            item.NroDoc,
                            item.NombreApellido,
                            item.Telefono,
                            item.Email,
                            item.Origen,
                            item.Sexo,
                            item.Nacimiento.ToShortDateString()
                        },
                        item.ID, false).items
                    .Cast<Person>().ToList();
        }
        /// <summary>
        /// Cast throws if the response holds anything other than Person items.
        /// </summary>
        public static List<Person> ToList(ServerResponse response)
        {
            return response.items.Cast<Person>().ToList();
        }
    }
}
