// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.OpenDocuments.ViewModels namespace; not the real code.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Belnetor.Framework.WpfClient.Documents;
using Belnetor.Framework.WpfClient.ViewModels;

namespace Belnetor.Framework.WpfClient.Modules.OpenDocuments.ViewModels
{
    public sealed class OpenDocumentItemViewModel
    {
        public OpenDocumentItemViewModel(IDocument document)
        {
            Document = document;
        }

        public IDocument Document { get; }
    }

    /// <summary>
    /// The list of the open documents: one item for each document shown in the document list, in
    /// the collection's order, and the items the user selected.
    /// </summary>
    public sealed class OpenDocumentsViewModel : ViewModel<IView<OpenDocumentsViewModel>>
    {
        private readonly IDocumentCollection m_documents;
        private readonly HashSet<IDocument> m_joined = new HashSet<IDocument>();

        public OpenDocumentsViewModel(IView<OpenDocumentsViewModel> view, IDocumentCollection documents)
            : base(view)
        {
            m_documents = documents;
            documents.CollectionChanged += (_, _) => Synchronize();
            Synchronize();
            view.Model = this;
        }

        public ObservableCollection<OpenDocumentItemViewModel> Items { get; } = new ObservableCollection<OpenDocumentItemViewModel>();

        public Collection<OpenDocumentItemViewModel> SelectedItems { get; } = new Collection<OpenDocumentItemViewModel>();

        private void HandleDocumentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IDocument.ShowInDocumentList))
            {
                Synchronize();
            }
        }

        private void Synchronize()
        {
            foreach (var document in m_joined.Except(m_documents).ToList())
            {
                document.PropertyChanged -= HandleDocumentPropertyChanged;
                m_joined.Remove(document);
            }

            foreach (var document in m_documents.Except(m_joined).ToList())
            {
                document.PropertyChanged += HandleDocumentPropertyChanged;
                m_joined.Add(document);
            }

            var shown = m_documents.Where(d => d.ShowInDocumentList).ToList();
            foreach (var item in Items.Where(item => !shown.Contains(item.Document)).ToList())
            {
                Items.Remove(item);
            }

            for (var index = 0; index < shown.Count; index++)
            {
                if (Items.All(item => item.Document != shown[index]))
                {
                    Items.Insert(index, new OpenDocumentItemViewModel(shown[index]));
                }
            }
        }
    }
}
