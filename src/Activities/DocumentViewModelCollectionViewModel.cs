/*
 * Mirrors an IDocumentCollection as an ordered list of view models for a view, plus the view model
 * of the active document. Membership changes in the collection go to HandleDocumentsChanged, which
 * subscribes to documents that joined, unsubscribes those that left, and records which ones it has
 * joined in m_joined. A change in a joined document's ShowInDocumentList flag, or any membership
 * change, reruns Synchronize. Synchronize rebuilds the wanted list, edits DocumentViewModels in
 * place and then recomputes the active view model. The active view model also follows the
 * collection's ActiveDocument property.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Documents;
using Belnetor.Framework.WpfClient.ViewModels;

namespace Belnetor.Viewer.Activities
{
    /// <summary>
    /// The view models of the documents shown in an activity's document list, in document order,
    /// and the one of the active document. A document that joins without a name is named with the
    /// prefix and a running number.
    /// </summary>
    public sealed class DocumentViewModelCollectionViewModel : ViewModel<IView<DocumentViewModelCollectionViewModel>>
    {
        private readonly string m_namePrefix;
        private readonly IDocumentCollection m_documents;
        /// <summary>
        /// Documents this instance has subscribed to. Each collection change compares this set with
        /// the collection to find arrivals and departures, so each document is subscribed once and
        /// unsubscribed when it leaves.
        /// </summary>
        private readonly HashSet<IDocument> m_joined = new HashSet<IDocument>();
        /// <summary>
        /// Counts every document named here over the object's life, and numbers are never reused.
        /// With prefix "Doc", the first two unnamed documents become "Doc1" and "Doc2", and a later
        /// one becomes "Doc3" even if those two have left.
        /// </summary>
        private int m_nameCounter;
        /// <summary>
        /// Set only by UpdateActiveDocumentViewModel. It is null when no document is active or the
        /// active document has no view model in the list, as with a hidden document.
        /// </summary>
        private IDocumentViewModel m_activeDocumentViewModel;

        public DocumentViewModelCollectionViewModel(string namePrefix, IView<DocumentViewModelCollectionViewModel> view, IDocumentCollection documents)
            : base(view)
        {
            m_namePrefix = namePrefix;
            m_documents = documents;

            // The handlers are attached before the first sync so that no change after the initial
            // pass goes unseen.
            documents.CollectionChanged += HandleDocumentsChanged;
            documents.PropertyChanged += HandleDocumentsPropertyChanged;
            // Runs the handler once by hand to join the documents already present; the handler
            // never reads its event args, so null is accepted.
            HandleDocumentsChanged(documents, null);

            // The view gets its model only after the lists are filled.
            view.Model = this;
        }

        public ObservableCollection<IDocumentViewModel> DocumentViewModels { get; } = new ObservableCollection<IDocumentViewModel>();

        /// <summary>
        /// The view model of the active document; setting it activates its document.
        /// </summary>
        public IDocumentViewModel ActiveDocumentViewModel
        {
            get => m_activeDocumentViewModel;
            // The backing field is not set here; it changes only when the collection reports an
            // ActiveDocument change, through HandleDocumentsPropertyChanged. A null value clears
            // the active document.
            set => m_documents.ActiveDocument = value?.Document;
        }

        private void HandleDocumentsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // ToList takes a snapshot of the difference first, because the loop removes items from
            // m_joined while it runs.
            foreach (var document in m_joined.Except(m_documents).ToList())
            {
                document.PropertyChanged -= HandleDocumentPropertyChanged;
                m_joined.Remove(document);
            }

            foreach (var document in m_documents.Except(m_joined).ToList())
            {
                // Only documents whose name is null or empty get a number; named documents keep
                // their names.
                if (string.IsNullOrEmpty(document.Name))
                {
                    document.Name = m_namePrefix + ++m_nameCounter;
                }

                document.PropertyChanged += HandleDocumentPropertyChanged;
                m_joined.Add(document);
            }

            // Runs even when membership is unchanged, such as after a reorder, so that order
            // changes reach the list.
            Synchronize();
        }

        private void HandleDocumentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only visibility is watched; other property changes of a document, its name included,
            // leave the list alone.
            if (e.PropertyName == nameof(IDocument.ShowInDocumentList))
            {
                Synchronize();
            }
        }

        private void HandleDocumentsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IDocumentCollection.ActiveDocument))
            {
                UpdateActiveDocumentViewModel();
            }
        }

        /// <summary>
        /// Brings DocumentViewModels in line with the shown documents, creating a view model for a
        /// document when it is first shown and dropping it when the document is hidden.
        /// </summary>
        private void Synchronize()
        {
            // For a shown document, the view model already in the list is reused; otherwise a new
            // one is resolved through the document's resolver by its document type. A hidden
            // document's view model is dropped, so showing the document again creates a fresh view
            // model.
            var wanted = m_documents.Where(d => d.ShowInDocumentList)
                                    .Select(d => FindViewModel(d) ?? d.Resolver.Resolve<IDocumentViewModel>(d.DocumentType))
                                    .ToList();
            // Unwanted items are removed first, so every item left in the list is in wanted and
            // the loop below only inserts and moves.
            foreach (var viewModel in DocumentViewModels.Except(wanted).ToList())
            {
                DocumentViewModels.Remove(viewModel);
            }

            // After each step, the first index+1 items match wanted, so the list ends equal to
            // wanted without being cleared. For example, with list [B, A] and wanted [A, B, C]: at
            // index 0, A moves from position 1 to 0; at index 1, B is already in place; at index
            // 2, C is inserted.
            for (var index = 0; index < wanted.Count; index++)
            {
                var current = DocumentViewModels.IndexOf(wanted[index]);
                if (current < 0)
                {
                    DocumentViewModels.Insert(index, wanted[index]);
                }
                else if (current != index)
                {
                    DocumentViewModels.Move(current, index);
                }
            }

            // Runs after the list has settled, because the active view model is looked up in it.
            UpdateActiveDocumentViewModel();
        }

        private void UpdateActiveDocumentViewModel()
        {
            var active = m_documents.ActiveDocument;
            UpdateProperty(ref m_activeDocumentViewModel, active == null ? null : FindViewModel(active), nameof(ActiveDocumentViewModel));
        }

        private IDocumentViewModel FindViewModel(IDocument document)
        {
            // Matches by reference, not by equality, and returns null when the document has no
            // view model in the list.
            return DocumentViewModels.FirstOrDefault(v => ReferenceEquals(v.Document, document));
        }
    }
}
