/*
 * Sets up the viewer's WPF application object. The constructor configures client logging to
 * Viewer.err.log. One ClientApplication override builds a Bootstrapper from the command-line
 * handler, and the other opens the main shell for a set of links.
 */
using Belnetor.Framework.Analytics.AutomaticUpdates;
using Belnetor.Framework.Common;
using Belnetor.Framework.Communication;
using Belnetor.Framework.Communication.Cache;
using Belnetor.Framework.Communication.Download;
using Belnetor.Framework.Logging;
using Belnetor.Framework.Logging.Log4Net;
using Belnetor.Framework.Settings2;
using Belnetor.Framework.UsageStatistics;
using Belnetor.Framework.Utilities.Async;
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.ClientCommon;
using Belnetor.Framework.WpfClient.Controls;
using Belnetor.Framework.WpfClient.Modules.ExportChart;
using Belnetor.Viewer.Activities;
using System.Collections.Generic;

namespace Belnetor.Viewer;

/// <summary>
/// Main class for this application.
/// </summary>
public sealed partial class App : ClientApplication
{
    #region constructors and destructor

    public App()
    {
        // This runs in the constructor, so logging is set up before any instance override, such as
        // CreateBootstrapper, can be called.
        ApplicationLogging.ConfigureClientLogging("Viewer.err.log");
    }

    #endregion

    #region methods

    protected override IClientBootstrapper CreateBootstrapper(CommandLineHandler commandLineHandler)
    {
        return new Bootstrapper(commandLineHandler);
    }

    protected override void OpenShell(IReadOnlyCollection<Mri> links)
    {
        // Resolved at call time, so the container must already be configured; IActivityManager
        // maps to the ActivityManagerViewModel singleton registered in Bootstrapper.
        Resolver.Resolve<IActivityManager>().OpenShell(links);
    }

    #endregion
}
