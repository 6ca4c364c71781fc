/*
 * Treats a directory item as used only when its root directory exactly matches one of the two root
 * names. The comparison is ordinal and case-sensitive, so "Library" is rejected.
 */
using Belnetor.Framework.FileStorage;
using Belnetor.Framework.WpfClient.Modules.FileStore.ViewModels;

namespace Belnetor.Viewer.Modules.LibraryActivity
{
	public sealed class ViewerFileRepositoryFilter : IFileRepositoryFilter
	{
		private const string LibraryRootName = "library";
		private const string QuanovelRootName = "quanovel";

		bool IFileRepositoryFilter.IsUsed(IDirectoryItem item)
		{
			string directory = item.RootDirectory;
			return directory == LibraryRootName
				|| directory == QuanovelRootName;
		}
	}
}
