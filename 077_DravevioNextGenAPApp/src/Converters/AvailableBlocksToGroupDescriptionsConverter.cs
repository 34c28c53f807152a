/*
 * Turns a collection into group descriptions: items implementing IGrouped are grouped and counted,
 * then sorted by GroupOrder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dravevio.NextGenAP.App.Controls;

namespace Dravevio.NextGenAP.App.Converters
{
    public class AvailableBlocksToGroupDescriptionsConverter
    {
        public IEnumerable<GroupDescription> Convert(object value)
        {
            // The key is the Group and GroupOrder pair, so equal groups with different orders give
            // separate descriptions; non-IGrouped items are dropped by OfType.
            return ((IEnumerable)value).OfType<IGrouped>().GroupBy(x => new { Group = x.Group, GroupOrder = x.GroupOrder }).Select(x => new GroupDescription(x.Key.Group, x.Key.GroupOrder, x.Count())).OrderBy(x => x.GroupOrder);
        }
   }
}
