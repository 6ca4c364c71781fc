// Stand-in for the framework's Belnetor.Framework.Logging.Log4Net namespace; not the real code.
using System;
using log4net;

namespace Belnetor.Framework.Logging.Log4Net
{
    internal sealed class Log4NetLogger : Belnetor.Framework.Common.Logging.ILogger
    {
        private readonly ILog m_log = LogManager.GetLogger(typeof(Log4NetLogger));

        public void LogDebug(string message) => m_log.Debug(message);

        public void LogInfo(string message) => m_log.Info(message);

        public void LogError(Exception exception, string message) => m_log.Error(message, exception);
    }
}
