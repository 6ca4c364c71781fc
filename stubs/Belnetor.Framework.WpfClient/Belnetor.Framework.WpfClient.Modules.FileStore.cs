// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.FileStore namespace; not the real code.
using System.Collections.Generic;
using Belnetor.Framework.Common;
using Belnetor.Framework.FileStorage;

namespace Belnetor.Framework.WpfClient.Modules.FileStore
{
    public sealed class DialogFilter
    {
        public DialogFilter(string description, string extensions)
        {
        }
    }

    public interface IFileStoreController
    {
        /// <summary>
        /// Lets the user pick files to open; null when the dialog is dismissed.
        /// </summary>
        IReadOnlyCollection<Mri> ShowReadOnlyOpenDialog(string defaultExtension, DialogFilter filter);
    }

    /// <summary>
    /// Dialogs are a host service: the stand-in shows none and answers as if dismissed.
    /// </summary>
    internal sealed class FileStoreController : IFileStoreController
    {
        public IReadOnlyCollection<Mri> ShowReadOnlyOpenDialog(string defaultExtension, DialogFilter filter)
        {
            return null;
        }
    }

    public sealed class MoveOperation
    {
        public IList<Mri> SourceUriList { get; } = new List<Mri>();
    }

    public interface IClipboardAccessor
    {
        void SetText(string text);
    }

    internal sealed class ClipboardAccessor : IClipboardAccessor
    {
        public void SetText(string text)
        {
            System.Windows.Clipboard.SetText(text);
        }
    }

    public static class FileStoreClipboardManager
    {
        /// <summary>
        /// Puts the operation's sources on the clipboard, one path a line.
        /// </summary>
        public static void SetOperation(IClipboardAccessor clipboard, IStorageRepository storage, MoveOperation operation)
        {
            clipboard.SetText(string.Join("\n", operation.SourceUriList));
        }
    }
}
