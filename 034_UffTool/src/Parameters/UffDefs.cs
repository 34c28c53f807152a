namespace UffTool.Parameters
{
    /// <summary>
    /// Texts of the parameter elements, kept in the assembly's encrypted string table.
    /// </summary>
    internal static class UffDefs
    {
        internal static string Txt(int id)
        {
            return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
        }
    }
}
