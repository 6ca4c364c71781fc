// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.MruBrowser namespace; not the real code.
using System.Collections.Generic;
using Belnetor.Framework.Common;

namespace Belnetor.Framework.WpfClient.Modules.MruBrowser
{
    public interface IMruDocumentManager
    {
        void RemoveFromRecentlyUsedFiles(IEnumerable<Mri> files);
    }

    /// <summary>
    /// Removes files from the recently used files that the library menu shows.
    /// </summary>
    internal sealed class MruDocumentManager : IMruDocumentManager
    {
        private readonly IRecentFilesService m_recentFiles;

        public MruDocumentManager(IRecentFilesService recentFiles)
        {
            m_recentFiles = recentFiles;
        }

        public void RemoveFromRecentlyUsedFiles(IEnumerable<Mri> files)
        {
            m_recentFiles.Remove(files);
        }
    }
}
