/*
 * Moves a passenger under their overhead bin, turns them to face it and plays the take-luggage
 * animation. Partway through, it opens the bin door and swaps the shelf luggage for the hand-held
 * copy. Start finds the seat under the passenger's luggage, sphere-casts upward from it to locate
 * the bin, picks the shelf luggage object by simulation type and disables interaction for the user
 * passenger. Update first slides the passenger for 0.6 seconds toward the aisle's x. It then
 * drives the door from the animation's normalized time. Once the animator leaves the state, it
 * sets hasLuggage and hadLuggage, re-enables interaction and completes.
 */
using UnityEngine;
using System;

public class TakeLuggageBehavior : MelmevelBehavior {

    private bool completeAfterMoving;
    private Passenger myPassenger;
    private Animator myAnimator;
    private string animationName;
    private GameObject luggage;
    private GameObject luggageOnShelf;
    private UserControls myUserControls;
    private Transform overheadBinDoor;

    private Vector3 targetPos;
    private Vector3 startPos;
    private float time;
    private Seat underLuggageSeat;
    /// <summary>
    /// Set once the animator is seen in the take-luggage state, so completion waits for the
    /// animation to actually play rather than only for the trigger.
    /// </summary>
    private bool animationStarted;

    void Start() {
        completed = false;
        completeAfterMoving = false;
        myPassenger = GetComponent<Passenger>();

        if (myPassenger as UserPassenger) {
            myUserControls = GetComponent<UserControls>();
            myUserControls.DisableInteraction(false);
        }
        myAnimator = GetComponent<Animator>();
        myAnimator.enabled = true;

        animationName = "TakeLuggage";

        luggage = transform.Find("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/LuggageHorizontal").gameObject;

        underLuggageSeat = SimulationManager.simulationManagerInstance.airplane.FindSeatUnderLuggage(myPassenger.initialSeat);

        RaycastHit[] hits;
        // Casts a 0.2-radius sphere straight up for 5 units; if several bin objects are hit, the
        // last one in the array wins.
        hits = Physics.SphereCastAll(underLuggageSeat.gameObject.transform.position, 0.2f, Vector3.up, 5.0f);

        for (int i = 0; i < hits.Length; i++) {
            RaycastHit hit = hits[i];
            if (hit.transform.name.Contains("OverheadBin") || hit.transform.name.Contains("OverHeadBin")) {
                overheadBinDoor = hit.transform;
            }
        }

        // For SimulationManagerForMG, and for non-user passengers under simulation types not
        // listed below, luggageOnShelf stays null; no shelf copy is hidden and targetPos keeps the
        // passenger's own z.
        if (!(SimulationManager.simulationManagerInstance is SimulationManagerForMG)) {
            if (myPassenger as UserPassenger) {
                luggageOnShelf = GameObject.Find("LuggageOnShelf");
            }
            else if (SimulationManager.simulationManagerInstance is SMFor777Incursion) {
                luggageOnShelf = overheadBinDoor.GetChild(0).gameObject;
            }
            else if (SimulationManager.simulationManagerInstance is SMForERJ145AbortedTakeOff) {
                // Builds the shelf object's name by replacing OverheadBin with
                // LuggageOnShelfPassenger in the bin's name, then looks it up among the bin's
                // siblings.
                luggageOnShelf = overheadBinDoor.parent.Find(overheadBinDoor.name.Replace("OverheadBin", "LuggageOnShelfPassenger")).gameObject;
            }
        }

        // Zero means no target yet; Update retries computing it on each frame while time is below
        // 0.6.
        targetPos = Vector3.zero;
        startPos = transform.position;
        animationStarted = false;

        time = 0.0f;

    }

    void Update() {
        if (time < 0.6f) {
            time += Time.deltaTime;

            if (targetPos == Vector3.zero) {
                // Only an aisle that is not FullWidth supplies the target x; if none is found,
                // targetPos stays zero and the passenger does not move during this phase.
                if (myPassenger.currentAisles.Find(x => x.aislePosition != Aisle.AislePosition.FullWidth)) {
                    if (luggageOnShelf) {
                        targetPos = new Vector3(myPassenger.currentAisles.Find(x => x.aislePosition != Aisle.AislePosition.FullWidth).transform.position.x, transform.position.y, luggageOnShelf.transform.position.z);
                    }
                    else {
                        targetPos = new Vector3(myPassenger.currentAisles.Find(x => x.aislePosition != Aisle.AislePosition.FullWidth).transform.position.x, transform.position.y, transform.position.z);
                    }
                }
            }
            else {
                // Interpolates from the fixed start by time/0.6; for example, at time 0.3 the
                // passenger is halfway. Lerp clamps the factor, so the frame that pushes time past
                // 0.6 lands exactly on targetPos.
                transform.position = Vector3.Lerp(startPos, targetPos, time / 0.6f);
            }
        }
        else {
            if (myAnimator.GetCurrentAnimatorStateInfo(0).IsName(animationName)) {
                animationStarted = true;
                float currentState = myAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                // The door opens while normalized time runs from 0.4 to 0.6, with (currentState -
                // 0.4) / 0.2 going from 0 to 1. For example, 0.5 gives 0.5, which is 40 degrees in
                // the 0-to-80 case. A value of exactly 0.6 matches neither branch.
                if (currentState > 0.4f) {
                    if (currentState < 0.6f) {
                        if (SimulationManager.simulationManagerInstance is SMForA320UnplannedDitchingEG6bis) {
                            overheadBinDoor.localRotation = Quaternion.Euler(0, Mathf.Lerp(0, 80, (currentState - 0.4f) / 0.2f), -180);
                        }
                        else if (SimulationManager.simulationManagerInstance is SMForA320Survivor) {
                            overheadBinDoor.localRotation = Quaternion.Euler(0, Mathf.Lerp(0, -80, (currentState - 0.4f) / 0.2f), 0);
                        }
                        else if (SimulationManager.simulationManagerInstance is SMFor777OverrunEG5) {
                            overheadBinDoor.localRotation = Quaternion.Euler(Mathf.Lerp(270, 305, (currentState - 0.4f) / 0.2f), 90, 180);
                        }
                        else if ((SimulationManager.simulationManagerInstance is SMForERJ145AbortedTakeOff) || (SimulationManager.simulationManagerInstance is SMForERJ145CabinSmoke)) {
                            overheadBinDoor.localRotation = Quaternion.Euler(0, Mathf.Lerp(0, 110, (currentState - 0.4f) / 0.2f), 0);
                        }
                        else if (overheadBinDoor.name.Contains("OverHeadBin_L ") || overheadBinDoor.name.Contains("OverHeadBin_RC ")) {
                            overheadBinDoor.localRotation = Quaternion.Euler(Mathf.Lerp(270, 315, (currentState - 0.4f) / 0.2f), 90, 180);
                        }
                        else if (overheadBinDoor.name.Contains("OverHeadBin_LC ") || overheadBinDoor.name.Contains("OverHeadBin_R ")) {
                            overheadBinDoor.localRotation = Quaternion.Euler(Mathf.Lerp(270, 225, (currentState - 0.4f) / 0.2f), 90, 180);
                        }
                    }
                    else if (currentState > 0.6f) {
                        // Past 0.6 the shelf copy is hidden and the hand copy shown; this repeats
                        // every frame until the state ends.
                        if (luggageOnShelf) {
                            luggageOnShelf.SetActive(false);
                        }
                        luggage.SetActive(true);
                    }
                }
                completeAfterMoving = true;
            }
            else if (!myAnimator.IsInTransition(0)) {
                // Waits out TurnOnSpot and any transition. Before the animation has played, it
                // keeps turning via RotateAndTakeLuggage; afterwards, it completes.
                if (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName("TurnOnSpot")) {
                    if (completeAfterMoving && animationStarted) {
                        myPassenger.hasLuggage = true;
                        myPassenger.hadLuggage = true;

                        if (myPassenger as UserPassenger) {
                            myUserControls.EnableInteraction();
                        }

                        completed = true;
                    }
                    else {
                        RotateAndTakeLuggage();
                    }
                }
            }
        }
    }

    public override void SafelyDestroy() {
        // The completion path already re-enables interaction, so this runs only when the behavior
        // is destroyed early.
        if (!completed && (myPassenger as UserPassenger)) {
            myUserControls.EnableInteraction();
        }
        base.SafelyDestroy();
    }

    void RotateAndTakeLuggage() {
        Quaternion i;
        // The target heading is the seat's rotation turned a quarter turn, with the sign chosen by
        // whether the seat lies at greater or smaller x than the passenger.
        if (underLuggageSeat.gameObject.transform.position.x > transform.position.x) {
            i = Quaternion.Euler(0, 90, 0);
        }
        else {
            i = Quaternion.Euler(0, -90, 0);
        }
        float angle = Utils.FloorAngle(transform.rotation, i * underLuggageSeat.gameObject.transform.rotation);
        if (angle > 5.0f || angle < -5.0f) {
            myAnimator.SetFloat("Direction", 0);
            // Turns by angle * 2.2 * deltaTime per frame, so the step shrinks with the error; for
            // example, 30 degrees at 60 fps turns 1.1 degrees. Within 5 degrees the trigger fires.
            transform.Rotate(new Vector3(0, angle * 2.2f * Time.deltaTime, 0));
        }
        else {
            myAnimator.SetFloat("Direction", 0);
            myAnimator.SetTrigger(animationName);
            completeAfterMoving = true;
        }
    }
}
