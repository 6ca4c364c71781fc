// Stand-in for Prism's Prism.Commands namespace (no Prism package is served here); not Prism's code.
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public abstract bool CanExecute(object parameter);

        public abstract void Execute(object parameter);
    }

    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action m_execute;
        private readonly Func<bool> m_canExecute;

        /// <summary>
        /// In this stub a null execute is stored and fails only when Execute runs; Prism's
        /// DelegateCommand constructors throw ArgumentNullException for it.
        /// </summary>
        public DelegateCommand(Action execute, Func<bool> canExecute = null)
        {
            m_execute = execute;
            m_canExecute = canExecute ?? (() => true);
        }

        public override bool CanExecute(object parameter) => m_canExecute();

        public override void Execute(object parameter) => m_execute();
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> m_execute;
        private readonly Func<T, bool> m_canExecute;

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            m_execute = execute;
            m_canExecute = canExecute ?? (_ => true);
        }

        public override bool CanExecute(object parameter) => m_canExecute((T)parameter);

        public override void Execute(object parameter) => m_execute((T)parameter);
    }
}
