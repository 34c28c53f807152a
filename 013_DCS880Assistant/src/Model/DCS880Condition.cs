/*
 * XML-mapped pair of a parameter and the integer values listed as allowed for it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DCS880_Assistant.Model
{
    [XmlType(TypeName = "Condition")]
    public class DCS880Condition
    {
        public DCS880Parameter Parameter;
        public List<int> AllowedValues;
    }
}
