/*
 * A WPF CheckBox with a size-class setting, styled by its own default style rather than the base
 * CheckBox style.
 */
using System.Windows;
using DRAVEVIO.CommonUX.Utils;

namespace DRAVEVIO.CommonUX.Controls.Checkbox
{
    public enum CheckboxSizeClass {Small, Normal}
    public class CheckBox : System.Windows.Controls.CheckBox
    {
        [HideFromDocumentation]
        public static readonly DependencyProperty SizeClassProperty;

        public CheckboxSizeClass SizeClass
        {
            get => (CheckboxSizeClass) GetValue(SizeClassProperty);
            set => SetValue(SizeClassProperty, value);
        }

        static CheckBox() 
        {  
            // No default metadata, so SizeClass starts at Small, the first member.
            SizeClassProperty = DependencyProperty.Register(
                nameof(SizeClass), typeof(CheckboxSizeClass), typeof(CheckBox)); 
            
            // Without this, WPF would keep using the base CheckBox theme style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CheckBox), new FrameworkPropertyMetadata(typeof(CheckBox)));
        }
    }
}
