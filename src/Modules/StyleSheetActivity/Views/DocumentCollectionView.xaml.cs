/*
 * Code-behind for the WPF control that views the document collection view model; its Model
 * property is simply the control's DataContext.
 */
using System.Windows.Controls;
using Belnetor.Framework.WpfClient;
using Belnetor.Viewer.Activities;

namespace Belnetor.Viewer.Modules.StyleSheetActivity.Views
{
    public sealed partial class DocumentCollectionView : UserControl, IView<DocumentViewModelCollectionViewModel>
    {
        public DocumentCollectionView()
        {
            InitializeComponent();
        }

        public DocumentViewModelCollectionViewModel Model
        {
            // This returns null when DataContext is unset or holds another type.
            get => DataContext as DocumentViewModelCollectionViewModel;
            set => DataContext = value;
        }
    }
}
