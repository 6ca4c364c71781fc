/*
 * Sets up the style sheet activity in a child Unity container: views, the document collection and
 * document factory, the document calculator, four named chart view models and the activity itself.
 * Startup happens in two stages. OnInitialized registers the auto-recovery setting and services
 * and starts the auto-recovery manager, and it defers building the view model until the reset
 * manager signals InitializationCompleted. At that point the view model is registered with the
 * activity manager, the calculator is run, and the activity is published to the parent container
 * as "Style sheet".
 */
using System.Collections.Generic;
using Belnetor.Framework;
using Belnetor.Framework.Browse.Actions;
using Belnetor.Framework.Settings2;
using Belnetor.Framework.Unity;
using Belnetor.Framework.Utilities.Async;
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Framework.WpfClient.Controls;
using Belnetor.Framework.WpfClient.Documents;
using Belnetor.Framework.WpfClient.Modules.AutoRecovery;
using Belnetor.Framework.WpfClient.Modules.StyleSheet;
using Belnetor.Framework.WpfClient.Utilities;
using Belnetor.Framework.WpfClient.ViewModels;
using Belnetor.Framework.WpfClient.ViewModels.StyleSheet;
using Belnetor.Viewer.Activities;
using Belnetor.Viewer.Modules.StyleSheetActivity.Views;
using Belnetor.Viewer.Modules.StyleSheetActivity.ViewModels;
using Prism.Ioc;
using Prism.Modularity;
using Unity;
using Unity.Lifetime;
using DocumentCollection = Belnetor.Viewer.Activities.DocumentViewModelCollectionViewModel;
using StyleSheetDocumentViewModel = Belnetor.Framework.WpfClient.ViewModels.StyleSheet.StyleSheetDocumentViewModel;

namespace Belnetor.Viewer.Modules.StyleSheetActivity
{
    public sealed class StyleSheetActivityModule : IModule
    {
        /// <summary>
        /// This is a child container; services not registered in it are resolved from the parent.
        /// </summary>
        private readonly IUnityContainer m_container;
        private readonly IActivityManager m_activityManager;
        private readonly IResetManager m_resetManager;
        private readonly IDocumentFactoryContainer m_factoryContainer;
        private readonly ISettingsRepository m_settingsRepository;

        public StyleSheetActivityModule(IUnityContainer container, IActivityManager activityManager, IResetManager resetManager,
            IDocumentFactoryContainer factoryContainer, ISettingsRepository settingsRepository)
        {
            m_activityManager = activityManager;
            m_resetManager = resetManager;
            m_factoryContainer = factoryContainer;
            m_settingsRepository = settingsRepository;
            // ContainerControlledLifetimeManager gives one adapter instance per child container.
            m_container = container.CreateChildContainer().RegisterType<IResolver, UnityContainerAdapter>(new ContainerControlledLifetimeManager());
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            m_container.RegisterType<IView<StyleSheetActivityViewModel>, StyleSheetActivityView>();
            m_container.RegisterType<IView<MainMenuViewModel>, GenericView<MainMenuViewModel>>();
            m_container.RegisterType<IView<ToolBarViewModel>, GenericView<ToolBarViewModel>>();
            m_container.RegisterType<IView<DocumentCollection>, DocumentCollectionView>();
            // The alias DocumentCollection names DocumentViewModelCollectionViewModel, kept as one
            // instance in this container.
            m_container.RegisterType<DocumentCollection>(new ContainerControlledLifetimeManager(),
                new PartialInjectionConstructor("New style sheet "));

            m_container.RegisterType<IView<StyleSheetDocumentViewModel>, StyleSheetDocumentView>();
            m_container.RegisterType<IActionSource, NullActionSource>();
            // These are named registrations, so they are found only when resolved by the name
            // "StyleSheetDocument", not by an unnamed resolve.
            m_container.RegisterType<IDocumentViewModel, StyleSheetDocumentViewModel>("StyleSheetDocument");
            m_container.RegisterType<IDocument, StyleSheetDocument>("StyleSheetDocument");
            // This single IDocumentCollection instance is also the one injected into the style
            // sheet MainMenuViewModel.
            m_container.RegisterType<IDocumentCollection, Belnetor.Framework.WpfClient.Documents.DocumentCollection>(new ContainerControlledLifetimeManager());
            // This factory is added to the shared factory container at registration time, not
            // deferred, and is built over this child container.
            m_factoryContainer.Register(new StyleSheetDocumentFactory(m_container));
            // There is one calculator per container; it is started only in
            // HandleInitializationCompleted.
            m_container.RegisterType<IDocumentCalculator, DocumentCalculator>(new ContainerControlledLifetimeManager());

            // Each chart view model is resolved by its own key, and the keys are used as they
            // stand.
            m_container.RegisterType<IAnalysisViewModel, StyleSheetCalendarChartViewModel>("TimeChart");
            m_container.RegisterType<IAnalysisViewModel, StyleSheetScatterChartViewModel>("OrdinalScatterChart");
            m_container.RegisterType<IAnalysisViewModel, StyleSheetCalendarBarChartViewModel>("OrdinalBarChart");
            m_container.RegisterType<IAnalysisViewModel, StyleSheetCalendarPieChartViewModel>("OrdinalPieChart");

            m_container.RegisterSingleton<StyleSheetActivity>();
            m_container.RegisterType<IActivity, StyleSheetActivity>();
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            TaskUtilities.VerifyAccess();
            // Building the view model is deferred to this callback, which runs when the reset
            // manager signals completion.
            InitializationCompleted.Register(m_resetManager, HandleInitializationCompleted);
            m_settingsRepository.RegisterRegistrySetting<IAutoRecoverySettings, AutoRecoverySettings>("Style sheet", true, RegistryHelper.FormatApplicationStateRegistryKey("Viewer", "Style sheet"),
                new Dictionary<string, object> { { "Path", @"${LocalApplicationData}\Quanovel Financial\AutoRecovery\StyleSheet" } });
            m_container.RegisterType<IAutoRecoveryPersistence, AutoRecoveryPersistence>(new ContainerControlledLifetimeManager(), new PartialInjectionConstructor("Style sheet"));
            m_container.RegisterType<IAutoRecovery, AutoRecoveryImplementation>(new ContainerControlledLifetimeManager(), new PartialInjectionConstructor("Style sheet"));
            // The auto-recovery persistence, implementation and manager are each kept as one
            // instance. The manager receives the activity resolved at this moment.
            m_container.RegisterType<IAutoRecoveryManager, AutoRecoveryManager>(new ContainerControlledLifetimeManager(), new PartialInjectionConstructor(m_container.Resolve<IActivity>(), false));
            // Start is called only after all three auto-recovery registrations exist.
            m_container.Resolve<IAutoRecoveryManager>().Start();
        }

        private void HandleInitializationCompleted()
        {
            var viewModel = m_container.Resolve<StyleSheetActivityViewModel>();
            m_activityManager.RegisterActivity(viewModel);
            // The calculator runs only after the view model, and thus the document collection, has
            // been registered.
            m_container.Resolve<IDocumentCalculator>().Run();

            // The activity is published by name to the parent container so it can be looked up
            // outside this module.
            m_container.Parent.RegisterInstance("Style sheet", viewModel.Activity);
        }
    }
}
