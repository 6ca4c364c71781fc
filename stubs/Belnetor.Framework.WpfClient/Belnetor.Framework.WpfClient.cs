// Stand-in for the framework's Belnetor.Framework.WpfClient namespace; not the real code.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Belnetor.Framework.AnalyticsProperties;
using Belnetor.Framework.Common;
using Belnetor.Framework.Common.Logging;
using Belnetor.Framework.Settings2;
using Belnetor.Framework.WpfClient.ViewModels;

namespace Belnetor.Framework.WpfClient
{
    public interface IView<T>
    {
        T Model { get; set; }
    }

    public interface IResetManager
    {
        event EventHandler InitializationCompleted;

        bool IsInitializationCompleted { get; }

        void NotifyInitializationCompleted();

        void NotifyImportantInitializationCompleted();
    }

    /// <summary>
    /// Completing the initialization first runs the actions registered through
    /// InitializationCompleted.Register, then raises the event.
    /// </summary>
    internal sealed class ResetManager : IResetManager
    {
        private readonly List<Action> m_registered = new List<Action>();

        public event EventHandler InitializationCompleted;

        public bool IsInitializationCompleted { get; private set; }

        public void NotifyInitializationCompleted()
        {
            IsInitializationCompleted = true;
            m_registered.ForEach(action => action());
            m_registered.Clear();
            InitializationCompleted?.Invoke(this, EventArgs.Empty);
        }

        public void NotifyImportantInitializationCompleted()
        {
        }

        public void Register(Action action)
        {
            m_registered.Add(action);
        }
    }

    public static class InitializationCompleted
    {
        /// <summary>
        /// Runs the action once initialization has completed: at once if it already has, else before
        /// the reset manager raises its event.
        /// </summary>
        public static void Register(IResetManager resetManager, Action action)
        {
            if (resetManager.IsInitializationCompleted)
            {
                action();
                return;
            }

            ((ResetManager)resetManager).Register(action);
        }
    }

    public enum DocumentActivity
    {
        Navigator,
    }

    public interface IApplicationCapabilities
    {
    }

    /// <summary>
    /// Properties of the main window that menus bind to.
    /// </summary>
    public interface IMainViewProperties
    {
    }

    internal sealed class MainViewProperties : IMainViewProperties
    {
    }

    public abstract class MainMenuViewModelBase<TView> : ViewModel<TView>
        where TView : class
    {
        protected MainMenuViewModelBase(TView view, IResolver resolver, IMainViewProperties mainViewProperties)
            : base(view)
        {
        }
    }

    public sealed record DocumentBrowserNavigateToDirectoryEvent(Mri Path);

    public sealed record DocumentBrowserLocateInTreeEvent(Mri Path);

    public static class CommonCommands
    {
        public static readonly RoutedCommand ApplyStyleSheet = new RoutedCommand(nameof(ApplyStyleSheet), typeof(CommonCommands));
        public static readonly RoutedCommand CloseAllDocuments = new RoutedCommand(nameof(CloseAllDocuments), typeof(CommonCommands));
        public static readonly RoutedCommand CloseDocument = new RoutedCommand(nameof(CloseDocument), typeof(CommonCommands));
        public static readonly RoutedCommand CopyDocumentPath = new RoutedCommand(nameof(CopyDocumentPath), typeof(CommonCommands));
        public static readonly RoutedCommand CreateWatchlist = new RoutedCommand(nameof(CreateWatchlist), typeof(CommonCommands));
        public static readonly RoutedCommand DeleteDocumentMru = new RoutedCommand(nameof(DeleteDocumentMru), typeof(CommonCommands));
        public static readonly RoutedCommand DismissDocumentChangeNotification = new RoutedCommand(nameof(DismissDocumentChangeNotification), typeof(CommonCommands));
        public static readonly RoutedCommand DoDocumentChangeNotification = new RoutedCommand(nameof(DoDocumentChangeNotification), typeof(CommonCommands));
        public static readonly RoutedCommand EditExpression = new RoutedCommand(nameof(EditExpression), typeof(CommonCommands));
        public static readonly RoutedCommand LocateDocumentInTree = new RoutedCommand(nameof(LocateDocumentInTree), typeof(CommonCommands));
        public static readonly RoutedCommand OpenAsStyleSheet = new RoutedCommand(nameof(OpenAsStyleSheet), typeof(CommonCommands));
        public static readonly RoutedCommand OpenPreview = new RoutedCommand(nameof(OpenPreview), typeof(CommonCommands));
        public static readonly RoutedCommand OpenWatchlist = new RoutedCommand(nameof(OpenWatchlist), typeof(CommonCommands));
        public static readonly RoutedCommand Refresh = new RoutedCommand(nameof(Refresh), typeof(CommonCommands));
        public static readonly RoutedCommand ReloadDocument = new RoutedCommand(nameof(ReloadDocument), typeof(CommonCommands));
        public static readonly RoutedCommand SelectStyleSheet = new RoutedCommand(nameof(SelectStyleSheet), typeof(CommonCommands));
        public static readonly RoutedCommand SendAsEmail = new RoutedCommand(nameof(SendAsEmail), typeof(CommonCommands));
    }

    public enum TaskDialogIcon
    {
        Warning,
        ExclamationMark,
    }

    public interface IMessageBoxFacade
    {
        MessageBoxResult ShowDialog(string text, string caption, MessageBoxButton button, MessageBoxImage image);

        /// <summary>
        /// Shows a dialog with the given (text, value) buttons and returns the chosen value.
        /// </summary>
        string ShowDialog(string text, string caption, (string Text, string Value)[] buttons, string defaultValue, string cancelValue, TaskDialogIcon icon);
    }

    /// <summary>
    /// Shows WPF's message box. A dialog with value buttons becomes OK (the default value) and Cancel
    /// (the cancel value), since each caller offers one action and a cancel.
    /// </summary>
    internal sealed class MessageBoxFacade : IMessageBoxFacade
    {
        public MessageBoxResult ShowDialog(string text, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            return MessageBox.Show(text, caption, button, image);
        }

        public string ShowDialog(string text, string caption, (string Text, string Value)[] buttons, string defaultValue, string cancelValue, TaskDialogIcon icon)
        {
            return MessageBox.Show(text, caption, MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK ? defaultValue : cancelValue;
        }
    }

    public interface IRecentFilesService
    {
        IEnumerable<ValueDescription<PinnableMri>> RecentFiles { get; }

        void Add(IEnumerable<Mri> files);

        void Remove(IEnumerable<Mri> files);
    }

    /// <summary>
    /// The recently used files, newest first; the list raises its changes. It is kept in a file
    /// under the local application data folder, one path a line: read when the service is made,
    /// written on each change.
    /// </summary>
    public sealed class RecentFileService : IRecentFilesService
    {
        private readonly ObservableCollection<ValueDescription<PinnableMri>> m_recentFiles = new ObservableCollection<ValueDescription<PinnableMri>>();
        private readonly string m_file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Quanovel Financial", "RecentFiles.txt");

        public RecentFileService()
        {
            if (File.Exists(m_file))
            {
                Add(Enumerable.Reverse(File.ReadAllLines(m_file)).Select(line => new Mri(line)));
            }
            m_recentFiles.CollectionChanged += (o, e) =>
            {
                Directory.CreateDirectory(Path.GetDirectoryName(m_file));
                File.WriteAllLines(m_file, m_recentFiles.Select(entry => entry.Value.Mri.ToString()));
            };
        }

        public IEnumerable<ValueDescription<PinnableMri>> RecentFiles => m_recentFiles;

        public void Add(IEnumerable<Mri> files)
        {
            foreach (var file in files)
            {
                Remove(new[] { file });
                m_recentFiles.Insert(0, new ValueDescription<PinnableMri>(new PinnableMri(file), file.FileNameWithoutExtension));
            }
        }

        public void Remove(IEnumerable<Mri> files)
        {
            foreach (var entry in m_recentFiles.Where(entry => files.Contains(entry.Value.Mri)).ToList())
            {
                m_recentFiles.Remove(entry);
            }
        }
    }

    /// <summary>
    /// Tells whether the application is in front of the user.
    /// </summary>
    public interface IForeground
    {
    }

    internal sealed class Foreground : IForeground
    {
    }

    public interface IDialogView<T>
    {
    }

    public interface IWindowPositionConfiguration
    {
    }

    public sealed class WindowPositionConfiguration : AutoSaveSettingsViewModel, IWindowPositionConfiguration
    {
        public WindowPositionConfiguration(ILogger logger, IErrorSink errorSink, ISettingsMetadata metadata, ISettingsSource settingsSource)
            : base(logger, errorSink, metadata, settingsSource, true)
        {
        }
    }

    public interface IWindowPositionAndStateConfiguration
    {
    }

    public sealed class WindowPositionAndStateConfiguration : AutoSaveSettingsViewModel, IWindowPositionAndStateConfiguration
    {
        public WindowPositionAndStateConfiguration(ILogger logger, IErrorSink errorSink, ISettingsMetadata metadata, ISettingsSource settingsSource)
            : base(logger, errorSink, metadata, settingsSource, true)
        {
        }
    }

    public sealed record RefreshEntityTrees;
}
