namespace Dravevio.Tools.Common.AppSettings
{
    /// <summary>
    /// App Settings constants
    /// </summary>
    public class AppSettingsConstants
    {
        /// <summary>
        /// Language key.
        /// </summary>
        public const string Language = "language";
    }
}
