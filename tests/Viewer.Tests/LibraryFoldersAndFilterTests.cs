/*
 * Checks two pieces of the viewer's library setup. The first is the document browser's default
 * folders by index: 0 is the library file-store Mri, 1 the MruRootViewModel path, 2 the
 * notifications path and 3 nothing. The second is the repository filter, which admits the library
 * and quanovel roots and turns notifications away.
 */
using Belnetor.Framework.Common;
using Belnetor.Framework.FileStorage;
using Belnetor.Framework.WpfClient.Modules.DocumentBrowser.ViewModels;
using Belnetor.Framework.WpfClient.Modules.FileStore.ViewModels;
using Belnetor.Viewer.Modules.LibraryActivity;
using Xunit;

namespace Belnetor.Viewer.Tests
{
    public sealed class LibraryFoldersAndFilterTests
    {
        private sealed record Directory(string RootDirectory) : IDirectoryItem
        {
            /// <summary>
            /// No capabilities, so the three filter cases differ only in RootDirectory.
            /// </summary>
            public DirectoryItemCapabilities Capabilities => DirectoryItemCapabilities.None;
        }

        [Fact]
        public void TheFirstThreeIndexesGiveTheDocumentBrowsersDefaultFolders()
        {
            IDocumentBrowserDefaultFolders folders = new ViewerDocumentBrowserDefaultFolders();

            Assert.Equal(new Mri("quanovel://remotelibraryfilestore/library/filestore/"), folders.GetDefaultForIndex(0));
            Assert.Equal(MruRootViewModel.StaticPath, folders.GetDefaultForIndex(1));
            Assert.Equal(NotificationsViewModel.StaticPath, folders.GetDefaultForIndex(2));
            Assert.Null(folders.GetDefaultForIndex(3));
        }

        [Fact]
        public void OnlyTheLibraryAndQuanovelRootsAreUsed()
        {
            IFileRepositoryFilter filter = new ViewerFileRepositoryFilter();

            Assert.True(filter.IsUsed(new Directory("library")));
            Assert.True(filter.IsUsed(new Directory("quanovel")));
            Assert.False(filter.IsUsed(new Directory("notifications")));
        }
    }
}
