using Belnetor.Framework.WpfClient;

namespace Belnetor.Viewer;

/// <summary>
/// The view of the application shell.
/// </summary>
public interface IShellView : IView<ShellViewModel>
{
}
