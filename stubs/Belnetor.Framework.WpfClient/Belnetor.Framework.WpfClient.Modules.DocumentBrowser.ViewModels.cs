// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.DocumentBrowser.ViewModels namespace; not the real code.
using Belnetor.Framework.Common;
using Belnetor.Framework.Common.Logging;
using Belnetor.Framework.Settings2;
using Belnetor.Framework.WpfClient.ViewModels;

namespace Belnetor.Framework.WpfClient.Modules.DocumentBrowser.ViewModels
{
    public interface IDocumentBrowserDefaultFolders
    {
        Mri GetDefaultForIndex(int index);
    }

    /// <summary>
    /// The document browser's folder of recently used files.
    /// </summary>
    public static class MruRootViewModel
    {
        public static readonly Mri StaticPath = new Mri("quanovel://mru/");
    }

    /// <summary>
    /// The document browser's folder of notifications.
    /// </summary>
    public static class NotificationsViewModel
    {
        public static readonly Mri StaticPath = new Mri("quanovel://notifications/");
    }

    public sealed class DocumentBrowserSettingsViewModel : AutoSaveSettingsViewModel
    {
        public DocumentBrowserSettingsViewModel(ILogger logger, IErrorSink errorSink, ISettingsMetadata metadata, ISettingsSource settingsSource)
            : base(logger, errorSink, metadata, settingsSource, true)
        {
        }
    }

    /// <summary>
    /// Browses the folders of the storage server, starting at the default folders.
    /// </summary>
    public sealed class DocumentBrowserViewModel : ViewModel<IView<DocumentBrowserViewModel>>
    {
        public DocumentBrowserViewModel(IView<DocumentBrowserViewModel> view, IDocumentBrowserDefaultFolders defaultFolders, DocumentBrowserSettingsViewModel settings)
            : base(view)
        {
            view.Model = this;
        }
    }
}
