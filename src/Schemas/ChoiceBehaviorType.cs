namespace Schemas {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ComplexBehavior.xsd")]
    public partial class ChoiceBehaviorType : ComplexBehaviorType {
        
        private ChoiceType[] choiceField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Choice")]
        public ChoiceType[] Choice {
            get {
                return this.choiceField;
            }
            set {
                this.choiceField = value;
            }
        }
    }
}
