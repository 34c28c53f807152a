namespace Printing.Resources
{
    /// <summary>
    /// Names the print pages use: the preview cell's page property, the page template's content region, the
    /// sample rows' description.
    /// </summary>
    internal static class Items
    {
        public static readonly object PageImage = "PageImage";
        public static readonly object ContentRegion = "ContentRegion";
        public static readonly object Sample = "Sample ";
    }
}
