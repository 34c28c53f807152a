/*
 * Holds any object in a bindable Data dependency property, so bindings can store and read a value
 * through a Freezable instance, such as one declared in resources.
 */
using System.Windows;

namespace DRAVEVIO.DriveStartup.WpfControls.ViewModels
{
    public class BindingProxy : Freezable
    {
        /// <summary>
        /// Freezable needs this override to make new instances when it is cloned.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }
    }
}
