using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.ParameterComparer
{
    /// <summary>
    ///     Provides functionality for working with privder attributes that defines the column order.
    /// </summary>
    public class ColumnIndexAttributeHelper
    {
        /// <summary>
        ///     Returns for given type PropertyDescriptors in order, defined by <see cref="ColumnIndexAttribute"/> defined for properties for this type.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="columnIndex"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PropertyDescriptor GetPropertyDescriptorByColumnIndex(object item, int columnIndex)
        {
            // Collects the visible properties of the item's runtime type, or of its custom type
            // descriptor if it has one.
            List<PropertyDescriptor> propertyDescriptors = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor propertyDescriptor in (IEnumerable)TypeDescriptor.GetProperties(item))
            {
                BrowsableAttribute browsableAttribute = propertyDescriptor.Attributes.OfType<BrowsableAttribute>().FirstOrDefault();
                // Only an explicit Browsable(false) hides a property; a property with no
                // BrowsableAttribute is kept.
                if (browsableAttribute != null && !browsableAttribute.Browsable)
                {
                    continue;
                }
                propertyDescriptors.Add(propertyDescriptor);
            }
            // OrderBy is stable, so properties with equal keys keep the TypeDescriptor order.
            // Properties without a ColumnIndexAttribute get key 1000 and land after those with
            // smaller indexes. Example: keys 2, 1000, 0 give the order 0, 2, 1000.
            propertyDescriptors = propertyDescriptors.OrderBy(p => OrdeyKeySelector(p)).ToList();
            // columnIndex is a position in the filtered, sorted list, not a ColumnIndex value. A
            // negative index or one at or past the count throws ArgumentOutOfRangeException.
            return propertyDescriptors[columnIndex];
        }

        /// <summary>
        ///     Compares two PropertyDescripor objects and returns a value indicating weth value of one property is before from prorperty presented object.
        /// </summary>
        public class PropertydescriptorIndexComparer : IComparer
        {
            /// <summary>
            ///     Compares given property descriptors accordingly to their order in the settings view.
            /// </summary>
            /// <param name="x"></param>
            /// <param name="y"></param>
            /// <returns></returns>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public int Compare(object x, object y)
            {
                PropertyDescriptor xPropertyDescriptor = x as PropertyDescriptor;
                PropertyDescriptor yPropertyDescriptor = y as PropertyDescriptor;
                if (xPropertyDescriptor == null && yPropertyDescriptor == null)
                {
                    return 0;
                }
                // Null, or anything that is not a PropertyDescriptor, sorts after every
                // descriptor.
                if (xPropertyDescriptor == null)
                {
                    return 1;
                }
                if (yPropertyDescriptor == null)
                {
                    return -1;
                }
                ColumnIndexAttribute columnIndexAttributeFromXPropertyDescriptor = xPropertyDescriptor.Attributes.OfType<ColumnIndexAttribute>().FirstOrDefault();
                ColumnIndexAttribute columnIndexAttributeFromYPropertyDescriptor = yPropertyDescriptor.Attributes.OfType<ColumnIndexAttribute>().FirstOrDefault();
                if (columnIndexAttributeFromXPropertyDescriptor == null && columnIndexAttributeFromYPropertyDescriptor == null)
                {
                    return 0;
                }
                // Here a descriptor without the attribute sorts after every attributed one,
                // whatever its index. This differs from OrdeyKeySelector, which places it at 1000.
                if (columnIndexAttributeFromXPropertyDescriptor == null)
                {
                    return 1;
                }
                if (columnIndexAttributeFromYPropertyDescriptor == null)
                {
                    return -1;
                }
                // Comparing with == and > rather than returning the difference avoids integer
                // overflow on extreme indexes.
                if (columnIndexAttributeFromXPropertyDescriptor.ColumnIndex == columnIndexAttributeFromYPropertyDescriptor.ColumnIndex)
                {
                    return 0;
                }
                if (columnIndexAttributeFromXPropertyDescriptor.ColumnIndex > columnIndexAttributeFromYPropertyDescriptor.ColumnIndex)
                {
                    return 1;
                }
                return -1;
            }
        }

        /// <summary>
        ///     Key selector for getting order attribute value for a column settings item.
        /// </summary>
        /// <param name="info">
        ///     Source item.
        /// </param>
        /// <returns>
        ///     Value of a 'column order' attribute.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int OrdeyKeySelector(PropertyInfo info)
        {
            // A null PropertyInfo is treated like a property without the attribute.
            if (info == null)
            {
                return 1000;
            }

            // SingleOrDefault throws InvalidOperationException if more than one
            // ColumnIndexAttribute is found, inherited ones included. The PropertyDescriptor
            // overload takes the first one instead.
            ColumnIndexAttribute columnIndexAttribute = info.GetCustomAttributes(typeof(ColumnIndexAttribute), true).SingleOrDefault() as ColumnIndexAttribute;
            return columnIndexAttribute == null
                       ? 1000
                       : columnIndexAttribute.ColumnIndex;
        }

        /// <summary>
        ///     Key selector for getting order attribute value for a column settings item.
        /// </summary>
        /// <param name="info">
        ///     Source item.
        /// </param>
        /// <returns>
        ///     Value of a 'column order' attribute.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int OrdeyKeySelector(PropertyDescriptor info)
        {
            if (info == null)
            {
                return 1000;
            }

            // A missing attribute gives 1000, so it ties with an explicit index of 1000 and sorts
            // before larger indexes.
            ColumnIndexAttribute columnIndexAttribute = info.Attributes.OfType<ColumnIndexAttribute>().FirstOrDefault();
            return columnIndexAttribute == null
                       ? 1000
                       : columnIndexAttribute.ColumnIndex;
        }
    }
}
