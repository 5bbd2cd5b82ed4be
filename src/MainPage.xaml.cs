using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Browser;
namespace ReportToPDF_Settings
{
    public partial class MainPage : UserControl
    {
        public MainPage()
        {
            // Builds the controls declared in MainPage.xaml; named fields are null before this.
            InitializeComponent();
        }
    }
}
