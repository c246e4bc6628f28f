/*
 * Holds one time check as a bindable record: ID, the Fk_EventoNumero it refers to and the
 * TiempoCheck span. Each setter stores its value, then raises a change notification named after
 * the property.
 */
using System;
using Useful.Lib.Classes;

namespace Talrolor.Classes.models
{
    public class Parcial : ChangeNotifier
    {
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; OnPropertyChanged("ID"); }
        }

        private int _Fk_EventoNumero;
        public int Fk_EventoNumero
        {
            get { return _Fk_EventoNumero; }
            set { _Fk_EventoNumero = value; OnPropertyChanged("Fk_EventoNumero"); }
        }

        private TimeSpan _TiempoCheck;
        public TimeSpan TiempoCheck
        {
            get { return _TiempoCheck; }
            set { _TiempoCheck = value; OnPropertyChanged("TiempoCheck"); }
        }

    }
}
