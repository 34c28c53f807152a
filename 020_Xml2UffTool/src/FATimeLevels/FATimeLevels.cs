#pragma warning disable 1591

namespace FATimeLevels {
    using System.Xml.Serialization;

    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://fi.dravevio.com/schemas/drives/Codesys/FATimeLevels/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://fi.dravevio.com/schemas/drives/Codesys/FATimeLevels/1.0", IsNullable=false)]
    public class FATimelevels {
        
        private FATimelevelsFunction_set[] function_setField;

        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("function_set", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public FATimelevelsFunction_set[] function_set {
            get {
                return this.function_setField;
            }
            set {
                this.function_setField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://fi.dravevio.com/schemas/drives/Codesys/FATimeLevels/1.0")]
    public class FATimelevelsFunction_set {
        
        private uint idField;
        
        private uint intervalField;
        
        private uint opening_idField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public uint id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public uint interval {
            get {
                return this.intervalField;
            }
            set {
                this.intervalField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public uint opening_id {
            get {
                return this.opening_idField;
            }
            set {
                this.opening_idField = value;
            }
        }
    }
}
