/*
 * Main viewer window. When it is activated after initialization has completed, it looks up the
 * modal dialog host once and asks it to activate any open dialog. A debug command handler counts
 * each use before showing the debug menu.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Belnetor.Framework.Common.Logging;
using Belnetor.Framework.Services.Events;
using Belnetor.Framework.UsageStatistics;
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Controls;

namespace Belnetor.Viewer;

/// <summary>
/// Interaction logic for Shell.xaml
/// </summary>
public partial class Shell : ClientShellWindow<ShellViewModel, IShellView>, IShellView
{
    #region Fields

    /// <summary>
    /// Resolved lazily on the first activation after initialization, then reused.
    /// </summary>
    IModalDialogHost m_dialogHost;

    #endregion

    #region Constructors and Destructors

    public Shell(ILogger logger, IEventAgency eventAgency, IResetManager resetManager)
        : base(logger, eventAgency, resetManager)
    {
        this.InitializeComponent();
    }

    #endregion

    protected override void OnActivated(EventArgs e)
    {
        if (ResetManager.IsInitializationCompleted)
        {
            if (m_dialogHost == null)
            {
                m_dialogHost = Model.Resolver.Resolve<IModalDialogHost>();
            }
            m_dialogHost.ActivateIfAny();
        }
        base.OnActivated(e);
    }

    void SpecialDebugAction(object sender, ExecutedRoutedEventArgs e)
    {
        Model.Resolver.Resolve<IUsageCounter>().Increment("Viewer.DebugMenu");
        this.ShowDebugMenu();
    }
}
