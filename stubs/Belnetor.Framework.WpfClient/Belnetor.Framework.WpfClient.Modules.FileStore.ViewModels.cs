// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.FileStore.ViewModels namespace; not the real code.
using Belnetor.Framework.FileStorage;

namespace Belnetor.Framework.WpfClient.Modules.FileStore.ViewModels
{
    /// <summary>
    /// Tells which storage folders the file views show.
    /// </summary>
    public interface IFileRepositoryFilter
    {
        bool IsUsed(IDirectoryItem item);
    }
}
