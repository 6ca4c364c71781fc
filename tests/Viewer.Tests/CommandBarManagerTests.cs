/*
 * Drives CommandBarManager through a fake shell. Each test puts a context on the Shell provider
 * and sends ActivityChangedEvent on the process-wide WeakReferenceMessenger, then reads the
 * manager's CommandBars and its SelectedBar index. Context builds one new Bar per group name and
 * carries a priority list of group names. Select always sets the context before sending the event.
 * xUnit makes a new class instance per test, so each test has its own shell and manager.
 */
using System;
using System.Collections.Generic;
using Belnetor.Framework.WpfClient.Infrastructure;
using Belnetor.Viewer.Activities;
using Belnetor.Viewer.Modules.CommandBar;
using CommunityToolkit.Mvvm.Messaging;
using Xunit;

namespace Belnetor.Viewer.Tests
{
    public sealed class CommandBarManagerTests
    {
        private sealed record Bar(string CommandGroup) : ICommandBar
        {
            /// <summary>
            /// Each instance gets a new Guid, and as a record property it takes part in equality,
            /// so two Bars of the same group are never equal; a replaced bar can be told from the
            /// old one.
            /// </summary>
            public Guid Identifier { get; } = Guid.NewGuid();

            public string Description => CommandGroup;
        }

        private sealed class Context : ICommandBarContext
        {
            public Context(params string[] groups)
            {
                CommandBars = Array.ConvertAll(groups, group => (ICommandBar)new Bar(group));
            }

            /// <summary>
            /// Settable so a test can swap the bars of a context it has already selected.
            /// </summary>
            public IReadOnlyList<ICommandBar> CommandBars { get; set; }

            public IEnumerable<string> CommandBarPriority { get; init; } = Array.Empty<string>();
        }

        /// <summary>
        /// Stands for the shell: the context of the selected activity.
        /// </summary>
        private sealed class Shell : ICommandBarContextProvider
        {
            public ICommandBarContext CommandBarContext { get; set; }
        }

        private readonly Shell m_shell = new Shell();
        private readonly CommandBarManager m_manager;

        public CommandBarManagerTests()
        {
            m_manager = new CommandBarManager(m_shell);
        }

        /// <summary>
        /// Selects the context's activity, as the activity manager announces it.
        /// </summary>
        private void Select(ICommandBarContext context)
        {
            m_shell.CommandBarContext = context;
            WeakReferenceMessenger.Default.Send(new ActivityChangedEvent());
        }

        [Fact]
        public void ActivityChangeShowsTheBarsOfTheNewContextWithThePreferredBarSelected()
        {
            // Bars are FileBar 0, ChartBar 1 and PresentationBar 2 and 3. PresentationBar leads
            // the priority, and the expected index is 3, that group's last bar.
            var context = new Context("FileBar", "ChartBar", "PresentationBar", "PresentationBar") { CommandBarPriority = new[] { "PresentationBar", "ChartBar" } };

            Select(context);

            Assert.Equal(context.CommandBars, m_manager.CommandBars);
            Assert.Equal(3, m_manager.SelectedBar);
        }

        [Fact]
        public void PreferredBarComesFromTheFirstPriorityGroupPresentElseTheFirstBar()
        {
            // PresentationBar is absent, so ChartBar decides and index 2, its last bar, is
            // expected; in the next context no priority group is present, so 0 is expected.
            Select(new Context("FileBar", "ChartBar", "ChartBar", "SizeBar") { CommandBarPriority = new[] { "PresentationBar", "ChartBar", "SizeBar" } });
            Assert.Equal(2, m_manager.SelectedBar);

            Select(new Context("FileBar", "ChartBar") { CommandBarPriority = new[] { "PresentationBar" } });
            Assert.Equal(0, m_manager.SelectedBar);
        }

        [Fact]
        public void ComingBackToAContextRestoresTheBarLastChosenThere()
        {
            var library = new Context("FileBar", "ChartBar", "PresentationBar") { CommandBarPriority = new[] { "PresentationBar" } };
            var news = new Context("NewsBar", "SearchBar");

            Select(library);
            m_manager.SelectedBar = 1;
            Select(news);
            // News has no priority list, so its first bar, 0, is expected.
            Assert.Equal(0, m_manager.SelectedBar);
            Select(library);

            Assert.Equal(1, m_manager.SelectedBar);
        }

        [Fact]
        public void ARememberedBarThatIsGoneGivesWayToThePreferredBar()
        {
            var library = new Context("FileBar", "ChartBar", "PresentationBar") { CommandBarPriority = new[] { "PresentationBar" } };
            Select(library);
            m_manager.SelectedBar = 0;

            // These are fresh Bar instances, so the remembered FileBar at 0 is not among them even
            // though its group is; PresentationBar now sits at 1.
            library.CommandBars = new Context("FileBar", "PresentationBar").CommandBars;
            Select(library);

            Assert.Equal(1, m_manager.SelectedBar);
        }

        [Fact]
        public void ActivatingAGroupSelectsItsFirstBarAndAnUnknownGroupKeepsTheSelection()
        {
            Select(new Context("FileBar", "ChartBar", "ChartBar", "PresentationBar"));

            m_manager.ActivateCommandBarGroup("ChartBar");
            Assert.Equal(1, m_manager.SelectedBar);

            // Group names match case-sensitively here: lower case finds no group and the selection
            // stays 1.
            m_manager.ActivateCommandBarGroup("chartbar");
            Assert.Equal(1, m_manager.SelectedBar);
        }

        [Fact]
        public void NoContextLeavesNoBarsAndBarsShownThenCanBeActivated()
        {
            Select(new Context("FileBar", "ChartBar"));

            Select(null);

            Assert.Empty(m_manager.CommandBars);

            m_manager.Show(new Bar("FileBar"));
            m_manager.Show(new Bar("ChartBar"));
            m_manager.ActivateCommandBarGroup("ChartBar");
            Assert.Equal(1, m_manager.SelectedBar);
        }
    }
}
