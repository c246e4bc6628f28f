/*
 * Drives the event and distance routes through the Servidor base. Eventos_getOpen answers the open
 * events as a list in items[0], Eventos_getDetails the event in items[0] with its distances in
 * items[1], and the distance routes the event's updated distance list in items[0]. Several tests
 * use Assert.Single on the open events, so each relies on starting with no other open event.
 */
using System;
using System.Collections.Generic;
using Talrolor.Classes;
using Talrolor.Classes.models;
using Talrolor.Classes.wrappers;
using Useful.Lib.Classes;
using Xunit;

namespace Talrolor.Tests
{
    /// <summary>
    /// Events and their distances: create, list, details, add and delete a distance, start and
    /// finish.
    /// </summary>
    public class EventosTests : Servidor
    {
        [Fact]
        public void EventoGuardadoApareceAbiertoConSuCiudad()
        {
            // The city comes from postal code 2000 and is expected to read "Rosario 2000" in Santa
            // Fe in the data the tests start from.
            ServerResponse r = Route(Routes.Eventos_save, new Evento { Descripcion = "Maratón", Fecha = new DateTime(2026, 3, 5), CodigoPostal = 2000, Abierto = true, Origen = "Club" });
            Assert.True(r.ok);
            EventoWrapper e = Assert.Single((List<EventoWrapper>)Route(Routes.Eventos_getOpen).items[0]);
            Assert.Equal("Maratón", e.Evento.Descripcion);
            // FechaStr is day/month/year, so 5 March 2026 reads 05/03/2026.
            Assert.Equal("05/03/2026", e.Evento.FechaStr);
            Assert.Equal("Club", e.Evento.Origen);
            // A new event's bib counter starts at 1.
            Assert.Equal(1, e.Evento.CurrentNumero);
            Assert.Equal("Rosario 2000", e.City.Codigo_Nombre);
            Assert.Equal("Santa Fe", e.City.Provincia);
        }

        [Fact]
        public void DetallesTraenElEventoYSusDistancias()
        {
            int evento = CrearEvento();
            int otro = CrearEvento("Otra");
            AgregarDistancia(evento, 10);
            AgregarDistancia(otro, 21);
            // The other event's 21 km distance must not be listed among this one's.
            ServerResponse r = Route(Routes.Eventos_getDetails, evento);
            Assert.Equal(evento, ((EventoWrapper)r.items[0]).Evento.ID);
            Assert.Equal("Rosario 2000", ((EventoWrapper)r.items[0]).City.Codigo_Nombre);
            EventoKms km = Assert.Single((List<EventoKms>)r.items[1]);
            Assert.Equal(10, km.KM);
        }

        [Fact]
        public void AgregarDistanciaGuardaKmYTiempoPrevisto()
        {
            int evento = CrearEvento();
            EventoKms km = AgregarDistancia(evento, 15, "01:30:00");
            Assert.Equal(evento, km.FK_Evento);
            Assert.Equal(TimeSpan.Parse("01:30:00"), km.Tiempo);
            // KmStatus 0 is a distance not yet started; 1 follows a start and 2 a finish, as the
            // start-and-finish test shows.
            Assert.Equal(0, km.KmStatus);
        }

        [Fact]
        public void BorrarDistanciaSeNiegaConCorredoresYSeHaceSinEllos()
        {
            int evento = CrearEvento();
            EventoKms ocupada = AgregarDistancia(evento, 10);
            EventoKms libre = AgregarDistancia(evento, 21);
            Inscribir(evento, CrearPersona(1, "Pérez, Juan"), ocupada);

            // A distance with registered runners cannot be deleted; the free one can, and the
            // answer lists the distances left.
            ServerResponse negada = Route(Routes.Eventos_DeleteDistance, ocupada.ID, evento);
            Assert.True(negada.isError);
            Assert.Equal("No se puede borrar porque tiene corredores anotados en esta distancia", negada.errorMessage);

            var quedan = (List<EventoKms>)Route(Routes.Eventos_DeleteDistance, libre.ID, evento).items[0];
            Assert.Equal(ocupada.ID, Assert.Single(quedan).ID);
        }

        [Fact]
        public void LargarUnaYVariasDistanciasYFinalizarUna()
        {
            int evento = CrearEvento();
            EventoKms diez = AgregarDistancia(evento, 10, "01:00:00");
            EventoKms veinte = AgregarDistancia(evento, 21, "02:00:00");
            EventoKms treinta = AgregarDistancia(evento, 30, "03:00:00");
            // One second of slack lets the range check pass if the stored start time drops its
            // fraction of a second.
            DateTime antes = DateTime.Now.AddSeconds(-1);

            var lista = (List<EventoKms>)Route(Routes.Eventos_startKm, diez.ID, evento).items[0];
            EventoKms largada = lista.Find(k => k.ID == diez.ID);
            Assert.Equal(1, largada.KmStatus);
            Assert.InRange(largada.FechaInicio, antes, DateTime.Now);
            // The estimated end is the start plus the distance's expected time: 1 hour here, 3
            // hours for the 30 km one below.
            Assert.Equal(largada.FechaInicio.AddHours(1), largada.FinEstimado);
            Assert.Equal(0, lista.Find(k => k.ID == veinte.ID).KmStatus);

            // Starting a list of distances gives each the same start time.
            lista = (List<EventoKms>)Route(Routes.Eventos_startKm, new List<EventoKms> { veinte, treinta }, evento).items[0];
            EventoKms v = lista.Find(k => k.ID == veinte.ID), t = lista.Find(k => k.ID == treinta.ID);
            Assert.Equal(1, v.KmStatus);
            Assert.Equal(v.FechaInicio, t.FechaInicio);
            Assert.Equal(v.FechaInicio.AddHours(3), t.FinEstimado);

            lista = (List<EventoKms>)Route(Routes.Eventos_finishKm, diez.ID, evento).items[0];
            EventoKms fin = lista.Find(k => k.ID == diez.ID);
            Assert.Equal(2, fin.KmStatus);
            Assert.InRange(fin.FechaFin, fin.FechaInicio, DateTime.Now);
            // The run time is the elapsed time from start to finish, cut to whole seconds by
            // formatting it as hours, minutes and seconds.
            Assert.Equal(TimeSpan.Parse((fin.FechaFin - fin.FechaInicio).ToString(@"hh\:mm\:ss")), fin.Tiempo);
        }

        [Fact]
        public void CerrarEventoLoSacaDeLosAbiertos()
        {
            CrearEvento("Sigue");
            Route(Routes.Eventos_save, new Evento { Descripcion = "Terminada", FechaInicio = new DateTime(2026, 3, 5, 8, 0, 0), Abierto = true });
            var abiertos = (List<EventoWrapper>)Route(Routes.Eventos_getOpen).items[0];
            EventoWrapper terminada = abiertos.Find(e => e.Evento.Descripcion == "Terminada");
            // Closing an event drops it from the open list but keeps its start date, which GetONe
            // reads back with the ID given as text.
            Route(Routes.Evento_done, terminada);
            Assert.Equal("Sigue", Assert.Single((List<EventoWrapper>)Route(Routes.Eventos_getOpen).items[0]).Evento.Descripcion);
            Assert.Equal(new DateTime(2026, 3, 5, 8, 0, 0), Talrolor.Controllers.EventoController.GetONe(terminada.Evento.ID.ToString())[0].FechaInicio);
        }

        [Fact]
        public void BorrarEventoLoSacaDelMenu()
        {
            CrearEvento("Queda");
            CrearEvento("Se va");
            var abiertos = (List<EventoWrapper>)Route(Routes.Eventos_getOpen).items[0];
            // Deleting takes the wrapper from the open list, and only the other event stays open.
            Route(Routes.Evento_delete, abiertos.Find(e => e.Evento.Descripcion == "Se va"));
            Assert.Equal("Queda", Assert.Single((List<EventoWrapper>)Route(Routes.Eventos_getOpen).items[0]).Evento.Descripcion);
        }
    }
}
