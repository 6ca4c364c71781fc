using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Modules.Watchlist.Service;
using Belnetor.Framework.WpfClient.Modules.WatchlistActivity;
using Belnetor.Framework.WpfClient.Modules.WatchlistActivity.ViewModels;
using Belnetor.Viewer.Activities;
using Belnetor.Viewer.Modules.WatchlistActivity.ViewModels;
using Prism.Ioc;
using Unity;

namespace Belnetor.Viewer.Modules.WatchlistActivity
{
  /// <summary>
  /// Module for the watchlist activity.
  /// </summary>
  public sealed class WatchlistActivityModule : WatchlistActivityModuleBase
  {
    private readonly IActivityManager m_activityManager;
    
    public WatchlistActivityModule(IUnityContainer container, IActivityManager activityManager, Framework.Settings2.ISettingsRepository settingsRepository, Framework.IApplicationInformation applicationInformation)
      : base(container, settingsRepository, applicationInformation)
    {
      m_activityManager = activityManager;
    }

    public override void OnInitialized(IContainerProvider containerProvider)
    {
      // we have to initialize components here instead of
      // the activity ctor because the ctor is also called for
      // the elasticity test, which just tries to create the
      // object in the container resolution works ok.
      var viewModel = Container.Resolve<WatchlistActivityViewModel>();
      // The view model is registered with the activity manager before the activity is initialized
      // with it.
      m_activityManager.RegisterActivity(viewModel);
      var activity = Container.Resolve<Activity>();
      activity.Initialize(viewModel);

      Container.Resolve<WatchlistActionsAggregator>(); //Resolve it so it is registered to the event system and can retrieve the newly
      // Resolving creates the singleton; the returned instance is discarded because creating it is
      // the purpose.
      Container.Resolve<WatchlistAlertActionsController>();
    }

    public override void RegisterTypes(IContainerRegistry containerRegistry)
    {
      // Base registrations run first, so the registrations below replace any the base made for the
      // same types.
      base.RegisterTypes(containerRegistry);
      Container.RegisterType<IView<MainMenuViewModel>, Framework.WpfClient.Controls.GenericView<MainMenuViewModel>>();
      Container.RegisterType<IView<ToolBarViewModel>, Framework.WpfClient.Controls.GenericView<ToolBarViewModel>>();

      // register view models
      Container.RegisterType<IMainMenuViewModel, MainMenuViewModel>();
      Container.RegisterType<IToolBarViewModel, ToolBarViewModel>();

      // Singletons, so the instances created in OnInitialized are the ones every later resolve
      // returns from this container.
      Container.RegisterSingleton<WatchlistActionsAggregator>();
      Container.RegisterSingleton<WatchlistAlertActionsController>();

      // Registered in the parent container, so they resolve outside this module's child container;
      // the child still sees them through its parent.
      Container.Parent.RegisterSingleton<InternalWatchlistAlerts>();
      Container.Parent.RegisterType<IInternalWatchlistAlerts, InternalWatchlistAlerts>();
      Container.Parent.RegisterType<IInternalWatchlistAlertsHandler, InternalWatchlistAlerts>();
    }
  }
}
