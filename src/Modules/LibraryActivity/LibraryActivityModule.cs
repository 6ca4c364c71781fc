/*
 * Wires the library activity into the Prism/Unity host. The constructor makes a child container,
 * so registrations here stay local to the module. RegisterTypes fills that container with views,
 * document factories, named analysis view models and registry-backed settings. It also places one
 * shared document manager in the parent container. OnInitialized runs after RegisterTypes: it sets
 * up auto recovery, registers the activity, starts background services and attaches views to two
 * named regions.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using Belnetor.Framework;
using Belnetor.Framework.Common.Logging;
using Belnetor.Framework.Settings2;
using Belnetor.Framework.Unity;
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Framework.WpfClient.BarChart;
using Belnetor.Framework.WpfClient.Controls;
using Belnetor.Framework.WpfClient.Documents;
using Belnetor.Framework.WpfClient.Modules.AutoRecovery;
using Belnetor.Framework.WpfClient.Modules.DocumentBrowser.ViewModels;
using Belnetor.Framework.WpfClient.Modules.DocumentBrowser.Views;
using Belnetor.Framework.WpfClient.Modules.OpenDocuments.ViewModels;
using Belnetor.Framework.WpfClient.Modules.OpenDocuments.Views;
using Belnetor.Framework.WpfClient.Utilities;
using Belnetor.Framework.WpfClient.ViewModels;
using Belnetor.Viewer.Activities;
using Belnetor.Viewer.Modules.LibraryActivity.ViewModels;
using Belnetor.Viewer.Modules.LibraryActivity.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using Unity;
using Unity.Lifetime;

namespace Belnetor.Viewer.Modules.LibraryActivity
{
    public sealed class LibraryActivityModule : IModule
    {
        /// <summary>
        /// Child container owned by this module; every registration and resolve below goes through
        /// it unless it uses Parent.
        /// </summary>
        private readonly IUnityContainer m_container;
        private readonly IDocumentFactoryContainer m_documentFactory;
        private readonly ISettingsRepository m_settingsRepository;

        public LibraryActivityModule(IUnityContainer container, IDocumentFactoryContainer documentFactory, ISettingsRepository settingsRepository)
        {
            m_documentFactory = documentFactory;
            m_settingsRepository = settingsRepository;

            // A child container lets these registrations see parent services without adding them
            // to the parent.
            m_container = container.CreateChildContainer();
            // IResolver is registered in the child, so anything handed this resolver resolves from
            // the module's scope.
            m_container.RegisterSingleton<IResolver, UnityContainerAdapter>();
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Builds keys under LibraryActivity, e.g. "ViewState" becomes
            // "LibraryActivity\ViewState" before the application-state formatting with "Viewer".
            string GetRegistryKey(string name)
            {
                return RegistryHelper.FormatApplicationStateRegistryKey("Viewer", String.Format(@"LibraryActivity\{0}", name));
            }

            // LibraryActivity is a singleton, while the IActivity mapping below is registered
            // separately as a type.
            m_container.RegisterSingleton<LibraryActivity>();
            m_container.RegisterType<IActivity, LibraryActivity>();
            m_container.RegisterType<IView<MainMenuViewModel>, GenericView<MainMenuViewModel>>();
            m_container.RegisterType<IView<ToolBarViewModel>, GenericView<ToolBarViewModel>>();
            m_container.RegisterType<IView<LibraryActivityViewModel>, LibraryActivityView>();
            m_container.RegisterSingleton<IDocumentCollection, DocumentCollection>();
            m_container.RegisterSingleton<OpenDocumentWatcher>();

            // Each factory gets the child container, so documents it creates resolve their
            // dependencies from this module's scope.
            m_documentFactory.Register(new LibraryDocumentFactory(m_container));
            m_documentFactory.Register(new AnalyticsLinkDocumentFactory(m_container));
            m_documentFactory.Register(new PreviewBinderDocumentFactory(m_container));

            // Named registrations pick the implementation by name; several names share one class,
            // e.g. "TimeChart" and "CategoryChart" both map to LibraryCalendarChartViewModel. Each
            // Resolve makes a new instance.
            m_container.RegisterType<IAnalysisViewModel, LibraryCalendarChartViewModel>("TimeChart");
            m_container.RegisterType<IAnalysisViewModel, LibraryCalendarChartViewModel>("CategoryChart");
            m_container.RegisterType<IAnalysisViewModel, LibraryScatterChartViewModel>("ScatterChart");
            m_container.RegisterType<IAnalysisViewModel, LibraryScatterChartViewModel>("OrdinalScatterChart");
            m_container.RegisterType<IAnalysisViewModel, TableViewProperties>("Table");
            m_container.RegisterType<IAnalysisViewModel, TableViewProperties>("OrdinalTable");
            m_container.RegisterType<IAnalysisViewModel, ReportViewProperties>("Report");
            m_container.RegisterType<IAnalysisViewModel, SeriesMatrixViewProperties>("MatrixTable");
            m_container.RegisterType<IAnalysisViewModel, LibraryCalendarBarChartViewModel>("OrdinalBarChart");
            m_container.RegisterType<IAnalysisViewModel, LibraryCalendarPieChartViewModel>("OrdinalPieChart");

            m_container.RegisterSingleton<IView<DocumentViewModelCollectionViewModel>, DocumentCollectionView>();
            // ContainerControlledLifetimeManager makes this a singleton within the child
            // container; the string is a constructor argument supplied at registration.
            m_container.RegisterType<DocumentViewModelCollectionViewModel>(new ContainerControlledLifetimeManager(),
                new PartialInjectionConstructor("Document "));
            m_container.RegisterRegistrySettings<ILibraryActivityViewState, LibraryActivityViewState>(new ContainerControlledLifetimeManager(), true, GetRegistryKey("ViewState"));
            m_container.RegisterSingleton<IDocumentCalculator, DocumentCalculator>();
            // The document manager is registered in the parent, so code outside this module can
            // resolve it. It is a parent-level singleton built from this module's document
            // collection and resolver. Those two are resolved here, during registration, so the
            // collection singleton is created now.
            m_container.Parent.RegisterType<IDocumentManager, DocumentManager>(new ContainerControlledLifetimeManager(),
                new PartialInjectionConstructor(m_container.Resolve<IDocumentCollection>(), m_container.Resolve<IResolver>()));

            // Window size settings are keyed by the dialog view model's full type name, with 400
            // by 400 as defaults.
            m_settingsRepository.RegisterRegistrySetting<IWindowPositionConfiguration, WindowPositionConfiguration>(typeof(EditRulesDialogViewModel).FullName, true,
                               GetRegistryKey("EditRulesDialog"), new Dictionary<string, object> { { "Height", 400d }, { "Width", 400d } });
            m_container.RegisterType<IDialogView<EditRulesDialogViewModel>, EditRulesDialog>();

            m_container.RegisterType<IView<DocumentBrowserViewModel>, DocumentBrowserView>();
            m_container.RegisterType<IView<OpenDocumentsViewModel>, OpenDocumentsView>();
            m_container.RegisterRegistrySettings<DocumentBrowserSettingsViewModel>(new ContainerControlledLifetimeManager(), true, GetRegistryKey("DocumentBrowser"));

            m_container.RegisterType<IDocumentBrowserDefaultFolders, ViewerDocumentBrowserDefaultFolders>();

            m_container.RegisterRegistrySettings<IAnalyticsDocumentState, AnalyticsDocumentSettings>(new ContainerControlledLifetimeManager(), true, GetRegistryKey("Document"));
        }

        /// <summary>
        /// Prism calls this after RegisterTypes, so every registration above is already in place.
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Settings named "Library" must exist before the persistence and recovery types, which
            // are built with the same "Library" argument.
            m_settingsRepository.RegisterRegistrySetting<IAutoRecoverySettings, AutoRecoverySettings>("Library", true,
                RegistryHelper.FormatApplicationStateRegistryKey("Viewer", "Library"),
                new Dictionary<string, object>
                {
                    { "Path", @"${LocalApplicationData}\Quanovel Financial\AutoRecovery\Library" }
                });

            m_container.RegisterType<IAutoRecoveryPersistence, AutoRecoveryPersistence>(new ContainerControlledLifetimeManager(), new PartialInjectionConstructor("Library"));
            m_container.RegisterType<IAutoRecovery, AutoRecoveryImplementation>(new ContainerControlledLifetimeManager(), new PartialInjectionConstructor("Library"));

            // LibraryActivityViewModel has no explicit registration; Unity builds the concrete
            // class from the child container.
            LibraryActivityViewModel activityViewModel = m_container.Resolve<LibraryActivityViewModel>();

            IActivityManager activityManager = m_container.Resolve<IActivityManager>();
            activityManager.RegisterActivity(activityViewModel);
            m_container.Resolve<IDocumentCalculator>().Run();
            // The activity is exposed in the parent under the name "Library", so it can be
            // resolved there by name.
            m_container.Parent.RegisterInstance<IActivity>("Library", activityViewModel.Activity);
            // The recovery manager is registered only after the activity and its settings exist,
            // and it is started straight after.
            m_container.RegisterType<IAutoRecoveryManager, AutoRecoveryManager>(new ContainerControlledLifetimeManager(), new PartialInjectionConstructor(m_container.Resolve<IActivity>(), true));
            m_container.Resolve<IAutoRecoveryManager>().Start();
            // Resolved only so the singleton is created now; the container keeps it, and the
            // returned reference is dropped.
            m_container.Resolve<OpenDocumentWatcher>();

            IRegionManager regionManager = m_container.Resolve<IRegionManager>();
            // Prism calls these delegates when each named region loads, so the view models are
            // resolved lazily.
            regionManager.RegisterViewWithRegion("DocumentBrowser", () => m_container.Resolve<DocumentBrowserViewModel>().View);
            regionManager.RegisterViewWithRegion("OpenDocuments", () => m_container.Resolve<OpenDocumentsViewModel>().View);
        }
    }
}
