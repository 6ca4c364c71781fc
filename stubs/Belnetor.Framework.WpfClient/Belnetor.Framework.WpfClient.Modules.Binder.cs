// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.Binder namespace; not the real code.
namespace Belnetor.Framework.WpfClient.Modules.Binder
{
    /// <summary>
    /// How an application shows the binder window.
    /// </summary>
    public interface IBinderWindowConfiguration
    {
    }
}
