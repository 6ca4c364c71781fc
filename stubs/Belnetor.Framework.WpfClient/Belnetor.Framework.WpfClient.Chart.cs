// Stand-in for the framework's Belnetor.Framework.WpfClient.Chart namespace; not the real code.
using System;
using System.Collections.Generic;
using Belnetor.Framework.Common;
using Belnetor.Framework.Common.Logging;
using Belnetor.Framework.WpfClient.Infrastructure;
using Belnetor.Framework.WpfClient.ViewModels;

namespace Belnetor.Framework.WpfClient.Chart
{
    public interface IChartPermissions
    {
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
    /// A chart's view model. Its command bars end with the properties bar. Its annotation tools
    /// come from the renderer, which the stand-in has only as plain entries.
    /// </summary>
    public abstract class ChartViewModelBase : AnalysisViewModelBase
    {
        private readonly PropertiesCommandBar m_propertiesCommandBar = new PropertiesCommandBar();

        protected ChartViewModelBase(ILogger logger, IErrorSink errorSink, ChartViewPropertiesDependencies baseDependencies, CalendarScatterChartViewModelDependencies dependencies)
            : base(baseDependencies.CommandBarService)
        {
        }

        public virtual IEnumerable<OrnamentToolInformation> AnnotationTools => new[] { new OrnamentToolInformation(), new OrnamentToolInformation(), new OrnamentToolInformation() };

        protected override void GetCommandBarsOverride(IList<ICommandBar> commandBars)
        {
            base.GetCommandBarsOverride(commandBars);
            commandBars.Add(m_propertiesCommandBar);
        }

        /// <summary>
        /// The command may run; the expression editor it opens is host UI.
        /// </summary>
        protected bool CanExecuteEditDynamicText(object value)
        {
            return true;
        }

        private sealed class PropertiesCommandBar : ICommandBar
        {
            public Guid Identifier { get; } = Guid.NewGuid();

            public string CommandGroup => "PresentationBar";

            public string Description => "Properties";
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
