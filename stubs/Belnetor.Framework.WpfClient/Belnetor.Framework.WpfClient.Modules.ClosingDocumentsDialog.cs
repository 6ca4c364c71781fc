// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.ClosingDocumentsDialog namespace; not the real code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Belnetor.Framework.WpfClient.ViewModels;

namespace Belnetor.Framework.WpfClient.Modules.ClosingDocumentsDialog
{
    public interface IClosingReadOnlyDocumentsSetting
    {
        bool WarnWhenClosingModifiedDocuments { get; }
    }

    internal sealed class ClosingReadOnlyDocumentsSetting : IClosingReadOnlyDocumentsSetting
    {
        public bool WarnWhenClosingModifiedDocuments => true;
    }

    public interface IClosingDocumentsDialogController
    {
        /// <summary>
        /// Asks whether the modified documents may close; null when the dialog is dismissed.
        /// </summary>
        bool? ShowReadOnlyDialog(IEnumerable<DocumentHeaderInfo> documents);
    }

    /// <summary>
    /// Asks with a Yes/No message box that names the documents.
    /// </summary>
    internal sealed class ClosingDocumentsDialogController : IClosingDocumentsDialogController
    {
        private readonly IMessageBoxFacade m_messageBox;

        public ClosingDocumentsDialogController(IMessageBoxFacade messageBox)
        {
            m_messageBox = messageBox;
        }

        public bool? ShowReadOnlyDialog(IEnumerable<DocumentHeaderInfo> documents)
        {
            var names = string.Join(Environment.NewLine, documents.Select(document => document.Name));
            return m_messageBox.ShowDialog($"These documents have changes that will be lost:{Environment.NewLine}{names}{Environment.NewLine}Close them?",
                                           "Close documents", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }
    }
}
