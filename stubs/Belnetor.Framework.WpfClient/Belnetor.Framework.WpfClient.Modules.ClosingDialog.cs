// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.ClosingDialog namespace; not the real code.
using System.Collections.Generic;
using System.Windows;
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
    /// Asks with an OK/Cancel message box; Cancel gives false.
    /// </summary>
    internal sealed class ClosingDialogController : IClosingDialogController
    {
        private readonly IMessageBoxFacade m_messageBox;

        public ClosingDialogController(IMessageBoxFacade messageBox)
        {
            m_messageBox = messageBox;
        }

        public bool? ShowDialog(IReadOnlyCollection<IAutoSaveUser> autoSaveUsers, string itemDescription)
        {
            return m_messageBox.ShowDialog($"The open items{(itemDescription == null ? string.Empty : " of the " + itemDescription)} are kept for the next start.", "Closing",
                                           MessageBoxButton.OKCancel, MessageBoxImage.Information) == MessageBoxResult.OK;
        }
    }
}
