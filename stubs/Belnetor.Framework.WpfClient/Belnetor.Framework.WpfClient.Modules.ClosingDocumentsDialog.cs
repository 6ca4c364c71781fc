// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.ClosingDocumentsDialog namespace; not the real code.
using System.Collections.Generic;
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
    /// Dialogs are a host service: the stand-in shows none and answers as if dismissed.
    /// </summary>
    internal sealed class ClosingDocumentsDialogController : IClosingDocumentsDialogController
    {
        public bool? ShowReadOnlyDialog(IEnumerable<DocumentHeaderInfo> documents)
        {
            return null;
        }
    }
}
