using System.Windows.Controls;

namespace Talrolor.UserControls
{
    /// <summary>
    /// Interaction logic for Test.xaml
    /// </summary>
    public partial class Test : UserControl
    {
        public Test()
        {
            InitializeComponent();
        }
    }
}
