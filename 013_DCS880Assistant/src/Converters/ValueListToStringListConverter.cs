/*
 * Maps a List<ValueListItem> to a list of item names for binding. The ConverterParameter may
 * choose a ValueSubstitutionMode, but both defined modes yield the Name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Core.Lib.BaseClass;

namespace DCS880_Assistant.Converters
{
    public class ValueListToStringListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var mode = ValueSubstitutionMode.None;
            // Any other collection type fails this cast and converts to null.
            var valueList = value as List<ValueListItem>;

            // A parameter that is missing or of another type leaves the mode at None.
            if (parameter is ValueSubstitutionMode)
            {
                mode = (ValueSubstitutionMode)parameter;
            }

            if (valueList == null)
            {
                return null;
            }

            return valueList.Select(x => ValueToText(x, mode)).ToList();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        private static string ValueToText(ValueListItem vli, ValueSubstitutionMode mode)
        {
            switch (mode)
            {
                case ValueSubstitutionMode.None: return vli.Name;
                case ValueSubstitutionMode.NotEnergizedToDash: return vli.Name;
            }

            // Any undefined mode value throws, and it does so while ToList enumerates the items.
            throw new ArgumentException();
        }

        public enum ValueSubstitutionMode
        {
            None = 0,
            NotEnergizedToDash = 1,
        }
    }
}
