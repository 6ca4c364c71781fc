/*
 * Watchlist toolbar view model that sets itself as its view's model and exposes that view, as an
 * object, through the explicitly implemented IToolBarViewModel.View.
 */
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Modules.WatchlistActivity;
using Belnetor.Framework.WpfClient.ViewModels;

namespace Belnetor.Viewer.Modules.WatchlistActivity.ViewModels
{
  /// <summary>
  /// The tool bar view model.
  /// </summary>
  public sealed class ToolBarViewModel : ViewModel<IView<ToolBarViewModel>>, IToolBarViewModel
  {
    public ToolBarViewModel(IView<ToolBarViewModel> view) : base(view)
    {
      view.Model = this;
    }

    object IToolBarViewModel.View => View;
  }
}
