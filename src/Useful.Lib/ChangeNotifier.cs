using System.ComponentModel;

namespace Useful.Lib.Classes
{
    /// <summary>
    /// Base for every bindable class: raises PropertyChanged for the name it is given.
    /// </summary>
    public class ChangeNotifier : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
