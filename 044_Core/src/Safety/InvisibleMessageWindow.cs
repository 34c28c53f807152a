/*
 * Implements IMessageWindowProvider without ever showing a window. Every Show overload does
 * nothing, and every ShowDialog overload, like Result, reports OK, whatever text, owner, caption,
 * buttons or icon are passed. Code that asks the user through this provider therefore continues as
 * though OK had been chosen. Dispose only records that it has run.
 */
using Core.Lib.Interface;
using System.Windows;
using System.Diagnostics.CodeAnalysis;

namespace Core.Safety
{
    public class InvisibleMessageWindow : IMessageWindowProvider
    {
        private bool isDisposed;

        /// <summary>
        /// Fixed at OK, so it never reflects a dialog, because none is ever shown.
        /// </summary>
        public MessageBoxResult Result => MessageBoxResult.OK;

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// All Show overloads ignore their arguments, so no message reaches the user and nothing is
        /// logged.
        /// </summary>
        public void Show(string text)
        {
        }

        public void Show(Window owner, string text)
        {
        }

        public void Show(string text, string caption)
        {
        }

        public void Show(Window owner, string text, string caption)
        {
        }

        public void Show(string text, string caption, MessageBoxButton button)
        {
        }

        public void Show(Window owner, string text, string caption, MessageBoxButton button)
        {
        }

        public void Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
        }

        public void Show(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
        }

        /// <summary>
        /// The okButtonText argument is dropped like the rest.
        /// </summary>
        public void Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon, string okButtonText)
        {
        }

        public void Show(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage icon, string okButtonText)
        {
        }

        /// <summary>
        /// Each ShowDialog overload returns OK without blocking, so any caller's confirm branch
        /// runs at once.
        /// </summary>
        public MessageBoxResult ShowDialog(string text)
        {
            return MessageBoxResult.OK;
        }
        
        public MessageBoxResult ShowDialog(Window owner, string text)
        {
            return MessageBoxResult.OK;
        }
        
        public MessageBoxResult ShowDialog(string text, string caption)
        {
            return MessageBoxResult.OK;
        }
        
        public MessageBoxResult ShowDialog(Window owner, string text, string caption)
        {
            return MessageBoxResult.OK;
        }

        /// <summary>
        /// The result is OK even for buttons such as YesNo that offer no OK choice, so callers
        /// testing for Yes or No match neither.
        /// </summary>
        public MessageBoxResult ShowDialog(string text, string caption, MessageBoxButton button)
        {
            return MessageBoxResult.OK;
        }

        public MessageBoxResult ShowDialog(Window owner, string text, string caption, MessageBoxButton button)
        {
            return MessageBoxResult.OK;
        }

        public MessageBoxResult ShowDialog(string text, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return MessageBoxResult.OK;
        }

        public MessageBoxResult ShowDialog(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return MessageBoxResult.OK;
        }
        
        public MessageBoxResult ShowDialog(string text, string caption, MessageBoxButton button, MessageBoxImage icon, string okButtonText)
        {
            return MessageBoxResult.OK;
        }

        /// <summary>
        /// The longest overload behaves the same way: owner, icon and button text have no effect.
        /// </summary>
        public MessageBoxResult ShowDialog(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage icon, string okButtonText)
        {
            return MessageBoxResult.OK;
        }

        /// <summary>
        /// Only sets the flag, because no window or handle is ever created; a second call returns
        /// early.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed)
                return;

            isDisposed = true;
        }
        
    }
}
