using System.Windows.Controls;

namespace Talrolor.UserControls.ABMS
{
    /// <summary>
    /// Interaction logic for Person_List.xaml
    /// </summary>
    public partial class Person_List : UserControl
    {
        public Person_List()
        {
            InitializeComponent();
        }
    }
}
