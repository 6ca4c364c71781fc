/*
 * Watchlist main-menu view model that sets itself as its view's model and hands that view out
 * through IMainMenuViewModel.
 */
using Belnetor.Framework;
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Framework.WpfClient.Modules.WatchlistActivity;
using Belnetor.Framework.WpfClient.ViewModels;
using Belnetor.Viewer.Activities;

namespace Belnetor.Viewer.Modules.WatchlistActivity.ViewModels
{
  /// <summary>
  /// The main menu view model.
  /// </summary>
  public sealed class MainMenuViewModel : MainMenuViewModelBase<IView<MainMenuViewModel>>, IMainMenuViewModel
  {
    public MainMenuViewModel(IView<MainMenuViewModel> view, IMainViewProperties mainViewProperties, IResolver resolver)
      : base(view, resolver, mainViewProperties)
    {
      view.Model = this;
    }

    /// <summary>
    /// The explicit implementation returns the base View, typed as object for callers of the
    /// interface.
    /// </summary>
    object IMainMenuViewModel.View => View;
  }
}
