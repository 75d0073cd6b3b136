/*
 * Drives a crew member. On the first Update after AssignInitialPosition it snaps to the
 * placeholder and attaches under its transform, then runs the shared Person update. Only under
 * SimulationManagerForMG it also raycasts for fire on the way to its current exit and chooses a
 * fallback behavior from flags held on Person. The placement happens once per Awake.
 */
using UnityEngine;

public class CrewMember : Person {

    /// <summary>
    /// Stays true until the placeholder has been applied, so placement is retried every frame while
    /// no placeholder is assigned.
    /// </summary>
    private bool shouldInitPosition;
    private PlaceholderPosition initialPlaceholderPosition;

    protected override void Awake() {
        base.Awake();
        shouldInitPosition = true;
        personAnimator.SetBool("OnSeatBlock", false);
    }

    protected override void Update() {

        if (shouldInitPosition && initialPlaceholderPosition != null) {
            transform.position = initialPlaceholderPosition.GetCoordinates();
            transform.rotation = initialPlaceholderPosition.GetRotation();
            // Parenting comes after setting position and rotation; Unity's parent setter keeps the
            // world pose, so the placement holds.
            transform.parent = initialPlaceholderPosition.GetTransform();
            shouldInitPosition = false;
        }

        base.Update();

        if (SimulationManager.simulationManagerInstance is SimulationManagerForMG) {

           MoveOnAisleBehavior moveOnAisleBehavior = null;
            if (currentLeafBehavior.Name.Contains("MoveOnAisle") && !unusableExits.Contains(mainBehavior.target)) {
                moveOnAisleBehavior = GetComponent<MoveOnAisleBehavior>();
                if (moveOnAisleBehavior) {
                    // The ray starts one unit above the crew member and runs only as far as the
                    // destination, so fire beyond it does not count. A hit marks the target exit
                    // unusable, which also stops this check for that exit.
                    Vector3 startPosition = myTransform.position + new Vector3(0f, 1f, 0f);
                    Vector3 startTargetDirection = moveOnAisleBehavior.targetDestination.position - myTransform.position;
                    Vector3 ownPositionToTargetDestination = moveOnAisleBehavior.targetDestination.position - myTransform.position;
                    if(Physics.Raycast(startPosition, startTargetDirection, ownPositionToTargetDestination.magnitude, this.fireLayerMask)) {
                        unusableExits.Add(mainBehavior.target);
                    }
                }
            }
            
            Schemas.PersonBehaviorType backUpBehavior = null;
            if (!currentLeafBehavior.Name.Contains("IdleFlamesKO") && !currentLeafBehavior.Name.Contains("IdleSmokeKO") && !currentLeafBehavior.Name.Contains("IdleInjuredCrew")) {
                // Each matching condition overwrites backUpBehavior, so the last one wins: brace
                // over fasten seat belt, over blocking the exit, over injury, over flames.
                if (koInFlames) {
                    backUpBehavior = new Schemas.PersonBehaviorType();
                    backUpBehavior.Name = "IdleFlamesKO";
                    backUpBehavior.HealthCondition = Schemas.HealthConditionType.Dead;
                }
                if (koNoBrace) {
                    backUpBehavior = new Schemas.PersonBehaviorType();
                    backUpBehavior.Name = "IdleInjuredCrew";
                    backUpBehavior.HealthCondition = Schemas.HealthConditionType.Dead;
                }
                if (currentLeafBehavior.Name == "Wait" && unusableExits.Contains(mainBehavior.target)) {
                    backUpBehavior = new Schemas.PersonBehaviorType();
                    backUpBehavior.Name = "ReachAndBlockExit";
                    backUpBehavior.Target = mainBehavior.target;
                }
                if (mainBehavior.behaviorName.Contains("InFlight")) {
                    if (warnedToFasten && !hasSeatBeltFastened && !mainBehavior.behaviorName.Contains("FastenSeatBelt")) {
                        backUpBehavior = new Schemas.PersonBehaviorType();
                        backUpBehavior.Name = "InFlight_FastenSeatBelt";
                    }
                    if (warnedToBrace && !isBracing && !mainBehavior.behaviorName.Contains("PrepareForImpact")) {
                        backUpBehavior = new Schemas.PersonBehaviorType();
                        backUpBehavior.Name = "InFlight_PrepareForImpact";
                    }
                }
            }
            // SetTrackBehavior runs only when some condition matched. The outer guard stops
            // re-triggering once a knockout or injured idle behavior is running.
            if (backUpBehavior != null) {
                SetTrackBehavior(backUpBehavior);
            }

        }

    }

    public void AssignInitialPosition(PlaceholderPosition initialPlaceholderPosition) {
        this.initialPlaceholderPosition = initialPlaceholderPosition;
    }

}
