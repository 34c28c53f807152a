/*
 * Flattens a ControlInfo tree into a lazy depth-first pre-order sequence, where each node comes
 * before its descendants.
 */
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.DriveStartup.Utils.Automation
{
    public static class ControlInfoExtension
    {
        public static IEnumerable<ControlInfo> FlattenStructure(this ControlInfo parent)
        {
            yield return parent;

            // Each child's whole subtree is yielded before the next sibling's.
            foreach (var child in parent.Children.SelectMany(x => x.FlattenStructure()))
            {
                yield return child;
            }
        }
    }
}
