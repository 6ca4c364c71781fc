using CommunityToolkit.Mvvm.Messaging.Messages;

namespace Belnetor.Viewer.Activities
{
    /// <summary>
    /// An event notifying of an activity change.
    /// </summary>
    public sealed record ActivityChangedEvent();
}
