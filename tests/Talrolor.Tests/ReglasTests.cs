/*
 * Checks model rules that need no server. These cover which start, finish and time controls a
 * distance shows for each KmStatus, blank time and place texts until they are set, and
 * Person.CalculateAge around a birthday. Each property test also fixes the order of the
 * PropertyChanged notifications.
 */
using System;
using System.Collections.Generic;
using Talrolor.Classes.models;
using Xunit;

namespace Talrolor.Tests
{
    /// <summary>
    /// The rules that the screens show: which distance buttons and times appear by status, how
    /// times and places read, and a runner's age.
    /// </summary>
    public class ReglasTests
    {
        [Theory]
        [InlineData(0, true, false, false, false, "")]
        [InlineData(1, false, true, true, false, "Abierto")]
        [InlineData(2, false, false, true, true, "Cerrado")]
        public void DistanciaSegunEstado(int estado, bool largar, bool finalizar, bool inicio, bool fin, string texto)
        {
            EventoKms km = new EventoKms();
            List<string> avisos = new List<string>();
            km.PropertyChanged += (s, e) => avisos.Add(e.PropertyName);
            // Status 0 only allows a start; 1 allows finishing and shows the start time; 2 shows
            // both times with no buttons. All six names are raised on each set.
            km.KmStatus = estado;
            Assert.Equal((largar, finalizar, inicio, fin, texto), (km.canStart, km.canFinish, km.canShowInicio, km.canShowFin, km.KmStatusStr));
            Assert.Equal(new[] { "KmStatus", "KmStatusStr", "canStart", "canFinish", "canShowInicio", "canShowFin" }, avisos);
        }

        [Fact]
        public void TiempoYPuestoEnBlancoHastaLlegar()
        {
            EventoNumero n = new EventoNumero();
            List<string> avisos = new List<string>();
            n.PropertyChanged += (s, e) => avisos.Add(e.PropertyName);
            Assert.Equal(("", "", ""), (n.TiempoStr, n.PosStr, n.PosGenStr));
            // A TimeSpan of 0:41:07 is expected to read "00:41:07", and the places read as plain
            // numbers.
            n.Tiempo = new TimeSpan(0, 41, 7);
            n.Pos = 3;
            n.PosGen = 12;
            Assert.Equal(("00:41:07", "3", "12"), (n.TiempoStr, n.PosStr, n.PosGenStr));
            Assert.Equal(new[] { "Tiempo", "TiempoStr", "Pos", "PosStr", "PosGen", "PosGenStr" }, avisos);
        }

        [Fact]
        public void EdadRestaUnAnioAntesDelCumpleanios()
        {
            DateTime hoy = DateTime.Now;
            Assert.Equal(30, Person.CalculateAge(hoy.AddYears(-30)));
            // A birth date exactly 30 years before today gives 30; one day later the birthday
            // hasn't come yet, so the result is 29.
            Assert.Equal(29, Person.CalculateAge(hoy.AddYears(-30).AddDays(1)));
        }
    }
}
