/*
 * Display wrapper that pairs an event with its city and exposes two commands for the view. Each
 * command is created the first time it is read and then cached. When executed, it only raises its
 * matching event, calledDetails or calledCarreraView, with this wrapper as the sender, so
 * subscribers decide which view to open. Running a command with no subscriber does nothing.
 */
using Useful.Lib.Classes;
using System;
using Talrolor.Classes.models;
using System.Windows.Input;
using Useful.Lib.CommandHandlers;
namespace Talrolor.Classes.wrappers
{
   public class EventoWrapper : ChangeNotifier
    {
       Evento _Evento;

       public Evento Evento
       {
           get { return _Evento; }
           set { _Evento = value;
           OnPropertyChanged("Evento");
           }
       }
       City _City;

       public City City
       {
           get { return _City; }
           set
           {
               _City = value;
               OnPropertyChanged("City");
           }
       }
       ICommand _CallDetailsCmd;

       public ICommand CallDetailsCmd
       {
           get {
               return _CallDetailsCmd ?? (_CallDetailsCmd = new CommandHandler(() =>
              {
                  if (calledDetails != null)
                  {
                      calledDetails.Invoke(this, EventArgs.Empty);
                  }
                  return;
              }, null));
           }
       }
       ICommand _CallCarreraCmd;

       public ICommand CallCarreraCmd
       {
           get {
               return _CallCarreraCmd ?? (_CallCarreraCmd = new CommandHandler(() =>
              {
                  if (calledCarreraView != null)
                  {
                      calledCarreraView.Invoke(this, EventArgs.Empty);
                  }
                  return;
              }, null));
           }
       }

       public event EventHandler calledDetails;
       public event EventHandler calledCarreraView;
    }
}
