using Belnetor.Framework.Analytics.AutomaticUpdates;

namespace Belnetor.Viewer;

/// <summary>
/// Represents information about the Viewer application.
/// </summary>
public sealed class ApplicationInformation : WindowsInstallerApplication
{
    #region Constants and Statics

    /// <summary>
    /// This name is passed to the installer base class together with the short identifiers "vapp"
    /// and "viewer".
    /// </summary>
    public const string ApplicationName = "Viewer";

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// See class overview for more information.
    /// </summary>
    public ApplicationInformation(IWindowsInstallerProductInformation windowsInstallerProductInformation)
        : base(windowsInstallerProductInformation, ApplicationName, "vapp", "viewer")
    {
    }

    #endregion
}
