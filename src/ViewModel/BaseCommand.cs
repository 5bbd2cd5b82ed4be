using System;
using System.Windows.Input;
namespace ReportToPDF_Settings.ViewModel
{
    /// <summary>
    /// Command that the page's buttons and check boxes bind to; runs the view model's method.
    /// </summary>
    public class BaseCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public BaseCommand(Action<object> execute, Predicate<object> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        #region ICommand Members

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// True when no can-execute was given.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        #endregion
    }
}
