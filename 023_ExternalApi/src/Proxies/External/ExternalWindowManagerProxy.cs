/*
 * Adapts the external window-manager interface onto the Core.Lib window manager that the drive
 * client supplies. Each member forwards straight to that wrapped instance and keeps no state of
 * its own. The one translation happens in WrapViewActivation, which turns a factory for external
 * views into a factory for Core.Lib views. Titles, module names, serialize callbacks and dispose
 * callbacks pass through unchanged.
 */
using System;
using System.Windows.Media;
using ExternalApi.Interfaces;
using ExternalApi.Proxies.Internal;

namespace ExternalApi.Proxies.External
{
    class ExternalWindowManagerProxy : IWindowManager
    {
        /// <summary>
        /// All window state lives in this Core.Lib manager, so reads and writes made through the
        /// proxy show up directly in the drive client.
        /// </summary>
        private readonly Core.Lib.Interface.IWindowManager windowManager;
        public ExternalWindowManagerProxy(Core.Lib.Interface.IWindowManager windowManager)
        {
            this.windowManager = windowManager;
        }

        public bool StandardMdiMode
        {
            get => this.windowManager.StandardMdiMode;
            set => this.windowManager.StandardMdiMode = value;
        }

        /// <summary>
        /// The Activate overloads differ only in an optional tooltip, window bounds and tab colour.
        /// Each one forwards its arguments in the same order and wraps only the view factory.
        /// </summary>
        public void Activate(Guid windowId, string title, string modulename, Func<string> serializedState,
            Func<IView> viewactivation, Action<Guid> dispose)
        {
            this.windowManager.Activate(windowId, title, modulename, serializedState,
                WrapViewActivation(viewactivation), dispose);
        }

        public void Activate(Guid windowId, string title, string modulename, Func<string> serializedState,
            Func<IView> viewactivation, Action<Guid> dispose, SolidColorBrush tabBackColor)
        {
            this.windowManager.Activate(windowId, title, modulename, serializedState,
                WrapViewActivation(viewactivation), dispose, tabBackColor);
        }

        public void Activate(Guid windowId, string title, string tooltip, string modulename, Func<string> serializedState,
            Func<IView> viewactivation, Action<Guid> dispose)
        {
            this.windowManager.Activate(windowId, title, tooltip, modulename, serializedState,
                WrapViewActivation(viewactivation), dispose);
        }

        public void Activate(Guid windowId, string title, string tooltip, string modulename, Func<string> serializedState,
            Func<IView> viewactivation, Action<Guid> dispose, SolidColorBrush tabBackColor)
        {
            this.windowManager.Activate(windowId, title, tooltip, modulename, serializedState,
                WrapViewActivation(viewactivation), dispose, tabBackColor);
        }

        /// <summary>
        /// Bounds are passed on as top, left, width, height, which matches the order of this
        /// overload's own parameters.
        /// </summary>
        public void Activate(Guid windowId, string title, string modulename, Func<string> serializedState,
            Func<IView> viewactivation, double top, double left, double width, double height, Action<Guid> dispose)
        {
            this.windowManager.Activate(windowId, title, modulename, serializedState,
                WrapViewActivation(viewactivation), top, left, width, height, dispose);
        }

        public void Activate(Guid windowId, string title, string modulename, Func<string> serializedState,
            Func<IView> viewactivation, double top, double left, double width, double height, Action<Guid> dispose,
            SolidColorBrush tabBackColor)
        {
            this.windowManager.Activate(windowId, title, modulename, serializedState,
                WrapViewActivation(viewactivation), top, left, width, height, dispose, tabBackColor);
        }

        public void CloseWindow(Guid windowId)
        {
            this.windowManager.CloseWindow(windowId);
        }

        public void ResetLayout()
        {
            this.windowManager.ResetLayout();
        }

        public void SetTitle(string title, Guid windowId, string moduleName)
        {
            this.windowManager.SetTitle(title, windowId, moduleName);
        }

        public void UpdateLayout()
        {
            this.windowManager.UpdateLayout();
        }

        /// <summary>
        /// A null factory stays null, so the Core.Lib manager receives no activation delegate
        /// rather than a wrapper around a missing factory.
        /// </summary>
        private static Func<Core.Lib.Interface.IView> WrapViewActivation(Func<IView> e)
        {
            Func<IView> viewActivation = e;
            if (viewActivation == null)
                return null;
            // The external factory is not run here. It runs each time the Core.Lib side invokes
            // the returned delegate, and each call yields a new view inside a new
            // InternalViewProxy.
            return () => new InternalViewProxy(viewActivation());
        }
    }
}
