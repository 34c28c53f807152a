namespace FirmwareManager.FSO
{
    /// <summary>
    /// Only Fso12 and Fso21 count as supported, and only those two have display names.
    /// </summary>
    internal static class FsoModuleTypeExtensions
    {
        public static bool IsSupported(this FsoModuleType moduleType)
        {
            return moduleType == FsoModuleType.Fso12 || FsoModuleType.Fso21 == moduleType;
        }

        public static string GetName(this FsoModuleType moduleType)
        {
            switch (moduleType)
            {
                case FsoModuleType.Fso12:
                    return "FSO-12";
                case FsoModuleType.Fso21:
                    return "FSO-21";
                // Any other type gets an empty name, so log messages show nothing for it.
                default:
                    return string.Empty;
            }
        }
    }
}
