// Stand-in for the framework's Belnetor.Framework.Communication namespace; not the real code.
namespace Belnetor.Framework.Communication
{
    public enum CachePreference
    {
        DownloadIfExpired,
        PreferCacheEvenIfExpired,
    }
}
