/*
 * Builds a three-runner spreadsheet with ClosedXML, reads it back through ExcelHandler.ToDb and
 * routes the rows into a new event with ExcelToDb. It then checks what reached the database
 * through the open-events, details and registrants routes. Planilla writes the file, and each test
 * runs on the fresh server that Servidor creates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using Talrolor.Classes;
using Talrolor.Classes.models;
using Talrolor.Classes.wrappers;
using Talrolor.ViewModels.Ambs;
using Xunit;

namespace Talrolor.Tests
{
    /// <summary>
    /// Importing runners from a spreadsheet into a new event.
    /// </summary>
    public class ImportacionTests : Servidor
    {
        /// <summary>
        /// Writes the sheet to the same temp path on every call; the tests don't overlap because
        /// Servidor.cs disables parallel runs. Only cell A1 holds a header, so the data starts on
        /// row 2.
        /// </summary>
        private static string Planilla()
        {
            string archivo = Path.Combine(Path.GetTempPath(), "talrolor-importacion.xlsx");
            using (XLWorkbook libro = new XLWorkbook())
            {
                IXLWorksheet hoja = libro.AddWorksheet("Inscriptos");
                hoja.Cell(1, 1).Value = "Numero";
                // The first runner's sex is "m " (lower case with a trailing space) and the second
                // runner's team is empty; the assertions below expect "M" and no team for these.
                object[][] filas =
                {
                    new object[] { 101, "10K", "Pérez", "Juan", "m ", "18-29", 30111222, new DateTime(1995, 3, 5), "Los Rápidos" },
                    new object[] { 102, "21K", "Gómez", "Ana", "F", "40-49", 28333444, new DateTime(1980, 7, 20), "" },
                    new object[] { 103, "10K", "López", "Luis", "M", "60 y más", 12555666, new DateTime(1960, 1, 2), "Los Rápidos" },
                };
                for (int i = 0; i < filas.Length; i++)
                {
                    object[] f = filas[i];
                    // Row i of filas lands on sheet row i+2, so column 12 reads "341-2", "341-3"
                    // and "341-4"; columns 9 to 11 and 13 stay empty.
                    int fila = i + 2;
                    hoja.Cell(fila, 1).Value = (int)f[0];
                    hoja.Cell(fila, 2).Value = (string)f[1];
                    hoja.Cell(fila, 3).Value = (string)f[2];
                    hoja.Cell(fila, 4).Value = (string)f[3];
                    hoja.Cell(fila, 5).Value = (string)f[4];
                    hoja.Cell(fila, 6).Value = (string)f[5];
                    hoja.Cell(fila, 7).Value = (int)f[6];
                    hoja.Cell(fila, 8).Value = (DateTime)f[7];
                    hoja.Cell(fila, 12).Value = "341-" + fila;
                    hoja.Cell(fila, 14).Value = "Rosario";
                    hoja.Cell(fila, 15).Value = (string)f[8];
                }
                libro.SaveAs(archivo);
            }
            return archivo;
        }

        [Fact]
        public void PlanillaSeImportaEnUnEventoNuevo()
        {
            // ToDb is expected to turn the category texts into IDs 1, 3 and 5 and "10K"/"21K" into
            // 10 and 21 before anything is saved.
            List<ExcelRowsInfo> filas = new ExcelHandler().ToDb(Planilla());
            Assert.Equal(new[] { 1, 3, 5 }, filas.Select(f => f.categoria));
            Assert.Equal(new[] { 10, 21, 10 }, filas.Select(f => f.distancia));
            Assert.Equal(new DateTime(1980, 7, 20), filas[1].nacimiento);

            int avisos = 0;
            // Counts importing_plusrow, which the assertions expect once per row; after the import
            // both progress counters equal the row count, 3.
            server.importing_plusrow += (s, e) => avisos++;
            var r = Route(Routes.ExcelToDb, filas, new Evento { Descripcion = "Importada", Fecha = new DateTime(2026, 3, 5), Abierto = true });
            Assert.False(r.isError);
            Assert.Equal(3, avisos);
            Assert.Equal((3, 3), (server.excelfilas_index, server.excelFilas));

            int evento = Assert.Single((List<EventoWrapper>)Route(Routes.Eventos_getOpen).items[0]).Evento.ID;
            var inscriptos = Inscriptos(evento).OrderBy(n => n.EventoNumero.Numero).ToList();
            Assert.Equal(new[] { 101, 102, 103 }, inscriptos.Select(n => n.EventoNumero.Numero));
            Assert.Equal(new[] { "Pérez, Juan", "Gómez, Ana", "López, Luis" }, inscriptos.Select(n => n.Person.NombreApellido));
            Assert.Equal(new[] { "M", "F", "M" }, inscriptos.Select(n => n.Person.Sexo));
            Assert.Equal(new[] { 1, 3, 5 }, inscriptos.Select(n => n.Categoria.ID));
            // Runners 101 and 103 share 10K, so the event ends up with two distances. They also
            // get the same team ID, while 102's empty team leaves FK_Equipo at 0.
            Assert.Equal(inscriptos[0].Distancia.ID, inscriptos[2].Distancia.ID);
            Assert.Equal(2, ((List<EventoKms>)Route(Routes.Eventos_getDetails, evento).items[1]).Count);
            Assert.Equal("Los Rápidos", inscriptos[0].Equipo.Descripcion);
            Assert.Equal(inscriptos[0].Equipo.ID, inscriptos[2].Equipo.ID);
            Assert.Equal(0, inscriptos[1].EventoNumero.FK_Equipo);
            Assert.Equal(new DateTime(1995, 3, 5), inscriptos[0].Person.Nacimiento);
        }

        [Fact]
        public void DorsalesAManoSiguenDespuesDeLosImportados()
        {
            // Imports without a Fecha, then registers a runner by hand; the expected dorsal 104 is
            // one past the highest imported number, 103.
            Route(Routes.ExcelToDb, new ExcelHandler().ToDb(Planilla()), new Evento { Descripcion = "Importada", Abierto = true });
            int evento = Assert.Single((List<EventoWrapper>)Route(Routes.Eventos_getOpen).items[0]).Evento.ID;
            EventoKms km = ((List<EventoKms>)Route(Routes.Eventos_getDetails, evento).items[1])[0];
            Assert.False(Inscribir(evento, CrearPersona(1, "Nuevo, Corredor"), km).isError);
            Assert.Equal(104, Inscriptos(evento).Max(n => n.EventoNumero.Numero));
        }
    }
}
