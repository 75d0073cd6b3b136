namespace Schemas {
    using System.Xml.Serialization;

    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ElevgenScenario.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("ElevgenScenario", Namespace="http://tempuri.org/ElevgenScenario.xsd", IsNullable=false)]
    public class ElevgenScenarioType {
        
        private ElevgenInitialDataType elevgenInitialDataField;
        
        private ElevgenAircraftDamageType[] elevgenAircraftDamageSetField;
        
        private ElevgenDangerType elevgenDangerField;
        
        private ElevgenPassengersAndCrewType elevgenPassengersAndCrewField;
        
        /// <remarks/>
        public ElevgenInitialDataType ElevgenInitialData {
            get {
                return this.elevgenInitialDataField;
            }
            set {
                this.elevgenInitialDataField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("ElevgenAircraftDamage", IsNullable=false)]
        public ElevgenAircraftDamageType[] ElevgenAircraftDamageSet {
            get {
                return this.elevgenAircraftDamageSetField;
            }
            set {
                this.elevgenAircraftDamageSetField = value;
            }
        }
        
        /// <remarks/>
        public ElevgenDangerType ElevgenDanger {
            get {
                return this.elevgenDangerField;
            }
            set {
                this.elevgenDangerField = value;
            }
        }
        
        /// <remarks/>
        public ElevgenPassengersAndCrewType ElevgenPassengersAndCrew {
            get {
                return this.elevgenPassengersAndCrewField;
            }
            set {
                this.elevgenPassengersAndCrewField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ElevgenScenario.xsd")]
    public class ElevgenInitialDataType {
        
        private string elevgenScenarioNameField;
        
        private string elevgenScenarioDescriptionField;
        
        private AircraftModelType elevgenAircraftModelField;
        
        private PlaceType elevgenPlaceField;
        
        /// <remarks/>
        public string ElevgenScenarioName {
            get {
                return this.elevgenScenarioNameField;
            }
            set {
                this.elevgenScenarioNameField = value;
            }
        }
        
        /// <remarks/>
        public string ElevgenScenarioDescription {
            get {
                return this.elevgenScenarioDescriptionField;
            }
            set {
                this.elevgenScenarioDescriptionField = value;
            }
        }
        
        /// <remarks/>
        public AircraftModelType ElevgenAircraftModel {
            get {
                return this.elevgenAircraftModelField;
            }
            set {
                this.elevgenAircraftModelField = value;
            }
        }
        
        /// <remarks/>
        public PlaceType ElevgenPlace {
            get {
                return this.elevgenPlaceField;
            }
            set {
                this.elevgenPlaceField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ElevgenScenario.xsd")]
    public class ElevgenAircraftDamageType {
        
        private ElevgenAircraftComponentType elevgenAircraftComponentField;
        
        private bool elevgenIsBrokenField;
        
        private bool elevgenIsOnFireField;
        
        /// <remarks/>
        public ElevgenAircraftComponentType ElevgenAircraftComponent {
            get {
                return this.elevgenAircraftComponentField;
            }
            set {
                this.elevgenAircraftComponentField = value;
            }
        }
        
        /// <remarks/>
        public bool ElevgenIsBroken {
            get {
                return this.elevgenIsBrokenField;
            }
            set {
                this.elevgenIsBrokenField = value;
            }
        }
        
        /// <remarks/>
        public bool ElevgenIsOnFire {
            get {
                return this.elevgenIsOnFireField;
            }
            set {
                this.elevgenIsOnFireField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ElevgenScenario.xsd")]
    public class ElevgenDangerType {
        
        private ElevgenDangerDynamicsType[] elevgenFireSourceField;
        
        private ElevgenDangerDynamicsType[] elevgenSmokeSourceField;
        
        private double elevgenWaterTimeToReachMaxLevelField;
        
        private bool elevgenWaterTimeToReachMaxLevelFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ElevgenFireSource")]
        public ElevgenDangerDynamicsType[] ElevgenFireSource {
            get {
                return this.elevgenFireSourceField;
            }
            set {
                this.elevgenFireSourceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ElevgenSmokeSource")]
        public ElevgenDangerDynamicsType[] ElevgenSmokeSource {
            get {
                return this.elevgenSmokeSourceField;
            }
            set {
                this.elevgenSmokeSourceField = value;
            }
        }
        
        /// <remarks/>
        public double ElevgenWaterTimeToReachMaxLevel {
            get {
                return this.elevgenWaterTimeToReachMaxLevelField;
            }
            set {
                this.elevgenWaterTimeToReachMaxLevelField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ElevgenWaterTimeToReachMaxLevelSpecified {
            get {
                return this.elevgenWaterTimeToReachMaxLevelFieldSpecified;
            }
            set {
                this.elevgenWaterTimeToReachMaxLevelFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ElevgenScenario.xsd")]
    public enum ElevgenAircraftComponentType {
        
        /// <remarks/>
        Head,
        
        /// <remarks/>
        LeftWing,
        
        /// <remarks/>
        RightWing,
        
        /// <remarks/>
        Tail,
        
        /// <remarks/>
        LeftEngine,
        
        /// <remarks/>
        RightEngine,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ElevgenScenario.xsd")]
    public enum HealthReportType {
        
        /// <remarks/>
        Functional,
        
        /// <remarks/>
        NotFunctional,
    }
}
