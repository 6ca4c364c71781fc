// Stand-in for the framework's Belnetor.Framework.Common.Entities namespace; not the real code.
namespace Belnetor.Framework.Common.Entities
{
    public sealed class SeriesName
    {
        /// <summary>
        /// In-house series are the user's own, not the data provider's; the stand-in engine uses
        /// no series.
        /// </summary>
        public bool IsInHouse()
        {
            return false;
        }
    }
}
