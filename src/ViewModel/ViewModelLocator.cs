namespace ReportToPDF_Settings.ViewModel
{
    public class ViewModelLocator
    {
        /// <summary>
        /// Static, so every locator instance, including ones created inside item models, shares one
        /// view model.
        /// </summary>
        private static ReportToPDF_SettingsViewModel _reportToPDF_SettingsViewModel;

        /// <summary>
        /// Defines the ReportToPDF_SettingsViewModel property to which the UI can bind.
        /// <para>
        /// See http://www.galasoft.ch/mvvm/getstarted/part6
        /// </para>
        /// </summary>
        public ReportToPDF_SettingsViewModel ReportToPDF_SettingsViewModel
        {
            get
            {
                // Created lazily on first access.
                if (_reportToPDF_SettingsViewModel == null)
                    _reportToPDF_SettingsViewModel = new ReportToPDF_SettingsViewModel();

                return _reportToPDF_SettingsViewModel;
            }
        }
    }
}
