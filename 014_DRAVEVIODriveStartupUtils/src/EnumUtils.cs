using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.Utils
{
    /// <summary>
    /// Provides helper functions for enum handling
    /// </summary>
    public static class EnumUtils 
    {
        /// <summary>
        /// Convert enum value to string taking into account guard attributes
        /// </summary>
        /// <param name="value">enum to convert to string</param>
        /// <returns>converted string</returns>        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetEnumDescription(this Enum value)
        {
            // GetField returns null for a value that names no member, such as a combined flag set
            // or an undefined number, and then this line throws.
            var attributes = (DescriptionAttribute[]) value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes.Length > 0)
            {
                // Only the first attribute is used; AllowMultiple is not consulted.
                return attributes[0].Description;
            }
            // Falls back to the member name when no description is attached.
            return value.ToString();
        }

        /// <summary>
        /// Convert enum value to string taking into account language and guard attributes
        /// </summary>
        /// <param name="value">enum to convert to string</param>
        /// <returns>converted string</returns>        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetEnumLocalizedDisplayName(this Enum value)
        {            
            // The same null-field case as GetEnumDescription applies to values that name no
            // member.
            var attributes = (LocalizedDisplayNameAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(LocalizedDisplayNameAttribute), false);
            if (attributes.Length > 0)
            {
                // Text comes from the attribute, so any language choice is made by
                // LocalizedDisplayNameAttribute.
                return attributes[0].DisplayName;                
            }
            return value.ToString();
        }
    }
}
