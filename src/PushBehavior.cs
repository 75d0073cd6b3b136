/*
 * Plays a push animation once and then completes. Start picks the animator state and trigger from
 * the Seated and OnSeatBlock flags; for seated or seat-block passengers the trigger name includes
 * target. Start also loads a wrong-behavior clip. Update fires the trigger on the first frame the
 * animator is outside the push state and not transitioning. It plays the clip one second late once
 * the state or a transition is seen, and marks completed when the animator is next back out of the
 * state. While the passenger carries luggage, OnAnimatorIK pins the right hand to a pose captured
 * in Start.
 */
using UnityEngine;

public class PushBehavior : MelmevelBehavior {
    /// <summary>
    /// Set when the trigger fires, so the next frame outside the push state completes instead of
    /// firing the trigger again.
    /// </summary>
    private bool completeAfterMoving;
    private Passenger myPassenger;
    private Animator myAnimator;
    private AudioSource myAudioSource;
    private bool hasClipToPlay;
    private string animationName;
    private string triggerName;

    private Vector3 originalHandPosition;
    private Quaternion originalHandRotation;
    void Start() {
        completed = false;
        completeAfterMoving = false;
        myPassenger = GetComponent<Passenger>();
        myAnimator = GetComponent<Animator>();
        myAnimator.enabled = true;

        if (myAnimator.GetBool("Seated")) {
            animationName = "PushSeated";
            triggerName = "Push" + target;
        }
        else if (myAnimator.GetBool("OnSeatBlock")) {
            animationName = "PushOnSeatBlock";
            triggerName = "Push" + target;
        }
        else {
            animationName = "PushOnAisle";
            triggerName = "PushForward";
        }

        if (myPassenger.hasLuggage) {
            Transform hand = transform.Find("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand");
            originalHandPosition = hand.position;
            if (myPassenger.IsFacedTowardsFront()) {
                // The captured hand rotation is turned 90 degrees about z, with the sign chosen by
                // which way the passenger faces.
                originalHandRotation = Quaternion.Euler(0, 0, 90) * hand.rotation;
            }
            else {
                originalHandRotation = Quaternion.Euler(0, 0, -90) * hand.rotation;
            }
        }
        myAudioSource = GetComponent<AudioSource>();
        myAudioSource.loop = false;
        myAudioSource.clip = Resources.Load<AudioClip>("Sounds/Passengers/WrongBehavior");
        hasClipToPlay = false;
    }

    void Update() {
        if (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName(animationName) && !myAnimator.IsInTransition(0)) {
            if (completeAfterMoving) {
                completed = true;
            }
            else {
                myAnimator.SetTrigger(triggerName);
                hasClipToPlay = true;
                completeAfterMoving = true;
            }
        }
        else if (hasClipToPlay) {
            hasClipToPlay = false;
            // Reached on the first frame after the trigger when the animator is in the push state
            // or transitioning; clearing hasClipToPlay makes the delayed play happen only once.
            myAudioSource.PlayDelayed(1.0f);
        }
    }

    void OnAnimatorIK() {
        if (myPassenger.hasLuggage) {
            myAnimator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1);
            myAnimator.SetIKRotationWeight(AvatarIKGoal.RightHand, 1);
            myAnimator.SetIKPosition(AvatarIKGoal.RightHand, originalHandPosition);
            myAnimator.SetIKRotation(AvatarIKGoal.RightHand, originalHandRotation);
        }
    }
}
