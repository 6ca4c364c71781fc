// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.Watchlist.Service namespace; not the real code.
namespace Belnetor.Framework.WpfClient.Modules.Watchlist.Service
{
    /// <summary>
    /// Gathers the actions of the watchlists; the stand-in's watchlist server sends none.
    /// </summary>
    public sealed class WatchlistActionsAggregator
    {
    }

    /// <summary>
    /// Carries out the actions of watchlist alerts; the stand-in's watchlist server sends none.
    /// </summary>
    public sealed class WatchlistAlertActionsController
    {
    }

    public interface IInternalWatchlistAlerts
    {
    }

    public interface IInternalWatchlistAlertsHandler
    {
    }

    /// <summary>
    /// The alerts of the user's watchlists; the stand-in's watchlist server sends none.
    /// </summary>
    public sealed class InternalWatchlistAlerts : IInternalWatchlistAlerts, IInternalWatchlistAlertsHandler
    {
    }
}
