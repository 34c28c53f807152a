/*
 * Searches a tree of AccessibilityInfo nodes by name. FlattenStructure lazily lists a node and all
 * of its descendants, and FindByName returns the first of them whose name matches. When nothing is
 * found, the caller gets the shared Empty node, never null.
 */
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.DriveStartup.Utils.Automation
{
    public static class AccessibilityInfoExtension
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static AccessibilityInfo FindByName(this AccessibilityInfo parentInfo, string searchedName)
        {
            // Null or Empty input gives Empty, so calls such as
            // root.FindByName("a").FindByName("b") can be chained without null checks.
            if (parentInfo == null || parentInfo == AccessibilityInfo.Empty)
            {
                return AccessibilityInfo.Empty;
            }

            // Nodes are visited depth-first in pre-order, so if a parent and its child share a
            // name, the parent is returned.
            AccessibilityInfo ret = parentInfo.FlattenStructure().FirstOrDefault(x => x.Name == searchedName);
            return ret ?? AccessibilityInfo.Empty;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IEnumerable<AccessibilityInfo> FlattenStructure(this AccessibilityInfo parent)
        {
            yield return parent;

            // Each child is itself flattened, so its whole subtree is listed before the next
            // child's.
            foreach (AccessibilityInfo child in parent.Children.SelectMany(x => x.FlattenStructure()))
            {
                yield return child;
            }
        }
    }
}
