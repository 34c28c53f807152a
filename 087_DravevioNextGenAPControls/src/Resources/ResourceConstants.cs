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
        public const string BlockIoFillBrushKey = "BlockIoFillBrushKey";
        public const string BlockIoLabelBackgroundBrushKey = "BlockIoLabelBackgroundBrushKey";
        public const string BlockIoLabelForegroundBrushKey = "BlockIoLabelForegroundBrushKey";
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

        private static Typeface defaultTypeface;

        /// <summary>
        /// The static constructor builds one Typeface shared by every caller.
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

        /// <summary>
        /// Always returns the same instance, built with the default FontFamily and normal style,
        /// weight and stretch.
        /// </summary>
        public static Typeface DefaultTypeface
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => defaultTypeface;
        }
    }
}
