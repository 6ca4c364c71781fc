// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.Notifications namespace; not the real code.
using System.Windows.Input;
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Framework.WpfClient.Infrastructure;
using CommunityToolkit.Mvvm.Messaging;
using Prism.Commands;

namespace Belnetor.Framework.WpfClient.Modules.Notifications
{
    public sealed record NewNotificationsEvent(bool HasNewNotifications);

    /// <summary>
    /// The notifications entry of the status bar: it tells whether new notifications arrived, and
    /// opening it shows the activity that holds the notifications.
    /// </summary>
    public class NotificationsStatusManager : PropertyChangedBase
    {
        private readonly IActivityRegister m_activityRegister;
        private readonly string m_activityName;
        private bool m_hasRecentNotifications;

        public NotificationsStatusManager(IActivityRegister activityRegister, string activityName)
        {
            m_activityRegister = activityRegister;
            m_activityName = activityName;
            OpenNotificationsCommand = new DelegateCommand(ExecuteOpenNotificationsCommand);
            WeakReferenceMessenger.Default.Register<NotificationsStatusManager, NewNotificationsEvent>(
                this, (recipient, message) => recipient.OnNewNotificationsEvent(message.HasNewNotifications));
        }

        public ICommand OpenNotificationsCommand { get; }

        public bool HasRecentNotifications
        {
            get => m_hasRecentNotifications;
            protected set => UpdateProperty(ref m_hasRecentNotifications, value);
        }

        protected virtual void ExecuteOpenNotificationsCommand()
        {
            m_activityRegister.Activate(m_activityName);
            HasRecentNotifications = false;
        }

        protected virtual void OnNewNotificationsEvent(bool hasNewNotifications)
        {
            HasRecentNotifications = hasNewNotifications;
        }
    }

    /// <summary>
    /// Receives notifications from the server; the stand-in reaches no server, so none arrive.
    /// </summary>
    public sealed class NotificationController
    {
    }
}
