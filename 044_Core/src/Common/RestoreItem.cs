/*
 * Builds a tree of restore commands, where a list-type item holds child items that may themselves
 * be lists.
 */
using System.Collections.Generic;

namespace Core.Common
{
    public class RestoreItem
    {
        public byte CommandId { get; set; }
        public string CommandText { get; set; }
        public byte GroupId { get; set; }
        public bool IsHeader { get; set; }
        public List<RestoreItem> List { get; set; }
        public SelectionType SelectionType { get; set; }

        /// <summary>
        /// Only SelectionType.List creates a child collection; for any other type List stays null.
        /// </summary>
        public RestoreItem(SelectionType type)
        {
            if (type == SelectionType.List)
                List = new List<RestoreItem>();
            SelectionType = type;
            IsHeader = false;
        }

        /// <summary>
        /// Call only on an item built as SelectionType.List, since the child is appended to List;
        /// the child starts with IsHeader false and null CommandText.
        /// </summary>
        public void AddListItem(byte cmd, byte grp, SelectionType type)
        {
            var restoreItem = new RestoreItem(type)
            {
                CommandId = cmd,
                GroupId = grp
            };
            List.Add(restoreItem);
        }

        /// <summary>
        /// Like the other overload, but also sets CommandText.
        /// </summary>
        public void AddListItem(byte cmd, byte grp, SelectionType type, string commandText)
        {
            var restoreItem = new RestoreItem(type)
            {
                CommandId = cmd,
                GroupId = grp,
                CommandText = commandText
            };
            List.Add(restoreItem);
        }
    }
}
