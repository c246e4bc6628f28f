/*
 * Code-behind for a XAML user control whose constructor only builds the declared layout. It adds
 * no logic of its own.
 */
using Talrolor.ViewModels;
using System.Windows;
using System.Windows.Controls;
using Useful.Lib.Classes;

namespace Talrolor.UserControls.ABMS
{
    /// <summary>
    /// Interaction logic for EventoDetalles.xaml
    /// </summary>
    public partial class EventoDetalles: UserControl
    {
        public EventoDetalles():base()
        {
            InitializeComponent();
        }

      
    }
}
