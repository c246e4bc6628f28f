/*
 * Checks the runners' save, update, delete, search and paging routes and the cities' list routes
 * on a fresh server, reading paged lists through Pagina. The city tests depend on the cities and
 * categories the server already holds: eleven and five, by the assertions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Talrolor.Classes;
using Talrolor.Classes.models;
using Useful.Lib.Classes;
using Xunit;

namespace Talrolor.Tests
{
    /// <summary>
    /// The runners' and cities' maintenance screens, as ABMInfo routes them.
    /// </summary>
    public class MantenimientoTests : Servidor
    {
        /// <summary>
        /// Calls server.Route with no parameter list, passing the page number, page size and search
        /// text; the page's rows come back in items[0] and the page count in PagesQuantity.
        /// </summary>
        private List<object> Pagina(Routes route, int pagina, int tamano, string busqueda, out int paginas)
        {
            ServerResponse r = server.Route(route, null, pagina, tamano, busqueda);
            paginas = r.PagesQuantity;
            return (List<object>)r.items[0];
        }

        [Fact]
        public void CorredoresSeGuardanActualizanBuscanYPaginan()
        {
            CrearPersona(30111222, "Pérez, Juan");
            CrearPersona(30333444, "Gómez, Ana", "F");
            Person luis = CrearPersona(31555666, "López, Luis");

            luis.Telefono = "341-555";
            luis.Nacimiento = new DateTime(1980, 12, 1);
            Assert.False(Route(Routes.personas_update, luis).isError);
            Person guardado = ((List<Person>)Route(Routes.personas_getAll_All).items[0]).Single(p => p.ID == luis.ID);
            Assert.Equal("341-555", guardado.Telefono);
            Assert.Equal(new DateTime(1980, 12, 1), guardado.Nacimiento);

            Assert.Equal("Gómez, Ana", ((Person)Assert.Single(Pagina(Routes.personas_getAll, 1, 50, "Gómez", out _))).NombreApellido);
            // Only the two document numbers starting with "30" match, so the search text is
            // expected to match document numbers as well as names.
            Assert.Equal(2, Pagina(Routes.personas_getAll, 1, 50, "30", out _).Count);
            // Three runners at two per page give two pages; the last-created runner is expected
            // alone on page 2.
            var segunda = Pagina(Routes.personas_getAll, 2, 2, "", out int paginas);
            Assert.Equal(2, paginas);
            Assert.Equal(luis.ID, ((Person)Assert.Single(segunda)).ID);

            // A parameter that isn't a Person yields an error response with this message rather
            // than an exception.
            ServerResponse sinPersona = Route(Routes.personas_save, "no es persona");
            Assert.True(sinPersona.isError);
            Assert.Equal("No existe el objecto persona", sinPersona.errorMessage);
        }

        [Fact]
        public void CorredorSeBorra()
        {
            CrearPersona(1, "Pérez, Juan");
            Person ana = CrearPersona(2, "Gómez, Ana", "F");
            Assert.False(Route(Routes.personas_delete, ana).isError);
            Assert.Equal(1, ((Person)Assert.Single(Pagina(Routes.personas_getAll, 1, 50, "", out _))).NroDoc);

            ServerResponse sinPersona = Route(Routes.personas_delete, "no es persona");
            Assert.True(sinPersona.isError);
            Assert.Equal("No existe el objecto persona", sinPersona.errorMessage);
        }

        [Fact]
        public void CiudadesSeBuscanYPaginanYVienenConLasCategorias()
        {
            City rosario = (City)Assert.Single(Pagina(Routes.ciuades_getAll, 1, 50, "Rosa", out _));
            Assert.Equal((2000, "Santa Fe"), (rosario.CodigoPostal, rosario.Provincia));

            // Eleven cities at five per page give three pages (5 + 5 + 1), so page 3 holds one
            // city.
            var tercera = Pagina(Routes.ciuades_getAll, 3, 5, "", out int paginas);
            Assert.Equal(3, paginas);
            Assert.Single(tercera);

            ServerResponse todo = Route(Routes.ciuades_getAll_All);
            Assert.Equal(11, ((List<City>)todo.items[0]).Count);
            Assert.Equal(new[] { "Hasta 29", "30 a 39", "40 a 49", "50 a 59", "60 y más" }, ((List<Category>)todo.items[1]).Select(c => c.Description));

            // Updates category 5 directly through the controller; the next ciuades_getAll_All is
            // expected to show the new text in items[1].
            Talrolor.Controllers.CategoryController.Update(new Category { ID = 5, Description = "60 o más" });
            Assert.Equal(new[] { "Hasta 29", "30 a 39", "40 a 49", "50 a 59", "60 o más" }, ((List<Category>)Route(Routes.ciuades_getAll_All).items[1]).Select(c => c.Description));
        }
    }
}
