namespace DRAVEVIO.DriveStartup.Controls
{
    /// <summary>
    /// The protector's string table, read by number; the encrypted table is not in the tree, so a
    /// lookup gives no text (nothing is decoded).
    /// </summary>
    internal static class EncodedStrings
    {
        public static string Get(int id) => string.Empty;
    }
}
