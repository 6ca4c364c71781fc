// Stand-in for the framework's Belnetor.Framework.WpfClient.Documents namespace; not the real code.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Linq;
using Belnetor.Framework.Analytics;
using Belnetor.Framework.Analytics.Document.ManuscriptDataModel;
using Belnetor.Framework.Browse;
using Belnetor.Framework.Common;
using Belnetor.Framework.Common.Extensions;
using Belnetor.Framework.Common.Logging;
using Belnetor.Framework.FileStorage;
using Belnetor.Framework.WpfClient.ChartRendering;
using Belnetor.Framework.WpfClient.Modules.Binder.ViewModels;
using Belnetor.Framework.WpfClient.Modules.EventSubscriptions;
using Belnetor.Framework.WpfClient.Modules.FileStore;
using Belnetor.Framework.WpfClient.Modules.Sharing;
using Belnetor.Framework.Utilities;
using Belnetor.Framework.UsageStatistics;
using Belnetor.Framework.Unity;
using Belnetor.Framework.WpfClient.Infrastructure;
using Belnetor.Framework.WpfClient.Modules.StyleSheet;
using Belnetor.Framework.WpfClient.ViewModels;
using Unity;
using Unity.Lifetime;

namespace Belnetor.Framework.WpfClient.Documents
{
    public enum CancelResult
    {
        None = 0,
        DoNotCancel = None,
        Cancel,
        Ok,
    }

    public enum CloseMode
    {
        User,
        Preview,
        FinalClose,
    }

    /// <summary>
    /// A document that has loaded is in the normal state.
    /// </summary>
    public enum DocumentState
    {
        Normal = 0,
        Loaded = Normal,
        Loading,
        LoadingError,
    }

    public interface IDocument : INotifyPropertyChanged, IDisposable
    {
        string Id { get; }

        string Name { get; set; }

        string DocumentType { get; }

        bool ShowInDocumentList { get; set; }

        bool IsPreview { get; set; }

        DocumentState State { get; }

        IResolver Resolver { get; }
    }

    public interface IFileDocument : IDocument
    {
        Mri Path { get; }

        bool HasSource { get; }

        bool IsDocumentDirty { get; }

        int ReferenceCount { get; }

        Func<IFileDocument, CloseMode, CancelResult> CloseRequestAction { get; }

        void BeforeSave();

        Task Open(Mri path, CancellationToken cancellationToken);

        bool IsLoadedFromPath(Mri path);

        Task Store(Stream stream, bool resetDirty, bool catchAndReportCalculationErrors, bool? embedInHouseSeries, CancellationToken cancellationToken);
    }

    public interface IUpdatableFileDocument : IFileDocument
    {
        WpfDocumentChangeState DocumentChangeState { get; }
    }

    public interface IDataFileDocument
    {
        IResolver Resolver { get; }

        ManuscriptDataModel ManuscriptData { get; }
    }

    public interface ISaveDocumentCopy
    {
        Task Save(Mri path, CancellationToken cancellationToken);
    }

    public interface IDocumentWithFileMeta
    {
        FileMetadata FileMeta { get; }
    }

    public interface IDocumentCollection : IList<IDocument>, System.Collections.Specialized.INotifyCollectionChanged, INotifyPropertyChanged
    {
        IDocument ActiveDocument { get; set; }
    }

    /// <summary>
    /// The documents of an activity and the active one. Removing the active document leaves none
    /// active.
    /// </summary>
    public class DocumentCollection : ObservableCollection<IDocument>, IDocumentCollection
    {
        private IDocument m_activeDocument;

        public IDocument ActiveDocument
        {
            get => m_activeDocument;
            set
            {
                if (ReferenceEquals(m_activeDocument, value))
                {
                    return;
                }

                m_activeDocument = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ActiveDocument)));
            }
        }

        protected override void RemoveItem(int index)
        {
            var removed = this[index];
            base.RemoveItem(index);
            if (ReferenceEquals(removed, m_activeDocument))
            {
                ActiveDocument = null;
            }
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            ActiveDocument = null;
        }
    }

    public interface IDocumentViewModel
    {
        IDocument Document { get; }

        object View { get; }
    }

    /// <summary>
    /// A document: it routes its own commands, hands the rest to its command target, and offers
    /// its command bars.
    /// </summary>
    public abstract class DocumentBase : PropertyChangedBase, IDocument, ICommandTarget, ICommandBarSource
    {
        private readonly RoutedCommandHelper m_commandHelper;
        private string m_name;
        private bool m_showInDocumentList = true;
        private bool m_isPreview;
        private bool m_isDocumentDirty;
        private DocumentState m_state;
        private string m_errorMessage;

        protected DocumentBase(IUnityContainer container, IUsageCounter usageCounter, ILogger logger, IErrorSink errorSink)
        {
            m_commandHelper = new RoutedCommandHelper(() => CommandTarget);
            Resolver = new UnityContainerAdapter(container);
            UsageCounter = usageCounter;
            Logger = logger;
            ErrorSink = errorSink;
        }

        public abstract string DocumentType { get; }

        public string Id { get; protected set; } = Guid.NewGuid().ToString();

        public IResolver Resolver { get; }

        public string Name
        {
            get => m_name;
            set => UpdateProperty(ref m_name, value);
        }

        public bool ShowInDocumentList
        {
            get => m_showInDocumentList;
            set => UpdateProperty(ref m_showInDocumentList, value);
        }

        public bool IsPreview
        {
            get => m_isPreview;
            set => UpdateProperty(ref m_isPreview, value);
        }

        public bool IsDocumentDirty
        {
            get => m_isDocumentDirty;
            set => UpdateProperty(ref m_isDocumentDirty, value);
        }

        public DocumentState State
        {
            get => m_state;
            protected set => UpdateProperty(ref m_state, value);
        }

        public string ErrorMessage
        {
            get => m_errorMessage;
            protected set => UpdateProperty(ref m_errorMessage, value);
        }

        public WpfDocumentChangeState DocumentChangeState { get; protected set; }

        /// <summary>
        /// How many other open documents link to this one.
        /// </summary>
        public int ReferenceCount { get; set; }

        public virtual IReadOnlyList<ICommandBar> CommandBars => Array.Empty<ICommandBar>();

        protected bool Disposed { get; private set; }

        protected ILogger Logger { get; }

        protected IErrorSink ErrorSink { get; }

        protected IUsageCounter UsageCounter { get; }

        /// <summary>
        /// Where the routed commands go that the document has no handler for; none here.
        /// </summary>
        protected virtual ICommandTarget CommandTarget => null;

        protected void AddHandler(ICommand command, Action<object> execute, Func<object, bool> canExecute = null)
        {
            m_commandHelper.AddHandler(command, execute, canExecute);
        }

        public virtual void PreviewExecute(ExecutedRoutedEventArgs e) => m_commandHelper.PreviewExecute(e);

        public virtual void Execute(ExecutedRoutedEventArgs e) => m_commandHelper.Execute(e);

        public virtual void CanExecute(CanExecuteRoutedEventArgs e) => m_commandHelper.CanExecute(e);

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            Disposed = true;
        }
    }

    /// <summary>
    /// A document over a manuscript: its data model and its view model. The routed commands it
    /// has no handler for go to the active presentation, and its command bars follow that
    /// presentation.
    /// </summary>
    public abstract class DataDocumentBase : DocumentBase
    {
        private readonly IStyleSheetController m_styleSheetController;

        protected DataDocumentBase(IUnityContainer container, ManuscriptDataModel manuscriptDataModel, IManuscriptViewModel manuscriptViewModel, ICommandBarService commandBarService,
                                   IUsageCounter usageCounter, ILogger logger, IErrorSink errorSink, IStorageRepository storageRepository, IProgressTrackerController progressTrackerController,
                                   IStyleSheetController styleSheetController, ITemporaryFileManager temporaryFileManager, IShareData shareData, ImageGenerator imageGenerator)
            : base(container, usageCounter, logger, errorSink)
        {
            m_styleSheetController = styleSheetController;
            ManuscriptData = manuscriptDataModel;
            ManuscriptView = manuscriptViewModel;
            StorageRepository = storageRepository;
            ProgressTracker = progressTrackerController;
            ImageGenerator = imageGenerator;
            manuscriptViewModel.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == nameof(IManuscriptViewModel.ActivePresentationViewModel))
                {
                    commandBarService.NotifyRefresh(true);
                }
            };

            AddHandler(CommonCommands.ApplyStyleSheet, parameter => ApplyStyleSheet((Mri)parameter));
            AddHandler(CommonCommands.SelectStyleSheet, ExecuteSelectStyleSheet);
        }

        public ManuscriptDataModel ManuscriptData { get; }

        public IManuscriptViewModel ManuscriptView { get; }

        protected IStorageRepository StorageRepository { get; }

        protected IProgressTrackerController ProgressTracker { get; }

        protected ImageGenerator ImageGenerator { get; }

        protected override ICommandTarget CommandTarget => ManuscriptView.ActivePresentationViewModel as ICommandTarget;

        /// <summary>
        /// The command bars of the active presentation, wrapped by the document.
        /// </summary>
        public override IReadOnlyList<ICommandBar> CommandBars =>
            WrapCommandBars((ManuscriptView.ActivePresentationViewModel as ICommandBarSource)?.CommandBars ?? Array.Empty<ICommandBar>());

        protected virtual IReadOnlyList<ICommandBar> WrapCommandBars(IReadOnlyList<ICommandBar> commandBars)
        {
            return commandBars;
        }

        protected virtual void OnDocumentAutoSavePropertiesChanged()
        {
        }

        /// <summary>
        /// Applies the style sheet to this document and, if the user says yes, to the other
        /// documents it can be applied to.
        /// </summary>
        private void ApplyStyleSheet(Mri styleSheet)
        {
            var documents = new List<DataDocumentBase> { this };
            var others = Resolver.Resolve<ListDataDocumentsBase>().ProvideOtherDocsToApplyStyles(ManuscriptView);
            if (others.Count > 0
                && Resolver.Resolve<IMessageBoxFacade>().ShowDialog(
                    $"Apply the style sheet '{styleSheet.FileNameWithoutExtension}' to these documents too?{Environment.NewLine}{string.Join(Environment.NewLine, others.Select(document => document.Name))}",
                    "Apply style sheet", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                documents.AddRange(others);
            }
            m_styleSheetController.Apply(styleSheet, documents);
        }

        /// <summary>
        /// Lets the user pick a style sheet file and applies the first one picked.
        /// </summary>
        private void ExecuteSelectStyleSheet(object parameter)
        {
            var files = Resolver.Resolve<IFileStoreController>().ShowReadOnlyOpenDialog(".xml", new DialogFilter("Style sheets", ".xml"));
            if (files?.FirstOrDefault() is Mri styleSheet)
            {
                ApplyStyleSheet(styleSheet);
            }
        }

        public virtual void StartAutoSave()
        {
        }

        protected void NotifyCalculationDirtyChanged()
        {
            OnPropertyChanged(nameof(ManuscriptDataModel.IsCalculationDirty));
        }

        protected BitmapSource CreateThumbnail(Guid analysisId, AnalysisInformation information, out object presentationViewModel)
        {
            presentationViewModel = ManuscriptView.ActivePresentationViewModel;
            return ImageGenerator.CreateImage(presentationViewModel);
        }

        protected Task Save(Stream stream, bool resetDirty, bool catchAndReportCalculationErrors, bool? embedInHouseSeries, CancellationToken cancellationToken)
        {
            var document = new XElement(Modules.AutoRecovery.AutoSaveXmlInfo.XmlNamespace + "document");
            ManuscriptData.GenerateSnapshot().WriteAutoSaveXml(document);
            document.Save(stream);
            if (resetDirty)
            {
                ManuscriptData.IsManuscriptDirty = false;
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Writes a local file; saving to the storage server is a host service that the stand-in
        /// leaves out.
        /// </summary>
        protected async Task Save(Mri path, bool resetDocumentDirty, CancellationToken cancellationToken)
        {
            if (StorageRepository.TryResolveLocalPath(path, out var localPath))
            {
                using var stream = File.Create(localPath);
                await Save(stream, resetDocumentDirty, false, null, cancellationToken).ConfigureAwait(true);
            }
        }
    }

    public interface IDocumentFactory
    {
        T Create<T>() where T : IDocument;
    }

    public interface IDocumentFactoryContainer
    {
        void Register(IDocumentFactoryRegistration factory);
    }

    public interface IDocumentFactoryRegistration
    {
        Type DocumentType { get; }

        IDocument Create();
    }

    /// <summary>
    /// Creates each document through the factory registered for its type.
    /// </summary>
    internal sealed class DocumentFactoryContainer : IDocumentFactory, IDocumentFactoryContainer
    {
        private readonly Dictionary<Type, IDocumentFactoryRegistration> m_factories = new Dictionary<Type, IDocumentFactoryRegistration>();

        public void Register(IDocumentFactoryRegistration factory)
        {
            m_factories[factory.DocumentType] = factory;
        }

        public T Create<T>() where T : IDocument
        {
            return (T)m_factories[typeof(T)].Create();
        }
    }

    /// <summary>
    /// Each document gets a child container of the factory's container, where DoRegistration adds
    /// the document and what belongs to it.
    /// </summary>
    public abstract class DocumentFactoryBase<T> : IDocumentFactoryRegistration
        where T : IDocument
    {
        private readonly IUnityContainer m_container;

        protected DocumentFactoryBase(IUnityContainer container)
        {
            m_container = container;
        }

        public Type DocumentType => typeof(T);

        public IDocument Create()
        {
            var documentContainer = m_container.CreateChildContainer();
            DoRegistration(documentContainer);
            return documentContainer.Resolve<T>();
        }

        protected virtual void DoRegistration(IUnityContainer documentContainer)
        {
            documentContainer.RegisterSingleton<IResolver, UnityContainerAdapter>();
            documentContainer.RegisterSingleton<T>();
        }
    }

    public abstract class ManuscriptDocumentFactory<T> : DocumentFactoryBase<T>
        where T : IDocument
    {
        protected ManuscriptDocumentFactory(IUnityContainer container)
            : base(container)
        {
        }

        protected override void DoRegistration(IUnityContainer documentContainer)
        {
            base.DoRegistration(documentContainer);
            documentContainer.RegisterSingleton<ManuscriptDataModel>();
            documentContainer.RegisterSingleton<IManuscriptViewModel, ManuscriptViewModel>();
        }
    }

    public abstract class PreviewBinderDocumentFactoryBase : DocumentFactoryBase<PreviewBinderDocument>
    {
        protected PreviewBinderDocumentFactoryBase(IUnityContainer container)
            : base(container)
        {
        }

        protected override void DoRegistration(IUnityContainer documentContainer)
        {
            base.DoRegistration(documentContainer);
            documentContainer.RegisterSingleton<BinderSelection>();
        }
    }

    public sealed class AnalyticsLinkDocumentFactory : ManuscriptDocumentFactory<AnalyticsLinkDocument>
    {
        public AnalyticsLinkDocumentFactory(IUnityContainer container)
            : base(container)
        {
        }
    }

    public sealed class StyleSheetDocumentFactory : ManuscriptDocumentFactory<StyleSheetDocument>
    {
        public StyleSheetDocumentFactory(IUnityContainer container)
            : base(container)
        {
        }
    }

    /// <summary>
    /// The view of a manuscript: its analysis tree follows the data model's, each analysis is
    /// selected when its id is the selected one, and the active presentation is the view model
    /// registered under the selected analysis's name in the document's container (none when the
    /// name has no registration).
    /// </summary>
    internal sealed class ManuscriptViewModel : ViewModelBase, IManuscriptViewModel
    {
        private readonly ManuscriptDataModel m_data;
        private readonly IUnityContainer m_container;
        private Guid m_selectedAnalysisId;
        private object m_activePresentationViewModel;
        private IReadOnlyList<AnalysisViewModel> m_analyses = Array.Empty<AnalysisViewModel>();

        public ManuscriptViewModel(ManuscriptDataModel data, IUnityContainer container)
        {
            m_data = data;
            m_container = container;
            data.ManuscriptDataChanged += (o, e) => ShowData();
        }

        public Guid SelectedAnalysisId
        {
            get => m_selectedAnalysisId;
            set
            {
                if (UpdateProperty(ref m_selectedAnalysisId, value))
                {
                    ShowSelectedAnalysis();
                }
            }
        }

        public AnalysisViewModel AnalysisTreeRoot { get; private set; }

        public object ActivePresentationViewModel
        {
            get => m_activePresentationViewModel;
            private set => UpdateProperty(ref m_activePresentationViewModel, value);
        }

        public bool ShowPresentationPropertiesCommandBar { get; set; }

        public AnalysisViewInformation GetAnalysisInformation(Guid analysisId)
        {
            return ToViewInformation(m_data.GetAnalysisInformation(analysisId));
        }

        /// <summary>
        /// Keeps the selected analysis if asked to and it is still there; otherwise selects the
        /// primary analysis.
        /// </summary>
        public void InitializePresentation(bool keepNonMissingSelectedAnalysisId)
        {
            if (!keepNonMissingSelectedAnalysisId || !m_data.Exists(m_selectedAnalysisId))
            {
                SelectedAnalysisId = m_data.PrimaryAnalysisId;
            }
        }

        /// <summary>
        /// Builds the tree of the loaded content and shows its selected analysis.
        /// </summary>
        private void ShowData()
        {
            AnalysisTreeRoot = ToViewModel(m_data.AnalysisTreeRoot, null);
            m_analyses = AnalysisTreeRoot.Children.SelectRecursive(analysis => analysis.Children).ToList();
            OnPropertyChanged(nameof(AnalysisTreeRoot));
            ShowSelectedAnalysis();
            InitializePresentation(true);
        }

        private void ShowSelectedAnalysis()
        {
            foreach (var analysis in m_analyses)
            {
                analysis.IsSelected = analysis.AnalysisId == m_selectedAnalysisId;
            }

            var name = m_data.GetAnalysisInformation(m_selectedAnalysisId)?.AnalysisName;
            ActivePresentationViewModel = name != null && m_container.IsRegistered<IAnalysisViewModel>(name) ? m_container.Resolve<IAnalysisViewModel>(name) : null;
        }

        /// <summary>
        /// Selecting an analysis of the tree selects it in the manuscript.
        /// </summary>
        private void HandleAnalysisPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var analysis = (AnalysisViewModel)sender;
            if (e.PropertyName == nameof(AnalysisViewModel.IsSelected) && analysis.IsSelected)
            {
                SelectedAnalysisId = analysis.AnalysisId;
            }
        }

        private AnalysisViewModel ToViewModel(AnalysisNode node, AnalysisViewModel parent)
        {
            var viewModel = new AnalysisViewModel
            {
                AnalysisId = node.AnalysisId,
                AnalysisInformation = ToViewInformation(node.AnalysisInformation),
                Parent = parent,
                ErrorMessage = node.ErrorMessage,
            };
            viewModel.PropertyChanged += HandleAnalysisPropertyChanged;
            foreach (var child in node.Children)
            {
                viewModel.Children.Add(ToViewModel(child, viewModel));
            }
            return viewModel;
        }

        private static AnalysisViewInformation ToViewInformation(AnalysisInformation information)
        {
            return information == null ? null : new AnalysisViewInformation
            {
                AnalysisName = information.AnalysisName,
                OutputCapabilities = (OutputCapabilities)(int)information.OutputCapabilities,
            };
        }
    }

    public sealed class PreviewBinderDocument : DocumentBase, IUpdatableFileDocument
    {
        private readonly IStorageRepository m_storageRepository;
        private IReadOnlyList<PresentationViewProperties> m_presentations = Array.Empty<PresentationViewProperties>();

        public PreviewBinderDocument(IUnityContainer container, IUsageCounter usageCounter, ILogger logger, IErrorSink errorSink, IForeground foreground, IStorageRepository storageRepository)
            : base(container, usageCounter, logger, errorSink)
        {
            m_storageRepository = storageRepository;
            DocumentChangeState = new WpfDocumentChangeState(foreground, storageRepository, IsPreview);
        }

        public override string DocumentType => nameof(PreviewBinderDocument);

        public Mri Path { get; private set; }

        /// <summary>
        /// The presentations the binder names, in its order.
        /// </summary>
        public IReadOnlyList<PresentationViewProperties> Presentations
        {
            get => m_presentations;
            private set => UpdateProperty(ref m_presentations, value);
        }

        public bool HasSource => Path != null;

        public Func<IFileDocument, CloseMode, CancelResult> CloseRequestAction => null;

        public void BeforeSave()
        {
        }

        /// <summary>
        /// A local binder is read from disk in the stand-in's own format (README): the root's
        /// presentation elements, each naming a document file (relative to the binder's folder) and
        /// a presentation id in it. The storage server is not reached, so a server binder has none.
        /// </summary>
        public async Task Open(Mri path, CancellationToken cancellationToken)
        {
            Path = path.WithoutQuery();
            Name = path.FileNameWithoutExtension;
            Presentations = Array.Empty<PresentationViewProperties>();
            if (m_storageRepository.TryResolveLocalPath(path, out var localPath))
            {
                Presentations = await Task.Run(() => XDocument.Load(localPath).Root.Elements("presentation")
                    .Select(presentation => new PresentationViewProperties(
                        new Mri(System.IO.Path.GetFullPath((string)presentation.Attribute("document"), System.IO.Path.GetDirectoryName(localPath))),
                        (Guid)presentation.Attribute("id")))
                    .ToList(), cancellationToken).ConfigureAwait(true);
            }
            State = DocumentState.Loaded;
        }

        public bool IsLoadedFromPath(Mri path)
        {
            return path.WithoutQuery().Equals(Path);
        }

        public Task Store(Stream stream, bool resetDirty, bool catchAndReportCalculationErrors, bool? embedInHouseSeries, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// The selected item of a binder's overview tree.
    /// </summary>
    public sealed class BinderSelection : ViewModelBase
    {
        private object m_selectedItem;

        public object SelectedItem
        {
            get => m_selectedItem;
            set => UpdateProperty(ref m_selectedItem, value);
        }
    }

    public sealed class PreviewBinderDocumentViewModel : ViewModel<IView<PreviewBinderDocumentViewModel>>, IDocumentViewModel
    {
        public PreviewBinderDocumentViewModel(IView<PreviewBinderDocumentViewModel> view, PreviewBinderDocument document, BinderSelection selection)
            : base(view)
        {
            view.Model = this;
            Document = document;
            Selection = selection;
            document.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == nameof(PreviewBinderDocument.Presentations))
                {
                    OnPropertyChanged(nameof(Presentations));
                }
            };
        }

        public IDocument Document { get; }

        public BinderSelection Selection { get; }

        /// <summary>
        /// The binder's presentations, shown in its overview tree; they follow the document when
        /// it reloads with another binder.
        /// </summary>
        public IReadOnlyList<PresentationViewProperties> Presentations => ((PreviewBinderDocument)Document).Presentations;

        object IDocumentViewModel.View => View;
    }

    public sealed class AnalyticsLinkDocument : DataDocumentBase
    {
        public AnalyticsLinkDocument(bool isLink, IUnityContainer container, ManuscriptDataModel manuscriptDataModel, IManuscriptViewModel manuscriptViewModel, ICommandBarService commandBarService,
                                     IUsageCounter usageCounter, ILogger logger, IErrorSink errorSink, IStorageRepository storageRepository, IProgressTrackerController progressTrackerController,
                                     IStyleSheetController styleSheetController, ITemporaryFileManager temporaryFileManager, IShareData shareData, ImageGenerator imageGenerator)
            : base(container, manuscriptDataModel, manuscriptViewModel, commandBarService, usageCounter, logger, errorSink, storageRepository, progressTrackerController,
                   styleSheetController, temporaryFileManager, shareData, imageGenerator)
        {
        }

        public override string DocumentType => nameof(AnalyticsLinkDocument);
    }

    public sealed class StyleSheetDocument : DataDocumentBase
    {
        public StyleSheetDocument(IUnityContainer container, ManuscriptDataModel manuscriptDataModel, IManuscriptViewModel manuscriptViewModel, ICommandBarService commandBarService,
                                  IUsageCounter usageCounter, ILogger logger, IErrorSink errorSink, IStorageRepository storageRepository, IProgressTrackerController progressTrackerController,
                                  IStyleSheetController styleSheetController, ITemporaryFileManager temporaryFileManager, IShareData shareData, ImageGenerator imageGenerator)
            : base(container, manuscriptDataModel, manuscriptViewModel, commandBarService, usageCounter, logger, errorSink, storageRepository, progressTrackerController,
                   styleSheetController, temporaryFileManager, shareData, imageGenerator)
        {
        }

        public override string DocumentType => nameof(StyleSheetDocument);

        /// <summary>
        /// Gives the style sheet one presentable analysis of the given kind, which the manuscript
        /// view then shows.
        /// </summary>
        public void Load(string analysisName)
        {
            var data = new ManuscriptLoadData();
            data.LoadFromXml(new XElement("document",
                new XElement("analysis", new XAttribute("id", Guid.NewGuid()), new XAttribute("name", analysisName), new XAttribute("presentation", true))));
            ManuscriptData.LoadFromData(data);
        }
    }

    public interface IDocumentManager
    {
        IFileDocument GetOpenDocument(Mri path);

        void OpenDocument(IFileDocument document, Guid presentationId);
    }

    /// <summary>
    /// Finds open documents by path, opening one through the activities when it is not open yet,
    /// and brings one forward at a presentation.
    /// </summary>
    public sealed class DocumentManager : IDocumentManager
    {
        private readonly IDocumentCollection m_documents;
        private readonly IResolver m_resolver;

        public DocumentManager(IDocumentCollection documents, IResolver resolver)
        {
            m_documents = documents;
            m_resolver = resolver;
        }

        /// <summary>
        /// The activity adds a document before its load has ended, and the load then shows the
        /// document's first presentation; so the document is returned once it is no longer loading.
        /// </summary>
        public IFileDocument GetOpenDocument(Mri path)
        {
            if (!m_documents.OfType<IFileDocument>().Any(document => document.IsLoadedFromPath(path)))
            {
                m_resolver.Resolve<Activities.IActivityRegister>().Open(new[] { path }, "document");
            }

            var openDocument = m_documents.OfType<IFileDocument>().FirstOrDefault(document => document.IsLoadedFromPath(path))
                   ?? throw new InvalidOperationException($"'{path}' is not open.");
            var loading = new DispatcherFrame();
            PropertyChangedEventHandler stateChanged = (o, e) => loading.Continue = openDocument.State == DocumentState.Loading;
            openDocument.PropertyChanged += stateChanged;
            if (openDocument.State == DocumentState.Loading)
            {
                Dispatcher.PushFrame(loading);
            }
            openDocument.PropertyChanged -= stateChanged;
            return openDocument;
        }

        public void OpenDocument(IFileDocument document, Guid presentationId)
        {
            if (document is DataDocumentBase dataDocument)
            {
                dataDocument.ManuscriptView.SelectedAnalysisId = presentationId;
            }
            document.ShowInDocumentList = true;
            m_documents.ActiveDocument = document;
        }

        /// <summary>
        /// Lets go of the documents opened for links; the stand-in opens none.
        /// </summary>
        public void Clear()
        {
        }
    }

    public enum DocumentChangeStatus
    {
        None,
        Updated,
        Replaced,
        Renamed,
        Moved,
        Deleted,
    }

    /// <summary>
    /// The texts of a change banner.
    /// </summary>
    public sealed class TextState
    {
        public TextState(string dismissToolTip, string executeToolTip, string message, string shortMessage)
        {
            Message = message;
        }

        public string Message { get; }
    }

    /// <summary>
    /// The change banner of a document whose file changed in storage: its state, message and new
    /// path.
    /// </summary>
    public class WpfDocumentChangeState : ViewModelBase
    {
        protected readonly IStorageRepository m_storageRepository;
        private DocumentChangeStatus m_state;
        private string m_message;

        public WpfDocumentChangeState(IForeground foreground, IStorageRepository storageRepository, bool isPreview)
        {
            m_storageRepository = storageRepository;
            IsPreview = isPreview;
        }

        public bool IsPreview { get; set; }

        /// <summary>
        /// The document whose file the banner watches, once it is attached.
        /// </summary>
        protected IFileDocument Document { get; set; }

        public DocumentChangeStatus State
        {
            get => m_state;
            private set => UpdateProperty(ref m_state, value);
        }

        public Mri NewPath { get; private set; }

        public string Message
        {
            get => m_message;
            private set => UpdateProperty(ref m_message, value);
        }

        protected virtual DateTimeOffset? LastModified => null;

        public void Dismiss()
        {
            NewPath = null;
            State = DocumentChangeStatus.None;
        }

        public virtual void DismissByUser()
        {
            Dismiss();
        }

        public virtual void Execute()
        {
        }

        protected virtual Task HandleDocumentChanged(ItemUpdatedPayload payload)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Where OpenDocumentWatcher hands a change of the document's file.
        /// </summary>
        internal Task OnDocumentChanged(ItemUpdatedPayload payload)
        {
            return HandleDocumentChanged(payload);
        }

        protected Task SetState(DocumentChangeStatus state, Mri newPath, TextState textState, TextState textStateModified)
        {
            NewPath = newPath;
            Message = textState.Message;
            State = state;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The file's metadata, and " by" with the name of who saved it last when it is known.
        /// </summary>
        protected async Task<(string LastSavedBy, FileMetadata Meta)> GetMetaDataAndLastSavedBy(Mri path)
        {
            if (path == null)
            {
                return (string.Empty, null);
            }

            var meta = (await m_storageRepository.ReadFileItem(path, CancellationToken.None).ConfigureAwait(false)).Metadata;
            return (string.IsNullOrEmpty(meta?.LastModifiedBy) ? string.Empty : " by " + meta.LastModifiedBy, meta);
        }
    }

    public interface IDocumentCalculator
    {
        void Run();
    }

    /// <summary>
    /// Recalculates the documents of its activity in the background; the stand-in analytics engine
    /// calculates nothing.
    /// </summary>
    public sealed class DocumentCalculator : IDocumentCalculator
    {
        public void Run()
        {
        }
    }

    /// <summary>
    /// Watches the local files of the collection's documents, from when a document is added (and
    /// again when its path changes) until it is removed. A change of the file is handed to the
    /// document's change banner on the UI thread as Updated, a rename as Renamed with the new path
    /// (as Updated when another file takes the watched name), a delete as Recycled.
    /// </summary>
    public sealed class OpenDocumentWatcher
    {
        private readonly IStorageRepository m_storageRepository;
        private readonly SynchronizationContext m_uiContext = SynchronizationContext.Current;
        private readonly Dictionary<IUpdatableFileDocument, FileSystemWatcher> m_watchers = new Dictionary<IUpdatableFileDocument, FileSystemWatcher>();

        public OpenDocumentWatcher(IDocumentCollection documents, IStorageRepository storageRepository)
        {
            m_storageRepository = storageRepository;
            documents.CollectionChanged += (o, e) =>
            {
                e.OldItems?.OfType<IUpdatableFileDocument>().ForEach(document =>
                {
                    document.PropertyChanged -= HandleDocumentPropertyChanged;
                    Unwatch(document);
                });
                e.NewItems?.OfType<IUpdatableFileDocument>().ForEach(document =>
                {
                    document.PropertyChanged += HandleDocumentPropertyChanged;
                    Watch(document);
                });
            };
        }

        private void HandleDocumentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IFileDocument.Path))
            {
                Watch((IUpdatableFileDocument)sender);
            }
        }

        private void Watch(IUpdatableFileDocument document)
        {
            Unwatch(document);
            if (document.Path == null || !m_storageRepository.TryResolveLocalPath(document.Path, out var localPath) || !Directory.Exists(Path.GetDirectoryName(localPath)))
            {
                return;
            }

            var watcher = new FileSystemWatcher(Path.GetDirectoryName(localPath), Path.GetFileName(localPath));
            watcher.Changed += (o, e) => Hand(document, EventSubscription.UpdateType.Updated, null);
            watcher.Renamed += (o, e) => Hand(document, e.FullPath == localPath ? EventSubscription.UpdateType.Updated : EventSubscription.UpdateType.Renamed, new Mri(e.FullPath));
            watcher.Deleted += (o, e) => Hand(document, EventSubscription.UpdateType.Recycled, null);
            watcher.EnableRaisingEvents = true;
            m_watchers[document] = watcher;
        }

        private void Unwatch(IUpdatableFileDocument document)
        {
            if (m_watchers.Remove(document, out var watcher))
            {
                watcher.Dispose();
            }
        }

        private void Hand(IUpdatableFileDocument document, EventSubscription.UpdateType update, Mri newPath)
        {
            m_uiContext.Post(_ => document.DocumentChangeState.OnDocumentChanged(new ItemUpdatedPayload(update, newPath)), null);
        }
    }

    public interface IAnalyticsDocumentState
    {
    }

    public sealed class AnalyticsDocumentSettings : AutoSaveSettingsViewModel, IAnalyticsDocumentState
    {
        public AnalyticsDocumentSettings(ILogger logger, IErrorSink errorSink, Settings2.ISettingsMetadata metadata, Settings2.ISettingsSource settingsSource)
            : base(logger, errorSink, metadata, settingsSource, true)
        {
        }
    }

    public interface ICalculationDocumentFactory
    {
    }

    public sealed class DocumentFactoryWrapper : ICalculationDocumentFactory
    {
        public DocumentFactoryWrapper(IDocumentFactory documentFactory)
        {
        }
    }

    public interface IUndoUnit
    {
        void Undo();

        void Redo();
    }

    public interface IUndoGroupUnit : IUndoUnit
    {
    }

    public interface IUndoManager
    {
        bool HasUndoUnits { get; }

        bool HasRedoUnits { get; }

        IEnumerable<IUndoUnit> Undoable { get; }

        IEnumerable<IUndoUnit> Redoable { get; }

        IUndoGroupUnit CreateNewGroup(string name);

        void Add(IUndoUnit unit);

        void Close(IUndoGroupUnit group, bool commit);

        void UndoTo(IUndoUnit unit);

        void RedoTo(IUndoUnit unit);
    }

    /// <summary>
    /// Undo and redo stacks, newest first. Units added while a group is open go into the group.
    /// </summary>
    internal sealed class UndoManager : IUndoManager
    {
        private readonly Stack<IUndoUnit> m_undoable = new Stack<IUndoUnit>();
        private readonly Stack<IUndoUnit> m_redoable = new Stack<IUndoUnit>();
        private UndoGroup m_openGroup;

        public bool HasUndoUnits => m_undoable.Count > 0;

        public bool HasRedoUnits => m_redoable.Count > 0;

        public IEnumerable<IUndoUnit> Undoable => m_undoable;

        public IEnumerable<IUndoUnit> Redoable => m_redoable;

        public IUndoGroupUnit CreateNewGroup(string name)
        {
            return m_openGroup = new UndoGroup();
        }

        public void Add(IUndoUnit unit)
        {
            if (m_openGroup != null && !ReferenceEquals(unit, m_openGroup))
            {
                m_openGroup.Add(unit);
                return;
            }

            m_undoable.Push(unit);
            m_redoable.Clear();
        }

        public void Close(IUndoGroupUnit group, bool commit)
        {
            m_openGroup = null;
            if (commit)
            {
                Add(group);
            }
        }

        public void UndoTo(IUndoUnit unit)
        {
            while (m_undoable.Count > 0)
            {
                var undone = m_undoable.Pop();
                undone.Undo();
                m_redoable.Push(undone);
                if (ReferenceEquals(undone, unit))
                {
                    return;
                }
            }
        }

        public void RedoTo(IUndoUnit unit)
        {
            while (m_redoable.Count > 0)
            {
                var redone = m_redoable.Pop();
                redone.Redo();
                m_undoable.Push(redone);
                if (ReferenceEquals(redone, unit))
                {
                    return;
                }
            }
        }

        private sealed class UndoGroup : IUndoGroupUnit
        {
            private readonly List<IUndoUnit> m_units = new List<IUndoUnit>();

            public void Add(IUndoUnit unit) => m_units.Add(unit);

            public void Undo() => Enumerable.Reverse(m_units).ToList().ForEach(unit => unit.Undo());

            public void Redo() => m_units.ForEach(unit => unit.Redo());
        }
    }

    public interface ISendDocumentAsEmailController
    {
        bool CanSend { get; }

        void SendDocument(string localPath, string fileName);

        void SendDocument(ISaveDocumentCopy document, string extension);
    }

    /// <summary>
    /// Opens the default mail client with the file's name and path; attaching it is the mail
    /// client's work.
    /// </summary>
    internal sealed class SendDocumentAsEmailController : ISendDocumentAsEmailController
    {
        private readonly IDefaultBrowser m_browser;

        public SendDocumentAsEmailController(IDefaultBrowser browser)
        {
            m_browser = browser;
        }

        public bool CanSend => true;

        public void SendDocument(string localPath, string fileName)
        {
            m_browser.BrowseTo(new Uri($"mailto:?subject={Uri.EscapeDataString(fileName)}&body={Uri.EscapeDataString(localPath)}"));
        }

        /// <summary>
        /// The folder of the copies sent; the daily cleanup empties it of old files.
        /// </summary>
        internal static string TemporaryFolder => Path.Combine(Path.GetTempPath(), "Quanovel Financial", "Sent");

        /// <summary>
        /// Sends a copy saved to a temporary file.
        /// </summary>
        public async void SendDocument(ISaveDocumentCopy document, string extension)
        {
            Directory.CreateDirectory(TemporaryFolder);
            var localPath = Path.ChangeExtension(Path.Combine(TemporaryFolder, Path.GetRandomFileName()), extension);
            await document.Save(new Mri(localPath), CancellationToken.None).ConfigureAwait(true);
            SendDocument(localPath, Path.GetFileName(localPath));
        }
    }
}
