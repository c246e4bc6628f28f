/*
 * Code-behind for a XAML user control whose constructor only calls InitializeComponent to build
 * its declared layout.
 */
using Talrolor.ViewModels;
using System.Windows;
using System.Windows.Controls;
using Useful.Lib.Classes;

namespace Talrolor.UserControls.ABMS
{
    /// <summary>
    /// Interaction logic for newEvento.xaml
    /// </summary>
    public partial class NewEvento : UserControl
    {

        public NewEvento()
        {
            InitializeComponent();
        }

    }
}
