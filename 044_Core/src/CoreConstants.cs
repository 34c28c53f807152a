namespace Core
{
    /// <summary>
    /// Names shared by Core's views.
    /// </summary>
    internal static class CoreConstants
    {
        /// <summary>Key of the localization provider resource the views declare.</summary>
        public const string LocalizationProviderStaticResourceName = "loc";
    }
}
