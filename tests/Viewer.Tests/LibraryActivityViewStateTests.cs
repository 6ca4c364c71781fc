using System;
using System.IO;
using Belnetor.Framework.Settings2;
using Belnetor.Viewer.Modules.LibraryActivity;
using Xunit;

namespace Belnetor.Viewer.Tests
{
    public sealed class LibraryActivityViewStateTests
    {
        /// <summary>
        /// The panel layout as the library module registers it, over the settings kept for the key.
        /// </summary>
        private static ILibraryActivityViewState Create(string key)
        {
            return new LibraryActivityViewState(null, null, new SettingsMetadata(typeof(LibraryActivityViewState)), new RegistrySettingsSource(key));
        }

        [Fact]
        public void TheLayoutComesBackAfterARestart()
        {
            // A rooted key keeps the settings file in the temporary folder.
            var key = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var state = Create(key);
            state.FileWidth = 212.5;
            state.IsFileTreeCollapsed = true;
            state.SelectedTab = 1;

            var restarted = Create(key);

            Assert.Equal(212.5, restarted.FileWidth);
            Assert.True(restarted.IsFileTreeCollapsed);
            Assert.Equal(1, restarted.SelectedTab);
            Assert.False(restarted.IsAnalysisTreeCollapsed);
            File.Delete(key + ".xml");
        }
    }
}
