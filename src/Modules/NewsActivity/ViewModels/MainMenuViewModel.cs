using Belnetor.Framework;
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Viewer.Activities;

namespace Belnetor.Viewer.Modules.NewsActivity.ViewModels
{
    /// <summary>
    ///     Represents the view model for main menu commands for <see cref="NewsActivityViewModel" />.
    /// </summary>
    public sealed class MainMenuViewModel : MainMenuViewModelBase<IView<MainMenuViewModel>>
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="MainMenuViewModel" /> class.
        /// </summary>
        /// <param name="view">The instance's view.</param>
        /// <param name="resolver">The tooled resolver.</param>
        /// <param name="mainViewProperties">The main view.</param>
        public MainMenuViewModel(IView<MainMenuViewModel> view,
            IResolver resolver, IMainViewProperties mainViewProperties)
            : base(view, resolver, mainViewProperties)
        {
            // This view model becomes the view's DataContext. Everything else comes from the base
            // class.
            view.Model = this;
        }
    }
}
