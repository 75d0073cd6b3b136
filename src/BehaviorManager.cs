/*
 * Builds, once at Start, flat tables of every atomic behavior name and loads each complex behavior
 * definition from the XML/ComplexBehaviors resources. AddMelmevelBehavior resolves a name first
 * against the atomic switch, then against the complex definitions. It attaches either a concrete
 * component or a SequenceBehavior/ChoiceBehavior fed its XML, and reports the start to
 * SimulationManager. Sequence and choice components call AddMelmevelBehavior again for their
 * steps, so complex behaviors nest. InitializeUserBehavior resolves the same names into plain
 * UserBehavior objects instead of components, and IsAtomic answers table membership. All three
 * read tables filled in Start, so they must not run before it.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Singleton-style registry of behavior names; it turns a name from XML into an MelmevelBehavior
/// component on a person, or into a UserBehavior description.
/// </summary>
public class BehaviorManager : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so it stays null until this component's Start has run; ChoiceBehavior and
    /// UserChoiceBehavior reach the manager only through this field. With more than one
    /// BehaviorManager in a scene, the last one to start overwrites it.
    /// </summary>
    public static BehaviorManager behaviorManagerInstance;

    /// <summary>
    /// Each name here must also have a case in the AddMelmevelBehavior switch, otherwise the name is
    /// accepted but only "MISSING BEHAVIOR" is printed and nothing is attached.
    /// </summary>
    public static readonly string[] atomicBehaviorsForAllCharacters = {
		"BendDown",
		"Brace",
		"CheckDoorBlockedByCarts",
		"DesperatelyLookAtPlane",
		"EnterFLDoor",
		"ExitFLDoorOnRaft",
		"ExitFLDoorOnWings",
		"ExitOverwingDoor",
        "ExitOverwingDoorAndInflate",
        "FastenSeatBelt",
        "HesitateAtExit",
        "InflateAndExitFLDoorOnRaft",
        "InflateAndExitFLDoorOnWings",
        "IdleFlamesKO",
		"IdleSmokeKO",
		"IdleNoBraceKO",
		"InflateLifeVest",
		"JumpDown",
		"JumpAndSlide",
		"Lean",
		"OpenFloorLevelDoor",
		"OpenOverwingDoor",
		"Rise",
		"SeatOnRaft",
        "SideStep",
        "SitDown",
        "StandUp",
        "StepOnAisle",
        "StepOnSeatBlock",
        "TakeAndWearLifeVest",
		"TakeAndWearOxygenMask",
		"Unbrace",
		"UnfastenSeatBelt",
		"WarnLuggager"
	};

    /// <summary>
    /// Names only AI-controlled characters use; they are copied into both lookup tables, so
    /// InitializeUserBehavior accepts them as well as AddMelmevelBehavior.
    /// </summary>
    public static readonly string[] atomicBehaviorsForAICharacters = {
		"Idle",
		"IdleKO",
		"MoveOnAisle",
		"MoveOnAisleBentDown",
		"MoveToSafePlaceOnLand",
		"MoveToSafePlaceOnRaft",
		"MoveToSafePlaceOnWings",
		"MoveToWingSlide",
		"MoveToWingJumpPlace",
		"Wait"
	};

    /// <summary>
    /// Passenger-only names; like the AI list they are copied into both lookup tables.
    /// </summary>
    public static readonly string[] atomicBehaviorsForPassengerCharacters = {
		"CalmDownAndRedirect",
		"DropLuggage",
		"IdleWithLifeVest",
		"IdleWithLifeVestAndRedirect",
		"Push",
		"TakeLuggage",
		"TrySeatingOnRaft",
		"TryTakingLifeVest"
	};

    /// <summary>
    /// Crew-only names go only into allAtomicBehaviorNames, so InitializeUserBehavior does not
    /// recognise them as atomic. It returns null for them unless a complex definition carries the
    /// same name.
    /// </summary>
    public static readonly string[] atomicBehaviorsForCrewCharacters = {
		"BlockExit",
        "EvacGameManageFlowOnExit",
        "IdleInjuredCrew",
		"ManageFlowOnExit",
		"ShowSeat",
		"StandBack",
		"WelcomeOnBoard"
	};

    /// <summary>
    /// Concatenation of the all-character, AI and passenger lists, in that order;
    /// InitializeUserBehavior searches only this table.
    /// </summary>
    private string[] allPassengerAtomicBehaviorNames;
    /// <summary>
    /// The passenger table followed by the crew list; AddMelmevelBehavior and IsAtomic search this
    /// one.
    /// </summary>
    private string[] allAtomicBehaviorNames;
    /// <summary>
    /// One entry per TextAsset under XML/ComplexBehaviors, each a SequenceBehaviorType or
    /// ChoiceBehaviorType, matched by its Name element against requested behavior names.
    /// </summary>
    private Schemas.ComplexBehaviorType[] complexBehaviors;

    // Use this for initialization
    void Start()
    {
        // Published before the tables are built, but every method here needs both the tables and
        // complexBehaviors. Callers can rely on them only once this Start has returned.
        behaviorManagerInstance = this;

        //Complex behaviors like sequence and choice are not included in allAtomicBehaviorNames because we will handle them separately
        allPassengerAtomicBehaviorNames = new string[atomicBehaviorsForAllCharacters.Length + atomicBehaviorsForAICharacters.Length + atomicBehaviorsForPassengerCharacters.Length];
        // Each list is copied at the offset equal to the summed lengths of the lists before it.
        // With the current lists of 34, 10 and 8 names, the AI names start at index 34, the
        // passenger names at 44, and the table holds 52 entries.
        atomicBehaviorsForAllCharacters.CopyTo(allPassengerAtomicBehaviorNames, 0);
        atomicBehaviorsForAICharacters.CopyTo(allPassengerAtomicBehaviorNames, atomicBehaviorsForAllCharacters.Length);
        atomicBehaviorsForPassengerCharacters.CopyTo(allPassengerAtomicBehaviorNames, atomicBehaviorsForAllCharacters.Length + atomicBehaviorsForAICharacters.Length);
        // Sized for all four lists. The 52 passenger-side entries are copied first and the 7 crew
        // names start at index 52, giving 59 names.
        allAtomicBehaviorNames = new string[atomicBehaviorsForAllCharacters.Length + atomicBehaviorsForAICharacters.Length + atomicBehaviorsForPassengerCharacters.Length + atomicBehaviorsForCrewCharacters.Length];
        allPassengerAtomicBehaviorNames.CopyTo(allAtomicBehaviorNames, 0);
        atomicBehaviorsForCrewCharacters.CopyTo(allAtomicBehaviorNames, allPassengerAtomicBehaviorNames.Length);

        //Load complex behaviors in at start
        XmlSerializer serializerComplexBehaviors = new XmlSerializer(typeof(Schemas.ComplexBehaviorType));
        // Loads every text asset in that Resources folder. An empty folder yields a zero-length
        // array, leaving complexBehaviors empty so only atomic names resolve.
        TextAsset[] XMLFilesForComplexBehaviors = Resources.LoadAll<TextAsset>("XML/ComplexBehaviors");
        complexBehaviors = new Schemas.ComplexBehaviorType[XMLFilesForComplexBehaviors.Length];
        for (int i = 0; i < XMLFilesForComplexBehaviors.Length; i++)
        {
            using (StringReader reader = new StringReader(XMLFilesForComplexBehaviors[i].text))
            {
                // The XmlSerializer for the abstract base picks the Sequence or Choice subclass
                // through its XmlInclude attributes. A file that does not parse makes Deserialize
                // throw, which ends Start and leaves the later array entries null.
                complexBehaviors[i] = (Schemas.ComplexBehaviorType)serializerComplexBehaviors.Deserialize(reader);
            }
        }
    }

    /// <summary>
    /// Returns the attached component, or null when the name is neither an atomic name nor a
    /// complex definition; on null nothing is attached and no runtime event is sent. The target,
    /// boolean condition and health condition are only stored on the component for the behavior
    /// itself to use; none of them is checked here.
    /// </summary>
    public MelmevelBehavior AddMelmevelBehavior(GameObject personGameObject, string behaviorName, string target, Schemas.BooleanConditionType booleanCondition, Schemas.HealthConditionType healthCondition)
    {
        MelmevelBehavior melmevelBehavior = null;

        // Linear scan over the 59 names; the switch below runs only for a name present in the
        // table, so a name with a case but missing from every list is never attached.
        for (int i = 0; i < allAtomicBehaviorNames.Length; i++)
        {
            if (allAtomicBehaviorNames[i] == behaviorName)
            {
                // Maps each atomic name to its concrete component type; matching is by exact,
                // case-sensitive string, and the order of the cases does not matter.
                switch (behaviorName)
                {
                    case "BendDown":
                        melmevelBehavior = personGameObject.AddComponent<BendDownBehavior>();
                        break;
                    case "Brace":
                        melmevelBehavior = personGameObject.AddComponent<BraceBehavior>();
                        break;
                    case "CheckDoorBlockedByCarts":
                        melmevelBehavior = personGameObject.AddComponent<CheckDoorBlockedByCartsBehavior>();
                        break;
                    case "DesperatelyLookAtPlane":
                        melmevelBehavior = personGameObject.AddComponent<DesperatelyLookAtPlaneBehavior>();
                        break;
                    case "EnterFLDoor":
                        melmevelBehavior = personGameObject.AddComponent<EnterFLDoorBehavior>();
                        break;
                    case "ExitFLDoorOnRaft":
                        melmevelBehavior = personGameObject.AddComponent<ExitFLDoorOnRaftBehavior>();
                        break;
                    case "ExitFLDoorOnWings":
                        melmevelBehavior = personGameObject.AddComponent<ExitFLDoorOnWingsBehavior>();
                        break;
                    case "ExitOverwingDoor":
                        melmevelBehavior = personGameObject.AddComponent<ExitOverwingDoorBehavior>();
                        break;
                    case "ExitOverwingDoorAndInflate":
                        melmevelBehavior = personGameObject.AddComponent<ExitOverwingDoorAndInflateBehavior>();
                        break;
                    case "FastenSeatBelt":
                        melmevelBehavior = personGameObject.AddComponent<FastenSeatBeltBehavior>();
                        break;
                    case "InflateAndExitFLDoorOnRaft":
                        melmevelBehavior = personGameObject.AddComponent<InflateAndExitFLDoorOnRaftBehavior>();
                        break;
                    case "InflateAndExitFLDoorOnWings":
                        melmevelBehavior = personGameObject.AddComponent<InflateAndExitFLDoorOnWingsBehavior>();
                        break;
                    case "HesitateAtExit":
                        melmevelBehavior = personGameObject.AddComponent<HesitateAtExitBehavior>();
                        break;
                    case "InflateLifeVest":
                        melmevelBehavior = personGameObject.AddComponent<InflateLifeVestBehavior>();
                        break;
                    case "JumpAndSlide":
                        melmevelBehavior = personGameObject.AddComponent<JumpAndSlideBehavior>();
                        break;
                    case "JumpDown":
                        melmevelBehavior = personGameObject.AddComponent<JumpDownBehavior>();
                        break;
                    case "Lean":
                        melmevelBehavior = personGameObject.AddComponent<LeanBehavior>();
                        break;
                    case "OpenFloorLevelDoor":
                        melmevelBehavior = personGameObject.AddComponent<OpenFloorLevelDoorBehavior>();
                        break;
                    case "OpenOverwingDoor":
                        melmevelBehavior = personGameObject.AddComponent<OpenOverwingDoorBehavior>();
                        break;
                    case "Rise":
                        melmevelBehavior = personGameObject.AddComponent<RiseBehavior>();
                        break;
                    case "SeatOnRaft":
                        melmevelBehavior = personGameObject.AddComponent<SeatOnRaftBehavior>();
                        break;
                    case "SideStep":
                        melmevelBehavior = personGameObject.AddComponent<SideStepBehavior>();
                        break;
                    case "SitDown":
                        melmevelBehavior = personGameObject.AddComponent<SitDownBehavior>();
                        break;
                    case "StandUp":
                        melmevelBehavior = personGameObject.AddComponent<StandUpBehavior>();
                        break;
                    case "StepOnAisle":
                        melmevelBehavior = personGameObject.AddComponent<StepOnAisleBehavior>();
                        break;
                    case "StepOnSeatBlock":
                        melmevelBehavior = personGameObject.AddComponent<StepOnSeatBlockBehavior>();
                        break;
                    case "TakeAndWearLifeVest":
                        melmevelBehavior = personGameObject.AddComponent<TakeAndWearLifeVestBehavior>();
                        break;
                    case "TakeAndWearOxygenMask":
                        melmevelBehavior = personGameObject.AddComponent<TakeAndWearOxygenMaskBehavior>();
                        break;
                    case "Unbrace":
                        melmevelBehavior = personGameObject.AddComponent<UnbraceBehavior>();
                        break;
                    case "UnfastenSeatBelt":
                        melmevelBehavior = personGameObject.AddComponent<UnfastenSeatBeltBehavior>();
                        break;
                    case "WarnLuggager":
                        melmevelBehavior = personGameObject.AddComponent<WarnLuggagerBehavior>();
                        break;
                    case "Idle":
                        melmevelBehavior = personGameObject.AddComponent<IdleBehavior>();
                        break;
                    case "IdleFlamesKO":
                        melmevelBehavior = personGameObject.AddComponent<IdleFlamesKOBehavior>();
                        break;
                    case "IdleSmokeKO":
                        melmevelBehavior = personGameObject.AddComponent<IdleSmokeKOBehavior>();
                        break;
                    case "IdleNoBraceKO":
                        melmevelBehavior = personGameObject.AddComponent<IdleNoBraceKOBehavior>();
                        break;
                    case "IdleKO":
                        melmevelBehavior = personGameObject.AddComponent<IdleKOBehavior>();
                        break;
                    case "MoveOnAisle":
                        melmevelBehavior = personGameObject.AddComponent<MoveOnAisleBehavior>();
                        break;
                    case "MoveOnAisleBentDown":
                        melmevelBehavior = personGameObject.AddComponent<MoveOnAisleBentDownBehavior>();
                        break;
                    case "MoveToSafePlaceOnLand":
                        melmevelBehavior = personGameObject.AddComponent<MoveToSafePlaceOnLandBehavior>();
                        break;
                    case "MoveToSafePlaceOnRaft":
                        melmevelBehavior = personGameObject.AddComponent<MoveToSafePlaceOnRaftBehavior>();
                        break;
                    case "MoveToSafePlaceOnWings":
                        melmevelBehavior = personGameObject.AddComponent<MoveToSafePlaceOnWingsBehavior>();
                        break;
                    case "MoveToWingSlide":
                        melmevelBehavior = personGameObject.AddComponent<MoveToWingSlideBehavior>();
                        break;
                    case "MoveToWingJumpPlace":
                        melmevelBehavior = personGameObject.AddComponent<MoveToWingJumpPlaceBehavior>();
                        break;
                    case "Wait":
                        melmevelBehavior = personGameObject.AddComponent<WaitBehavior>();
                        break;
                    case "CalmDownAndRedirect":
                        melmevelBehavior = personGameObject.AddComponent<CalmDownAndRedirectBehavior>();
                        break;
                    case "DropLuggage":
                        melmevelBehavior = personGameObject.AddComponent<DropLuggageBehavior>();
                        break;
                    case "IdleWithLifeVest":
                        melmevelBehavior = personGameObject.AddComponent<IdleWithLifeVestBehavior>();
                        break;
                    case "IdleWithLifeVestAndRedirect":
                        melmevelBehavior = personGameObject.AddComponent<IdleWithLifeVestAndRedirectBehavior>();
                        break;
                    case "IdleInjuredCrew":
                        melmevelBehavior = personGameObject.AddComponent<IdleInjuredCrewBehavior>();
                        break;
                    case "Push":
                        melmevelBehavior = personGameObject.AddComponent<PushBehavior>();
                        break;
                    case "TakeLuggage":
                        melmevelBehavior = personGameObject.AddComponent<TakeLuggageBehavior>();
                        break;
                    case "TrySeatingOnRaft":
                        melmevelBehavior = personGameObject.AddComponent<TrySeatingOnRaftBehavior>();
                        break;
                    case "TryTakingLifeVest":
                        melmevelBehavior = personGameObject.AddComponent<TryTakingLifeVestBehavior>();
                        break;
                    case "BlockExit":
                        melmevelBehavior = personGameObject.AddComponent<BlockExitBehavior>();
                        break;
                    case "EvacGameManageFlowOnExit":
                        melmevelBehavior = personGameObject.AddComponent<EvacGameManageFlowOnExitBehavior>();
                        break;
                    case "ManageFlowOnExit":
                        melmevelBehavior = personGameObject.AddComponent<ManageFlowOnExitBehavior>();
                        break;
                    case "StandBack":
                        melmevelBehavior = personGameObject.AddComponent<StandBackBehavior>();
                        break;
                    case "WelcomeOnBoard":
                        melmevelBehavior = personGameObject.AddComponent<WelcomeOnBoardBehavior>();
                        break;
                    case "ShowSeat":
                        melmevelBehavior = personGameObject.AddComponent<ShowSeatBehavior>();
                        break;
                    default:
                        print("MISSING BEHAVIOR: " + behaviorName);
                        break;
                }
            }
        }

        // Complex definitions are searched after the atomic table, comparing the Name read from
        // each XML file with the requested name by ordinal string equality.
        for (int i = 0; i < complexBehaviors.Length; i++)
        {
            if (complexBehaviors[i].Name == behaviorName)
            {
                if (complexBehaviors[i] is Schemas.SequenceBehaviorType)
                {
                    // SetXML is called straight after AddComponent, before Unity runs the new
                    // component's Start or Update. The component therefore already holds its
                    // definition when it first updates; ChoiceBehavior's Update dereferences that
                    // definition without a null check.
                    SequenceBehavior sequenceBehavior = personGameObject.AddComponent<SequenceBehavior>();
                    sequenceBehavior.SetXML(complexBehaviors[i] as Schemas.SequenceBehaviorType);
                    melmevelBehavior = sequenceBehavior;
                }
                else if (complexBehaviors[i] is Schemas.ChoiceBehaviorType)
                {
                    ChoiceBehavior choiceBehavior = personGameObject.AddComponent<ChoiceBehavior>();
                    choiceBehavior.SetXML(complexBehaviors[i] as Schemas.ChoiceBehaviorType);
                    melmevelBehavior = choiceBehavior;
                }
            }
        }

        // Uses Unity's object-to-bool conversion, true only for a non-null component that has not
        // been destroyed.
        if (melmevelBehavior)
        {
            melmevelBehavior.behaviorName = behaviorName;
            melmevelBehavior.target = target;
            melmevelBehavior.booleanConditionType = booleanCondition;
            melmevelBehavior.healthCondition = healthCondition;
            // Reports the start with true; SafelyDestroy sends the matching event with false. Each
            // behavior attached here should therefore be removed through SafelyDestroy to keep the
            // pair balanced.
            SimulationManager.simulationManagerInstance.EnqueueRuntimeEvent(personGameObject, behaviorName, target, true);
        }

        return melmevelBehavior;
    }

    /// <summary>
    /// Builds a plain description rather than a component, and copies no health condition. Atomic
    /// names are looked up only in the 52-name passenger table. For example, "Push" yields a
    /// UserBehavior, while the crew name "WelcomeOnBoard" falls through to the complex search and
    /// returns null unless a definition uses that name.
    /// </summary>
    public UserBehavior InitializeUserBehavior(Schemas.PersonBehaviorType personBehavior)
    {
        for (int i = 0; i < allPassengerAtomicBehaviorNames.Length; i++)
        {
            if (allPassengerAtomicBehaviorNames[i] == personBehavior.Name)
            {
                UserBehavior atomicUserBehavior = new UserBehavior();
                atomicUserBehavior.name = personBehavior.Name;
                atomicUserBehavior.target = personBehavior.Target;
                atomicUserBehavior.booleanCondition = personBehavior.BooleanCondition;
                return atomicUserBehavior;
            }
        }

        // Complex definitions get their own subclass carrying the XML, so the caller can later
        // step through or choose among their sub-behaviors.
        for (int i = 0; i < complexBehaviors.Length; i++)
        {
            if (complexBehaviors[i].Name == personBehavior.Name)
            {
                if (complexBehaviors[i] is Schemas.SequenceBehaviorType)
                {
                    UserSequenceBehavior sequenceUserBehavior = new UserSequenceBehavior();
                    // New sequences start at their first step.
                    sequenceUserBehavior.currentStepNumber = 0;
                    sequenceUserBehavior.name = personBehavior.Name;
                    sequenceUserBehavior.target = personBehavior.Target;
                    sequenceUserBehavior.booleanCondition = personBehavior.BooleanCondition;
                    sequenceUserBehavior.SetXML(complexBehaviors[i] as Schemas.SequenceBehaviorType);
                    return sequenceUserBehavior;
                }
                else if(complexBehaviors[i] is Schemas.ChoiceBehaviorType)
                {
                    UserChoiceBehavior choiceUserBehavior = new UserChoiceBehavior();
                    choiceUserBehavior.name = personBehavior.Name;
                    choiceUserBehavior.target = personBehavior.Target;
                    choiceUserBehavior.booleanCondition = personBehavior.BooleanCondition;
                    choiceUserBehavior.SetXML(complexBehaviors[i] as Schemas.ChoiceBehaviorType);
                    return choiceUserBehavior;
                }
            }
        }

        // Reached for names in neither table, including every crew-only atomic name.
        return null;
    }

    /// <summary>
    /// Checks the full 59-name table, crew names included. Complex behavior names and a null name
    /// give false, since string.Equals(null) is false.
    /// </summary>
    public bool IsAtomic(string behaviorName)
    {
        for (int i = 0; i < allAtomicBehaviorNames.Length; i++)
        {
            if (allAtomicBehaviorNames[i].Equals(behaviorName))
                return true ;
        }

        return false;
    }
}
