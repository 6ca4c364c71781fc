using System.Diagnostics.CodeAnalysis;
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Framework.WpfClient.Infrastructure;
using Belnetor.Framework.WpfClient.ViewModels;
using DocumentCollection = Belnetor.Viewer.Activities.DocumentViewModelCollectionViewModel;

namespace Belnetor.Viewer.Modules.StyleSheetActivity.ViewModels
{
    /// <summary>
    ///     Represents the interactivity logic for <see cref="Views.StyleSheetActivityView" />.
    /// </summary>
    public class StyleSheetActivityViewModel : ViewModel<IView<StyleSheetActivityViewModel>>, IHeaderInfoProvider<ExtendedHeader>,
        IActivityViewModel
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="StyleSheetActivityViewModel" /> class.
        /// </summary>
        /// <param name="view">The instance's view.</param>
        /// <param name="activity">The instance's activity.</param>
        /// <param name="documentCollection">The root view model of the instance's documents.</param>
        /// <param name="mainMenuViewModel">The view model for the main menu.</param>
        /// <param name="toolBarViewModel">The view model for the tool bar.</param>
        public StyleSheetActivityViewModel(
            IView<StyleSheetActivityViewModel> view, IActivity activity, DocumentCollection documentCollection,
            MainMenuViewModel mainMenuViewModel, ToolBarViewModel toolBarViewModel)
            : base(view)
        {
            DocumentCollection = documentCollection;
            Activity = activity;
            View.Model = this;
            MainMenu = mainMenuViewModel;
            ToolBar = toolBarViewModel;
        }

        /// <summary>
        ///     Gets the root view model of the documents in the activity.
        /// </summary>
        public DocumentCollection DocumentCollection { get; }

        /// <summary>
        /// This is the IActivity the container resolves, the same instance the module registers in
        /// the parent under "Style sheet".
        /// </summary>
        public IActivity Activity { get; }

        public object MainMenu { get; }

        public object ToolBar { get; }

        /// <summary>
        /// The header is created once per view model, and every read returns that same instance.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope",
            Justification = "Non issue, since GenerateIcons retains reference to created object.")]
        public ExtendedHeader HeaderInfo { get; } = new ExtendedHeader
        {
            Title = "Style sheets",
            ToolTip = "Edit style sheets",
            IconicBrushId = "StyleSheetIconicBrush",
        };
    }
}
