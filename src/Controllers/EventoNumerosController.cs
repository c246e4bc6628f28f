/*
 * Maps the EventoNumeros table to EventoNumero objects and back, and passes the SQL work to
 * BaseController. Dic gives each column name by enum value, and GetCamposList turns it into the
 * list of non-ID columns. Save and Update pair that list by position with a value list built from
 * the item. Plain reads go through ConvertirDeReaderAClase. GetAllWrapped runs a joined query
 * whose rows ConvertirDeReaderAClaseWrapped turns into a wrapper holding the row together with its
 * person, category, team and distance. The converters take the reader as object and cast it to
 * OleDbDataReader.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using Talrolor.Classes.models;
using Talrolor.Classes.wrappers;
using Useful.Lib.Classes;
using Useful.Lib.Classes.Controllers;

namespace Talrolor.Controllers
{
    public static class EventoNumerosController
    {
        public static string NombreDeTablaEnDB = "EventoNumeros";
        public enum Campos
        {
            ID,
            Fk_Evento,
            Fk_Persona,
            Numero,
            Inicio,
            Fin,
            Tiempo,
            Km,
            Posicion,
            Fk_Categoria,
            FK_Equipo,
            PosGen
        }

        /// <summary>
        /// Column names by field; Save and Update rely on this dictionary's enumeration order
        /// matching their value lists, so a new column needs an entry here and a value at the same
        /// position in both lists.
        /// </summary>
        public static Dictionary<Campos, String> Dic = new Dictionary<Campos, string>()
        {
            {Campos.ID                  , "ID"},
            {Campos.Fk_Evento   , "Fk_Evento"},
            {Campos.Fk_Persona           , "Fk_Persona"},
            {Campos.Numero      , "Numero"},
            {Campos.Inicio        , "Inicio"},
            {Campos.Fin            , "Fin"},
            {Campos.Tiempo          , "Tiempo"},
            {Campos.Km            , "Km"},
            {Campos.Posicion            , "Posicion"},
            {Campos.Fk_Categoria       , "Fk_Categoria"},
            {Campos.FK_Equipo       , "FK_Equipo"},
            {Campos.PosGen      , "PosGen"}
        };

        /// <summary>
        /// Integer columns are parsed strictly and throw on empty or non-numeric text; the date and
        /// time columns are parsed inside try blocks, so a bad value leaves that field at its
        /// default instead of failing the whole row.
        /// </summary>
        public static object ConvertirDeReaderAClase(object reader)
        {
            EventoNumero r = new EventoNumero();
            var _reader = reader as OleDbDataReader;

            r.ID = int.Parse(_reader[Dic[Campos.ID]].ToString());

            r.FK_Evento = int.Parse(_reader[Dic[Campos.Fk_Evento]].ToString());

            r.FK_Persona = int.Parse(_reader[Dic[Campos.Fk_Persona]].ToString());

            r.Numero = int.Parse(_reader[Dic[Campos.Numero]].ToString());

            try
            {
                // HH requires a two-digit hour while m and s accept one or two digits; with a null
                // provider, ParseExact takes the date and time separators from the current
                // culture.
                r.Inicio =
                    DateTime.ParseExact(_reader[Dic[Campos.Inicio]].ToString(), "dd/MM/yyyy HH:m:s", null);
            }
            catch (Exception e)
            {
            }

            try
            {
                r.Fin = DateTime.ParseExact(_reader[Dic[Campos.Fin]].ToString(), "dd/MM/yyyy HH:m:s",
                    null);
            }
            catch (Exception e)
            {
            }

            try
            {
                // The column text holds a date part and a time part separated by a space, and only
                // the second token is parsed: "X 01:02:03" gives 1 h 2 min 3 s, and text without a
                // space throws and leaves Tiempo at zero.
                var srp = _reader["Tiempo"].ToString().Split(' ');
                r.Tiempo = TimeSpan.Parse(srp[1]);
            }
            catch (Exception e)
            {
            }

            // KM holds the key of a distance row; GetAllWrapped joins Evento_kms.ID on this value.
            r.KM = int.Parse(_reader[Dic[Campos.Km]].ToString());

            r.Pos = int.Parse(_reader[Dic[Campos.Posicion]].ToString());

            r.PosGen = int.Parse(_reader[Dic[Campos.PosGen]].ToString());

            r.FK_Categoria = int.Parse(_reader[Dic[Campos.Fk_Categoria]].ToString());

            r.FK_Equipo = int.Parse(_reader[Dic[Campos.FK_Equipo]].ToString());

            return r;
        }

        /// <summary>
        /// Reads one row of the joined query in GetAllWrapped. Columns that appear in more than one
        /// joined table are read with their alias prefix (N., P., C., E., K.), and names unique to
        /// one table are read bare.
        /// </summary>
        public static object ConvertirDeReaderAClaseWrapped(object reader)
        {
            EventoNumeroWrapper wrapper = new EventoNumeroWrapper();
            EventoNumero r = new EventoNumero();
            var _reader = reader as OleDbDataReader;

            r.ID = int.Parse(_reader["N.ID"].ToString());

            r.FK_Evento = int.Parse(_reader["N.FK_Evento"].ToString());

            r.FK_Persona = int.Parse(_reader[Dic[Campos.Fk_Persona]].ToString());

            r.Numero = int.Parse(_reader[Dic[Campos.Numero]].ToString());

            try
            {
                // Blank text is skipped before parsing, so an empty column leaves the field at its
                // default without relying on the catch.
                if (_reader[Dic[Campos.Inicio]].ToString().Trim() != "")
                {
                    r.Inicio =
                        DateTime.ParseExact(_reader[Dic[Campos.Inicio]].ToString(), "dd/MM/yyyy HH:m:s",
                            null);
                }
            }
            catch (Exception e)
            {
            }

            try
            {
                if (_reader[Dic[Campos.Fin]].ToString().Trim() != "")
                {
                    r.Fin = DateTime.ParseExact(_reader[Dic[Campos.Fin]].ToString(), "dd/MM/yyyy HH:m:s",
                        null);
                }
            }
            catch (Exception e)
            {
            }

            try
            {
                var srp = _reader["N.Tiempo"].ToString().Split(' ');
                r.Tiempo = TimeSpan.Parse(srp[1]);
            }
            catch (Exception e)
            {
            }

            r.KM = int.Parse(_reader["N.Km"].ToString());

            r.Pos = int.Parse(_reader[Dic[Campos.Posicion]].ToString());

            r.PosGen = int.Parse(_reader[Dic[Campos.PosGen]].ToString());

            r.FK_Equipo = int.Parse(_reader[Dic[Campos.FK_Equipo]].ToString());

            r.FK_Categoria = int.Parse(_reader[Dic[Campos.Fk_Categoria]].ToString());


            //Parte objeto persona
            Person p = new Person();
            // All person fields share one try, so the first failure stops the rest from being
            // filled; when the left join finds no person, P.ID is empty, int.Parse throws, and the
            // wrapper gets a Person with default fields.
            try
            {
                p.ID = int.Parse(_reader["P.ID"].ToString());
                p.NroDoc = int.Parse(_reader["Documento"].ToString());
                p.NombreApellido = (_reader["NombreApellido"].ToString());
                p.Telefono = (_reader["Telefono"].ToString());
                p.Email = (_reader["DireccionEmail"].ToString());
                p.Origen = (_reader["Origen"].ToString());
                p.Sexo = (_reader["Sex"].ToString());

                try
                {
                    if (_reader["Nacimiento"].ToString() != "")
                    {
                        p.Nacimiento =
                            DateTime.ParseExact(_reader["Nacimiento"].ToString(), "dd/MM/yyyy H:mm:ss",
                                null);
                    }
                }
                catch (Exception e)
                {
                }
            }
            catch (Exception e)
            {
            }

            //Parte objeto categoria
            Category c = new Category();
            // Same pattern as the person block: with no matching category, parsing C.ID throws and
            // the Category keeps its defaults.
            try
            {
                c.ID = int.Parse(_reader["C.ID"].ToString());
                c.Description = (_reader["C.Descripcion"].ToString());
            }
            catch (Exception e)
            {
            }

            //Parte objeto equipo
            Equipo eq = new Equipo();
            try
            {
                eq.ID = int.Parse(_reader["E.ID"].ToString());
                eq.Descripcion = (_reader["E.Descripcion"].ToString());
            }
            catch (Exception e)
            {
            }

            //Parte objeto distancia
            EventoKms k = new EventoKms();
            try
            {
                k.ID = int.Parse(_reader["K.ID"].ToString());
                // This is the distance's own KM value, not the key stored in N.Km.
                k.KM = (int.Parse(_reader["K.KM"].ToString()));

                // N and K both carry a Tiempo column, so the distance's is read as "K.Tiempo".
                var srp = _reader["K.Tiempo"].ToString().Split(' ');
                k.Tiempo = TimeSpan.Parse(srp[1]);
            }
            catch (Exception e)
            {
            }


            //atando resultados concretos;
            wrapper.Equipo = eq;
            wrapper.Categoria = c;
            wrapper.EventoNumero = r;
            wrapper.Distancia = k;
            wrapper.Person = p;
            return wrapper;
        }

        /// <summary>
        /// Plain single-table read; the where text, search and top arguments go to BaseController
        /// unchanged.
        /// </summary>
        public static ServerResponse GetAll(string where = "", AutoSearchResult auBusqueda = null,
            TopInformation TopInformation = null)
        {
            var serverResponse = BaseController.GetAll(NombreDeTablaEnDB, ConvertirDeReaderAClase, auBusqueda,
                TopInformation, where, false);

            return serverResponse;
        }

        public static ServerResponse GetAllWrapped(string where = "", AutoSearchResult auBusqueda = null,
            TopInformation TopInformation = null)
        {
            
            // Left joins keep every EventoNumeros row even when its person, category, distance or
            // team is missing; the distance is matched by comparing the row's Km value with
            // Evento_kms.ID.
            var query = @"SELECT N.*, P.*, C.*, K.*, E.* FROM ((((EventoNumeros as N) LEFT JOIN Personas as P On P.ID = N.Fk_Persona) LEFT JOIN Categorias as C on C.ID = N.FK_Categoria) LEFT JOIN Evento_kms as K ON k.ID = N.Km) LEFT JOIN Equipo AS E ON E.ID = N.FK_Equipo ";
            // The filter is appended as raw SQL text, so column references in it must use the
            // aliases N, P, C, K and E.
            if (where!="")
            {
                query += " WHERE " + where;
            }
                
            var serverResponse = BaseController.CustomQueryGet(query, ConvertirDeReaderAClaseWrapped, auBusqueda,
                TopInformation, where);

            return serverResponse;
        }


        public static List<EventoNumero> GetONe(string IdEnBaseDeDatos)
        {
            return
                BaseController.GetOne(NombreDeTablaEnDB, ConvertirDeReaderAClase, new List<string>(),
                    new List<object>() {IdEnBaseDeDatos}).items
                    .Cast<EventoNumero>().ToList();
        }

        /// <summary>
        /// Returns every column name except ID, which is the set Insert and Update write; the key
        /// is left out of inserts and is passed separately as the update filter.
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
        /// Values follow the GetCamposList order; dates go through BaseController.ToDateTime and
        /// Tiempo is written as zero-padded hh:mm:ss, so 1 h 5 min 9 s becomes "01:05:09" and any
        /// whole days of a span are not written.
        /// </summary>
        public static List<EventoNumero> Save(EventoNumero item)
        {
            return
                BaseController.Insert(NombreDeTablaEnDB, ConvertirDeReaderAClase,
                        EventoNumerosController.GetCamposList(),
                        new List<object>()
                        {
                            item.FK_Evento,
                            item.FK_Persona,
                            item.Numero,
                            BaseController.ToDateTime(item.Inicio),
                            BaseController.ToDateTime(item.Fin),
                            item.Tiempo.ToString(@"hh\:mm\:ss"),
                            item.KM,
                            item.Pos,
                            item.FK_Categoria,
                            item.FK_Equipo,
                            item.PosGen
                        }).items

                    .Cast<EventoNumero>().ToList();
        }


        /// <summary>
        /// Uses the same value order as Save; the ID column name together with item.ID identifies
        /// the row to change.
        /// </summary>
        public static List<EventoNumero> Update(EventoNumero item)
        {
            return
                BaseController.Update(NombreDeTablaEnDB, ConvertirDeReaderAClase, EventoNumerosController.Dic[Campos.ID],
                        EventoNumerosController.GetCamposList(),
                        new List<object>()
                        {
                            item.FK_Evento,
                            item.FK_Persona,
                            item.Numero,
                            BaseController.ToDateTime(item.Inicio),
                            BaseController.ToDateTime(item.Fin),
                            item.Tiempo.ToString(@"hh\:mm\:ss"),
                            item.KM,
                            item.Pos,
                            item.FK_Categoria,
                            item.FK_Equipo,
                            item.PosGen
                        },
                        item.ID, false).items
                    .Cast<EventoNumero>().ToList();
        }

        /// <summary>
        /// Meant for responses from GetAllWrapped; Cast throws if any item is not an
        /// EventoNumeroWrapper.
        /// </summary>
        public static List<EventoNumeroWrapper> ToListWrapped(ServerResponse response)
        {
            return response.items.Cast<EventoNumeroWrapper>().ToList();
        }
        public static List<EventoNumero> ToList(ServerResponse response)
        {
            return response.items.Cast<EventoNumero>().ToList();
        }
    }
}
