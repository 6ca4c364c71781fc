/*
 * Code-behind for the preview binder view. Model is held in DataContext, and reading gives null
 * for any other DataContext. The overview tree's context menu is shown only for presentation
 * nodes, and tree selection changes are pushed into the model's selection.
 */
using System.Windows.Controls;
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Documents;
using Belnetor.Framework.WpfClient.Modules.Binder.ViewModels;

namespace Belnetor.Viewer.Modules.LibraryActivity.Views
{
	/// <summary>
	/// Interaction logic for PreviewBinderDocumentView.xaml.
	/// </summary>
	public sealed partial class PreviewBinderDocumentView : UserControl, IView<PreviewBinderDocumentViewModel>
	{
		public PreviewBinderDocumentView()
		{
			InitializeComponent();
		}

		public PreviewBinderDocumentViewModel Model
		{
			get => DataContext as PreviewBinderDocumentViewModel;
			set => DataContext = value;
		}

		#region Event Handlers

		private void OverviewTree_ContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			// Only PresentationViewProperties nodes get a visible menu. For any other node,
			// including no selection, the menu still opens but is hidden.
			if (OverviewTree.SelectedItem is PresentationViewProperties)
			{
				OverviewTree.ContextMenu.Visibility = System.Windows.Visibility.Visible;
			}
			else
			{
				OverviewTree.ContextMenu.Visibility = System.Windows.Visibility.Hidden;
			}
		}

		/// <summary>
		/// The selected node becomes the model's selection, which the library toolbar's "Open as
		/// library" follows.
		/// </summary>
		private void OverviewTree_SelectedItemChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
		{
			Model.Selection.SelectedItem = e.NewValue;
		}

		#endregion
	}
}
