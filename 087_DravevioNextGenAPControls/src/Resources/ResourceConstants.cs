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
