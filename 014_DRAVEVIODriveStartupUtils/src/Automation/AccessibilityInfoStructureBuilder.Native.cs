/*
 * Declares the oleacc entry points that get an accessible object for a window and list its
 * children, plus the standard object ids passed as dwObjectID.
 */
using System;
using System.Runtime.InteropServices;
using Accessibility;

namespace DRAVEVIO.DriveStartup.Utils.Automation
{
    /// <summary>
    /// The MSAA calls that the structure builder makes, and the standard object ids it probes.
    /// </summary>
    public partial class AccessibilityInfoStructureBuilder
    {
        /// <summary>
        /// Self and Window share one value, so converting that value back to a name cannot tell
        /// them apart.
        /// </summary>
        private enum IdChild : uint
        {
            Self = 0x00000000,
            Window = 0x00000000,
            SysMenu = 0xFFFFFFFF,
            TitleBar = 0xFFFFFFFE,
            Menu = 0xFFFFFFFD,
            Client = 0xFFFFFFFC,
            VScroll = 0xFFFFFFFB,
            HScroll = 0xFFFFFFFA,
            SizeGrip = 0xFFFFFFF9,
            Caret = 0xFFFFFFF8,
            Cursor = 0xFFFFFFF7,
            Alert = 0xFFFFFFF6,
            Sound = 0xFFFFFFF5
        }

        [DllImport("oleacc.dll")]
        private static extern int AccessibleObjectFromWindow(int hwnd, uint dwObjectID, byte[] riid, [MarshalAs(UnmanagedType.Interface)] out IAccessible ppvObject);

        /// <summary>
        /// Fills rgvarChildren with up to cChildren entries, starting at iChildStart, and reports
        /// in pcObtained how many it wrote.
        /// </summary>
        [DllImport("oleacc.dll")]
        private static extern int AccessibleChildren(IAccessible paccContainer, int iChildStart, int cChildren, [Out] object[] rgvarChildren, out int pcObtained);
    }
}
