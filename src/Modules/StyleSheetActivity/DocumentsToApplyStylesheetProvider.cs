/*
 * Collects, from the shared document collection, every library document other than the one showing
 * the given manuscript view, so styles can be applied to those as well.
 */
using Belnetor.Framework.WpfClient.Documents;
using Belnetor.Framework.WpfClient.Modules.StyleSheet;
using Belnetor.Framework.WpfClient.ViewModels;
using Belnetor.Viewer.Activities;
using Belnetor.Viewer.Modules.LibraryActivity;
using System.Collections.Generic;
namespace Belnetor.Viewer.Modules.StyleSheetActivity
{
  public class DocumentsToApplyStylesheetProvider : ListDataDocumentsBase
  {
    private readonly IDocumentCollection m_documentCollection;

    public DocumentsToApplyStylesheetProvider(IDocumentCollection documentCollection)
    {
      m_documentCollection = documentCollection;
    }

    public override List<DataDocumentBase> ProvideOtherDocsToApplyStyles(IManuscriptViewModel exceptMe)
    {
      var list = new List<DataDocumentBase>();
      foreach (var d in m_documentCollection)
      {
        // Documents of other types are skipped, and a match is decided by ManuscriptView.Equals,
        // so with only one library document open the result is empty.
        if (d is LibraryDocument libraryDocument && !libraryDocument.ManuscriptView.Equals(exceptMe))
        {
          list.Add(libraryDocument);
        }
      }

      return list;
    }
  }
}
