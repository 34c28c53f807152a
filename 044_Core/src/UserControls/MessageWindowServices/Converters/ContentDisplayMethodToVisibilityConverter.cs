using Core.Lib.UserControls.MessageWindowServices;

namespace Core.UserControls.MessageWindowServices.Converters
{
    /// <summary> Converter, das die Darstellung von Text in einem Dialog bestimmt. </summary>
    public class ContentDisplayMethodToVisibilityConverter : EnumToVisibilityConverter<ContentDisplayMethod>
    {
        public ContentDisplayMethodToVisibilityConverter()
        {
            // Inverted mapping: FixedSize hides the element and every other display method shows
            // it, so bind this to the scrollable part.
            ExpectedEnumValue = ContentDisplayMethod.FixedSize;
            VisibilityIfExpectedValue = System.Windows.Visibility.Hidden;
            VisibilityIfNotExpectedValue = System.Windows.Visibility.Visible;
        }
    }
}
