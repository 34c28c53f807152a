/*
 * One name/value entry of a board parameter group; both attributes are required, so loading
 * reports a configuration error when either is missing from a "param" element.
 */
using System.Configuration;

namespace DRAVEVIO.Configuration.Sections.BoardParams
{
    public class BoardParameter : ConfigurationElement
    {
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
