namespace DRAVEVIO.DriveStartup.ResourcesLib.Languages
{
    /// <summary>
    /// Culture names of the languages the start-up wizard knows.
    /// </summary>
    public static class Languages
    {
        public const string en_US = "en-US";

        public const string en_GB = "en-GB";

        public const string zh_CN = "zh-CN";

        public const string pl_PL = "pl-PL";
    }
}
