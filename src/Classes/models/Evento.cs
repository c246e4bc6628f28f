/*
 * Bindable race event record whose setters raise change notifications for data binding. Setting
 * Fecha also raises FechaStr, the short date text derived from it. Abierto decides whether the
 * event shows up among the open events. CurrentNumero holds the next bib to hand out: adding a
 * runner takes that bib and raises the counter by one, and the Excel import moves it past the
 * highest bib it imports.
 */
using System;
using Useful.Lib.Classes;
namespace Talrolor.Classes.models
{
    public class Evento : ChangeNotifier
    {
        int _ID;

        public int ID
        {
            get { return _ID; }
            set { _ID = value; OnPropertyChanged("ID"); }
        }
        DateTime _Fecha;

        public DateTime Fecha
        {
            get { return _Fecha; }
            set { _Fecha = value; OnPropertyChanged("Fecha"); OnPropertyChanged("FechaStr"); }
        }

        /// <summary>
        /// Uses the current culture's short date pattern. The catch returns an empty string if
        /// formatting throws.
        /// </summary>
        public string FechaStr
        {
            get
            {
                try
                {
                    return Fecha.ToShortDateString();
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }
        string _Descripcion="";

        public string Descripcion
        {
            get { return _Descripcion; }
            set { _Descripcion = value; OnPropertyChanged("Descripcion"); }
        }
        string _Origen = "";

        public string Origen
        {
            get { return _Origen; }
            set { _Origen = value; OnPropertyChanged("Origen"); }
        }
        int _CodigoPostal;

        public int CodigoPostal
        {
            get { return _CodigoPostal; }
            set { _CodigoPostal = value; OnPropertyChanged("CodigoPostal"); }
        }
        DateTime _FechaInicio;

        public DateTime FechaInicio
        {
            get { return _FechaInicio; }
            set { _FechaInicio = value; OnPropertyChanged("FechaInicio"); }
        }
        DateTime _FechaFin;

        public DateTime FechaFin
        {
            get { return _FechaFin; }
            set { _FechaFin = value; OnPropertyChanged("FechaFin"); }
        }
        bool _Abierto;

        public bool Abierto
        {
            get { return _Abierto; }
            set { _Abierto = value; OnPropertyChanged("Abierto"); }
        }
        int _CurrentNumero;

        public int CurrentNumero
        {
            get { return _CurrentNumero; }
            set { _CurrentNumero = value; OnPropertyChanged("CurrentNumero"); }
        }

    }
}
