/*
 * Supplies a loading indicator whose look is chosen by bindable settings: color, bar or radial
 * type, size class, caption texts, a progress value and a determinate flag. The only logic is the
 * coercion that keeps Value within 0 to 100; the rest is stored for bindings.
 */
using System.Windows;
using System.Windows.Controls;
using DRAVEVIO.CommonUX.Utils;

namespace DRAVEVIO.CommonUX.Controls.LoadingIndicator
{
    // ReSharper disable once RedundantExtendsListEntry
    public partial class LoadingIndicator : UserControl
    {
        /// <summary>
        /// Per ColorProperty's metadata, the default color is Blue, not the first member.
        /// </summary>
        public enum ColorEnum
        {
            Red,
            Blue,
            Grey
        }

        public enum TypeEnum
        {
            Bar, 
            Radial
        }

        [HideFromDocumentation]
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color",
            typeof(ColorEnum), typeof(LoadingIndicator), new PropertyMetadata(ColorEnum.Blue));

        [HideFromDocumentation]
        public static readonly DependencyProperty TypeProperty = DependencyProperty.Register("Type",
            typeof(TypeEnum), typeof(LoadingIndicator), new PropertyMetadata(TypeEnum.Bar));

        /// <summary>
        /// Medium by default, the same size default as Icon.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty SizeClassProperty = DependencyProperty.Register("SizeClass",
            typeof(ElementSize), typeof(LoadingIndicator), new PropertyMetadata(ElementSize.Medium));

        /// <summary>
        /// Both caption properties have no default, so they read as null until set.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty ReadyTextProperty = DependencyProperty.Register("ReadyText",
            typeof(string), typeof(LoadingIndicator));

        [HideFromDocumentation]
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text",
            typeof(string), typeof(LoadingIndicator));

        /// <summary>
        /// Every value written goes through CoerceValueCallback; the default 0 is already in range.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value",
            typeof(int), typeof(LoadingIndicator), new PropertyMetadata(0, null, CoerceValueCallback));

        [HideFromDocumentation]
        public static readonly DependencyProperty IsDeterminateProperty = DependencyProperty.Register("IsDeterminate",
            typeof(bool), typeof(LoadingIndicator), new PropertyMetadata(true));

        public LoadingIndicator()
        {
            InitializeComponent();
        }

        public ColorEnum Color
        {
            get => (ColorEnum)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public TypeEnum Type
        {
            get => (TypeEnum)GetValue(TypeProperty);
            set => SetValue(TypeProperty, value);
        }

        public ElementSize SizeClass
        {
            get => (ElementSize)GetValue(SizeClassProperty);
            set => SetValue(SizeClassProperty, value);
        }

        public string ReadyText
        {
            get => (string)GetValue(ReadyTextProperty);
            set => SetValue(ReadyTextProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// Clamps into 0 to 100 inclusive. For example, 150 gives 100, 100 is returned by the first
        /// branch, -5 gives 0, and 42 passes unchanged. GetValue then returns the clamped number.
        /// </summary>
        private static object CoerceValueCallback(DependencyObject d, object basevalue)
        {
            var value = (int) basevalue;
            bool largerThanMax = value >= 100;
            if (largerThanMax) return 100;
            bool smallerThanMin = value < 0;
            if (smallerThanMin) return 0;
            return value;
        }

        /// <summary>
        /// Reads back the coerced value, which is never more than 100 or below 0.
        /// </summary>
        public int Value
        {
            get => (int)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public bool IsDeterminate
        {
            get => (bool)GetValue(IsDeterminateProperty);
            set => SetValue(IsDeterminateProperty, value);
        }

    }
}
