using Belnetor.Framework.WpfClient.Modules.Binder;

namespace Belnetor.Viewer;

/// <summary>
/// The viewer's configuration of the binder window.
/// </summary>
public sealed class ViewerBinderWindowConfiguration : IBinderWindowConfiguration
{
}
