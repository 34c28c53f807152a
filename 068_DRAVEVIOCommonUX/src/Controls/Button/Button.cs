/*
 * Wraps the WPF button with design-system settings held as dependency properties: shape, type,
 * size class, icon, loading state and label visibility. The Constructor extension applies style,
 * size and icon when the button loads and, while loaded, when the theme changes. IsLoading changes
 * are watched through a property descriptor and turned into hit-test and tab-stop state by
 * SetMouseEventHandlers.
 */
using System;
using System.Windows;
using DRAVEVIO.CommonUX.Generated.Icons;
using DRAVEVIO.CommonUX.Utils;
using System.ComponentModel;

namespace DRAVEVIO.CommonUX.Controls.Button
{
    public enum ButtonShape { Pill, Rounded }
    /// <summary>
    /// Each member maps to one style resource key in SetStyle; a value outside these throws there.
    /// </summary>
    public enum ButtonType { PrimaryBlue, PrimaryBlack, DiscreetBlue, DiscreetBlack, Normal, PrimaryRed, Ghost }
    public class Button : System.Windows.Controls.Button, IButton
    {
        /// <summary>
        /// No default metadata, so Shape starts at Pill, the first enum member.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty ShapeProperty =
            DependencyProperty.Register(nameof(Shape), typeof(ButtonShape), typeof(Button));

        public ButtonShape Shape
        {
            get => (ButtonShape)GetValue(ShapeProperty);
            set => SetValue(ShapeProperty, value);
        }

        /// <summary>
        /// Defaults to PrimaryBlue. It is read only when the button loads or the theme changes, not
        /// on every set.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty TypeProperty =
            DependencyProperty.Register(nameof(Type), typeof(ButtonType), typeof(Button));
        
        public ButtonType Type
        {
            get => (ButtonType)GetValue(TypeProperty);
            set => SetValue(TypeProperty, value);
        }

        /// <summary>
        /// Defaults to Small, which SetSizeAttributes leaves as the style defines it.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty SizeClassProperty =
            DependencyProperty.Register(nameof(SizeClass), typeof(ElementSize), typeof(Button), new PropertyMetadata(ElementSize.Small));
        
        public ElementSize SizeClass
        {
            get => (ElementSize)GetValue(SizeClassProperty);
            set => SetValue(SizeClassProperty, value);
        }

        /// <summary>
        /// Registered by string with no CLR wrapper, so its value is reached only through GetValue,
        /// SetValue or bindings.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(string), typeof(Button));

        /// <summary>
        /// Null by default; SetIcon does nothing for null.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register(nameof(Icon), typeof(IconType?), typeof(Controls.Button.Button), new PropertyMetadata(default(IconType?)));
        
        public IconType? Icon
        {
            get => (IconType?)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        /// <summary>
        /// While true, SetMouseEventHandlers turns off hit testing and tab stop.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty IsLoadingProperty =
            DependencyProperty.Register(nameof(IsLoading), typeof(bool), typeof(Button), new PropertyMetadata(false));
        
        public bool IsLoading
        {
            get => (bool)GetValue(IsLoadingProperty);
            set => SetValue(IsLoadingProperty, value);
        }

        [HideFromDocumentation]
        public static readonly DependencyProperty HideLabelProperty =
            DependencyProperty.Register(nameof(HideLabel), typeof(bool), typeof(Button), new PropertyMetadata(false));
        
        public bool HideLabel
        {
            get => (bool)GetValue(HideLabelProperty);
            set => SetValue(HideLabelProperty, value);
        }

        /// <summary>
        /// Constructor() hooks Loaded and the static Themes.ThemeChanged event. The descriptor hook
        /// is dropped on Unloaded; each Loaded restores it and applies the current IsLoading.
        /// </summary>
        public Button()
        {
            this.Constructor();
            
            DependencyPropertyDescriptor dependencyPropertyDescriptor =
                DependencyPropertyDescriptor.FromProperty(IsLoadingProperty, typeof(Controls.Button.Button));
            dependencyPropertyDescriptor?.AddValueChanged(this, IsLoadingChanged);
            // Removing before adding keeps exactly one registration, however many times Loaded
            // fires.
            Loaded += (s, e) =>
            {
                dependencyPropertyDescriptor?.RemoveValueChanged(this, IsLoadingChanged);
                dependencyPropertyDescriptor?.AddValueChanged(this, IsLoadingChanged);
                IsLoadingChanged(this, EventArgs.Empty);
            };
            // A descriptor value-changed registration holds the button strongly, so dropping it
            // while unloaded lets the button be released.
            Unloaded += (s, e) => dependencyPropertyDescriptor?.RemoveValueChanged(this, IsLoadingChanged);
        }

        private void IsLoadingChanged(object sender, EventArgs e)
        {
            this.SetMouseEventHandlers();
        }
    }
}
