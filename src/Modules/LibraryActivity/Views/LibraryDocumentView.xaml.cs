/*
 * Code-behind for the library document view. Model is kept in DataContext, and the getter gives
 * null for any other DataContext.
 */
using System.Windows.Controls;
using Belnetor.Framework.WpfClient;
using Belnetor.Viewer.Modules.LibraryActivity.ViewModels;

namespace Belnetor.Viewer.Modules.LibraryActivity.Views
{
	/// <summary>
	/// Interaction logic for LibraryDocumentView.xaml.
	/// </summary>
	public partial class LibraryDocumentView : UserControl, IView<LibraryDocumentViewModel>
	{
		public LibraryDocumentView()
		{
			InitializeComponent();
		}

		public LibraryDocumentViewModel Model
		{
			get => DataContext as LibraryDocumentViewModel;
			set => DataContext = value;
		}
	}
}
