// Stand-in for Prism (not served by the package registry here): places views into named regions.
using System;

namespace Prism.Regions
{
    public interface IRegionManager
    {
        /// <summary>
        /// Shows a view of <paramref name="viewType"/> in every control that is, or later becomes,
        /// the region named <paramref name="regionName"/>.
        /// </summary>
        IRegionManager RegisterViewWithRegion(string regionName, Type viewType);
    }
}
