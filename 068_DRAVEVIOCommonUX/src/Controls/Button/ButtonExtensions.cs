/*
 * Shared behavior for this library's Button and RepeatButton. It maps their IButton settings onto
 * WPF style resources, size values and the icon resource, and toggles interactivity for the
 * loading state. Constructor ties the apply step to Loaded and to Themes.ThemeChanged.
 * InitializeButtonProperties applies style, then size, then icon. SetMouseEventHandlers is called
 * from the buttons' IsLoading hooks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DRAVEVIO.CommonUX.Generated.Icons;

namespace DRAVEVIO.CommonUX.Controls.Button
{
    public static class ButtonExtensions
    {
        /// <summary>
        /// Callers must implement IButton, because InitializeButtonProperties casts to it. Both
        /// hooks can fire repeatedly, reapplying each time; the theme hook skips unloaded buttons.
        /// </summary>
        public static void Constructor(this ButtonBase button)
        {
            button.Loaded += (sender, args) => {InitializeButtonProperties(button);};
            // The static event holds only this weak reference, so the subscription alone does not
            // keep the button alive.
            var weakButton = new WeakReference<ButtonBase>(button);
            Themes.ThemeChanged += (sender, args) =>{if (weakButton.TryGetTarget(out ButtonBase target) && target.IsLoaded) InitializeButtonProperties(target);};
        }
        
        
        /// <summary>
        /// Writes local values, which override whatever the style sets for these two properties. A
        /// button that is not an IButton is always made interactive.
        /// </summary>
        public static void SetMouseEventHandlers(this ButtonBase button)
        {
            if (button is IButton ABBbutton && ABBbutton.IsLoading)
            {
                button.IsHitTestVisible = false;
                button.IsTabStop = false;
            }
            else
            {
                button.IsHitTestVisible = true;
                button.IsTabStop = true;
            }
        }

        /// <summary>
        /// Casting to ButtonBase and IButton throws InvalidCastException for any other object. Size
        /// is set after the style, so its local values win over style setters.
        /// </summary>
        private static void InitializeButtonProperties(object button)
        {
            ((ButtonBase)button).SetStyle(((IButton)button).Type);
            ((ButtonBase)button).SetSizeAttributes(((IButton)button).SizeClass);
            ((ButtonBase)button).SetIcon(((IButton)button).Icon);
        }

        /// <summary>
        /// SetResourceReference makes the Style follow later changes to the resource under that
        /// key. A value outside the enum, such as (ButtonType)99, throws.
        /// </summary>
        public static void SetStyle(this ButtonBase button, ButtonType type)
        {
            string styleName;
            switch (type)
            {
                case ButtonType.PrimaryBlue:
                    styleName = "DravevioPrimaryBlueButton";
                    break;
                case ButtonType.PrimaryBlack:
                    styleName = "DravevioPrimaryBlackButton";
                    break;
                case ButtonType.DiscreetBlue:
                    styleName = "DravevioDiscreetBlueButton";
                    break;
                case ButtonType.DiscreetBlack:
                    styleName = "DravevioDiscreetBlackButton";
                    break;
                case ButtonType.Normal:
                    styleName = "DravevioNormalButton";
                    break;
                case ButtonType.PrimaryRed:
                    // PrimaryRed maps to a key spelled with "Pill", not "Primary".
                    styleName = "DravevioPillRedButton";
                    break;
                case ButtonType.Ghost:
                    styleName = "DravevioGhostButton";
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            button.SetResourceReference(FrameworkElement.StyleProperty, styleName);
        }
        
        /// <summary>
        /// The icon goes into the application-wide resources under the single key "IconName", so
        /// every button writes the same slot and the last one applied is what that key holds.
        /// </summary>
        public static void SetIcon(this ButtonBase button, IconType? icon)
        {
            if (icon is IconType nonNullableIcon)
            {
                Application.Current.Resources["IconName"] = nonNullableIcon;
                (Application.Current.FindResource("IconName") as System.Windows.Data.ObjectDataProvider)?.Refresh();
            }
        }

        /// <summary>
        /// The enum's numeric values are not used here; only the member matters. Small writes
        /// nothing, so any height, font size or padding already set locally stays. Large sets
        /// height 48, font 16 and 32 horizontal padding.
        /// </summary>
        public static void SetSizeAttributes(this ButtonBase button, ElementSize size)
        { 
            switch (size)
            {
                case ElementSize.Small:
                    break;
                case ElementSize.Medium:
                    button.SetValue(FrameworkElement.HeightProperty, 40.0);
                    break;
                case ElementSize.Large:
                    button.SetValue(FrameworkElement.HeightProperty, 48.0);
                    button.SetValue(Control.FontSizeProperty, 16.0);
                    button.SetValue(Control.PaddingProperty, new Thickness(32, 0, 32, 0));
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
