namespace Schemas {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ComplexBehavior.xsd")]
    public partial class ChoiceType {
        
        private BooleanConditionType booleanConditionField;
        
        private PersonBehaviorType subBehaviorField;
        
        /// <remarks/>
        public BooleanConditionType BooleanCondition {
            get {
                return this.booleanConditionField;
            }
            set {
                this.booleanConditionField = value;
            }
        }
        
        /// <remarks/>
        public PersonBehaviorType SubBehavior {
            get {
                return this.subBehaviorField;
            }
            set {
                this.subBehaviorField = value;
            }
        }
    }
}
