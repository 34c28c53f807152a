/*
 * Window host that activates windows keyed by Guid, retitles and closes them, and resets or
 * updates the layout.
 */
using System;
using System.Windows.Media;

namespace ExternalApi.Interfaces
{
    public interface IWindowManager
    {
        bool StandardMdiMode { get; set; }

        /// <summary>
        /// Serialized state and the view are passed as delegates, so the manager calls them when it
        /// needs them; dispose receives the window's Guid.
        /// </summary>
        void Activate(Guid windowId, string title, string modulename, Func<string> serializedState, Func<IView> viewactivation, Action<Guid> dispose);

        /// <summary>
        /// Each base overload has a twin ending in a tab background brush.
        /// </summary>
        void Activate(Guid windowId, string title, string modulename, Func<string> serializedState, Func<IView> viewactivation, Action<Guid> dispose, SolidColorBrush tabBackColor);

        /// <summary>
        /// These overloads add a tooltip after the title.
        /// </summary>
        void Activate(Guid windowId, string title, string tooltip, string modulename, Func<string> serializedState, Func<IView> viewactivation, Action<Guid> dispose);

        void Activate(Guid windowId, string title, string tooltip, string modulename, Func<string> serializedState, Func<IView> viewactivation, Action<Guid> dispose, SolidColorBrush tabBackColor);

        /// <summary>
        /// These overloads add top, left, width and height before the dispose callback.
        /// </summary>
        void Activate(Guid windowId, string title, string modulename, Func<string> serializedState, Func<IView> viewactivation, double top, double left, double width, double height, Action<Guid> dispose);

        void Activate(Guid windowId, string title, string modulename, Func<string> serializedState, Func<IView> viewactivation, double top, double left, double width, double height, Action<Guid> dispose, SolidColorBrush tabBackColor);

        void CloseWindow(Guid windowId);

        void ResetLayout();

        void SetTitle(string title, Guid windowId, string moduleName);

        void UpdateLayout();
    }
}
