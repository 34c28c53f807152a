namespace TextResources
{
    /// <summary>
    /// Texts of the workbook readers.
    /// </summary>
    internal static class StringTable
    {
        internal static string File_does_not_exist_ => ": file does not exist.";
    }
}
