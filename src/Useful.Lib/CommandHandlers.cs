/*
 * Adapts delegates to WPF's ICommand so bound controls can run them: CommandHandler runs a
 * parameterless action behind an optional predicate, while CommandHandlerWithParam hands the
 * command parameter to its action and reports itself enabled in every case.
 */
using System;
using System.Windows.Input;

namespace Useful.Lib.CommandHandlers
{
    /// <summary>
    /// Runs an action; canExecute, when given, decides whether it may run.
    /// </summary>
    public class CommandHandler : ICommand
    {
        private readonly Action _action;
        private readonly Func<bool> _canExecute;

        public CommandHandler(Action action, Func<bool> canExecute = null)
        {
            _action = action;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            // Without a predicate the command counts as enabled; with one, the predicate is asked
            // again on every CanExecute call.
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            // The command parameter is ignored, and Execute runs the action without checking
            // CanExecute first.
            _action();
        }
    }

    /// <summary>
    /// Runs an action with the command parameter.
    /// </summary>
    public class CommandHandlerWithParam : ICommand
    {
        private readonly Action<object> _action;

        public CommandHandlerWithParam(Action<object> action)
        {
            _action = action;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _action(parameter);
        }
    }
}
