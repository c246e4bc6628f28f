/*
 * Turns UI requests into controller calls against an Access database and packs the results into a
 * ServerResponse, with one switch case per route. The constructor must run first: it points
 * DBFConnection.raiz at the database file, opens a connection and stores it in
 * BaseController.conextion. Each case reads its inputs by position from the parameter list,
 * queries or saves through the static controllers, and adds results to items in a fixed order that
 * the caller reads back by index. The routes follow a race from start to end: events and distances
 * are created, runners are registered with bibs, distances are started and finished, and finishes
 * are recorded with places and times. The Excel import reports its progress through excelFilas,
 * excelfilas_index and the importing_plusrow event.
 */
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
using Useful.Lib.Classes.Controllers;

namespace Talrolor.Classes
{
    public class ServerApp
    {
        /// <summary>
        /// Static, so it is read from PathsStaticHelper once, when the type is first used, and all
        /// instances share it.
        /// </summary>
        public static string ImgDirectory = PathsStaticHelper.LossInteligenceImgPath;
        /// <summary>
        /// Built with a false flag in the constructor and not opened there. connection, built with
        /// true, is the one that is opened and handed to BaseController.
        /// </summary>
        public DBFConnection DbConnection;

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
        /// Progress counters for the ExcelToDb route: excelFilas is the total number of sheet rows
        /// and excelfilas_index is the number imported so far. A handler of importing_plusrow can
        /// read both, for example 12 of 40.
        /// </summary>
        public int excelFilas;
        public int excelfilas_index;

        /// <summary>
        /// Raised once for each imported row, after that row's registration is saved and
        /// excelfilas_index has been incremented.
        /// </summary>
        public event EventHandler importing_plusrow;
        /// <summary>
        /// DbConnection is built before raiz is set, while connection is built and opened after it.
        /// BaseController.conextion is assigned last, so it receives the connection that was
        /// already opened.
        /// </summary>
        public ServerApp()
        {
            DbConnection = new DBFConnection(false);
            // The Access file is located relative to the running assembly, under
            // db/Talrolor.accdb, not relative to the working directory.
            DBFConnection.raiz = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "db/Talrolor.accdb");
            connection = new DBFConnection(true);
            connection.Open();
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

            // Cases add their results to toReturn.items in a set order, and callers read them back
            // by index. For example, ciuades_getAll_All gives cities at 0 and categories at 1.
            ServerResponse toReturn = new ServerResponse();
            try
            {
                switch (route)
                {
                    // Returns every city and every category, unfiltered and unpaged, as two typed
                    // lists.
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
                        // GenerarStringDeBusqueda builds the search filter from searchString over
                        // the listed columns. Paging comes from page and pageSize, and the page
                        // count from the controller's response.
                        AutoSearchResult s = BaseController.GenerarStringDeBusqueda(new List<string>() { 
                            "Cod_Descripcion"
                        }, searchString);
                        ServerResponse x = CityController.GetAll("", s, new Useful.Lib.Classes.TopInformation()
                        {
                            pageSize = pageSize,
                            pageNumber = page
                        });
                        List<City> pagedCities = CityController.ToList(x);
                        // The page is added as a List<object>, while the unpaged routes add typed
                        // lists, so callers of the paged and unpaged routes must cast differently.
                        toReturn.items.Add(pagedCities.Cast<object>().ToList());
                        toReturn.PagesQuantity = x.PagesQuantity;
                        break;
                    case Routes.personas_getAll_All:
                        List<Person> allPersons = PersonController.ToList(
                            PersonController.GetAll("", null, null)
                            );
                        toReturn.items.Add(allPersons);
                        break;
                    // Same paging pattern as the city search, but it matches searchString against
                    // both NombreApellido and Documento.
                    case Routes.personas_getAll:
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
                        // The save, update and delete routes all take a Person at parameters[0].
                        // Any other type makes the as-cast yield null, which sets isError without
                        // touching the database.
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
                            // The ID column name is looked up through PersonController.Dic instead
                            // of being written as a literal.
                            BaseController.Delete(PersonController.NombreDeTablaEnDB, PersonController.Dic[PersonController.Campos.ID], personad.ID);
                        }
                        else
                        {
                            toReturn.isError = true;
                            toReturn.errorMessage = "No existe el objecto persona";
                        }
                        break;
                    // ok is set only after a successful save. A null event leaves the response
                    // with neither ok nor isError set by this case.
                    case Routes.Eventos_save:
                        Evento evento = parameters[0] as Evento;
                        if (evento != null)
                        {

                            Talrolor.Controllers.EventoController.Save(evento);
                            toReturn.ok = true;
                        }
                        break;
                    case Routes.Eventos_getOpen:
                        // Only events with Abierto = true are listed, so Evento_done removes an
                        // event from this list.
                        List<EventoWrapper> openEvents = Talrolor.Controllers.EventoController.ToListWrapped(Talrolor.Controllers.EventoController.GetAllWrapped(" 1 AND Abierto = true ", null));
                        toReturn.items.Add(openEvents);
                        break;
                    case Routes.Eventos_getDetails:
                        int detailsEventId = (int)parameters[0];
                        // The event id is joined straight into the filter. Without a matching row,
                        // events[0] throws and the catch turns the whole response into ok =
                        // false.
                        List<EventoWrapper> events = Talrolor.Controllers.EventoController.ToListWrapped(Talrolor.Controllers.EventoController.GetAllWrapped(" 1 AND E.ID = " + detailsEventId, null));
                        // items[0] is the single event wrapper and items[1] is that event's
                        // distances.
                        List<EventoKms> distances = Talrolor.Controllers.EventoKmController.ToList(Talrolor.Controllers.EventoKmController.GetAll(" 1 AND FK_Evento =  " + detailsEventId, null));
                        toReturn.items.Add(events[0]);
                        toReturn.items.Add(distances);
                        break;
                    case Routes.Eventos_SaveDistance:
                        // Expects, in this order, the distance in km, the event ID and the planned
                        // duration. The unboxing casts need exactly int and TimeSpan, and any
                        // other type throws into the outer catch.
                        int distancia = (int)parameters[0];
                        int distanceEventId = (int)parameters[1];
                        TimeSpan plannedTime = (TimeSpan)parameters[2];
                        Console.WriteLine("LPM 1123" + plannedTime.ToString());
                        EventoKmController.Save(new EventoKms() { KM = distancia, FK_Evento = distanceEventId, Tiempo = plannedTime });
                        // After the save, the event's whole distance list is reloaded and
                        // returned, so the caller can replace its list in one step.
                        List<EventoKms> savedDistances = Talrolor.Controllers.EventoKmController.ToList(Talrolor.Controllers.EventoKmController.GetAll(" 1 AND FK_Evento =  " + distanceEventId, null));
                        toReturn.items.Add(savedDistances);
                        break;
                    case Routes.Eventos_DeleteDistance:
                        // parameters[0] is the distance row's ID. Registrations keep that ID in
                        // their Km column (the import stores kmf.ID there), so this lookup finds
                        // the runners entered on that distance.
                        int iddist = (int)parameters[0];
                        int idevt = (int)parameters[1];
                        List<EventoNumero> registered = EventoNumerosController.ToList(EventoNumerosController.GetAll(" 1 AND Fk_Evento = " + idevt + " AND Km = " + iddist));
                        if (registered.Count > 0)
                        {
                            toReturn.isError = true;
                            toReturn.errorMessage = "No se puede borrar porque tiene corredores anotados en esta distancia";
                        }
                        else
                        {
                            BaseController.Delete("Evento_kms", "ID", iddist);
                            List<EventoKms> remainingDistances = Talrolor.Controllers.EventoKmController.ToList(Talrolor.Controllers.EventoKmController.GetAll(" 1 AND FK_Evento =  " + idevt, null));
                            toReturn.items.Add(remainingDistances);
                        }
                        break;
                    case Routes.Evento_addPerson:
                        EventoNumero eventoNumero = parameters[0] as EventoNumero;
                        List<Evento> eventos = Talrolor.Controllers.EventoController.ToList(Talrolor.Controllers.EventoController.GetAll(" 1 AND ID = " + eventoNumero.FK_Evento, null));
                        if (eventos.Count > 0)
                        {
                            // The new runner's bib is the event's CurrentNumero. For example, with
                            // CurrentNumero 37 the runner gets bib 37 and the event is saved with
                            // 38.
                            eventoNumero.Numero = eventos[0].CurrentNumero;
                        }
                        // A person may be entered only once per event. A second attempt sets
                        // isError and saves nothing, and it also leaves the counter unchanged.
                        List<EventoNumero> existing = EventoNumerosController.ToList(EventoNumerosController.GetAll(" 1 AND Fk_Evento = " + eventoNumero.FK_Evento + " AND FK_PERSONA = " + eventoNumero.FK_Persona));
                        bool can = true;
                        if (existing.Count > 0)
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
                                // The counter is advanced only after the registration is saved, so
                                // a refused duplicate does not use up a bib.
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
                    // parameters[0] is either a List<EventoKms>, to start several distances, or a
                    // single distance ID as an int. parameters[1] is the event ID that is used to
                    // reload the list returned.
                    case Routes.Eventos_startKm:
                        DateTime now = DateTime.Now;
                        Console.WriteLine("NO", BaseController.ToDateTime(now));
                        List<EventoKms> oList = parameters[0] as List<EventoKms>;
                        int dId = 0;
                        int evid = 0;
                        evid = (int)parameters[1];
                        // When parameters[0] is a list, this int cast throws and is swallowed, so
                        // dId stays 0 and the list branch below is taken.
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
                                // KmStatus 1 marks the distance as running. Every distance started
                                // in one call shares the same now. The estimated finish is the
                                // start plus the planned time, so a 09:00 start with a Tiempo of
                                // 02:30 gives 11:30.
                                okStart[0].FinEstimado = okStart[0].FechaInicio.Add(okStart[0].Tiempo);
                                EventoKmController.Update(okStart[0]);
                            }
                        }
                        else {
                            for (int i = 0; i < oList.Count; i++)
                            {
                                // Each listed distance is reloaded by its ID before it is changed,
                                // so only ID is read from the objects passed in.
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
                        List<EventoKms> kmToFinish = Talrolor.Controllers.EventoKmController.ToList(Talrolor.Controllers.EventoKmController.GetAll(" 1 AND ID = " + didf, null));
                        if (kmToFinish.Count > 0)
                        {
                            // KmStatus 2 marks the distance as finished. Its planned Tiempo is
                            // overwritten with the real elapsed time since FechaInicio.
                            kmToFinish[0].KmStatus = 2;
                            kmToFinish[0].FechaFin = DateTime.Now;
                            TimeSpan t = kmToFinish[0].FechaFin - kmToFinish[0].FechaInicio;
                            // Formatting with hh\:mm\:ss and parsing back drops fractions of a
                            // second, so 01:02:03.456 becomes 01:02:03. The hh part holds hours
                            // only, so any whole days are not kept.
                            kmToFinish[0].Tiempo = TimeSpan.Parse(t.ToString(@"hh\:mm\:ss"));
                            EventoKmController.Update(kmToFinish[0]);
                        }
                        List<EventoKms> kmsAfterFinish = Talrolor.Controllers.EventoKmController.ToList(Talrolor.Controllers.EventoKmController.GetAll(" 1 AND FK_Evento =  " + evidf, null));
                        toReturn.items.Add(kmsAfterFinish);
                        break;

                    case Routes.ExcelToDb:
                        // parameters[0] is the list of sheet rows and parameters[1] is an optional
                        // Evento. When no event is passed, a new open event is created with
                        // today's date.
                        Evento eventfExcel = parameters[1] as Evento;
                        if (eventfExcel == null) eventfExcel = new Evento()
                        {
                            Descripcion = "Test",
                            Fecha = DateTime.Now,
                            Abierto = true
                        };
                        if (eventfExcel != null)
                        {
                            // Save returns the stored rows and the first one replaces the local
                            // object, so eventfExcel.ID is known before any registration refers to
                            // it.
                            eventfExcel = Talrolor.Controllers.EventoController.Save(eventfExcel)[0];
                        }

                        List<ExcelRowsInfo> rows = parameters[0] as List<ExcelRowsInfo>;
                        // excelFilas is set before the loop starts, so progress listeners know the
                        // total from the first row.
                        excelFilas = rows.Count;
                        excelfilas_index = 0;
                        for (int i = 0; i < rows.Count; i++)
                        {
                            // The name is stored as "surname, name", and the sex is trimmed and
                            // upper-cased so that the sex filter used by SavePosition compares
                            // alike.
                            Person runner = new Person
                            {
                                NroDoc = rows[i].documento,
                                NombreApellido = rows[i].apellido+", "+rows[i].nombre,
                                Telefono = rows[i].telefono,
                                Email = rows[i].email,
                                Origen = rows[i].origen,
                                Sexo = rows[i].genero.Trim().ToUpper(),
                                Nacimiento = rows[i].nacimiento
                            };
                            // When the sheet's team is blank, this object is never saved, so
                            // equipo.ID keeps its default of 0 and the registration gets FK_Equipo
                            // 0.
                            Equipo equipo = new Equipo
                            {
                                Descripcion = rows[i].equipo.Trim()
                            };
                            // A person is matched by document number. An existing person is reused
                            // as stored, so the sheet's other fields for that row do not update
                            // them.
                            List<Person> listp = Talrolor.Controllers.PersonController.ToList(Talrolor.Controllers.PersonController.GetAll(" 1 AND Documento = " + runner.NroDoc));
                            if (listp.Count == 0)
                            {
                                runner = Talrolor.Controllers.PersonController.Save(runner)[0];
                            }
                            else
                            {
                                runner = listp[0];
                            }
                            if (rows[i].equipo.Trim() != "")
                            {
                                // Single quotes are doubled so that a quote inside a team name
                                // stays within the SQL string literal. Teams are matched on the
                                // trimmed description.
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
                            kmf.KM = rows[i].distancia;
                            kmf.KmStatus = 0;
                            // A distance is matched by event and KM value, so all rows with the
                            // same kilometres share one distance row, created the first time with
                            // status 0 (not started).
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
                            if (rows[i].numero >= eventfExcel.CurrentNumero) eventfExcel.CurrentNumero = rows[i].numero + 1;
                            // KM is given kmf.ID, the distance row's ID, and not the kilometre
                            // value.
                            Talrolor.Controllers.EventoNumerosController.Save(new EventoNumero()
                            {
                                FK_Evento = eventfExcel.ID,
                                FK_Persona = runner.ID,
                                FK_Categoria = rows[i].categoria,
                                Numero = rows[i].numero,
                                KM= kmf.ID,
                                FK_Equipo = equipo.ID
                            });
                                excelfilas_index++;
                                if (importing_plusrow != null) {
                                    importing_plusrow(this,EventArgs.Empty);
                                }
                        }
                        // A single update at the end saves the CurrentNumero that the loop raised.
                        // If a row throws, this update does not run, although the rows before it
                        // stay saved.
                        Talrolor.Controllers.EventoController.Update(eventfExcel);
                        break;
                    case Routes.GetRunnerToShow:
                        // A runner is found by event ID and bib number. A miss sets isError with
                        // "-" as its message.
                        int evtid = (int)parameters[0];
                        int numero = (int)parameters[1];
                        List<EventoNumeroWrapper> rwrap = EventoNumerosController.ToListWrapped(EventoNumerosController.GetAllWrapped(" 1 AND N.Fk_Evento =  " + evtid + " AND Numero = " + numero));
                        if (rwrap.Count > 0)
                        {
                            EventoNumeroWrapper rw = rwrap[0];
                            List<Parcial> parciales = PartialController.ToList(PartialController.GetAll(" 1 AND  Fk_EventoNumero = " + rwrap[0].EventoNumero.ID));
                            toReturn.items.Add(rw);
                            // items[0] is the registration wrapper and items[1] is its saved
                            // partial times, one for each SavePosition call.
                            toReturn.items.Add(parciales);
                        }
                        else
                        {
                            toReturn.isError = true;
                            toReturn.errorMessage = "-";
                        }
                        break;
                    case Routes.SavePosition:
                        // Records a finish for the bib at parameters[1] in the event at
                        // parameters[0].
                        int posEventId = (int)parameters[0];
                        int posNumero = (int)parameters[1];
                        List<EventoNumeroWrapper> rwrap2 = EventoNumerosController.ToListWrapped(EventoNumerosController.GetAllWrapped(" 1 AND N.Fk_Evento =  " + posEventId + " AND Numero = " + posNumero));
                        if (rwrap2.Count > 0)
                        {
                            EventoNumeroWrapper rw2 = rwrap2[0];
                            EventoNumero registration = rw2.EventoNumero;
                            // Quotes in the sex value are doubled for the SQL literal. A null sex
                            // ends up as an empty literal, because concatenating null adds
                            // nothing.
                            string sexo = rw2.Person.Sexo == null ? null : rw2.Person.Sexo.Replace("'", "''");
                            // Both counts take only runners who already have a place, on the same
                            // distance and of the same sex; placedInCategory also requires the same
                            // category. The new place is count + 1. Example: 4 placed in the
                            // category and 19 overall give Pos 5 and PosGen 20.
                            List<EventoNumeroWrapper> placedInCategory = EventoNumerosController.ToListWrapped(EventoNumerosController.GetAllWrapped(" 1 AND N.Fk_Evento =  " + posEventId + " AND Posicion > 0 AND Fk_Categoria = " + registration.FK_Categoria
                                + " AND N.Km  = " + registration.KM+" And Sex = '"+sexo+"'"
                                ));
                            List<EventoNumeroWrapper> placedOverall = EventoNumerosController.ToListWrapped(EventoNumerosController.GetAllWrapped(" 1 AND N.Fk_Evento =  " + posEventId + " AND Posicion > 0 AND N.Km  = " + registration.KM +" And Sex = '" + sexo + "'"
                                ));
                            EventoKms distance = null;
                            // The registration's KM holds the distance row's ID, so this lookup
                            // fetches its distance.
                            List<EventoKms> ekms=EventoKmController.ToList(EventoKmController.GetAll(" 1 AND  ID = " + registration.KM));
                            if(ekms.Count>0){
                                distance=ekms[0];
                            }
                            
                            bool canChange = false;
                            // Finishes are only stored while the distance is running (status 1).
                            // If no distance row is found, distance is null, this line throws and
                            // the response comes back as ok = false.
                            if(distance.KmStatus==1){
                                canChange = true;
                            }else{
                                toReturn.isError = true;
                                toReturn.errorMessage = "Esa distancia no tiene fecha de inicio";
                            }

                            // Places are assigned only when they are still unset. A second call
                            // for the same bib keeps the earlier places but stores a new time and
                            // a new partial.
                            if (registration.Pos < 1)
                            {
                                registration.Pos = placedInCategory.Count + 1;
                            }
                            if (registration.PosGen < 1)
                            {
                                registration.PosGen = placedOverall.Count + 1;
                            }
                            try
                            {
                                // The time counts from the distance's start. A start at 09:00 with
                                // the call at 10:12:30 gives 01:12:30. Inicio is copied so that
                                // the stored start and the stored time agree.
                                TimeSpan tt = DateTime.Now - distance.FechaInicio;
                                registration.Inicio = distance.FechaInicio;
                                registration.Tiempo = tt;
                            }
                            catch (Exception)
                            { }
                            // The registration is saved only while the distance is running.
                            // Otherwise the places worked out above are discarded.
                            if (canChange)
                            {
                                List<EventoNumero> updated = EventoNumerosController.Update(registration);
                                if (updated.Count > 0)
                                {
                                    PartialController.Save(new Parcial()
                                    {
                                        Fk_EventoNumero = updated[0].ID,
                                        TiempoCheck = updated[0].Tiempo
                                    });
                                    // The registration is reloaded as a wrapper so the caller gets
                                    // the person and related records along with the new places.
                                    List<EventoNumeroWrapper> rwrap3 = EventoNumerosController.ToListWrapped(EventoNumerosController.GetAllWrapped(" 1 and N.ID = " + updated[0].ID));
                                    toReturn.items.Add(rwrap3[0]);
                                }
                            }
                            // ok is set whenever the bib was found, even when isError was also set
                            // because the distance was not running.
                            toReturn.ok = true;
                        }
                        break;
                    case Routes.UndoPosition:
                        int undoEventId = (int)parameters[0];
                        int undoNumero = (int)parameters[1];
                        List<EventoNumeroWrapper> rwrap4 = EventoNumerosController.ToListWrapped(EventoNumerosController.GetAllWrapped(" 1 AND N.Fk_Evento =  " + undoEventId + " AND Numero = " + undoNumero));
                        if (rwrap4.Count > 0)
                        {
                            EventoNumero undone = rwrap4[0].EventoNumero;
                            // Clearing the places to 0 lets the next SavePosition call assign them
                            // again. Tiempo is reset to zero, while partial rows saved earlier
                            // stay.
                            undone.Pos = 0;
                            undone.PosGen = 0;
                            undone.Tiempo = new TimeSpan();
                            toReturn.ok = true;
                            EventoNumerosController.Update(undone);
                            List<EventoNumeroWrapper> rwrap4next = EventoNumerosController.ToListWrapped(EventoNumerosController.GetAllWrapped(" 1 and N.ID = " + undone.ID));
                            toReturn.items.Add(rwrap4next[0]);
                        }
                        break;
                    case Routes.Evento_delete:
                        // Expects an EventoWrapper, and its inner Evento supplies the ID. This
                        // case makes a single delete call, by that ID.
                        EventoWrapper deletedEvent = parameters[0] as EventoWrapper;
                        Console.WriteLine("trying to delete " + (deletedEvent == null).ToString());
                        if (deletedEvent != null)
                        {
                            BaseController.Delete(EventoController.NombreDeTablaEnDB, "ID", deletedEvent.Evento.ID);
                        }
                        break;
                    case Routes.Evento_done:
                        EventoWrapper closedEvent = parameters[0] as EventoWrapper;
                        if (closedEvent != null)
                        {
                            // A closed event leaves the open list.
                            closedEvent.Evento.Abierto = false;
                            EventoController.Update(closedEvent.Evento);
                        }
                        break;
                    // An unknown route returns the empty response with no error set.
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
