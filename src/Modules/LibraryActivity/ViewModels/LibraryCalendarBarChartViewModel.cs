/*
 * Enables the EditExpression command on a Library calendar bar chart by registering
 * ExecuteEditDynamicText with a can-execute check that resolves the parameter or selection to an
 * editable dynamic text item.
 */
using System.Linq;
using Belnetor.Framework;
using Belnetor.Framework.AnalyticsProperties;
using Belnetor.Framework.Analytics.DynamicText;
using Belnetor.Framework.Common;
using Belnetor.Framework.Common.Logging;
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.BarChart;
using Belnetor.Framework.WpfClient.Documents;

namespace Belnetor.Viewer.Modules.LibraryActivity.ViewModels
{
    /// <summary>
    /// This is used in the Library activity.
    /// </summary>
    public sealed class LibraryCalendarBarChartViewModel : CalendarBarChartViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LibraryCalendarBarChartViewModel"/> class.
        /// </summary>
        public LibraryCalendarBarChartViewModel(
            ILogger logger,
            IErrorSink errorSink,
            BarChartViewPropertiesDependencies dependencies,
            BarChartViewModelDependencies viewModelDependencies) : base(logger, errorSink, dependencies, viewModelDependencies)
        {
            AddHandler(CommonCommands.EditExpression, ExecuteEditDynamicText, CanExecuteEditDynamicText);
        }

        private bool CanExecuteEditDynamicText(object value)
        {
            // A null parameter falls back to the first selected value, which is null when nothing
            // is selected.
            value = value ?? SelectedValues.FirstOrDefault();
            // Unwraps a source to its EditableItem; if that is null, or the value is not a source,
            // the value itself is tried as the item.
            var item = (value as IEditableDynamicTextItemSource)?.EditableItem ?? value as IEditableDynamicTextItem;
            // False when no item was found or its ExpressionContext is not IExpressionContextData.
            return item?.ExpressionContext is IExpressionContextData;
        }
    }
}
