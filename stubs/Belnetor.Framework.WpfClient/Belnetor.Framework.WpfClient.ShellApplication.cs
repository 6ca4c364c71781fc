// Stand-in for the framework's Belnetor.Framework.WpfClient.ShellApplication namespace; not the real code.
using System.ComponentModel;
using System.Windows.Input;
using Belnetor.Framework.WpfClient.ViewModels;

namespace Belnetor.Framework.WpfClient.ShellApplication
{
    public abstract class ClientShellViewModel<TView> : ViewModel<TView>
        where TView : class
    {
        protected ClientShellViewModel(TView view, IResolver resolver, IResetManager resetManager)
            : base(view)
        {
            Resolver = resolver;
        }

        public IResolver Resolver { get; }

        public virtual void OnClosing(CancelEventArgs e)
        {
        }

        public virtual void PreviewExecute(ExecutedRoutedEventArgs e)
        {
        }

        public virtual void Execute(ExecutedRoutedEventArgs e)
        {
        }

        public virtual void CanExecute(CanExecuteRoutedEventArgs e)
        {
        }

        /// <summary>
        /// Opens files dropped on the shell.
        /// </summary>
        public virtual void Open(string[] files)
        {
        }

        /// <summary>
        /// Starts the shell inside a host window instead of its own; the stand-in has no host.
        /// </summary>
        public void StartEmbedded()
        {
        }
    }
}
