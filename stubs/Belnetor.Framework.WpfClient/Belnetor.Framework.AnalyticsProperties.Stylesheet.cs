// Stand-in for the framework's Belnetor.Framework.AnalyticsProperties.Stylesheet namespace; not the real code.
using System;
using System.Collections.Generic;
using Belnetor.Framework.Analytics.Document;

namespace Belnetor.Framework.AnalyticsProperties.Stylesheet
{
    /// <summary>
    /// A style sheet made from the properties of analyses.
    /// </summary>
    public sealed class AnalysisStyleSheet
    {
        public AnalysisStyleSheet(IEnumerable<AnalysisProperties> analysisProperties, IConverter converter, IDocumentUpgrade documentUpgrade, IApplicationInformation applicationInformation,
                                  Func<IDocumentStringStore> stringStoreFactory)
        {
        }

        /// <summary>
        /// Brings the properties into their standard form; the stand-in's properties already are.
        /// </summary>
        public void NormalizeProperties()
        {
        }
    }

    public interface IStyleSheetFactory
    {
        AnalysisStyleSheet CreateStyleSheet();
    }

    public sealed class AnalysisStyleSheetSource
    {
        public AnalysisStyleSheetSource(AnalysisStyleSheet styleSheet, string analysisName)
        {
            AnalysisName = analysisName;
        }

        /// <summary>
        /// The kind of analysis the style sheet was made from, such as TimeChart.
        /// </summary>
        public string AnalysisName { get; }
    }
}
