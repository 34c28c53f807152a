namespace Dravevio.NextGenAP.App.Controls
{
    /// <summary>
    /// Describes a Group on its Name and order ind Grouplist
    /// </summary>
    public class GroupDescription
    {
        #region Properties

        /// <summary>
        /// The Name of this Group
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The order Index in Grouplist
        /// </summary>
        public int GroupOrder { get; set; }

        /// <summary>
        /// The amount of members in this group
        /// </summary>
        public int ItemsCount { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Creates new GroupDescription with Name and order index
        /// </summary>
        /// <param name="name"></param>
        /// <param name="groupOrder"></param>
        /// <param name="itemsCount"></param>
        public GroupDescription(string name, int groupOrder, int itemsCount)
        {
            // Values are stored as given; nothing checks that the order or the count is
            // non-negative or unique.
            this.Name = name;
            this.GroupOrder = groupOrder;
            this.ItemsCount = itemsCount;
        }
        #endregion
    }
}
