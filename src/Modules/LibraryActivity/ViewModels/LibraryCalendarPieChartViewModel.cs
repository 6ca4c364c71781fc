/*
 * Enables the EditExpression command on a Library calendar pie chart by registering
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
using Belnetor.Framework.WpfClient.Documents;
using Belnetor.Framework.WpfClient.PieChart;

namespace Belnetor.Viewer.Modules.LibraryActivity.ViewModels
{
    /// <summary>
    /// This is used in the Library activity.
    /// </summary>
    public sealed class LibraryCalendarPieChartViewModel : CalendarPieChartViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LibraryCalendarPieChartViewModel"/> class.
        /// </summary>
        public LibraryCalendarPieChartViewModel(
            ILogger logger,
            IErrorSink errorSink,
            PieChartViewPropertiesDependencies dependencies,
            PieChartViewModelDependencies viewModelDependencies) : base(logger, errorSink, dependencies, viewModelDependencies)
        {
            AddHandler(CommonCommands.EditExpression, ExecuteEditDynamicText, CanExecuteEditDynamicText);
        }

        private bool CanExecuteEditDynamicText(object value)
        {
            // Without a command parameter, the first selected slice value is used; with no
            // selection, value stays null and the command is disabled.
            value = value ?? SelectedValues.FirstOrDefault();
            // A source yields its EditableItem; otherwise the value is cast directly, and anything
            // else gives null.
            var item = (value as IEditableDynamicTextItemSource)?.EditableItem ?? value as IEditableDynamicTextItem;
            // True only for a found item whose ExpressionContext implements
            // IExpressionContextData.
            return item?.ExpressionContext is IExpressionContextData;
        }
    }
}
