// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.Newsfeed namespace; not the real code.
using Belnetor.Framework.WpfClient.Infrastructure;
using CommunityToolkit.Mvvm.Messaging;

namespace Belnetor.Framework.WpfClient.Modules.Newsfeed
{
    public sealed record NewNewsItemEvent(bool HasNewItems);

    /// <summary>
    /// The news feed; it is a host service and the stand-in receives no news.
    /// </summary>
    public sealed class NewsfeedViewModel
    {
    }

    /// <summary>
    /// The news entry of the status bar: it tells whether news arrived that nobody has read.
    /// </summary>
    public sealed class NewsItemsStatusManager : PropertyChangedBase
    {
        private bool m_hasNewItems;

        public NewsItemsStatusManager()
        {
            WeakReferenceMessenger.Default.Register<NewsItemsStatusManager, NewNewsItemEvent>(this, (recipient, message) => recipient.HasNewItems = message.HasNewItems);
        }

        public bool HasNewItems
        {
            get => m_hasNewItems;
            private set => UpdateProperty(ref m_hasNewItems, value);
        }
    }
}
