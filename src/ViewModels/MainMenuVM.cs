/*
 * Shows the open events and routes the user from them to other views. The list is fetched on a
 * worker thread at construction and refilled on the UI thread. Each event wrapper is subscribed to
 * calledDetails and calledCarreraView, which open the matching view through app.main.LoadView with
 * that event's ID. Delete and done send SelectedEvento to the server on a worker thread and fetch
 * the list again if no error comes back.
 */
using Talrolor.Classes;
using Talrolor.Classes.wrappers;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Useful.Lib.Classes;
using Useful.Lib.CommandHandlers;

namespace Talrolor.ViewModels
{
    public class MainMenuVM : BaseViewModel
    {

        private ObservableCollection<EventoWrapper> _Events = new ObservableCollection<EventoWrapper>();
        private ICommand _CreateEventCmd;
        private EventoWrapper _SelectedEvento;
        private ICommand _DeleteCmd;
        private ICommand _DoneCmd;

        public ObservableCollection<EventoWrapper> Events { get => _Events; set => _Events = value; }

        public MainMenuVM(ClientApp a_app) : base(a_app)
        {
            Thread trd = new Thread(GetOpenEvents);
            trd.Start();
        }

        private void GetOpenEvents()
        {
            // Called from the constructor's thread and again after delete or done. On an error
            // reply the message is shown and Events keeps its old contents.
            ServerResponse _r = app.Route(Routes.Eventos_getOpen);
            if (_r.isError)
            {
                MessageBox.Show(_r.errorMessage);
                return;
            }

            Application.Current.Dispatcher.Invoke(() =>
            {
                var _data = _r.items[0] as System.Collections.Generic.List<EventoWrapper>;
                if (_data != null)
                {
                    // Events is cleared and refilled in place, and each new wrapper gets both
                    // navigation handlers.
                    Events.Clear();
                    for (int _i = 0; _i < _data.Count; _i++)
                    {
                        Events.Add(_data[_i]);
                        _data[_i].calledDetails += OnEventCallingDetails;
                        _data[_i].calledCarreraView += OnEventCallingCarreraView;
                    }
                }
            });
        }

        private void OnEventCallingCarreraView(object sender, System.EventArgs e)
        {
            EventoWrapper _e = sender as EventoWrapper;
            // The wrapper's Evento.ID becomes the id handed to the loaded view.
            app.main.LoadView(views.EventCarrera,Ambs.ABMTypes.none,_e.Evento.ID);
        }

        private void OnEventCallingDetails(object sender, System.EventArgs e)
        {
            EventoWrapper _e = sender as EventoWrapper;
            app.main.LoadView(views.EventDetails, Ambs.ABMTypes.none, _e.Evento.ID);
        }

        public ICommand CreateEventCmd
        {
            get
            {
                if (_CreateEventCmd == null) _CreateEventCmd = new CommandHandler(() => { ShowNewEventForm(); });
                return _CreateEventCmd;
            }
        }

        private void ShowNewEventForm()
        {
            // Uses -1, the same value LoadView and ViewArgs take when no id is given.
            app.main.LoadView(views.NewEvent, Ambs.ABMTypes.none,-1);

        }

        private void ShowNewEvent()
        {
            app.main.LoadView(views.NewEvent, Ambs.ABMTypes.none,-1);
        }

        public EventoWrapper SelectedEvento { get => _SelectedEvento; set { _SelectedEvento = value; OnPropertyChanged("SelectedEvento"); } }
        public ICommand DeleteCmd
        {
            get
            {
                if (_DeleteCmd == null) _DeleteCmd = new CommandHandler(() => {
                    Thread _trd = new Thread(deleteEventoInDB);
                    _trd.Start();
                        });
                return _DeleteCmd;
            }
        }

        public ICommand DoneCmd
        {
            get
            {
                if (_DoneCmd == null) _DoneCmd = new CommandHandler(() => {
                    Thread _trd = new Thread(doneEventInDB);
                    _trd.Start();
                });
                return _DoneCmd;
            }
        }

        private void doneEventInDB()
        {
            // SelectedEvento is sent as it stands when the thread runs, which is null if nothing
            // is selected.
            ServerResponse _r = app.Route(Routes.Evento_done, new System.Collections.Generic.List<object>() { SelectedEvento });
            if (_r.isError)
            {
                MessageBox.Show(_r.errorMessage);
                return;
            }
            // Still on the worker thread: GetOpenEvents asks the server here and refills the list
            // on the UI thread itself.
            GetOpenEvents();
        }

        private void deleteEventoInDB()
        {
            // Same flow as doneEventInDB, on the delete route.
            ServerResponse _r = app.Route(Routes.Evento_delete, new System.Collections.Generic.List<object>() { SelectedEvento });
            if (_r.isError)
            {
                MessageBox.Show(_r.errorMessage);
                return;
            }
            GetOpenEvents();
        }
    }
}
