/*
 * Holds the string keys that elements use to look up brushes and a template in resource
 * dictionaries, split over three static classes. It also holds one shared Typeface, built in a
 * static constructor, which IO group names are drawn with. The IO group fill brushes are looked up
 * by literal strings that are not listed here.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

namespace Dravevio.NextGenAP.Controls.Resources
{
    /// <summary>
    ///Constants used for diagrams
    /// </summary>
    public static class ResourceConstants
    {
        // Keys of the brushes the io elements look up in the colour dictionaries.
        public const string BlockIoBorderBrushKey = "BlockIoBorderBrushKey";
        /// <summary>
        /// Each key's value equals its constant's name, and resources are found by that string, so
        /// changing a value without also changing the dictionary entry breaks the lookup.
        /// </summary>
        public const string BlockIoFillBrushKey = "BlockIoFillBrushKey";
        public const string BlockIoLabelBackgroundBrushKey = "BlockIoLabelBackgroundBrushKey";
        public const string BlockIoLabelForegroundBrushKey = "BlockIoLabelForegroundBrushKey";
        /// <summary>
        /// Because these are const, their values are copied into the calling assemblies at compile
        /// time, so a changed value reaches callers only after those callers are rebuilt.
        /// </summary>
        public const string BlockIoLabelNotSelectedForeground = "BlockIoLabelNotSelectedForeground";
        public const string BlockIoLabelTextBoxBackgroundBrushKey = "BlockIoLabelTextBoxBackgroundBrushKey";
        public const string BlockIoNotSelectedBrushKey = "BlockIoNotSelectedBrushKey";
        public const string NoShortNameBackgroundBrush = "NoShortNameBackgroundBrush";
        public const string NumericElementBackgroundBrush = "NumericElementBackgroundBrush";
        public const string NumericElementBackgroundSelectedBrush = "NumericElementBackgroundSelectedBrush";
        public const string NumericElementBackgroundSelectedIsNullBrush = "NumericElementBackgroundSelectedIsNullBrush";
        public const string NumericElementBorderBrush = "NumericElementBorderBrush";
        public const string NumericElementBorderSelectedBrush = "NumericElementBorderSelectedBrush";
        public const string NumericElementLabelBackgroundBrush = "NumericElementLabelBackgroundBrush";
        public const string NumericElementLabelEditorBackground = "NumericElementLabelEditorBackground";
        public const string NumericElementLabelForegroundBrush = "NumericElementLabelForegroundBrush";
        public const string NumericTextBlockForegroundSelectedBrush = "NumericTextBlockForegroundSelectedBrush";

        /// <summary>
        /// Only the static constructor sets this, so all callers share one instance.
        /// </summary>
        private static Typeface defaultTypeface;

        /// <summary>
        /// The runtime runs this before the first access to DefaultTypeface; reading a const field
        /// does not trigger it, because const values are inlined.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static ResourceConstants()
        {
            // Default typeface
            defaultTypeface = new Typeface(new FontFamily(),
               FontStyles.Normal,
               FontWeights.Normal,
               FontStretches.Normal);
        }

        public static Typeface DefaultTypeface
        {
            // NoInlining stops the JIT from inlining this getter into callers.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => defaultTypeface;
        }
    }

    /// <summary>
    /// Keys of the brushes the state elements and transitions look up.
    /// </summary>
    public static class StyleConstants
    {
        /// <summary>
        /// These follow the same convention as ResourceConstants: each value repeats its constant's
        /// name, and the dictionaries must define entries under these exact strings.
        /// </summary>
        public const string EntityRectangleSelectionBrush = "EntityRectangleSelectionBrush";
        public const string LabelBorderBrush = "LabelBorderBrush";
        public const string LabelTextBrush = "LabelTextBrush";
        public const string StateTransitionFillBrush = "StateTransitionFillBrush";
        public const string StateTransitionSelectedBorderBrush = "StateTransitionSelectedBorderBrush";
        public const string StateTransitionSelectedFillBrush = "StateTransitionSelectedFillBrush";
        public const string StateTransitionSelectedTextBrush = "StateTransitionSelectedTextBrush";
        public const string StateTransitionTextBrush = "StateTransitionTextBrush";
        public const string UndefinedEntityLabelBackgroundBrush = "UndefinedEntityLabelBackgroundBrush";
        public const string UndefinedEntityLabelTextBoxBackgroundBrush = "UndefinedEntityLabelTextBoxBackgroundBrush";
        public const string UndefinedEntityLabelTextBrush = "UndefinedEntityLabelTextBrush";
    }

    /// <summary>
    /// Keys of the brushes and templates the sequence elements look up.
    /// </summary>
    public static class ResourceKeys
    {
        /// <summary>
        /// These keys name brushes, plus one template key, ToolTipTemplateKey, which is looked up
        /// the same way by its exact string.
        /// </summary>
        public const string ApFormDragHoveredBrush = "ApFormDragHoveredBrush";
        public const string ApFormWithCompositionMoveBrush = "ApFormWithCompositionMoveBrush";
        public const string BrushForestGreen = "BrushForestGreen";
        public const string BrushIoPlaceholderBackground = "BrushIoPlaceholderBackground";
        public const string ForegroundColorBrushKey = "ForegroundColorBrushKey";
        public const string MonitorStateBackgroundBrushKey = "MonitorStateBackgroundBrushKey";
        public const string MonitorStateBoarderActiveBrushKey = "MonitorStateBoarderActiveBrushKey";
        public const string StateElementBorderSelectedBrushKey = "StateElementBorderSelectedBrushKey";
        public const string StateElementFontBrushKey = "StateElementFontBrushKey";
        public const string ToolTipTemplateKey = "ToolTipTemplateKey";
    }
}
