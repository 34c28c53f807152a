using System.Windows;
namespace Core.Lib.Interface
{
    /// <summary>
    /// Interface IModalWindow.
    /// </summary>
    public interface IModalWindow
    {
        /// <summary>
        /// ShowDialog().
        /// </summary>
        bool ShowDialog(UIElement content, string title, int height, int width);

        /// <summary>
        /// ShowDialog().
        /// </summary>
        bool ShowDialog(UIElement content, string title, int height, int width, string ButtonOkText, string ButtonCancelText);
    }
}
