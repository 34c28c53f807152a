namespace UffTool.Elements
{
    /// <summary>
    /// Texts of the elements, kept in the assembly's encrypted string table.
    /// </summary>
    internal static class StringTable
    {
        internal static string Get(int id)
        {
            return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
        }
    }
}
