/*
 * Reads and writes rows of Evento_Kms, each linked to an event through Fk_Evento, through
 * BaseController. ConvertirDeReaderAClase turns a reader row into EventoKms. It parses three dates
 * with a fixed invariant format and takes Tiempo from the time part of its text. Any of these that
 * fails is logged to the console and keeps its default. Save and Update send the non-ID columns
 * from GetCamposList, with values in the same order as Dic.
 */
using Talrolor.Classes.models;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using Useful.Lib.Classes;
using Useful.Lib.Classes.Controllers;

namespace Talrolor.Controllers
{
    public static class EventoKmController
    {
        public static string NombreDeTablaEnDB = "Evento_Kms";
        public enum Campos
        {
            ID,
            Fk_Evento,
            KM,
            Tiempo,
            FechaInicio,
            FechaFin,
            FinEstimado,
            KmStatus,
        }

        public static Dictionary<Campos, string> Dic = new Dictionary<Campos, string>
        {
            {Campos.ID , "ID"},			
            {Campos.Fk_Evento , "Fk_Evento"},			
            {Campos.KM , "KM"},			
            {Campos.Tiempo , "Tiempo"},			
            {Campos.FechaInicio , "FechaInicio"},			
            {Campos.FechaFin , "FechaFin"},
            {Campos.FinEstimado , "FinEstimado"},
            {Campos.KmStatus , "KmStatus"}
        };

        #region Conversion de Tipos
        public static object ConvertirDeReaderAClase(object reader)
        {
            var r = new EventoKms();
            var dr = reader as OleDbDataReader;

            // These four fields must hold integer text, or int.Parse throws and the row is not
            // converted. Unlike the dates, they have no fallback.
            r.ID = int.Parse(dr[Dic[Campos.ID]].ToString());
            r.FK_Evento = int.Parse(dr[Dic[Campos.Fk_Evento]].ToString());
            r.KM = int.Parse(dr[Dic[Campos.KM]].ToString());
            r.KmStatus = int.Parse(dr[Dic[Campos.KmStatus]].ToString());
            try
            {
                // The format is day first, and the H:m:s part accepts one or two digits each, so
                // both 9:05:00 and 9:5:0 parse. The invariant culture makes the parse independent
                // of the machine's regional settings.
                r.FechaInicio = DateTime.ParseExact(dr[Dic[Campos.FechaInicio]].ToString(), "dd/MM/yyyy H:m:s", System.Globalization.CultureInfo.InvariantCulture);
            }
#pragma warning disable CS0168 // The variable 'e' is declared but never used
            catch (Exception e)
#pragma warning restore CS0168 // The variable 'e' is declared but never used
            {
                Console.WriteLine("no pudo leer inicio");
                
            }
            try
            {
                // Only this value is trimmed before parsing, so surrounding spaces are tolerated
                // here but not in the other two dates.
                r.FinEstimado = DateTime.ParseExact(dr[Dic[Campos.FinEstimado]].ToString().Trim(), "dd/MM/yyyy H:m:s", System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                Console.WriteLine("no pudo leer estimado \n " + e.Message + "\n" + dr[Dic[Campos.FinEstimado]].ToString());
            }
            try
            {
                r.FechaFin = DateTime.ParseExact(dr[Dic[Campos.FechaFin]].ToString(), "dd/MM/yyyy H:m:s", System.Globalization.CultureInfo.InvariantCulture);
            }
#pragma warning disable CS0168 // The variable 'e' is declared but never used
            catch (Exception e)
#pragma warning restore CS0168 // The variable 'e' is declared but never used
            {
                Console.WriteLine("no pudo leer fin");                
            }
            try
            {
                // Tiempo's text is expected to be a date and a time separated by a space. For
                // "<date> 1:15:00", arr[1] is "1:15:00", which gives a span of 1 hour 15 minutes.
                // Text without a space makes arr[1] throw, and the catch logs it.
                var arr = dr[Dic[Campos.Tiempo]].ToString().Split(' ');
                r.Tiempo = TimeSpan.Parse(arr[1]);
            }
            catch (Exception e)
            {
                Console.WriteLine("no se pudo leer el tiempo ");
            }
            return r;
        }

        #endregion
        public static ServerResponse GetAll(string where = "", AutoSearchResult auBusqueda = null, TopInformation TopInformation = null)
        {
            var x = BaseController.GetAll(NombreDeTablaEnDB, ConvertirDeReaderAClase, auBusqueda, TopInformation, where);

            return x;
        }



        public static List<EventoKms> GetONe(string IdEnBaseDeDatos)
        {
            // Sends the id as the only value with an empty column list, and casts the result to
            // EventoKms.
            var lista2 = BaseController.GetOne(NombreDeTablaEnDB, ConvertirDeReaderAClase, new List<string>(), new List<object> { IdEnBaseDeDatos }).items.Cast<EventoKms>().ToList();  
            return lista2;
        }


        #region Save
        public static List<string> GetCamposList()
        {
            var camposList = new List<string>();
            foreach (var campo in Dic)
            {
                // Drops the column named "ID", which leaves seven columns.
                if (campo.Value != Campos.ID.ToString())
                {
                    camposList.Add(campo.Value);
                }
            }

            return camposList;
        }

        public static List<EventoKms> Save(EventoKms item)
        {
            // Values follow the GetCamposList order: Fk_Evento, KM, Tiempo, FechaInicio, FechaFin,
            // FinEstimado, KmStatus. Tiempo is written as the TimeSpan's text, which the converter
            // reads back by splitting on a space.
            var lista = BaseController.Insert(NombreDeTablaEnDB, ConvertirDeReaderAClase, GetCamposList(), new List<object>
                {
							
                    item.FK_Evento,
                    item.KM,
                     item.Tiempo.ToString(),
                    BaseController.ToDateTime(item.FechaInicio),
                    BaseController.ToDateTime(item.FechaFin),
                    BaseController.ToDateTime(item.FinEstimado),
                    item.KmStatus
                }).items.Cast<EventoKms>().ToList();
            return lista;
        }


        #endregion

        #region Update
        public static List<EventoKms> Update(EventoKms item)
        {
            // Uses the same value order as Save, with item.ID passed as the key for the ID column.
            var lista = BaseController.Update(NombreDeTablaEnDB, ConvertirDeReaderAClase, Dic[Campos.ID], GetCamposList(), new List<object>
                {
							
                    item.FK_Evento,
                    item.KM,
                    item.Tiempo.ToString(),
                    BaseController.ToDateTime(item.FechaInicio),
                    BaseController.ToDateTime(item.FechaFin),
                    BaseController.ToDateTime(item.FinEstimado),
                    item.KmStatus
                }, item.ID).items.Cast<EventoKms>().ToList(); 
            return lista;
        }


        #endregion


        public static List<EventoKms> ToList(ServerResponse response)
        {
            return response.items.Cast<EventoKms>().ToList();
        }


    }
}
