using System;

namespace Core.Utils
{
    public static class EnumParser
    {
        /// <summary>
        /// A name is tried first and then an int, so "2" resolves by value only when no member is
        /// named "2"; flag combinations that are not themselves defined values, null, and non-enum
        /// T all fall back to defaultValue.
        /// </summary>
        public static T ParseEnum<T>(string value, T defaultValue)
        {
            try
            {
                // Check if it's a string value that matches an enum name
                if (Enum.IsDefined(typeof(T), value))
                {
                    return (T)Enum.Parse(typeof(T), value);
                }

                // Check if it's a numeric value that matches an enum value
                if (int.TryParse(value, out int intValue) && Enum.IsDefined(typeof(T), intValue))
                {
                    return (T)Enum.ToObject(typeof(T), intValue);
                }
            }
            catch
            {
                // Ignore parsing errors and return the default value
            }

            return defaultValue;
        }
    }
}
