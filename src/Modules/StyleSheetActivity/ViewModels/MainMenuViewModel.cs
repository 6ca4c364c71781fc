using System.Collections.Generic;
using Belnetor.Framework;
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Framework.WpfClient.Documents;
using Belnetor.Framework.WpfClient.Modules.StyleSheet;
using Belnetor.Viewer.Activities;

namespace Belnetor.Viewer.Modules.StyleSheetActivity.ViewModels
{
    /// <summary>
    ///     Represents the view model for main menu commands for <see cref="StyleSheetActivityViewModel" />.
    /// </summary>
    public class MainMenuViewModel : MainMenuViewModelBase<IView<MainMenuViewModel>>
    {
        private readonly IMostRecentlyUsedStyleSheetService m_styleSheetService;

        /// <summary>
        ///     Initializes a new instance of the <see cref="MainMenuViewModel" /> class.
        /// </summary>
        /// <param name="view">The instance's view.</param>
        /// <param name="resolver">The tooled resolver.</param>
        /// <param name="mainViewProperties">The main view.</param>
        /// <param name="documents">The instance's documents.</param>
        /// <param name="styleSheetService">The service that is responsible for handling recently saved style sheets.</param>
        public MainMenuViewModel(IView<MainMenuViewModel> view, IResolver resolver, IMainViewProperties mainViewProperties,
            IDocumentCollection documents, IMostRecentlyUsedStyleSheetService styleSheetService)
            : base(view, resolver, mainViewProperties)
        {
            Documents = documents;
            m_styleSheetService = styleSheetService;
            // Documents and the service are set first, so they already have values when the view
            // receives this model as its DataContext.
            view.Model = this;
        }

        public IDocumentCollection Documents { get; }

        /// <summary>
        /// Each read goes to the service, so the menu always reflects the service's current list
        /// and nothing is cached here.
        /// </summary>
        public IEnumerable<Framework.AnalyticsProperties.ValueDescription<Framework.Common.Mri, string>> RecentStyleSheets { get => m_styleSheetService.StyleSheets; }
    }
}
