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
    /// The recently used files kept on the storage server; the stand-in reaches none.
    /// </summary>
    internal sealed class MruDocumentManager : IMruDocumentManager
    {
        public void RemoveFromRecentlyUsedFiles(IEnumerable<Mri> files)
        {
        }
    }
}
