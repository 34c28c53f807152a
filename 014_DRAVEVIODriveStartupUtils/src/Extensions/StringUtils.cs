namespace Utils.Extensions
{
    /// <summary>
    /// Text that joins the names of nested controls into one full name.
    /// </summary>
    public static class StringUtils
    {
        public const string Separator = ".";
    }
}
