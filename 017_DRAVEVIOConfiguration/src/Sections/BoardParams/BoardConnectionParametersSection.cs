/*
 * Maps the board connection section; its ParametersGroup elements sit directly inside the section
 * element because Groups is marked as the default collection.
 */
using System.Configuration;

namespace DRAVEVIO.Configuration.Sections.BoardParams
{
    public class BoardConnectionParametersSection : ConfigurationSection
    {
        [ConfigurationProperty("Groups", IsDefaultCollection = true)]
        public BoardParameterGroupsCollection Groups
        {
            get
            {
                return this["Groups"] as BoardParameterGroupsCollection;
            }
        }
    }
}
