/*
 * A key/value entry for a list box whose PropertyChanged event fires only when OnPropertyChanged
 * is called.
 */
namespace ReportToPDF_Settings.ViewModel
{
    public class ListBoxItemsModel : System.ComponentModel.INotifyPropertyChanged
    {
        private string _key;
        private string _value;

        public string Key
        {
            get
            {
                return _key;
            }
            set
            {
                _key = value;
            }
        }

        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Neither setter calls this method, so bound views refresh only when a caller raises the
        /// event for the property that changed.
        /// </summary>
        public void OnPropertyChanged(string property)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(property));
        }

        #endregion

    }
}
