/*
 * Builds trees of ControlInfo for Win32 windows by reading each window's text, class name and
 * accessibility data through User32 calls and the accessibility builder. GetStructure(handle)
 * walks child windows through EnumChildWindows, handing the growing list to a callback by way of a
 * GCHandle, and each child is built the same way. FindFirstMatchingWindow tests the given window
 * and then its child windows against a class-name fragment, non-empty text and a named
 * accessibility item, stopping at the first match.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace DRAVEVIO.DriveStartup.Utils.Automation
{
    public class ControlsInfoStructureBuilder : IControlsInfoStructureBuilder{
        /// <summary>
        /// One accessibility builder is created per instance and reused for every window examined.
        /// </summary>
        private AccessibilityInfoStructureBuilder _accessibilityBuilder;

        public ControlsInfoStructureBuilder(){
            this._accessibilityBuilder = new AccessibilityInfoStructureBuilder();
        }

        /// <summary>
        /// Returns ControlInfo.Empty when neither the window nor any enumerated child matches, and
        /// callers compare the result by reference against Empty.
        /// </summary>
        public ControlInfo FindFirstMatchingWindow(IntPtr parentHandle, string accessibilityPropertyName){
            ControlInfo parent = this.FindMatchingControl(parentHandle, accessibilityPropertyName);

            // The parent window is tested before its children, so a matching parent is returned
            // even when children would also match.
            if (parent != ControlInfo.Empty)
                return (parent);

            ControlInfo result = ControlInfo.Empty;
            User32.EnumChildCallback callback = (hWnd, lParam) =>
            {
                parent = this.FindMatchingControl(hWnd, accessibilityPropertyName);
                if (parent != ControlInfo.Empty)
                {
                    result = parent;
                    // Returning false stops EnumChildWindows, so result keeps the first matching
                    // child in enumeration order.
                    return (false);
                }
                return (true);
            };

            // The enumeration runs synchronously, so result has been set by the callback before it
            // is returned here.
            User32.EnumChildWindows(parentHandle, callback, IntPtr.Zero);
            return (result);
        }

        public ControlInfo GetStructure(IntPtr handle)
        {
            return this.GetStructure(handle, true);
        }

        /// <summary>
        /// Whitespace-only text yields an empty string, and if a call throws, the exception message
        /// is returned as the text.
        /// </summary>
        private string GetText(IntPtr windowHandle)
        {
            string text = "";

            StringBuilder sb = null;
            try
            {
                int length = User32.GetWindowTextLength(windowHandle);

                // The buffer is sized beyond the reported length so the text and its terminating
                // null fit; for a 10-character title the capacity is 15 and the call may copy up
                // to 12 characters including the null.
                sb = new StringBuilder("", length + 5);
                User32.GetWindowText(windowHandle, sb, length + 2);
                if (!String.IsNullOrEmpty(sb.ToString()) && !String.IsNullOrWhiteSpace(sb.ToString()))
                    text = sb.ToString();
            }
            catch (Exception e)
            {
                text = e.Message;
            }
            finally
            {
                sb = null;
            }
            return (text);
        }

        string GetClassName(IntPtr windowHandle)
        {
            string className = "";

            StringBuilder sb = null;

            try
            {
                // Class names are read into a fixed 1000-character buffer instead of one sized
                // from a measured length.
                int buffer_length = 1000;
                sb = new StringBuilder("", buffer_length + 5);
                User32.GetClassName(windowHandle, sb, buffer_length + 2);
                if (!String.IsNullOrEmpty(sb.ToString()) && !String.IsNullOrWhiteSpace(sb.ToString()))
                    className = sb.ToString();
            }
            catch (Exception e)
            {
                className = e.Message;
            }
            finally
            {
                sb = null;
            }
            return (className);
        }

        private List<ControlInfo> GetChildrenStructure(ControlInfo parent)
        {
            List<ControlInfo> children = new List<ControlInfo>();
            // The list is wrapped in a GCHandle so it can pass through the native lParam and be
            // recovered in EnumChildCallback; the handle is freed in finally even if enumeration
            // throws.
            GCHandle gcHandle = GCHandle.Alloc(children);

            try
            {
                IntPtr pointer = GCHandle.ToIntPtr(gcHandle);
                // The delegate is held in a local for the whole synchronous enumeration that uses
                // it.
                User32.EnumChildCallback ucb = new User32.EnumChildCallback(this.EnumChildCallback);
                User32.EnumChildWindows(parent.Handle, ucb, pointer);
            }
            finally
            {
                if (gcHandle.IsAllocated)
                    gcHandle.Free();
            }

            return (children);

        }

        /// <summary>
        /// Checks whether the window matches: its class name holds the expected fragment, it has a text
        /// and its accessibility structure contains an item with the given name.
        /// </summary>
        /// <param name="handle">The window handle.</param>
        /// <param name="accessibilityPropertyName">Name of the accessibility property.</param>
        /// <returns>
        /// The control info, or <see cref="ControlInfo.Empty"/> when the window does not match.
        /// </returns>
        private ControlInfo FindMatchingControl(IntPtr handle, string accessibilityPropertyName)
        {
            string className = this.GetClassName(handle) ?? string.Empty;
            // The cheap class-name and text checks reject a window before any accessibility
            // structure is built for it.
            if (!className.Contains("[class name fragment]"))
                return ControlInfo.Empty;

            string text = this.GetText(handle) ?? string.Empty;
            if (String.IsNullOrEmpty(text))
                return ControlInfo.Empty;

            // Children are not enumerated here, because only this window's own accessibility data
            // is checked.
            ControlInfo control = this.GetStructure(handle, false);
            AccessibilityInfo accessibility = control == null ? null : control.Accessibility;
            if (accessibility == null || control == ControlInfo.Empty)
                return ControlInfo.Empty;

            if (control.Accessibility == AccessibilityInfo.Empty)
                return ControlInfo.Empty;

            // A null from FindByName means no accessibility item carries the requested name, so
            // the window does not match.
            if (control.Accessibility.FindByName(accessibilityPropertyName) == null)
                return ControlInfo.Empty;

            return (control);
        }

        /// <summary>
        /// Gets the structure.
        /// </summary>
        /// <param name="handle">The handle.</param>
        /// <param name="enumChildren">if set to <c>true</c> [enum children].</param>
        /// <returns>
        /// The control info.
        /// </returns>
        private ControlInfo GetStructure(IntPtr handle, bool enumChildren)
        {
            ControlInfo result = new ControlInfo();

            result.Name = this.GetText(handle);
            result.ClassName = this.GetClassName(handle);
            result.Handle = handle;

            result.Accessibility = this._accessibilityBuilder.GetStructure(handle);

            // When enumChildren is false, Children stays the empty list set by the ControlInfo
            // constructor.
            if (enumChildren)
                result.Children = this.GetChildrenStructure(result);

            return (result);
        }
        
        private bool EnumChildCallback(IntPtr handle, IntPtr lParam)
        {
            // The list is recovered from the GCHandle passed as lParam by GetChildrenStructure,
            // and any other target type throws.
            GCHandle gcHandle = GCHandle.FromIntPtr(lParam);
            List<ControlInfo> children = gcHandle.Target as List<ControlInfo>;
            if (children == null)
                throw new InvalidCastException("Type mismatch");

            // Each child is built with enumChildren true, so its own subtree is collected
            // recursively before it is added.
            ControlInfo child = this.GetStructure(handle, true);
            children.Add(child);

            // Returning true lets EnumChildWindows continue to the next window.
            return (true);
        }

    }
}
