// Stand-in for the framework's Belnetor.Framework.Analytics.Document.ManuscriptDataModel namespace; not the real code.
using System.Xml.Linq;

namespace Belnetor.Framework.Analytics.Document.ManuscriptDataModel
{
    /// <summary>
    /// The content of a manuscript as read from a document.
    /// </summary>
    public sealed class ManuscriptLoadData
    {
        public XElement Content { get; set; }

        public void LoadFromXml(XElement element)
        {
            Content = element;
        }
    }
}
