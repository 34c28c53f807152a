/*
 * Pairs a display name with a RegionDib value as a selectable item, comparable to other items by
 * both.
 */
using Core.Lib.Interface;
using System;

namespace Core.Utils
{
    public class LocalizationDibRegion : ISelectableItem<RegionDib>, IEquatable<ISelectableItem<RegionDib>>
    {
        public string Name { get; set; }
        public RegionDib Value { get; set; }

        public bool Equals(ISelectableItem<RegionDib> other)
        {
            if (other == null)
                return false;

            // Name comparison is case-sensitive, so differing case fails before Value is checked.
            if (Name.Equals(other.Name))
                return Value.Equals(other.Value);
            else
                return false;
        }
    }
}
