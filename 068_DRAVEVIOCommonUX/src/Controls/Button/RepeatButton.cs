/*
 * The WPF repeat button with the same design-system settings as Button, exposed through IButton.
 * The shared Constructor extension applies style, size and icon. A property descriptor maps
 * IsLoading onto hit-test and tab-stop state, so a loading repeat button cannot be clicked or
 * focused.
 */
using System;
using System.ComponentModel;
using System.Windows;
using DRAVEVIO.CommonUX.Generated.Icons;

namespace DRAVEVIO.CommonUX.Controls.Button
{
    public class RepeatButton : System.Windows.Controls.Primitives.RepeatButton, IButton
    {
        /// <summary>
        /// No default metadata, so Shape starts at Pill and Type at PrimaryBlue.
        /// </summary>
        public static readonly DependencyProperty ShapeProperty =
            DependencyProperty.Register(nameof(Shape), typeof(ButtonShape), typeof(RepeatButton));

        public ButtonShape Shape
        {
            get => (ButtonShape)GetValue(ShapeProperty);
            set => SetValue(ShapeProperty, value);
        }

        public static readonly DependencyProperty TypeProperty =
            DependencyProperty.Register(nameof(Type), typeof(ButtonType), typeof(RepeatButton));
        
        public ButtonType Type
        {
            get => (ButtonType)GetValue(TypeProperty);
            set => SetValue(TypeProperty, value);
        }

        /// <summary>
        /// Defaults to Small, which SetSizeAttributes leaves untouched.
        /// </summary>
        public static readonly DependencyProperty SizeClassProperty =
            DependencyProperty.Register(nameof(SizeClass), typeof(ElementSize), typeof(RepeatButton), new PropertyMetadata(ElementSize.Small));
        
        public ElementSize SizeClass
        {
            get => (ElementSize)GetValue(SizeClassProperty);
            set => SetValue(SizeClassProperty, value);
        }

        /// <summary>
        /// Registered by string with no CLR wrapper; reachable only through GetValue, SetValue or
        /// bindings.
        /// </summary>
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(string), typeof(RepeatButton));

        /// <summary>
        /// Null by default, which makes SetIcon a no-op.
        /// </summary>
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register(nameof(Icon), typeof(IconType?), typeof(RepeatButton), new PropertyMetadata(default(IconType?)));
        
        public IconType? Icon
        {
            get => (IconType?)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public static readonly DependencyProperty IsLoadingProperty =
            DependencyProperty.Register(nameof(IsLoading), typeof(bool), typeof(RepeatButton), new PropertyMetadata(false));
        
        public bool IsLoading
        {
            get => (bool)GetValue(IsLoadingProperty);
            set => SetValue(IsLoadingProperty, value);
        }

        public static readonly DependencyProperty HideLabelProperty =
            DependencyProperty.Register(nameof(HideLabel), typeof(bool), typeof(RepeatButton), new PropertyMetadata(false));
        
        public bool HideLabel
        {
            get => (bool)GetValue(HideLabelProperty);
            set => SetValue(HideLabelProperty, value);
        }

        /// <summary>
        /// Constructor() hooks Loaded to apply settings and subscribes to the theme event through a
        /// weak reference.
        /// </summary>
        public RepeatButton()
        {
            this.Constructor();
            
            // The descriptor hook fires IsLoadingChanged on every IsLoading change.
            DependencyPropertyDescriptor dependencyPropertyDescriptor =
                DependencyPropertyDescriptor.FromProperty(IsLoadingProperty, typeof(RepeatButton));
            dependencyPropertyDescriptor?.AddValueChanged(this, IsLoadingChanged);
            // Removing before adding keeps a single registration however often Loaded fires. The
            // direct call picks up an IsLoading change made while the button was out of the tree.
            Loaded += (s, e) =>
            {
                dependencyPropertyDescriptor?.RemoveValueChanged(this, IsLoadingChanged);
                dependencyPropertyDescriptor?.AddValueChanged(this, IsLoadingChanged);
                IsLoadingChanged(this, EventArgs.Empty);
            };
            // Dropping the hook while unloaded stops the descriptor from holding the button.
            Unloaded += (s, e) => dependencyPropertyDescriptor?.RemoveValueChanged(this, IsLoadingChanged);
        }

        private void IsLoadingChanged(object sender, EventArgs e)
        {
            this.SetMouseEventHandlers();
        }
    }
}
