/*
 * Reads and writes rows of the Evento table through BaseController, either alone or joined with
 * Ciudades. Two converters turn a reader row into an object: one for the plain table, and one for
 * the join, which also builds a City and pairs it with the event in an EventoWrapper. Save and
 * Update send the non-ID columns from GetCamposList, with values listed in the same order as Dic.
 * Dates are written through BaseController.ToDateTime, except Fecha_Inicio, which is stored as
 * text and read back with TryParse.
 */
using Talrolor.Classes.models;
using Talrolor.Classes.wrappers;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using Useful.Lib.Classes;
using Useful.Lib.Classes.Controllers;

namespace Talrolor.Controllers
{
    public static class EventoController
    {
        public static string NombreDeTablaEnDB = "Evento";
        public enum Campos
        {
            ID,
            Fecha,
            Descripcion,
            CodigoPostal,
            Fecha_Fin,
            Abierto,
            Fecha_Inicio,
            CurrentNumero,
            Origen
        }

        /// <summary>
        /// The entries after ID set the order of the value lists in Save and Update. Adding a
        /// column means adding it here, in both converters, and at the same position in both lists.
        /// </summary>
        public static Dictionary<Campos, string> Dic = new Dictionary<Campos, string>
        {
            {Campos.ID , "ID"},			
            {Campos.Fecha , "Fecha"},			
            {Campos.Descripcion, "Descripcion"},
            {Campos.CodigoPostal, "CodigoPostal"},
            {Campos.Fecha_Fin, "Fecha_Fin"},
            {Campos.Abierto, "Abierto"},
            {Campos.Fecha_Inicio, "Fecha_Inicio"},
            {Campos.CurrentNumero, "CurrentNumero"},
            {Campos.Origen, "Origen"}
        };

        #region Conversion de Tipos
        /// <summary>
        /// Convierte una llamada de la DB al tipo de datos deseado.
        /// </summary>
        public static object ConvertirDeReaderAClaseWrapped(object reader)
        {
            // Fills one Evento from the E.* columns and one City from the C.* columns of the join
            // built in GetAllWrapped.
            EventoWrapper wrapper = new EventoWrapper();
            var item = new Evento();

            var dr = reader as OleDbDataReader;
            // The key is read by the qualified name E.ID rather than through Dic, because the join
            // in GetAllWrapped aliases Evento as E.
            item.ID = int.Parse(dr["E.ID"].ToString());
            item.Descripcion = dr[Dic[Campos.Descripcion]].ToString();
            item.CodigoPostal = int.Parse(dr[Dic[Campos.CodigoPostal]].ToString());
            item.Abierto = bool.Parse(dr[Dic[Campos.Abierto]].ToString());
            item.CurrentNumero = int.Parse(dr[Dic[Campos.CurrentNumero]].ToString());
            item.Origen = dr[Dic[Campos.Origen]].ToString();
            try
            {
                // An empty Fecha keeps its default. Text that does not match the day-first format,
                // read in the current culture, is swallowed by the catch and also keeps the
                // default.
                if (dr[Dic[Campos.Fecha]].ToString() != "")
                {
                    item.Fecha = DateTime.ParseExact(dr[Dic[Campos.Fecha]].ToString(), "dd/MM/yyyy H:mm:ss", null);
                }
            }
            catch (Exception e)
            {
            }

            try
            {
                if (dr[Dic[Campos.Fecha_Fin]].ToString() != "")
                {
                    item.FechaFin = DateTime.ParseExact(dr[Dic[Campos.Fecha_Fin]].ToString(), "dd/MM/yyyy H:mm:ss", null);
                }
            }
#pragma warning disable CS0168 // The variable 'e' is declared but never used
            catch (Exception e)
#pragma warning restore CS0168 // The variable 'e' is declared but never used
            {
            }
            // Fecha_Inicio holds FechaInicio's ToString text, so it is read back in the same
            // regional format; an empty or unparseable value leaves the default.
            DateTime fechaInicio;
            if (DateTime.TryParse(dr[Dic[Campos.Fecha_Inicio]].ToString(), out fechaInicio)) item.FechaInicio = fechaInicio;

            City c = new City();
            // Under the LEFT JOIN, an event with no matching city has empty city columns. TryParse
            // then leaves the postal code at 0, and Nombre and Provincia get empty strings.
            if(dr["cod"].ToString() != null)
            {
                int i = 0;
                int.TryParse(dr["cod"].ToString(), out i);
                c.CodigoPostal = i;
            }
            if (dr["cod_descripcion"].ToString() != null)
            {
                c.Nombre = dr["cod_descripcion"].ToString();
            }
            if (dr["pcia_descripcion"].ToString() != null)
            {
                c.Provincia = dr["pcia_descripcion"].ToString();
            }
            wrapper.City = c;
            wrapper.Evento = item;
            return wrapper;
                
        }



        /// <summary>
        /// Convierte una llamada de la DB al tipo de datos deseado.
        /// </summary>
        public static object ConvertirDeReaderAClase(object reader)
        {
            // Reads one row of the Evento table alone. ID, CodigoPostal and CurrentNumero must be
            // integers and Abierto a boolean string, or the parse throws; the dates may be empty
            // or invalid and are then skipped.
            var item = new Evento();
            
            var dr = reader as OleDbDataReader;
            item.ID = int.Parse(dr[Dic[Campos.ID]].ToString());
            try
            {
                if (dr[Dic[Campos.Fecha]].ToString() != "")
                {
                    item.Fecha = DateTime.ParseExact(dr[Dic[Campos.Fecha]].ToString(), "dd/MM/yyyy H:mm:ss", null);
                }
            }
            catch (Exception e)
            {
            }

            try
            {
                if (dr[Dic[Campos.Fecha_Fin]].ToString() != "")
                {
                    item.FechaFin = DateTime.ParseExact(dr[Dic[Campos.Fecha_Fin]].ToString(), "dd/MM/yyyy H:mm:ss", null);
                }
            }
#pragma warning disable CS0168 // The variable 'e' is declared but never used
            catch (Exception e)
#pragma warning restore CS0168 // The variable 'e' is declared but never used
            {
            }
            // Fecha_Inicio holds FechaInicio's ToString text, so it is read back in the same
            // regional format; an empty or unparseable value leaves the default.
            DateTime fechaInicio;
            if (DateTime.TryParse(dr[Dic[Campos.Fecha_Inicio]].ToString(), out fechaInicio)) item.FechaInicio = fechaInicio;
            item.Descripcion = dr[Dic[Campos.Descripcion]].ToString();
            item.CodigoPostal = int.Parse(dr[Dic[Campos.CodigoPostal]].ToString());
            item.CurrentNumero = int.Parse(dr[Dic[Campos.CurrentNumero]].ToString());
            item.Origen = dr[Dic[Campos.Origen]].ToString();
            item.Abierto = bool.Parse(dr[Dic[Campos.Abierto]].ToString());
            return item;               
        }

        #endregion
        public static ServerResponse GetAll(string where = "", AutoSearchResult auBusqueda = null, TopInformation TopInformation = null)
        {
            // Uses the plain converter, so the items are Evento objects only. Callers that need
            // the city use GetAllWrapped and ToListWrapped.
            var x = BaseController.GetAll(NombreDeTablaEnDB, ConvertirDeReaderAClase, auBusqueda, TopInformation, where);

            return x;
        }



        public static List<Evento> GetONe(string IdEnBaseDeDatos)
        {
            // Sends an empty column list with the id as the only value, and casts the result to
            // Evento.
            var lista2 = BaseController.GetOne(NombreDeTablaEnDB, ConvertirDeReaderAClase, new List<string>(), new List<object> { IdEnBaseDeDatos }).items.Cast<Evento>().ToList();  
            return lista2;
        }


        #region Save
        public static List<string> GetCamposList()
        {
            var camposList = new List<string>();
            foreach (var campo in Dic)
            {
                // Drops the column named "ID", which leaves eight columns for insert and update.
                if (campo.Value != Campos.ID.ToString())
                {
                    camposList.Add(campo.Value);
                }
            }

            return camposList;
        }

        public static List<Evento> Save(Evento item)
        {
            // Every new event starts with CurrentNumero 1, whatever the caller set.
            item.CurrentNumero = 1;
            // Values must follow the GetCamposList order: Fecha, Descripcion, CodigoPostal,
            // Fecha_Fin, Abierto, Fecha_Inicio, CurrentNumero, Origen.
            var lista = BaseController.Insert(NombreDeTablaEnDB, ConvertirDeReaderAClase, GetCamposList(), new List<object>
                {
							BaseController.ToDateTime(item.Fecha),
                    item.Descripcion,
                    item.CodigoPostal,
                    BaseController.ToDateTime(item.FechaFin),
                    item.Abierto,
                    item.FechaInicio.ToString(),
                    item.CurrentNumero,
                    item.Origen
                }).items.Cast<Evento>().ToList();
            return lista;
        }


        #endregion

        #region Update
        public static List<Evento> Update(Evento item)
        {
            // Uses the same value order as Save, with item.ID passed as the key for the ID column.
            // CurrentNumero is written as it stands on item.
            var lista = BaseController.Update(NombreDeTablaEnDB, ConvertirDeReaderAClase, Dic[Campos.ID], GetCamposList(), new List<object>
                {
							BaseController.ToDateTime(item.Fecha),
                    item.Descripcion,
                    item.CodigoPostal,
                    BaseController.ToDateTime(item.FechaFin),
                    item.Abierto,
                    item.FechaInicio.ToString(),
                    item.CurrentNumero,
                    item.Origen
                }, item.ID).items.Cast<Evento>().ToList(); 
            return lista;
        }


        #endregion


        public static List<Evento> ToList(ServerResponse response)
        {
            return response.items.Cast<Evento>().ToList();
        }


        /// <summary>
        /// Only valid for responses from GetAllWrapped. Items from GetAll are Evento, not
        /// EventoWrapper, so the cast would throw while building the list.
        /// </summary>
        public static List<EventoWrapper> ToListWrapped(ServerResponse response)
        {
            return response.items.Cast<EventoWrapper>().ToList();
        }
        public static ServerResponse GetAllWrapped(string where = "", AutoSearchResult auBusqueda = null, TopInformation TopInformation = null)
        {
            // Ciudades is joined on its cod column against the event's CodigoPostal. The E and C
            // aliases match the names the wrapped converter reads.
            string query = "SELECT E.*, C.* FROM (Evento as E) LEFT JOIN Ciudades as C On C.cod = E.CodigoPostal";
            // A non-empty where is appended as is after WHERE, so it must be written against the E
            // and C aliases. The same string is also passed on to CustomQueryGet.
            if(where != "")
            {
                query += " WHERE " + where;
            }
            var x = BaseController.CustomQueryGet(query, ConvertirDeReaderAClaseWrapped, auBusqueda, TopInformation, where);

            return x;
        }

    }
}
