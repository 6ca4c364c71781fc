// Stand-in for the framework's Belnetor.Framework.WpfClient.PieChart namespace; not the real code.
using Belnetor.Framework.Common;
using Belnetor.Framework.Common.Logging;
using Belnetor.Framework.WpfClient.Infrastructure;
using Belnetor.Framework.WpfClient.ViewModels;

namespace Belnetor.Framework.WpfClient.PieChart
{
    public sealed class PieChartViewPropertiesDependencies
    {
        public PieChartViewPropertiesDependencies(ICommandBarService commandBarService)
        {
            CommandBarService = commandBarService;
        }

        public ICommandBarService CommandBarService { get; }
    }

    public sealed class PieChartViewModelDependencies
    {
    }

    public abstract class CalendarPieChartViewModel : AnalysisViewModelBase
    {
        protected CalendarPieChartViewModel(ILogger logger, IErrorSink errorSink, PieChartViewPropertiesDependencies dependencies, PieChartViewModelDependencies viewModelDependencies)
            : base(dependencies.CommandBarService)
        {
        }
    }
}
