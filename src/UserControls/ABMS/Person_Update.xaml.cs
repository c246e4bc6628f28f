using System.Windows.Controls;

namespace Talrolor.UserControls.ABMS
{
    /// <summary>
    /// Interaction logic for Person_Update.xaml
    /// </summary>
    public partial class Person_Update : UserControl
    {
        public Person_Update()
        {
            InitializeComponent();
        }
    }
}
