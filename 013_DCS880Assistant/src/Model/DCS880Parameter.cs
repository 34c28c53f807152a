/*
 * XML shape of a drive parameter, keyed by group and index; the nullable flags stay null when
 * their elements are omitted.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DCS880_Assistant.Model
{
    [XmlType(TypeName = "Parameter")]
    public class DCS880Parameter
	{
        public int Group;
        public int Index;
        public List<int> VisibleSelectionListItems;
        public bool? AllowArbitraryValues;
        public bool? HasDependentParameters;
    }
}
