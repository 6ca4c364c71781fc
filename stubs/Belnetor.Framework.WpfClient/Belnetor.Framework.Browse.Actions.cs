// Stand-in for the framework's Belnetor.Framework.Browse.Actions namespace; not the real code.
namespace Belnetor.Framework.Browse.Actions
{
    /// <summary>
    /// The actions that a menu or toolbar offers.
    /// </summary>
    public interface IActionSource
    {
    }

    public sealed class NullActionSource : IActionSource
    {
    }
}
