/*
 * Supplies one WPF FrameworkElement through a get-only property.
 */
namespace Core.Lib.Interface {
    using System.Windows;

    public interface IDriveControlToolbarManager {
        #region Public Properties

        FrameworkElement GetControl { get; }

        #endregion Public Properties
    }
}
