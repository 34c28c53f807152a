/*
 * Builds the board parameter groups: the configuration system calls CreateNewElement for each
 * ParametersGroup element and stores it under the key from GetElementKey.
 */
using System.Configuration;

namespace DRAVEVIO.Configuration.Sections.BoardParams
{
    [ConfigurationCollection(typeof(BoardParameterGroup), AddItemName = "ParametersGroup")]
    public class BoardParameterGroupsCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new BoardParameterGroup();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // No indexer is declared, so callers reach groups by enumerating the collection.
            return ((BoardParameterGroup)element).Type;
        }
    }
}
