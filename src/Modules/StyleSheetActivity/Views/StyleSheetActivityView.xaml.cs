/*
 * Code-behind for the WPF control that views the style sheet activity view model; its Model
 * property is simply the control's DataContext.
 */
using System.Windows.Controls;
using Belnetor.Framework.WpfClient;
using Belnetor.Viewer.Modules.StyleSheetActivity.ViewModels;

namespace Belnetor.Viewer.Modules.StyleSheetActivity.Views
{
    public partial class StyleSheetActivityView : UserControl, IView<StyleSheetActivityViewModel>
    {
        public StyleSheetActivityView()
        {
            InitializeComponent();
        }

        public StyleSheetActivityViewModel Model
        {
            // This returns null when DataContext is unset or holds another type.
            get => DataContext as StyleSheetActivityViewModel;
            set => DataContext = value;
        }
    }
}
