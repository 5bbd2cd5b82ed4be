using System.Windows;
namespace ReportToPDF_Settings
{
    /// <summary>
    /// The application that Silverlight starts; its resources hold the view model locator.
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            this.Startup += this.Application_Startup;
            InitializeComponent();
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            this.RootVisual = new MainPage();
        }
    }
}
