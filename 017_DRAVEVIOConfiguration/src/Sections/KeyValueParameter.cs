/*
 * Configuration element holding one name/value attribute pair, used as the item type of the
 * security parameter collection.
 */
using System.Configuration;

namespace DRAVEVIO.Configuration.Sections
{
    public class KeyValueParameter : ConfigurationElement
    {
        /// <summary>
        /// Both attributes are required, so an item lacking either fails to load.
        /// </summary>
        [ConfigurationProperty("name", IsRequired = true)]
        public string Name
        {
            get { return (string)this["name"]; }
            set { this["name"] = value; }
        }

        [ConfigurationProperty("value", IsRequired = true)]
        public string Value
        {
            get { return (string)this["value"]; }
            set { this["value"] = value; }
        }
    }
}
