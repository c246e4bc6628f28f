/*
 * Lets the user pick an Excel file and imports its rows into the database together with a new
 * event that is dated now and marked open. The file dialog and the copy run on the calling thread.
 * Reading the file and calling the ExcelToDb route then run on a separate thread. That thread
 * updates ProcessMsg as it goes, and it uses the dispatcher to show its final messages and to load
 * the main menu again. TotalRows and Index mirror progress counters read from the ClientApp passed
 * to OnImportAdvance.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Talrolor.Classes;
using Talrolor.Classes.models;
using Useful.Lib.Classes;
using Useful.Lib.CommandHandlers;

using Microsoft.Win32;

using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Talrolor.ViewModels.Ambs
{
    public class ExcelImportVM : BaseViewModel
    {
        Evento _currentEvent;
        public Evento currentEvent
        {
            get { return _currentEvent; }
            set
            {
                _currentEvent = value;
                OnPropertyChanged("currentEvent");
            }
        }

        public ExcelImportVM(ClientApp a_app) : base(a_app)
        {
            // This event object is sent with the rows to ExcelToDb, so its date and open flag are
            // set before any import can start.
            currentEvent = new Evento();
            currentEvent.Fecha = DateTime.Now;
            currentEvent.Abierto = true;
        }

        

        private ICommand _UploadFileCommand;
        public ICommand UploadFileCommand
        {
            get
            {
                if (_UploadFileCommand == null)
                    _UploadFileCommand = new CommandHandler(() =>
                    {
                        OpenFileDiaglog();
                    });

                return _UploadFileCommand;
            }
        }


        public void OpenFileDiaglog()
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Filter = "Excel Files|*.xls;*.xlsx;*.xlsm";

            // A cancelled or closed dialog returns false or null, and the method then does
            // nothing.
            bool? userClickedOK = openFileDialog.ShowDialog();
            string path = "";
            try
            {
                if (userClickedOK == true)
                {
                    string diskFile = openFileDialog.FileName;

                    // With path empty, the copy lands in the process's current working directory
                    // under the file's own name and overwrites any earlier copy. The import still
                    // reads the original diskFile.
                    File.Copy(diskFile, path + Path.GetFileName(diskFile), true);


                    BeginExcelImport(diskFile);
                }
            }
            catch (Exception exc)
            {
                // Catches failures from the copy or from starting the thread; errors inside the
                // thread are handled there.
                Alert(exc.Message);
            }
        }

        private string _ProcessMsg = "";

        public string ProcessMsg
        {
            get { return _ProcessMsg; }
            set
            {
                _ProcessMsg = value;
                OnPropertyChanged("ProcessMsg");
            }

        }

        private void BeginExcelImport(string fileName)
        {
            ProcessMsg = "";
            // ProcessMsg is cleared before the worker starts, and the worker replaces it at each
            // stage.
            Thread procesando = new Thread(() =>
            {

                ProcessMsg = "Leyendo archivo.";
                // Stays null if reading throws; the return in that catch keeps it from reaching
                // the route.
                List<ExcelRowsInfo> excelRows = null;

                try
                {
                    ExcelHandler handler = new ExcelHandler();
                    excelRows = handler.ToDb(fileName);
                    MessageBox.Show("son " + excelRows.Count + " filas ");
                }

                catch (Exception exc)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        MessageBox.Show("Problemas leyendo el archivo.\n" + exc.Message + "\n" + exc.StackTrace);
                        // A read failure sends the user back to the main menu, and the database
                        // step is skipped.
                        app.main.LoadView(views.MainMenu, ABMTypes.none, -1);
                    });
                    return;
                }
                

                try
                {
                    ProcessMsg = "Escribiendo Base de datos.";

                    // The rows and the event go together as a two-element list in that order; the
                    // paging arguments are fixed.
                    var response = app.Route(Classes.Routes.ExcelToDb,
                        new List<object>() { excelRows, currentEvent }, 1, 50, "");
                    // Both branches return to the main menu and clear the message; only the error
                    // branch shows the server's text.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (response.isError)
                        {
                            MessageBox.Show(response.errorMessage);
                            app.main.LoadView(views.MainMenu, ABMTypes.none, -1);
                            ProcessMsg = "";
                        }
                        else
                        {
                            app.main.LoadView(views.MainMenu, ABMTypes.none, -1);
                            ProcessMsg = "";
                        }
                    });
                }

                catch (Exception exc)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        MessageBox.Show("Problemas escribiendo base de datos.\n" + exc.Message + "\n" + exc.StackTrace);
                        app.main.LoadView(views.MainMenu, ABMTypes.none, -1);
                    });
                }
            });
            // The thread is not joined, so BeginExcelImport returns at once and the import
            // finishes in the background.
            procesando.Start();
        }

        private int _TotalRows;
        public int TotalRows
        {
            get
            {
                return _TotalRows;
            }
            set
            {
                _TotalRows = value;
                OnPropertyChanged("TotalRows");
            }
        }

        private int _Index;
        public int Index
        {
            get
            {
                return _Index;
            }
            set
            {
                _Index = value;
                OnPropertyChanged("Index");

            }
        }


        /// <summary>
        /// Copies the import counters from the sending ClientApp into TotalRows and Index, which
        /// raise change notifications for the view.
        /// </summary>
        internal void OnImportAdvance(object sender, EventArgs e)
        {
            var other = sender as ClientApp;
            TotalRows = other.excel_import_totalrows;
            Index = other.excel_import_index;
        }
    }
}
