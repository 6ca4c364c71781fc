/*
 * Gives the document browser a default folder for each index. Index 0 is a fixed library filestore
 * Mri, 1 is the MRU root and 2 is the notifications root. Any other index, including negative
 * ones, gives null.
 */
using Belnetor.Framework.Common;
using Belnetor.Framework.WpfClient.Modules.DocumentBrowser.ViewModels;

namespace Belnetor.Viewer.Modules.LibraryActivity
{
	public class ViewerDocumentBrowserDefaultFolders : IDocumentBrowserDefaultFolders
	{
		public Mri? GetDefaultForIndex(int index)
		{
			switch (index)
			{
				case 0: return new Mri("quanovel://remotelibraryfilestore/library/filestore/");
				case 1: return MruRootViewModel.StaticPath;
				case 2: return NotificationsViewModel.StaticPath;
				default: return null;
			}
		}
	}
}
