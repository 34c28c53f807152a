/*
 * Disposable message box service that offers Show and ShowDialog overloads with a growing set of
 * options: text, caption, buttons, icon and OK button text, each with or without an owner window.
 * ShowDialog returns a MessageBoxResult directly, while Show returns nothing, and a separate
 * Result property is also exposed.
 */
namespace Core.Lib.Interface {
    using System;
    using System.Windows;

    public interface IMessageWindowProvider : IDisposable {
        #region Properties

        MessageBoxResult Result { get; }
        #endregion Properties

        #region Methods and Operators

        /// <summary>
        /// The Show overloads come in pairs, first without and then with an owner Window, and each
        /// pair adds caption, then button, then icon, then OK button text.
        /// </summary>
        void Show(string text);

        void Show(Window owner, string text);

        void Show(string text, string caption);

        void Show(Window owner, string text, string caption);

        void Show(string text, string caption, MessageBoxButton button);

        void Show(Window owner, string text, string caption, MessageBoxButton button);

        void Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon);

        void Show(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage icon);

        /// <summary>
        /// okButtonText is only accepted together with a button and an icon.
        /// </summary>
        void Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon, string okButtonText);

        void Show(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage icon, string okButtonText);

        /// <summary>
        /// ShowDialog mirrors the Show overloads one for one but returns a MessageBoxResult.
        /// </summary>
        MessageBoxResult ShowDialog(string text);

        MessageBoxResult ShowDialog(Window owner, string text);

        MessageBoxResult ShowDialog(string text, string caption);

        MessageBoxResult ShowDialog(Window owner, string text, string caption);

        MessageBoxResult ShowDialog(string text, string caption, MessageBoxButton button);

        MessageBoxResult ShowDialog(Window owner, string text, string caption, MessageBoxButton button);

        MessageBoxResult ShowDialog(string text, string caption, MessageBoxButton button, MessageBoxImage icon);

        MessageBoxResult ShowDialog(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage icon);

        MessageBoxResult ShowDialog(string text, string caption, MessageBoxButton button, MessageBoxImage icon, string okButtonText);

        MessageBoxResult ShowDialog(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage icon, string okButtonText);

        #endregion Methods and Operators
    }
}
