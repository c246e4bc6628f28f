/*
 * Base class for the view models. It holds the shared ClientApp and raises a change notice when
 * that is replaced. It exposes close, show, windowClosing and alert events, which the matching
 * methods raise for any subscriber.
 */
using Talrolor.Classes;
using System;
using Useful.Lib.Classes;
using Useful.Lib.CommandHandlers;

namespace Talrolor.ViewModels
{
    public class BaseViewModel : ChangeNotifier
    {
        private ClientApp _app;
        public event EventHandler close;
        public event EventHandler show;
        public event EventHandler windowClosing;
        public ClientApp app { get => _app; set { _app = value; OnPropertyChanged("app"); } }
        public string Title { get => "Base VM"; set { } }

        public event EventHandler alert;
        public void Alert(string text)
        {
            
            // An exception thrown by an alert handler is caught and dropped, so it never reaches
            // the caller of Alert.
            try
            {
                if (alert != null) alert(this, EventArgs.Empty);
            }
            catch (Exception)
            {
            }
        }

        public BaseViewModel(ClientApp a_app)
        {
            app = a_app;
        }

        public void Close()
        {
            if (close != null) close(this, EventArgs.Empty);
        }

        public void Show()
        {
            if (show != null) show(this, EventArgs.Empty);
        }

        public void TriggerWindowClosing()
        {
            if (windowClosing != null) windowClosing(this, EventArgs.Empty);
        }
        /// <summary>
        /// Empty here; a subclass can override it to react after its window has closed.
        /// </summary>
        public virtual void OnWindowClosed(object sender, EventArgs e)
        {

        }

    }
}
