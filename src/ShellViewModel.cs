using Belnetor.Framework;
using Belnetor.Framework.Browse;
using Belnetor.Framework.Common.Logging;
using Belnetor.Framework.Logging;
using Belnetor.Framework.Utilities;
using Belnetor.Framework.UsageStatistics;
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Framework.WpfClient.ClientCommon;
using Belnetor.Framework.WpfClient.Documents;
using Belnetor.Framework.WpfClient.Infrastructure;
using Belnetor.Framework.WpfClient.Modules;
using Belnetor.Framework.WpfClient.Modules.Newsfeed;
using Belnetor.Framework.WpfClient.Modules.Notifications;
using Belnetor.Framework.WpfClient.Modules.StandardCommands;
using Belnetor.Framework.WpfClient.Modules.StyleSheet;
using Belnetor.Framework.WpfClient.ShellApplication;
using Belnetor.Framework.WpfClient.Status;
using Belnetor.Framework.WpfClient.Utilities;
using Belnetor.Viewer.Activities;
using Belnetor.Viewer.Modules.CommandBar;
using Prism.Commands;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

#nullable enable
namespace Belnetor.Viewer
{
  /// <summary>
  /// View model of the application shell.
  /// </summary>
  public sealed class ShellViewModel : ClientShellViewModel<IShellView>, ICommandBarContextProvider
  {
    /// <summary>
    /// Command to open an activity by its position.
    ///
    /// </summary>
    /// <remarks>
    /// Click = OpenActivityCommand
    /// </remarks>
    public ICommand OpenActivityCommand { get; }

    /// <summary>
    /// Command to execute "Browse to Support"
    /// <para>Click = BrowseToSupport</para>
    /// </summary>
    /// <remarks>
    /// Click = BrowseToSupport
    /// </remarks>
    public ICommand BrowseToSupportCommand { get; }

    /// <summary>
    /// Command to open settings.
    ///
    /// </summary>
    /// <remarks>
    /// Click = SettingsCommand
    /// </remarks>
    public ICommand ShowSettingsCommand { get; }

    /// <summary>
    /// Command to check updates.
    ///
    /// </summary>
    /// <remarks>
    /// Click = CheckUpdateCommand
    /// </remarks>
    public ICommand CheckUpdateCommand { get; }

    /// <summary>
    /// Command to show the policy page.
    ///
    /// </summary>
    /// <remarks>
    /// Click = BrowseToPolicyCommand
    /// </remarks>
    public ICommand BrowseToPolicyPageCommand { get; }

    /// <summary>
    /// Command to show the help topic.
    ///
    /// </summary>
    /// <remarks>
    /// Click = BrowseToHelpTopicCommand
    /// </remarks>
    public ICommand BrowseToHelpTopicCommand { get; }

    /// <summary>
    /// Command to browse to an url
    ///
    /// </summary>
    /// <remarks>
    /// Click = BrowseToUriCommand
    /// </remarks>
    public ICommand BrowseToUriCommand { get; }

    /// <summary>
    /// Command to show the about box.
    ///
    /// </summary>
    /// <remarks>
    /// Click = AboutCommand
    /// </remarks>
    public ICommand AboutCommand { get; }

    /// <summary>
    /// Command to show the feedback dialog.
    ///
    /// </summary>
    /// <remarks>
    /// Click = FeedbackCommand
    /// </remarks>
    public ICommand FeedbackCommand { get; }

    /// <summary>
    /// Gets the StatusActionManager.
    /// </summary>
    /// <value>
    /// The StatusActionManager.
    /// </value>
    public StatusActionManager StatusActionManager { get; private set; }

    /// <summary>
    /// Gets the StatusMessageManager.
    /// </summary>
    /// <value>
    /// The StatusMessageManager.
    /// </value>
    public StatusMessageManager StatusMessageManager { get; private set; }

    /// <summary>
    /// Gets the newsfeed items manager
    /// </summary>
    public NewsItemsStatusManager NewsItemsStatusManager { get; private set; }

    /// <summary>
    /// Gets the notification controller.
    /// </summary>
    public NotificationsStatusManager NotificationsStatusManager { get; private set; }

    /// <summary>
    /// Gets the ErrorController.
    /// </summary>
    /// <value>
    /// The ErrorController.
    /// </value>
    public IErrorNotificationController ErrorController { get; private set; }

    /// <summary>
    /// Gets the Command Bar Manager.
    /// </summary>
    public CommandBarManager CommandBarManager { get; private set; }

    /// <summary>
    /// Gets the MainViewProperties.
    /// </summary>
    /// <value>
    /// The MainViewProperties.
    /// </value>
    public IMainViewProperties MainViewProperties { get; }

    /// <summary>
    /// Gets the CommandBarContext.
    /// </summary>
    /// <value>
    /// The CommandBarContext.
    /// </value>
    public ICommandBarContext? CommandBarContext => (ActivityManager.SelectedActivity?.Activity as ICommandBarContext);

    /// <summary>
    /// Gets the ActivityManager.
    /// </summary>
    /// <value>
    /// The ActivityManager.
    /// </value>
    public IActivityManager ActivityManager { get; }

    /// <summary>
    /// Controller for the notifications service
    /// </summary>
    public NotificationController Notifications { get; private set; }

    private readonly ILogger m_logger;
    private bool m_initializationCompleted;

    // ReSharper disable once TooManyDependencies
    public ShellViewModel(
      IShellView view,
      IResolver resolver,
      IMainViewProperties mainViewProperties,
      IActivityManager activityManager,
      IResetManager resetManager, ILogger logger)
      : base(view, resolver, resetManager)
    {
      m_logger = logger;
      MainViewProperties = mainViewProperties;
      ActivityManager = activityManager;

      // setup the model for the view
      view.Model = this;

      // The flag is only ever set to true here; this class never clears it. Setting it through the
      // property raises change notification for bindings.
      resetManager.InitializationCompleted += (o, e) => InitializationCompleted = true;

      // Each command's type argument must match the type of the CommandParameter the view passes,
      // because the handlers take string, Uri or object.
      ShowSettingsCommand = new DelegateCommand<object>(ExecuteShowSettings);
      OpenActivityCommand = new DelegateCommand<string>(ExecuteOpenActivity);
      BrowseToHelpTopicCommand = new DelegateCommand<string>(ExecuteBrowseToHelpTopic);
      BrowseToUriCommand = new DelegateCommand<Uri>(ExecuteBrowseToUri);
      BrowseToSupportCommand = new DelegateCommand<object>(ExecuteBrowseToSupport);
      BrowseToPolicyPageCommand = new DelegateCommand<object>(ExecuteBrowseToPolicyPage);
      CheckUpdateCommand = new DelegateCommand<object>(ExecuteCheckUpdate);
      AboutCommand = new DelegateCommand<object>(ExecuteAbout);
      FeedbackCommand = new DelegateCommand<object>(ExecuteFeedback);
    }

    /// <summary>
    /// Must run after construction and before the view relies on these members; until then they are
    /// null despite their non-nullable types. Each assignment raises OnPropertyChanged because the
    /// view's Model was already set in the constructor, so existing bindings would not pick up the
    /// values otherwise.
    /// </summary>
    public void Initialize()
    {
      // The casts require the registered implementations to be these concrete types or subclasses
      // of them; any other registration throws InvalidCastException here.
      StatusMessageManager = (StatusMessageManager)Resolver.Resolve<IStatusMessageManager>();
      OnPropertyChanged(nameof(StatusMessageManager));
      StatusActionManager = (StatusActionManager)Resolver.Resolve<IStatusActionManager>();
      OnPropertyChanged(nameof(StatusActionManager));
      ErrorController = Resolver.Resolve<IErrorNotificationController>();
      OnPropertyChanged(nameof(ErrorController));
      CommandBarManager = Resolver.Resolve<CommandBarManager>();
      OnPropertyChanged(nameof(CommandBarManager));
      NewsItemsStatusManager = Resolver.Resolve<NewsItemsStatusManager>();
      OnPropertyChanged(nameof(NewsItemsStatusManager));
      Notifications = Resolver.Resolve<NotificationController>();
      OnPropertyChanged(nameof(Notifications));
      // Resolved as the viewer subclass, so its overrides for opening notifications and for the
      // new-notification flag are the ones in effect.
      NotificationsStatusManager = Resolver.Resolve<ViewerNotificationsStatusManager>();
      OnPropertyChanged(nameof(NotificationsStatusManager));
    }

    /// <summary>
    /// Closing is cancelled unless the activity manager answers CancelResult.None. The assignment comes
    /// after the base call, so it replaces any Cancel value the base set.
    /// </summary>
    public override void OnClosing(CancelEventArgs e)
    {
      m_logger.LogDebug("Closing");
      base.OnClosing(e);
      // cancel the closing if one of the documents refuses...
      e.Cancel = ActivityManager.Closing() != CancelResult.None;

    }

    public bool InitializationCompleted
    {
      get => m_initializationCompleted;
      set => UpdateProperty(ref m_initializationCompleted, value);
    }

    /// <summary>
    /// Routed command handling is forwarded to the activity manager; the shell adds no handling of
    /// its own.
    /// </summary>
    public override void PreviewExecute(ExecutedRoutedEventArgs e)
    {
      ActivityManager.PreviewExecute(e);
    }

    public override void Execute(ExecutedRoutedEventArgs e)
    {
      ActivityManager.Execute(e);
    }

    public override void CanExecute(CanExecuteRoutedEventArgs e)
    {
      ActivityManager.CanExecute(e);
    }

    public override void Open(string[] files)
    {
      // Each path becomes one Mri in the given order; an empty array still reaches the activity
      // manager, as an empty list.
      ActivityManager.Open(files.Select(file => new Framework.Common.Mri(file)).ToList(), "document(s)");
    }

    private void ExecuteShowSettings(object? obj)
    {
      Resolver.Resolve<ISettingsController>().ShowSettings();
    }

    /// <summary>
    /// The parameter is the activity position as text, e.g. "2" activates position 2. int.Parse
    /// throws on null or non-numeric text and parses with the current culture.
    /// </summary>
    private void ExecuteOpenActivity(string? pos)
    {
      ActivityManager.Activate(int.Parse(pos!));
    }

    private void ExecuteCheckUpdate(object? obj)
    {
      Resolver.Resolve<IAutomaticUpdateController>().ForceUpdateCheck();
    }

    private void ExecuteAbout(object? obj)
    {
      Resolver.Resolve<IAboutBoxController>().ShowDialog();
    }

    private void ExecuteFeedback(object? obj)
    {
      Resolver.Resolve<IFeedbackController>().ShowDialog();
    }

    private void ExecuteBrowseToHelpTopic(string? topic)
    {
      // The topic goes to the help provider unchanged, including null.
      BrowseTo(Resolver.Resolve<IHelpUriProvider>().ConstructUri(topic));
    }

    private void ExecuteBrowseToUri(Uri? uri)
    {
      Resolver.Resolve<IOpenLinkInBrowser>().BrowseTo(uri, true);
    }

    /// <summary>
    /// new Uri throws if the configured URL is null or not an absolute URI; the command parameter
    /// is ignored.
    /// </summary>
    private void ExecuteBrowseToSupport(object? commandParameter)
    {
      BrowseTo(new Uri(Resolver.Resolve<Framework.WpfClient.Settings.IServerUrlConfiguration>().SupportUrl));
    }

    private void ExecuteBrowseToPolicyPage(object? commandParameter)
    {
      BrowseTo(new Uri(Resolver.Resolve<Framework.WpfClient.Settings.IServerUrlConfiguration>().PolicyUrl));
    }

    /// <summary>
    /// Browser services are resolved on each call, never cached in this class.
    /// </summary>
    private void BrowseTo(Uri uri)
    {
      Resolver.Resolve<IDefaultBrowser>().BrowseTo(uri);
    }

  }
}
