namespace Schemas {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ComplexBehavior.xsd")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ChoiceBehaviorType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SequenceBehaviorType))]
    [System.Xml.Serialization.XmlRootAttribute("ComplexBehavior", Namespace="http://tempuri.org/ComplexBehavior.xsd", IsNullable=false)]
    public abstract partial class ComplexBehaviorType {
        
        private string nameField;
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
    }
}
