// Stand-in for the framework's Belnetor.Framework.Analytics.AutomaticUpdates namespace; not the real code.
using System;
using System.Reflection;
using Belnetor.Framework.Settings2;

namespace Belnetor.Framework.Analytics.AutomaticUpdates
{
    public interface IWindowsInstallerProductInformation
    {
        Version Version { get; }
    }

    /// <summary>
    /// The product information of a build that no installer installed.
    /// </summary>
    public sealed class DummyWindowsInstallerProductInformation : IWindowsInstallerProductInformation
    {
        public DummyWindowsInstallerProductInformation(string productName, bool isInstalled, Version version, string installLocation, string productCode)
        {
            Version = version;
        }

        public Version Version { get; }
    }

    /// <summary>
    /// The product information that the installer wrote to the registry. The stand-in reads no
    /// registry and gives the version of the running program.
    /// </summary>
    public sealed class WindowsInstallerProductInformation : IWindowsInstallerProductInformation
    {
        public WindowsInstallerProductInformation(string productName, IRegistryAccessor registryAccessor)
        {
        }

        public Version Version => Assembly.GetEntryAssembly()?.GetName().Version;
    }

    /// <summary>
    /// An application installed by the Windows installer, known by its names and version.
    /// </summary>
    public abstract class WindowsInstallerApplication : IApplicationInformation
    {
        private readonly IWindowsInstallerProductInformation m_productInformation;

        protected WindowsInstallerApplication(IWindowsInstallerProductInformation productInformation, string applicationName, string applicationId, string helpName)
        {
            m_productInformation = productInformation;
        }

        public string ClientApplicationVersion => m_productInformation.Version.ToString();
    }
}
