// Stand-in for the framework's Belnetor.Framework.WpfClient.Infrastructure namespace; not the real code.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using Belnetor.Framework.Browse;

namespace Belnetor.Framework.WpfClient.Infrastructure
{
    /// <summary>
    /// Raises PropertyChanged; UpdateProperty sets a field and raises the change only when the
    /// value differs, and Observe runs an action after each change of the named property.
    /// </summary>
    public abstract class PropertyChangedBase : INotifyPropertyChanged
    {
        private readonly Dictionary<string, Action> m_observers = new Dictionary<string, Action>();

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            if (m_observers.TryGetValue(propertyName, out var observer))
            {
                observer();
            }
        }

        protected bool UpdateProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void Observe(string propertyName, Action action)
        {
            m_observers[propertyName] = m_observers.TryGetValue(propertyName, out var existing) ? existing + action : action;
        }
    }

    public interface ICommandTarget
    {
        void PreviewExecute(ExecutedRoutedEventArgs e);

        void Execute(ExecutedRoutedEventArgs e);

        void CanExecute(CanExecuteRoutedEventArgs e);
    }

    /// <summary>
    /// Runs the handler added for a routed command; commands without a handler go on to the
    /// target, if there is one.
    /// </summary>
    public sealed class RoutedCommandHelper
    {
        private readonly Func<ICommandTarget> m_target;
        private readonly Dictionary<ICommand, (Action<object> Execute, Func<object, bool> CanExecute)> m_handlers = new Dictionary<ICommand, (Action<object>, Func<object, bool>)>();

        public RoutedCommandHelper()
            : this(() => null)
        {
        }

        public RoutedCommandHelper(Func<ICommandTarget> target)
        {
            m_target = target;
        }

        public void AddHandler(ICommand command, Action<object> execute, Func<object, bool> canExecute = null)
        {
            m_handlers[command] = (execute, canExecute ?? (_ => true));
        }

        public void PreviewExecute(ExecutedRoutedEventArgs e)
        {
            if (!m_handlers.ContainsKey(e.Command))
            {
                m_target()?.PreviewExecute(e);
            }
        }

        public void Execute(ExecutedRoutedEventArgs e)
        {
            if (m_handlers.TryGetValue(e.Command, out var handler))
            {
                e.Handled = true;
                handler.Execute(e.Parameter);
                return;
            }

            m_target()?.Execute(e);
        }

        public void CanExecute(CanExecuteRoutedEventArgs e)
        {
            if (m_handlers.TryGetValue(e.Command, out var handler))
            {
                e.Handled = true;
                e.CanExecute = handler.CanExecute(e.Parameter);
                return;
            }

            m_target()?.CanExecute(e);
        }
    }

    public interface ICommandBar
    {
        Guid Identifier { get; }

        string CommandGroup { get; }

        string Description { get; }
    }

    public interface ICommandBarSource
    {
        IReadOnlyList<ICommandBar> CommandBars { get; }
    }

    public interface ICommandBarService
    {
        void NotifyRefresh(bool restoreSelection = false);

        void ActivateCommandBarGroup(string name);
    }

    public interface IHelpUriProvider
    {
        Uri ConstructUri(string topic);
    }

    public interface IProgressTrackerController
    {
        void ShowProgressTracker(Task task, CancellationTokenSource cancellationTokenSource, string title);
    }

    /// <summary>
    /// Returns when the task has ended, keeping the window responsive meanwhile; the progress
    /// display itself is the host's status bar, which the stand-in leaves out.
    /// </summary>
    internal sealed class ProgressTrackerController : IProgressTrackerController
    {
        public void ShowProgressTracker(Task task, CancellationTokenSource cancellationTokenSource, string title)
        {
            var frame = new DispatcherFrame();
            task.ContinueWith(_ => frame.Continue = false, TaskScheduler.Default);
            Dispatcher.PushFrame(frame);
        }
    }

    public interface IShowHelpTopic
    {
        void Show(string topic);
    }

    /// <summary>
    /// Opens the help page of a topic in the browser.
    /// </summary>
    internal sealed class ShowHelpTopic : IShowHelpTopic
    {
        private readonly IHelpUriProvider m_helpUriProvider;
        private readonly IDefaultBrowser m_browser;

        public ShowHelpTopic(IHelpUriProvider helpUriProvider, IDefaultBrowser browser)
        {
            m_helpUriProvider = helpUriProvider;
            m_browser = browser;
        }

        public void Show(string topic)
        {
            m_browser.BrowseTo(m_helpUriProvider.ConstructUri(topic));
        }
    }
}
