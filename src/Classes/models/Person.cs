/*
 * Holds a person as a bindable record whose string fields start as empty strings rather than null.
 * Setters notify their own name, and setting Nacimiento also notifies the derived NacimientoStr
 * and Edad so both displays refresh with it. Edad is not stored: each read recomputes it from the
 * local clock through CalculateAge, so it can change between reads without any notification.
 */
using System;
using Useful.Lib.Classes;

namespace Talrolor.Classes.models
{
    public class Person : ChangeNotifier
    {
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; OnPropertyChanged("ID"); }
        }

        private int _NroDoc;
        public int NroDoc
        {
            get { return _NroDoc; }
            set { _NroDoc = value; OnPropertyChanged("NroDoc"); }
        }

        private string _NombreApellido = "";
        public string NombreApellido
        {
            get { return _NombreApellido; }
            set { _NombreApellido = value; OnPropertyChanged("NombreApellido"); }
        }

        private string _Telefono = "";
        public string Telefono
        {
            get { return _Telefono; }
            set { _Telefono = value; OnPropertyChanged("Telefono"); }
        }

        private string _Email = "";
        public string Email
        {
            get { return _Email; }
            // Also raises a notification named DireccionEmail alongside Email.
            set { _Email = value; OnPropertyChanged("Email"); OnPropertyChanged("DireccionEmail"); }
        }

        private string _Origen = "";
        public string Origen
        {
            get { return _Origen; }
            set { _Origen = value; OnPropertyChanged("Origen"); }
        }

        private string _Sexo = "";
        public string Sexo
        {
            get { return _Sexo; }
            set { _Sexo = value; OnPropertyChanged("Sexo"); }
        }

        /// <summary>
        /// Left unset, this is DateTime.MinValue (01/01/0001), which both derived strings then
        /// format like any other date.
        /// </summary>
        private DateTime _Nacimiento;
        public DateTime Nacimiento
        {
            get { return _Nacimiento; }
            set { _Nacimiento = value; OnPropertyChanged("Nacimiento");
                OnPropertyChanged("NacimientoStr");
                OnPropertyChanged("Edad");
            }
        }

        public string NacimientoStr
        {
            get {
                try
                {
                    // Formats with the current culture's short date pattern, for example
                    // 19/07/1990 under a day-first culture.
                    return Nacimiento.ToShortDateString();
                }
                catch(Exception)
                {
                    return "";
                }
            }
        }

        public string Edad
        {
            get
            {
                try
                {
                    // Concatenating with "" turns the integer age into text.
                    return CalculateAge(Nacimiento) + "";
                }
                catch(Exception)
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Subtracts the birth year from the current year, minus one if this year's birthday has
        /// not come yet. For example, born on 19/07/1990 and checked on 29/05/2024 gives 34 - 1 =
        /// 33.
        /// </summary>
        public static int CalculateAge(DateTime dateOfBirth)
        {
            // Uses local time, so the year rolls over at local midnight.
            int age = DateTime.Now.Year - dateOfBirth.Year;
            // Compares dates only, so a birthday falling today already counts; for 29 Feb births
            // AddYears lands on 28 Feb in non-leap years, and the year is counted from then.
            if (DateTime.Now.Date < dateOfBirth.Date.AddYears(age))
                age = age - 1;

            return age;
        }

    }
}
