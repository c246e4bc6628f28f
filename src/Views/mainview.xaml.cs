/*
 * Hosts one page at a time in the window's content grid. LoadView disposes the outgoing race view
 * model when leaving EventCarrera, builds a control for the requested view with GetUserControl,
 * puts it in grid row 1 and remembers it as the current page. For the ABM view, GetABMTypeData
 * fills a descriptor with a title and server routes for the chosen entity type, which the ABM view
 * model is then asked to show.
 */
using Talrolor.Classes;
using Talrolor.ViewModels;
using Talrolor.ViewModels.Ambs;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Talrolor.Views
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView : System.Windows.Window
    {
        public Dictionary<views, UserControl> pages = new Dictionary<views, UserControl>();
        /// <summary>
        /// last and lastView record the page on screen so the next LoadView can release it.
        /// </summary>
        private UserControl last;
        private views         lastView;

        public MainView()
        {
            InitializeComponent();
        }

        public void LoadView(views viewType, BaseViewModel mainVM, ABMTypes type = ABMTypes.none )
        {
            // Only the race view model is disposed; the cast relies on GetUserControl always
            // giving an EventCarrera page an EventoCarreraVM.
            if( last !=null && lastView == views.EventCarrera)
            {
                ((EventoCarreraVM)last.DataContext).Dispose();
            }
            UserControl next = this.GetUserControl(viewType, mainVM, type);
            next.SetValue(Grid.RowProperty, 1);
            // Clearing before adding keeps exactly one page in the grid.
            theContent.Children.Clear();
            theContent.Children.Add(next);
            last     = next;
            lastView = viewType;
        }

        private UserControl GetUserControl(views viewType, BaseViewModel vm, ABMTypes type = ABMTypes.none )
        {
            UserControl control = null;
            switch (viewType)
            {
                case views.test:
                     control = new UserControls.Test();
                    break;
                case views.MainMenu:
                     control = new UserControls.MainMenu();
                    control.DataContext = vm;
                    break;
                case views.NewEvent:
                    control = new UserControls.ABMS.NewEvento();
                    control.DataContext = vm;
                    break;
                case views.EventDetails:
                    control = new UserControls.ABMS.EventoDetalles();
                    control.DataContext = vm;
                    break;
                case views.ABM:
                    ABMData data = GetABMTypeData(type);
                    control = new UserControls.ABMuserControl();
                    control.DataContext = vm;
                    ((UserControls.ABMuserControl)control).ListenToEvents();
                    ((ABMViewModel)vm).ShowABM(data );
                    break;
                case views.ExcelImport:
                    control = new UserControls.ExcelUpload();
                    control.DataContext = vm;
                    break;
                case views.EventCarrera:
                    control = new UserControls.CarreraView();
                    control.DataContext = vm;
                    break;
                default:
                    break;
            }

            // Covers cases that set no DataContext, such as test, so they still receive the passed
            // view model.
            if(control.DataContext == null)
            {
                control.DataContext = vm;
            }
            return control;
        }

        private ABMData GetABMTypeData(ABMTypes type)
        {
            ABMData data = new ABMData();
            // City gets only a read route, so its descriptor has no insert, update, delete or
            // factory; none and Events return an empty descriptor.
            switch (type)
            {
                case ABMTypes.city:
                    data.title           = "Ciudades";
                    data.type            = ABMTypes.city;
                    data.route_getAll    = Routes.ciuades_getAll;
                    break;
                case ABMTypes.Person:
                    data.title           = "Corredores";
                    data.type            = ABMTypes.Person;
                    data.route_getAll    = Routes.personas_getAll;
                    data.route_insert    = Routes.personas_save;
                    data.route_update    = Routes.personas_update;
                    data.route_delete    = Routes.personas_delete;
                    data.getNew          = getNewPerson;
                    break;
                case ABMTypes.none:
                    break;
                case ABMTypes.Events:
                    break;
                default:
                    break;
            }
            return data;
        }
        /// <summary>
        /// Factory the ABM view model can call to create a blank Person for a new record; the
        /// argument is ignored.
        /// </summary>
        public static Useful.Lib.Classes.ChangeNotifier getNewPerson(object reader)
        {
            return new Talrolor.Classes.models.Person();
        }
    }
}
