/*
 * Recursively compares two objects against a given type and builds a tree of ComparisonResult
 * nodes, each holding the source, the target and a mismatch kind. A null pair, an IComparable
 * value, a pair of arrays and any other object each take their own path. Comparable values are
 * settled by CompareTo. Arrays match their elements on a key property. Other objects recurse into
 * their browsable properties in column-index order. A parent node is marked Property when any
 * child node reports a mismatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using Core.Lib.Extensions;

namespace DRAVEVIO.ParameterComparer
{
    public class ObjectComparer
    {
        public static ComparisonResult Compare<T>(object source, object reference)
        {
            return Compare(source, reference, typeof(T));
        }
        public static ComparisonResult Compare(object source, object reference, Type type)
        {
            ComparisonResult comparisonResult;

            if (type is null)
            {
                throw new ArgumentNullException("Cannot Compare a normal Object with Comparable Object");
            }

            comparisonResult = new ComparisonResult(type);
            comparisonResult.Source = source;
            comparisonResult.Target = reference;

            // Null cases finish at once: both null gives None, and a null source with a non-null
            // reference gives OnlyReference.
            if (source == null)
            {
                if (reference == null)
                {
                    comparisonResult.MismatchType = MismatchType.None;
                    return comparisonResult;
                }
                else
                {
                    comparisonResult.MismatchType = MismatchType.OnlyReference;
                    return comparisonResult;
                }
            }
            if (reference == null)
            {
                comparisonResult.MismatchType = MismatchType.OnlySource;
                return comparisonResult;
            }

            // Strings and other IComparable values skip the type checks and the property walk and
            // go straight to CompareTo below.
            var sourceAsComparable = source as IComparable;

            if (sourceAsComparable is null)//propotiesdon't Implement IComparable
            {
                Type sourceType = source.GetType();
                Type referenceType = reference.GetType();

                // An ArgumentException here aborts the whole recursive comparison, including any
                // parent object or array being compared.
                if (!type.IsAssignableFrom(sourceType))
                {
                    throw new ArgumentException(string.Format("Source Object:{0} is not of type {1}", sourceType, type));
                }

                if (!type.IsAssignableFrom(referenceType))
                {
                    throw new ArgumentException(string.Format("Reference Object:{0} is not of type {1}", referenceType, type));
                }

                // Only a pair of arrays goes to element matching; if just one side is an array,
                // both fall through to the property walk.
                if (sourceType.IsArray && referenceType.IsArray)
                    return (ComparisonResult)ArrayComparison(source as Array, reference as Array);

                // The sort decides the order of SubComparisions, and each child is compared as the
                // declared property type, not the runtime type of its value.
                var properties = type.GetBrowsableProperties().OrderBy(p => ColumnIndexAttributeHelper.OrdeyKeySelector(p)).ToArray();
                int index = 0;
                for (; index < properties.Length; index++)
                {
                    PropertyInfo propertyInfo = properties[index];
                    var sourceValue = propertyInfo.GetValue(source, null);
                    var refValue = propertyInfo.GetValue(reference, null);
                    comparisonResult.SubComparisions.Add(Compare(sourceValue, refValue, propertyInfo.PropertyType));
                }
                if (comparisonResult.SubComparisions.Any(p => p.MismatchType != MismatchType.None))
                    comparisonResult.MismatchType = MismatchType.Property;
                else
                    comparisonResult.MismatchType = MismatchType.None;
                return comparisonResult;
            }

            // Any non-zero CompareTo result counts as a Property mismatch, so a differing leaf
            // value is reported the same way as a differing object.
            if (sourceAsComparable.CompareTo(reference) == 0)
                comparisonResult.MismatchType = MismatchType.None;
            else
                comparisonResult.MismatchType = MismatchType.Property;
            return comparisonResult;
        }


        private static ComparisonResult ArrayComparison(System.Array source, System.Array reference)
        {
            var res = new ComparisonResult(typeof(Array));

            res.Source = source;
            res.Target = reference;
            var type = source.GetType().GetElementType();
            var keyProperty = GetKeyProperty(type);

            // When the element type has no public properties, the result goes back with no
            // sub-comparisons and its MismatchType is not set here.
            if (keyProperty is null)
            {
                return res;
            }
            var enumerator = source.GetEnumerator();
            var referenceList = reference.OfType<object>();

            // For EnumValue only the first reference element per Value is kept, so that
            // ToDictionary does not throw on repeated keys.
            if (type == typeof(EnumValue))
                referenceList = referenceList.GroupBy(keyProperty.GetValue).Select(p => p.First());

            var referenceToCompare = referenceList.ToDictionary(keyProperty.GetValue);

            while (enumerator.MoveNext())
            {

                // This stays null when no reference element has the same key, so the recursive
                // Compare yields OnlySource for that item.
                object nulll;

                var item = enumerator.Current;
                var key = keyProperty.GetValue(item);

                // Each matched entry is removed so that only unmatched references remain for the
                // loop below. For example, source keys {1,2} and reference keys {2,3} give 1 as
                // OnlySource, 2 compared, and 3 as OnlyReference.
                if (referenceToCompare.TryGetValue(key, out nulll))
                    referenceToCompare.Remove(key);

                res.SubComparisions.Add(Compare(item, nulll, source.GetType().GetElementType()));
            }
            foreach (var item in referenceToCompare.Values)
            {
                var itemRes = new ComparisonResult(type); itemRes.Source = null; itemRes.Target = item;
                itemRes.MismatchType = MismatchType.OnlyReference;
                res.SubComparisions.Add(itemRes);
            }
            if (res.SubComparisions.Any(p => p.MismatchType != MismatchType.None))
                res.MismatchType = MismatchType.Property;
            else
                res.MismatchType = MismatchType.None;
            return res;
        }
        private static PropertyInfo GetKeyProperty(Type type)
        {
            if (type == typeof(EnumValue))
            {
                // EnumValue elements are keyed on Value; any other type uses the first property
                // reflection returns.
                return type.GetProperties().FirstOrDefault(item => item.Name == "Value");
            }
            return type.GetProperties().FirstOrDefault();
        }
    }
}
