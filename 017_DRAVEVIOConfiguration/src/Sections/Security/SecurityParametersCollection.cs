/*
 * Collection of param elements keyed by their name attribute, so the string indexer finds an entry
 * by name.
 */
using System.Configuration;

namespace DRAVEVIO.Configuration.Sections.Security
{
    [ConfigurationCollection(typeof(KeyValueParameter), AddItemName = "param")]
    public class SecurityParametersCollection : ConfigurationElementCollection
    {
        public new KeyValueParameter this[string name]
        {
            // BaseGet returns null for an unknown name, so looking up an absent key gives null.
            get { return (KeyValueParameter)BaseGet(name); }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new KeyValueParameter();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((KeyValueParameter)element).Name;
        }
    }
}
