using System.Collections.Generic;
using Belnetor.Framework.WpfClient.Infrastructure;

namespace Belnetor.Viewer.Modules.CommandBar
{
    /// <summary>
    /// A holder of command bars, such as an activity: its bars and the command groups whose bars it
    /// prefers, in order.
    /// </summary>
    public interface ICommandBarContext
    {
        IReadOnlyList<ICommandBar> CommandBars { get; }

        IEnumerable<string> CommandBarPriority { get; }
    }
}
