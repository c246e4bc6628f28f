/*
 * Loads and edits one event's details: its distances (Kms) and its registered numbers (Numeros).
 * All data is fetched through app.Route on worker threads. On an error reply the message is shown
 * and nothing changes; otherwise items[0], and for details also items[1], is cast and copied into
 * the bound collections on the UI thread through Application.Current.Dispatcher.Invoke.
 * populateKms subscribes every distance row to its delete, start and finish events, so row actions
 * come back here with the row as sender and end with a fresh list from the server. Each command
 * getter builds its handler once and caches it.
 */
using Talrolor.Classes;
using Talrolor.Classes.models;
using Talrolor.Classes.wrappers;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Useful.Lib.Classes;
using Useful.Lib.CommandHandlers;

namespace Talrolor.ViewModels
{
    public class EventoDetallesVM : BaseViewModel
    {
        private string _NewDistanceStr = "";
        /// <summary>
        /// Kept in step with _NewTimeSpan by the NewTimeSpanStr setter, which parses every value it
        /// receives.
        /// </summary>
        private string _newTimeSpanStr = "00:00:00";
        private TimeSpan _NewTimeSpan;
        private EventoWrapper _currentEvent;
        private ObservableCollection<EventoKms> _Kms = new ObservableCollection<EventoKms>();
        private ObservableCollection<EventoNumeroWrapper> _Numeros = new ObservableCollection<EventoNumeroWrapper>();
        private ICommand _AgregarDistanciaCmd;
        private Person _SelectedPerson;
        private Category _SelectedCategory;
        private EventoKms _SelectedDistance;
        private ICommand _StartCmd;
        private ICommand _AddToEventCmd;
        /// <summary>
        /// Sent with every route call to identify the event; it is -1 until the constructor sets
        /// it.
        /// </summary>
        public int eventID = -1;
        private string _SelectedStr = "";

        public string NewDistanceStr { get => _NewDistanceStr; set { _NewDistanceStr = value; OnPropertyChanged("NewDistanceStr"); } }
        /// <summary>
        /// Setting this raises no change notice; TranslateToTimeSpan writes it, and it is read when
        /// a distance is saved.
        /// </summary>
        public TimeSpan NewTimeSpan { get => _NewTimeSpan; set => _NewTimeSpan = value; }
        public string NewTimeSpanStr {
            get=> _newTimeSpanStr;
            set
            {
                _newTimeSpanStr = value;
                TranslateToTimeSpan();
                OnPropertyChanged("NewTimeSpanStr");
            }    
        }

        /// <summary>
        /// A failed parse shows a message and resets the text to "00:00:00". That assignment runs
        /// this method again, which parses it as zero and returns. For example, "01:30:00" gives 1
        /// h 30 min, while "abc" ends as zero.
        /// </summary>
        private void TranslateToTimeSpan()
        {
            TimeSpan _output;
            if(TimeSpan.TryParse(NewTimeSpanStr,out _output ))
            {
                NewTimeSpan = _output;
                return;
            }
            MessageBox.Show("El formato de tiempo no es correcto.");
            NewTimeSpanStr = "00:00:00";
        }

        public EventoWrapper currentEvent { get => _currentEvent; set { _currentEvent = value; OnPropertyChanged("currentEvent"); } }
        public ObservableCollection<EventoKms> Kms { get => _Kms; set => _Kms = value; }
        public ObservableCollection<EventoNumeroWrapper> Numeros { get => _Numeros; set => _Numeros = value; }

        /// <summary>
        /// Starts two independent worker threads, one for the details and one for the numbers, with
        /// app.RenewPersonList called between them; their replies may arrive in either order.
        /// </summary>
        public EventoDetallesVM(ClientApp a_app, int id) : base(a_app)
        {
            eventID = id;
            updateEventInfo();
            app.RenewPersonList();
            GetNumeroListFromDB();
        }

        private void updateEventInfo()
        {
            Thread _trd = new Thread(GetEventInfoFromDb);
            _trd.Start();
        }

        private void GetNumeroListFromDB()
        {
            Thread _trd = new Thread(() =>
            {
                // Runs off the UI thread; only the collection update below goes through the
                // dispatcher.
                ServerResponse _r = app.Route(Routes.Evento_getPersons, new System.Collections.Generic.List<object>() { eventID });
                if (_r.isError)
                {
                    MessageBox.Show(_r.errorMessage);
                    return;
                }



                Application.Current.Dispatcher.Invoke(() =>
                {
                    // If items[0] is not a list of EventoNumeroWrapper, Numeros keeps its current
                    // contents.
                    var _data = _r.items[0] as System.Collections.Generic.List<EventoNumeroWrapper>;
                    if (_data != null)
                    {
                        // Cleared and refilled in place, because the Numeros setter raises no
                        // change notice and bindings keep the same collection instance.
                        Numeros.Clear();
                        for (int _i = 0; _i < _data.Count; _i++)
                        {
                            Numeros.Add(_data[_i]);
                        }
                    }
                });


            });
            _trd.Start();
        }

        private void CleanForm()
        {
        }

        private void GetEventInfoFromDb()
        {
            // The reply holds the event wrapper in items[0] and its distances in items[1].
            ServerResponse _r = app.Route(Routes.Eventos_getDetails, new System.Collections.Generic.List<object>() { eventID });

            if (_r.isError)
            {
                MessageBox.Show(_r.errorMessage);
                return;
            }



            Application.Current.Dispatcher.Invoke(() =>
            {
                // A failed cast sets currentEvent to null.
                var _data = _r.items[0] as EventoWrapper;
                currentEvent = _data;
                var _data2 = _r.items[1] as System.Collections.Generic.List<EventoKms>;
                if (_data2 != null)
                {
                    populateKms(_data2);
                }
            });
        }

        public ICommand AgregarDistanciaCmd
        {
            get
            {
                // The handler only starts a thread, so the UI thread is not held while the server
                // answers.
                if (_AgregarDistanciaCmd == null) _AgregarDistanciaCmd = new CommandHandler(() =>
                {
                    Thread _trd = new Thread(DistanciaSaveToDb);
                    _trd.Start();

                });
                return _AgregarDistanciaCmd;
            }
        }

        private void DistanciaSaveToDb()
        {
            // Blank or non-numeric text returns without contacting the server or telling the user.
            // Int32.TryParse accepts surrounding spaces, so " 12 " gives 12, while "12.5" or
            // "12km" fail.
            if (NewDistanceStr.Trim() == "")
            {
                
                return;
            }
            int _km = 0;

            if (!Int32.TryParse(NewDistanceStr, out _km))
            {
              
                return;
            }

            // Sends the distance, the event ID and the parsed time, in that order.
            ServerResponse _r = app.Route(Routes.Eventos_SaveDistance, new System.Collections.Generic.List<object>() { _km, eventID, NewTimeSpan });

            if (_r.isError)
            {
                MessageBox.Show(_r.errorMessage);
                return;
            }


            // The form is reset before the list is refilled. Resetting NewTimeSpanStr also sets
            // NewTimeSpan to zero through TranslateToTimeSpan.
            NewDistanceStr = "";
            NewTimeSpanStr = "00:00:00";
            Application.Current.Dispatcher.Invoke(() =>
            {
                var _data = _r.items[0] as System.Collections.Generic.List<EventoKms>;
                if (_data != null)
                {
                    populateKms(_data);
                }
            });
        }

        /// <summary>
        /// Every caller here reaches this through Dispatcher.Invoke because it modifies Kms.
        /// Handlers are attached to each item of the new list, so a row's event lands in
        /// OnDeletingKm, OnStartingKm or OnFinishingKm with that row as sender.
        /// </summary>
        public void populateKms(System.Collections.Generic.List<EventoKms> lista)
        {
            Kms.Clear();
            for (int _i = 0; _i < lista.Count; _i++)
            {
                Kms.Add(lista[_i]);
                lista[_i].deleteMe += OnDeletingKm;
                lista[_i].startMe += OnStartingKm;
                lista[_i].finishMe += OnFinishingKm;
            }
        }

        /// <summary>
        /// Sends the row's ID with eventID and replaces Kms with the returned list. The start and
        /// delete handlers below follow the same steps on their own routes.
        /// </summary>
        private void OnFinishingKm(object sender, EventArgs e)
        {
            // Taken before the thread starts, so the lambda works with the row that raised the
            // event.
            var _distObj = sender as EventoKms;
            Thread _trd = new Thread(() =>
            {
                ServerResponse _r = app.Route(Routes.Eventos_finishKm, new System.Collections.Generic.List<object>() { _distObj.ID, eventID });

                if (_r.isError)
                {
                    MessageBox.Show(_r.errorMessage);
                    return;
                }

                Application.Current.Dispatcher.Invoke(() =>
                {
                    var _data = _r.items[0] as System.Collections.Generic.List<EventoKms>;
                    if (_data != null)
                    {
                        populateKms(_data);
                    }
                });
            });
            _trd.Start();
        }

        private void OnStartingKm(object sender, EventArgs e)
        {
            var _distObj = sender as EventoKms;
            Thread _trd = new Thread(() =>
            {
                ServerResponse _r = app.Route(Routes.Eventos_startKm, new System.Collections.Generic.List<object>() { _distObj.ID, eventID });

                if (_r.isError)
                {
                    MessageBox.Show(_r.errorMessage);
                    return;
                }

                Application.Current.Dispatcher.Invoke(() =>
                {
                    var _data = _r.items[0] as System.Collections.Generic.List<EventoKms>;
                    if (_data != null)
                    {
                        populateKms(_data);
                    }
                });
            });
            _trd.Start();
        }

        private void OnDeletingKm(object sender, EventArgs e)
        {
            var _distObj = sender as EventoKms;
            Thread _trd = new Thread(() =>
            {
                ServerResponse _r = app.Route(Routes.Eventos_DeleteDistance, new System.Collections.Generic.List<object>() { _distObj.ID, eventID });

                if (_r.isError)
                {
                    MessageBox.Show(_r.errorMessage);
                    return;
                }

                Application.Current.Dispatcher.Invoke(() =>
                {
                    var _data = _r.items[0] as System.Collections.Generic.List<EventoKms>;
                    if (_data != null)
                    {
                        populateKms(_data);
                    }
                });
            });
            _trd.Start();


        }

        public string SelectedStr { get => _SelectedStr; set { _SelectedStr = value; OnPropertyChanged("SelectedStr"); } }
        public Person SelectedPerson { get => _SelectedPerson; set { _SelectedPerson = value; OnPropertyChanged("SelectedPerson"); } }
        /// <summary>
        /// Unlike the properties around it, setting SelectedCategory raises no change notice.
        /// </summary>
        public Category SelectedCategory { get => _SelectedCategory; set => _SelectedCategory = value; }
        public EventoKms SelectedDistance { get => _SelectedDistance; set { _SelectedDistance = value; OnPropertyChanged("SelectedDistance"); } }
        public ICommand StartCmd
        {
            get
            {
                if (_StartCmd == null) _StartCmd = new CommandHandler(() =>
                {
                    Thread _trd = new Thread(StartKms);
                    _trd.Start();
                });
                return _StartCmd;
            }
        }

        /// <summary>
        /// Runs on a worker thread; the checked distances are read on the UI thread, where
        /// populateKms refills Kms.
        /// </summary>
        private void StartKms()
        {
            // Filled synchronously: Dispatcher.Invoke blocks until the UI thread has copied the
            // checked rows, so the list is complete before Route is called.
            System.Collections.Generic.List<EventoKms> _dist= new System.Collections.Generic.List<EventoKms>();
            Application.Current.Dispatcher.Invoke(() =>
            {
                for (int _i = 0; _i < Kms.Count; _i++)
                {
                    if (Kms[_i].IsChecked)
                    {
                        _dist.Add(Kms[_i]);
                    }
                }
            });
            // OnStartingKm sends a single row's ID on this same route, while this sends the whole
            // list of checked rows; with none checked, the list is empty.
            ServerResponse _r = app.Route(Routes.Eventos_startKm, new System.Collections.Generic.List<object>() { _dist, eventID });

            if (_r.isError)
            {
                MessageBox.Show(_r.errorMessage);
                return;
            }


            Application.Current.Dispatcher.Invoke(() =>
            {
                var _data = _r.items[0] as System.Collections.Generic.List<EventoKms>;
                if (_data != null)
                {
                    populateKms(_data);
                }
            });
        }
        public ICommand AddToEventCmd { get {
                if( _AddToEventCmd == null) _AddToEventCmd = new CommandHandler(() =>
                {
                    Thread _trd = new Thread(AddPersonToEvent);
                    _trd.Start();
                });
                return _AddToEventCmd;
            } }

        private void AddPersonToEvent()
        {
            EventoNumero _em = new EventoNumero();

            try
            {
                // If SelectedPerson, SelectedCategory or SelectedDistance is null, this block
                // throws; the catch shows the message and returns before anything is sent.
                _em.FK_Persona = SelectedPerson.ID;
                _em.FK_Evento = eventID;
                _em.FK_Categoria = SelectedCategory.ID;
                // KM is given the selected distance's ID.
                _em.KM = SelectedDistance.ID ;

            }
            catch(Exception _e)
            {
                MessageBox.Show("por acá " + _e.Message+_e.StackTrace);
                return;
            }

            ServerResponse _r = app.Route(Routes.Evento_addPerson, new System.Collections.Generic.List<object>() { _em });

            if (_r.isError)
            {
                MessageBox.Show(_r.errorMessage);
                CleanForm();
                return;
            }
            // On success, the details and the numbers list are both fetched again, each on a new
            // thread.
            updateEventInfo();
            GetNumeroListFromDB();
            CleanForm();
        }
    }

}
