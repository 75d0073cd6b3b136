namespace Schemas {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/PersonBehavior.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("PersonBehavior", Namespace="http://tempuri.org/PersonBehavior.xsd", IsNullable=false)]
    public partial class PersonBehaviorType {
        
        private string nameField;
        
        private string targetField;
        
        private HealthConditionType healthConditionField;

        private bool healthConditionFieldSpecified;

        private BooleanConditionType booleanConditionField;
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public string Target {
            get {
                return this.targetField;
            }
            set {
                this.targetField = value;
            }
        }
        
        /// <remarks/>
        public HealthConditionType HealthCondition {
            get {
                return this.healthConditionField;
            }
            set {
                this.healthConditionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HealthConditionSpecified {
            get {
                return this.healthConditionFieldSpecified;
            }
            set {
                this.healthConditionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public BooleanConditionType BooleanCondition {
            get {
                return this.booleanConditionField;
            }
            set {
                this.booleanConditionField = value;
            }
        }
    }
}
