// Stand-in for the framework's Belnetor.Framework.Communication.Cache namespace; not the real code.
using System.Threading.Tasks;

namespace Belnetor.Framework.Communication.Cache
{
    public interface ICachePolicyManager
    {
        Task FindCachePolicyAsync(string name);
    }

    /// <summary>
    /// Cache policies come from the server; the stand-in reaches none and keeps the defaults.
    /// </summary>
    internal sealed class CachePolicyManager : ICachePolicyManager
    {
        public Task FindCachePolicyAsync(string name)
        {
            return Task.CompletedTask;
        }
    }
}
