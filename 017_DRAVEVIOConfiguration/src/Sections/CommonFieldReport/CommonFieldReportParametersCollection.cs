/*
 * Reads the "param" elements of the common field report settings into KeyValueParameter entries
 * keyed by Name, which lets the string indexer look up an entry.
 */
using System.Configuration;

namespace DRAVEVIO.Configuration.Sections.CommonFieldReport
{
    [ConfigurationCollection(typeof(KeyValueParameter), AddItemName = "param")]
    public class CommonFieldReportParametersCollection : ConfigurationElementCollection
    {
        public KeyValueParameter this[string name]
        {
            get
            {
                // An unknown name yields null from BaseGet, so the result needs a null check
                // before use.
                return (KeyValueParameter)BaseGet(name);
            }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new KeyValueParameter();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // The Name of each entry is its key, so the indexer matches on that attribute.
            return ((KeyValueParameter)element).Name;
        }
    }
}
