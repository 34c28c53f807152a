using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using DRAVEVIO.DriveStartup.Utils.Automation;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Utils.Automation
{
    /// <summary>
    /// Describes a window control: its handle, name, class name, accessibility data and child controls.
    /// </summary>
    public class ControlInfo{
        /// <summary>
        /// Gets the empty ControlInfo object.
        /// </summary>
        public static readonly ControlInfo Empty = new ControlInfo();

        /// <summary>
        /// Constructor of ControlInfo object - set empty parameters
        /// </summary>
        public ControlInfo()
        {
            // Children starts as an empty list rather than null, so callers can enumerate it
            // without a check.
            Children = new List<ControlInfo>();
            Accessibility = AccessibilityInfo.Empty;
            Handle = IntPtr.Zero;
            // Parent points at the shared Empty instance; while Empty itself is being built the
            // field is still null, so Empty.Parent stays null.
            Parent = Empty;
        }

        public AccessibilityInfo Accessibility { get; set; }

        /// <summary>
        /// This is a public field, not a property, and can be replaced or set to null from outside.
        /// </summary>
        public List<ControlInfo> Children;

        public string ClassName { get; set; }

        public IntPtr Handle { get; set; }

        public string Name { get; set; }

        public ControlInfo Parent { get; set; }
    }
}
