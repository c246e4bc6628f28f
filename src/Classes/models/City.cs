/*
 * Bindable city record. Its display text Codigo_Nombre is computed from the other fields, so the
 * setters of those fields also raise a change for Codigo_Nombre, letting bound views refresh it.
 */
using Useful.Lib.Classes;
namespace Talrolor.Classes.models
{
    public class City : ChangeNotifier
    {
        int _CodigoPostal;
        string _Nombre;
        string _Provincia;
        string _Codigo_Nombre;
        public int CodigoPostal
        {
            get { return _CodigoPostal; }
            set
            {
                _CodigoPostal = value;
                OnPropertyChanged("CodigoPostal");
                OnPropertyChanged("Codigo_Nombre");
            }
        }
        public string Nombre
        {
            get { return _Nombre; }
            set
            {
                _Nombre = value;
                OnPropertyChanged("Nombre");
                OnPropertyChanged("Codigo_Nombre");
            }
        }
        public string Provincia
        {
            get { return _Provincia; }
            set
            {
                _Provincia = value;
                OnPropertyChanged("Provincia");
                OnPropertyChanged("Codigo_Nombre");
            }
        }
        /// <summary>
        /// The getter builds the text from Nombre and CodigoPostal: a city named Centro with postal
        /// code 2000 gives "Centro 2000".
        /// </summary>
        public string Codigo_Nombre
        {
            get { return Nombre + " " + CodigoPostal; }
            set { _Codigo_Nombre = value; }
        }
    }
}
