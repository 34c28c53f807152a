#region Using Directives

using System;
using System.ComponentModel;

using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Resources;
using DRAVEVIO.DriveStartup.Utils;

#endregion

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Faults
{
    /// <summary>
    ///     Service class for fault information parsing logic.
    /// </summary>
    public static class FaultInfoParser
    {
        /// <summary>
        ///     Date and Time formatting string used in the drive.
        /// </summary>
        public const string DriveTimeFormat = "yyyy-MM-dd HH:mm:ss.ffff";

        /// <summary>
        ///     The default DateTime minimum value.
        /// </summary>
        public static readonly DateTime OldestDate = new DateTime(1900, 1, 1, 0, 0, 1, 0);

        /// <summary>
        ///     Converts the date string to a DateTime instance.
        /// </summary>
        /// <param name="message">The date string.</param>
        /// <returns>The converted value.</returns>
        public static DateTime ConvertToDateTime(string message)
        {
            // A full date and time string is tried first; a time-only string falls through to the
            // TimeSpan branch.
            if (DateTime.TryParse(message, out var parsedDateTime))
            {
                return parsedDateTime;
            }

            // A bare duration is placed on DateTime.MinValue, so "01:30:00" becomes 0001-01-01
            // 01:30:00.
            if (TimeSpan.TryParse(message, out var duration))
            {
                var dateTime = DateTime.MinValue;
                return dateTime.Add(duration);
            }

            // Text that is neither a date nor a time span maps to OldestDate rather than throwing.
            return OldestDate;
        }

        /// <summary>
        ///     Converts the fault state string to the state enum.
        /// </summary>
        /// <param name="message">The fault state string.</param>
        /// <returns>The converted value.</returns>
        public static FaultState ConvertToState(string message)
        {
            // TryParseToEnum leaves the ref value unchanged on failure, so Unknown is also what a
            // failed match returns.
            var convertedValue = FaultState.Unknown;
            if (!TryParseToEnum(message, ref convertedValue))
            {
                // Return the default value. 
                return FaultState.Unknown;
            }

            return convertedValue;
        }

        /// <summary>
        ///     Converts the fault type string to the type enum.
        /// </summary>
        /// <param name="message">The fault type string.</param>
        /// <returns>The converted value.</returns>
        public static FaultType ConvertToType(string message)
        {
            var convertedValue = FaultType.Unknown;
            if (!TryParseToEnum(message, ref convertedValue))
            {
                // Return the default value. 
                return FaultType.Unknown;
            }

            return convertedValue;
        }

        /// <summary>
        ///     Parses a fault information string.
        /// </summary>
        /// <param name="message">The fault information string.</param>
        /// <param name="loggerManager">An <c>IDSLoggerManager</c> instance to write log messages to.</param>
        /// <returns>A new <c>IFaultInfo</c> instance.</returns>
        public static IFaultInfo Parse(string message, IDSLoggerManager loggerManager)
        {
            try
            {
                // Drive is returning null or empty signal.
                if (string.IsNullOrEmpty(message))
                {
                    // A null or empty message yields null, not an empty FaultInfo, so callers must
                    // check for null.
                    return null;
                }

                var item = new FaultInfo();
                string buffer = message;

                // Parse and remove State.
                var state = FaultState.Active;
                // A match needs the whole buffer to equal a state description, or to start with
                // that description and a space (unless the text starts with the Unknown state's
                // description and a space), or with the Unknown state's description, a space and
                // that description.
                if (!TryParseToEnum(buffer, ref state))
                {
                    loggerManager.DebugLog($"{message}{Resource.FaultStateReadError}");
                    return null;
                }

                item.State = state;
                // Only the matched state description's length is cut from the front, so the state
                // must come first in the text.
                buffer = buffer.Remove(0, state.GetEnumDescription().Length);
                buffer = buffer.Trim();

                // Parse and remove Type.
                var type = FaultType.Fault;
                if (!TryParseToEnum(buffer, ref type))
                {
                    loggerManager.DebugLog($"{message}{Resource.FaultTypeReadError}");
                    return null;
                }

                item.Type = type;
                buffer = buffer.Remove(0, type.GetEnumDescription().Length);
                buffer = buffer.Trim();

                // Get the index of the date and time string.
                var subString = string.Empty;
                // LastIndexOf is used so that a separator text inside the description does not
                // split the time early.
                var index = buffer.LastIndexOf(Resource.FaultTimeSeparator);
                if (index == -1)
                {
                    // Only the time is left after type.
                    if (buffer.StartsWith(Resource.FaultTimePrefix))
                    {
                        // Skips the three leading prefix characters; index 0 makes the later
                        // Remove clear the whole buffer, leaving an empty description.
                        subString = buffer.Substring(3);
                        index = 0;
                    }
                }
                else
                {
                    // Skips four characters from the start of the separator to reach the time
                    // text.
                    subString = buffer.Substring(index + 4);
                }

                // Also catches the case where neither separator nor prefix was found, so Remove
                // never runs with index -1.
                if (string.IsNullOrWhiteSpace(subString))
                {
                    loggerManager.DebugLog($"{message}{Resource.FaultTimeNullRead}");
                    return null;
                }

                // Parse and remove Time.
                if (!DateTime.TryParse(subString, out var dateTime))
                {
                    // An unreadable time still yields a fault, dated OldestDate, with only a debug
                    // log.
                    dateTime = OldestDate;
                    loggerManager.DebugLog(
                        $"{Resource.FaultTimeParseError}{subString}{Resource.FaultTimeParseErrorMessage}{message}{Resource.FaultTimeParseErrorEnd}");
                }

                item.Time = dateTime;
                // Drops everything from the separator onward, so the description is the text
                // between the type and the time.
                buffer = buffer.Remove(index, buffer.Length - index);

                item.Description = buffer.Trim();
                return item;
            }
            catch (Exception e)
            {
                // Log the exception.
                loggerManager.LogError($"{e}, failed read {message}");
                // Any exception during parsing is logged and turned into null, same as a rejected
                // message.
                return null;
            }
        }

        /// <summary>
        ///     Parse fault state string.
        /// </summary>
        /// <param name="message">Fault Information string. represent fault.</param>
        /// <param name="loggerManager">An <c>IDSLoggerManager</c> instance to write log messages to.</param>
        /// <returns>Parsed Fault State.</returns>
        public static FaultState ParseState(string message, IDSLoggerManager loggerManager)
        {
            var state = ConvertToState(message);
            if (state == FaultState.Unknown)
            {
                // Return the default value.
                loggerManager.DebugLog($"{message}{Resource.FaultStateReadError}");
            }

            return state;
        }

        /// <summary>
        ///     Parse fault type string.
        /// </summary>
        /// <param name="message">Fault Information string. represents fault.</param>
        /// <param name="loggerManager">An <c>IDSLoggerManager</c> instance to write log messages to.</param>
        /// <returns>Parsed Fault Type.</returns>
        public static FaultType ParseType(string message, IDSLoggerManager loggerManager)
        {
            var nameAndCode = message;
            // The state is stripped only when recognised; otherwise the type is matched against
            // the full message.
            var state = ParseState(nameAndCode, loggerManager);
            if (state != FaultState.Unknown)
            {
                nameAndCode = nameAndCode.Remove(0, state.GetEnumDescription().Length);
                nameAndCode = nameAndCode.Trim();
            }

            var type = ConvertToType(nameAndCode);
            if (type == FaultType.Unknown)
            {
                // Return the default value.
                loggerManager.DebugLog($"{message}{Resource.FaultTypeReadError}");
            }

            return type;
        }

        /// <summary>
        ///     Try parsing string to enum value.
        /// </summary>
        /// <typeparam name="TEnum">Enum type</typeparam>
        /// <param name="message">Enum description or enum name string</param>
        /// <param name="convertedValue">Parsed output value, left unchanged when parsing fails</param>
        /// <returns>True if success</returns>
        private static bool TryParseToEnum<TEnum>(object message, ref TEnum convertedValue) where TEnum : Enum
        {
            // Non-string or empty input never matches, so the ref value keeps the caller's
            // default.
            if (string.IsNullOrEmpty(message as string))
            {
                return false;
            }

            // Values are tried in declaration order and the first match wins, so an earlier value
            // whose description also fits takes precedence.
            foreach (Enum i in Enum.GetValues(typeof(TEnum)))
            {
                if (string.Compare((string)message, i.GetEnumDescription(), true) == 0
                     || (((string)message).StartsWith($"{i.GetEnumDescription()} ", StringComparison.InvariantCultureIgnoreCase)
                         && !((string)message).StartsWith($"{FaultState.Unknown.GetEnumDescription()} ", StringComparison.InvariantCultureIgnoreCase))
                     || ((string)message).StartsWith($"{FaultState.Unknown.GetEnumDescription()} {i.GetEnumDescription()}",
                                                                              StringComparison.InvariantCultureIgnoreCase))
                {
                    convertedValue = (TEnum)i;
                    return true;
                }
            }

            return false;
        }
    }
}
