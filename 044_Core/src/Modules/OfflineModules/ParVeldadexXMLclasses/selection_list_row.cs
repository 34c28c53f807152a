using System;
using System.Xml.Serialization;
// Dieser Quellcode wurde automatisch generiert von xsd, Version=4.6.1055.0.


namespace Core.Modules.OfflineModules.ParVeldadexXMLclasses
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class selection_list_row
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string par_handle;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string bit_handle;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int index;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int selection_value;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool selection_valueSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool inverted;
    }
}
