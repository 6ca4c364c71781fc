// Stand-in for the framework's Belnetor.Framework.Logging namespace; not the real code.
using System;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;

namespace Belnetor.Framework.Logging
{
    public static class ApplicationLogging
    {
        /// <summary>
        /// Errors go to the named file in the user's local application data.
        /// </summary>
        public static void ConfigureClientLogging(string errorLogFileName)
        {
            var layout = new PatternLayout("%date [%thread] %-5level %logger - %message%newline%exception");
            layout.ActivateOptions();
            var appender = new FileAppender
            {
                File = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), errorLogFileName),
                Layout = layout,
                Threshold = Level.Error,
            };
            appender.ActivateOptions();
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(ApplicationLogging).Assembly), appender);
        }
    }
}
