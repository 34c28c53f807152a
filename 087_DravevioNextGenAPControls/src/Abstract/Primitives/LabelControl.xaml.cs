/*
 * An abstract base for label user controls that registers four string dependency properties for
 * derived controls' XAML to bind to. Each CLR wrapper only gets or sets its stored value, so
 * binding and styling go through the WPF property system.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dravevio.NextGenAP.Controls.Abstract.Primitives
{
    public abstract class LabelControl : UserControl
    {
        public static DependencyProperty LabelHeaderProperty =
            DependencyProperty.Register(nameof(LabelHeader), typeof(string), typeof(LabelControl), new PropertyMetadata(string.Empty));

        public static DependencyProperty LabelContentProperty =
            DependencyProperty.Register(nameof(LabelContent), typeof(string), typeof(LabelControl), new PropertyMetadata(string.Empty));

        /// <summary>
        /// The registered name is LabelDisplayName, not DisplayName, so XAML and bindings must use
        /// LabelDisplayName; this field is only the lookup key.
        /// </summary>
        public static DependencyProperty DisplayNameProperty =
            DependencyProperty.Register(nameof(LabelDisplayName), typeof(string), typeof(LabelControl), new PropertyMetadata(string.Empty));

        public static DependencyProperty ShortNameProperty =
            DependencyProperty.Register(nameof(LabelShortName), typeof(string), typeof(LabelControl), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Protected, so only subclasses such as the display and edit controls can create
        /// instances.
        /// </summary>
        protected LabelControl()
        {
        }

        public string LabelHeader
        {
            // Returns an empty string, not null, when nothing has been set, because of the
            // registered default.
            get => (string)GetValue(LabelHeaderProperty);
            set => SetValue(LabelHeaderProperty, value);
        }

        public string LabelContent
        {
            get => (string)GetValue(LabelContentProperty);
            set => SetValue(LabelContentProperty, value);
        }

        public string LabelDisplayName
        {
            get => (string)GetValue(DisplayNameProperty);
            set => SetValue(DisplayNameProperty, value);
        }

        public string LabelShortName
        {
            get => (string)GetValue(ShortNameProperty);
            set => SetValue(ShortNameProperty, value);
        }
    }
}
