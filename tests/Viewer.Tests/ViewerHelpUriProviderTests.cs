using System;
using System.Collections.Generic;
using Belnetor.Framework;
using Belnetor.Framework.Analytics.AutomaticUpdates;
using Belnetor.Framework.Settings2;
using Belnetor.Framework.WpfClient.Infrastructure;
using Belnetor.Framework.WpfClient.Settings;
using Unity;
using Unity.Injection;
using Xunit;

namespace Belnetor.Viewer.Tests
{
    public sealed class ViewerHelpUriProviderTests
    {
        /// <summary>
        /// The help provider as the bootstrapper registers it, with the server's help address set.
        /// </summary>
        private static IHelpUriProvider CreateProvider(string helpBaseUrl)
        {
            var container = new UnityContainer();
            container.RegisterType<IWindowsInstallerProductInformation, DummyWindowsInstallerProductInformation>(
                new InjectionConstructor("QuanovelViewer", false, new Version(1, 2, 3, 4), string.Empty, string.Empty));
            container.RegisterType<IApplicationInformation, ApplicationInformation>();
            // The metadata dictionary supplies HelpBaseUrl; the settings source is keyed by the
            // test class name.
            container.RegisterInstance<IServerUrlConfiguration>(new ServerUrlConfiguration(null, null,
                new SettingsMetadata(typeof(ServerUrlConfiguration), new Dictionary<string, object> { { "HelpBaseUrl", helpBaseUrl } }),
                new RegistrySettingsSource(nameof(ViewerHelpUriProviderTests))));
            container.RegisterSingleton<IHelpUriProvider, ViewerHelpUriProvider>();
            return container.Resolve<IHelpUriProvider>();
        }

        [Fact]
        public void UrisAreMadeFromTheHelpBaseUrlWithTheViewerFolderTheVersionAndTheTopic()
        {
            var provider = CreateProvider("https://help.localhost/{0}/{1}/{2}.html");

            Assert.Equal(new Uri("https://help.localhost/viewer/1.2.3.4/libraryactivity.html"), provider.ConstructUri("libraryactivity"));
        }
    }
}
