/*
 * Client-side front end that sends every data request to a ServerApp and keeps observable lists of
 * cities, categories and persons for the UI to bind to. The constructor creates the server and
 * starts one background thread that loads cities and categories and another that loads persons. It
 * then subscribes to the server's import-progress event. Each loader calls Route off the UI thread
 * and then refills its collections inside the WPF dispatcher, so the collections change only on
 * the UI thread. Import progress passes from the server event into the two counters and is raised
 * again as importAdvance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using Talrolor.Classes.models;
using Talrolor.ViewModels;
using Useful.Lib.Classes;

namespace Talrolor.Classes
{
    public class ClientApp
    {
        public MainVM main;
        ServerApp server;

        /// <summary>
        /// Row counters copied from the server on each import-progress event; importAdvance
        /// listeners read them after it fires.
        /// </summary>
        public int excel_import_totalrows;
        public int excel_import_index;

        public String versionDescription = "";
        public String updateCheckDescription = "";
        private String updatesPath = @"Z:\A10_ARLR-Flow\Restricted\008_SDP\Versions";

        public ClientApp()
        {
            // The server must exist before the loader threads start, because both of them call
            // Route on it.
            server = new ServerApp();
            //Trae la lista de ciudades

            Thread citiesThread = new Thread(GetCitiesList);
            // The thread is not joined, so Cities and Categories start empty and fill in once the
            // query returns.
            citiesThread.Start();
            
            //Instanciamos las listas
            RenewPersonList();


            


            server.importing_plusrow += new EventHandler(this.OnImportingPlusRow);
        }
        public event EventHandler importAdvance;
        /// <summary>
        /// Reads the sender as the ServerApp that raised the event, copies its total and current
        /// row counts, then raises importAdvance on the same thread the server fired on.
        /// </summary>
        private void OnImportingPlusRow(object sender, EventArgs e)
        {
            var r = sender as ServerApp;
            this.excel_import_totalrows = r.excelFilas;
            this.excel_import_index = r.excelfilas_index;
            // Copying the delegate first stops a concurrent unsubscribe from clearing it between
            // the null check and the call.
            EventHandler handler = this.importAdvance;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public void TriggerDoneCheckingForUpdates(String text)
        {
            this.updateCheckDescription = text;
            
        }

        /// <summary>
        /// Passes every argument unchanged to the server; the defaults are page 1 of 50 rows and an
        /// empty search string.
        /// </summary>
        public ServerResponse Route(Routes route, List<Object> parameters = null, int page = 1, int pageSize = 50, String searchString ="")
        {
            return server.Route(route, parameters, page, pageSize, searchString);
        }

        void GetCitiesList()
        {
            // The response carries cities in items[0] and categories in items[1]; on error a
            // message box is shown and both lists keep their contents.
            var response = Route(Routes.ciuades_getAll_All);
            if (response.isError) {
                MessageBox.Show(response.errorMessage);
                return;
            }
            // ObservableCollections bound to WPF controls must change on the UI thread, so the
            // refill goes through the dispatcher.
            Application.Current.Dispatcher.Invoke(() =>
            {
                var _cities = response.items[0] as List<City>;
                // Both lists are cleared even if a cast below yields null, and in that case the
                // list stays empty.
                Cities.Clear();
                Categories.Clear();
                if (_cities!=null)
                {
                    for (int i = 0; i < _cities.Count; i++)
                        Cities.Add(_cities[i]);
                }
                    

                var _categorias = response.items[1] as List<Category>;
                if (_categorias!=null)
                {
                    for (int i = 0; i < _categorias.Count; i++)
                        Categories.Add(_categorias[i]);
                }

            });

        }


        ObservableCollection<City> _Cities = new ObservableCollection<City>();
        public ObservableCollection<City> Cities
        {
            get { return _Cities; }
            set
            {
                _Cities = value;

            }
        }

        ObservableCollection<Category> _Categories = new ObservableCollection<Category>();

        public ObservableCollection<Category> Categories
        {
            get { return _Categories; }
            set
            {
                _Categories = value;

            }
        }

        ObservableCollection<Person> _Persons = new ObservableCollection<Person>();

        public ObservableCollection<Person> Persons
        {
            get { return _Persons; }
            set
            {
                _Persons = value;

            }
        }


        public void RenewPersonList()
        {

            // Runs the query on a new thread; on an error response it returns silently and Persons
            // keeps its previous contents.
            Thread personsThread = new Thread(() =>
            {

                var response = Route(Routes.personas_getAll_All);
                if (response.isError)
                {
                    return;
                }


                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Clear and refill happen in one dispatcher call, so the UI sees the new list
                    // replace the old one.
                    Persons.Clear();
                    var _persons = response.items[0] as List<Person>;
                    for (int i = 0; i < _persons.Count; i++)
                        Persons.Add(_persons[i]);

                });


            });
            personsThread.Start();
        }

  
  



    }
}
