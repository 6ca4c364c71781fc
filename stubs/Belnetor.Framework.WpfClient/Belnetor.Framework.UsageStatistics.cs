// Stand-in for the framework's Belnetor.Framework.UsageStatistics namespace; not the real code.
namespace Belnetor.Framework.UsageStatistics
{
    public interface IUsageCounter
    {
        void Increment(string name);
    }

    /// <summary>
    /// Usage statistics go to the server; the stand-in reaches none and sends nothing.
    /// </summary>
    internal sealed class UsageCounter : IUsageCounter
    {
        public void Increment(string name)
        {
        }
    }
}
