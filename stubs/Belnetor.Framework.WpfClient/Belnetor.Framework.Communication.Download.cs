// Stand-in for the framework's Belnetor.Framework.Communication.Download namespace; not the real code.
namespace Belnetor.Framework.Communication.Download
{
    /// <summary>
    /// Downloads wait until the application allows them.
    /// </summary>
    public static class AllowDownloads
    {
        public static bool IsAllowed { get; set; }
    }
}
