/*
 * Adapts a Core.Lib message window provider to the ExternalApi IMessageWindowProvider interface by
 * forwarding the Result property and every Show and ShowDialog overload, with the same arguments,
 * to one wrapped instance. The wrapper adds no logic of its own: text, caption, buttons, icon,
 * owner window and OK button text pass through unchanged. The proxy also owns the wrapped
 * provider, so disposing the proxy disposes the inner provider and drops the reference, after
 * which no forwarding member may be called.
 */
namespace ExternalApi.Proxies.External
{
    using System;
    using System.Windows;
    using Core.Lib;
    using ExternalApi.Interfaces;
    internal class ExternalMessageWindowProviderProxy : IMessageWindowProvider, IDisposable
    {
        /// <summary>
        /// Makes Dispose idempotent: once true, later Dispose calls do nothing, so the inner
        /// provider is disposed at most once.
        /// </summary>
        private bool disposedValue;
        /// <summary>
        /// Set only by the constructor and cleared to null on disposal, so each forwarding member
        /// relies on the proxy not yet being disposed.
        /// </summary>
        private Core.Lib.Interface.IMessageWindowProvider messageWindowProvider;

        /// <summary>
        /// Stores the reference without a null check, so a null argument fails only when a member
        /// first forwards to it; Dispose tolerates null.
        /// </summary>
        public ExternalMessageWindowProviderProxy(Core.Lib.Interface.IMessageWindowProvider internalMessageWindowProvider)
        {
            this.messageWindowProvider = internalMessageWindowProvider;
        }

        /// <summary>
        /// Read from the inner provider on every access; the proxy keeps no copy, so the value
        /// tracks whatever the inner provider currently reports.
        /// </summary>
        public MessageBoxResult Result
        {
            get
            {
                return this.messageWindowProvider.Result;
            }
        }

        public void Dispose()
        {
            this.Dispose(disposing: true);
        }

        /// <summary>
        /// The Show overloads return nothing; each comes in a pair with and without an owner
        /// window, forwarded to the matching inner overload.
        /// </summary>
        public void Show(string text)
        {
            this.messageWindowProvider.Show(text);
        }

        public void Show(System.Windows.Window owner, string text)
        {
            this.messageWindowProvider.Show(owner, text);
        }

        public void Show(string text, string caption)
        {
            this.messageWindowProvider.Show(text, caption);
        }

        public void Show(System.Windows.Window owner, string text, string caption)
        {
            this.messageWindowProvider.Show(owner, text, caption);
        }

        public void Show(string text, string caption, MessageBoxButton button)
        {
            this.messageWindowProvider.Show(text, caption, button);
        }

        public void Show(System.Windows.Window owner, string text, string caption, MessageBoxButton button)
        {
            this.messageWindowProvider.Show(owner, text, caption, button);
        }

        public void Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            this.messageWindowProvider.Show(text, caption, button, icon);
        }

        public void Show(System.Windows.Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            this.messageWindowProvider.Show(owner, text, caption, button, icon);
        }

        public void Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon, string okButtonText)
        {
            this.messageWindowProvider.Show(text, caption, button, icon, okButtonText);
        }

        public void Show(System.Windows.Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage icon, string okButtonText)
        {
            this.messageWindowProvider.Show(owner, text, caption, button, icon, okButtonText);
        }

        /// <summary>
        /// The ShowDialog overloads return the inner provider's MessageBoxResult directly, with the
        /// same owner and no-owner pairing as Show.
        /// </summary>
        public MessageBoxResult ShowDialog(string text)
        {
            return this.messageWindowProvider.ShowDialog(text);
        }

        public MessageBoxResult ShowDialog(System.Windows.Window owner, string text)
        {
            return this.messageWindowProvider.ShowDialog(owner, text);
        }

        public MessageBoxResult ShowDialog(string text, string caption)
        {
            return this.messageWindowProvider.ShowDialog(text, caption);
        }

        public MessageBoxResult ShowDialog(System.Windows.Window owner, string text, string caption)
        {
            return this.messageWindowProvider.ShowDialog(owner, text, caption);
        }

        public MessageBoxResult ShowDialog(string text, string caption, MessageBoxButton button)
        {
            return this.messageWindowProvider.ShowDialog(text, caption, button);
        }

        public MessageBoxResult ShowDialog(System.Windows.Window owner, string text, string caption, MessageBoxButton button)
        {
            return this.messageWindowProvider.ShowDialog(owner, text, caption, button);
        }

        public MessageBoxResult ShowDialog(string text, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return this.messageWindowProvider.ShowDialog(text, caption, button, icon);
        }

        public MessageBoxResult ShowDialog(System.Windows.Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return this.messageWindowProvider.ShowDialog(owner, text, caption, button, icon);
        }

        public MessageBoxResult ShowDialog(string text, string caption, MessageBoxButton button, MessageBoxImage icon, string okButtonText)
        {
            return this.messageWindowProvider.ShowDialog(text, caption, button, icon, okButtonText);
        }

        public MessageBoxResult ShowDialog(System.Windows.Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage icon, string okButtonText)
        {
            return this.messageWindowProvider.ShowDialog(owner, text, caption, button, icon, okButtonText);
        }

        /// <summary>
        /// Only the public Dispose calls this, with disposing true; a false call would just mark
        /// the proxy disposed without touching the inner provider.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    // The cast requires the inner provider to implement IDisposable; if it does
                    // not, an InvalidCastException escapes and disposedValue stays false.
                    if (this.messageWindowProvider != null)
                    {
                        ((IDisposable)this.messageWindowProvider).Dispose();
                    }

                    // Dropping the reference means any later Show, ShowDialog or Result call hits
                    // a null field instead of reaching a disposed provider.
                    this.messageWindowProvider = null;
                }

                this.disposedValue = true;
            }
        }
    }
}
