// Stand-in for the framework's Belnetor.Framework.WpfClient.ClientCommon namespace; not the real code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Belnetor.Framework.Common;
using Belnetor.Framework.Common.Logging;
using Belnetor.Framework.Settings2;
using Belnetor.Framework.Unity;
using Prism.Modularity;
using Unity;
using Unity.Injection;
using Unity.Lifetime;

namespace Belnetor.Framework.WpfClient.ClientCommon
{
    /// <summary>
    /// Arguments that start with '/' or '-' are switches; the others are links to open.
    /// </summary>
    public sealed class CommandLineHandler
    {
        public CommandLineHandler(string[] args)
        {
            Links = args.Where(a => !a.StartsWith("/") && !a.StartsWith("-")).Select(a => new Mri(a)).ToList();
            Switches = args.Where(a => a.StartsWith("/") || a.StartsWith("-")).Select(a => a.Substring(1)).ToList();
        }

        public IReadOnlyCollection<Mri> Links { get; }

        public IReadOnlyCollection<string> Switches { get; }
    }

    public interface IClientBootstrapper
    {
        IResolver Resolver { get; }

        void Run();
    }

    public interface IWebConnector
    {
        Task EnsureLoggedIn();
    }

    /// <summary>
    /// Signing in to the server is a host service: the stand-in lets the start go on.
    /// </summary>
    internal sealed class WebConnector : IWebConnector
    {
        public Task EnsureLoggedIn()
        {
            return Task.CompletedTask;
        }
    }

    public sealed class ClientConfigurator
    {
    }

    public interface IAutomaticUpdateController
    {
        void ForceUpdateCheck();
    }

    /// <summary>
    /// Automatic updates are a host service: the stand-in finds none.
    /// </summary>
    internal sealed class AutomaticUpdateController : IAutomaticUpdateController
    {
        public void ForceUpdateCheck()
        {
        }
    }

    /// <summary>
    /// Starts the application: it fills the container, lets the settings and the modules register,
    /// creates the shell and runs the start.
    /// </summary>
    public abstract class ClientBootstrapper<TApplicationInformation, TCapabilities> : IClientBootstrapper
        where TApplicationInformation : IApplicationInformation
        where TCapabilities : IApplicationCapabilities
    {
        private readonly CommandLineHandler m_commandLineHandler;

        protected ClientBootstrapper(CommandLineHandler commandLineHandler)
        {
            m_commandLineHandler = commandLineHandler;
        }

        protected IUnityContainer Container { get; private set; }

        protected ILogger Logger { get; private set; }

        public IResolver Resolver { get; private set; }

        protected virtual bool IsViewer => false;

        protected virtual bool DefaultCommandBarVisible => true;

        protected virtual string NewsActivityName => null;

        protected bool InitializeAsEmbedded => m_commandLineHandler.Switches.Contains("embedded");

        public void Run()
        {
            Container = new UnityContainer();
            Container.RegisterSingleton<IResolver, UnityContainerAdapter>();
            Container.RegisterSingleton<ILogger, Logging.Log4Net.Log4NetLogger>();
            Resolver = Container.Resolve<IResolver>();
            Logger = Container.Resolve<ILogger>();
            ConfigureContainer();
            ConfigureSettings(Container.Resolve<ISettingsRepository>(), new ClientConfigurator());

            var moduleAccess = new UnityContainerAdapter(Container);
            foreach (var moduleInfo in GetModuleCatalog().CompleteListWithDependencies().Where(m => m.ModuleType != null))
            {
                var module = (IModule)Container.Resolve(moduleInfo.ModuleType);
                module.RegisterTypes(moduleAccess);
                module.OnInitialized(moduleAccess);
            }

            CreateShell();
            RunCore();
        }

        /// <summary>
        /// One plain implementation of each framework service.
        /// </summary>
        protected virtual void ConfigureContainer()
        {
            Container.RegisterSingleton<IErrorSink, ErrorSink>();
            Container.RegisterSingleton<UsageStatistics.IUsageCounter, UsageStatistics.UsageCounter>();
            Container.RegisterSingleton<IResetManager, ResetManager>();
            Container.RegisterSingleton<Services.Events.IEventAgency, Services.Events.EventAgency>();
            Container.RegisterSingleton<ISettingsRepository, SettingsRepository>();
            Container.RegisterSingleton<IMainViewProperties, MainViewProperties>();
            Container.RegisterSingleton<IMessageBoxFacade, MessageBoxFacade>();
            Container.RegisterSingleton<IForeground, Foreground>();
            Container.RegisterSingleton<IWebConnector, WebConnector>();
            Container.RegisterSingleton<IAutomaticUpdateController, AutomaticUpdateController>();
            Container.RegisterSingleton<Communication.Cache.ICachePolicyManager, Communication.Cache.CachePolicyManager>();
            Container.RegisterSingleton<Communication.DocumentLabels.IDocumentLabelsProvider, Communication.DocumentLabels.DocumentLabelsProvider>();
            Container.RegisterSingleton<Documents.DocumentFactoryContainer>();
            Container.RegisterType<Documents.IDocumentFactory, Documents.DocumentFactoryContainer>();
            Container.RegisterType<Documents.IDocumentFactoryContainer, Documents.DocumentFactoryContainer>();
            Container.RegisterType<Documents.IUndoManager, Documents.UndoManager>();
            Container.RegisterSingleton<Documents.ISendDocumentAsEmailController, Documents.SendDocumentAsEmailController>();
            Container.RegisterSingleton<FileStorage.IStorageRepository, FileStorage.StorageRepository>();
            Container.RegisterSingleton<Framework.Utilities.ITemporaryFileManager, Framework.Utilities.TemporaryFileManager>();
            Container.RegisterSingleton<Analytics.Document.IConverter, Analytics.Document.Converter>();
            Container.RegisterSingleton<Analytics.Document.IDocumentUpgrade, Analytics.Document.DocumentUpgrade>();
            Container.RegisterType<Analytics.Document.IDocumentStringStore, Analytics.Document.DocumentStringStore>();
            Container.RegisterSingleton<Infrastructure.IProgressTrackerController, Infrastructure.ProgressTrackerController>();
            Container.RegisterSingleton<Infrastructure.IShowHelpTopic, Infrastructure.ShowHelpTopic>();
            Container.RegisterSingleton<Framework.Browse.DefaultBrowser>();
            Container.RegisterType<Framework.Browse.IDefaultBrowser, Framework.Browse.DefaultBrowser>();
            Container.RegisterType<Framework.Browse.IOpenLinkInBrowser, Framework.Browse.DefaultBrowser>();
            Container.RegisterSingleton<Controls.IModalDialogHost, Controls.ModalDialogHost>();
            Container.RegisterSingleton<Status.IStatusMessageManager, Status.StatusMessageManager>();
            Container.RegisterSingleton<Status.IStatusActionManager, Status.StatusActionManager>();
            Container.RegisterSingleton<Status.IErrorNotificationController, Status.ErrorNotificationController>();
            Container.RegisterSingleton<Modules.Newsfeed.NewsItemsStatusManager>(new InjectionConstructor(typeof(Activities.IActivityRegister), NewsActivityName));
            Container.RegisterSingleton<Modules.Notifications.NotificationController>();
            Container.RegisterSingleton<Modules.StandardCommands.StandardDialogs>();
            Container.RegisterType<Modules.StandardCommands.ISettingsController, Modules.StandardCommands.StandardDialogs>();
            Container.RegisterType<Modules.StandardCommands.IAboutBoxController, Modules.StandardCommands.StandardDialogs>();
            Container.RegisterType<Modules.StandardCommands.IFeedbackController, Modules.StandardCommands.StandardDialogs>();
            Container.RegisterSingleton<Modules.StyleSheet.IStyleSheetController, Modules.StyleSheet.StyleSheetController>();
            Container.RegisterSingleton<Modules.StyleSheet.IStyleSheetState, Modules.StyleSheet.StyleSheetState>();
            Container.RegisterSingleton<Modules.StyleSheet.IMostRecentlyUsedStyleSheetService, Modules.StyleSheet.MostRecentlyUsedStyleSheetService>();
            Container.RegisterSingleton<Modules.Sharing.IShareData, Modules.Sharing.ShareData>();
            Container.RegisterSingleton<Modules.ChartSize.IChartSizeState, Modules.ChartSize.ChartSizeState>();
            Container.RegisterSingleton<Modules.ClosingDialog.IClosingDialogController, Modules.ClosingDialog.ClosingDialogController>();
            Container.RegisterSingleton<Modules.ClosingDocumentsDialog.IClosingDocumentsDialogController, Modules.ClosingDocumentsDialog.ClosingDocumentsDialogController>();
            Container.RegisterSingleton<Modules.ClosingDocumentsDialog.IClosingReadOnlyDocumentsSetting, Modules.ClosingDocumentsDialog.ClosingReadOnlyDocumentsSetting>();
            Container.RegisterSingleton<Modules.FileStore.IFileStoreController, Modules.FileStore.FileStoreController>();
            Container.RegisterSingleton<Modules.FileStore.IClipboardAccessor, Modules.FileStore.ClipboardAccessor>();
            Container.RegisterSingleton<Modules.MruBrowser.IMruDocumentManager, Modules.MruBrowser.MruDocumentManager>();
            Container.RegisterSingleton<Modules.Watchlist.IWatchlistRepositoryService, Modules.Watchlist.WatchlistRepositoryService>();
            Container.RegisterSingleton<Modules.WatchlistActivity.ICreateWatchlistItemController, Modules.WatchlistActivity.CreateWatchlistItemController>();
            Container.RegisterSingleton<Prism.Regions.IRegionManager, Prism.Regions.RegionManager>();
            Container.RegisterType<IRegistryAccessor, RegistryAccessor>("HKLM");
            Container.RegisterRegistrySettings<Settings.IServerUrlConfiguration, Settings.ServerUrlConfiguration>(
                new ContainerControlledLifetimeManager(), false, RegistryHelper.FormatApplicationStateRegistryKey("Client", "ServerUrls"));
        }

        protected virtual void ConfigureSettings(ISettingsRepository settings, ClientConfigurator configurator)
        {
            settings.RegisterRegistrySetting<Modules.AutoRecovery.IAutoRecoveryGlobalSettings, Modules.AutoRecovery.AutoRecoveryGlobalSettings>(false,
                RegistryHelper.FormatApplicationStateRegistryKey("Client", "AutoRecovery"));
        }

        /// <summary>
        /// The framework's own modules: the binder module, and the others, which the stand-in counts
        /// as loaded.
        /// </summary>
        protected virtual IModuleCatalog GetModuleCatalog()
        {
            var catalog = new ModuleCatalog();
            catalog.AddModule(new ModuleInfo("BinderModule", typeof(Modules.Binder.BinderModule)));
            foreach (var name in new[] { "PrintChartModule", "ClosingDocumentsDialogModule", "CommonDialogsModule", "EntityBrowserModule",
                                         "ToastNotificationsModule", "NewsfeedModule", "NotificationModule", "UsageStatisticsModule", "MruBrowserModule" })
            {
                catalog.AddModule(new ModuleInfo(name, null));
            }
            return catalog;
        }

        protected abstract DependencyObject CreateShell();

        protected virtual void RunCore()
        {
        }

        /// <summary>
        /// Signing in is a host service: the stand-in lets the start go on.
        /// </summary>
        protected bool EnsureCredentials(ISettingsRepository settings, out bool exit)
        {
            exit = false;
            return true;
        }

        /// <summary>
        /// Deletes the temporary files older than a day, now and once a day after.
        /// </summary>
        protected void RegisterDailyTemporaryFileCleanup()
        {
            var timer = new DispatcherTimer { Interval = TimeSpan.FromDays(1) };
            timer.Tick += (_, _) => DeleteOldTemporaryFiles();
            timer.Start();
            DeleteOldTemporaryFiles();
        }

        private static void DeleteOldTemporaryFiles()
        {
            var folder = new DirectoryInfo(Documents.SendDocumentAsEmailController.TemporaryFolder);
            if (folder.Exists)
            {
                folder.GetFiles().Where(file => file.LastWriteTimeUtc < DateTime.UtcNow.AddDays(-1)).ToList().ForEach(file => file.Delete());
            }
        }
    }
}
