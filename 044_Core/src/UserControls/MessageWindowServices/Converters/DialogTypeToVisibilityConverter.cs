using Core.Lib.UserControls.MessageWindowServices;

namespace Core.UserControls.MessageWindowServices.Converters
{
    /// <summary> Converter, das den Typ eines Dialogs aufliest und in einen <see cref="System.Windows.Visibility"/> umwandelt. </summary>
    public class DialogTypeToVisibilityConverter : EnumToVisibilityConverter<DialogType>
    {
        public DialogTypeToVisibilityConverter()
        {
            // Only AskPassword shows the bound element; every other dialog type hides it but still
            // reserves its layout space, because Hidden is used instead of Collapsed.
            ExpectedEnumValue = DialogType.AskPassword;
            VisibilityIfExpectedValue = System.Windows.Visibility.Visible;
            VisibilityIfNotExpectedValue = System.Windows.Visibility.Hidden;
        }
    }
}
