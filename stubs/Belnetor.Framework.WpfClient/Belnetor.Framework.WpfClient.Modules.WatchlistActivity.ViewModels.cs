// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.WatchlistActivity.ViewModels namespace; not the real code.
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Framework.WpfClient.ViewModels;

namespace Belnetor.Framework.WpfClient.Modules.WatchlistActivity.ViewModels
{
    public sealed class WatchlistActivityViewModel : IActivityViewModel, IHeaderInfoProvider<ExtendedHeader>
    {
        public WatchlistActivityViewModel(Activity activity, IMainMenuViewModel mainMenu, IToolBarViewModel toolBar)
        {
            Activity = activity;
            MainMenu = mainMenu.View;
            ToolBar = toolBar.View;
        }

        public IActivity Activity { get; }

        public object MainMenu { get; }

        public object ToolBar { get; }

        public ExtendedHeader HeaderInfo { get; } = new ExtendedHeader { Title = "Watchlist" };
    }
}
