using System.Windows.Controls;
using Belnetor.Framework.WpfClient;
using Belnetor.Viewer.Modules.NewsActivity.ViewModels;

namespace Belnetor.Viewer.Modules.NewsActivity.Views
{
    /// <summary>
    ///     Represents the WPF markup for <see cref="NewsActivityViewModel" />.
    /// </summary>
    public sealed partial class NewsActivityView : UserControl, IView<NewsActivityViewModel>
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="NewsActivityView" /> class.
        /// </summary>
        public NewsActivityView()
        {
            InitializeComponent();
        }

        /// <inheritdoc />
        public NewsActivityViewModel Model
        {
            // The model is the DataContext. The getter returns null when the DataContext holds any
            // other type.
            get => DataContext as NewsActivityViewModel;
            set => DataContext = value;
        }
    }
}
