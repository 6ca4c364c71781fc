/*
 * Code-behind for the Library activity view. Model is stored in DataContext, and reading gives
 * null when DataContext is not a LibraryActivityViewModel.
 */
using System.Windows.Controls;
using Belnetor.Framework.WpfClient;
using Belnetor.Viewer.Modules.LibraryActivity.ViewModels;

namespace Belnetor.Viewer.Modules.LibraryActivity.Views
{
	/// <summary>
	/// Interaction logic for LibraryActivityView.xaml.
	/// </summary>
	public sealed partial class LibraryActivityView : UserControl, IView<LibraryActivityViewModel>
	{
		public LibraryActivityView()
		{
			InitializeComponent();
		}

		public LibraryActivityViewModel Model
		{
			get => DataContext as LibraryActivityViewModel;
			set => DataContext = value;
		}
	}
}
