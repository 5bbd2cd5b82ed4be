/*
 * Holds one check-box entry of the entity drop-down and, whenever its check state or text changes,
 * rebuilds the summary shown for all checked entries. OnPropertyChanged first raises
 * PropertyChanged, then reaches the shared view model through a new ViewModelLocator, whose static
 * field makes every locator return the same instance. It then joins the Value of each checked item
 * into a comma-terminated display string and a tooltip string and writes both back to that view
 * model.
 */
using System;
using System.Linq;
using System.Collections.Generic;
namespace ReportToPDF_Settings.ViewModel
{
    public class ComboBoxItemsModel : System.ComponentModel.INotifyPropertyChanged
    {
        private bool _isChecked;
        private string _key;
        private string _value;

        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                _isChecked = value;
                OnPropertyChanged(value, "IsChecked");
            }
        }

        /// <summary>
        /// Setting Key raises no change notification and leaves the summaries as they are.
        /// </summary>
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
                // Passes the current check state because the method requires it.
                OnPropertyChanged(_isChecked, "Value");
            }
        }

        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(bool isChecked, string propertyName) {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            // A fresh locator is enough here, because its view model field is static and every
            // locator shares it.
            ViewModel.ViewModelLocator locator = new ViewModel.ViewModelLocator();
            if (locator.ReportToPDF_SettingsViewModel.ComboboxItems != null) {
                List<ComboBoxItemsModel> list = locator.ReportToPDF_SettingsViewModel.ComboboxItems.Where(i => i.IsChecked == true).ToList();
                string str = "";
                string tooltipSelectedEntities = "";//string for tooltip
                if (list.Count > 0) {
                    int i = 0;
                    foreach (var item in list) {
                        str += item.Value.ToString() + ",";
                        tooltipSelectedEntities +=(item.Value.ToString()+",");
                        // Adds a line break after the third, fifth, seventh and later checked
                        // items. For example, A, B, C and D give the tooltip "A,B,C,\nD,".
                        if (i > 0 && i % 2 == 0) {
                            tooltipSelectedEntities += "\n";
                        }
                        i++;
                    }
                }
                if (!string.IsNullOrEmpty(tooltipSelectedEntities))
                {
                    locator.ReportToPDF_SettingsViewModel.SelectedEntitiesForToolTip = tooltipSelectedEntities ;
                }
                else {
                    // When nothing is checked, the tooltip shows a prompt and the display string
                    // stays empty.
                    locator.ReportToPDF_SettingsViewModel.SelectedEntitiesForToolTip="Select Entities in dropbox";
                }
                if (str.Length > 34)
                {
                    // Lists longer than 34 characters are cut at position 30, and string.Replace
                    // swaps that tail for "...".
                    str = str.Replace(str.Substring(30, str.Length - 30), "...");
                }
                locator.ReportToPDF_SettingsViewModel.SelectedEntitiesInComboBox = str;
            }
        }
        #endregion
    }
}
