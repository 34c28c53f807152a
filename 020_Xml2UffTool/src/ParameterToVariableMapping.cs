using System.Xml.Serialization;
 
/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://fi.dravevio.com/schemas/drives/Codesys/2010/09/15")]
[System.Xml.Serialization.XmlRootAttribute(Namespace="http://fi.dravevio.com/schemas/drives/Codesys/2010/09/15", IsNullable=false)]
public class ParameterToVariableMapping {
    
    private ParameterToVariableMappingItem[] itemsField;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("mappingItem", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public ParameterToVariableMappingItem[] Items {
        get {
            return this.itemsField;
        }
        set {
            this.itemsField = value;
        }
    }
}
