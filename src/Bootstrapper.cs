/*
 * Drives the viewer's startup. ConfigureContainer and ConfigureSettings register the viewer's
 * services and registry-backed settings, and CreateShell shows the main window or starts it
 * embedded. GetModuleCatalog adds the viewer's activity modules with their dependencies. RunCore
 * loops until credentials are settled or the user exits, enables downloads, waits for login and
 * the general cache policy, and initializes the shell. It then signals the reset manager, starts
 * background tasks and notifies the activity manager. An idle timer later marks important
 * initialization as complete.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Belnetor.Framework;
using Belnetor.Framework.Analytics.AutomaticUpdates;
using Belnetor.Framework.Common;
using Belnetor.Framework.Common.Logging;
using Belnetor.Framework.Communication.Cache;
using Belnetor.Framework.Communication.Download;
using Belnetor.Framework.Settings2;
using Belnetor.Framework.Unity;
using Belnetor.Framework.UsageStatistics;
using Belnetor.Framework.Utilities;
using Belnetor.Framework.Utilities.Async;
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Framework.WpfClient.ClientCommon;
using Belnetor.Framework.WpfClient.Controls.FontPickerControl;
using Belnetor.Framework.WpfClient.Controls.SeriesGridControl;
using Belnetor.Framework.WpfClient.Documents;
using Belnetor.Framework.WpfClient.Chart;
using Belnetor.Framework.WpfClient.Infrastructure;
using Belnetor.Framework.WpfClient.Modules.Binder;
using Belnetor.Framework.WpfClient.Modules.ExportChart;
using Belnetor.Framework.WpfClient.Modules.FileStore.ViewModels;
using Belnetor.Framework.WpfClient.Modules.StyleSheet;
using Belnetor.Framework.WpfClient.Utilities;
using Belnetor.Framework.WpfClient.ViewModels;
using Belnetor.Viewer.Activities;
using Belnetor.Viewer.Modules.CommandBar;
using Belnetor.Viewer.Modules.LibraryActivity;
using Belnetor.Viewer.Modules.NewsActivity;
using Belnetor.Viewer.Modules.StyleSheetActivity;
using Belnetor.Viewer.Modules.WatchlistActivity;
using Prism.Modularity;
using Unity;
using Unity.Lifetime;

namespace Belnetor.Viewer;

/// <summary>
/// Default programm bootstrapper.
/// </summary>
public sealed class Bootstrapper : ClientBootstrapper<ApplicationInformation, ApplicationCapabilities>
{
    #region Fields

    /// <summary>
    /// Kept in a field so the background task service started in RunCore stays referenced for the
    /// life of the bootstrapper.
    /// </summary>
    BackgroundTaskService m_backgroundTaskService;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="Bootstrapper" /> class.
    /// </summary>
    /// <param name="commandLineHandler">CommandLineHandler</param>
    public Bootstrapper(CommandLineHandler commandLineHandler)
        : base(commandLineHandler)
    {
    }

    #endregion

    #region methods

    /// <summary>
    /// The viewer starts with the command bar hidden.
    /// </summary>
    protected override bool DefaultCommandBarVisible => false;

    protected override string NewsActivityName => "News";

    protected override void RunCore()
    {
        // Verifies thread access before any container work is done.
        TaskUtilities.VerifyAccess();

        // Resolved before base.RunCore and passed to the credentials check below.
        var settings = Container.Resolve<ISettingsRepository>();
        
        base.RunCore();

        Logger.LogInfo($"Starting with arguments: {Environment.CommandLine}");
        var errorSink = Container.Resolve<IErrorSink>();
        // EnsureCredentials reports through exit whether startup should stop. The loop retries
        // while it returns false and exit is false, ends when it returns true, and returns from
        // RunCore without finishing startup when exit is true.
        while (!this.EnsureCredentials(settings, out var exit))
        {
            if (exit)
            {
                return;
            }
        }

        // Downloads are enabled only after the credentials loop has succeeded and before the login
        // below.
        AllowDownloads.IsAllowed = true;

        // Blocks until the web login completes; unlike the cache policy lookup below, a failure
        // here is not caught.
        Container.Resolve<IWebConnector>().EnsureLoggedIn().Wait();

        var cachePolicyManager = Container.Resolve<ICachePolicyManager>();
        // A failure to load the general cache policy is reported to the error sink, and startup
        // continues.
        try
        {
            cachePolicyManager.FindCachePolicyAsync("config.general").Wait();
        }
        catch (Exception e)
        {
            errorSink.ReportError(e);
        }

        // This is the container singleton that CreateShell also resolves, initialized only after
        // login has completed.
        var shell = Container.Resolve<ShellViewModel>();
        shell.Initialize();

        var resetManager = Container.Resolve<IResetManager>();
        Logger.LogDebug("NotifyInitializationCompleted");
        // Shell.OnActivated checks IsInitializationCompleted before it touches the modal dialog
        // host.
        resetManager.NotifyInitializationCompleted();

        Container.Resolve<IUsageCounter>().Increment("Viewer.Application.Start");

        RegisterDailyTemporaryFileCleanup();

        m_backgroundTaskService = Container.Resolve<BackgroundTaskService>();
        m_backgroundTaskService.Run();

        Logger.LogDebug("EndInitialize");

        Container.Resolve<IActivityManager>().InitializationDone();

        // At ApplicationIdle priority the tick is dispatched only once the dispatcher has no
        // higher-priority work. The important-initialization notice therefore comes at least one
        // second after this point and after pending UI work.
        var timer = new DispatcherTimer(DispatcherPriority.ApplicationIdle)
        {
            Interval = TimeSpan.FromSeconds(1),
        };
        
        timer.Tick += (sender, args) =>
        {
            // Stopped on the first tick, so the notification is sent once.
            timer.Stop();
            resetManager.NotifyImportantInitializationCompleted();
        };
        timer.Start();
        
        Container.Resolve<DefaultExportFavoritesLoader>().LoadDefaults(false);
    }

    protected override void ConfigureContainer()
    {
        // Base registrations come first, so viewer registrations below for the same types replace
        // them.
        base.ConfigureContainer();

        if (typeof(Bootstrapper).Assembly.GetName().Version == new Version(0, 0, 0, 0))
        {
            Logger.LogInfo("Starting development build. ");
            Container.RegisterType<IWindowsInstallerProductInformation, DummyWindowsInstallerProductInformation>(
                new ExternallyControlledLifetimeManagerEx(),
                new Unity.Injection.InjectionConstructor("QuanovelViewer", false, new Version(0, 0, 0, 0), string.Empty, string.Empty));
        }
        else
        {
            Container.RegisterType<IWindowsInstallerProductInformation, WindowsInstallerProductInformation>(
                new ExternallyControlledLifetimeManagerEx(),
                new PartialInjectionConstructor("QuanovelViewer", new Unity.Injection.ResolvedParameter<IRegistryAccessor>("HKLM")));
        }

        Container.RegisterType<IApplicationInformation, ApplicationInformation>(new ExternallyControlledLifetimeManagerEx());
        // The concrete manager is a singleton and the interface maps to it, so ICommandBarService
        // resolves that same instance.
        Container.RegisterSingleton<CommandBarManager>();
        Container.RegisterType<ICommandBarService, CommandBarManager>();
        // ShellViewModel is a singleton, so ICommandBarContextProvider, CreateShell and RunCore
        // all share one instance.
        Container.RegisterSingleton<ShellViewModel>();
        Container.RegisterType<IShellView, Shell>();
        Container.RegisterType<ICommandBarContextProvider, ShellViewModel>();
        // Each of the four interfaces below maps to this singleton, so activity management,
        // registration, active document and application service calls all reach one view model.
        Container.RegisterSingleton<ActivityManagerViewModel>();
        Container.RegisterType<IActivityManager, ActivityManagerViewModel>();
        Container.RegisterType<IActivityRegister, ActivityManagerViewModel>();
        Container.RegisterType<IActiveDocumentProvider, ActivityManagerViewModel>();
        Container.RegisterType<IApplicationService, ActivityManagerViewModel>();
        // Persisted activity manager state is held once per container and stored under the Viewer
        // application state key for ActivityManager.
        Container.RegisterRegistrySettings<IActivityManagerState, ActivityManagerSettings>(new ContainerControlledLifetimeManager(), false, RegistryHelper.FormatApplicationStateRegistryKey("Viewer", "ActivityManager"));
        Container.RegisterSingleton<IRecentFilesService, RecentFileService>();
        Container.RegisterRegistrySettings<ICopySpecialSettings, CopySpecialSettings>(new ContainerControlledLifetimeManager(), false, RegistryHelper.FormatApplicationStateRegistryKey("Viewer", nameof(CopySpecialSettings)));
        Container.RegisterType<ICalculationDocumentFactory, DocumentFactoryWrapper>();
        Container.RegisterSingleton<IBinderWindowConfiguration, ViewerBinderWindowConfiguration>();
        Container.RegisterSingleton<IFileRepositoryFilter, ViewerFileRepositoryFilter>();
        Container.RegisterSingleton<IChartPermissions, ViewerChartPermissions>();
        Container.RegisterSingleton<IHelpUriProvider, ViewerHelpUriProvider>();
        Container.RegisterSingleton<IApplicationCapabilities, ApplicationCapabilities>();
        Container.RegisterType<ListDataDocumentsBase, DocumentsToApplyStylesheetProvider>();
    }

    protected override void ConfigureSettings(ISettingsRepository settings, ClientConfigurator configurator)
    {
        base.ConfigureSettings(settings, configurator);

        // The main window position and state persist under the Viewer ApplicationPosition key.
        settings.RegisterRegistrySetting<IWindowPositionAndStateConfiguration, WindowPositionAndStateConfiguration>(false, RegistryHelper.FormatApplicationStateRegistryKey("Viewer", "ApplicationPosition"));
        settings.RegisterRegistrySetting<IFontFavoriteSettings, FontFavoriteSettings>(false, RegistryHelper.FormatApplicationStateRegistryKey("Viewer", nameof(FontFavoriteSettings)));
        // The time chart copy-special dialog position is registered under a name, with default
        // height 500 and width 590 given as doubles.
        settings.RegisterRegistrySetting<IWindowPositionConfiguration, WindowPositionConfiguration>("TimeChartCopySpecialViewModel", true, RegistryHelper.FormatApplicationStateRegistryKey("Viewer", "TimeChartCopySpecialDialog"),
            new System.Collections.Generic.Dictionary<string, object>
            {
                {"Height", 500.0},
                {"Width", 590.0}
            });
    }

    protected override DependencyObject CreateShell()
    {
        // Its View is cast to Window, so the IShellView registration, which is Shell, must be a
        // Window or this cast throws.
        ShellViewModel viewModel = Container.Resolve<ShellViewModel>();
        var window = (Window)viewModel.View;
        // When embedded, the window is not shown, and the view model is started in embedded mode
        // instead.
        if (!InitializeAsEmbedded)
        {
            window.Show();
        }
        else
        {
            viewModel.StartEmbedded();
        }
        
        return window;
    }

    protected override bool IsViewer => true;

    /// <summary>
    /// Each AddModule call names a viewer activity module followed by the module names passed as
    /// its dependencies. For example, the watchlist and style sheet modules list
    /// LibraryActivityModule, which is added first.
    /// </summary>
    protected override IModuleCatalog GetModuleCatalog()
    {
        return base.GetModuleCatalog()
                   .AddModule(typeof(LibraryActivityModule), "BinderModule", "PrintChartModule", "ClosingDocumentsDialogModule")
                   .AddModule(typeof(WatchlistActivityModule), "BinderModule", "LibraryActivityModule", "CommonDialogsModule", "EntityBrowserModule", "ToastNotificationsModule")
                   .AddModule(typeof(NewsActivityModule), "NewsfeedModule", "NotificationModule", "UsageStatisticsModule", "MruBrowserModule")
                   .AddModule(typeof(StyleSheetActivityModule), "BinderModule", "LibraryActivityModule");
    }
    #endregion

}
