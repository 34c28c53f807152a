/*
 * Three WPF value converters each specialize the generic enum-to-visibility base for one enum, and
 * each constructor passes two pairs to the base's Load, one enum member paired with Visible and
 * another with Collapsed.
 */
namespace Core.UserControls.MessageWindowServices {
    using System.Windows;

    public class DialogTypeToVisibilityConverter : EnumToVisibilityConverter<DialogType> {
        public DialogTypeToVisibilityConverter() {
            // Only these two DialogType members are loaded here, so how any other member maps is
            // up to the base class.
            this.Load(DialogType.TaskFinished, Visibility.Visible);
            this.Load(DialogType.DirectoryPicker, Visibility.Collapsed);
        }
    }

    public class ContentDisplayMethodToVisibilityConverter : EnumToVisibilityConverter<ContentDisplayMethod> {
        public ContentDisplayMethodToVisibilityConverter() {
            this.Load(ContentDisplayMethod.TaskResults, Visibility.Visible);
            this.Load(ContentDisplayMethod.DirectoryPicker, Visibility.Collapsed);
        }
    }

    public class TaskResultStateToVisibilityConverter : EnumToVisibilityConverter<TaskResultState> {
        public TaskResultStateToVisibilityConverter() {
            this.Load(TaskResultState.Success, Visibility.Visible);
            this.Load(TaskResultState.Failure, Visibility.Collapsed);
        }
    }
}
