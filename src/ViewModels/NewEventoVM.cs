/*
 * Backs the form for a new event. It starts from an Evento dated now and marked open, copies the
 * chosen city's postal code into it, and saves it through app.Route on a worker thread. It returns
 * to the main menu after a successful save or a cancel.
 */
using Microsoft.Win32;
using Talrolor.Classes;
using Talrolor.Classes.models;
using Talrolor.ViewModels.Ambs;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Useful.Lib.Classes;
using Useful.Lib.CommandHandlers;

namespace Talrolor.ViewModels
{
    public class NewEventoVM : BaseViewModel
    {
        private Evento _currentEvent;
        private City _SelectedCity;
        private ICommand _SaveCmd;
        private ICommand _CancelCmd;
        public Evento currentEvent
        {
            get => _currentEvent;
            set
            {
                _currentEvent = value;
                OnPropertyChanged("currentEvent");
            }
        }

        public string SelectedStr { get => _SelectedStr; set { _SelectedStr = value; OnPropertyChanged("SelectedStr"); } }
        public City SelectedCity {
            get => _SelectedCity;
            set
            {
                _SelectedCity = value;
                OnSelectedCity();
                OnPropertyChanged("SelectedCity"); }
        }

        /// <summary>
        /// Does nothing when editing is false or the city is null. Otherwise the event's
        /// CodigoPostal is overwritten before the SelectedCity change notice is raised.
        /// </summary>
        private void OnSelectedCity()
        {
            if (!editing) return;
            if (SelectedCity == null) return;
            currentEvent.CodigoPostal = SelectedCity.CodigoPostal;
        }

        /// <summary>
        /// Starts true, so choosing a city updates the event unless a caller sets this to false.
        /// </summary>
        public bool editing = true;

        private string _SelectedStr = ""; 
        public NewEventoVM(ClientApp a_app) : base(a_app)
        {
            currentEvent = new Evento();
            currentEvent.Fecha = DateTime.Now;
            currentEvent.Abierto = true;
        }
        public ICommand SaveCmd
        {
            get
            {
                if (_SaveCmd == null) _SaveCmd = new CommandHandler(() =>
                {
                    Thread _trd = new Thread(SaveNewEvent);
                    _trd.Start();
                });
                return _SaveCmd;
            }
        }

        private void SaveNewEvent()
        {

            // An error reply shows its message and leaves the form open. Only a reply with ok set
            // shows the success message and navigates; a reply with neither flag does nothing.
            ServerResponse _r = app.Route(Routes.Eventos_save, new List<object>() { currentEvent});
            if (_r.isError)
            {
                MessageBox.Show( _r.errorMessage );
                return;
            }
            if (_r.ok)
            {
                MessageBox.Show("Guardado con éxito");
                // Navigation goes through the dispatcher because this method runs on a worker
                // thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    app.main.LoadView(views.MainMenu);
                });
            }
        }

        public ICommand CancelCmd
        {
            get
            {
                // When called from the UI thread, Dispatcher.Invoke runs the navigation directly.
                if (_CancelCmd == null) _CancelCmd = new CommandHandler(() => { Application.Current.Dispatcher.Invoke(() =>
                {
                    app.main.LoadView(views.MainMenu);
                });
                });
                return _CancelCmd;
            }
        }
    }
}
