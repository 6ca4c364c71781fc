// Stand-in for the framework's Belnetor.Framework.Common.Analytics namespace; not the real code.
using System;

namespace Belnetor.Framework.Common.Analytics
{
    [Flags]
    public enum AnalysisOutputCapabilities
    {
        None = 0,
        Presentation = 1,
    }
}
