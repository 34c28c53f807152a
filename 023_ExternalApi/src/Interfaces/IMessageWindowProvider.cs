/*
 * Message box service: Show overloads return nothing, while ShowDialog overloads return the chosen
 * MessageBoxResult. Each overload adds one argument over the last: caption, buttons, icon, then
 * OK-button text. The provider is disposable.
 */
using System;
using System.Windows;

namespace ExternalApi.Interfaces
{
    public interface IMessageWindowProvider : IDisposable
    {
        /// <summary>
        /// Read-only result value; since Show returns void, any result after a Show call can only
        /// be read here.
        /// </summary>
        MessageBoxResult Result { get; }

        void Show(string text);

        /// <summary>
        /// Each overload has a twin taking a Window first, which gives the message an owner.
        /// </summary>
        void Show(Window owner, string text);

        void Show(string text, string caption);

        void Show(Window owner, string text, string caption);

        void Show(string text, string caption, MessageBoxButton button);

        void Show(Window owner, string text, string caption, MessageBoxButton button);

        void Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon);

        void Show(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage icon);

        /// <summary>
        /// okButtonText appears only in the longest overloads, after button and icon.
        /// </summary>
        void Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon, string okButtonText);

        void Show(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage icon, string okButtonText);

        /// <summary>
        /// Same argument ladder as Show, but the result comes back directly.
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
    }
}
