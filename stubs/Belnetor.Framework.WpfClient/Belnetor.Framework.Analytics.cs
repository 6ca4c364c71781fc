// Stand-in for the framework's Belnetor.Framework.Analytics namespace; not the real code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Belnetor.Framework.Analytics.Document.ManuscriptDataModel;
using Belnetor.Framework.AnalyticsProperties;
using Belnetor.Framework.Common;
using Belnetor.Framework.Common.Analytics;
using Belnetor.Framework.Common.Entities;
using Belnetor.Framework.Common.Extensions;
using Belnetor.Framework.WpfClient.Modules.AutoRecovery;

namespace Belnetor.Framework.Analytics
{
    public sealed class AnalysisInformation
    {
        public string AnalysisName { get; set; }

        public AnalysisOutputCapabilities OutputCapabilities { get; set; }
    }

    public sealed class AnalysisNode
    {
        public Guid AnalysisId { get; set; }

        public AnalysisInformation AnalysisInformation { get; set; }

        public string ErrorMessage { get; set; }

        public IList<AnalysisNode> Children { get; } = new List<AnalysisNode>();
    }

    /// <summary>
    /// A document's manuscript. The analytics engine is a host service: the stand-in reads the
    /// analyses of its plain format (README) into the tree under a root node, and computes nothing.
    /// </summary>
    public sealed class ManuscriptDataModel
    {
        private IReadOnlyList<XElement> m_analyses;
        private bool m_isManuscriptDirty;

        public event EventHandler IsManuscriptDirtyChanged;

        public event EventHandler ManuscriptDataChanged;

        public event EventHandler CalculationsCompleted;

        public string DocumentName { get; set; }

        public bool IsManuscriptDirty
        {
            get => m_isManuscriptDirty;
            set
            {
                if (m_isManuscriptDirty != value)
                {
                    m_isManuscriptDirty = value;
                    IsManuscriptDirtyChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public bool IsCalculationDirty => false;

        public AnalysisNode AnalysisTreeRoot { get; private set; }

        /// <summary>
        /// The first presentable analysis, else empty.
        /// </summary>
        public Guid PrimaryAnalysisId => Analyses.FirstOrDefault(IsPresentable)?.AnalysisId ?? Guid.Empty;

        public IEnumerable<SeriesName> UsedSeriesNames => Enumerable.Empty<SeriesName>();

        /// <summary>
        /// Every analysis below the root, depth first; none before the first load.
        /// </summary>
        private IEnumerable<AnalysisNode> Analyses => AnalysisTreeRoot?.Children.SelectRecursive(node => node.Children) ?? Enumerable.Empty<AnalysisNode>();

        public void LoadFromData(ManuscriptLoadData data)
        {
            m_analyses = data?.Analyses ?? Array.Empty<XElement>();
            AnalysisTreeRoot = new AnalysisNode { AnalysisInformation = new AnalysisInformation() };
            AnalysisTreeRoot.Children.AddRange(m_analyses.Select(ToNode));
            ManuscriptDataChanged?.Invoke(this, EventArgs.Empty);
            CalculationsCompleted?.Invoke(this, EventArgs.Empty);
        }

        public bool Exists(Guid analysisId)
        {
            return Analyses.Any(node => node.AnalysisId == analysisId);
        }

        public AnalysisInformation GetAnalysisInformation(Guid analysisId)
        {
            return Analyses.FirstOrDefault(node => node.AnalysisId == analysisId)?.AnalysisInformation;
        }

        public AnalysisProperties GetAnalysisProperties(Guid analysisId)
        {
            return new AnalysisProperties(analysisId);
        }

        public bool TryFindBestPresentationAnalysisId(out Guid analysisId, out AnalysisInformation information)
        {
            analysisId = PrimaryAnalysisId;
            information = GetAnalysisInformation(analysisId);
            return information != null;
        }

        /// <summary>
        /// The analyses read last, as load data that LoadFromData takes back.
        /// </summary>
        internal ManuscriptLoadData Content => new ManuscriptLoadData { Analyses = m_analyses };

        /// <summary>
        /// Puts the given content and changed flag in place of the current ones and gives those
        /// back. The flag is set first, so that those who listen for the data change see it.
        /// </summary>
        internal (ManuscriptLoadData Content, bool IsDirty) Replace(ManuscriptLoadData content, bool isDirty)
        {
            var current = (Content, IsManuscriptDirty);
            IsManuscriptDirty = isDirty;
            LoadFromData(content);
            return current;
        }

        /// <summary>
        /// Marks the manuscript changed and tells of the change; the stand-in engine restyles
        /// nothing.
        /// </summary>
        public void ApplyStyleSheet(Mri styleSheet)
        {
            IsManuscriptDirty = true;
            ManuscriptDataChanged?.Invoke(this, EventArgs.Empty);
        }

        public IAutoSaveSnapshot GenerateSnapshot()
        {
            return new ContentSnapshot(m_analyses);
        }

        public Task CalculateUntilSettledAsync(object progress, CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }

        public Task CopyToWithoutTemplate(ManuscriptDataModel destination, bool resetDirtyFlagForDestination, bool copyUserModifiedSeries, CancellationToken cancellationToken)
        {
            destination.LoadFromData(new ManuscriptLoadData { Analyses = m_analyses });
            if (resetDirtyFlagForDestination)
            {
                destination.IsManuscriptDirty = false;
            }
            return Task.CompletedTask;
        }

        private static bool IsPresentable(AnalysisNode node)
        {
            return (node.AnalysisInformation.OutputCapabilities & AnalysisOutputCapabilities.Presentation) != 0;
        }

        private static AnalysisNode ToNode(XElement element)
        {
            var node = new AnalysisNode
            {
                AnalysisId = (Guid)element.Attribute("id"),
                AnalysisInformation = new AnalysisInformation
                {
                    AnalysisName = (string)element.Attribute("name"),
                    OutputCapabilities = (bool?)element.Attribute("presentation") == true ? AnalysisOutputCapabilities.Presentation : AnalysisOutputCapabilities.None,
                },
                ErrorMessage = (string)element.Attribute("error"),
            };
            node.Children.AddRange(element.Elements("analysis").Select(ToNode));
            return node;
        }

        /// <summary>
        /// Writes the analysis elements into the given element, as LoadFromXml reads them.
        /// </summary>
        private sealed class ContentSnapshot : IAutoSaveSnapshot
        {
            private readonly IReadOnlyList<XElement> m_analyses;

            public ContentSnapshot(IReadOnlyList<XElement> analyses)
            {
                m_analyses = analyses;
            }

            public void WriteAutoSaveXml(XElement element)
            {
                element.Add(m_analyses);
            }
        }
    }
}
