// Stand-in for the framework's Belnetor.Framework.WpfClient.Status namespace; not the real code.

namespace Belnetor.Framework.WpfClient.Status
{
    public interface IStatusMessageManager
    {
    }

    /// <summary>
    /// The messages shown in the status bar.
    /// </summary>
    public class StatusMessageManager : IStatusMessageManager
    {
    }

    public interface IStatusActionManager
    {
    }

    /// <summary>
    /// The actions offered in the status bar.
    /// </summary>
    public class StatusActionManager : IStatusActionManager
    {
    }

    public interface IErrorNotificationController
    {
    }

    internal sealed class ErrorNotificationController : IErrorNotificationController
    {
    }
}
