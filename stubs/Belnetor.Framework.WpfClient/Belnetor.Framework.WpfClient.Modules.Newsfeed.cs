// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.Newsfeed namespace; not the real code.
using System.Windows.Input;
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Framework.WpfClient.Infrastructure;
using CommunityToolkit.Mvvm.Messaging;
using Prism.Commands;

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
    /// The news entry of the status bar: it tells whether news arrived that nobody has read, and
    /// opening it shows the activity that holds the news.
    /// </summary>
    public sealed class NewsItemsStatusManager : PropertyChangedBase
    {
        private bool m_hasNewItems;

        public NewsItemsStatusManager(IActivityRegister activityRegister, string activityName)
        {
            OpenNewsCommand = new DelegateCommand(() => activityRegister.Activate(activityName));
            WeakReferenceMessenger.Default.Register<NewsItemsStatusManager, NewNewsItemEvent>(this, (recipient, message) => recipient.HasNewItems = message.HasNewItems);
        }

        public ICommand OpenNewsCommand { get; }

        public bool HasNewItems
        {
            get => m_hasNewItems;
            private set => UpdateProperty(ref m_hasNewItems, value);
        }
    }
}
