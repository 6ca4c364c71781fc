/*
 * Keeps an "open as library" command enabled only while the active document is a preview binder
 * document whose selected item is a PresentationViewProperties. A weak subscription to the
 * document collection follows the active document, and the PreviewDocument setter moves a second
 * weak subscription, on the selection, from the old document to the new one. Either change
 * re-queries the command. Running the command resolves the selected presentation's file through
 * the document manager and opens only that presentation, reporting failures to the error sink.
 */
using System;
using System.ComponentModel;
using Belnetor.Framework.Analytics;
using Belnetor.Framework.Common;
using Belnetor.Framework.UsageStatistics;
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Framework.WpfClient.Documents;
using Belnetor.Framework.WpfClient.Modules.Binder.ViewModels;
using Belnetor.Framework.WpfClient.ViewModels;
using Belnetor.Viewer.Activities;
using Prism.Commands;
using PresentationViewProperties = Belnetor.Framework.WpfClient.Modules.Binder.ViewModels.PresentationViewProperties;

namespace Belnetor.Viewer.Modules.LibraryActivity.ViewModels
{
    public sealed class ToolBarViewModel : ViewModel<IView<ToolBarViewModel>>
    {
        public ToolBarViewModel(
            IView<ToolBarViewModel> view,
            IErrorSink errorSink,
            IUsageCounter usageCounter,
            DocumentViewModelCollectionViewModel documents,
            IDocumentManager documentManager) :
            base(view)
        {
            // register so we will hook up the correct events
            view.Model = this;
            m_errorSink = errorSink;
            m_usageCounter = usageCounter;
            m_documents = documents;
            m_documentManager = documentManager;

            // The weak event manager filters on the ActiveDocumentViewModel property name, so
            // other property changes on the collection are ignored.
            PropertyChangedEventManager.AddHandler(
                m_documents,
                ActiveDocumentChanged,
                Utilities.ExtractPropertyName(() => m_documents.ActiveDocumentViewModel));

            OpenAsLibraryCommand = new DelegateCommand<object>(ExecuteOpenAsLibrary, CanExecuteOpenAsLibrary);
        }

        private void ActiveDocumentChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any active document that is not a preview binder becomes null, which disables the
            // command. Swapping documents changes the answer even when no selection event fires,
            // so the command is re-queried here.
            PreviewDocument = m_documents.ActiveDocumentViewModel as PreviewBinderDocumentViewModel;
            OpenAsLibraryCommand.RaiseCanExecuteChanged();
        }

        public DelegateCommand<object> OpenAsLibraryCommand { get; }

        public PreviewBinderDocumentViewModel? PreviewDocument
        {
            get => m_previewDocument;
            set
            {
                // The handler is detached from the previous document first, so a document that is
                // no longer active cannot keep re-querying the command.
                if (m_previewDocument is not null)
                {
                    PropertyChangedEventManager.RemoveHandler(
                        m_previewDocument.Selection,
                        SelectionChanged,
                        Utilities.ExtractPropertyName(() => m_previewDocument.Selection.SelectedItem));
                }

                m_previewDocument = value;

                if (m_previewDocument is not null)
                {
                    PropertyChangedEventManager.AddHandler(
                        m_previewDocument.Selection,
                        SelectionChanged,
                        Utilities.ExtractPropertyName(() => m_previewDocument.Selection.SelectedItem));
                }
            }
        }

        public void SelectionChanged(object? sender, PropertyChangedEventArgs e) => OpenAsLibraryCommand.RaiseCanExecuteChanged();

        /// <summary>
        /// Yields false both when there is no preview document and when the selection is anything
        /// other than a presentation.
        /// </summary>
        private bool CanExecuteOpenAsLibrary(object obj) => m_previewDocument?.Selection.SelectedItem is PresentationViewProperties;

        private void ExecuteOpenAsLibrary(object obj)
        {
            var selectedItem = m_previewDocument?.Selection.SelectedItem;

            // Checked again here because the selection may have changed since CanExecute last ran.
            if (selectedItem is not PresentationViewProperties presentationViewProperties)
            {
                return;
            }

            Mri pptMriPath = presentationViewProperties.ActualDocumentPath;

            // Without a resolvable path there is nothing to open, and the method returns before
            // usage is counted.
            if (pptMriPath is null)
            {
                return;
            }

            Guid presentationId = presentationViewProperties.PresentationId;

            try
            {
                // get a document file
                var document = m_documentManager.GetOpenDocument(pptMriPath);
                // open only the requested presentationId
                m_documentManager.OpenDocument(document, presentationId);
            }
            catch (Exception exception)
            {
                m_errorSink.ReportError(exception, "Open as library failed.");
            }

            // The catch swallows exceptions, so usage is counted even when opening failed, but not
            // on the early returns above.
            m_usageCounter.Increment("MainApp.LibraryActivity.OpenAsLibrary");
        }

        private readonly IErrorSink m_errorSink;
        private readonly IUsageCounter m_usageCounter;
        private readonly DocumentViewModelCollectionViewModel m_documents;
        private PreviewBinderDocumentViewModel? m_previewDocument;
        private readonly IDocumentManager m_documentManager;
    }
}
