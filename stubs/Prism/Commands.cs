// Stand-in for Prism's Prism.Commands (not served by the registry): commands that run a delegate.
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    /// <summary>
    /// Commands that run a stored delegate; unlike Prism, a null delegate is not rejected when
    /// constructed.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action executeMethod;

        public DelegateCommand(Action executeMethod)
        {
            this.executeMethod = executeMethod;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        public void Execute() => executeMethod();

        void ICommand.Execute(object parameter) => Execute();
    }

    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> executeMethod;

        public DelegateCommand(Action<T> executeMethod)
        {
            this.executeMethod = executeMethod;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        public void Execute(T parameter) => executeMethod(parameter);

        void ICommand.Execute(object parameter) => Execute(parameter is T value ? value : default(T));
    }
}
