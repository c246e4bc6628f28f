/*
 * Bundles one runner registration with its person, category, distance and team for display, and
 * each setter raises a change notification. NumAndName is built from the person's name and the
 * bib, so setting either EventoNumero or Person also raises a change for it. The routes that read
 * registrations through GetAllWrapped return these wrappers.
 */
using Useful.Lib.Classes;
using System;
using Talrolor.Classes.models;
namespace Talrolor.Classes.wrappers
{
   public class EventoNumeroWrapper : ChangeNotifier
    {
       EventoNumero _EventoNumero;

       public EventoNumero EventoNumero
       {
           get { return _EventoNumero; }
           set {
               _EventoNumero = value;
               OnPropertyChanged("EventoNumero");
               OnPropertyChanged("NumAndName");
           }
       }

       Person _Person;

       public Person Person
       {
           get { return _Person; }
           set {
               _Person = value;
               OnPropertyChanged("Person");
               OnPropertyChanged("NumAndName");
           }
       }

       Category _Categoria;

       public Category Categoria
       {
           get { return _Categoria; }
           set {
               _Categoria = value;
               OnPropertyChanged("Categoria");
           }
       }
       EventoKms _Distancia;

       public EventoKms Distancia
       {
           get { return _Distancia; }
           set {
               _Distancia = value;
               OnPropertyChanged("Distancia");
           }
       }
       Equipo _Equipo;

       public Equipo Equipo
       {
           get { return _Equipo; }
           set {
               _Equipo = value;
               OnPropertyChanged("Equipo");
           }
       }

       /// <summary>
       /// A person whose name is X, with bib 12, gives "X(nº 12)". If either the registration or
       /// the person is null, the result is an empty string instead.
       /// </summary>
       public string NumAndName
       {
           get
           {
               try
               {
                   if (EventoNumero != null && Person != null)
                   {
                       return Person.NombreApellido + "(nº " + EventoNumero.Numero + ")";
                   }
                   return "";
               }
               catch (Exception)
               {
                   return "";

               }
           }
       }
    }
}
