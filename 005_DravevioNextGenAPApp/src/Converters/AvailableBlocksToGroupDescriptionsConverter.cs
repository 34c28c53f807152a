/*
 * Turns a sequence of blocks into one GroupDescription per distinct Group and GroupOrder pair,
 * with that pair's item count, ordered by GroupOrder.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dravevio.NextGenAP.App.Controls;
using Dravevio.NextGenAP.Core.Interfaces;

namespace Dravevio.NextGenAP.App.Converters
{
    public class AvailableBlocksToGroupDescriptionsConverter
    {
        public IEnumerable<GroupDescription> Convert(object value)
        {
            var items = (IEnumerable)value;
                
            return items
                .OfType<IGrouped>()
                .GroupBy(
                    x => new { x.Group, x.GroupOrder },
                    (key, group) => new GroupDescription(key.Group, key.GroupOrder, group.Count()))
                .OrderBy(x => x.GroupOrder);
        }
    }
}
