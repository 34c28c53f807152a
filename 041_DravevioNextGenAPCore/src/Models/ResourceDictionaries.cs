using System.Windows;

namespace Dravevio.NextGenAP.Core.Models
{
    /// <summary>
    /// The shared dictionaries that elements merge into their resources: one set of brushes for
    /// the screen, one for printing, and the styles. Their pages are not in the tree, so they start
    /// empty and keys resolve from the application's resources.
    /// </summary>
    public static class ResourceDictionaries
    {
        public static ResourceDictionary ColorsAndBrushes { get; } = new ResourceDictionary();

        public static ResourceDictionary PrintModeColorsAndBrushes { get; } = new ResourceDictionary();

        public static ResourceDictionary StylesAndTemplates { get; } = new ResourceDictionary();
    }
}
