/*
 * WPF binding converters that prepare values for display: one trims text with a trailing ellipsis
 * to fit a fixed pixel width, one turns a list of value items into their names, and one joins two
 * integers into a single label. Each works one way only; none of the ConvertBack methods rebuilds
 * the source value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Globalization;
using Core.Lib.BaseClass;
using System.Windows;
using System.Windows.Media;
using Core.Lib.Extensions;

namespace DCTx80_Assistant.Converters
{
    /// <summary>
    /// Fits text into a fixed width by measuring it with the font set at construction and dropping
    /// characters from the end until what is left plus "..." fits.
    /// </summary>
    public class StringToThreeDotsNotationStringConverter : IValueConverter
    {
        /// <summary>
        /// Available width in device-independent pixels; the text may use this minus the measured
        /// width of "...".
        /// </summary>
        private readonly double _width;
        private readonly Typeface _typeface;
        private readonly double _fontSize;

        private const string _threeDotsNotation = "...";

        public StringToThreeDotsNotationStringConverter(double width, Typeface typeface,double fontSize)
        {
            _width = width;
            _typeface = typeface;
            _fontSize = fontSize;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string stringValue = string.Empty;
            var formatedText = default(FormattedText);

            if (value == null) { return string.Empty; }

            stringValue = value.ToString();

            // The brush does not affect the measured width; only the typeface, size and
            // pixels-per-dip do.
            formatedText = new FormattedText(stringValue, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, _typeface, _fontSize, Brushes.Black, ExtensionMethods.GetPixelsPerDip());

            var threeDotsFormattedText = new FormattedText(_threeDotsNotation, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, _typeface, _fontSize, Brushes.Black, ExtensionMethods.GetPixelsPerDip());

            var stringWithOutExtraCharacters = new String(stringValue.ToArray());

            //remove one character at a time until string and three dots fit to column width
            while (formatedText.Width > _width - threeDotsFormattedText.Width)
            {
                // This stops the loop once every character is gone; if the width cannot even hold
                // "...", the result is just "...".
                if (formatedText.Width <= 0)
                {
                    return stringValue;
                }

                var shortenedString = new string(stringWithOutExtraCharacters.Take(stringWithOutExtraCharacters.Length - 1).ToArray());

                // This appends the ellipsis only to the returned string; the next measurement uses
                // the text without it, since the dots' width is already subtracted.
                stringValue = string.Format("{0}{1}", shortenedString, _threeDotsNotation);

                formatedText = new FormattedText(shortenedString, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, _typeface, _fontSize, Brushes.Black, ExtensionMethods.GetPixelsPerDip());

                stringWithOutExtraCharacters = shortenedString;
            }

            return stringValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hands the displayed, possibly shortened, text back unchanged.
            return value;
        }
    }
    /// <summary>
    /// Projects each item's Name into a new list, keeping the order; any other input type gives
    /// null.
    /// </summary>
    public class ValueListToStringListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var valuesLists = value as List<ValueListItem>;
            if (valuesLists == null)
                return null;

            var stringList = new List<string>();
            valuesLists.ForEach( x => stringList.Add(x.Name));
            return stringList;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    public class DriveParameterToGroupAndIndexConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Needs exactly two bound values, group then index.
            if (values.Count() != 2) { return null; }

            try
            {
                // An unset or non-int value makes the cast throw, so it is logged and an empty
                // label is shown.
                var group = (int)values[0];
                var index = (int)values[1];

                return group.ToString() + Properties.Resources.is4dot2 + index.ToString();
            }
            catch (Exception)
            {
                Logger.Instance.Error(Properties.Resources.is4dot5);

                return string.Empty;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
