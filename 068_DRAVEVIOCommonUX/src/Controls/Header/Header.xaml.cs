/*
 * Holds the Header control's settings as dependency properties, so markup and bindings can set its
 * size, whether a cursor is shown, and that cursor's color. The code-behind only stores these
 * values and builds the XAML-defined content in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using DRAVEVIO.CommonUX.Utils;

namespace DRAVEVIO.CommonUX.Controls.Header
{
    public partial class Header
    {
        /// <summary>
        /// Registered as a nullable type with a null default, because unboxing null into the plain
        /// enum would throw. The HeaderSize getter turns an unset value into default(HeaderSize)
        /// instead.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty HeaderSizeProperty = DependencyProperty.Register(
            "HeaderSize", typeof(HeaderSize?), typeof(Header), new PropertyMetadata(null));

        [HideFromDocumentation]
        public static readonly DependencyProperty ShowCursorProperty =
            DependencyProperty.Register("ShowCursor", typeof(bool), typeof(Header), new PropertyMetadata(false));

        public static readonly DependencyProperty CursorColorProperty = DependencyProperty.Register(
            "CursorColor",  typeof(HeaderCursorColor), typeof(Header), new PropertyMetadata(HeaderCursorColor.Red));

        public Header()
        {
            InitializeComponent();
        }

        public HeaderSize HeaderSize
        {
            get => ((HeaderSize?) GetValue(HeaderSizeProperty)).GetValueOrDefault();
            set => SetValue(HeaderSizeProperty, value);
        }

        public bool ShowCursor
        {
            get => (bool) GetValue(ShowCursorProperty);
            set => SetValue(ShowCursorProperty, value);
        }

        public HeaderCursorColor CursorColor
        {
            get => (HeaderCursorColor) GetValue(CursorColorProperty);
            set => SetValue(CursorColorProperty, value);
        }
    }
}
