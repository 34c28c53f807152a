/*
 * Holds an XML-serializable snapshot of one configuration item, with each field written as an
 * attribute. Create copies the values from a live ConfigurationItem and flattens its owner and
 * value type into plain strings so the snapshot needs no reference back to them.
 */
using DRAVEVIO.WizardEngine.Api.Configuration;
using System.Xml.Serialization;

namespace DRAVEVIO.WizardEngine.Api
{

    [System.Serializable]
    public class ConfigurationItemInfo
    {
        [XmlAttribute("downloaded")]
        public virtual bool Downloaded { get; set; }

        [XmlAttribute("name")]
        public virtual string Name { get; set; }

        /// <summary>
        /// Written under the attribute name "step" and holds the owner's Identyfier rather than the
        /// owner object.
        /// </summary>
        [XmlAttribute("step")]
        public virtual string Owner { get; set; }

        [XmlAttribute("unit")]
        public virtual string Unit { get; set; }

        [XmlAttribute("value")]
        public virtual string Value { get; set; }

        [XmlAttribute("valueMeaning")]
        public virtual string ValueMeaning { get; set; }

        [XmlAttribute("valueType")]
        public virtual string ValueType { get; set; }

        public static ConfigurationItemInfo Create(Api.Configuration.ConfigurationItem configurationItem)
        {
            // A null configurationItem throws NullReferenceException at the first member read
            // below.
            var info = new ConfigurationItemInfo() { };

            info.Name = configurationItem.Name;
            info.Value = configurationItem.Value;
            info.ValueMeaning = configurationItem.ValueMeaning;
            info.Unit = configurationItem.Unit;
            info.Downloaded = configurationItem.Downloaded;
            // An item with no owner gets an empty string, so the attribute is still written.
            info.Owner = configurationItem.Owner != null ? configurationItem.Owner.Identyfier : string.Empty;
            // The enum name is stored as text.
            info.ValueType = configurationItem.ValueType.ToString();
            return info;
        }

    }
}
