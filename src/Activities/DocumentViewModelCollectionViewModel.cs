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
        private readonly HashSet<IDocument> m_joined = new HashSet<IDocument>();
        private readonly Dictionary<IDocument, IDocumentViewModel> m_viewModels = new Dictionary<IDocument, IDocumentViewModel>();
        private int m_nameCounter;
        private IDocumentViewModel m_activeDocumentViewModel;

        public DocumentViewModelCollectionViewModel(string namePrefix, IView<DocumentViewModelCollectionViewModel> view, IDocumentCollection documents)
            : base(view)
        {
            m_namePrefix = namePrefix;
            m_documents = documents;

            documents.CollectionChanged += HandleDocumentsChanged;
            documents.PropertyChanged += HandleDocumentsPropertyChanged;
            HandleDocumentsChanged(documents, null);

            view.Model = this;
        }

        public ObservableCollection<IDocumentViewModel> DocumentViewModels { get; } = new ObservableCollection<IDocumentViewModel>();

        /// <summary>
        /// The view model of the active document; setting it activates its document.
        /// </summary>
        public IDocumentViewModel ActiveDocumentViewModel
        {
            get => m_activeDocumentViewModel;
            set => m_documents.ActiveDocument = value?.Document;
        }

        private void HandleDocumentsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var document in m_joined.Except(m_documents).ToList())
            {
                document.PropertyChanged -= HandleDocumentPropertyChanged;
                m_joined.Remove(document);
            }

            foreach (var document in m_documents.Except(m_joined).ToList())
            {
                if (string.IsNullOrEmpty(document.Name))
                {
                    document.Name = m_namePrefix + ++m_nameCounter;
                }

                document.PropertyChanged += HandleDocumentPropertyChanged;
                m_joined.Add(document);
            }

            Synchronize();
        }

        private void HandleDocumentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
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
            var shown = m_documents.Where(d => d.ShowInDocumentList).ToList();

            foreach (var document in m_viewModels.Keys.Except(shown).ToList())
            {
                m_viewModels.Remove(document);
            }

            foreach (var document in shown.Where(d => !m_viewModels.ContainsKey(d)))
            {
                m_viewModels[document] = document.Resolver.Resolve<IDocumentViewModel>(document.DocumentType);
            }

            var wanted = shown.Select(d => m_viewModels[d]).ToList();
            foreach (var viewModel in DocumentViewModels.Except(wanted).ToList())
            {
                DocumentViewModels.Remove(viewModel);
            }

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

            UpdateActiveDocumentViewModel();
        }

        private void UpdateActiveDocumentViewModel()
        {
            var active = m_documents.ActiveDocument;
            var viewModel = active != null && m_viewModels.TryGetValue(active, out var found) ? found : null;
            UpdateProperty(ref m_activeDocumentViewModel, viewModel, nameof(ActiveDocumentViewModel));
        }
    }
}
