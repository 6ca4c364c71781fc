// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.EventSubscriptions namespace; not the real code.
using Belnetor.Framework.Common;

namespace Belnetor.Framework.WpfClient.Modules.EventSubscriptions
{
    public static class EventSubscription
    {
        public enum UpdateType
        {
            None,
            Created,
            Updated,
            Renamed,
            Moved,
            Recycled,
            Recovered,
        }
    }

    public sealed record ItemUpdatedPayload(EventSubscription.UpdateType Update, Mri NewPath);
}
