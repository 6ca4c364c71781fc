using System.Collections.Generic;
using System.Linq;
using Belnetor.Framework.AnalyticsProperties;
using Belnetor.Framework.Common;
using Belnetor.Framework.Common.Logging;
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Chart;
using Belnetor.Framework.WpfClient.Documents;
using Belnetor.Framework.WpfClient.Infrastructure;
using Belnetor.Framework.WpfClient.ViewModels;

namespace Belnetor.Viewer.Modules.LibraryActivity.ViewModels
{
    /// <summary>
    /// This is used in the Library activity.
    /// </summary>
    public sealed class LibraryCalendarChartViewModel : CalendarChartViewModel
    {
        /// <summary>
        /// Created once in the constructor and inserted each time the command bars are gathered.
        /// </summary>
        private readonly ChartAnnotationsCommandBar m_annotationCommandBar;

        /// <summary>
        /// Initializes a new instance of the <see cref="LibraryCalendarChartViewModel" /> class.
        /// </summary>
        public LibraryCalendarChartViewModel(
            ILogger logger,
            IErrorSink errorSink,
            ChartViewPropertiesDependencies baseDependencies,
            CalendarScatterChartViewModelDependencies dependencies) : base(logger, errorSink, baseDependencies, dependencies)
        {
            AddHandler(CommonCommands.EditExpression, ExecuteEditDynamicText, CanExecuteEditDynamicText);

            m_annotationCommandBar = new ChartAnnotationsCommandBar { Properties = this };
            // Only the first two base annotation tools are offered, and the override below returns
            // this stored sequence. Take is deferred, so the base sequence captured here is
            // re-read on each enumeration.
            AnnotationTools = base.AnnotationTools.Take(2);
        }

        /// <summary>
        /// Gets the analysis view model capabilities for this chart.
        /// </summary>
        public override AnalysisViewModelCapabilities Capabilities => base.Capabilities | AnalysisViewModelCapabilities.EditExpression;

        /// <summary>
        /// Shows the properties of the selected element. In the Library, there is no ApplyProperties command, so
        /// the PresentationBar must be forcibly activated to show the Properties tab.
        /// </summary>
        public override void ShowPropertiesForSelectedElement()
        {
            base.ShowPropertiesForSelectedElement();

            // This runs after the base call, so the Properties tab is shown for the element the
            // base just selected.
            CommandBarService.ActivateCommandBarGroup("PresentationBar");
        }

        /// <summary>
        /// Inserts annotations before the properties.
        /// </summary>
        protected override void GetCommandBarsOverride(IList<ICommandBar> commandBars)
        {
            base.GetCommandBarsOverride(commandBars);

            // This places annotations just before the last bar, the properties bar. It assumes the
            // base added at least one bar: an empty list gives index -1 and Insert throws.
            commandBars.Insert(commandBars.Count - 1, m_annotationCommandBar);
        }

        /// <summary>
        /// Gets the annotation tools.
        /// </summary>
        public override IEnumerable<OrnamentToolInformation> AnnotationTools { get; }
    }
}
