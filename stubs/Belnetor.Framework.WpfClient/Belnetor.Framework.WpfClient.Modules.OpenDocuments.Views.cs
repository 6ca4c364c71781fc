// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.OpenDocuments.Views namespace; not the real code.
using Belnetor.Framework.WpfClient.Controls;
using Belnetor.Framework.WpfClient.Modules.OpenDocuments.ViewModels;

namespace Belnetor.Framework.WpfClient.Modules.OpenDocuments.Views
{
    public sealed class OpenDocumentsView : GenericView<OpenDocumentsViewModel>
    {
    }
}
