/*
 * Builds the shared client object, the main window and its root view model, shows the main menu,
 * then runs the WPF message loop. Navigation requests raised by the root view model come back
 * through OnLoadView, which creates a fresh view model for the requested view (passing the client
 * and, for event screens, the record id) and hands it to the window to display.
 */
using Talrolor.Classes;
using Talrolor.ViewModels;
using Talrolor.ViewModels.Ambs;
using Talrolor.Views;
using System;
using System.Windows;

namespace Talrolor
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public ClientApp app;
        public MainView firstView;

        [STAThread]
        public static void Main()
        {
            new App();
        }
        public App()
        {
            this.InitializeComponent();
            app     = new ClientApp();
            firstView = new MainView();
            MainVM vm = new MainVM(app);
            app.main = vm;

            firstView.DataContext = vm;
            firstView.LoadView(views.MainMenu, new MainMenuVM(app) );
            vm.loadView += this.OnLoadView;

            // Run blocks until the application shuts down, so the new App() call in Main returns
            // only then.
            this.Run(firstView);
        }

        private void OnLoadView(object sender, ViewArgs v)
        {
            BaseViewModel vm = null;
            switch (v.view)
            {
                case views.MainMenu:
                     vm= new MainMenuVM(app);
                    break;
                case views.ABM:
                     vm = new ABMViewModel(app);
                    break;
                case views.NewEvent:
                     vm = new NewEventoVM(app);
                    break;
                case views.EventDetails:
                     vm = new EventoDetallesVM(app, v.id);
                    break;
                case views.EventCarrera:
                     vm = new EventoCarreraVM(app, v.id);
                    break;
                case views.ExcelImport:
                     vm = new ExcelImportVM(app);
                    // The import view model is subscribed to the client's progress event, and each
                    // opening of this view adds another subscription.
                    app.importAdvance += ((ExcelImportVM)vm).OnImportAdvance;
                    break;
                case views.test:
                default:
                    break;
            }
            firstView.LoadView(v.view, vm, v.abmType);
        }
    }
}
