// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.Sharing namespace; not the real code.
namespace Belnetor.Framework.WpfClient.Modules.Sharing
{
    public interface IShareData
    {
    }

    internal sealed class ShareData : IShareData
    {
    }
}
