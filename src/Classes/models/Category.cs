/*
 * Bindable category record. Each setter raises a change notification under the name of its
 * property.
 */
using Useful.Lib.Classes;
namespace Talrolor.Classes.models
{
    public class Category : ChangeNotifier
    {
        int _ID;

        public int ID
        {
            get { return _ID; }
            set { _ID = value; OnPropertyChanged("ID"); }
        }
        string _Descripcion = "";

        public string Description
        {
            get { return _Descripcion; }
            set { _Descripcion = value; OnPropertyChanged("Description"); }
        }
    }
}
