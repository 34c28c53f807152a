using System.Windows;
using Core.Lib.Interface;
using static Core.Lib.Interface.DialogEnums;
using System.Windows.Controls;
using Core.Common;

namespace Core.UserControls
{
    /// <summary>
    /// 具体的窗体创建类
    /// </summary>
    public class ModalDialogHelper : IModalWindow
    {
        /// <summary>
        /// 带内容
        /// </summary>
        public bool ShowDialog(UIElement content, string title, int height, int width)
        {
            // Each call builds a fresh dialog with a fixed size and no resize grip.
            ModalDialogControl dialog = new ModalDialogControl();
            dialog.Content = content;
            dialog.DialogHeight = height;
            dialog.DialogWidth = width;
            dialog.DialogCanResizeWithGrip = false;
            dialog.DialogTitle = title;

            dialog.ShowButtons = ButtonShowType.None;

            // No buttons are shown, so the result comes only from how the content closes the
            // window.
            var result = dialog.CreateCustomWindow(null);

            return result;
        }

        /// <summary>
        /// 带内容带OK，Cancel按钮，且自定义标题
        /// </summary>
        public bool ShowDialog(UIElement content, string title, int height, int width, string OkButtonTitle, string CancelButtonTitle)
        {
            ModalDialogControl dialog = new ModalDialogControl();
            dialog.Content = content;
            dialog.DialogHeight = height;
            dialog.DialogWidth = width;
            dialog.DialogCanResizeWithGrip = false;
            dialog.DialogTitle = title;

            // Both buttons are shown with caller-supplied captions.
            dialog.ShowButtons = ButtonShowType.Both;
            dialog.DialogOkButtonText = OkButtonTitle;
            dialog.DialogCancelButtonText = CancelButtonTitle;

            // Returns true for OK and false for Cancel, as decided by the dialog control.
            var result = dialog.CreateCustomWindow(null);

            return result;

        }

    }
}
