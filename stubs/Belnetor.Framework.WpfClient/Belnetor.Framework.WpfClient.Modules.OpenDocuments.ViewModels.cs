// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.OpenDocuments.ViewModels namespace; not the real code.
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
    /// The list of the open documents.
    /// </summary>
    public sealed class OpenDocumentsViewModel : ViewModel<IView<OpenDocumentsViewModel>>
    {
        public OpenDocumentsViewModel(IView<OpenDocumentsViewModel> view, IDocumentCollection documents)
            : base(view)
        {
            view.Model = this;
        }
    }
}
