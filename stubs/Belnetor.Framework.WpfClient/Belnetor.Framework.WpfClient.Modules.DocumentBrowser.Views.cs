// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.DocumentBrowser.Views namespace; not the real code.
using Belnetor.Framework.WpfClient.Controls;
using Belnetor.Framework.WpfClient.Modules.DocumentBrowser.ViewModels;

namespace Belnetor.Framework.WpfClient.Modules.DocumentBrowser.Views
{
    public sealed class DocumentBrowserView : GenericView<DocumentBrowserViewModel>
    {
    }
}
