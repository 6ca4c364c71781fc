// Stand-in for the framework's Belnetor.Framework.WpfClient.BarChart namespace; not the real code.
using Belnetor.Framework.Common;
using Belnetor.Framework.Common.Logging;
using Belnetor.Framework.WpfClient.Infrastructure;
using Belnetor.Framework.WpfClient.ViewModels;

namespace Belnetor.Framework.WpfClient.BarChart
{
    public sealed class BarChartViewPropertiesDependencies
    {
        public BarChartViewPropertiesDependencies(ICommandBarService commandBarService)
        {
            CommandBarService = commandBarService;
        }

        public ICommandBarService CommandBarService { get; }
    }

    public sealed class BarChartViewModelDependencies
    {
    }

    public abstract class CalendarBarChartViewModel : AnalysisViewModelBase
    {
        protected CalendarBarChartViewModel(ILogger logger, IErrorSink errorSink, BarChartViewPropertiesDependencies dependencies, BarChartViewModelDependencies viewModelDependencies)
            : base(dependencies.CommandBarService)
        {
        }
    }
}
