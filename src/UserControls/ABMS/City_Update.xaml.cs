using System.Windows.Controls;

namespace Talrolor.UserControls.ABMS
{
    /// <summary>
    /// Interaction logic for City_Update.xaml
    /// </summary>
    public partial class City_Update : UserControl
    {
        public City_Update()
        {
            InitializeComponent();
        }
    }
}
