/*
 * Holds the "param" entries of one board parameter group, creating a BoardParameter for each and
 * keying it by Name so the string indexer can find an entry.
 */
using System.Configuration;

namespace DRAVEVIO.Configuration.Sections.BoardParams
{
    [ConfigurationCollection(typeof(BoardParameter), AddItemName = "param")]
    public class BoardParametersCollection : ConfigurationElementCollection
    {
        public BoardParameter this[string name]
        {
            get
            {
                // BaseGet gives null for a name that is not present, so callers must check the
                // result before reading Value.
                return (BoardParameter)BaseGet(name);
            }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new BoardParameter();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((BoardParameter)element).Name;
        }
    }
}
