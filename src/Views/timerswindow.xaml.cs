/*
 * Keeps the race view model told of the space left for the clocks: on each resize it copies the
 * list's actual height and width into the bound EventoCarreraVM, and does nothing when the data
 * context is of another type.
 */
using Talrolor.ViewModels;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;

namespace Talrolor.Views
{
    /// <summary>
    /// Interaction logic for TimersWindow.xaml
    /// </summary>
    public partial class TimersWindow : Window
    {
        public TimersWindow()
        {
            InitializeComponent();
            this.SizeChanged += this.OnSizeChanged;
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            EventoCarreraVM vm = this.DataContext as EventoCarreraVM;
            if (vm == null)
                return;

            vm.relojesHeightDisponible = myLV.ActualHeight;
            vm.relojesWidthDisponible  = myLV.ActualWidth;
        }
        private void TextBlock_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            
        }
    }
}
