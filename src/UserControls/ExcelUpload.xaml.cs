using System.Windows.Controls;

namespace Talrolor.UserControls
{
    /// <summary>
    /// Interaction logic for ExcelUpload.xaml
    /// </summary>
    public partial class ExcelUpload : UserControl
    {
        public ExcelUpload()
        {
            InitializeComponent();
        }
    }
}
