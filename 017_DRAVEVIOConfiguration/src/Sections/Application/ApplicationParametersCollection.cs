/*
 * Reads the "param" child elements of the application section into KeyValueParameter entries,
 * keyed by their Name, so callers can fetch an entry by name through the string indexer.
 */
using System.Configuration;

namespace DRAVEVIO.Configuration.Sections.Application
{
    [ConfigurationCollection(typeof(KeyValueParameter), AddItemName = "param")]
    public class ApplicationParametersCollection : ConfigurationElementCollection
    {
        public KeyValueParameter this[string name]
        {
            get
            {
                // BaseGet returns null for a name that is not present, so the cast gives null
                // instead of throwing.
                return (KeyValueParameter)BaseGet(name);
            }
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
