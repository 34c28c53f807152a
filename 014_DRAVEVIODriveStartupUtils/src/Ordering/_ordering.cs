/*
 * Returns an object's or a type's property descriptors ordered by PropertyOrderAttribute. Both
 * public entry points get descriptors from TypeDescriptor and pass them to one shared helper. The
 * helper pairs each property name with its attribute's Order, or with the caller's default, sorts
 * those pairs, and passes the sorted names to PropertyDescriptorCollection.Sort to build the
 * result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Utils.Ordering
{
    public static class OrderingHelper
    {
        public static PropertyDescriptorCollection GetPropertiesOrdered(this object source, int defaultOrderValue)
        {
            // A null instance yields the empty collection instead of querying TypeDescriptor.
            if (source == null)
            {
                return PropertyDescriptorCollection.Empty;
            }

            return UtilitiesGetPropertiesOrdered(TypeDescriptor.GetProperties(source), defaultOrderValue);
        }

        /// <summary>
        /// Works from the type alone, so no instance is needed.
        /// </summary>
        public static PropertyDescriptorCollection GetPropertiesOrdered<T>(int defaultOrderValue)
        {
            return UtilitiesGetPropertiesOrdered(TypeDescriptor.GetProperties(typeof(T)), defaultOrderValue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static PropertyDescriptorCollection UtilitiesGetPropertiesOrdered(object properties, int defaultOrderValue)
        {
            if (properties == null)
            {
                return PropertyDescriptorCollection.Empty;
            }

            var propertyOrderPairList = new List<PropertyOrderPair>();
            foreach (PropertyDescriptor property in ((IEnumerable)properties).OfType<PropertyDescriptor>())
            {
                if (property == null || property.Attributes == null)
                {
                    continue;
                }

                PropertyOrderAttribute propertyOrderAttribute = property.Attributes.OfType<PropertyOrderAttribute>().FirstOrDefault();

                // Properties without the attribute take defaultOrderValue; for example, orders A=2
                // and B=1 plus an unmarked C with default 5 sort as B, A, C.
                propertyOrderPairList.Add(new PropertyOrderPair(property.Name, (propertyOrderAttribute?.Order ?? defaultOrderValue)));
            }

            propertyOrderPairList.Sort();

            return ((PropertyDescriptorCollection)properties).Sort(propertyOrderPairList.Select(x => x.Name).ToArray());
        }
    }

    public class PropertyOrderPair : IComparable
    {
        private readonly string name;
        private readonly int order;

        public PropertyOrderPair(string name, int order)
        {
            this.name = name;
            this.order = order;
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        /// <summary>
        /// Lower Order sorts first; equal Orders fall back to a case-insensitive invariant name
        /// comparison, so "alpha" and "Beta" at the same Order give alpha, Beta.
        /// </summary>
        public int CompareTo(object obj)
        {
            int compareToOrder = ((PropertyOrderPair)obj).order;

            if (compareToOrder == order)
            {
                // Same order value, so compare alphabetically to determine placement
                return string.Compare(name, ((PropertyOrderPair)obj).name, true, System.Globalization.CultureInfo.InvariantCulture);
            }

            // Smaller order values come first
            return compareToOrder > order ? -1 : 1;
        }
    }
}
