/*
 * Top-level view model for the main window. It turns navigation requests into loadView events
 * carrying a ViewArgs, dims the window whenever a view other than the main menu is shown, and
 * shows today's date.
 */
using Talrolor.Classes;
using Talrolor.ViewModels.Ambs;
using System;
using System.Windows.Input;
using Useful.Lib.CommandHandlers;

namespace Talrolor.ViewModels
{
    public class MainVM : BaseViewModel
    {
        private double _Opacity = 1.0;
        public event EventHandler<ViewArgs> loadView;
        private string _CurrentDateStr = "";
        private ICommand _GoToCmd;
        private ICommand _GoBackCmd;

        public MainVM(ClientApp a_app) : base(a_app)
        {
            // Set here using the current culture's short date format.
            CurrentDateStr = DateTime.Now.ToShortDateString();
        }

        public double Opacity { get=>_Opacity; set {
                _Opacity = value;
                OnPropertyChanged("Opacity");
            }
        }

        /// <summary>
        /// Raises loadView first, with no view model in the args, then sets Opacity to 1.0 for the
        /// main menu and 0.5 for every other view.
        /// </summary>
        public void LoadView(views v, ABMTypes type=ABMTypes.none, int id = -1)
        {
            if (loadView != null) loadView(this, new ViewArgs(v, type,null,id));
            if (v == views.MainMenu) Opacity = 1.0;
            else Opacity = 0.5;
        }

        public string CurrentDateStr { get => _CurrentDateStr; set { _CurrentDateStr = value;OnPropertyChanged("CurrentDateStr"); } }
        public ICommand GoToCmd
        {
            get
            {
                // The command parameter is passed to SetViewToLoad unchanged.
                if (_GoToCmd == null) _GoToCmd = new CommandHandlerWithParam((param)=> { SetViewToLoad(param); });
                return _GoToCmd;
            }
        }

        public ICommand GoBackCmd
        {
            get
            {
                if (_GoBackCmd == null) _GoBackCmd = new CommandHandler(() => 
                { LoadView(views.MainMenu); });
                return _GoBackCmd;
            }
        }

        private void SetViewToLoad(object param)
        {
            // The parameter is read as a string, lower-cased and trimmed, so " Persons " opens the
            // ABM view for persons. Any text not listed in the switch loads nothing.
            var _str = param as string;
            _str = _str.ToLower().Trim();
            switch (_str)
            {
                case "home":
                    LoadView(views.MainMenu);
                    break;
                case "cities":
                    LoadView(views.ABM, ABMTypes.city);
                    break;
                case "persons":
                    LoadView(views.ABM, ABMTypes.Person);
                    break;
                case "import":
                    LoadView(views.ExcelImport);
                    break;
                case "new_event":
                    LoadView(views.NewEvent);
                    break;
            }
        }
    }
}
