// Stand-in for the framework's Belnetor.Framework.Communication.DocumentLabels namespace; not the real code.
using System.Collections.Generic;
using System.Threading.Tasks;
using Belnetor.Framework.Common;

namespace Belnetor.Framework.Communication.DocumentLabels
{
    public sealed record DocumentLabelContext(Mri Path);

    public interface IDocumentLabelsProvider
    {
        Task<IEnumerable<string>> GetDocumentLabelSuggestions(DocumentLabelContext context);
    }

    /// <summary>
    /// Label suggestions come from the server; the stand-in reaches none and suggests nothing.
    /// </summary>
    internal sealed class DocumentLabelsProvider : IDocumentLabelsProvider
    {
        public Task<IEnumerable<string>> GetDocumentLabelSuggestions(DocumentLabelContext context)
        {
            return Task.FromResult<IEnumerable<string>>(new string[0]);
        }
    }
}
