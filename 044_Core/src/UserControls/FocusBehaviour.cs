using System.Windows;
using System.Windows.Input;

namespace Core.UserControls
{
    /// <summary>
    /// Moves the keyboard focus to a window's first control once the window has loaded.
    /// </summary>
    public static class FocusBehaviour
    {
        public static void Initialize(Window window)
        {
            window.Loaded += (sender, e) => window.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
        }
    }
}
