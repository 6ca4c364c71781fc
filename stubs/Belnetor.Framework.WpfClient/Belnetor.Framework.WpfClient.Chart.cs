// Stand-in for the framework's Belnetor.Framework.WpfClient.Chart namespace; not the real code.
using System;
using System.Collections.Generic;
using System.Linq;
using Belnetor.Framework.Analytics.DynamicText;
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
    /// come from the renderer, which the stand-in leaves out, so it has none.
    /// </summary>
    public abstract class ChartViewModelBase : AnalysisViewModelBase
    {
        private readonly PropertiesCommandBar m_propertiesCommandBar = new PropertiesCommandBar();

        protected ChartViewModelBase(ILogger logger, IErrorSink errorSink, ChartViewPropertiesDependencies baseDependencies, CalendarScatterChartViewModelDependencies dependencies)
            : base(baseDependencies.CommandBarService)
        {
        }

        public virtual IEnumerable<OrnamentToolInformation> AnnotationTools => Array.Empty<OrnamentToolInformation>();

        protected override void GetCommandBarsOverride(IList<ICommandBar> commandBars)
        {
            base.GetCommandBarsOverride(commandBars);
            commandBars.Add(m_propertiesCommandBar);
        }

        /// <summary>
        /// The parameter, else the first selected value, must be an editable item.
        /// </summary>
        protected bool CanExecuteEditDynamicText(object value)
        {
            value = value ?? SelectedValues.FirstOrDefault();
            var item = (value as IEditableDynamicTextItemSource)?.EditableItem ?? value as IEditableDynamicTextItem;
            return item?.ExpressionContext is IExpressionContextData;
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
