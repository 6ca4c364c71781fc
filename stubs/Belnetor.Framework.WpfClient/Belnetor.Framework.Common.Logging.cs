// Stand-in for the framework's Belnetor.Framework.Common.Logging namespace; not the real code.
using System;

namespace Belnetor.Framework.Common.Logging
{
    public interface ILogger
    {
        void LogDebug(string message);

        void LogInfo(string message);

        void LogError(Exception exception, string message);
    }
}
