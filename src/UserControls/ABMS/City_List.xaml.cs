using System.Windows.Controls;

namespace Talrolor.UserControls.ABMS
{
    /// <summary>
    /// Interaction logic for City_List.xaml
    /// </summary>
    public partial class City_List : UserControl
    {
        public City_List()
        {
            InitializeComponent();
        }
    }
}
