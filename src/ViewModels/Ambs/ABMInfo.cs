/*
 * Backs a generic list-and-edit screen whose records come from routes held in an ABMData object.
 * The constructor copies the type and title from that data and wires the pagination helper so that
 * every page change reloads through GetAll. GetAll fetches one page filtered by SearchStr, refills
 * Items and selects the first row. The save, delete and new commands all act on CurrentItem. IsNew
 * alone chooses between the insert and update routes: SetNewForm turns it on, and a successful
 * save turns it off and reloads the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Useful.Lib.Classes;
using Talrolor.Classes;
using Useful.Lib.CommandHandlers;

namespace Talrolor.ViewModels.Ambs
{

    public class ABMInfo : ChangeNotifier
    {
        public ClientApp app;

        private string _Title = "Simple ABM";


        private bool _IsNew;
        /// <summary>
        /// The setter raises both IsNew and IsNotNew because IsNotNew has no field of its own, so
        /// bindings on it update only through this notification.
        /// </summary>
        public bool IsNew
        {
            get { return _IsNew; }
            set
            {
                _IsNew = value;
                OnPropertyChanged("IsNew");
                OnPropertyChanged("IsNotNew");
            }
        }

        public bool IsNotNew { get { return !IsNew; } }

        public string Title
        {
            get { return _Title; }
            set
            {
                _Title = value;
                OnPropertyChanged("Title");
            }
        }

        private string _SearchStr = "";
        public string SearchStr
        {
            get { return _SearchStr; }
            set
            {
                _SearchStr = value;
                OnPropertyChanged("SearchStr");
            }
        }

        private Useful.Lib.Classes.PaginationHelper _Pagination;

        public Useful.Lib.Classes.PaginationHelper Pagination
        {
            get { return _Pagination; }
            set
            {
                _Pagination = value;
                OnPropertyChanged("Pagination");
            }
        }

        private ABMTypes _type;
        public ABMTypes type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
                OnPropertyChanged("type");
            }
        }

        /// <summary>
        /// GetAll keeps this same instance and clears and refills it, so views bound to the
        /// collection see each change; the setter raises no notification of its own.
        /// </summary>
        private ObservableCollection<ChangeNotifier> _Items = new ObservableCollection<ChangeNotifier>();

        public ObservableCollection<ChangeNotifier> Items
        {
            get
            {
                return _Items;
            }

            set
            {
                _Items = value;
            }
        }
        private ChangeNotifier _CurrentItem;

        public ChangeNotifier CurrentItem
        {
            get { return _CurrentItem; }
            set
            {
                _CurrentItem = value;
                OnPropertyChanged("CurrentItem");
            }
        }

        public ABMData data;

        public ABMInfo(ClientApp _app, ABMData _data)
        {
            app = _app;
            data = _data;
            type = _data.type;


            Title = _data.title;
            // Raised only if a handler is already attached, after type and Title have been set.
            if (setType != null) setType(this, EventArgs.Empty);

            Pagination = new Useful.Lib.Classes.PaginationHelper();
            // This starting value is overwritten by the server's count on every GetAll.
            Pagination.PagesQuantity = 50;
            Pagination.trakingChanges = true;
            // Each page change reloads the list with the helper's new CurrentPage.
            Pagination.pageChanged += OnPaginationPageChanged;
        }

        void OnPaginationPageChanged(object sender, EventArgs e)
        {
            GetAll();
        }

        public void GetAll()
        {
            // The page number, page size and search text come from Pagination and SearchStr; null
            // means no record payload is sent.
            ServerResponse response = app.Route(data.route_getAll, null, Pagination.CurrentPage, Pagination.PageSize, SearchStr);
            Pagination.PagesQuantity = response.PagesQuantity;
            // The reply wraps the rows one level deep: items is a list whose first element is the
            // list of records. A reply without that list leaves items null.
            List<ChangeNotifier> items = (response.items.FirstOrDefault() as List<object>)?.Cast<ChangeNotifier>().ToList();



            // On a reply without the records list, the server's error is shown and the selection
            // is cleared, while Items keeps the rows it already had.
            if (items == null)
            {
                MessageBox.Show(response.errorMessage);
                CurrentItem = null;
                return;
            }

            Items.Clear();

            for (int i = 0; i < items.Count; i++)
            {
                Items.Add(items[i]);
            }

            // An empty page leaves CurrentItem as it was.
            if (items.Count > 0)
            {
                CurrentItem = items[0];
            }
        }

        private ICommand _SearchUpCmd;
        /// <summary>
        /// Each command is created on first read and cached, so every binding gets the same
        /// instance.
        /// </summary>
        public ICommand SearchUpCmd
        {
            get
            {
                if (_SearchUpCmd == null)
                    _SearchUpCmd = new CommandHandler(() =>
                    {
                        GetAll();
                    });

                return _SearchUpCmd;
            }
        }




        private ICommand _SaveCmd;
        public ICommand SaveCmd
        {
            get
            {
                if (_SaveCmd == null)
                    _SaveCmd = new CommandHandler(() =>
                    {
                        SaveIt();
                    });

                return _SaveCmd;
            }
        }


        void SaveIt()
        {
            Routes route = Routes.none;

            // For example, after NewCmd sets IsNew, this call goes to route_insert; once a save
            // succeeds, later saves go to route_update.
            if (IsNew) route = data.route_insert;
            else route = data.route_update;



            // The record travels as a one-element list; page 1, size 50 and an empty search are
            // fixed here.
            ServerResponse response = app.Route(route,
                new List<object>() { CurrentItem }, 1, 50, "");



            if (response.isError)
            {
                MessageBox.Show(response.errorMessage);
                // IsNew stays as it was, so a retry goes through the same route.
                return;
            }

            MessageBox.Show("Guardado con éxito");
			// Reloading afterwards reselects the first row of the page, which may not be the
			// record just saved.
			IsNew = false;
            GetAll();
        }



        public event EventHandler setType;



        private ICommand _DeleteCmd;
        public ICommand DeleteCmd
        {
            get
            {
                if (_DeleteCmd == null)
                    _DeleteCmd = new CommandHandler(() =>
                    {
                        DeleteIt();
                    });

                return _DeleteCmd;
            }
        }

        /// <summary>
        /// Sends CurrentItem to the delete route and reloads the list.
        /// </summary>
        void DeleteIt()
        {
            // Uses the same fixed paging arguments as SaveIt and leaves IsNew untouched.
            ServerResponse response = app.Route(data.route_delete,
                new List<object>() { CurrentItem }, 1, 50, "");

            if (response.isError)
            {
                MessageBox.Show(response.errorMessage);
                return;
            }

            GetAll();
        }

        private ICommand _NewCmd;
        public ICommand NewCmd
        {
            get
            {
                if (_NewCmd == null)
                    _NewCmd = new CommandHandler(() =>
                    {
                        SetNewForm();
                    });

                return _NewCmd;
            }
        }


        void SetNewForm()
        {
            IsNew = true;
            // getNew builds the blank record from a fresh object; it becomes the selected item
            // until the next save or reload.
            CurrentItem = data.getNew(new object());
        }


    }
}
