/*
 * Gives each test a fresh server: the constructor deletes the database file beside the ServerApp
 * assembly before creating ServerApp. The helpers wrap Route for saving events, distances, runners
 * and registrations and for reading back what was saved. Tests run one at a time because they
 * share that file and the spreadsheet path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using Talrolor.Classes;
using Talrolor.Classes.models;
using Talrolor.Classes.wrappers;
using Useful.Lib.Classes;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Talrolor.Tests
{
    /// <summary>
    /// A fresh database and server for each test, routed as ClientApp routes.
    /// </summary>
    public abstract class Servidor
    {
        [ModuleInitializer]
        internal static void Cultura()
        {
            // The users' regional format (dd/MM/yyyy), which the controllers parse.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("es-MX");
            // DefaultThreadCurrentCulture covers threads started later; the initializer's own
            // thread is set here as well.
            CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture;
        }

        protected readonly ServerApp server;

        protected Servidor()
        {
            // xUnit builds a new instance for each test, so this runs before every test;
            // File.Delete doesn't throw when the file is absent.
            File.Delete(Path.Combine(Path.GetDirectoryName(typeof(ServerApp).Assembly.Location), "db/Talrolor.accdb"));
            server = new ServerApp();
        }

        protected ServerResponse Route(Routes route, params object[] parametros)
        {
            // Copies the params array into the List<object> that ServerApp.Route takes.
            return server.Route(route, new List<object>(parametros));
        }

        protected int CrearEvento(string descripcion = "Maratón")
        {
            Route(Routes.Eventos_save, new Evento { Descripcion = descripcion, Fecha = new DateTime(2026, 3, 5), CodigoPostal = 2000, Abierto = true });
            // Finds the saved event by description among the open ones, so when two open events
            // share a description the first is returned.
            return ((List<EventoWrapper>)Route(Routes.Eventos_getOpen).items[0]).Find(e => e.Evento.Descripcion == descripcion).Evento.ID;
        }

        protected EventoKms AgregarDistancia(int evento, int km, string tiempo = "01:30:00")
        {
            // The route returns the event's distances in items[0]; the new one is picked out by
            // its kilometres.
            var lista = (List<EventoKms>)Route(Routes.Eventos_SaveDistance, km, evento, TimeSpan.Parse(tiempo)).items[0];
            return lista.Find(k => k.KM == km);
        }

        protected Person CrearPersona(int documento, string nombre, string sexo = "M")
        {
            Route(Routes.personas_save, new Person { NroDoc = documento, NombreApellido = nombre, Sexo = sexo, Nacimiento = new DateTime(1990, 3, 5) });
            // Looks the runner up by document number after saving; every runner gets the same
            // birth date.
            return ((List<Person>)Route(Routes.personas_getAll_All).items[0]).Find(p => p.NroDoc == documento);
        }

        protected ServerResponse Inscribir(int evento, Person persona, EventoKms distancia, int categoria = 1)
        {
            // KM takes the distance row's ID, not its kilometres.
            return Route(Routes.Evento_addPerson, new EventoNumero { FK_Evento = evento, FK_Persona = persona.ID, FK_Categoria = categoria, KM = distancia.ID });
        }

        protected List<EventoNumeroWrapper> Inscriptos(int evento)
        {
            return (List<EventoNumeroWrapper>)Route(Routes.Evento_getPersons, evento).items[0];
        }
    }
}
