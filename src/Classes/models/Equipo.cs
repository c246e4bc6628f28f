/*
 * Bindable team record with an ID and a description. Each setter raises a change notification
 * under its own property name.
 */
using Useful.Lib.Classes;
namespace Talrolor.Classes.models
{
    public class Equipo : ChangeNotifier
    {
        int _ID;

        public int ID {
            get { return _ID; }
            set { _ID = value; OnPropertyChanged("ID"); }
        }

        string _Descripcion;

        public string Descripcion
        {
            get { return _Descripcion; }
            set { _Descripcion = value; OnPropertyChanged("Descripcion"); }
        }
    }
}
