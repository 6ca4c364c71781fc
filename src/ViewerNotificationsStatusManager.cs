/*
 * Viewer notifications status manager that passes "Library" to its base. Opening notifications
 * also sends a message to the document browser, and new-notification events set the
 * recent-notifications flag.
 */
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Framework.WpfClient.Modules.DocumentBrowser.ViewModels;
using Belnetor.Framework.WpfClient.Modules.Notifications;
using CommunityToolkit.Mvvm.Messaging;

namespace Belnetor.Viewer
{
  /// <summary>
  ///     Status manager for the notification service in the Viewer app.
  /// </summary>
  public class ViewerNotificationsStatusManager : NotificationsStatusManager
  {
    public ViewerNotificationsStatusManager(IActivityRegister activityManager)
      : base(activityManager, "Library")
    {
    }

    protected override void ExecuteOpenNotificationsCommand()
    {
      base.ExecuteOpenNotificationsCommand();

      // Sent after the base handling through the default weak-reference messenger, with
      // NotificationsViewModel.StaticPath as the directory to navigate to.
      WeakReferenceMessenger.Default.Send(
        new DocumentBrowserNavigateToDirectoryEvent(NotificationsViewModel.StaticPath));
    }

    protected override void OnNewNotificationsEvent(bool hasNewNotifications)
    {
      // The flag is overwritten each time, so a false event clears it.
      HasRecentNotifications = hasNewNotifications;
    }
  }
}
