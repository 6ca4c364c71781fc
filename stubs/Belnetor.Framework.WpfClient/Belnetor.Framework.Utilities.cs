// Stand-in for the framework's Belnetor.Framework.Utilities namespace; not the real code.
using System;
using System.IO;
using Belnetor.Framework.Common;

namespace Belnetor.Framework.Utilities
{
    /// <summary>
    /// A flag that is set while a claim on it is held; claims nest.
    /// </summary>
    public sealed class InProgressFlag
    {
        private int m_claims;

        public bool IsClaimed => m_claims > 0;

        public IDisposable Claim()
        {
            m_claims++;
            return new Release(this);
        }

        private sealed class Release : IDisposable
        {
            private readonly InProgressFlag m_flag;

            public Release(InProgressFlag flag)
            {
                m_flag = flag;
            }

            public void Dispose()
            {
                m_flag.m_claims--;
            }
        }
    }

    public static class PathUtilities
    {
        public static bool IsTempFile(Mri path)
        {
            return path != null && path.IsLocal
                && path.ToString().StartsWith(Path.GetTempPath(), StringComparison.OrdinalIgnoreCase);
        }
    }

    public interface ITemporaryFileManager
    {
    }

    internal sealed class TemporaryFileManager : ITemporaryFileManager
    {
    }
}
