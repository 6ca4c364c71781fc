// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.WatchlistActivity namespace; not the real code.
using System.Threading.Tasks;
using Belnetor.Framework.Common;
using Belnetor.Framework.Settings2;
using Belnetor.Framework.Unity;
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Framework.WpfClient.Documents;
using Belnetor.Framework.WpfClient.Modules.WatchlistActivity.ViewModels;
using Prism.Ioc;
using Prism.Modularity;
using Unity;

namespace Belnetor.Framework.WpfClient.Modules.WatchlistActivity
{
    public interface IMainMenuViewModel
    {
        object View { get; }
    }

    public interface IToolBarViewModel
    {
        object View { get; }
    }

    /// <summary>
    /// The watchlist activity; its view model is handed to it once the module has created both.
    /// </summary>
    public sealed class Activity : ActivityBase
    {
        public Activity(IResolver resolver)
            : base(resolver, "Watchlist", null)
        {
        }

        /// <summary>
        /// Binds the activity to its view model; the stand-in's activity shows no watchlists.
        /// </summary>
        public void Initialize(IActivityViewModel viewModel)
        {
        }
    }

    /// <summary>
    /// Opens a watchlist file; the stand-in's watchlist activity shows no watchlists.
    /// </summary>
    public sealed class OpenWatchlistAction
    {
        public void Open(Mri watchlistFile)
        {
        }
    }

    public interface ICreateWatchlistItemController
    {
        /// <summary>
        /// Lets the user create a watchlist for the document; null when the dialog is dismissed.
        /// </summary>
        Task<Mri> ShowDialog(IDataFileDocument document);
    }

    /// <summary>
    /// Dialogs are a host service: the stand-in shows none and answers as if dismissed.
    /// </summary>
    internal sealed class CreateWatchlistItemController : ICreateWatchlistItemController
    {
        public Task<Mri> ShowDialog(IDataFileDocument document)
        {
            return Task.FromResult<Mri>(null);
        }
    }

    /// <summary>
    /// Registers the watchlist activity in a child container of its own.
    /// </summary>
    public abstract class WatchlistActivityModuleBase : IModule
    {
        protected WatchlistActivityModuleBase(IUnityContainer container, ISettingsRepository settingsRepository, IApplicationInformation applicationInformation)
        {
            Container = container.CreateChildContainer();
            Container.RegisterSingleton<IResolver, UnityContainerAdapter>();
        }

        protected IUnityContainer Container { get; }

        public virtual void RegisterTypes(IContainerRegistry containerRegistry)
        {
            Container.RegisterSingleton<Activity>();
            Container.RegisterType<IActivity, Activity>();
            Container.RegisterType<WatchlistActivityViewModel>();
        }

        public abstract void OnInitialized(IContainerProvider containerProvider);
    }
}
