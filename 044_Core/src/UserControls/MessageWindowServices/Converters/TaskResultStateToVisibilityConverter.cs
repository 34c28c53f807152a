using Core.Lib.UserControls.MessageWindowServices;

namespace Core.UserControls.MessageWindowServices.Converters
{
    /// <summary> Converter, das den Status eines Ergebnisses überprüft und zurückgibt, ob eine Darstellung in einem Dialog die Sichtbarkeit erhalten sollte. </summary>
    public class TaskResultStateToVisibilityConverter : EnumToVisibilityConverter<TaskResultState>
    {
        public TaskResultStateToVisibilityConverter()
        {
            // Only ReadyToRun makes the element visible; any other task state hides it while
            // keeping its space in the layout, so the dialog does not resize when the state
            // changes.
            ExpectedEnumValue = TaskResultState.ReadyToRun;
            VisibilityIfExpectedValue = System.Windows.Visibility.Visible;
            VisibilityIfNotExpectedValue = System.Windows.Visibility.Hidden;
        }
    }
}
