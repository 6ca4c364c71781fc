// Stand-in for Prism's Prism.Regions namespace (no Prism package is served here); not Prism's code.
using System;
using System.Collections.Generic;

namespace Prism.Regions
{
    public interface IRegionManager
    {
        IRegionManager RegisterViewWithRegion(string regionName, Func<object> getContentDelegate);
    }

    /// <summary>
    /// Keeps the view factories of each region until the shell asks for a region's content.
    /// </summary>
    public class RegionManager : IRegionManager
    {
        private readonly Dictionary<string, List<Func<object>>> m_regions = new Dictionary<string, List<Func<object>>>();

        public IRegionManager RegisterViewWithRegion(string regionName, Func<object> getContentDelegate)
        {
            if (!m_regions.TryGetValue(regionName, out var views))
            {
                m_regions[regionName] = views = new List<Func<object>>();
            }
            views.Add(getContentDelegate);
            return this;
        }
    }
}
