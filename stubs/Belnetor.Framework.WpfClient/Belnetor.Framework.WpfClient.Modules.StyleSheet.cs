// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.StyleSheet namespace; not the real code.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Xml.Linq;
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
using Belnetor.Framework.WpfClient.Modules.AutoRecovery;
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
    /// data. The list raises its changes. It is kept in a file under the local application data
    /// folder, one path a line: read when the service is made, written on each change.
    /// </summary>
    internal sealed class MostRecentlyUsedStyleSheetService : IMostRecentlyUsedStyleSheetService
    {
        private readonly ObservableCollection<ValueDescription<Mri, string>> m_styleSheets = new ObservableCollection<ValueDescription<Mri, string>>();
        private readonly string m_file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Quanovel Financial", "RecentStyleSheets.txt");

        public MostRecentlyUsedStyleSheetService()
        {
            if (File.Exists(m_file))
            {
                foreach (var line in Enumerable.Reverse(File.ReadAllLines(m_file)))
                {
                    Add(new Mri(line));
                }
            }
            m_styleSheets.CollectionChanged += (o, e) =>
            {
                Directory.CreateDirectory(Path.GetDirectoryName(m_file));
                File.WriteAllLines(m_file, m_styleSheets.Select(entry => entry.Value.ToString()));
            };
        }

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
    /// help and closes its documents, and tells its auto-recovery of each document opened and
    /// closed, so that the style sheets open at closing come back at the next start.
    /// </summary>
    public abstract class StyleSheetActivityBase : DocumentActivityBase, IAutoSaveUser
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
            GetAutoRecovery().DocumentClosed(document);
            document.Dispose();
        }

        public Task CreateNew(AnalysisStyleSheetSource source)
        {
            var document = Resolver.Resolve<IDocumentFactory>().Create<StyleSheetDocument>();
            document.Load(source.AnalysisName);
            Documents.Add(document);
            GetAutoRecovery().DocumentOpened(document, new AutoSaver(document, source.AnalysisName));
            Documents.ActiveDocument = document;
            UsageCounter.Increment(CounterRoot + "StyleSheet.CreateNew");
            Activate();
            return Task.CompletedTask;
        }

        public bool HasOpenItems => Documents.Count > 0;

        public string ItemDescription => "style sheets";

        public IAutoRecovery GetAutoRecovery()
        {
            return Resolver.Resolve<IAutoRecovery>();
        }

        /// <summary>
        /// Recreates each saved style sheet document with its analysis and name.
        /// </summary>
        public void OpenAutoSave(XDocument[] documents)
        {
            foreach (var saved in documents)
            {
                var analysisName = (string)saved.Root.Element(AutoSaveXmlInfo.XmlNamespace + "Analysis");
                var document = Resolver.Resolve<IDocumentFactory>().Create<StyleSheetDocument>();
                document.Load(analysisName);
                document.Name = (string)saved.Root.Element(AutoSaveXmlInfo.XmlNamespace + "Name");
                Documents.Add(document);
                GetAutoRecovery().DocumentOpened(document, new AutoSaver(document, analysisName));
                Documents.ActiveDocument = document;
            }
        }

        /// <summary>
        /// Writes a style sheet document's analysis and name, as OpenAutoSave reads them.
        /// </summary>
        private sealed class AutoSaver : IAutoSaver
        {
            private readonly IDocument m_document;
            private readonly string m_analysisName;

            public AutoSaver(IDocument document, string analysisName)
            {
                m_document = document;
                m_analysisName = analysisName;
            }

            public XDocument Generate()
            {
                return new XDocument(new XElement(AutoSaveXmlInfo.XmlNamespace + "document",
                    new XElement(AutoSaveXmlInfo.XmlNamespace + "Analysis", m_analysisName),
                    new XElement(AutoSaveXmlInfo.XmlNamespace + "Name", m_document.Name)));
            }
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
