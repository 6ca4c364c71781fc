// Stand-in for the framework's Belnetor.Framework.Browse namespace; not the real code.
using System;
using System.Diagnostics;

namespace Belnetor.Framework.Browse
{
    public interface IDefaultBrowser
    {
        void BrowseTo(Uri uri);
    }

    public interface IOpenLinkInBrowser
    {
        void BrowseTo(Uri uri, bool newWindow);
    }

    /// <summary>
    /// Opens addresses with the system's default browser.
    /// </summary>
    internal sealed class DefaultBrowser : IDefaultBrowser, IOpenLinkInBrowser
    {
        public void BrowseTo(Uri uri)
        {
            Process.Start(new ProcessStartInfo(uri.AbsoluteUri) { UseShellExecute = true });
        }

        public void BrowseTo(Uri uri, bool newWindow)
        {
            BrowseTo(uri);
        }
    }
}
