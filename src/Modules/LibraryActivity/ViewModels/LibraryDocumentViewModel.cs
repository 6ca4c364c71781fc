using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Belnetor.Framework;
using Belnetor.Framework.Common.Extensions;
using Belnetor.Framework.Common.Logging;
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Documents;
using Belnetor.Framework.WpfClient.ViewModels;
using Belnetor.Framework.WpfClient.Infrastructure;
using Belnetor.Framework.Communication.DocumentLabels;
using Belnetor.Framework.FileStorage;
using Belnetor.Framework.Utilities;
using Belnetor.Framework.Utilities.Async;

namespace Belnetor.Viewer.Modules.LibraryActivity.ViewModels
{
    /// <summary>
    /// The view model for a chart document.
    /// This represents a chart in the form of a document in order to plug into the viewer.
    /// </summary>
    public sealed class LibraryDocumentViewModel : ViewModel<IView<LibraryDocumentViewModel>>,
        IDocumentViewModel,
        IHeaderInfoProvider<DocumentHeaderInfo>
    {
        private readonly IDocumentLabelsProvider m_labelsProvider;
        private readonly ILogger m_logger;
        /// <summary>
        /// While this flag is claimed, FileMeta changes leave DocumentLabels untouched.
        /// </summary>
        private readonly InProgressFlag m_labelsChangeFlag = new InProgressFlag();

        /// <summary>
        /// Initializes a new instance of LibraryDocumentViewModel class
        /// </summary>
        /// <param name="view">The view</param>
        /// <param name="document">The analytics file document for the chart</param>
        /// <param name="labelsProvider">The provider to query the document label suggestions and close matches</param>
        /// <param name="logger">Logger</param>
        public LibraryDocumentViewModel(IView<LibraryDocumentViewModel> view, LibraryDocument document, IDocumentLabelsProvider labelsProvider, ILogger logger)
            : base(view)
        {
            view.Model = this;
            LibraryDocument = document;
            m_labelsProvider = labelsProvider;

            m_logger = logger;
            // The handler is subscribed before the check below, so a completion that happens after
            // construction still rebuilds the presentations.
            LibraryDocument.ManuscriptData.CalculationsCompleted += (o, e) => ManuscriptDataCalculationsCompleted();

            // A calculation that finished before construction raises no further event, so the
            // presentations are built now. A dirty calculation or a missing tree waits for the
            // event.
            if (!LibraryDocument.ManuscriptData.IsCalculationDirty && LibraryDocument.ManuscriptData.AnalysisTreeRoot != null)
                ManuscriptDataCalculationsCompleted();

            // AnalysisError is derived from SelectedAnalysis, so its change is raised alongside.
            Observe(nameof(SelectedAnalysis), () => OnPropertyChanged(nameof(AnalysisError)));
            // The weak event manager keeps the manuscript view from holding this view model alive.
            // Only SelectedAnalysisId changes are handled.
            PropertyChangedEventManager.AddHandler(
                LibraryDocument.ManuscriptView,
                UpdateSelectedAnalysis,
                nameof(IManuscriptViewModel.SelectedAnalysisId));

            // Get the labels for ui suggestions
            GetLabels().IgnoreExceptions(logger);

            // Observe for changing document.FileMeta and update DocumentLabels
            document.PropertyChanged += HandleDocumentChanged;
        }

        private void UpdateSelectedAnalysis(object sender, PropertyChangedEventArgs e)
        {
            // Presentations is null until calculations complete. In that case, or when no
            // presentation matches the id, the selection becomes null.
            SelectedAnalysis = Presentations?.FirstOrDefault(p => p.AnalysisId == LibraryDocument.ManuscriptView.SelectedAnalysisId);
        }

        private void ManuscriptDataCalculationsCompleted()
        {
            // This flattens the whole tree, the root followed by all of its descendants, so errors
            // and presentations at any depth are found.
            var analysisNodeList = LibraryDocument.ManuscriptView.AnalysisTreeRoot
                .Yield()
                .SelectRecursive(n => n.Children).ToList();
            // Only nodes able to output a presentation are listed. ToList fixes the list against
            // later tree changes.
            Presentations = analysisNodeList.Where(n => n.AnalysisInformation.OutputCapabilities.HasFlag(OutputCapabilities.Presentation)).ToList();
            // Presentations has a plain setter, so the change is raised explicitly.
            OnPropertyChanged(nameof(Presentations));

            // Set a sensible default
            if (SelectedAnalysis == null)
                SelectedAnalysis = Presentations.FirstOrDefault(p => p.IsSelected) ?? Presentations.FirstOrDefault();

            // The message from each failing node goes on its own line, e.g. "A" and "B" give "A" +
            // NewLine + "B". With no errors the result is an empty string.
            Errors = string.Join(Environment.NewLine, analysisNodeList.Where(n => n.HasError).Select(n => n.ErrorMessage));
        }

        private async Task GetLabels()
        {
            TaskUtilities.VerifyAccess();
            DocumentLabelsSuggestions.Clear();
            // A document without a path gets no suggestions query.
            if (LibraryDocument.Path != null)
            {
                // ConfigureAwait(true) resumes on the captured context, so the
                // ObservableCollection is changed there.
                DocumentLabelsSuggestions.AddRange(await m_labelsProvider
                    .GetDocumentLabelSuggestions(new DocumentLabelContext(LibraryDocument.Path))
                    .ConfigureAwait(true));
            }
        }

        /// <summary>
        /// Gets the document label suggestions
        /// </summary>
        public ObservableCollection<string> DocumentLabelsSuggestions { get; } = new ObservableCollection<string>();

        /// <summary>
        /// Gets the document labels
        /// </summary>
        public ObservableCollection<string> DocumentLabels { get; } = new ObservableCollection<string>();

        /// <summary>
        /// Gets the wrapped document.
        /// </summary>
        public IDocument Document => LibraryDocument;

        /// <summary>
        /// Gets the error for the currently selected analysis or null
        /// </summary>
        public string AnalysisError
        {
            get
            {
                // This walks from the selection up through its parents and reports the first
                // failing node, using only the first line of its message. For example, "Bad input"
                // + NewLine + "detail" shows "Bad input".
                for (var analysis = SelectedAnalysis; analysis != null; analysis = analysis.Parent)
                    if (analysis.HasError)
                        return analysis.ErrorMessage.Split(new[] { Environment.NewLine }, StringSplitOptions.None).First();

                // If the SelectedAnalysis is null, we're loading which implies we're not in an error state
                return SelectedAnalysis == null ? LibraryDocument.ErrorMessage : null;
            }
        }

        /// <summary>
        /// Gets the error for the document.
        /// </summary>
        public string Errors
        {
            get => m_errors;
            set => UpdateProperty(ref m_errors, value);
        }
        private string m_errors;

        /// <summary>
        /// Gets the wrapped Analytics document.
        /// </summary>
        public LibraryDocument LibraryDocument { get; }

        /// <summary>
        /// All the presentations in this chart
        /// </summary>
        public IEnumerable<AnalysisViewModel> Presentations { get; set; }

        /// <summary>
        /// The selected presentation
        /// </summary>
        public AnalysisViewModel SelectedAnalysis
        {
            get => m_selectedAnalysis;
            set
            {
                // IsSelected is set only on a new non-null value. Setting the same value or null
                // does nothing further.
                if (UpdateProperty(ref m_selectedAnalysis, value) && value != null)
                    value.IsSelected = true;
            }
        }
        private AnalysisViewModel m_selectedAnalysis;

        object IDocumentViewModel.View => View;

        private void HandleDocumentChanged(object sender, PropertyChangedEventArgs e)
        {
            // These properties feed the header, so it is re-raised.
            if (e.PropertyName == nameof(DocumentBase.DocumentChangeState) ||
                e.PropertyName == nameof(DocumentBase.Name) ||
                e.PropertyName == nameof(DocumentBase.State) )
            {
                OnPropertyChanged(nameof(HeaderInfo));
            }
            // The path is part of the header and the key for label suggestions, so both are
            // refreshed.
            if (e.PropertyName == nameof(IFileDocument.Path))
            {
                GetLabels().IgnoreExceptions(m_logger);
                OnPropertyChanged(nameof(HeaderInfo));
            }
            // AnalysisError falls back to the document's error while nothing is selected.
            if (e.PropertyName == nameof(DocumentBase.ErrorMessage))
            {
                OnPropertyChanged(nameof(AnalysisError));
            }
            if (e.PropertyName == nameof(IDocumentWithFileMeta.FileMeta) && !m_labelsChangeFlag.IsClaimed)
            {
                //Update DocumentLabels when FileMeta is changed and DocumentLabels is not inprogress
                var fileMeta = ((IDocumentWithFileMeta)sender).FileMeta;
                // A null FileMeta or null Keywords leaves this list empty, which clears the labels
                // below.
                var keyWords = new List<string>();
                if (fileMeta != null && fileMeta.Keywords != null)
                    keyWords = fileMeta.Keywords
                        .SelectMany(s => s.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                        .ToList();

                // Ignore updating DocumentLabels if no changes detected
                if (keyWords.All(keyWord => DocumentLabels.Contains(keyWord))
                    && keyWords.Count == DocumentLabels.Count)
                {
                    // A matching count with every keyword already present counts as unchanged,
                    // regardless of order. This avoids clear-and-add notifications.
                    return;
                }

                // Bound views first see the collection emptied, then the keywords added.
                DocumentLabels.Clear();
                DocumentLabels.AddRange(keyWords);
            }
        }

        /// <summary>
        /// Gets a view model for the header for this document.
        /// </summary>
        public DocumentHeaderInfo HeaderInfo
        {
            get
            {
                var fileDocument = Document as IFileDocument;
                // Documents that are not file documents get the empty header.
                if (fileDocument == null)
                    return DocumentHeaderInfo.Empty;

                // The header is built on every read from the document's resolver, using its
                // current Name, Path and State.
                return fileDocument.Resolver
                    .Resolve<DocumentHeaderInfo>()
                    .Initialize(fileDocument.Name, fileDocument.Path, fileDocument.State);
            }
        }
    }
}
