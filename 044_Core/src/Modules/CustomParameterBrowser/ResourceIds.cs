namespace Core.Modules.CustomParameterBrowser
{
    /// <summary>Translation keys, menu ids and the file pattern of the custom parameter windows.</summary>
    internal static class ResourceIds
    {
        public const string NewCustomWindowKey = nameof(NewCustomWindowKey);
        public const string NewCustomWindowMenuId = nameof(NewCustomWindowMenuId);
        public const string CloseCustomWindowKey = nameof(CloseCustomWindowKey);
        public const string CloseCustomWindowMenuId = nameof(CloseCustomWindowMenuId);
        public const string FileKey = "CustomParamSetFilter";
        public const string FileExtensionCustomParam = "*.cps";
    }

    /// <summary>Menu groups several modules share.</summary>
    internal static class SharedResourceIds
    {
        public const string File = "File";
    }
}
