/*
 * Code-behind for a XAML user control whose constructor only builds the declared layout.
 */
using Talrolor.Classes.models;
using System.Windows;
using System.Windows.Controls;

namespace Talrolor.UserControls
{
    /// <summary>
    /// Interaction logic for CarreraView.xaml
    /// </summary>
    public partial class CarreraView : UserControl
    {
        public CarreraView()
        {
            InitializeComponent();
        }




    }
}
