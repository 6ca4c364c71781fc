/*
 * Connects the news activity to its view, menu, toolbar and newsfeed view model, and supplies the
 * header used to show the activity. Routed command handling is passed straight to a
 * RoutedCommandHelper. The constructor subscribes to the activity manager's PropertyChanged.
 * Whenever the selected activity changes and the manager's current activity is this one, a
 * NewNewsItemEvent carrying false is sent through the default weak-reference messenger.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Framework.WpfClient.Infrastructure;
using Belnetor.Framework.WpfClient.Modules.Newsfeed;
using Belnetor.Framework.WpfClient.Utilities;
using Belnetor.Framework.WpfClient.ViewModels;
using Belnetor.Viewer.Activities;

namespace Belnetor.Viewer.Modules.NewsActivity.ViewModels
{
    /// <summary>
    ///     Represents the interactivity logic for <see cref="Views.NewsActivityView" />.
    /// </summary>
    public sealed class NewsActivityViewModel : ViewModel<IView<NewsActivityViewModel>>, IActivityViewModel,
        IHeaderInfoProvider<ExtendedHeader>, ICommandTarget
    {
        /// <summary>
        /// The three ICommandTarget methods all delegate to this helper, which is created in the
        /// constructor.
        /// </summary>
        private readonly RoutedCommandHelper m_routedCommandHelper;
        private readonly IActivityManager m_activityManager;

        /// <summary>
        ///     Initializes a new instance of the <see cref="NewsActivityViewModel" /> class.
        /// </summary>
        /// <param name="view">The instance's view.</param>
        /// <param name="activity">The instance's activity.</param>
        /// <param name="mainMenuViewModel">The view model for the main menu.</param>
        /// <param name="toolBarViewModel">The view model for the tool bar.</param>
        /// <param name="activityManager">The instance's activity manager.</param>
        /// <param name="newsFeed">The view model for the news feed.</param>
        public NewsActivityViewModel(
            IView<NewsActivityViewModel> view, IActivity activity,
            MainMenuViewModel mainMenuViewModel, ToolBarViewModel toolBarViewModel,
            IActivityManager activityManager, NewsfeedViewModel newsFeed)
            : base(view)
        {
            Activity = activity;
            m_activityManager = activityManager;
            NewsFeed = newsFeed;
            View.Model = this;

            m_routedCommandHelper = new RoutedCommandHelper();
            MainMenu = mainMenuViewModel;
            ToolBar = toolBarViewModel;

            // The handler reads m_activityManager and Activity, so it is attached only after both
            // have been assigned.
            m_activityManager.PropertyChanged += ActivityManagerPropertyChanged;
        }

        private void ActivityManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Both tests must pass. For example, switching to this activity raises
            // SelectedActivity while Current is this Activity, so the event is sent. Switching to
            // another activity raises the same property, but the reference check fails and nothing
            // is sent.
            if (e.PropertyName == nameof(IActivityRegister.SelectedActivity) && ReferenceEquals(m_activityManager.Current, Activity))
            {
                // Any recipient registered on WeakReferenceMessenger.Default for NewNewsItemEvent
                // receives this instance.
                WeakReferenceMessenger.Default.Send(new NewNewsItemEvent(false));
            }
        }

        /// <inheritdoc />
        public IActivity Activity { get; }

        /// <summary>
        /// This is typed as object so the shell can bind to it without knowing the concrete menu
        /// view model.
        /// </summary>
        public object MainMenu { get; }

        public object ToolBar { get; }

        /// <inheritdoc />
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Non issue, since GenerateIcons retains reference to created object.")]
        public ExtendedHeader HeaderInfo => new ExtendedHeader
        {
            IconicBrushId = "NewsIconicBrush",
            Title = "News",
            ToolTip = "News",
        };

        /// <summary>
        /// PreviewExecute, Execute and CanExecute each hand the routed event args unchanged to the
        /// helper.
        /// </summary>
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

        /// <summary>
        ///     Gets the newsfeed viewmodel.
        /// </summary>
        public NewsfeedViewModel NewsFeed { get; }
    }
}
