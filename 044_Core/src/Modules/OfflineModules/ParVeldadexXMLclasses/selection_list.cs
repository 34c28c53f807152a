using System;
using System.Xml.Serialization;
// Dieser Quellcode wurde automatisch generiert von xsd, Version=4.6.1055.0.


namespace Core.Modules.OfflineModules.ParVeldadexXMLclasses
{


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class selection_list
    {
    
        [System.Xml.Serialization.XmlArrayAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute("selection_list_row", IsNullable=false)]
        public selection_list_row[] selection_list_rows;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string list_version;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string list_handle;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string display_format;
    }
}
