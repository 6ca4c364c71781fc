// Stand-in for the framework's Belnetor.Framework.WpfClient.ViewModels.StyleSheet namespace; not the real code.
using Belnetor.Framework.WpfClient.Documents;

namespace Belnetor.Framework.WpfClient.ViewModels.StyleSheet
{
    public sealed class StyleSheetDocumentViewModel : ViewModel<IView<StyleSheetDocumentViewModel>>, IDocumentViewModel
    {
        public StyleSheetDocumentViewModel(IView<StyleSheetDocumentViewModel> view, StyleSheetDocument document)
            : base(view)
        {
            view.Model = this;
            Document = document;
        }

        public IDocument Document { get; }

        object IDocumentViewModel.View => View;
    }
}
