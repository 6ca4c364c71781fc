/*
 * Registers the news activity's types in a child Unity container and, once the module is
 * initialized, builds the activity's view model, hands it to the activity manager and publishes
 * the activity to the parent container under the key "News". RegisterTypes has to run before
 * OnInitialized, because the resolve there needs the view and activity mappings made in it.
 */
using Belnetor.Framework;
using Belnetor.Framework.Unity;
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Framework.WpfClient.Controls;
using Belnetor.Viewer.Activities;
using Belnetor.Viewer.Modules.NewsActivity.Views;
using Belnetor.Framework.WpfClient.Modules.Newsfeed;
using Prism.Ioc;
using Prism.Modularity;
using Belnetor.Viewer.Modules.NewsActivity.ViewModels;
using Unity;

namespace Belnetor.Viewer.Modules.NewsActivity
{
    /// <summary>
    ///     Represents the module in charge of adding panels related to news.
    /// </summary>
    public sealed class NewsActivityModule : IModule
    {
        private readonly IUnityContainer m_container;

        /// <summary>
        ///     Initializes a new instance of the <see cref="NewsActivityModule" /> class.
        /// </summary>
        /// <param name="container">The dependency injection container.</param>
        public NewsActivityModule(IUnityContainer container)
        {
            // The child container holds this module's mappings, and IResolver is given a single
            // adapter instance within it.
            m_container = container.CreateChildContainer().RegisterSingleton<IResolver, UnityContainerAdapter>();
        }

        /// <inheritdoc />
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // IActivity, which NewsActivityViewModel takes in its constructor, is mapped to this
            // type on the next line.
            m_container.RegisterSingleton<NewsActivity>();
            m_container.RegisterType<IActivity, NewsActivity>();
            // The menu and toolbar use the generic view, and the main panel uses NewsActivityView.
            m_container.RegisterType<IView<MainMenuViewModel>, GenericView<MainMenuViewModel>>();
            m_container.RegisterType<IView<ToolBarViewModel>, GenericView<ToolBarViewModel>>();
            m_container.RegisterType<IView<NewsActivityViewModel>, NewsActivityView>();
        }

        /// <inheritdoc />
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Resolving the view model also builds its view, IActivity, menu, toolbar and newsfeed
            // view models, and injects the activity manager.
            var viewModel = m_container.Resolve<NewsActivityViewModel>();
            m_container.Resolve<IActivityManager>().RegisterActivity(viewModel);
            // The instance published here is the same object the registered view model holds, so
            // code outside the module can look up this activity by the name "News".
            m_container.Parent.RegisterInstance("News", viewModel.Activity);
        }
    }
}
