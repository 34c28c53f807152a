/*
 * Hosts windows identified by Guid, with a settable StandardMdiMode flag. Activation passes a
 * title, a module name, a Func returning serialized state, a Func building the view, and an
 * Action<Guid> dispose callback. Overloads add a tooltip, a tab colour, or position and size. The
 * manager also closes, retitles and checks windows, collects printables, and stores, updates or
 * resets the layout.
 */
using System;
using System.Windows.Media;
using Core.Lib.BaseClass;

namespace Core.Lib.Interface
{
    public interface IWindowManager
    {
        string ActiveWindowTitle { get; }
        bool StandardMdiMode { get; set; }

        /// <summary>
        /// The tooltip is an optional trailing argument here, so the third string is the module
        /// name. If three strings are passed in a row, the call binds to the overload where the
        /// third string is the tooltip instead.
        /// </summary>
        void Activate(
            Guid windowId,
            string title,
            string modulename,
            Func<string> serializedState,
            Func<IView> viewactivation,
            Action<Guid> dispose,
            string tabTooltip = null);

        /// <summary>
        /// A trailing null fits both this overload's brush and the previous overload's tabTooltip
        /// string, so that call is ambiguous and will not compile without a cast.
        /// </summary>
        void Activate(
            Guid windowId,
            string title,
            string modulename,
            Func<string> serializedState,
            Func<IView> viewactivation,
            Action<Guid> dispose,
            SolidColorBrush tabBackColor);

        void Activate(
            Guid windowId,
            string title,
            string tooltip,
            string modulename,
            Func<string> serializedState,
            Func<IView> viewactivation,
            Action<Guid> dispose);

        void Activate(
            Guid windowId,
            string title,
            string tooltip,
            string modulename,
            Func<string> serializedState,
            Func<IView> viewactivation,
            Action<Guid> dispose,
            SolidColorBrush tabBackColor);

        /// <summary>
        /// Position and size are taken in the order top, left, width, height, so top comes before
        /// left.
        /// </summary>
        void Activate(
            Guid windowId,
            string title,
            string modulename,
            Func<string> serializedState,
            Func<IView> viewactivation,
            double top,
            double left,
            double width,
            double height,
            Action<Guid> dispose);

        void Activate(
            Guid windowId,
            string title,
            string modulename,
            Func<string> serializedState,
            Func<IView> viewactivation,
            double top,
            double left,
            double width,
            double height,
            Action<Guid> dispose,
            SolidColorBrush tabBackColor);

        /// <summary>
        /// This short form takes only the Guid and module name, with no view factory, and reports
        /// the outcome as a bool.
        /// </summary>
        bool Activate(Guid windowId, string modulename);
        void CloseWindow(Guid windowId);
        IPrintable GetPrintables();
        bool IsWindowOpen(Guid windowId, string modulename);
        void ResetLayout();
        void SetTabToolTip(string toolTip, Guid windowId);
        void SetTitle(string title, Guid windowId, string moduleName);
        LayoutRoot Store();
        void UpdateLayout();
    }
}
