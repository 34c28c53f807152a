/*
 * Picks the accent colour for a dialog by its DialogType. It looks the colour up in Theme.xaml and
 * returns it as a colour string. Information, Confirmation and any unlisted value map to
 * GreyColor, Warning to YellowColor and Error to RedColor.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Core.Lib.UserControls.MessageWindowServices;
using JetBrains.Annotations;

namespace Core.UserControls.NotificationBoxServices.Converters
{
    /// <summary>
    ///     Gets triggered every time "DialogType" changes
    ///     Converts the dialog type to an appropriate color
    ///     Information/Ok -> Gray
    ///     Warning -> Yellowish
    ///     Error -> Red
    ///     Confirmation -> Gray
    /// </summary>
    internal class DialogTypeToColorConverter : IValueConverter
    {
        /// <summary>
        /// Each converter instance loads Theme.xaml once, when it is constructed. The three keys
        /// read in Convert must hold Color values, because each lookup is cast straight to Color.
        /// </summary>
        private readonly ResourceDictionary _resourceDictionary =
            (ResourceDictionary)Application.LoadComponent(new Uri(@"../../Contents/Theme.xaml", UriKind.Relative));

        [NotNull]
        public object Convert(
            object value,
            [NotNull] Type targetType,
            object parameter,
            CultureInfo culture
        )
        {
            // since we prevent a Dialogs from appearing without a DialogType, this should never happen
            Color color;
            // A null value or a value that is not a DialogType is treated as Information, so it
            // gets the grey colour.
            switch (value is DialogType type ? type : DialogType.Information)
            {
                case DialogType.Information:
                    color = (Color)_resourceDictionary["GreyColor"];
                    break;
                case DialogType.Warning:
                    color = (Color)_resourceDictionary["YellowColor"];
                    break;
                case DialogType.Confirmation:
                    color = (Color)_resourceDictionary["GreyColor"];
                    break;
                case DialogType.Error:
                    color = (Color)_resourceDictionary["RedColor"];
                    break;
                // This catches DialogType values with no case of their own, such as a number cast
                // to the enum, and gives them grey as well.
                default:
                    color = (Color)_resourceDictionary["GreyColor"];
                    break;
            }

            // The result is a string in the form #AARRGGBB, not a Brush. Using the invariant
            // culture keeps the text the same whatever the UI culture is.
            return color.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// There is no reverse mapping: the incoming value is passed straight back.
        /// </summary>
        [NotNull]
        public object ConvertBack(
            [NotNull] object value,
            [NotNull] Type targetType,
            object parameter,
            CultureInfo culture
        )
            => value;
    }
}
