using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.ViewModels;

namespace Belnetor.Viewer.Modules.NewsActivity.ViewModels
{
    /// <summary>
    ///     Represents the view model for toolbar commands for <see cref="NewsActivityViewModel" />.
    /// </summary>
    public sealed class ToolBarViewModel : ViewModel<IView<ToolBarViewModel>>
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ToolBarViewModel" /> class.
        /// </summary>
        /// <param name="view">The instance's view.</param>
        public ToolBarViewModel(IView<ToolBarViewModel> view)
            : base(view)
        {
            // This view model only becomes the view's DataContext. It defines no commands of its
            // own.
            view.Model = this;
        }
    }
}
