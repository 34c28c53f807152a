/*
 * Groups ParameterItem entries under a name; the constructor starts Items empty, not null.
 */
using System.Collections.Generic;

namespace SafetySetting2.Models
{
    internal class XmlParameterList
    {
        public List<ParameterItem> Items { get; set; }
        public string Name { get; set; }
        public XmlParameterList()
        {
            Items = new List<ParameterItem>();
        }
    }
}
