namespace Schemas {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ComplexBehavior.xsd")]
    public partial class SequenceBehaviorType : ComplexBehaviorType {
        
        private StepType[] stepField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Step")]
        public StepType[] Step {
            get {
                return this.stepField;
            }
            set {
                this.stepField = value;
            }
        }
    }
}
