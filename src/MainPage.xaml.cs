using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using System.IO;
using ReportToPDF_Settings.ViewModel;
namespace ReportToPDF_Settings
{
    public partial class MainPage : UserControl
    {
        public MainPage()
        {
            // Builds the controls declared in MainPage.xaml; named fields are null before this.
            InitializeComponent();
        }

        /// <summary>
        /// Keeps the drop-down free of a selected item; the check boxes carry the choice.
        /// </summary>
        private void ALLEntities_Cbbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((ReportToPDF_SettingsViewModel)DataContext).SelctionOnChangeOfComboBox.Execute(e);
        }

        /// <summary>
        /// Saves the imported solution package where the user chooses, then ends the download.
        /// </summary>
        private void btn_Download_Click(object sender, RoutedEventArgs e)
        {
            ReportToPDF_SettingsViewModel viewModel = (ReportToPDF_SettingsViewModel)DataContext;
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Solution package (*.zip)|*.zip";
            dialog.DefaultExt = "zip";
            if (dialog.ShowDialog() == true)
            {
                using (Stream file = dialog.OpenFile())
                {
                    file.Write(viewModel.ByteArray, 0, viewModel.ByteArray.Length);
                }
                viewModel.cancelisDownload();
            }
        }
    }
}
