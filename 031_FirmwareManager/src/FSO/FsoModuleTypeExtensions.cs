namespace FirmwareManager.FSO
{
    /// <summary>
    /// Provides helper methods for the <see cref="FsoModuleType"/> enumeration.
    /// </summary>
    internal static class FsoModuleTypeExtensions
    {
        /// <summary>
        /// Checks whether the current value of the <see cref="FsoModuleType"/> is supported.
        /// </summary>
        /// <param name="moduleType"> The type deduced from the packages MRP data blob. </param>
        /// <returns> True when is supported, false otherwise. </returns>
        public static bool IsSupported(this FsoModuleType moduleType)
        {
            // Must list the same values that GetName maps to a name, or a supported type would
            // show an empty name.
            return moduleType == FsoModuleType.Fso12 || FsoModuleType.Fso21 == moduleType;
        }

        /// <summary>
        /// Retrieves the FSO type name.
        /// </summary>
        /// <param name="moduleType"> The FSO type. </param>
        /// <returns> The name as string or empty string when a type is not supported. </returns>
        public static string GetName(this FsoModuleType moduleType)
        {
            // Only the two supported types get a name. Every other value, including
            // UnknownOrNotSupported, falls through to default.
            switch (moduleType)
            {
                case FsoModuleType.Fso12:
                {
                    const string fso12 = "FSO 12";

                    return fso12;
                }

                case FsoModuleType.Fso21:
                {
                    const string fso21 = "FSO 21";

                    return fso21;
                }

                default:
                {
                    // Callers get an empty string rather than an exception for unsupported types.
                    return string.Empty;
                }
            }
        }
    }
}
