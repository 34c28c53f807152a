namespace Core.Services
{
    /// <summary>
    /// The protector's string table lookup (hidden strings by number). The table is not in the
    /// tree and nothing is decoded here: a lookup gives no text.
    /// </summary>
    internal static class StringTable
    {
        public static string GetString(int id) => string.Empty;
    }
}
