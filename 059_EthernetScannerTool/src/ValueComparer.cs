/*
 * Compares two strings as values of T after converting them with T's TypeDescriptor converter, so
 * numbers compare by value rather than as text.
 */
using System;
using System.ComponentModel;

namespace EthernetScannerTool
{
    public class ValueComparer<T> : IValueComparer where T : IComparable<T>
    {
        /// <summary>
        /// Compare two outputs to each other.
        /// </summary>
        /// <param name="lValue">lValue is input from left.</param>
        /// <param name="rValue">rValue is the input from the right.</param>
        public bool IsLessOrEqual(string lValue, string rValue)
        {
            // An empty value on either side means there is no constraint, so the pair passes.
            if (string.IsNullOrEmpty(lValue) || string.IsNullOrEmpty(rValue))
            {
                return true;
            }

            T typedLValue;
            T typedRValue;
            // Any conversion failure fails the check. Example with T as int: "5" and "10" give
            // true, while "10" and "x" give false.
            if (!TryConvert(lValue, out typedLValue) || !TryConvert(rValue, out typedRValue))
            {
                return false;
            }

            return typedLValue.CompareTo(typedRValue) <= 0;
        }

        #region Methods

        private static bool TryConvert(string input, out T convertedValue)
        {
            try
            {
                TypeConverter converter = TypeDescriptor.GetConverter(typeof(T));
                if (converter != null)
                {
                    convertedValue = (T)converter.ConvertFromString(input);
                    return true;
                }
            }
            catch
            {
            }

            convertedValue = default(T);
            return false;
        }
        #endregion
    }
}
