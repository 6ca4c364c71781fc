using System.Collections.Generic;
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
    public sealed class LibraryScatterChartViewModel : ScatterChartViewModel
    {
        private readonly ChartAnnotationsCommandBar m_chartAnnotationCommandBar;

        /// <summary>
        /// Initializes a new instance of the <see cref="LibraryScatterChartViewModel"/> class.
        /// </summary>
        public LibraryScatterChartViewModel(
            ILogger logger,
            IErrorSink errorSink,
            ChartViewPropertiesDependencies baseDependencies,
            CalendarScatterChartViewModelDependencies dependencies) : base(logger, errorSink, baseDependencies, dependencies)
        {
            m_chartAnnotationCommandBar = new ChartAnnotationsCommandBar { Properties = this };

            AddHandler(CommonCommands.EditExpression, ExecuteEditDynamicText, CanExecuteEditDynamicText);
        }

        /// <summary>
        /// Gets the analysis view model capabilities for this chart.
        /// </summary>
        public override AnalysisViewModelCapabilities Capabilities => base.Capabilities | AnalysisViewModelCapabilities.EditExpression;

        /// <summary>
        /// Inserts annotations before the properties.
        /// </summary>
        protected override void GetCommandBarsOverride(IList<ICommandBar> commandBars)
        {
            base.GetCommandBarsOverride(commandBars);

            commandBars.Insert(commandBars.Count - 1, m_chartAnnotationCommandBar);
        }

        /// <summary>
        /// Shows the properties of the selected element. In the Library, there is no ApplyProperties command, so
        /// the PresentationBar must be forcibly activated to show the Properties tab.
        /// </summary>
        public override void ShowPropertiesForSelectedElement()
        {
            base.ShowPropertiesForSelectedElement();

            CommandBarService.ActivateCommandBarGroup("PresentationBar");
        }
    }
}
