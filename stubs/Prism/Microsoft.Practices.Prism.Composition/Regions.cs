// Stand-in for Prism 5 (Microsoft.Practices.Prism.Regions): written from the suite's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Practices.Prism.Regions
{
    public interface IRegion
    {
        string Name { get; }

        /// <summary>The views shown; here every view added is active.</summary>
        IEnumerable<object> ActiveViews { get; }

        /// <summary>
        /// Prism's Add returns the IRegionManager, while this stub returns nothing.
        /// </summary>
        void Add(object view);
    }

    /// <summary>A named region holding its views in the order added.</summary>
    public class Region : IRegion
    {
        private readonly List<object> views = new List<object>();

        public Region(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>
        /// A copy taken at each read, not Prism's live views collection that raises change
        /// notifications.
        /// </summary>
        public IEnumerable<object> ActiveViews => views.ToList();

        public void Add(object view)
        {
            if (view == null) throw new ArgumentNullException(nameof(view));
            if (views.Contains(view)) throw new InvalidOperationException("The view is already in region " + Name + ".");
            views.Add(view);
        }
    }

    public interface IRegionCollection : IEnumerable<IRegion>
    {
        /// <summary>The region of that name; a KeyNotFoundException if none was added.</summary>
        IRegion this[string regionName] { get; }

        void Add(IRegion region);
    }

    public interface IRegionManager
    {
        IRegionCollection Regions { get; }
    }

    /// <summary>Holds the named regions of the application.</summary>
    public class RegionManager : IRegionManager
    {
        public IRegionCollection Regions { get; } = new RegionCollection();

        private sealed class RegionCollection : IRegionCollection
        {
            private readonly Dictionary<string, IRegion> regions = new Dictionary<string, IRegion>();

            public IRegion this[string regionName]
            {
                get
                {
                    if (!regions.TryGetValue(regionName, out IRegion r))
                        throw new KeyNotFoundException("The region manager does not contain the " + regionName + " region.");
                    return r;
                }
            }

            public void Add(IRegion region)
            {
                if (regions.ContainsKey(region.Name)) throw new ArgumentException("Region " + region.Name + " is already registered.");
                regions.Add(region.Name, region);
            }

            public IEnumerator<IRegion> GetEnumerator() => regions.Values.GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
