using System.Windows;

namespace Talrolor.Views.Abms
{
    /// <summary>
    /// Interaction logic for AbmView.xaml
    /// </summary>
    public partial class AbmView : Window
    {
        /// <summary>
        /// Holds no logic; its XAML defines an empty Grid.
        /// </summary>
        public AbmView()
        {
            InitializeComponent();
        }
    }
}
