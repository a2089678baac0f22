/*
 * Runs a command's work as a task on the default scheduler. A continuation then reports the
 * outcome through one of three optional callbacks: cancelled, error or completed. The continuation
 * runs on the synchronization context that was current when Execute was called, or on the thread
 * pool when there was none. Each Execute makes a fresh cancellation source, and Cancel acts on the
 * latest one.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SolroRix.ViewModels
{
    /// <summary>
    /// A command whose handler runs off the UI thread; completed or error then runs back on the
    /// context of the caller of Execute.
    /// </summary>
    public class AsyncRelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        /// <summary>
        /// Optional: when null, CanExecute is always true.
        /// </summary>
        private readonly Predicate<object> _canExecute;
        private readonly Action<object> _completed;
        private readonly Action<Exception> _error;
        private readonly Action<object> _cancelled;
        /// <summary>
        /// Replaced on every Execute, so Cancel only reaches the most recent run.
        /// </summary>
        private CancellationTokenSource _cancellation;

        public AsyncRelayCommand(Action<object> execute, Predicate<object> canExecute, Action<object> completed, Action<Exception> error, Action<object> cancelled)
        {
            // Only the work delegate is required; the predicate and the three outcome callbacks
            // may each be null.
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
            _completed = completed;
            _error = error;
            _cancelled = cancelled;
        }

        public event EventHandler CanExecuteChanged
        {
            // Relays to CommandManager.RequerySuggested, so bound controls re-query CanExecute
            // whenever WPF suggests it.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null ? true : _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            // Captured on the calling thread before the task starts. For example, when Execute is
            // called on the UI thread, the callbacks run on the UI thread.
            var scheduler = SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Default;
            _cancellation = new CancellationTokenSource();
            var token = _cancellation.Token;
            // The token given to StartNew only stops the work if cancellation comes before the
            // task begins; after that, the token matters only to the check in the continuation.
            Task.Factory.StartNew(() => _execute(parameter), token).ContinueWith(task =>
            {
                // Cancellation is checked first, so a cancelled run reports cancelled even when
                // the work threw or finished.
                if (token.IsCancellationRequested)
                {
                    _cancelled?.Invoke(parameter);
                }
                else if (task.Exception != null)
                {
                    // The task wraps the thrown exception in an AggregateException; its inner
                    // exception is the one that was thrown.
                    _error?.Invoke(task.Exception.InnerException);
                }
                else
                {
                    _completed?.Invoke(parameter);
                }
            }, scheduler);
        }

        /// <summary>
        /// Cancels the run under way; its completed and error handlers are then skipped.
        /// </summary>
        public void Cancel()
        {
            // Before the first Execute there is no source, and the call does nothing.
            _cancellation?.Cancel();
        }
    }
}
