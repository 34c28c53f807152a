namespace DRAVEVIO.StepDesigner.Core.Properties
{
    /// <summary>
    /// The texts the translation import/export reads: keys for the translator, and the separator
    /// of the ids that share one English text; the menu's delete and view-code images.
    /// </summary>
    internal partial class Resources
    {
        internal static string DocumentIsCorrupted => "DocumentIsCorrupted";

        internal static string ExportTranslations => "ExportTranslations";

        internal static string Separator => ";";

        internal static System.Drawing.Bitmap Delete => GetBitmapC();

        internal static System.Drawing.Bitmap ViewCodeImage => (System.Drawing.Bitmap)ResourceManager.GetObject("ViewCodeImage", resourceCulture);
    }
}
