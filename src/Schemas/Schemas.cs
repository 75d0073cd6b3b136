namespace Schemas {
    using System.Xml.Serialization;

    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/AircraftDefinition.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("AircraftDefinition", Namespace="http://tempuri.org/AircraftDefinition.xsd", IsNullable=false)]
    public class AircraftDefinitionType {
        
        private string nameField;
        
        private double cabinLengthField;
        
        private double cabinWidthField;
        
        private double cabinHeightField;
        
        private double mainGearHeightField;
        
        private double mainGearDistanceFromFrontField;
        
        private SeatRowSetType[] seatRowSetsField;
        
        private FloorLevelExitType[] floorLevelExitsField;
        
        private OverwingExitType[] overwingExitsField;
        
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
        public double CabinLength {
            get {
                return this.cabinLengthField;
            }
            set {
                this.cabinLengthField = value;
            }
        }
        
        /// <remarks/>
        public double CabinWidth {
            get {
                return this.cabinWidthField;
            }
            set {
                this.cabinWidthField = value;
            }
        }
        
        /// <remarks/>
        public double CabinHeight {
            get {
                return this.cabinHeightField;
            }
            set {
                this.cabinHeightField = value;
            }
        }
        
        /// <remarks/>
        public double MainGearHeight {
            get {
                return this.mainGearHeightField;
            }
            set {
                this.mainGearHeightField = value;
            }
        }
        
        /// <remarks/>
        public double MainGearDistanceFromFront {
            get {
                return this.mainGearDistanceFromFrontField;
            }
            set {
                this.mainGearDistanceFromFrontField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("SeatRowSet", IsNullable=false)]
        public SeatRowSetType[] SeatRowSets {
            get {
                return this.seatRowSetsField;
            }
            set {
                this.seatRowSetsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("FloorLevelExit", IsNullable=false)]
        public FloorLevelExitType[] FloorLevelExits {
            get {
                return this.floorLevelExitsField;
            }
            set {
                this.floorLevelExitsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("OverwingExit", IsNullable=false)]
        public OverwingExitType[] OverwingExits {
            get {
                return this.overwingExitsField;
            }
            set {
                this.overwingExitsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/AircraftDefinition.xsd")]
    public class SeatRowSetType {
        
        private int fromRowField;
        
        private int toRowField;
        
        private SeatClassType seatClassField;
        
        private SeatRowConfigurationType seatRowConfigurationField;
        
        /// <remarks/>
        public int FromRow {
            get {
                return this.fromRowField;
            }
            set {
                this.fromRowField = value;
            }
        }
        
        /// <remarks/>
        public int ToRow {
            get {
                return this.toRowField;
            }
            set {
                this.toRowField = value;
            }
        }
        
        /// <remarks/>
        public SeatClassType SeatClass {
            get {
                return this.seatClassField;
            }
            set {
                this.seatClassField = value;
            }
        }
        
        /// <remarks/>
        public SeatRowConfigurationType SeatRowConfiguration {
            get {
                return this.seatRowConfigurationField;
            }
            set {
                this.seatRowConfigurationField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/AircraftDefinition.xsd")]
    public class SeatRowConfigurationType {
        
        private SeatIdentifiersType[] leftSeatBlockField;
        
        private SeatIdentifiersType[] centralSeatBlockField;
        
        private SeatIdentifiersType[] rightSeatBlockField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("SeatIdentifiers", IsNullable=false)]
        public SeatIdentifiersType[] LeftSeatBlock {
            get {
                return this.leftSeatBlockField;
            }
            set {
                this.leftSeatBlockField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("SeatIdentifiers", IsNullable=false)]
        public SeatIdentifiersType[] CentralSeatBlock {
            get {
                return this.centralSeatBlockField;
            }
            set {
                this.centralSeatBlockField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("SeatIdentifiers", IsNullable=false)]
        public SeatIdentifiersType[] RightSeatBlock {
            get {
                return this.rightSeatBlockField;
            }
            set {
                this.rightSeatBlockField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/AircraftDefinition.xsd")]
    public class SeatIdentifiersType {
        
        private SeatColumnType seatColumnField;
        
        private string placeHolderPrefixField;
        
        /// <remarks/>
        public SeatColumnType SeatColumn {
            get {
                return this.seatColumnField;
            }
            set {
                this.seatColumnField = value;
            }
        }
        
        /// <remarks/>
        public string PlaceHolderPrefix {
            get {
                return this.placeHolderPrefixField;
            }
            set {
                this.placeHolderPrefixField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/AircraftDefinition.xsd")]
    public class OverwingExitType {
        
        private string doorNameField;
        
        private string slideNameField;
        
        private int rowField;
        
        private SideType sideField;
        
        /// <remarks/>
        public string DoorName {
            get {
                return this.doorNameField;
            }
            set {
                this.doorNameField = value;
            }
        }
        
        /// <remarks/>
        public string SlideName {
            get {
                return this.slideNameField;
            }
            set {
                this.slideNameField = value;
            }
        }
        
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
        public SideType Side {
            get {
                return this.sideField;
            }
            set {
                this.sideField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/AircraftDefinition.xsd")]
    public class FloorLevelExitType {
        
        private string nameField;
        
        private SideType sideField;
        
        private bool isOnWingsField;
        
        private bool hasMandatoryFlightAssistantField;
        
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
        public SideType Side {
            get {
                return this.sideField;
            }
            set {
                this.sideField = value;
            }
        }
        
        /// <remarks/>
        public bool IsOnWings {
            get {
                return this.isOnWingsField;
            }
            set {
                this.isOnWingsField = value;
            }
        }
        
        /// <remarks/>
        public bool HasMandatoryFlightAssistant {
            get {
                return this.hasMandatoryFlightAssistantField;
            }
            set {
                this.hasMandatoryFlightAssistantField = value;
            }
        }
    }
}
