/*
 * One group of board parameters, read from a ParametersGroup element and identified by its
 * required type attribute, which the groups collection uses as the key.
 */
using System.Configuration;

namespace DRAVEVIO.Configuration.Sections.BoardParams
{
    public class BoardParameterGroup : ConfigurationElement
    {
        /// <summary>
        /// The empty property name makes the "param" elements direct children of the group element,
        /// with no wrapper element around them.
        /// </summary>
        [ConfigurationProperty("", IsDefaultCollection = true)]
        public BoardParametersCollection Parameters
        {
            get
            {
                return this[""] as BoardParametersCollection;
            }
        }

        [ConfigurationProperty("type", IsKey = true, IsRequired = true)]
        public string Type
        {
            get { return (string)this["type"]; }
            set { this["type"] = value; }
        }
    }
}
