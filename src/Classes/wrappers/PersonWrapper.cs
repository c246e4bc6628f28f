/*
 * Holds one Person. Unlike the other wrappers, setting it raises no change notification.
 */
using Useful.Lib.Classes;
using Talrolor.Classes.models;
namespace Talrolor.Classes.wrappers
{
    public class PersonWrapper : ChangeNotifier
    {
        Person _Person;

        public Person Person
        {
            get { return _Person; }
            set { _Person = value; }
        }
    }
}
