namespace DRAVEVIO.DriveStartup.Utils
{
    /// <summary>
    /// Fixed strings the start-up parts share.
    /// </summary>
    public static class StringConstants
    {
        /// <summary>The mnemonic marker of menu captions, and how a caption writes it to show it as text.</summary>
        public const string AndCharacter = "&";
        public const string DoubleAndCharacter = "&&";
    }
}
