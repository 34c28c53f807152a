using System;

namespace DRAVEVIO.DriveStartup.Utils.Extensions
{
    /// <summary>
    /// The date time extensions.
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Format the give <see cref="DateTime"/> according to the provided format.
        /// </summary>
        /// <param name="currentDate"> The current date. </param>
        /// <param name="format">  The format. </param>
        /// <returns> A formatted date string according to the provided format. </returns>
        public static string GetFormattedDateString(this DateTime currentDate, string format)
        {
            // The invariant culture keeps separators and digits the same on every machine, so the
            // output can be parsed or compared whatever the user's regional settings.
            return currentDate.ToString(format, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gets a string representation of the current date based in the following form M/dd/yy in an invariant culture way.
        /// </summary>
        /// <param name="currentDate"> The current date. </param>
        /// <returns> Short date string </returns>
        public static string GetInvariantShortDateString(this DateTime currentDate)
        {
            // Changing the pattern in the shared format constants changes every caller's output;
            // keep them in line with any stored or parsed strings.
            return currentDate.ToString(PortingHelpersService.DateFormatStringRepresentation.ShortDate, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gets a string representation of the current date based in the following form M/dd/yy hh:mm:ss in an invariant culture way.
        /// </summary>
        /// <param name="currentDate"> The current date. </param>
        /// <returns> Short date long time string </returns>
        public static string GetInvariantShortDateTimeString(this DateTime currentDate)
        {
            return currentDate.ToString(PortingHelpersService.DateFormatStringRepresentation.ShortDateLongTime, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gets a string representation of the current date based in the following form 2009-05-16T11:27:23 in an invariant culture way.
        /// </summary>
        /// <param name="currentDate"> The current date. </param>
        /// <returns> ISO 8601 Date text string </returns>
        public static string GetIso8601DateString(this DateTime currentDate)
        {
            // Emits the local or unspecified time with no offset, so two machines in different
            // zones give the same text for different instants.
            return currentDate.ToString(PortingHelpersService.DateFormatStringRepresentation.Iso8601DateTime, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
