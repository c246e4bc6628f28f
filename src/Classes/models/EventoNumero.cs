/*
 * Holds one Numero within an event, carrying FK_Evento, FK_Persona, FK_Equipo and FK_Categoria
 * IDs, start and end times, elapsed Tiempo, a KM value and two positions. Each setter stores the
 * value and raises a notification named after the property. The Str properties turn default or
 * non-positive values into empty text for display, and each is notified alongside the value it
 * reads, so a display bound to the text refreshes when that value changes.
 */
using System;
using Useful.Lib.Classes;

namespace Talrolor.Classes.models
{
    public class EventoNumero : ChangeNotifier
    {
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; OnPropertyChanged("ID"); }
        }

        private int _FK_Evento;
        public int FK_Evento
        {
            get { return _FK_Evento; }
            set { _FK_Evento = value; OnPropertyChanged("FK_Evento"); }
        }

        private int _FK_Persona;
        public int FK_Persona
        {
            get { return _FK_Persona; }
            set { _FK_Persona = value; OnPropertyChanged("FK_Persona"); }
        }

        private int _Numero;
        public int Numero
        {
            get { return _Numero; }
            set { _Numero = value; OnPropertyChanged("Numero"); }
        }

        private DateTime _Inicio;
        public DateTime Inicio
        {
            get { return _Inicio; }
            set { _Inicio = value; OnPropertyChanged("Inicio"); }
        }

        /// <summary>
        /// Setting Inicio or Fin does not recompute Tiempo; each is stored on its own.
        /// </summary>
        private DateTime _Fin;
        public DateTime Fin
        {
            get { return _Fin; }
            set {
                _Fin = value; OnPropertyChanged("Fin");
            }
        }

        /// <summary>
        /// Also notifies TiempoStr, which is computed from this value.
        /// </summary>
        private TimeSpan _Tiempo;
        public TimeSpan Tiempo
        {
            get { return _Tiempo; }
            set { _Tiempo = value; OnPropertyChanged("Tiempo");
                OnPropertyChanged("TiempoStr");
            }
        }

        public string TiempoStr
        {
            get
            {
                // Only an exactly zero span prints as "00:00:00", so only zero is blanked; 1h 2m
                // 3s shows "01:02:03", a span over a day shows like "1.00:00:00", and a negative
                // one keeps its sign.
                if (Tiempo.ToString() == "00:00:00")
                    return "";
                return Tiempo.ToString();
            }
        }
        /// <summary>
        /// A double here, unlike the int KM on EventoKms.
        /// </summary>
        private double _KM;
        public double KM
        {
            get { return _KM; }
            set { _KM = value; OnPropertyChanged("KM"); }
        }

        private int _Pos;
        public int Pos
        {
            get { return _Pos; }
            set { _Pos = value; OnPropertyChanged("Pos"); OnPropertyChanged("PosStr"); }
        }

        private int _PosGen;
        public int PosGen
        {
            get { return _PosGen; }
            set { _PosGen = value; OnPropertyChanged("PosGen"); OnPropertyChanged("PosGenStr"); }
        }

        private int _FK_Equipo;
        public int FK_Equipo
        {
            get { return _FK_Equipo; }
            set { _FK_Equipo = value; OnPropertyChanged("FK_Equipo"); }
        }

        public string PosStr
        {
            get
            {
                // Zero, the unset default, and negative values show blank; 3 shows "3".
                if (Pos <= 0)
                    return "";
                return Pos + "";
            }
        }

        public string PosGenStr
        {
            get
            {
                // Same rule as PosStr, applied to PosGen.
                if (PosGen <= 0)
                    return "";
                return PosGen + "";
              
            }
        }

        private int _FK_Categoria;
        public int FK_Categoria
        {
            get { return _FK_Categoria; }
            set { _FK_Categoria = value; OnPropertyChanged("FK_Categoria"); }
        }

    }
}
