using System.Windows;

namespace Core.UserControls
{
    ///<summary>
    ///This wrapper object binds a value so that updates are pushed into the element that the Input Restrictions are watching.
    /// This way the input restrictions behavior can be bound to a property without blocking the propery to be bound to something else, which isn't possible with the indirect binding<see cref="StandardTextBoxBehaviors.InputRestrictionsProperty"/>.
    ///</summary>
    public class InputTypeBindingWrapper : DependencyObject
    {
        /// <summary>
        /// Defaults to Anything and binds two-way by default, so a binding without an explicit mode
        /// can write the value back to its source.
        /// </summary>
        public static readonly DependencyProperty InputTypeProperty = DependencyProperty.Register(nameof(InputType), typeof(InputType), typeof(InputTypeBindingWrapper), new FrameworkPropertyMetadata(InputType.Anything, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public InputType InputType
        {
            get => (InputType)GetValue(InputTypeProperty);
            set => SetValue(InputTypeProperty, value);
        }
    }
}
