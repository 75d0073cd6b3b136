namespace Schemas {
    using System.Xml.Serialization;

    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/PersonBehavior.xsd")]
    public enum HealthConditionType {
        
        /// <remarks/>
        Healthy,
        
        /// <remarks/>
        Dead,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/PersonBehavior.xsd")]
    public enum AtomicBooleanConditionNameType {
        
        /// <remarks/>
        AlwaysTrue,
        
        /// <remarks/>
        DoorIsOpen,
        
        /// <remarks/>
        DoorIsOpenable,
        
        /// <remarks/>
        DoorIsOpening,
        
        /// <remarks/>
        DoorIsFloorLevel,
        
        /// <remarks/>
        DoorHasSlide,
        
        /// <remarks/>
        ExitIsForward,
        
        /// <remarks/>
        ExitIsOnLeft,
        
        /// <remarks/>
        ExitIsOnRight,
        
        /// <remarks/>
        ExitIsOnWings,
        
        /// <remarks/>
        PersonHasExited,
        
        /// <remarks/>
        PersonHasOxygenMask,
        
        /// <remarks/>
        PersonIsFacedTowardsFront,
        
        /// <remarks/>
        PersonIsOnCentralSeats,
        
        /// <remarks/>
        PersonIsOnCentralSeatsCloserToLeft,
        
        /// <remarks/>
        PersonIsOnCentralSeatsCloserToRight,
        
        /// <remarks/>
        PersonIsOnLeftSeats,
        
        /// <remarks/>
        PersonIsOnRightSeats,
        
        /// <remarks/>
        PersonIsOnSeatBlock,
        
        /// <remarks/>
        PersonSeated,
        
        /// <remarks/>
        SeatBeltFastened,
        
        /// <remarks/>
        SeatIsOnTargetOverwingBlock,
        
        /// <remarks/>
        SeatOnLeftExists,
        
        /// <remarks/>
        SeatOnRightExists,
        
        /// <remarks/>
        SeatTowardsTargetExists,
        
        /// <remarks/>
        SlideIsDeployed,
        
        /// <remarks/>
        EvacuationIsOnWater,
        
        /// <remarks/>
        PersonHasLifeVest,
        
        /// <remarks/>
        PersonIsBracing,
        
        /// <remarks/>
        PersonHasInflatedLifeVest,
        
        /// <remarks/>
        PersonHasLuggage,
    }
}
