// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.StyleSheet namespace; not the real code.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Belnetor.Framework.AnalyticsProperties;
using Belnetor.Framework.AnalyticsProperties.Stylesheet;
using Belnetor.Framework.Browse.Actions;
using Belnetor.Framework.Common;
using Belnetor.Framework.Common.Logging;
using Belnetor.Framework.UsageStatistics;
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Framework.WpfClient.BarChart;
using Belnetor.Framework.WpfClient.Chart;
using Belnetor.Framework.WpfClient.Controls;
using Belnetor.Framework.WpfClient.Documents;
using Belnetor.Framework.WpfClient.Infrastructure;
using Belnetor.Framework.WpfClient.PieChart;
using Belnetor.Framework.WpfClient.ViewModels;
using Belnetor.Framework.WpfClient.ViewModels.StyleSheet;

namespace Belnetor.Framework.WpfClient.Modules.StyleSheet
{
    public interface IStyleSheetController
    {
        void Apply(Mri styleSheet, IEnumerable<DataDocumentBase> documents);
    }

    /// <summary>
    /// Applies a style sheet to documents: the stand-in analytics engine records it on each
    /// manuscript. The style sheet then goes first in the recently used ones.
    /// </summary>
    internal sealed class StyleSheetController : IStyleSheetController
    {
        private readonly IMostRecentlyUsedStyleSheetService m_mostRecentlyUsed;

        public StyleSheetController(IMostRecentlyUsedStyleSheetService mostRecentlyUsed)
        {
            m_mostRecentlyUsed = mostRecentlyUsed;
        }

        public void Apply(Mri styleSheet, IEnumerable<DataDocumentBase> documents)
        {
            foreach (var document in documents)
            {
                document.ManuscriptData.ApplyStyleSheet(styleSheet);
            }
            m_mostRecentlyUsed.Add(styleSheet);
        }
    }

    public interface IStyleSheetState
    {
    }

    internal sealed class StyleSheetState : IStyleSheetState
    {
    }

    public interface IMostRecentlyUsedStyleSheetService
    {
        IEnumerable<ValueDescription<Mri, string>> StyleSheets { get; }

        void Add(Mri styleSheet);
    }

    /// <summary>
    /// The style sheets used last, newest first: each described by its name, with its path as
    /// data. The list raises its changes.
    /// </summary>
    internal sealed class MostRecentlyUsedStyleSheetService : IMostRecentlyUsedStyleSheetService
    {
        private readonly ObservableCollection<ValueDescription<Mri, string>> m_styleSheets = new ObservableCollection<ValueDescription<Mri, string>>();

        public IEnumerable<ValueDescription<Mri, string>> StyleSheets => m_styleSheets;

        public void Add(Mri styleSheet)
        {
            m_styleSheets.Remove(m_styleSheets.FirstOrDefault(entry => entry.Value.Equals(styleSheet)));
            m_styleSheets.Insert(0, new ValueDescription<Mri, string>(styleSheet, styleSheet.FileNameWithoutExtension, styleSheet.ToString()));
        }
    }

    /// <summary>
    /// The documents that a style sheet can be applied to as well.
    /// </summary>
    public abstract class ListDataDocumentsBase
    {
        public abstract List<DataDocumentBase> ProvideOtherDocsToApplyStyles(IManuscriptViewModel exceptMe);
    }

    /// <summary>
    /// The style sheet editor: each new style sheet opens as a document of its own. It shows its
    /// help and closes its documents.
    /// </summary>
    public abstract class StyleSheetActivityBase : DocumentActivityBase
    {
        protected StyleSheetActivityBase(IResolver resolver, IActionSource actionSource, IDocumentCollection documentCollection, IShowHelpTopic showHelpTopic, IUsageCounter usageCounter,
                                         IErrorSink errorSink, ICommandBarService commandBarService, IProgressTrackerController progressTrackerController, IStyleSheetState styleSheetState,
                                         IMostRecentlyUsedStyleSheetService styleSheetMru, IStyleSheetController controller)
            : base(resolver, "Style sheet", null, documentCollection, commandBarService)
        {
            UsageCounter = usageCounter;
            AddHandler(ApplicationCommands.Help, _ => showHelpTopic.Show("stylesheetactivity"));
            AddHandler(CommonCommands.CloseDocument, document => Close((IDocument)(document ?? ActiveDocument)), document => (document ?? ActiveDocument) != null);
        }

        /// <summary>
        /// The start of the names under which this activity counts its usage.
        /// </summary>
        protected abstract string CounterRoot { get; }

        protected IUsageCounter UsageCounter { get; }

        protected abstract void Activate();

        public virtual object CreateMenu()
        {
            return null;
        }

        public virtual object CreateToolBar()
        {
            return null;
        }

        private void Close(IDocument document)
        {
            Documents.Remove(document);
            document.Dispose();
        }

        public Task CreateNew(AnalysisStyleSheetSource source)
        {
            var document = Resolver.Resolve<IDocumentFactory>().Create<StyleSheetDocument>();
            document.Load(source.AnalysisName);
            Documents.Add(document);
            Documents.ActiveDocument = document;
            UsageCounter.Increment(CounterRoot + "StyleSheet.CreateNew");
            Activate();
            return Task.CompletedTask;
        }
    }

    public sealed class StyleSheetDocumentView : GenericView<StyleSheetDocumentViewModel>
    {
    }

    public sealed class StyleSheetCalendarChartViewModel : CalendarChartViewModel
    {
        public StyleSheetCalendarChartViewModel(ILogger logger, IErrorSink errorSink, ChartViewPropertiesDependencies baseDependencies, CalendarScatterChartViewModelDependencies dependencies)
            : base(logger, errorSink, baseDependencies, dependencies)
        {
        }
    }

    public sealed class StyleSheetScatterChartViewModel : ScatterChartViewModel
    {
        public StyleSheetScatterChartViewModel(ILogger logger, IErrorSink errorSink, ChartViewPropertiesDependencies baseDependencies, CalendarScatterChartViewModelDependencies dependencies)
            : base(logger, errorSink, baseDependencies, dependencies)
        {
        }
    }

    public sealed class StyleSheetCalendarBarChartViewModel : CalendarBarChartViewModel
    {
        public StyleSheetCalendarBarChartViewModel(ILogger logger, IErrorSink errorSink, BarChartViewPropertiesDependencies dependencies, BarChartViewModelDependencies viewModelDependencies)
            : base(logger, errorSink, dependencies, viewModelDependencies)
        {
        }
    }

    public sealed class StyleSheetCalendarPieChartViewModel : CalendarPieChartViewModel
    {
        public StyleSheetCalendarPieChartViewModel(ILogger logger, IErrorSink errorSink, PieChartViewPropertiesDependencies dependencies, PieChartViewModelDependencies viewModelDependencies)
            : base(logger, errorSink, dependencies, viewModelDependencies)
        {
        }
    }
}
