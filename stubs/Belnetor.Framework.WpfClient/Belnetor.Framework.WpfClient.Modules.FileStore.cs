// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.FileStore namespace; not the real code.
using System.Collections.Generic;
using System.Linq;
using Belnetor.Framework.Common;
using Belnetor.Framework.FileStorage;
using Microsoft.Win32;

namespace Belnetor.Framework.WpfClient.Modules.FileStore
{
    /// <summary>
    /// The files a dialog offers: a description and extensions separated by ';'.
    /// </summary>
    public sealed class DialogFilter
    {
        private readonly string m_description;
        private readonly string m_extensions;

        public DialogFilter(string description, string extensions)
        {
            m_description = description;
            m_extensions = extensions;
        }

        /// <summary>
        /// The filter in the form of the file dialogs, e.g. "Documents|*.mbnd;*.mbndp".
        /// </summary>
        public override string ToString()
        {
            return m_description + "|" + string.Join(";", m_extensions.Split(';').Select(extension => "*" + extension));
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
    /// Picks local files with the system's open dialog.
    /// </summary>
    internal sealed class FileStoreController : IFileStoreController
    {
        public IReadOnlyCollection<Mri> ShowReadOnlyOpenDialog(string defaultExtension, DialogFilter filter)
        {
            var dialog = new OpenFileDialog { DefaultExt = defaultExtension, Filter = filter.ToString(), Multiselect = true };
            return dialog.ShowDialog() == true ? dialog.FileNames.Select(file => new Mri(file)).ToList() : null;
        }
    }

    public sealed class CopyOperation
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
        public static void SetOperation(IClipboardAccessor clipboard, IStorageRepository storage, CopyOperation operation)
        {
            clipboard.SetText(string.Join("\n", operation.SourceUriList));
        }
    }
}
