using Belnetor.Framework.WpfClient.Infrastructure;

namespace Belnetor.Viewer.Modules.CommandBar
{
    /// <summary>
    /// Provides command bar management access.
    /// </summary>
    public interface ICommandBarManager
    {
        /// <summary>
        /// Notifies the command manager to refresh itself.
        /// </summary>
        /// <param name="restoreSelection">If selection should be restored to a previous known command bar.</param>
        public void NotifyRefresh(bool restoreSelection = false);
    }
}
