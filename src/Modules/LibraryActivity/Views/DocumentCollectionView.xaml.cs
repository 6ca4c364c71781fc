/*
 * Code-behind for the document collection view. Model reads and writes DataContext, and reading
 * gives null when DataContext holds anything other than a DocumentViewModelCollectionViewModel.
 */
using System.Windows.Controls;
using Belnetor.Framework.WpfClient;
using Belnetor.Viewer.Activities;

namespace Belnetor.Viewer.Modules.LibraryActivity.Views
{
	/// <summary>
	/// Interaction logic for DocumentCollectionView.xaml.
	/// </summary>
	public sealed partial class DocumentCollectionView : UserControl, IView<DocumentViewModelCollectionViewModel>
	{
		public DocumentCollectionView()
		{
			InitializeComponent();
		}

		public DocumentViewModelCollectionViewModel Model
		{
			get => DataContext as DocumentViewModelCollectionViewModel;
			set => DataContext = value;
		}
	}
}
