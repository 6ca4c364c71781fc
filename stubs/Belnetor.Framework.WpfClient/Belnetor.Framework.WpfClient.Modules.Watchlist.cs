// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.Watchlist namespace; not the real code.
namespace Belnetor.Framework.WpfClient.Modules.Watchlist
{
    public interface IWatchlistRepositoryService
    {
        /// <summary>
        /// The service follows the server's watchlists only while it is active.
        /// </summary>
        void SetActive(bool isActive);
    }

    internal sealed class WatchlistRepositoryService : IWatchlistRepositoryService
    {
        public void SetActive(bool isActive)
        {
        }
    }
}
