using Useful.Lib.Classes;
using Useful.Lib.Deprecated;
using Useful.Lib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Talrolor.Controllers;
using Talrolor.Classes.models;
using Talrolor.Classes.wrappers;
using System.Data.Common;
using System.Globalization;
using Useful.Lib.Classes.Controllers;

namespace Talrolor.Classes
{
    /// <summary>
    /// Single entry point for the UI: each Routes value maps to one case in Route, and every result
    /// travels back inside a ServerResponse.
    /// </summary>
    public class ServerApp
    {
        public static string ImgDirectory = PathsStaticHelper.LossInteligenceImgPath;
        public DBFConnection DbConnection;

        /// <summary>
        /// The same database as DbConnection, seen through another connection type; either can be
        /// read or written.
        /// </summary>
        private ConexionBaseDeDatos _conn;
        public ConexionBaseDeDatos conn
        {
            get { return _conn; }
            set { _conn = value; }
        }
        public DBFConnection connection;
        
        private TextLog _log = new TextLog();

        public TextLog Log
        {
            get { return _log; }
            set { _log = value; }
        }
        /// <summary>
        /// Import progress: excelFilas is the number of rows to import and excelfilas_index the
        /// number done so far; both are meant to be read when importing_plusrow fires.
        /// </summary>
        public int excelFilas;
        public int excelfilas_index;

        /// <summary>
        /// Raised once after each spreadsheet row is saved, so a listener can show progress as
        /// excelfilas_index out of excelFilas.
        /// </summary>
        public event EventHandler importing_plusrow;
        public ServerApp()
        {
            // This instance is created before raiz is set, so only the connection built after the
            // path assignment is known to use it.
            DbConnection = new DBFConnection(false);
            // The Access file is located relative to the running assembly, under
            // db/Talrolor.accdb, not relative to the working directory.
            DBFConnection.raiz = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "db/Talrolor.accdb");
            connection = new DBFConnection(true);
            connection.Open();
            // Every controller shares this one open connection through the static field, so a
            // second ServerApp would replace it for all of them.
            BaseController.conextion = connection;
        }

        /// <summary>
        /// Runs one route. parameters is read by position and cast inside each case, so a caller
        /// must pass them in the order and types that case expects. Any exception is caught and
        /// reported as ok = false and isError, with its text in errorMessage; earlier items and
        /// rows already saved stay.
        /// </summary>
        public Useful.Lib.Classes.ServerResponse Route(Routes route, List<object> parameters, int page = 1, int pageSize = 50, string searchString = "")
        {

            ServerResponse toReturn = new ServerResponse();
            try
            {
                switch (route)
                {
                    // Unpaged route: items[0] holds every city and items[1] every category.
                    case Routes.ciuades_getAll_All:
                        List<City> cities = CityController.ToList(
                            CityController.GetAll("", null, null)
                            );
                        List<Category> categories = CategoryController.ToList(
                            CategoryController.GetAll("", null, null)
                            );
                        toReturn.items.Add(cities);
                        toReturn.items.Add(categories);
                        break;
                    case Routes.ciuades_getAll:
                        // The search text is matched against the Cod_Descripcion column only.
                        AutoSearchResult s = BaseController.GenerarStringDeBusqueda(new List<string>() { 
                            "Cod_Descripcion"
                        }, searchString);
                        ServerResponse x = CityController.GetAll("", s, new Useful.Lib.Classes.TopInformation()
                        {
                            pageSize = pageSize,
                            pageNumber = page
                        });
                        List<City> rooms = CityController.ToList(x);
                        toReturn.items.Add(rooms.Cast<object>().ToList());
                        // The page count comes from the query result, so the UI can page through
                        // with the same pageSize.
                        toReturn.PagesQuantity = x.PagesQuantity;
                        break;
                    case Routes.personas_getAll_All:
                        List<Person> chambers = PersonController.ToList(
                            PersonController.GetAll("", null, null)
                            );
                        toReturn.items.Add(chambers);
                        break;
                    case Routes.personas_getAll:
                        // One search string is matched against both the name and the document
                        // number.
                        AutoSearchResult sp = BaseController.GenerarStringDeBusqueda(new List<string>() { 
                            "NombreApellido", "Documento"
                        }, searchString);
                        ServerResponse cbp = PersonController.GetAll("", sp, new Useful.Lib.Classes.TopInformation()
                        {
                            pageSize = pageSize,
                            pageNumber = page
                        });
                        List<Person> persons = PersonController.ToList(cbp);
                        toReturn.items.Add(persons.Cast<object>().ToList());
                        toReturn.PagesQuantity = cbp.PagesQuantity;
                        break;
                    case Routes.personas_save:
                        Person person = parameters[0] as Person;
                        if (person != null)
                        {
                            PersonController.Save(person);

                        }
                        else
                        {
                            toReturn.isError = true;
                            toReturn.errorMessage = "No existe el objecto persona";
                        }
                        break;

                    case Routes.personas_update:
                        Person personu = parameters[0] as Person;
                        if (personu != null)
                        {
                            PersonController.Update(personu);

                        }
                        else
                        {
                            toReturn.isError = true;
                            toReturn.errorMessage = "No existe el objecto persona";
                        }
                        break;
                    case Routes.personas_delete:
                        Person personad = parameters[0] as Person;
                        if (personad != null)
                        {
                            BaseController.Delete(PersonController.NombreDeTablaEnDB, PersonController.Dic[PersonController.Campos.ID], personad.ID);
                        }
                        else
                        {
                            toReturn.isError = true;
                            toReturn.errorMessage = "No existe el objecto persona";
                        }
                        break;
                    case Routes.Eventos_save:
                        Evento evento = parameters[0] as Evento;
                        if (evento != null)
                        {

                            Talrolor.Controllers.EventoController.Save(evento);
                            // ok is set only on this path; a null evento leaves the response with
                            // no error and no items.
                            toReturn.ok = true;
                        }
                        break;
                    case Routes.Eventos_getOpen:
                        List<EventoWrapper> ooevents = Talrolor.Controllers.EventoController.ToListWrapped(Talrolor.Controllers.EventoController.GetAllWrapped(" 1 AND Abierto = true ", null));
                        toReturn.items.Add(ooevents);
                        break;
                    case Routes.Eventos_getDetails:
                        int eventidor = (int)parameters[0];
                        // The event id is joined straight into the filter. Without a matching row,
                        // oevents[0] throws and the catch turns the whole response into ok =
                        // false.
                        List<EventoWrapper> oevents = Talrolor.Controllers.EventoController.ToListWrapped(Talrolor.Controllers.EventoController.GetAllWrapped(" 1 AND E.ID = " + eventidor, null));
                        List<EventoKms> ok = Talrolor.Controllers.EventoKmController.ToList(Talrolor.Controllers.EventoKmController.GetAll(" 1 AND FK_Evento =  " + eventidor, null));
                        toReturn.items.Add(oevents[0]);
                        toReturn.items.Add(ok);
                        break;
                    case Routes.Eventos_SaveDistance:
                        int distancia = (int)parameters[0];
                        int eventidop = (int)parameters[1];
                        TimeSpan tshsop = (TimeSpan)parameters[2];
                        // The duration entered for the distance becomes its Tiempo; starting the
                        // distance adds it to the start time to get FinEstimado.
                        Console.WriteLine("LPM 1123" + tshsop.ToString());
                        EventoKmController.Save(new EventoKms() { KM = distancia, FK_Evento = eventidop, Tiempo = tshsop });
                        List<EventoKms> okop = Talrolor.Controllers.EventoKmController.ToList(Talrolor.Controllers.EventoKmController.GetAll(" 1 AND FK_Evento =  " + eventidop, null));
                        toReturn.items.Add(okop);
                        break;
                    case Routes.Eventos_DeleteDistance:
                        int iddist = (int)parameters[0];
                        int idevt = (int)parameters[1];
                        // A distance is only deleted when no runner is registered on it.
                        // Registrations store the distance row ID in Km, so iddist is both the
                        // Evento_kms ID and this filter value.
                        List<EventoNumero> nn = EventoNumerosController.ToList(EventoNumerosController.GetAll(" 1 AND Fk_Evento = " + idevt + " AND Km = " + iddist));
                        if (nn.Count > 0)
                        {
                            toReturn.isError = true;
                            toReturn.errorMessage = "No se puede borrar porque tiene corredores anotados en esta distancia";
                        }
                        else
                        {
                            BaseController.Delete("Evento_kms", "ID", iddist);
                            List<EventoKms> okopd = Talrolor.Controllers.EventoKmController.ToList(Talrolor.Controllers.EventoKmController.GetAll(" 1 AND FK_Evento =  " + idevt, null));
                            toReturn.items.Add(okopd);
                        }
                        break;
                    case Routes.Evento_addPerson:
                        EventoNumero eventoNumero = parameters[0] as EventoNumero;
                        // eventoNumero is read here before the null check further down, so a null
                        // parameter throws at this point.
                        List<Evento> eventos = Talrolor.Controllers.EventoController.ToList(Talrolor.Controllers.EventoController.GetAll(" 1 AND ID = " + eventoNumero.FK_Evento, null));
                        if (eventos.Count > 0)
                        {
                            // The bib comes from the event's running counter, not from the
                            // caller's object.
                            eventoNumero.Numero = eventos[0].CurrentNumero;
                        }
                        List<EventoNumero> exits = EventoNumerosController.ToList(EventoNumerosController.GetAll(" 1 AND Fk_Evento = " + eventoNumero.FK_Evento + " AND FK_PERSONA = " + eventoNumero.FK_Persona));
                        bool can = true;
                        // A runner is allowed only once per event; a second attempt reports an
                        // error and saves nothing.
                        if (exits.Count > 0)
                        {
                            toReturn.isError = true;
                            toReturn.errorMessage = "Esta persona ya fue cargada en este evento.";
                            can = false;
                        }
                        if (eventoNumero != null && can)
                        {
                            EventoNumerosController.Save(eventoNumero);
                            if (eventos.Count > 0)
                            {
                                // The counter moves on only after a save succeeds. Example:
                                // CurrentNumero 57 gives this runner bib 57 and leaves 58 for the
                                // next one.
                                eventos[0].CurrentNumero = eventos[0].CurrentNumero + 1;
                                Talrolor.Controllers.EventoController.Update(eventos[0]);
                            }
                        }
                        break;
                    case Routes.Evento_getPersons:
                        int eventid = (int)parameters[0];
                        List<EventoNumeroWrapper> eventoNumeros = EventoNumerosController.ToListWrapped(EventoNumerosController.GetAllWrapped(" 1 AND N.Fk_Evento =  " + eventid));
                        toReturn.items.Add(eventoNumeros);
                        break;
                    case Routes.Eventos_startKm:
                        DateTime now = DateTime.Now;
                        // A single call sets one start time shared by every distance started
                        // together, so their times count from the same instant.
                        Console.WriteLine("NO", BaseController.ToDateTime(now));
                        List<EventoKms> oList = parameters[0] as List<EventoKms>;
                        int dId = 0;
                        int evid = 0;
                        // parameters[0] is either a list of distances or one distance id. The cast
                        // is tried only for the single-id form, and any failure leaves dId at 0.
                        evid = (int)parameters[1];
                        try
                        {
                            dId = (int)parameters[0];
                        }
                        catch (Exception)
                        {
                        }
                        if (oList == null)
                        {
                            List<EventoKms> okStart = Talrolor.Controllers.EventoKmController.ToList(Talrolor.Controllers.EventoKmController.GetAll(" 1 AND ID = " + dId, null));
                            if (okStart.Count > 0)
                            {
                                okStart[0].KmStatus = 1;
                                okStart[0].FechaInicio = now;
                                // Estimated finish = start + planned duration. Example: a start at
                                // 09:00 with 1:30:00 gives 10:30.
                                okStart[0].FinEstimado = okStart[0].FechaInicio.Add(okStart[0].Tiempo);
                                EventoKmController.Update(okStart[0]);
                            }
                        }
                        else {
                            for (int i = 0; i < oList.Count; i++)
                            {
                                List<EventoKms> okStart = Talrolor.Controllers.EventoKmController.ToList(Talrolor.Controllers.EventoKmController.GetAll(" 1 AND ID = " + oList[i].ID, null));
                                if (okStart.Count > 0)
                                {
                                    okStart[0].KmStatus = 1;
                                    okStart[0].FechaInicio = now;
                                    okStart[0].FinEstimado = okStart[0].FechaInicio.Add(okStart[0].Tiempo);
                                    EventoKmController.Update(okStart[0]);
                                }
                            }
                        }
                        List<EventoKms> toReturnDistances = EventoKmController.ToList(Talrolor.Controllers.EventoKmController.GetAll(" 1 AND FK_Evento =  " + evid, null));
                        toReturn.items.Add(toReturnDistances);
                        break;
                    case Routes.Eventos_finishKm:
                        int didf = (int)parameters[0];
                        int evidf = (int)parameters[1];
                        List<EventoKms> okf = Talrolor.Controllers.EventoKmController.ToList(Talrolor.Controllers.EventoKmController.GetAll(" 1 AND ID = " + didf, null));
                        if (okf.Count > 0)
                        {
                            // Status values seen in this file: 0 after import, 1 once started, 2
                            // once finished.
                            okf[0].KmStatus = 2;
                            okf[0].FechaFin = DateTime.Now;
                            TimeSpan t = okf[0].FechaFin - okf[0].FechaInicio;
                            // hh wraps at 24 hours and drops any days, so a 25h 10m 00s race is
                            // saved as 01:10:00.
                            okf[0].Tiempo = TimeSpan.Parse(t.ToString(@"hh\:mm\:ss"));
                            EventoKmController.Update(okf[0]);
                        }
                        List<EventoKms> ok2f = Talrolor.Controllers.EventoKmController.ToList(Talrolor.Controllers.EventoKmController.GetAll(" 1 AND FK_Evento =  " + evidf, null));
                        toReturn.items.Add(ok2f);
                        break;

                    case Routes.ExcelToDb:
                        Evento eventfExcel = parameters[1] as Evento;
                        // With no event passed in, a placeholder open event called "Test" is
                        // created, so the import always has an event to attach to.
                        if (eventfExcel == null) eventfExcel = new Evento()
                        {
                            Descripcion = "Test",
                            Fecha = DateTime.Now,
                            Abierto = true
                        };
                        if (eventfExcel != null)
                        {
                            // The save returns the stored row, and its database ID is what the
                            // rows below use as FK_Evento.
                            eventfExcel = Talrolor.Controllers.EventoController.Save(eventfExcel)[0];
                        }

                        List<ExcelRowsInfo> o = parameters[0] as List<ExcelRowsInfo>;
                        excelFilas = o.Count;
                        excelfilas_index = 0;
                        for (int i = 0; i < o.Count; i++)
                        {
                            Person runner = new Person
                            {
                                NroDoc = o[i].documento,
                                NombreApellido = o[i].apellido+", "+o[i].nombre,
                                Telefono = o[i].telefono,
                                Email = o[i].email,
                                Origen = o[i].origen,
                                Sexo = o[i].genero.Trim().ToUpper(),
                                Nacimiento = o[i].nacimiento
                            };
                            Equipo equipo = new Equipo
                            {
                                Descripcion = o[i].equipo.Trim()
                            };
                            // The document is normalised through decimal, so "12345678.0" and
                            // "12345678" match the same person. Text that is not a number throws
                            // here and stops the import at this row; rows already saved stay.
                            string documento = Convert.ToDecimal(runner.NroDoc, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                            List<Person> listp = Talrolor.Controllers.PersonController.ToList(Talrolor.Controllers.PersonController.GetAll(" 1 AND Documento = " + documento));
                            // Existing people are reused as they are and are not updated from the
                            // sheet.
                            if (listp.Count == 0)
                            {
                                runner = Talrolor.Controllers.PersonController.Save(runner)[0];
                            }
                            else
                            {
                                runner = listp[0];
                            }
                            // A blank team name is not saved, so equipo keeps ID 0 and the
                            // registration gets FK_Equipo 0.
                            if (o[i].equipo.Trim() != "")
                            {
                                // Quotes are doubled so a team name with an apostrophe still
                                // builds valid SQL.
                                List<Equipo> listeq = Talrolor.Controllers.EquipoController.ToList(Talrolor.Controllers.EquipoController.GetAll(" 1 AND Descripcion = '" + equipo.Descripcion.Trim().Replace("'", "''") + "'"));
                                if (listeq.Count == 0)
                                {
                                    equipo = Talrolor.Controllers.EquipoController.Save(equipo)[0];
                                }
                                else
                                {
                                    equipo = listeq[0];
                                }
                            }
                            EventoKms kmf = new EventoKms();
                            kmf.FK_Evento = eventfExcel.ID;
                            kmf.KM = o[i].distancia;
                            kmf.KmStatus = 0;
                            // A distance is created the first time a km value appears for the
                            // event and is reused after that, so every row with the same km shares
                            // one distance.
                            List<EventoKms> listkm = Talrolor.Controllers.EventoKmController.ToList(Talrolor.Controllers.EventoKmController.GetAll(" 1 AND Fk_Evento = " + kmf.FK_Evento + " AND KM = " + kmf.KM));
                            if (listkm.Count == 0)
                            {
                                kmf = Talrolor.Controllers.EventoKmController.Save(kmf)[0];
                            }
                            else
                            {
                                kmf = listkm[0];
                            }
                            // The bib and category come straight from the sheet; the event counter
                            // is moved past the highest bib, so bibs given out later do not clash.
                            if (o[i].numero >= eventfExcel.CurrentNumero) eventfExcel.CurrentNumero = o[i].numero + 1;
                            Talrolor.Controllers.EventoNumerosController.Save(new EventoNumero()
                            {
                                FK_Evento = eventfExcel.ID,
                                FK_Persona = runner.ID,
                                FK_Categoria = o[i].categoria,
                                Numero = o[i].numero,
                                KM= kmf.ID,
                                FK_Equipo = equipo.ID
                            });
                                excelfilas_index++;
                                if (importing_plusrow != null) {
                                    importing_plusrow(this,EventArgs.Empty);
                                }
                        }
                        Talrolor.Controllers.EventoController.Update(eventfExcel);
                        break;
                    case Routes.GetRunnerToShow:
                        int evtid = (int)parameters[0];
                        int numero = (int)parameters[1];
                        List<EventoNumeroWrapper> rwrap = EventoNumerosController.ToListWrapped(EventoNumerosController.GetAllWrapped(" 1 AND N.Fk_Evento =  " + evtid + " AND Numero = " + numero));
                        if (rwrap.Count > 0)
                        {
                            EventoNumeroWrapper rw = rwrap[0];
                            // Returns the runner plus every checkpoint time recorded for them.
                            List<Parcial> parciales = PartialController.ToList(PartialController.GetAll(" 1 AND  Fk_EventoNumero = " + rwrap[0].EventoNumero.ID));
                            toReturn.items.Add(rw);
                            toReturn.items.Add(parciales);
                        }
                        else
                        {
                            toReturn.isError = true;
                            // The "-" message marks a bib that is not registered in this event.
                            toReturn.errorMessage = "-";
                        }
                        break;
                    case Routes.SavePosition:
                        int e2id = (int)parameters[0];
                        int n2umero = (int)parameters[1];
                        List<EventoNumeroWrapper> rwrap2 = EventoNumerosController.ToListWrapped(EventoNumerosController.GetAllWrapped(" 1 AND N.Fk_Evento =  " + e2id + " AND Numero = " + n2umero));
                        if (rwrap2.Count > 0)
                        {
                            EventoNumeroWrapper rw2 = rwrap2[0];
                            EventoNumero nn22 = rw2.EventoNumero;
                            // Sex is joined into SQL, so quotes are doubled first.
                            string sexo = rw2.Person.Sexo == null ? null : rw2.Person.Sexo.Replace("'", "''");
                            // Both counts take only runners who already have a place, on the same
                            // distance and of the same sex; jf also requires the same category.
                            // The new place is count + 1. Example: 4 placed in the category and 19
                            // overall give Pos 5 and PosGen 20.
                            List<EventoNumeroWrapper> jf = EventoNumerosController.ToListWrapped(EventoNumerosController.GetAllWrapped(" 1 AND N.Fk_Evento =  " + e2id + " AND Posicion > 0 AND Fk_Categoria = " + nn22.FK_Categoria
                                + " AND N.Km  = " + nn22.KM+" And Sex = '"+sexo+"'"
                                ));
                            List<EventoNumeroWrapper> jf2 = EventoNumerosController.ToListWrapped(EventoNumerosController.GetAllWrapped(" 1 AND N.Fk_Evento =  " + e2id + " AND Posicion > 0 AND N.Km  = " + nn22.KM +" And Sex = '" + sexo + "'"
                                ));
                            int cw = jf.Count;
                            int cw2 = jf2.Count;
                            EventoKms kmdd = null;
                            List<EventoKms> ekms=EventoKmController.ToList(EventoKmController.GetAll(" 1 AND  ID = " + nn22.KM));
                            if(ekms.Count>0){
                                kmdd=ekms[0];
                            }
                            
                            bool canChange = false;
                            // Finishes are only stored while the distance is running (status 1).
                            // If no distance row is found, kmdd is null, this line throws and the
                            // response comes back as ok = false.
                            if(kmdd.KmStatus==1){
                                canChange = true;
                            }else{
                                toReturn.isError = true;
                                toReturn.errorMessage = "Esa distancia no tiene fecha de inicio";
                            }

                            // A place that is already set is kept, so scanning the same bib again
                            // does not move the runner back.
                            if (nn22.Pos < 1)
                            {
                                nn22.Pos = cw + 1;
                            }
                            if (nn22.PosGen < 1)
                            {
                                nn22.PosGen = cw2 + 1;
                            }
                            try
                            {
                                // The elapsed time runs from the distance start, not from any
                                // start of the runner's own, and it is recomputed on every scan.
                                TimeSpan tt = DateTime.Now - kmdd.FechaInicio;
                                nn22.Inicio = kmdd.FechaInicio;
                                nn22.Tiempo = tt;
                            }
                            catch (Exception)
                            { }
                            if (canChange)
                            {
                                List<EventoNumero> sam = EventoNumerosController.Update(nn22);
                                if (sam.Count > 0)
                                {
                                    // Each accepted scan also stores a split, which builds the
                                    // runner's checkpoint history.
                                    PartialController.Save(new Parcial()
                                    {
                                        Fk_EventoNumero = sam[0].ID,
                                        TiempoCheck = sam[0].Tiempo
                                    });
                                    List<EventoNumeroWrapper> rwrap3 = EventoNumerosController.ToListWrapped(EventoNumerosController.GetAllWrapped(" 1 and N.ID = " + sam[0].ID));
                                    toReturn.items.Add(rwrap3[0]);
                                }
                            }
                            toReturn.ok = true;
                        }
                        break;
                    case Routes.UndoPosition:
                        int eId = (int)parameters[0];
                        int nUmero = (int)parameters[1];
                        List<EventoNumeroWrapper> rwrap4 = EventoNumerosController.ToListWrapped(EventoNumerosController.GetAllWrapped(" 1 AND N.Fk_Evento =  " + eId + " AND Numero = " + nUmero));
                        if (rwrap4.Count > 0)
                        {
                            EventoNumero nn4 = rwrap4[0].EventoNumero;
                            // Clearing the place brings the runner back into the "Posicion > 0"
                            // counts, so the next finisher is numbered as if this one had not
                            // arrived. Splits saved earlier are kept.
                            nn4.Pos = 0;
                            nn4.PosGen = 0;
                            nn4.Tiempo = new TimeSpan();
                            toReturn.ok = true;
                            EventoNumerosController.Update(nn4);
                            List<EventoNumeroWrapper> rwrap4next = EventoNumerosController.ToListWrapped(EventoNumerosController.GetAllWrapped(" 1 and N.ID = " + nn4.ID));
                            toReturn.items.Add(rwrap4next[0]);
                        }
                        break;
                    case Routes.Evento_delete:
                        EventoWrapper rwrap5 = parameters[0] as EventoWrapper;
                        Console.WriteLine("trying to delete " + (rwrap5 == null).ToString());
                        if (rwrap5 != null)
                        {
                            // Only the event row is deleted here; its distances and registrations
                            // are not touched by this route.
                            BaseController.Delete(EventoController.NombreDeTablaEnDB, "ID", rwrap5.Evento.ID);
                        }
                        break;
                    case Routes.Evento_done:
                        EventoWrapper rwrap6 = parameters[0] as EventoWrapper;
                        if (rwrap6 != null)
                        {
                            // A closed event leaves the open list.
                            rwrap6.Evento.Abierto = false;
                            EventoController.Update(rwrap6.Evento);
                        }
                        break;
                    default:
                        break;
                }

            }
            catch (Exception e)
            {
                toReturn.ok = false;
                toReturn.isError = true;
                toReturn.errorMessage = e.Message;
            }
            return toReturn;
        }
    }
}
