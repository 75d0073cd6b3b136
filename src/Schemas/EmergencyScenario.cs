namespace Schemas {
    using System.Xml.Serialization;

    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("EmergencyScenario", Namespace="http://tempuri.org/EmergencyScenario.xsd", IsNullable=false)]
    public class EmergencyScenarioType {
        
        private StaticDataType staticDataField;
        
        private DynamicDataType dynamicDataField;
        
        /// <remarks/>
        public StaticDataType StaticData {
            get {
                return this.staticDataField;
            }
            set {
                this.staticDataField = value;
            }
        }
        
        /// <remarks/>
        public DynamicDataType DynamicData {
            get {
                return this.dynamicDataField;
            }
            set {
                this.dynamicDataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class StaticDataType {
        
        private MandatoryDataType mandatoryDataField;
        
        /// <remarks/>
        public MandatoryDataType MandatoryData {
            get {
                return this.mandatoryDataField;
            }
            set {
                this.mandatoryDataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class MandatoryDataType {
        
        private AircraftModelType aircraftModelField;
        
        private int passengerNumberField;
        
        private int cabinCrewNumberField;
        
        private PostImpactRotationType postImpactRotationField;
        
        /// <remarks/>
        public AircraftModelType AircraftModel {
            get {
                return this.aircraftModelField;
            }
            set {
                this.aircraftModelField = value;
            }
        }
        
        /// <remarks/>
        public int PassengerNumber {
            get {
                return this.passengerNumberField;
            }
            set {
                this.passengerNumberField = value;
            }
        }
        
        /// <remarks/>
        public int CabinCrewNumber {
            get {
                return this.cabinCrewNumberField;
            }
            set {
                this.cabinCrewNumberField = value;
            }
        }
        
        /// <remarks/>
        public PostImpactRotationType PostImpactRotation {
            get {
                return this.postImpactRotationField;
            }
            set {
                this.postImpactRotationField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class DynamicDataType {
        
        private SettingTracksType settingTracksField;
        
        private AircraftTracksType aircraftTracksField;
        
        private PassengerBehaviorTrackType[] passengersTracksField;
        
        private CrewBehaviorTrackType[] crewTracksField;
        
        private CameraTracksType cameraTracksField;
        
        private AudioTrackType[] audioTracksField;
        
        /// <remarks/>
        public SettingTracksType SettingTracks {
            get {
                return this.settingTracksField;
            }
            set {
                this.settingTracksField = value;
            }
        }
        
        /// <remarks/>
        public AircraftTracksType AircraftTracks {
            get {
                return this.aircraftTracksField;
            }
            set {
                this.aircraftTracksField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("PassengerTrack", IsNullable=false)]
        public PassengerBehaviorTrackType[] PassengersTracks {
            get {
                return this.passengersTracksField;
            }
            set {
                this.passengersTracksField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("CrewTrack", IsNullable=false)]
        public CrewBehaviorTrackType[] CrewTracks {
            get {
                return this.crewTracksField;
            }
            set {
                this.crewTracksField = value;
            }
        }
        
        /// <remarks/>
        public CameraTracksType CameraTracks {
            get {
                return this.cameraTracksField;
            }
            set {
                this.cameraTracksField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("AudioTrack", IsNullable=false)]
        public AudioTrackType[] AudioTracks {
            get {
                return this.audioTracksField;
            }
            set {
                this.audioTracksField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class SettingTracksType {
        
        private FlightPhaseTrackType flightPhaseTrackField;
        
        private AltitudeTrackType altitudeTrackField;
        
        private SpeedTrackType speedTrackField;
        
        private PlaceTrackType placeTrackField;
        
        /// <remarks/>
        public FlightPhaseTrackType FlightPhaseTrack {
            get {
                return this.flightPhaseTrackField;
            }
            set {
                this.flightPhaseTrackField = value;
            }
        }
        
        /// <remarks/>
        public AltitudeTrackType AltitudeTrack {
            get {
                return this.altitudeTrackField;
            }
            set {
                this.altitudeTrackField = value;
            }
        }
        
        /// <remarks/>
        public SpeedTrackType SpeedTrack {
            get {
                return this.speedTrackField;
            }
            set {
                this.speedTrackField = value;
            }
        }
        
        /// <remarks/>
        public PlaceTrackType PlaceTrack {
            get {
                return this.placeTrackField;
            }
            set {
                this.placeTrackField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class FlightPhaseTrackType {
        
        private FlightPhaseEventType[] flightPhaseEventField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("FlightPhaseEvent")]
        public FlightPhaseEventType[] FlightPhaseEvent {
            get {
                return this.flightPhaseEventField;
            }
            set {
                this.flightPhaseEventField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class FlightPhaseEventType {
        
        private System.DateTime timeStampField;
        
        private FlightPhaseType flightPhaseField;
        
        /// <remarks/>
        public System.DateTime TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }
        
        /// <remarks/>
        public FlightPhaseType FlightPhase {
            get {
                return this.flightPhaseField;
            }
            set {
                this.flightPhaseField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class AltitudeTrackType {
        
        private AltitudeEventType[] altitudeEventField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("AltitudeEvent")]
        public AltitudeEventType[] AltitudeEvent {
            get {
                return this.altitudeEventField;
            }
            set {
                this.altitudeEventField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class AltitudeEventType {
        
        private System.DateTime timeStampField;
        
        private double altitudeField;
        
        /// <remarks/>
        public System.DateTime TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }
        
        /// <remarks/>
        public double Altitude {
            get {
                return this.altitudeField;
            }
            set {
                this.altitudeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class SpeedTrackType {
        
        private SpeedEventType[] speedEventField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SpeedEvent")]
        public SpeedEventType[] SpeedEvent {
            get {
                return this.speedEventField;
            }
            set {
                this.speedEventField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class SpeedEventType {
        
        private System.DateTime timeStampField;
        
        private double speedField;
        
        /// <remarks/>
        public System.DateTime TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }
        
        /// <remarks/>
        public double Speed {
            get {
                return this.speedField;
            }
            set {
                this.speedField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class PlaceTrackType {
        
        private PlaceEventType[] placeEventField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PlaceEvent")]
        public PlaceEventType[] PlaceEvent {
            get {
                return this.placeEventField;
            }
            set {
                this.placeEventField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class PlaceEventType {
        
        private System.DateTime timeStampField;
        
        private PlaceType placeField;
        
        /// <remarks/>
        public System.DateTime TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }
        
        /// <remarks/>
        public PlaceType Place {
            get {
                return this.placeField;
            }
            set {
                this.placeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class AircraftTracksType {
        
        private DoorStatusTrackType[] doorStatusTrackField;
        
        private SlideStatusTrackType[] slideStatusTrackField;
        
        private WaterTrackType[] waterTrackField;
        
        private SmokeTrackType[] smokeTrackField;
        
        private FireTrackType[] fireTrackField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("DoorStatusTrack")]
        public DoorStatusTrackType[] DoorStatusTrack {
            get {
                return this.doorStatusTrackField;
            }
            set {
                this.doorStatusTrackField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SlideStatusTrack")]
        public SlideStatusTrackType[] SlideStatusTrack {
            get {
                return this.slideStatusTrackField;
            }
            set {
                this.slideStatusTrackField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("WaterTrack")]
        public WaterTrackType[] WaterTrack {
            get {
                return this.waterTrackField;
            }
            set {
                this.waterTrackField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SmokeTrack")]
        public SmokeTrackType[] SmokeTrack {
            get {
                return this.smokeTrackField;
            }
            set {
                this.smokeTrackField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("FireTrack")]
        public FireTrackType[] FireTrack {
            get {
                return this.fireTrackField;
            }
            set {
                this.fireTrackField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class DoorStatusTrackType {
        
        private string exitNameField;
        
        private DoorStatusEventType[] doorStatusEventField;
        
        /// <remarks/>
        public string ExitName {
            get {
                return this.exitNameField;
            }
            set {
                this.exitNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("DoorStatusEvent")]
        public DoorStatusEventType[] DoorStatusEvent {
            get {
                return this.doorStatusEventField;
            }
            set {
                this.doorStatusEventField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class DoorStatusEventType {
        
        private System.DateTime timeStampField;
        
        private bool openableField;
        
        /// <remarks/>
        public System.DateTime TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }
        
        /// <remarks/>
        public bool Openable {
            get {
                return this.openableField;
            }
            set {
                this.openableField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class SlideStatusTrackType {
        
        private string exitNameField;
        
        private SlideStatusEventType[] slideStatusEventField;
        
        /// <remarks/>
        public string ExitName {
            get {
                return this.exitNameField;
            }
            set {
                this.exitNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SlideStatusEvent")]
        public SlideStatusEventType[] SlideStatusEvent {
            get {
                return this.slideStatusEventField;
            }
            set {
                this.slideStatusEventField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class SlideStatusEventType {
        
        private System.DateTime timeStampField;
        
        private bool deployableField;
        
        /// <remarks/>
        public System.DateTime TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }
        
        /// <remarks/>
        public bool Deployable {
            get {
                return this.deployableField;
            }
            set {
                this.deployableField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class WaterTrackType {
        
        private WaterKindType waterKindField;
        
        private WaterEventType[] waterEventField;
        
        /// <remarks/>
        public WaterKindType WaterKind {
            get {
                return this.waterKindField;
            }
            set {
                this.waterKindField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("WaterEvent")]
        public WaterEventType[] WaterEvent {
            get {
                return this.waterEventField;
            }
            set {
                this.waterEventField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class WaterEventType {
        
        private System.DateTime timeStampField;
        
        private double intensityField;
        
        private double lengthField;
        
        private PositionType positionField;
        
        private RotationType rotationField;
        
        /// <remarks/>
        public System.DateTime TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }
        
        /// <remarks/>
        public double Intensity {
            get {
                return this.intensityField;
            }
            set {
                this.intensityField = value;
            }
        }
        
        /// <remarks/>
        public double Length {
            get {
                return this.lengthField;
            }
            set {
                this.lengthField = value;
            }
        }
        
        /// <remarks/>
        public PositionType Position {
            get {
                return this.positionField;
            }
            set {
                this.positionField = value;
            }
        }
        
        /// <remarks/>
        public RotationType Rotation {
            get {
                return this.rotationField;
            }
            set {
                this.rotationField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class SmokeTrackType {
        
        private SmokeKindType smokeKindField;
        
        private SmokeEventType[] smokeEventField;
        
        /// <remarks/>
        public SmokeKindType SmokeKind {
            get {
                return this.smokeKindField;
            }
            set {
                this.smokeKindField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SmokeEvent")]
        public SmokeEventType[] SmokeEvent {
            get {
                return this.smokeEventField;
            }
            set {
                this.smokeEventField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class SmokeEventType {
        
        private System.DateTime timeStampField;
        
        private double densityField;
        
        private SizeType sizeField;
        
        private PositionType positionField;
        
        /// <remarks/>
        public System.DateTime TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }
        
        /// <remarks/>
        public double Density {
            get {
                return this.densityField;
            }
            set {
                this.densityField = value;
            }
        }
        
        /// <remarks/>
        public SizeType Size {
            get {
                return this.sizeField;
            }
            set {
                this.sizeField = value;
            }
        }
        
        /// <remarks/>
        public PositionType Position {
            get {
                return this.positionField;
            }
            set {
                this.positionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class FireTrackType {
        
        private FireEventType[] fireEventField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("FireEvent")]
        public FireEventType[] FireEvent {
            get {
                return this.fireEventField;
            }
            set {
                this.fireEventField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class FireEventType {
        
        private System.DateTime timeStampField;
        
        private SizeType sizeField;
        
        private PositionType positionField;
        
        /// <remarks/>
        public System.DateTime TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }
        
        /// <remarks/>
        public SizeType Size {
            get {
                return this.sizeField;
            }
            set {
                this.sizeField = value;
            }
        }
        
        /// <remarks/>
        public PositionType Position {
            get {
                return this.positionField;
            }
            set {
                this.positionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class SizeType {
        
        private double xField;
        
        private double yField;
        
        private double zField;
        
        /// <remarks/>
        public double X {
            get {
                return this.xField;
            }
            set {
                this.xField = value;
            }
        }
        
        /// <remarks/>
        public double Y {
            get {
                return this.yField;
            }
            set {
                this.yField = value;
            }
        }
        
        /// <remarks/>
        public double Z {
            get {
                return this.zField;
            }
            set {
                this.zField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class RotationType {
        
        private double xField;
        
        private double yField;
        
        private double zField;
        
        /// <remarks/>
        public double X {
            get {
                return this.xField;
            }
            set {
                this.xField = value;
            }
        }
        
        /// <remarks/>
        public double Y {
            get {
                return this.yField;
            }
            set {
                this.yField = value;
            }
        }
        
        /// <remarks/>
        public double Z {
            get {
                return this.zField;
            }
            set {
                this.zField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PlaceholderPositionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CoordinatePositionType))]
    public abstract class PositionType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class CoordinatePositionType : PositionType {
        
        private double xField;
        
        private double yField;
        
        private double zField;
        
        /// <remarks/>
        public double X {
            get {
                return this.xField;
            }
            set {
                this.xField = value;
            }
        }
        
        /// <remarks/>
        public double Y {
            get {
                return this.yField;
            }
            set {
                this.yField = value;
            }
        }
        
        /// <remarks/>
        public double Z {
            get {
                return this.zField;
            }
            set {
                this.zField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class PlaceholderPositionType : PositionType {
        
        private string placeholderNameField;
        
        /// <remarks/>
        public string PlaceholderName {
            get {
                return this.placeholderNameField;
            }
            set {
                this.placeholderNameField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class PassengerBehaviorTrackType {
        
        private string[] tagField;
        
        private SeatType initialSeatField;
        
        private QualityType qualityField;
        
        private GenderType genderField;
        
        private AgeRangeType ageRangeField;
        
        private ErrorType errorField;
        
        private PersonBehaviorEventType[] personBehaviorEventField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Tag")]
        public string[] Tag {
            get {
                return this.tagField;
            }
            set {
                this.tagField = value;
            }
        }
        
        /// <remarks/>
        public SeatType InitialSeat {
            get {
                return this.initialSeatField;
            }
            set {
                this.initialSeatField = value;
            }
        }
        
        /// <remarks/>
        public QualityType Quality {
            get {
                return this.qualityField;
            }
            set {
                this.qualityField = value;
            }
        }
        
        /// <remarks/>
        public GenderType Gender {
            get {
                return this.genderField;
            }
            set {
                this.genderField = value;
            }
        }
        
        /// <remarks/>
        public AgeRangeType AgeRange {
            get {
                return this.ageRangeField;
            }
            set {
                this.ageRangeField = value;
            }
        }
        
        /// <remarks/>
        public ErrorType Error {
            get {
                return this.errorField;
            }
            set {
                this.errorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PersonBehaviorEvent")]
        public PersonBehaviorEventType[] PersonBehaviorEvent {
            get {
                return this.personBehaviorEventField;
            }
            set {
                this.personBehaviorEventField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class CrewBehaviorTrackType {
        
        private string[] tagField;
        
        private GenderType genderField;
        
        private PositionType initialPositionField;
        
        private PersonBehaviorEventType[] personBehaviorEventField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Tag")]
        public string[] Tag {
            get {
                return this.tagField;
            }
            set {
                this.tagField = value;
            }
        }
        
        /// <remarks/>
        public GenderType Gender {
            get {
                return this.genderField;
            }
            set {
                this.genderField = value;
            }
        }
        
        /// <remarks/>
        public PositionType InitialPosition {
            get {
                return this.initialPositionField;
            }
            set {
                this.initialPositionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PersonBehaviorEvent")]
        public PersonBehaviorEventType[] PersonBehaviorEvent {
            get {
                return this.personBehaviorEventField;
            }
            set {
                this.personBehaviorEventField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class SeatType {
        
        private int rowField;
        
        private SeatColumnType columnField;
        
        /// <remarks/>
        public int Row {
            get {
                return this.rowField;
            }
            set {
                this.rowField = value;
            }
        }
        
        /// <remarks/>
        public SeatColumnType Column {
            get {
                return this.columnField;
            }
            set {
                this.columnField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class PersonBehaviorEventType {
        
        private System.DateTime timeStampField;
        
        private PersonBehaviorType behaviorField;
        
        /// <remarks/>
        public System.DateTime TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }
        
        /// <remarks/>
        public PersonBehaviorType Behavior {
            get {
                return this.behaviorField;
            }
            set {
                this.behaviorField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class CameraTracksType {
        
        private CameraShakeTrackType cameraShakeTrackField;
        
        private InterestingEventsTrackType interestingEventsTrackField;
        
        private PermanentTargetsTrackType permanentTargetsTrackField;
        
        /// <remarks/>
        public CameraShakeTrackType CameraShakeTrack {
            get {
                return this.cameraShakeTrackField;
            }
            set {
                this.cameraShakeTrackField = value;
            }
        }
        
        /// <remarks/>
        public InterestingEventsTrackType InterestingEventsTrack {
            get {
                return this.interestingEventsTrackField;
            }
            set {
                this.interestingEventsTrackField = value;
            }
        }
        
        /// <remarks/>
        public PermanentTargetsTrackType PermanentTargetsTrack {
            get {
                return this.permanentTargetsTrackField;
            }
            set {
                this.permanentTargetsTrackField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class CameraShakeTrackType {
        
        private CameraShakeEventType[] cameraShakeEventField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CameraShakeEvent")]
        public CameraShakeEventType[] CameraShakeEvent {
            get {
                return this.cameraShakeEventField;
            }
            set {
                this.cameraShakeEventField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class CameraShakeEventType {
        
        private System.DateTime timeStampField;
        
        private double intensityField;
        
        /// <remarks/>
        public System.DateTime TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }
        
        /// <remarks/>
        public double Intensity {
            get {
                return this.intensityField;
            }
            set {
                this.intensityField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class InterestingEventsTrackType {
        
        private InterestingEventsEventType[] interestingEventsEventField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("InterestingEventsEvent")]
        public InterestingEventsEventType[] InterestingEventsEvent {
            get {
                return this.interestingEventsEventField;
            }
            set {
                this.interestingEventsEventField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class InterestingEventsEventType {
        
        private System.DateTime timeStampField;
        
        private string[] interestingEventNameField;
        
        /// <remarks/>
        public System.DateTime TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("InterestingEventName")]
        public string[] InterestingEventName {
            get {
                return this.interestingEventNameField;
            }
            set {
                this.interestingEventNameField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class PermanentTargetsTrackType {
        
        private PermanentTargetsEventType[] permanentTargetsEventField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PermanentTargetsEvent")]
        public PermanentTargetsEventType[] PermanentTargetsEvent {
            get {
                return this.permanentTargetsEventField;
            }
            set {
                this.permanentTargetsEventField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class PermanentTargetsEventType {
        
        private System.DateTime timeStampField;
        
        private string[] permanentTargetField;
        
        /// <remarks/>
        public System.DateTime TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PermanentTarget")]
        public string[] PermanentTarget {
            get {
                return this.permanentTargetField;
            }
            set {
                this.permanentTargetField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class AudioTrackType {
        
        private PlaceholderPositionType sourceField;
        
        private AudioEventType[] audioEventField;
        
        /// <remarks/>
        public PlaceholderPositionType Source {
            get {
                return this.sourceField;
            }
            set {
                this.sourceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("AudioEvent")]
        public AudioEventType[] AudioEvent {
            get {
                return this.audioEventField;
            }
            set {
                this.audioEventField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public class AudioEventType {
        
        private System.DateTime timeStampField;
        
        private string resourceNameField;
        
        private bool loopField;
        
        private double volumeField;
        
        private string subtitleField;
        
        private string italianSubtitleField;
        
        /// <remarks/>
        public System.DateTime TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }
        
        /// <remarks/>
        public string ResourceName {
            get {
                return this.resourceNameField;
            }
            set {
                this.resourceNameField = value;
            }
        }
        
        /// <remarks/>
        public bool Loop {
            get {
                return this.loopField;
            }
            set {
                this.loopField = value;
            }
        }
        
        /// <remarks/>
        public double Volume {
            get {
                return this.volumeField;
            }
            set {
                this.volumeField = value;
            }
        }
        
        /// <remarks/>
        public string Subtitle {
            get {
                return this.subtitleField;
            }
            set {
                this.subtitleField = value;
            }
        }
        
        /// <remarks/>
        public string ItalianSubtitle {
            get {
                return this.italianSubtitleField;
            }
            set {
                this.italianSubtitleField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public enum AircraftModelType {
        
        /// <remarks/>
        AirbusA320,
        
        /// <remarks/>
        EmbraerERJ145,
        
        /// <remarks/>
        Boeing777,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public enum PostImpactRotationType {
        
        /// <remarks/>
        Pitch0Roll0,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public enum FlightPhaseType {
        
        /// <remarks/>
        TakeOff,
        
        /// <remarks/>
        InFlight,
        
        /// <remarks/>
        Landing,
        
        /// <remarks/>
        PostImpact,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public enum PlaceType {
        
        /// <remarks/>
        None,
        
        /// <remarks/>
        AirportRunway,
        
        /// <remarks/>
        AirportOverrunArea,
        
        /// <remarks/>
        WildField,
        
        /// <remarks/>
        River,
        
        /// <remarks/>
        Ocean,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public enum WaterKindType {
        
        /// <remarks/>
        Internal,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public enum SmokeKindType {
        
        /// <remarks/>
        Internal,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public enum QualityType {
        
        /// <remarks/>
        Any,
        
        /// <remarks/>
        Low,
        
        /// <remarks/>
        High,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public enum GenderType {
        
        /// <remarks/>
        Any,
        
        /// <remarks/>
        Male,
        
        /// <remarks/>
        Female,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public enum AgeRangeType {
        
        /// <remarks/>
        Any,
        
        /// <remarks/>
        Adult,
        
        /// <remarks/>
        Child,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/EmergencyScenario.xsd")]
    public enum ErrorType {
        
        /// <remarks/>
        NoError,
        
        /// <remarks/>
        NoBrace,
        
        /// <remarks/>
        NoLifeVest,
        
        /// <remarks/>
        InflateOnSeat,
        
        /// <remarks/>
        AisleInflation,
        
        /// <remarks/>
        ClaimLuggage,
        
        /// <remarks/>
        TakeLuggage,
        
        /// <remarks/>
        NonReachableExit,
        
        /// <remarks/>
        IgnoreSmoke,
        
        /// <remarks/>
        IgnoreFlames,
        
        /// <remarks/>
        NotInflateLifeVest,
        
        /// <remarks/>
        IgnoreFastenBelt,
    }
}
