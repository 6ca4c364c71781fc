// Stand-in for the framework's Belnetor.Framework.Analytics.Document namespace; not the real code.
using System.Threading;
using Belnetor.Framework.Analytics.Document.ManuscriptDataModel;
using Belnetor.Framework.Communication;
using Belnetor.Framework.FileStorage;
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
    /// Undoes a change of a manuscript's analysis properties: it keeps the manuscript's content and
    /// changed flag from when it was made and swaps them with the current ones on Undo and Redo.
    /// </summary>
    public sealed class AnalysisPropertiesUndoUnit : IUndoUnit
    {
        private readonly Analytics.ManuscriptDataModel m_manuscript;
        private ManuscriptLoadData m_content;
        private bool m_isDirty;

        public AnalysisPropertiesUndoUnit(Analytics.ManuscriptDataModel manuscript, string name)
        {
            m_manuscript = manuscript;
            m_content = manuscript.Content;
            m_isDirty = manuscript.IsManuscriptDirty;
        }

        public void Undo()
        {
            (m_content, m_isDirty) = m_manuscript.Replace(m_content, m_isDirty);
        }

        public void Redo()
        {
            (m_content, m_isDirty) = m_manuscript.Replace(m_content, m_isDirty);
        }
    }

    /// <summary>
    /// Undoes the restore of a document from its auto-save snapshot: Undo reads the document's file
    /// again and puts it, unchanged, in place of the current (restored) content and changed flag,
    /// which it keeps; Redo swaps those back.
    /// </summary>
    public sealed class RevertDocumentUndoUnit : IUndoUnit
    {
        private readonly Analytics.ManuscriptDataModel m_manuscript;
        private readonly IFileDocument m_document;
        private ManuscriptLoadData m_content;
        private bool m_isDirty;

        public RevertDocumentUndoUnit(Analytics.ManuscriptDataModel manuscript, IFileDocument document)
        {
            m_manuscript = manuscript;
            m_document = document;
        }

        public void Undo()
        {
            var file = m_document.Resolver.Resolve<IStorageRepository>().ReadFileItem(m_document.Path, CancellationToken.None).Result;
            var content = file.Read<ManuscriptLoadData>(CachePreference.DownloadIfExpired, CancellationToken.None).Result.Data;
            (m_content, m_isDirty) = m_manuscript.Replace(content, false);
        }

        public void Redo()
        {
            (m_content, m_isDirty) = m_manuscript.Replace(m_content, m_isDirty);
        }
    }
}
