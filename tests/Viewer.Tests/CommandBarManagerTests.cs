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
            public Guid Identifier { get; } = Guid.NewGuid();

            public string Description => CommandGroup;
        }

        private sealed class Context : ICommandBarContext
        {
            public IReadOnlyList<ICommandBar> CommandBars { get; init; }

            public IEnumerable<string> CommandBarPriority { get; init; }
        }

        /// <summary>
        /// Stands for the shell: the context of the selected activity.
        /// </summary>
        private sealed class Shell : ICommandBarContextProvider
        {
            public ICommandBarContext CommandBarContext { get; set; }
        }

        [Fact]
        public void ActivityChangeShowsTheBarsOfTheNewContextWithThePreferredBarSelected()
        {
            var shell = new Shell();
            var manager = new CommandBarManager(shell);
            var bars = new ICommandBar[] { new Bar("FileBar"), new Bar("ChartBar"), new Bar("PresentationBar"), new Bar("PresentationBar") };
            shell.CommandBarContext = new Context { CommandBars = bars, CommandBarPriority = new[] { "PresentationBar", "ChartBar" } };

            WeakReferenceMessenger.Default.Send(new ActivityChangedEvent());

            Assert.Equal(bars, manager.CommandBars);
            Assert.Equal(3, manager.SelectedBar);
        }
    }
}
