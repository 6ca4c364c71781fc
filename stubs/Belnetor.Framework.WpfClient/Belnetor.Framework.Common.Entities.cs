// Stand-in for the framework's Belnetor.Framework.Common.Entities namespace; not the real code.
namespace Belnetor.Framework.Common.Entities
{
    public sealed class SeriesName
    {
        private readonly bool m_isInHouse;

        public SeriesName(string name, bool isInHouse)
        {
            m_isInHouse = isInHouse;
        }

        /// <summary>
        /// In-house series are the user's own, not the data provider's.
        /// </summary>
        public bool IsInHouse()
        {
            return m_isInHouse;
        }
    }
}
