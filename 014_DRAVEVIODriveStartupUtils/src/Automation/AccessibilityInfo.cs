/*
 * Holds one node of a tree of accessibility data: name, role, state, value and description, linked
 * to its children and parent. The shared Empty node stands in for "no node", so lookups can return
 * it instead of null.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Utils.Automation
{
    public class AccessibilityInfo
    {
        public List<AccessibilityInfo> Children { get; set; }

        public string Description { get; set; }

        public static readonly AccessibilityInfo Empty = new AccessibilityInfo();

        public string Name { get; set; }

        public AccessibilityInfo Parent { get; set; }

        public AccessibleRole Role { get; set; }

        public AccessibleStates State { get; set; }

        public string Value { get; set; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AccessibilityInfo()
        {
            Children = new List<AccessibilityInfo>();
            // For Empty itself, Parent stays null, because Empty is not yet assigned while its own
            // constructor runs.
            Parent = Empty;
        }
    }
}
