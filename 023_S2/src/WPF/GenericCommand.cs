/*
 * An ICommand for button bindings that delegates to handlers given at construction, either
 * parameterless or taking the command parameter. A constructor fills only one of the two pairs.
 * CanExecute and Execute check the parameterless pair first. Availability is re-queried whenever
 * WPF's CommandManager suggests it.
 */
using System;
using System.Windows.Input;

namespace AlriDex.WPF
{
    /// <summary>
    /// ボタンに紐づけ用のコマンド
    /// </summary>
    public class GenericCommand : ICommand
    {
        private Func<bool> canExecuteHandler;

        private Action executeHandler;

        private Func<object, bool> canExecuteHandlerWithParam;

        private Action<object> executeHandlerWithParam;

        /// <summary>
        /// With no handlers, CanExecute is always false and Execute does nothing.
        /// </summary>
        public GenericCommand()
        {
        }

        /// <summary>
        /// ボタンに紐づけ用のコマンド
        /// </summary>
        /// <param name="canExecuteHandler"></param>
        /// <param name="executeHandler"></param>
        public GenericCommand(Func<bool> canExecuteHandler, Action executeHandler)
        {
            this.canExecuteHandler = canExecuteHandler;
            this.executeHandler = executeHandler;
        }

        /// <summary>
        /// ボタンに紐づけ用のコマンド
        /// </summary>
        /// <param name="canExecuteHandler"></param>
        /// <param name="executeHandler"></param>
        public GenericCommand(Func<object, bool> canExecuteHandler, Action<object> executeHandler)
        {
            this.canExecuteHandlerWithParam = canExecuteHandler;
            this.executeHandlerWithParam = executeHandler;
        }

        /// <summary>
        /// Subscribers are forwarded to CommandManager.RequerySuggested, so WPF re-evaluates
        /// CanExecute on its own triggers rather than on a call from this class.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // Stays false when neither predicate is set, which disables the bound control.
            bool canExecute = false;
            if (this.canExecuteHandler != null)
            {
                canExecute = this.canExecuteHandler.Invoke();
            }
            else if (this.canExecuteHandlerWithParam != null)
            {
                canExecute = this.canExecuteHandlerWithParam.Invoke(parameter);
            }
            return canExecute;
        }

        public void Execute(object parameter)
        {
            // Execute does not consult CanExecute; the parameterless handler wins and returns
            // early, ignoring the parameter.
            if (this.executeHandler != null)
            {
                this.executeHandler.Invoke();
                return;
            }

            if (this.executeHandlerWithParam != null)
            {
                this.executeHandlerWithParam.Invoke(parameter);
            }
        }
    }
}
