/*
 * Holds one KM entry of an event with its times, a status code and a clock, as a bindable model
 * whose setters raise change notifications. KmStatus drives the status text and the four can
 * flags, which are recomputed on every read and notified together with it. The three commands do
 * no work themselves: they only raise deleteMe, startMe or finishMe with this entry as sender,
 * leaving the handling to whoever subscribed.
 */
using System;
using System.Windows.Input;
using Useful.Lib.Classes;
using Useful.Lib.CommandHandlers;

namespace Talrolor.Classes.models
{
    public class EventoKms : ChangeNotifier
    {
       
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value;
                OnPropertyChanged("ID");
            }
        }

       
        private int _FK_Evento;
        public int FK_Evento
        {
            get { return _FK_Evento; }
            set { _FK_Evento = value;
                OnPropertyChanged("FK_Evento");
            }
        }

        private int _KM;
        public int KM
        {
            get { return _KM; }
            set { _KM = value;
                OnPropertyChanged("KM"); }
        }

        private TimeSpan _Tiempo;
        public TimeSpan Tiempo
        {
            get { return _Tiempo; }
            set { _Tiempo = value;
                OnPropertyChanged("Tiempo"); }
        }
        

        private DateTime _FechaInicio;
        public DateTime FechaInicio
        {
            get { return _FechaInicio; }
            set { _FechaInicio = value;
                OnPropertyChanged("FechaInicio"); }
        }
        
        private DateTime _FechaFin;
        public DateTime FechaFin
        {
            get { return _FechaFin; }
            set { _FechaFin = value;
                OnPropertyChanged("FechaFin"); }
        }

        /// <summary>
        /// Stored exactly as given: nothing in this class derives it from FechaInicio or Tiempo.
        /// </summary>
        private DateTime _FinEstimado;
        public DateTime FinEstimado
        {
            get { return _FinEstimado; }
            set { _FinEstimado = value;
                OnPropertyChanged("FinEstimado"); }
        }

        /// <summary>
        /// Status codes read here are 0 before start, 1 while open and 2 once closed; a new
        /// instance starts at 0.
        /// </summary>
        private int _KmStatus;
        public int KmStatus
        {
            get { return _KmStatus; }
            // The status text, the buttons and the times shown derive from KmStatus, so they are
            // notified with it.
            set { _KmStatus = value;
                OnPropertyChanged("KmStatus");
                OnPropertyChanged("KmStatusStr");
                OnPropertyChanged("canStart");
                OnPropertyChanged("canFinish");
                OnPropertyChanged("canShowInicio");
                OnPropertyChanged("canShowFin"); }
        }

        /// <summary>
        /// Any code other than 1 or 2, including the starting 0, yields empty text.
        /// </summary>
        public string KmStatusStr
        {
            get {
                switch (KmStatus)
                {
                    case 1:
                        return "Abierto";
                    case 2:
                        return "Cerrado";
                    default:
                        return "";
                }
                 }
        }
        /// <summary>
        /// True only at 0, so a fresh entry offers start and loses it as soon as the status moves
        /// on.
        /// </summary>
        public bool canStart
        {
            get {
                if(KmStatus == 0)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// True only at 1, so finish is offered after start and before close.
        /// </summary>
        public bool canFinish
        {
            get
            {
                if (KmStatus == 1)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Uses &gt;=, so it stays true past the threshold; at status 2 both the start and end
        /// times show, and an unknown code such as 3 also shows both.
        /// </summary>
        public bool canShowInicio
        {
            get
            {
                if (KmStatus >= 1)
                    return true;
                return false;
            }
        }

        public bool canShowFin
        {
            get
            {
                if (KmStatus >= 2)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// The setter notifies only when the whole clock object is replaced; its ticking notifies
        /// through the Relojito's own Timer property.
        /// </summary>
        private Relojito _Timer;
        public Relojito Timer
        {
            get { return _Timer; }
            set { _Timer = value; OnPropertyChanged("Timer");
            }
        }

        private bool _IsChecked;
        public bool IsChecked
        {
            get { return _IsChecked; }
            set { _IsChecked = value; OnPropertyChanged("IsChecked"); }
        }

        public event EventHandler deleteMe;
        /// <summary>
        /// Created on first read and cached, so every later read returns the same command instance.
        /// </summary>
        private ICommand _RemoteCmd;
        public ICommand RemoteCmd
        {
            get
            {
                return _RemoteCmd ?? (_RemoteCmd = new CommandHandler(() =>
                {
                    // The null check keeps the command from throwing when no handler is attached;
                    // the entry never removes itself.
                    if (deleteMe != null)
                        deleteMe(this, EventArgs.Empty);
                    return;

                }, null));
            }
        }


        public event EventHandler startMe;
        private ICommand _startCmd;
        public ICommand startCmd
        {
            get
            {
                // Raises startMe whatever KmStatus holds; canStart is exposed separately and is
                // not consulted here.
                return _startCmd ?? (_startCmd = new CommandHandler(() =>
                {
                    if (startMe != null)
                        startMe(this, EventArgs.Empty);
                    return;

                }, null));
            }
        }

        public event EventHandler finishMe;
        private ICommand _finishCmd;
        public ICommand finishCmd
        {
            get
            {
                // Same pattern as startCmd: finishMe is raised regardless of canFinish.
                return _finishCmd ?? (_finishCmd = new CommandHandler(() =>
                {
                    if (finishMe != null)
                        finishMe(this, EventArgs.Empty);
                    return;

                }, null));
            }
        }

    }
}
