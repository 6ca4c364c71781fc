// Stand-in for the framework's Belnetor.Framework.WpfClient.Chart namespace; not the real code.
using System;
using System.Collections.Generic;
using System.Linq;
using Belnetor.Framework.Common;
using Belnetor.Framework.Common.Logging;
using Belnetor.Framework.WpfClient.Infrastructure;
using Belnetor.Framework.WpfClient.ViewModels;

namespace Belnetor.Framework.WpfClient.Chart
{
    public interface IChartPermissions
    {
        bool IsReadOnly { get; }
    }

    public sealed class OrnamentToolInformation
    {
    }

    public sealed class ChartAnnotationsCommandBar : ICommandBar
    {
        public Guid Identifier { get; } = Guid.NewGuid();

        public string CommandGroup => "ChartBar";

        public string Description => "Annotations";

        public object Properties { get; set; }
    }

    public sealed class ChartViewPropertiesDependencies
    {
        public ChartViewPropertiesDependencies(ICommandBarService commandBarService)
        {
            CommandBarService = commandBarService;
        }

        public ICommandBarService CommandBarService { get; }
    }

    public sealed class CalendarScatterChartViewModelDependencies
    {
    }

    /// <summary>
    /// A chart's view model. Its annotation tools come from the renderer, which the stand-in lacks.
    /// </summary>
    public abstract class ChartViewModelBase : AnalysisViewModelBase
    {
        protected ChartViewModelBase(ILogger logger, IErrorSink errorSink, ChartViewPropertiesDependencies baseDependencies, CalendarScatterChartViewModelDependencies dependencies)
            : base(baseDependencies.CommandBarService)
        {
        }

        public virtual IEnumerable<OrnamentToolInformation> AnnotationTools => Enumerable.Empty<OrnamentToolInformation>();

        /// <summary>
        /// The stand-in has no expression editor.
        /// </summary>
        protected bool CanExecuteEditDynamicText(object value)
        {
            return false;
        }
    }

    public abstract class CalendarChartViewModel : ChartViewModelBase
    {
        protected CalendarChartViewModel(ILogger logger, IErrorSink errorSink, ChartViewPropertiesDependencies baseDependencies, CalendarScatterChartViewModelDependencies dependencies)
            : base(logger, errorSink, baseDependencies, dependencies)
        {
        }
    }

    public abstract class ScatterChartViewModel : ChartViewModelBase
    {
        protected ScatterChartViewModel(ILogger logger, IErrorSink errorSink, ChartViewPropertiesDependencies baseDependencies, CalendarScatterChartViewModelDependencies dependencies)
            : base(logger, errorSink, baseDependencies, dependencies)
        {
        }
    }
}
