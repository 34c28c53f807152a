/*
 * Pairs a channel name with a bindable list of named groups. Each group carries a selection flag
 * that can change after construction, while its name stays fixed.
 */
namespace DRAVEVIO.ParameterComparer.Controls
{
    using System.Collections.Generic;
    using System.ComponentModel;

    public class UpdateGroupItem
    {
        public string Channel { get; private set; }

        public BindingList<GroupItem> Groups { get; private set; }

        public UpdateGroupItem(string channel) : this(channel, null)
        {
        }

        public UpdateGroupItem(string channel, IList<GroupItem> groupItems)
        {
            this.Channel = channel;
            // A null groupItems argument yields an empty BindingList, so Groups is never null.
            this.Groups = groupItems == null ? new BindingList<GroupItem>() : new BindingList<GroupItem>(groupItems);
        }
    }

    public class GroupItem
    {
        public bool Selected { get; set; }

        public string Name { get; private set; }

        /// <summary>
        /// Groups made with this constructor start unselected.
        /// </summary>
        public GroupItem(string name) : this(name, false)
        {
        }

        public GroupItem(string name, bool selected)
        {
            this.Selected = selected;
            this.Name = name;
        }
    }
}
