using System;
using System.Windows.Input;

namespace SolroRix.ViewModels
{
    /// <summary>
    /// A generic class for binding handlers to events raised by the UI.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        /// <summary>
        /// Creates a new command that can always execute.
        /// </summary>
        /// <param name="execute">The execution logic. This represents the handler for the event raised in the UI.</param>
        public RelayCommand(Action<object> execute) : this(execute, null)
        {
        }

        /// <summary>
        /// Creates a new command.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        /// <param name="canExecute">The execution status logic (i.e. whether the associated UI element is enabled or not).</param>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            // execute must not be null. canExecute may be null, and then the command can always
            // run.
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// The debugger skips over this method, because WPF calls it often during requery.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameters)
        {
            return _canExecute == null ? true : _canExecute(parameters);
        }
        /// <summary>
        /// overriding CanExecutableProerty's event to do custom requery to avoid multiple event calls on command's visiblity
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // The handler is attached to CommandManager.RequerySuggested, so WPF asks for
            // CanExecute again after input events without being told to. CommandManager holds
            // these handlers as weak references.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameters)
        {
            _execute(parameters);
        }
    }
}
