/*
 * Builds the watchlist alerts root of the library tree. Its children are notification view models
 * that the factory creates, one per pair of watchlist item details and last alert text. The root
 * itself only holds expansion state and exposes the wrapped collection as its children.
 */
using System.Collections.Generic;
using System.Linq;
using Belnetor.Framework.Utilities;
using Belnetor.Framework.WpfClient.Collections;
using Belnetor.Framework.WpfClient.Modules.Watchlist;
using Belnetor.Framework.WpfClient.Modules.Watchlist.Service;
using Belnetor.Framework.WpfClient.ViewModels;

namespace Belnetor.Viewer.Modules.LibraryActivity.ViewModels
{
  public sealed class WatchlistAlertsRootViewModel : PropertyChangedBase, ITreeItem
  {
    private readonly WrappingObservableCollection<(IWatchlistItemDetails, string LastAlert), WatchlistAlertNotificationViewModel> m_alertWrapper;

    private bool                                                                                                                  m_isExpanded;

    #region Construction

    public WatchlistAlertsRootViewModel(WatchlistAlertNotificationViewModelFactory watchlistAlertNotificationViewModelFactory, IInternalWatchlistAlerts internalWatchlist)
    {
      // Items is copied with ToList, so the wrapped list holds the pairs present at construction
      // and later changes to Items do not reach it. Each pair goes through the factory's Create
      // method.
      m_alertWrapper = new WrappingObservableCollection<(IWatchlistItemDetails WatchlistDetails, string LastAlert), WatchlistAlertNotificationViewModel>(
        internalWatchlist.Items.ToList(), watchlistAlertNotificationViewModelFactory.Create);
    }

    #endregion

    #region Properties

    public static string                Name     => "Alerted watchlists";
    public IReadOnlyCollection<object>  Children => m_alertWrapper;

    public bool IsExpanded
    {
      get => m_isExpanded;

      set => UpdateProperty(ref m_isExpanded, value);
    }

    #endregion
  }
}
