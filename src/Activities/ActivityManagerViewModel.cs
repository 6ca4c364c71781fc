/*
 * Coordinates the viewer's activities and the link targets that open documents. The view models of
 * registered activities are kept in a collection, and the selected one receives routed commands,
 * foreground state and usage counts. Opened links go through a two-pass dispatch to every link
 * target: action links first, then file links, and any link nobody handled is reported. Closing
 * and session end persist or discard the auto-recovery data of link targets that are auto-save
 * users. Activities become link targets, and shell link drops are accepted, only once
 * InitializationDone has run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Belnetor.Framework;
using Belnetor.Framework.AnalyticsProperties;
using Belnetor.Framework.AnalyticsProperties.Stylesheet;
using Belnetor.Framework.Common;
using Belnetor.Framework.Common.Extensions;
using Belnetor.Framework.Common.Logging;
using Belnetor.Framework.Settings2;
using Belnetor.Framework.UsageStatistics;
using Belnetor.Framework.Utilities.Async;
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Framework.WpfClient.Documents;
using Belnetor.Framework.WpfClient.Infrastructure;
using Belnetor.Framework.WpfClient.Modules.AutoRecovery;
using Belnetor.Framework.WpfClient.Modules.ClosingDialog;
using Belnetor.Framework.WpfClient.Modules.MruBrowser;
using Belnetor.Framework.WpfClient.Modules.WatchlistActivity;
using Belnetor.Framework.WpfClient.Utilities;
using Belnetor.Viewer.Modules.StyleSheetActivity;
using CommunityToolkit.Mvvm.Messaging;
using JetBrains.Annotations;
using Microsoft.Win32;
using Prism.Commands;
using Unity;

namespace Belnetor.Viewer.Activities
{
    public sealed class ActivityManagerViewModel : PropertyChangedBase, IActivityManager
    {
        private readonly IErrorSink m_errorSink;
        private readonly ILogger m_logger;
        /// <summary>
        /// Receives OpenCore dispatches and Closing calls in insertion order. It holds targets
        /// added through RegisterLinkTarget, plus every registered activity once InitializationDone
        /// has run.
        /// </summary>
        private readonly List<ILinkTarget> m_linkTargets;
        private readonly RoutedCommandHelper m_commandHelper;
        private readonly ISettingsRepository m_settingsRepository;
        private readonly IUnityContainer m_container;
        private readonly IUsageCounter m_usageCounter;
        /// <summary>
        /// Shared state that persists the name of the selected activity. The SelectedActivity
        /// setter writes it, and OnInitializationCompleted reads it back.
        /// </summary>
        private readonly IActivityManagerState m_state;
        private IActivityViewModel m_selectedActivity;
        /// <summary>
        /// Only OpenShell checks this flag.
        /// </summary>
        private bool m_initializing;
        /// <summary>
        /// Set by EndSession, or by Shutdown when auto-recovery is enabled, so that Closing skips
        /// the dialog and goes straight to a final close.
        /// </summary>
        private bool m_forceClose;

        public ActivityManagerViewModel(IErrorSink errorSink,
                                        IResetManager resetManager,
                                        ILogger logger,
                                        ISettingsRepository settingsRepository,
                                        IUnityContainer container,
                                        IUsageCounter usageCounter,
                                        IActivityManagerState state)
        {
            ActivityViewModels = new ObservableCollection<IActivityViewModel>();
            m_linkTargets = new List<ILinkTarget>();
            m_initializing = true; // This protects us from handling link drops during initialisation (and getting exceptions as a result)
            m_errorSink = errorSink;
            m_logger = logger;
            m_settingsRepository = settingsRepository;
            m_container = container;
            m_usageCounter = usageCounter;
            m_state = state;

            // The target is resolved on every use, so commands reach whichever activity is
            // selected at that moment. Nothing is reached when that activity is not an
            // ICommandTarget.
            m_commandHelper = new RoutedCommandHelper(() => SelectedActivity?.Activity as ICommandTarget);
            resetManager.InitializationCompleted += OnInitializationCompleted;

            // Every actual change of selection broadcasts an ActivityChangedEvent through the
            // weak-reference messenger.
            Observe(nameof(SelectedActivity), () => WeakReferenceMessenger.Default.Send(new ActivityChangedEvent()));

            OpenDocumentCommand = new DelegateCommand<object>(HandleOpenDocument, CanOpenDocument);

            // The command parameter is cast directly to Mri, so a parameter of another type throws
            // instead of opening anything.
            m_commandHelper.AddHandler(CommonCommands.OpenWatchlist,
                                       link => Open(new[] { (Mri)link }, "Watchlist"));
            // Always executable; whether anything is removed is decided in GetPathToRemove, which
            // may ask the user.
            m_commandHelper.AddHandler(CommonCommands.DeleteDocumentMru,
                                       ExecuteDeleteDocumentMru,
                                       a => true);
            ((App)Application.Current).QueryEndSession += (o, e) =>
            {
                // Auto-recovery data is persisted while the session can still be vetoed.
                try
                {
                    PersistAutoRecovery();
                }
                catch (Exception ex)
                {
                    // A failed persist cancels the end of the session, so unsaved recovery data is
                    // not lost.
                    e.Cancel = true; // Veto shutting down the viewer session
                    m_errorSink.ReportError(ex);
                }
            };

            ((App)Application.Current).EndSession += (o, e) =>
            {
                // EndSession cannot be vetoed, so data is persisted again and m_forceClose then
                // stops Closing from showing the dialog.
                PersistAutoRecovery();
                m_forceClose = true;   // Let us close up my friend
            };
        }

        private void PersistAutoRecovery()
        {
            // Flushes of all auto-save link targets are started together and waited on through
            // WaitWithDispatcher. A failure in any of them surfaces here, where the
            // QueryEndSession handler can catch it.
            WaitWithDispatcher.Wait(Task.WhenAll(m_linkTargets.OfType<IAutoSaveUser>()
                                                              .Select(a => a.GetAutoRecovery().PersistAndFlush())
                                                              .ToArray()));
        }

        private void ExecuteDeleteDocumentMru(object parameter)
        {
            // Null means either the parameter had no recognisable shape or the user declined.
            var mri = GetPathToRemove(parameter);
            if (mri == null)
            {
                return;
            }

            var mruDocumentManager = m_container.Resolve<IMruDocumentManager>();
            mruDocumentManager.RemoveFromRecentlyUsedFiles(new[] { mri });
        }

        [CanBeNull]
        private Mri GetPathToRemove(object parameter)
        {
            // A plain Mri or a PinnableMri is removed without asking. A two-element array is
            // unwrapped through its second element and needs confirmation: [x, pinMri] resolves to
            // pinMri.Mri, and only a Yes returns it. Any other shape gives null.
            switch (parameter)
            {
                case Mri mri:
                    return mri;
                case PinnableMri pinMri:
                    return pinMri.Mri;
                case object[] array when array.Length == 2:
                    var result = GetPathToRemove(array[1]);
                    if (result != null)
                    {
                        var yesNo = m_container.Resolve<IMessageBoxFacade>().ShowDialog($"Do you want remove '{result.FileNameWithoutExtension}' from the list of most recently used files?",
                                                                                               "Please confirm",
                                                                                               MessageBoxButton.YesNo,
                                                                                               MessageBoxImage.Question);
                        return yesNo == MessageBoxResult.Yes ? result : null;
                    }
                    break;
            }

            return null;
        }

        [NotNull]
        public ICommand OpenDocumentCommand { get; }

        /// <summary>
        /// Only Mri and PinnableMri enable the command; null or any other type disables it.
        /// </summary>
        private static bool CanOpenDocument(object argument)
        {
            if (argument is PinnableMri)
            {
                return true;
            }
            if (argument is Mri)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Async void is tolerable here because OpenCore catches and reports its own exceptions.
        /// ConfigureAwait(true) keeps the continuation on the UI thread.
        /// </summary>
        private async void HandleOpenDocument(object argument)
        {
            TaskUtilities.VerifyAccess();

            if (argument is PinnableMri pinMri)
            {
                await OpenCore(new[] { pinMri.Mri }, "document", CancellationToken.None).ConfigureAwait(true);
                return;
            }

            if (argument is Mri mri)
            {
                await OpenCore(new[] { mri }, "document", CancellationToken.None).ConfigureAwait(true);
            }
        }

        private void OnInitializationCompleted(object sender, EventArgs e)
        {
            // Restores the activity whose name was saved in the shared state. An unknown or null
            // name leaves the selection as it is.
            Activate(m_state.CurrentActivity);
        }

        public void PreviewExecute(ExecutedRoutedEventArgs e)
        {
            m_commandHelper.PreviewExecute(e);
        }

        public void Execute(ExecutedRoutedEventArgs e)
        {
            m_commandHelper.Execute(e);
        }

        public void CanExecute(CanExecuteRoutedEventArgs e)
        {
            m_commandHelper.CanExecute(e);
        }

        public void RegisterActivity(IActivityViewModel activityViewModel)
        {
            ActivityViewModels.Add(activityViewModel);
        }

        public void RegisterLinkTarget(ILinkTarget linkTarget)
        {
            m_linkTargets.Add(linkTarget);
        }

        public void Activate(string activity)
        {
            // Unlike the IActivity overload, an unmatched name changes nothing.
            var viewModel = ActivityViewModels.FirstOrDefault(a => a.Activity.Name == activity);
            if (viewModel != null)
            {
                SelectedActivity = viewModel;
            }
        }

        public void Activate(IActivity activity)
        {
            // An activity that is not registered clears the selection to null.
            SelectedActivity = ActivityViewModels.FirstOrDefault(a => a.Activity == activity);
        }

        public IActivity Current => SelectedActivity?.Activity;

        public void Activate(int index)
        {
            // An index outside the collection throws ArgumentOutOfRangeException.
            Activate(ActivityViewModels[index].Activity);
        }

        public void CreateNew(AnalysisStyleSheetSource source)
        {
            // Special case: we want to preserve state when creating style sheets
            var styleSheetActivity = (StyleSheetActivity)m_container.Resolve<IActivity>("Style sheet");

            // Creation is not awaited and its exceptions are only logged, so the activity is
            // activated before creation finishes.
            styleSheetActivity.CreateNew(source)
                              .IgnoreExceptions(m_logger);

            Activate(styleSheetActivity);
        }

        public CancelResult Closing()
        {
            m_logger.LogDebug("Closing");
            TaskUtilities.VerifyAccess();

            ((DocumentManager)m_container.Resolve<IDocumentManager>()).Clear();

            if (m_forceClose)
            {
                return InternalClosing(CloseMode.FinalClose);
            }

            var allAutoSaveUsers = m_linkTargets.OfType<IAutoSaveUser>().ToArray();

            // With auto-recovery disabled, all recovery data is discarded and only a preview close
            // runs. Its result is returned, and no final close happens here.
            if (!IsRestartManagerEnabled)
            {
                allAutoSaveUsers.ForEach(a => a.GetAutoRecovery().Clear());
                return InternalClosing(CloseMode.Preview);
            }

            var unsavedDocuments = allAutoSaveUsers.Where(autoSaveUser => autoSaveUser.HasOpenItems)
                                                   .ToList();
            if (unsavedDocuments.Any())
            {
                // A description is passed only for a single unsaved item; with two, it is null.
                var itemDescription = unsavedDocuments.Count == 1 ? unsavedDocuments.First().ItemDescription : null;
                var result = m_container.Resolve<IClosingDialogController>().ShowDialog(allAutoSaveUsers, itemDescription);
                // Only an explicit false result cancels the close.
                if (result == false)
                {
                    // Cancel pressed
                    return CancelResult.Cancel;
                }
            }
            else
            {
                allAutoSaveUsers.Select(a => a.GetAutoRecovery())
                                .ForEach(a => a.Clear());
            }

            // Only the first link target that is an Activity gets this preview call, and its
            // result is ignored.
            m_linkTargets.OfType<Activity>().FirstOrDefault()?.Closing(CloseMode.Preview);

            // Saving complete, so blow it all away
            allAutoSaveUsers.Select(a => a.GetAutoRecovery())
                            .ForEach(a =>
                            {
                                // Each auto-save user is flushed and then terminated in turn, so
                                // termination never precedes that user's flush.
                                WaitWithDispatcher.Wait(a.PersistAndFlush());
                                a.Terminate();
                            });

            return InternalClosing(CloseMode.FinalClose);
        }

        /// <summary>
        /// Settings are loaded on every access, and the call blocks on Result until the load
        /// completes.
        /// </summary>
        public bool IsRestartManagerEnabled => m_settingsRepository.Load<IAutoRecoveryGlobalSettings>().Result.Enabled;

        public void Shutdown()
        {
            // The data is persisted up front so that a later Closing call takes the forced path
            // without showing the dialog.
            if (IsRestartManagerEnabled)
            {
                PersistAutoRecovery();
                m_forceClose = true; // DO NOT ASK ME AGAIN
            }

            Application.Current.Shutdown();
        }

        /// <summary>
        /// In Preview mode, the first result other than None stops the loop and is returned. In
        /// FinalClose mode, every target is called and None is returned.
        /// </summary>
        private CancelResult InternalClosing(CloseMode mode)
        {
            foreach (var activity in m_linkTargets)
            {
                var result = activity.Closing(mode);
                if (mode == CloseMode.Preview && result != CancelResult.None)
                {
                    return result;
                }
            }
            return CancelResult.None;
        }

        public ObservableCollection<IActivityViewModel> ActivityViewModels { get; }

        public IActivityViewModel SelectedActivity
        {
            get => m_selectedActivity;
            set
            {
                var oldActivity = m_selectedActivity;
                // When the value is unchanged, nothing below runs: no state write, foreground
                // change or usage count.
                if (!UpdateProperty(ref m_selectedActivity, value))
                {
                    return;
                }

                // The saved name is what OnInitializationCompleted uses to reselect the activity.
                m_state.CurrentActivity = m_selectedActivity?.Activity.Name;

                if (oldActivity?.Activity is IForegroundAware oldForegroundAwareActivity)
                {
                    oldForegroundAwareActivity.IsInForeground = false;
                }

                if (m_selectedActivity?.Activity is IForegroundAware newForegroundAwareActivity)
                {
                    newForegroundAwareActivity.IsInForeground = true;
                }
                if (value != null)
                {
                    var activity = value.Activity?.Name;
                    if (activity != null)
                    {
                        // For an activity named Watchlist, the counter key is
                        // "Viewer.Activate.Activity.Watchlist".
                        m_usageCounter.Increment("Viewer.Activate.Activity." + activity);
                    }
                }
            }
        }

        public void Open(IReadOnlyCollection<Mri> links, string linkType)
        {
            // The progress tracker gets the token source, so it can cancel the operation. The
            // token reaches only the file-link pass of OpenCore.
            var cancellationTokenSource = new CancellationTokenSource();
            var task = OpenCore(links, linkType, cancellationTokenSource.Token).IgnoreExceptions();
            m_container.Resolve<IProgressTrackerController>()
                       .ShowProgressTracker(task, cancellationTokenSource, $"Opening {linkType}...");
        }

        public void OpenShell(IReadOnlyCollection<Mri> links)
        {
            TaskUtilities.VerifyAccess();
            // Links dropped before InitializationDone are silently ignored.
            if (m_initializing)
            {
                return;
            }
            OpenCore(links, "link(s)", CancellationToken.None).IgnoreExceptions();
        }

        public void InitializationDone()
        {
            // Activities become link targets only here. Before this point, only explicitly
            // registered targets receive links and closing calls.
            m_initializing = false;
            // Add activities as link targets after startup completes
            m_linkTargets.AddRange(ActivityViewModels.Select(a => a.Activity));
        }

        private async Task OpenCore(IReadOnlyCollection<Mri> links,
                                    string linkType,
                                    CancellationToken cancellationToken)
        {
            TaskUtilities.VerifyAccess();

            try
            {
                var tasks = new List<Task<IReadOnlyCollection<Mri>>>(m_linkTargets.Count);
                IReadOnlyCollection<Mri>[] results;

                // Give each open action link target the chance to process supported links...
                foreach (var linkTarget in m_linkTargets)
                {
                    // In the first pass, every target gets the full list concurrently and returns
                    // the links it handled as actions.
                    tasks.Add(linkTarget.OpenActionLinks(links));
                }
                results = await Task.WhenAll(tasks).ConfigureAwait(true);
                var handledLinks = new HashSet<Mri>(results.SelectMany(x => x));

                // Every target in the second pass sees the same remaining list, so one link may be
                // opened by several targets.
                var otherLinks = links.Except(handledLinks).ToList();
                tasks.Clear();

                // Give each link target the chance to process supported links...
                foreach (var linkTarget in m_linkTargets)
                {
                    tasks.Add(linkTarget.OpenFileLinks(otherLinks, cancellationToken));
                }

                // ...and wait for all of them to complete.
                results = await Task.WhenAll(tasks).ConfigureAwait(true);
                results.SelectMany(res => res).ForEach(link => handledLinks.Add(link));

                // Example: links A, B and C, where A is handled as an action and B as a file. Only
                // C is reported, as "Link(s) not recognized: C" for linkType "link(s)".
                var unhandledLinks = links.Except(handledLinks).ToList();
                if (unhandledLinks.Count > 0)
                {
                    m_errorSink.ReportUserError("{0} not recognized: {1}", linkType.CapitalizeFirstLetter(), String.Join("\n", unhandledLinks));
                }
            }
            catch (Exception e)
            {
                // Any failure, including cancellation through the token, is reported as a failure
                // to process the links.
                m_errorSink.ReportError(e, "Failed to process {0}.", linkType);
            }
        }

        /// <summary>
        /// True only when the selected activity is a document activity whose active document is a
        /// file document.
        /// </summary>
        public bool HasActiveDocument => m_selectedActivity?.Activity is IDocumentActivity activity && activity.ActiveDocument is IFileDocument;

        public async Task<System.Xml.Linq.XDocument> GetXDocument(bool embedInHouseSeries)
        {
            if (HasActiveDocument == false)
            {
                return null;
            }

            var activity = (IDocumentActivity)m_selectedActivity.Activity;

            using (var stream = new MemoryStream())
            {
                // The document is written into memory rather than to disk. With
                // ConfigureAwait(false), the lines after this await may run off the UI thread.
                await ((IFileDocument)activity.ActiveDocument).Store(stream, false, true, embedInHouseSeries, CancellationToken.None)
                                                             .ConfigureAwait(false);
                // The stream is rewound so that the XML reader starts from the first byte written.
                stream.Position = 0;
                using (var reader = System.Xml.XmlReader.Create(stream))
                {
                    return System.Xml.Linq.XDocument.Load(reader);
                }
            }
        }
    }
}
