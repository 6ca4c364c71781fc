// Stand-in for the framework's Belnetor.Framework.Analytics.Document namespace; not the real code.
using Belnetor.Framework.WpfClient.Documents;

namespace Belnetor.Framework.Analytics.Document
{
    public interface IConverter
    {
    }

    internal sealed class Converter : IConverter
    {
    }

    public interface IDocumentUpgrade
    {
    }

    internal sealed class DocumentUpgrade : IDocumentUpgrade
    {
    }

    public interface IDocumentStringStore
    {
    }

    internal sealed class DocumentStringStore : IDocumentStringStore
    {
    }

    /// <summary>
    /// Undoes a change of a manuscript's analysis properties; the stand-in analytics engine keeps no
    /// analysis state to restore.
    /// </summary>
    public sealed class AnalysisPropertiesUndoUnit : IUndoUnit
    {
        public AnalysisPropertiesUndoUnit(Analytics.ManuscriptDataModel manuscript, string name)
        {
        }

        public void Undo()
        {
        }

        public void Redo()
        {
        }
    }

    /// <summary>
    /// Undoes the restore of a document from its auto-save snapshot; the stand-in analytics engine
    /// keeps no analysis state to restore.
    /// </summary>
    public sealed class RevertDocumentUndoUnit : IUndoUnit
    {
        public RevertDocumentUndoUnit(Analytics.ManuscriptDataModel manuscript, IFileDocument document)
        {
        }

        public void Undo()
        {
        }

        public void Redo()
        {
        }
    }
}
