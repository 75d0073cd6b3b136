namespace Schemas {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/PersonBehavior.xsd")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(NotBooleanConditionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OrBooleanConditionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AndBooleanConditionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AtomicBooleanConditionType))]
    public abstract partial class BooleanConditionType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/PersonBehavior.xsd")]
    public partial class NotBooleanConditionType : BooleanConditionType {
        
        private BooleanConditionType booleanConditionField;
        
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/PersonBehavior.xsd")]
    public partial class OrBooleanConditionType : BooleanConditionType {
        
        private BooleanConditionType[] booleanConditionField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("BooleanCondition")]
        public BooleanConditionType[] BooleanCondition {
            get {
                return this.booleanConditionField;
            }
            set {
                this.booleanConditionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/PersonBehavior.xsd")]
    public partial class AndBooleanConditionType : BooleanConditionType {
        
        private BooleanConditionType[] booleanConditionField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("BooleanCondition")]
        public BooleanConditionType[] BooleanCondition {
            get {
                return this.booleanConditionField;
            }
            set {
                this.booleanConditionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/PersonBehavior.xsd")]
    public partial class AtomicBooleanConditionType : BooleanConditionType {
        
        private AtomicBooleanConditionNameType nameField;
        
        /// <remarks/>
        public AtomicBooleanConditionNameType Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
    }
}
