/*
 * Fills each LibraryDocument's child container. Base registrations run first; then the library
 * view is bound to its view model, that view model is registered under the name "LibraryDocument"
 * as the IDocumentViewModel, and AnalyticsLinkDocument is registered with its bool constructor
 * argument fixed to true.
 */
using Belnetor.Framework.Unity;
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Documents;
using Belnetor.Viewer.Modules.LibraryActivity.ViewModels;
using Belnetor.Viewer.Modules.LibraryActivity.Views;
using Prism.Ioc;
using Unity;
using Unity.Injection;

namespace Belnetor.Viewer.Modules.LibraryActivity
{
	public class LibraryDocumentFactory : ManuscriptDocumentFactory<LibraryDocument>
	{
		public LibraryDocumentFactory(IUnityContainer container)
			: base(container) { }

		protected override void DoRegistration(IUnityContainer documentContainer)
		{
			base.DoRegistration(documentContainer);

			documentContainer.RegisterType<IView<LibraryDocumentViewModel>, LibraryDocumentView>();
			documentContainer.RegisterType<IDocumentViewModel, LibraryDocumentViewModel>(nameof(LibraryDocument));
			documentContainer.RegisterType<AnalyticsLinkDocument>(new PartialInjectionConstructor(new InjectionParameter<bool>(true)));
		}
	}
}
