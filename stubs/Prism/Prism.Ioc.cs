// Stand-in for Prism's Prism.Ioc namespace (no Prism package is served here); not Prism's code.
namespace Prism.Ioc
{
    /// <summary>
    /// Handed to each module's RegisterTypes; the viewer's modules register through Unity instead.
    /// </summary>
    public interface IContainerRegistry
    {
    }

    /// <summary>
    /// Handed to each module's OnInitialized; the viewer's modules resolve through Unity instead.
    /// </summary>
    public interface IContainerProvider
    {
    }
}
