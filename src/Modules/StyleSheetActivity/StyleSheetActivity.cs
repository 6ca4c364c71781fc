using System.Linq;
using Belnetor.Framework;
using Belnetor.Framework.Browse.Actions;
using Belnetor.Framework.Common;
using Belnetor.Framework.UsageStatistics;
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Framework.WpfClient.Documents;
using Belnetor.Framework.WpfClient.Infrastructure;
using Belnetor.Framework.WpfClient.Modules.StandardCommands;
using Belnetor.Framework.WpfClient.Modules.StyleSheet;
using Belnetor.Framework.WpfClient.Utilities;
using Belnetor.Framework.WpfClient.ViewModels;
using Belnetor.Viewer.Activities;
using Belnetor.Viewer.Modules.CommandBar;
using Belnetor.Viewer.Modules.StyleSheetActivity.ViewModels;

namespace Belnetor.Viewer.Modules.StyleSheetActivity
{
  /// <summary>
  /// StyleSheetActivity
  /// </summary>
  public sealed class StyleSheetActivity : StyleSheetActivityBase, ICommandBarContext
  {
    /// <summary>
    /// Constructs a new instance of this class.
    /// </summary>
    /// <param name="resolver">Resolver used for setting up activity.</param>
    /// <param name="actionSource">ActionSource used for setting up menu and toolbar.</param>
    /// <param name="documentCollection">DocumentCollection used for retrieving view models.</param>
    /// <param name="showHelpTopic">Used to show view specific topics from help.</param>
    /// <param name="usageCounter">The usage counter used to track usage statistics</param>
    /// <param name="errorSink">For reporting errors</param>
    /// <param name="commandBarService">For updating the toolbar display</param>
    /// <param name="progressTrackerController">Used to track progress</param>
    /// <param name="styleSheetState">The state of the style settings</param>
    public StyleSheetActivity(
      IResolver resolver,
      IActionSource actionSource,
      IDocumentCollection documentCollection,
      IShowHelpTopic showHelpTopic,
      IUsageCounter usageCounter,
      IErrorSink errorSink,
      ICommandBarService commandBarService,
      IProgressTrackerController progressTrackerController,
      IStyleSheetState styleSheetState,
      IMostRecentlyUsedStyleSheetService styleSheetMru,
      IStyleSheetController controller)
      : base(resolver, actionSource, documentCollection, showHelpTopic, usageCounter, errorSink, commandBarService, progressTrackerController, styleSheetState, styleSheetMru, controller)
    { }


    /// <summary>
    /// Fixed root handed to the base class; the trailing dot is part of the value.
    /// </summary>
    protected override string CounterRoot => "Viewer.";

    /// <summary>
    /// The activity manager is resolved at call time because the constructor does not take it; it
    /// activates this instance.
    /// </summary>
    protected override void Activate()
    {
      Resolver.Resolve<IActivityManager>().Activate(this);
    }

    public override object CreateMenu()
    {
      // Returns the view object, not the view model; whether a new view model is built on each
      // call depends on how MainMenuViewModel is registered.
      return Resolver.Resolve<MainMenuViewModel>().View;
    }

    public override object CreateToolBar()
    {
      // As with the menu, only the view is returned, resolved from the container on each call.
      return Resolver.Resolve<ToolBarViewModel>().View;
    }
  }
}
