using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belnetor.Framework.AnalyticsProperties;
using Belnetor.Framework.Common.Extensions;
using Belnetor.Framework.Utilities;
using Belnetor.Framework.WpfClient.Infrastructure;
using Belnetor.Viewer.Activities;
using CommunityToolkit.Mvvm.Messaging;

namespace Belnetor.Viewer.Modules.CommandBar
{
    /// <summary>
    /// Manages command bar display and visibility.
    /// </summary>
    public sealed class CommandBarManager : PropertyChangedBase, ICommandBarManager, ICommandBarService
    {
        public ObservableCollection<ICommandBar> CommandBars { get; } = [];

        public CommandBarManager(ICommandBarContextProvider commandBarContextProvider)
        {
            m_commandBarContextProvider = commandBarContextProvider;

            // The messenger holds this recipient weakly. The handler uses the recipient argument
            // instead of capturing this, so the subscription alone does not keep the manager
            // alive.
            WeakReferenceMessenger.Default.Register<CommandBarManager, ActivityChangedEvent>(
                this,
                (recipient, _) => recipient.HandleActivityChanged());

            Observe(Utilities.ExtractPropertyName(() => SelectedBar), HandleActiveCommandBarChanged);
        }

        private void HandleActivityChanged()
        {
            // An activity change always tries to bring back the bar last chosen in the current
            // context.
            Refresh(true);
        }

        public void Show(ICommandBar bar)
        {
            CommandBars.Add(bar);
        }

        public void Hide(ICommandBar bar)
        {
            CommandBars.Remove(bar);
        }

        public void NotifyRefresh(bool restoreSelection = false)
        {
            Refresh(restoreSelection);
        }

        public void ActivateCommandBarGroup(string name)
        {
            // Ordinal match on the first bar of that group. When no bar matches, the selection is
            // left unchanged.
            var match = CommandBars.IndexOf(c => string.Equals(c.CommandGroup, name, StringComparison.Ordinal));

            if (match < 0)
            {
                return;
            }

            SelectedBar = match;
        }

        /// <summary>
        /// Clears and recreates menu and toolbar, also hinting if command bar selection can be restored.
        /// </summary>
        /// <param name="restoreSelection">If selection should be restored to previous known command bar.</param>
        private void Refresh(bool restoreSelection = false)
        {
            // While the flag is claimed, the selection changes caused by clearing and refilling
            // the bars are not recorded as the remembered bar.
            using (m_isWorking.Claim())
            {
                CommandBars.Clear();

                // With no context or no bars, CommandBars stays empty and SelectedBar keeps its
                // old index.
                if (m_commandBarContextProvider.CommandBarContext?.CommandBars is IReadOnlyList<ICommandBar> newBars)
                {
                    CommandBars.AddRange(newBars);

                    ActivatePreferredCommandBar(restoreSelection);
                }
            }
        }

        private void ActivatePreferredCommandBar(bool restoreSelection)
        {
            if (m_commandBarContextProvider?.CommandBarContext is null)
            {
                return;
            }

            // The remembered bar is stored per context instance and identified by Identifier, not
            // by position.
            if (m_activeCommandBar.TryGetValue(m_commandBarContextProvider.CommandBarContext, out Guid id))
            {
                if (restoreSelection)
                {
                    var match = CommandBars.IndexOf(c => c.Identifier == id);

                    // A gap has been identified where the restored identifier won't be present in CommandBars.
                    // Example is having multiple documents, each with command bars, the returning to a document
                    // (with a new command context with new command bars). Validate the command bar exists.
                    if (match != -1)
                    {
                        // Restore command bar.
                        SelectedBar = match;
                        return;
                    }
                }

                // The entry is dropped when no restore was asked for or the bar is gone, so
                // priority selection applies next.
                m_activeCommandBar.Remove(m_commandBarContextProvider.CommandBarContext);
            }

            // Activate the preferred command bar from the highest priority group if available.
            foreach (string group in m_commandBarContextProvider.CommandBarContext.CommandBarPriority)
            {
                // Picks the last bar of the first priority group that has any bars. Later groups
                // are only tried when earlier ones are absent.
                var match = CommandBars.LastIndexOf(c => c.CommandGroup == group);

                if (match != -1)
                {
                    SelectedBar = match;
                    return;
                }
            }

            // Default to the first.
            SelectedBar = 0;
        }

        private void HandleActiveCommandBarChanged()
        {
            // Abort if working while clearing/refreshing, or with no context to remember the bar for.
            if (m_isWorking.IsClaimed || m_commandBarContextProvider.CommandBarContext is null)
            {
                return;
            }

            using (m_isWorking.Claim())
            {
                // A negative index means no bar is selected, so nothing is remembered for this
                // context.
                if (SelectedBar >= 0)
                {
                    // Note this command bar's identifier as being active to be restored (where possible).
                    m_activeCommandBar[m_commandBarContextProvider.CommandBarContext] = CommandBars[SelectedBar].Identifier;
                }
                else
                {
                    m_activeCommandBar.Remove(m_commandBarContextProvider.CommandBarContext);
                }
            }
        }

        public int SelectedBar
        {
            get { return m_selectedBar; }
            set
            {
                UpdateProperty(ref m_selectedBar, value);
            }
        }

        private readonly ICommandBarContextProvider m_commandBarContextProvider;
        private int m_selectedBar;
        private readonly IDictionary<ICommandBarContext, Guid> m_activeCommandBar = new Dictionary<ICommandBarContext, Guid>();
        private readonly InProgressFlag m_isWorking = new InProgressFlag();
    }
}
