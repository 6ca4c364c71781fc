// Stand-in for the framework's Belnetor.Framework.Analytics.Document.ManuscriptDataModel namespace; not the real code.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Belnetor.Framework.Analytics.Document.ManuscriptDataModel
{
    /// <summary>
    /// The content of a manuscript as read from a document: the analysis elements of the
    /// stand-in's plain format (README).
    /// </summary>
    public sealed class ManuscriptLoadData
    {
        public IReadOnlyList<XElement> Analyses { get; set; }

        public void LoadFromXml(XElement element)
        {
            Analyses = element.Elements("analysis").ToList();
        }
    }
}
