/*
 * Wraps an async delegate as a command that will not start a second run while one is still
 * awaiting, usable both as an awaitable ExecuteAsync and as an ICommand for bindings. CanExecute
 * combines the busy flag with an optional predicate; ExecuteAsync sets and clears that flag around
 * the await, then raises CanExecuteChanged so bound controls requery.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace DeliverynoteOnGlass
{
    public class AsyncCommand : IAsyncCommand
    {
        public event EventHandler CanExecuteChanged;

        private bool _isExecuting;
        private readonly Func<Task> _execute;
        private readonly Func<bool> _canExecute;

        public AsyncCommand(Func<Task> execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute()
        {
            // A null predicate counts as true, so without one only the busy flag decides.
            return !_isExecuting && (_canExecute?.Invoke() ?? true);
        }

        public async Task ExecuteAsync()
        {
            if (CanExecute())
            {
                try
                {
                    _isExecuting = true;
                    await _execute();
                }
                finally
                {
                    // Runs even when the delegate throws; the exception then propagates and the
                    // event below is not raised.
                    _isExecuting = false;
                }
            }

            // Raised whether or not the delegate ran, so a rejected call still makes bound
            // controls requery.
            RaiseCanExecuteChanged();
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        #region Explicit implementations
        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute();
        }

        /// <summary>
        /// The parameter is ignored; async void lets a binding fire the command without awaiting
        /// it.
        /// </summary>
        async void ICommand.Execute(object parameter)
        {
            await ExecuteAsync();
        }
        #endregion
    }
}
