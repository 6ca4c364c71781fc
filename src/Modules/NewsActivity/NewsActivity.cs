using System;
using System.Collections.Generic;
using Belnetor.Viewer.Modules.CommandBar;
using Belnetor.Framework;
using Belnetor.Framework.Browse.Actions;
using Belnetor.Framework.Utilities;
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Framework.WpfClient.Infrastructure;

namespace Belnetor.Viewer.Modules.NewsActivity
{
    /// <summary>
    ///     Represents an activity for reading and browsing the latest economic and financial news.
    /// </summary>
    public sealed class NewsActivity : ActivityBase, ICommandBarContext, ICommandBarSource
    {
        /// <inheritdoc />
        public IReadOnlyList<ICommandBar> CommandBars { get; } = Array.Empty<ICommandBar>();

        /// <summary>
        ///     Initializes a new instance of the <see cref="NewsActivity" /> class.
        /// </summary>
        /// <param name="resolver">The dependency resolver.</param>
        public NewsActivity(IResolver resolver)
            : base(resolver, "News", null)
        {
            // This activity is marked primary. The command bar list is an empty array that never
            // changes, so this activity has no command bars.
            IsPrimary = true;
        }
    }
}
