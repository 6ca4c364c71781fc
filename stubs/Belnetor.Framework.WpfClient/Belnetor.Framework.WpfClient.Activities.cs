// Stand-in for the framework's Belnetor.Framework.WpfClient.Activities namespace; not the real code.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Belnetor.Framework.Common;
using Belnetor.Framework.WpfClient.Documents;
using Belnetor.Framework.WpfClient.Infrastructure;

namespace Belnetor.Framework.WpfClient.Activities
{
    public interface ILinkTarget
    {
        /// <summary>
        /// Carries out the links that name an action and returns the ones it took.
        /// </summary>
        Task<IReadOnlyCollection<Mri>> OpenActionLinks(IReadOnlyCollection<Mri> links);

        /// <summary>
        /// Opens the links that name a file it handles and returns the ones it took.
        /// </summary>
        Task<IReadOnlyCollection<Mri>> OpenFileLinks(IReadOnlyCollection<Mri> links, CancellationToken cancellationToken);

        CancelResult Closing(CloseMode mode);
    }

    public interface IActivity : ILinkTarget
    {
        string Name { get; }
    }

    public interface IForegroundAware
    {
        bool IsInForeground { get; set; }
    }

    public interface IActivityViewModel
    {
        IActivity Activity { get; }

        object MainMenu { get; }

        object ToolBar { get; }
    }

    public interface IActivityRegister : INotifyPropertyChanged
    {
        IActivityViewModel SelectedActivity { get; }

        void RegisterActivity(IActivityViewModel activityViewModel);

        /// <summary>
        /// Adds a target that the links opened through the register are offered to.
        /// </summary>
        void RegisterLinkTarget(ILinkTarget linkTarget);

        void Activate(string activity);

        /// <summary>
        /// Offers the links to the activities and link targets; linkType names them in messages.
        /// </summary>
        void Open(IReadOnlyCollection<Mri> links, string linkType);
    }

    public interface IActiveDocumentProvider
    {
    }

    public interface IApplicationService
    {
    }

    public interface IDocumentActivity
    {
        IDocument ActiveDocument { get; }
    }

    /// <summary>
    /// An activity: it routes the commands added for it, takes no links and closes at once.
    /// </summary>
    public abstract class ActivityBase : PropertyChangedBase, IActivity, ICommandTarget, IForegroundAware
    {
        private readonly RoutedCommandHelper m_commandHelper = new RoutedCommandHelper();
        private bool m_isInForeground;

        protected ActivityBase(IResolver resolver, string name, string description)
        {
            Resolver = resolver;
            Name = name;
        }

        public string Name { get; }

        public bool IsPrimary { get; protected set; }

        public IResolver Resolver { get; }

        public bool IsInForeground
        {
            get => m_isInForeground;
            set
            {
                if (UpdateProperty(ref m_isInForeground, value))
                {
                    OnIsInForegroundChanged();
                }
            }
        }

        public virtual IEnumerable<string> CommandBarPriority => Enumerable.Empty<string>();

        protected virtual void OnIsInForegroundChanged()
        {
        }

        protected void AddHandler(ICommand command, Action<object> execute, Func<object, bool> canExecute = null)
        {
            m_commandHelper.AddHandler(command, execute, canExecute);
        }

        public virtual void PreviewExecute(ExecutedRoutedEventArgs e) => m_commandHelper.PreviewExecute(e);

        public virtual void Execute(ExecutedRoutedEventArgs e) => m_commandHelper.Execute(e);

        public virtual void CanExecute(CanExecuteRoutedEventArgs e) => m_commandHelper.CanExecute(e);

        public virtual Task<IReadOnlyCollection<Mri>> OpenActionLinks(IReadOnlyCollection<Mri> links)
        {
            return Task.FromResult<IReadOnlyCollection<Mri>>(Array.Empty<Mri>());
        }

        public virtual Task<IReadOnlyCollection<Mri>> OpenFileLinks(IReadOnlyCollection<Mri> links, CancellationToken cancellationToken)
        {
            return Task.FromResult<IReadOnlyCollection<Mri>>(Array.Empty<Mri>());
        }

        public virtual CancelResult Closing(CloseMode mode)
        {
            return CancelResult.None;
        }
    }

    /// <summary>
    /// An activity over a document collection. Its command bars are those of the active document,
    /// and the command bar service is told when the active document changes.
    /// </summary>
    public abstract class DocumentActivityBase : ActivityBase
    {
        private readonly ICommandBarService m_commandBarService;

        protected DocumentActivityBase(IResolver resolver, string name, string description, IDocumentCollection documents, ICommandBarService commandBarService)
            : base(resolver, name, description)
        {
            Documents = documents;
            m_commandBarService = commandBarService;
            documents.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == nameof(IDocumentCollection.ActiveDocument))
                {
                    OnActiveDocumentChanged();
                }
            };
        }

        public IDocumentCollection Documents { get; }

        public IDocument ActiveDocument => Documents.ActiveDocument;

        public IReadOnlyList<ICommandBar> CommandBars => (ActiveDocument as ICommandBarSource)?.CommandBars ?? Array.Empty<ICommandBar>();

        protected virtual void OnActiveDocumentChanged()
        {
            OnPropertyChanged(nameof(ActiveDocument));
            m_commandBarService.NotifyRefresh(true);
        }

        /// <summary>
        /// Commands the activity has no handler for go to the active document.
        /// </summary>
        public override void Execute(ExecutedRoutedEventArgs e)
        {
            base.Execute(e);
            if (!e.Handled)
            {
                (ActiveDocument as ICommandTarget)?.Execute(e);
            }
        }

        public override void CanExecute(CanExecuteRoutedEventArgs e)
        {
            base.CanExecute(e);
            if (!e.Handled)
            {
                (ActiveDocument as ICommandTarget)?.CanExecute(e);
            }
        }
    }
}
