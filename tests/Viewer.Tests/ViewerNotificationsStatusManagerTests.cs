/*
 * Checks that ViewerNotificationsStatusManager's OpenNotificationsCommand switches to the Library
 * activity, clears HasRecentNotifications and sends one navigation event carrying the
 * notifications path. A fake activity register records each activation. A list registered on the
 * process-wide WeakReferenceMessenger collects the navigation events.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Belnetor.Framework.Common;
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Framework.WpfClient.Modules.DocumentBrowser.ViewModels;
using Belnetor.Framework.WpfClient.Modules.Notifications;
using CommunityToolkit.Mvvm.Messaging;
using Xunit;

namespace Belnetor.Viewer.Tests
{
    public sealed class ViewerNotificationsStatusManagerTests
    {
        /// <summary>
        /// Stands for the activity manager, which needs the WPF application.
        /// </summary>
        private sealed class ActivityRegister : IActivityRegister
        {
            public event PropertyChangedEventHandler PropertyChanged;

            public List<string> Activated { get; } = new List<string>();

            public IActivityViewModel SelectedActivity => null;

            public void RegisterActivity(IActivityViewModel activityViewModel)
            {
            }

            public void RegisterLinkTarget(ILinkTarget linkTarget)
            {
            }

            public void Open(IReadOnlyCollection<Mri> links, string linkType)
            {
            }

            public void Activate(string activity)
            {
                Activated.Add(activity);
                // Raised after recording so a listener on the selected activity sees a change,
                // although SelectedActivity stays null.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedActivity)));
            }
        }

        private readonly ActivityRegister m_activities = new ActivityRegister();
        private readonly List<DocumentBrowserNavigateToDirectoryEvent> m_navigations = new List<DocumentBrowserNavigateToDirectoryEvent>();
        private readonly ViewerNotificationsStatusManager m_manager;

        public ViewerNotificationsStatusManagerTests()
        {
            m_manager = new ViewerNotificationsStatusManager(m_activities);
            // The list itself is the recipient; the messenger holds it weakly, so the field keeps
            // it alive for the test.
            WeakReferenceMessenger.Default.Register<DocumentBrowserNavigateToDirectoryEvent>(m_navigations, (_, message) => m_navigations.Add(message));
        }

        [Fact]
        public void OpeningNotificationsShowsTheLibraryAndNavigatesTheBrowserToTheNotifications()
        {
            // Sent before the command runs, so the flag being false afterwards shows the command
            // clearing it.
            WeakReferenceMessenger.Default.Send(new NewNotificationsEvent(true));

            m_manager.OpenNotificationsCommand.Execute(null);

            Assert.Equal(new[] { "Library" }, m_activities.Activated);
            Assert.False(m_manager.HasRecentNotifications);
            Assert.Equal(NotificationsViewModel.StaticPath, Assert.Single(m_navigations).Path);
            // The messenger is process-wide, so the list is unregistered before later tests send
            // events.
            WeakReferenceMessenger.Default.UnregisterAll(m_navigations);
        }
    }
}
