// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.ClosingDialog namespace; not the real code.
using System.Collections.Generic;
using Belnetor.Framework.WpfClient.Modules.AutoRecovery;

namespace Belnetor.Framework.WpfClient.Modules.ClosingDialog
{
    public interface IClosingDialogController
    {
        /// <summary>
        /// Asks whether to keep the open items for the next start; false cancels the closing.
        /// </summary>
        bool? ShowDialog(IReadOnlyCollection<IAutoSaveUser> autoSaveUsers, string itemDescription);
    }

    /// <summary>
    /// Dialogs are a host service: the stand-in shows none and answers as if dismissed.
    /// </summary>
    internal sealed class ClosingDialogController : IClosingDialogController
    {
        public bool? ShowDialog(IReadOnlyCollection<IAutoSaveUser> autoSaveUsers, string itemDescription)
        {
            return null;
        }
    }
}
