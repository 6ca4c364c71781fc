// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.Binder.ViewModels namespace; not the real code.
using System;
using Belnetor.Framework.Common;

namespace Belnetor.Framework.WpfClient.Modules.Binder.ViewModels
{
    /// <summary>
    /// A presentation in a binder: the document it comes from and its id there.
    /// </summary>
    public sealed class PresentationViewProperties
    {
        public PresentationViewProperties(Mri actualDocumentPath, Guid presentationId)
        {
            ActualDocumentPath = actualDocumentPath;
            PresentationId = presentationId;
        }

        public Mri ActualDocumentPath { get; }

        public Guid PresentationId { get; }
    }
}
