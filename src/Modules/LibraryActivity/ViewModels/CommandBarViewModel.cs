/*
 * Pairs an existing command bar with a manuscript view model. Identifier, CommandGroup and
 * Description are read from the wrapped bar on each access, so the pair can be used wherever an
 * ICommandBar is expected.
 */
using Belnetor.Framework.WpfClient.Infrastructure;
using Belnetor.Framework.WpfClient.ViewModels;

namespace Belnetor.Viewer.Modules.LibraryActivity.ViewModels
{
	public sealed class CommandBarViewModel : ViewModelBase, ICommandBar
	{
		public CommandBarViewModel(ICommandBar inner, IManuscriptViewModel manuscript)
		{
			Content = inner;
			Manuscript = manuscript;
		}

		public IManuscriptViewModel Manuscript { get; }

		public ICommandBar Content { get; }

		public System.Guid Identifier => Content.Identifier;

        public string? CommandGroup => Content.CommandGroup;

        public string? Description => Content.Description;
    }
}
