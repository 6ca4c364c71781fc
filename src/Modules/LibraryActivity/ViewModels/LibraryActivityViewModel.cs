/*
 * View model of the Library activity. It exposes the document collection, main menu, toolbar and
 * view state to its view. Routed commands are passed to the activity through a
 * RoutedCommandHelper. Locate-in-tree and navigate-to-directory messages both activate the
 * activity and open its file tree.
 */
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Framework.WpfClient.Infrastructure;
using Belnetor.Framework.WpfClient.Utilities;
using Belnetor.Framework.WpfClient.ViewModels;
using Belnetor.Viewer.Activities;

namespace Belnetor.Viewer.Modules.LibraryActivity.ViewModels
{
	public sealed class LibraryActivityViewModel : ViewModel<IView<LibraryActivityViewModel>>, IActivityViewModel, IHeaderInfoProvider<ExtendedHeader>, ICommandTarget, IRecipient<DocumentBrowserNavigateToDirectoryEvent>
	{
		private readonly RoutedCommandHelper m_routedCommandHelper;
		private readonly IActivityManager m_activityManager;

		public LibraryActivityViewModel(IView<LibraryActivityViewModel> view, IActivity activity, DocumentViewModelCollectionViewModel documentCollection, MainMenuViewModel mainMenuViewModel, ToolBarViewModel toolBarViewModel, ILibraryActivityViewState state, IActivityManager activityManager)
			: base(view)
		{
			DocumentCollection = documentCollection;
			MainMenu = mainMenuViewModel;
			ToolBar = toolBarViewModel;

			Activity = activity;
			State = state;
			m_activityManager = activityManager;

			// Activity is cast on every call, and the result is null when the activity does not
			// implement ICommandTarget.
			m_routedCommandHelper = new RoutedCommandHelper(() => Activity as ICommandTarget);

			View.Model = this;

			// Receives the event from the Document Browser view model when the document browser wants to locate a document in the tree.
			WeakReferenceMessenger.Default.Register<DocumentBrowserLocateInTreeEvent>(this, (_, _) => ShowFileTree());
			// RegisterAll subscribes Receive for DocumentBrowserNavigateToDirectoryEvent. The
			// messenger holds the recipient weakly, so these registrations do not keep the view
			// model alive.
			WeakReferenceMessenger.Default.RegisterAll(this);
		}

		private void ShowFileTree()
		{
			// The activity is brought forward first; the tab and the tree expansion are then set
			// on its view state.
			m_activityManager.Activate(Activity);
			State.SelectedTab = 0;
			State.IsFileTreeCollapsed = false;
		}

		public ILibraryActivityViewState State { get; }

		public IActivity Activity { get; }

		public object MainMenu { get; }

		public object ToolBar { get; }

		public DocumentViewModelCollectionViewModel DocumentCollection { get; }

		/// <summary>
		/// A new header object is built on each read.
		/// </summary>
		public ExtendedHeader HeaderInfo => new ExtendedHeader() { IconicBrushId = "LibraryIconicBrush", Title = "Library", ToolTip = "Library" };

		public void PreviewExecute(ExecutedRoutedEventArgs e)
		{
			m_routedCommandHelper.PreviewExecute(e);
		}

		public void Execute(ExecutedRoutedEventArgs e)
		{
			m_routedCommandHelper.Execute(e);
		}

		public void CanExecute(CanExecuteRoutedEventArgs e)
		{
			m_routedCommandHelper.CanExecute(e);
		}

		public void Receive(DocumentBrowserNavigateToDirectoryEvent message)
		{
			ShowFileTree();
		}
	}
}
