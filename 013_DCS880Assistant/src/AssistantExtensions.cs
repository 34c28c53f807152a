/*
 * Static helpers for the assistant's WPF views cover localized lookup, list copying, text
 * measurement, alternating row brushes, help links and set filtering. Resource keys, the
 * translation separator and the help URL parts come from DecodeString, which resolves integer ids
 * through an external routine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Core.Lib.Extensions;
using Core.Lib.Localization;
using Core.Lib.Utils;

namespace DCS880_Assistant
{
    internal static class AssistantExtensions
    {
        public static string Language
        {
            get
            {
                return FactoryInstanceContainer.Localization.Language;
            }
        }

        /// <summary>
        /// Both arguments are cast at runtime, so list must implement IList and items IEnumerable,
        /// or an InvalidCastException is thrown; items are appended in enumeration order and list
        /// is not cleared first.
        /// </summary>
        public static void AddItems(this object list, object items)
        {
            foreach (object item in (IEnumerable)items)
            {
                ((IList)list).Add(item);
            }
        }

        public static string Translate(this object localization, params string[] path)
        {
            // The key starts with the separator and then joins path with it, so path ("A", "B")
            // gives separator + A + separator + B; an empty path yields the separator alone.
            return ((LocalizationProvider)localization).GetTranslation(DecodeString(1228) + string.Join(DecodeString(1228), path));
        }

        public static Typeface GetTypeface(this object textBlock)
        {
            TextBlock block = (TextBlock)textBlock;
            return new Typeface(block.FontFamily, block.FontStyle, block.FontWeight, block.FontStretch);
        }

        public static bool TextFits(object text, double maxWidth, object textBlock, double fontSize = 12)
        {
            // Width is measured with the block's typeface and brush but with the fontSize
            // argument, not the block's own FontSize.
            FormattedText formattedText = new FormattedText((string)text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, textBlock.GetTypeface(), fontSize, ((TextBlock)textBlock).Foreground, Core.Lib.Extensions.ExtensionMethods.GetPixelsPerDip());
            // A width exactly equal to maxWidth still counts as fitting.
            return formattedText.Width <= maxWidth;
        }

        public static void SetRowBackground(object control, int index)
        {
            // Odd indices get one brush, including negative ones such as -1, whose remainder is
            // -1; zero and even indices fall through to the other brush.
            if (index % 2 != 0)
            {
                ((Control)control).Background = (Brush)((FrameworkElement)control).FindResource(DecodeString(220));
                return;
            }
            ((Control)control).Background = (Brush)((FrameworkElement)control).FindResource(DecodeString(278));
        }

        public static void ShowHelp(object page, string heading = null)
        {
            // The format string receives the help base, the current UI language and the page, in
            // that order.
            string url = string.Format(DecodeString(1234), DecodeString(1270), Language, page);
            DefaultBrowserLauncher.Launch(url, heading);
        }

        public static IEnumerable<T> ContainedIn<T>(IEnumerable<T> container, IEnumerable<T> items)
        {
            // This is lazy and keeps the order of items, including duplicates; container is
            // searched once per item.
            return items.Where(item => container.Contains(item));
        }

        private static string DecodeString(int id)
        {
            return CfnrpP1oLEoLSbysEJ.K4bcRy2wpwXVsjF6lE.vtyGKnutNj(id);
        }
    }
}
