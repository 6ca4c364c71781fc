/*
 * Fills each preview binder document's child container. Base registrations run first, then the
 * preview binder view is bound to its view model, and that view model is registered as the
 * IDocumentViewModel under the name "PreviewBinderDocument".
 */
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Documents;
using Belnetor.Viewer.Modules.LibraryActivity.Views;
using Prism.Ioc;
using Unity;

namespace Belnetor.Viewer.Modules.LibraryActivity
{
	public sealed class PreviewBinderDocumentFactory : PreviewBinderDocumentFactoryBase
	{
		public PreviewBinderDocumentFactory(IUnityContainer container)
			: base(container) { }

		protected override void DoRegistration(IUnityContainer documentContainer)
		{
			base.DoRegistration(documentContainer);

			documentContainer.RegisterType<IView<PreviewBinderDocumentViewModel>, PreviewBinderDocumentView>();
			documentContainer.RegisterType<IDocumentViewModel, PreviewBinderDocumentViewModel>(nameof(PreviewBinderDocument));
		}
	}
}
