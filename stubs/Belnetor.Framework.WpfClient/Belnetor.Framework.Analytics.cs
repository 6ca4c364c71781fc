// Stand-in for the framework's Belnetor.Framework.Analytics namespace; not the real code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Belnetor.Framework.Analytics.Document.ManuscriptDataModel;
using Belnetor.Framework.AnalyticsProperties;
using Belnetor.Framework.Common.Analytics;
using Belnetor.Framework.Common.Entities;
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

        public IList<AnalysisNode> Children { get; } = new List<AnalysisNode>();
    }

    /// <summary>
    /// A document's manuscript. The analytics engine is a host service: the stand-in keeps the
    /// loaded content as it is and builds no analyses, so the tree holds only its root.
    /// </summary>
    public sealed class ManuscriptDataModel
    {
        private XElement m_content;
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

        public Guid PrimaryAnalysisId => Guid.Empty;

        public IEnumerable<SeriesName> UsedSeriesNames => Enumerable.Empty<SeriesName>();

        public void LoadFromData(ManuscriptLoadData data)
        {
            m_content = data?.Content;
            AnalysisTreeRoot = new AnalysisNode { AnalysisInformation = new AnalysisInformation() };
            ManuscriptDataChanged?.Invoke(this, EventArgs.Empty);
            CalculationsCompleted?.Invoke(this, EventArgs.Empty);
        }

        public bool Exists(Guid analysisId)
        {
            return AnalysisTreeRoot != null && AnalysisTreeRoot.AnalysisId == analysisId;
        }

        public AnalysisInformation GetAnalysisInformation(Guid analysisId)
        {
            return Exists(analysisId) ? AnalysisTreeRoot.AnalysisInformation : null;
        }

        public AnalysisProperties GetAnalysisProperties(Guid analysisId)
        {
            return new AnalysisProperties(analysisId);
        }

        public bool TryFindBestPresentationAnalysisId(out Guid analysisId, out AnalysisInformation information)
        {
            analysisId = Guid.Empty;
            information = null;
            return false;
        }

        public IAutoSaveSnapshot GenerateSnapshot()
        {
            return new ContentSnapshot(m_content);
        }

        public Task CalculateUntilSettledAsync(object progress, CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }

        public Task CopyToWithoutTemplate(ManuscriptDataModel destination, bool resetDirtyFlagForDestination, bool copyUserModifiedSeries, CancellationToken cancellationToken)
        {
            destination.LoadFromData(new ManuscriptLoadData { Content = m_content });
            if (resetDirtyFlagForDestination)
            {
                destination.IsManuscriptDirty = false;
            }
            return Task.CompletedTask;
        }

        private sealed class ContentSnapshot : IAutoSaveSnapshot
        {
            private readonly XElement m_content;

            public ContentSnapshot(XElement content)
            {
                m_content = content;
            }

            public void WriteAutoSaveXml(XElement element)
            {
                if (m_content != null)
                {
                    element.Add(new XElement(m_content));
                }
            }
        }
    }
}
