/*
 * Decodes values for units that have no display format. Values become text the same way the export
 * decoder does it, the display unit is ignored, and IsDisplayFormatValueRequired reports false.
 * Requests for a format description are passed to a fetcher that is built in the constructor.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using System;
using System.Globalization;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.DisplayFormat.Decoders
{
    public class NoDisplayFormatDecoder : IDisplayFormatDecoder
    {
        public bool IsDisplayFormatValueRequired => false;

        /// <summary>
        /// Protected so derived decoders can swap in another fetcher; the constructor sets it to
        /// the default one.
        /// </summary>
        protected IDisplayFormatDescriptionFetcher displayFormatDescriptionFetcher;

        public NoDisplayFormatDecoder()
        {
            displayFormatDescriptionFetcher = new DefaultDisplayFormatDescriptionFetcher();
        }

        public string Decode(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            if (value.GetType() == typeof(bool))
            {
                return (bool)value
                    ? Properties.Resources.Global_distinction_true
                    : Properties.Resources.Global_distinction_false;
            }

            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public string Decode(DisplayUnit displayUnit, object value)
        {
            return Decode(value);
        }

        public string GetDisplayFormatDescription(DisplayUnit displayUnit)
        {
            return displayFormatDescriptionFetcher.GetDisplayFormatDescription(displayUnit);
        }
    }
}
