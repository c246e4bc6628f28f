/*
 * Drives the runner routes of an event through the Servidor base, each test creating its own
 * event, distance and people before calling Route. A distance must be started with Eventos_startKm
 * before SavePosition records a finish, UndoPosition reverses one, and GetRunnerToShow answers the
 * runner in items[0] with its partial times in items[1].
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
    /// Runners in an event: registering, the event's list, finishes, undo and the runner's card.
    /// </summary>
    public class CorredoresTests : Servidor
    {
        [Fact]
        public void InscribirDaDorsalesDelContadorYNiegaRepetidos()
        {
            int evento = CrearEvento();
            EventoKms km = AgregarDistancia(evento, 10);
            Person juan = CrearPersona(1, "Pérez, Juan");
            Assert.False(Inscribir(evento, juan, km).isError);
            Assert.False(Inscribir(evento, CrearPersona(2, "Gómez, Ana", "F"), km).isError);

            // Registering the same person in the same event a second time is refused with this
            // message.
            ServerResponse repetido = Inscribir(evento, juan, km);
            Assert.True(repetido.isError);
            Assert.Equal("Esta persona ya fue cargada en este evento.", repetido.errorMessage);

            var inscriptos = Inscriptos(evento);
            Assert.Equal(new[] { 1, 2 }, inscriptos.ConvertAll(n => n.EventoNumero.Numero));
            // A new event's counter reads 1, so 3 after two registrations and one refusal means
            // bibs 1 and 2 were handed out and the refused one took none.
            Assert.Equal(3, ((EventoWrapper)Route(Routes.Eventos_getDetails, evento).items[0]).Evento.CurrentNumero);
        }

        [Fact]
        public void InscriptosTraenPersonaCategoriaDistanciaYEquipo()
        {
            int evento = CrearEvento();
            EventoKms km = AgregarDistancia(evento, 21);
            Person ana = CrearPersona(7, "Gómez, Ana", "F");
            Equipo equipo = Talrolor.Controllers.EquipoController.Save(new Equipo { Descripcion = "Los Rápidos" })[0];
            // Category 2 is expected to read "30 a 39" in the data each test starts from; the team
            // is saved first so its ID can go into the registration.
            Route(Routes.Evento_addPerson, new EventoNumero { FK_Evento = evento, FK_Persona = ana.ID, FK_Categoria = 2, KM = km.ID, FK_Equipo = equipo.ID });

            EventoNumeroWrapper n = Assert.Single(Inscriptos(evento));
            // NumAndName is the person's name followed directly by "(nº " and the bib number.
            Assert.Equal("Gómez, Ana(nº 1)", n.NumAndName);
            Assert.Equal(ana.ID, n.Person.ID);
            Assert.Equal("F", n.Person.Sexo);
            Assert.Equal("30 a 39", n.Categoria.Description);
            Assert.Equal(km.ID, n.Distancia.ID);
            Assert.Equal(21, n.Distancia.KM);
            // AgregarDistancia called without a time is expected to give the distance an expected
            // time of 01:30:00.
            Assert.Equal(TimeSpan.Parse("01:30:00"), n.Distancia.Tiempo);
            Assert.Equal("Los Rápidos", n.Equipo.Descripcion);
        }

        [Fact]
        public void LlegadasDanPuestoPorCategoriaYGeneralPorSexoYGuardanElParcial()
        {
            int evento = CrearEvento();
            EventoKms km = AgregarDistancia(evento, 10);
            Inscribir(evento, CrearPersona(1, "Pérez, Juan"), km, 1);
            Inscribir(evento, CrearPersona(2, "López, Luis"), km, 2);
            Inscribir(evento, CrearPersona(3, "Gómez, Ana", "F"), km, 1);

            // Before the distance starts, a finish is refused and the runner's place stays empty.
            ServerResponse sinLargar = Route(Routes.SavePosition, evento, 1);
            Assert.True(sinLargar.isError);
            Assert.Equal("Esa distancia no tiene fecha de inicio", sinLargar.errorMessage);
            Assert.Equal("", Inscriptos(evento)[0].EventoNumero.PosStr);

            Route(Routes.Eventos_startKm, km.ID, evento);
            var juan = (EventoNumeroWrapper)Route(Routes.SavePosition, evento, 1).items[0];
            var luis = (EventoNumeroWrapper)Route(Routes.SavePosition, evento, 2).items[0];
            var ana = (EventoNumeroWrapper)Route(Routes.SavePosition, evento, 3).items[0];
            // Inscribir's last argument puts Luis alone in 2 and Juan and Ana in 1: Luis's
            // category place is 1 but, as the second man to finish, his overall place is 2; Ana
            // shares 1 with Juan yet gets 1 and 1, so both places are counted separately for each
            // sex.
            Assert.Equal((1, 1), (juan.EventoNumero.Pos, juan.EventoNumero.PosGen));
            Assert.Equal((1, 2), (luis.EventoNumero.Pos, luis.EventoNumero.PosGen));
            Assert.Equal((1, 1), (ana.EventoNumero.Pos, ana.EventoNumero.PosGen));

            // A second finish for bib 1 keeps the places already given but stores another partial,
            // so the runner's card lists two.
            var otra = (EventoNumeroWrapper)Route(Routes.SavePosition, evento, 1).items[0];
            Assert.Equal((1, 1), (otra.EventoNumero.Pos, otra.EventoNumero.PosGen));
            var parciales = (List<Parcial>)Route(Routes.GetRunnerToShow, evento, 1).items[1];
            Assert.Equal(2, parciales.Count);
        }

        [Fact]
        public void DeshacerLlegadaBorraPuestoYTiempo()
        {
            int evento = CrearEvento();
            EventoKms km = AgregarDistancia(evento, 10);
            Inscribir(evento, CrearPersona(1, "Pérez, Juan"), km);
            Inscribir(evento, CrearPersona(2, "López, Luis"), km);
            Route(Routes.Eventos_startKm, km.ID, evento);
            Route(Routes.SavePosition, evento, 1);

            var deshecho = (EventoNumeroWrapper)Route(Routes.UndoPosition, evento, 1).items[0];
            // Undoing clears the category place, overall place and time, and frees the place:
            // Luis, finishing next, becomes first overall.
            Assert.Equal(("", "", ""), (deshecho.EventoNumero.PosStr, deshecho.EventoNumero.PosGenStr, deshecho.EventoNumero.TiempoStr));
            var luis = (EventoNumeroWrapper)Route(Routes.SavePosition, evento, 2).items[0];
            Assert.Equal(1, luis.EventoNumero.PosGen);
        }

        [Fact]
        public void MostrarCorredorConParcialesYGuionSiNoExiste()
        {
            int evento = CrearEvento();
            EventoKms km = AgregarDistancia(evento, 10);
            Inscribir(evento, CrearPersona(1, "Pérez, Juan"), km);
            Route(Routes.Eventos_startKm, km.ID, evento);
            Route(Routes.SavePosition, evento, 1);

            ServerResponse r = Route(Routes.GetRunnerToShow, evento, 1);
            var corredor = (EventoNumeroWrapper)r.items[0];
            Assert.Equal("Pérez, Juan(nº 1)", corredor.NumAndName);
            Assert.Equal(corredor.EventoNumero.ID, Assert.Single((List<Parcial>)r.items[1]).Fk_EventoNumero);

            // A bib not registered in the event answers an error whose message is a single dash.
            ServerResponse nadie = Route(Routes.GetRunnerToShow, evento, 99);
            Assert.True(nadie.isError);
            Assert.Equal("-", nadie.errorMessage);
        }
    }
}
