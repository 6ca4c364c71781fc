/*
 * Checks that DocumentViewModelCollectionViewModel mirrors a DocumentCollection. It expects one
 * view model per document shown in the list, kept in collection order, and an active view model
 * tied both ways to the collection's ActiveDocument. It also expects unnamed documents to be named
 * from the prefix and a count. Each PreviewBinderDocument gets a child container of the test's
 * container, so the view and view-model registrations made in the constructor are visible from
 * every document's container.
 */
using System.Linq;
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Documents;
using Belnetor.Viewer.Activities;
using Unity;
using Xunit;

namespace Belnetor.Viewer.Tests
{
    public sealed class DocumentViewModelCollectionViewModelTests
    {
        /// <summary>
        /// Stands for the WPF views of the document list and of a document.
        /// </summary>
        private sealed class View<T> : IView<T>
        {
            public T Model { get; set; }
        }

        private readonly IUnityContainer m_container = new UnityContainer();
        private readonly DocumentCollection m_documents = new DocumentCollection();
        private readonly DocumentViewModelCollectionViewModel m_viewModel;

        public DocumentViewModelCollectionViewModelTests()
        {
            // As the preview binder's document factory registers them, with views of the test's own.
            m_container.RegisterType<IView<PreviewBinderDocumentViewModel>, View<PreviewBinderDocumentViewModel>>();
            m_container.RegisterType<IDocumentViewModel, PreviewBinderDocumentViewModel>(nameof(PreviewBinderDocument));
            // The trailing space in the prefix gives names such as "Document 1".
            m_viewModel = new DocumentViewModelCollectionViewModel("Document ", new View<DocumentViewModelCollectionViewModel>(), m_documents);
        }

        /// <summary>
        /// A document in a container of its own, as a document factory makes it.
        /// </summary>
        private PreviewBinderDocument NewDocument(string name = null)
        {
            var documentContainer = m_container.CreateChildContainer();
            var document = new PreviewBinderDocument(documentContainer, null, null, null, null, null) { Name = name };
            documentContainer.RegisterInstance(document);
            // One BinderSelection per document, since each document has its own child container.
            documentContainer.RegisterSingleton<BinderSelection>();
            return document;
        }

        /// <summary>
        /// Maps the view models back to their documents so order and membership can be compared
        /// directly.
        /// </summary>
        private IDocument[] ShownDocuments => m_viewModel.DocumentViewModels.Select(v => v.Document).ToArray();

        [Fact]
        public void EachShownDocumentHasOneViewModelInDocumentOrder()
        {
            var first = NewDocument();
            var second = NewDocument();
            var third = NewDocument();
            m_documents.Add(first);
            m_documents.Add(second);
            m_documents.Add(third);

            second.ShowInDocumentList = false;
            Assert.Equal(new IDocument[] { first, third }, ShownDocuments);

            // Shown again, second returns between first and third, not at the end.
            second.ShowInDocumentList = true;
            Assert.Equal(new IDocument[] { first, second, third }, ShownDocuments);

            m_documents.Remove(first);
            Assert.Equal(new IDocument[] { second, third }, ShownDocuments);
        }

        [Fact]
        public void TheActiveDocumentViewModelFollowsTheActiveDocumentAndActivatesItsDocument()
        {
            var first = NewDocument();
            var second = NewDocument();
            m_documents.Add(first);
            m_documents.Add(second);
            var changes = 0;
            m_viewModel.PropertyChanged += (o, e) => changes += e.PropertyName == nameof(m_viewModel.ActiveDocumentViewModel) ? 1 : 0;

            m_documents.ActiveDocument = second;
            Assert.Same(second, m_viewModel.ActiveDocumentViewModel.Document);

            m_viewModel.ActiveDocumentViewModel = m_viewModel.DocumentViewModels[0];
            Assert.Same(first, m_documents.ActiveDocument);
            Assert.Same(first, m_viewModel.ActiveDocumentViewModel.Document);
            // One notification comes from the collection's change and one from setting the
            // property; the round trip through ActiveDocument raises no third.
            Assert.Equal(2, changes);

            first.ShowInDocumentList = false;
            // Hiding the active document removes its view model, so none is active.
            Assert.Null(m_viewModel.ActiveDocumentViewModel);
        }

        [Fact]
        public void UnnamedDocumentsGetThePrefixAndARunningNumber()
        {
            var named = NewDocument("Report");
            var first = NewDocument();
            var second = NewDocument();

            m_documents.Add(first);
            m_documents.Add(named);
            m_documents.Add(second);

            // The count runs over unnamed documents only: Report takes no number, so second
            // becomes Document 2.
            Assert.Equal(new[] { "Document 1", "Report", "Document 2" }, m_documents.Select(d => d.Name));
        }
    }
}
