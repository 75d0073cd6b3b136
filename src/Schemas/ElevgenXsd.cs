namespace Schemas {
    using System.Xml.Serialization;

    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ElevgenScenario.xsd")]
    public class ElevgenPassengersAndCrewType {
        
        private double elevgenUserSeatLengthPercentageField;
        
        private double elevgenUserSeatWidthPercentageField;
        
        private double elevgenOccupiedSeatsPercentageField;
        
        private double elevgenNoBracePercentageField;
        
        private double elevgenNoTakeLifeVestPercentageField;
        
        private double elevgenInflateLifeVestOnSeatPercentageField;
        
        private double elevgenInflateLifeVestAfterAislePercentageField;
        
        private double elevgenTakeLuggagePercentageField;
        
        private double elevgenNonClosestExitPercentageField;
        
        private double elevgenIgnoreSmokePercentageField;
        
        private double elevgenIgnoreFlamesPercentageField;
        
        private double elevgenNoInflateLifeVestPercentageField;
        
        private double elevgenNoErrorPercentageField;
        
        private double elevgenInjuredCrewPercentageField;
        
        public double ElevgenUserSeatLengthPercentage {
            get {
                return this.elevgenUserSeatLengthPercentageField;
            }
            set {
                this.elevgenUserSeatLengthPercentageField = value;
            }
        }
        
        public double ElevgenUserSeatWidthPercentage {
            get {
                return this.elevgenUserSeatWidthPercentageField;
            }
            set {
                this.elevgenUserSeatWidthPercentageField = value;
            }
        }
        
        public double ElevgenOccupiedSeatsPercentage {
            get {
                return this.elevgenOccupiedSeatsPercentageField;
            }
            set {
                this.elevgenOccupiedSeatsPercentageField = value;
            }
        }
        
        public double ElevgenNoBracePercentage {
            get {
                return this.elevgenNoBracePercentageField;
            }
            set {
                this.elevgenNoBracePercentageField = value;
            }
        }
        
        public double ElevgenNoTakeLifeVestPercentage {
            get {
                return this.elevgenNoTakeLifeVestPercentageField;
            }
            set {
                this.elevgenNoTakeLifeVestPercentageField = value;
            }
        }
        
        public double ElevgenInflateLifeVestOnSeatPercentage {
            get {
                return this.elevgenInflateLifeVestOnSeatPercentageField;
            }
            set {
                this.elevgenInflateLifeVestOnSeatPercentageField = value;
            }
        }
        
        public double ElevgenInflateLifeVestAfterAislePercentage {
            get {
                return this.elevgenInflateLifeVestAfterAislePercentageField;
            }
            set {
                this.elevgenInflateLifeVestAfterAislePercentageField = value;
            }
        }
        
        public double ElevgenTakeLuggagePercentage {
            get {
                return this.elevgenTakeLuggagePercentageField;
            }
            set {
                this.elevgenTakeLuggagePercentageField = value;
            }
        }
        
        public double ElevgenNonClosestExitPercentage {
            get {
                return this.elevgenNonClosestExitPercentageField;
            }
            set {
                this.elevgenNonClosestExitPercentageField = value;
            }
        }
        
        public double ElevgenIgnoreSmokePercentage {
            get {
                return this.elevgenIgnoreSmokePercentageField;
            }
            set {
                this.elevgenIgnoreSmokePercentageField = value;
            }
        }
        
        public double ElevgenIgnoreFlamesPercentage {
            get {
                return this.elevgenIgnoreFlamesPercentageField;
            }
            set {
                this.elevgenIgnoreFlamesPercentageField = value;
            }
        }
        
        public double ElevgenNoInflateLifeVestPercentage {
            get {
                return this.elevgenNoInflateLifeVestPercentageField;
            }
            set {
                this.elevgenNoInflateLifeVestPercentageField = value;
            }
        }
        
        public double ElevgenNoErrorPercentage {
            get {
                return this.elevgenNoErrorPercentageField;
            }
            set {
                this.elevgenNoErrorPercentageField = value;
            }
        }
        
        public double ElevgenInjuredCrewPercentage {
            get {
                return this.elevgenInjuredCrewPercentageField;
            }
            set {
                this.elevgenInjuredCrewPercentageField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/ElevgenScenario.xsd")]
    public class ElevgenDangerDynamicsType {
        
        private double elevgenRange1PreField;
        
        private double elevgenRange2PreField;
        
        private double elevgenRange1PostField;
        
        private double elevgenRange2PostField;
        
        private double elevgenTimeFromPreToPostField;
        
        public double ElevgenRange1Pre {
            get {
                return this.elevgenRange1PreField;
            }
            set {
                this.elevgenRange1PreField = value;
            }
        }
        
        public double ElevgenRange2Pre {
            get {
                return this.elevgenRange2PreField;
            }
            set {
                this.elevgenRange2PreField = value;
            }
        }
        
        public double ElevgenRange1Post {
            get {
                return this.elevgenRange1PostField;
            }
            set {
                this.elevgenRange1PostField = value;
            }
        }
        
        public double ElevgenRange2Post {
            get {
                return this.elevgenRange2PostField;
            }
            set {
                this.elevgenRange2PostField = value;
            }
        }
        
        public double ElevgenTimeFromPreToPost {
            get {
                return this.elevgenTimeFromPreToPostField;
            }
            set {
                this.elevgenTimeFromPreToPostField = value;
            }
        }
    }
}
