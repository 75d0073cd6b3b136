/*
 * Turns a person toward the nearest free raft seat of the slide named by target, snaps them onto
 * it and plays the seating animation. It completes once the animator has left that state. Start
 * finds the seat and disables interaction for the user passenger. Update acts only when the
 * animator is outside the seating and TurnOnSpot states and not transitioning, and it calls
 * RotateAndSeat until the trigger has fired. Interaction is restored on completion, or in
 * SafelyDestroy if the behavior ends early.
 */
using UnityEngine;

public class TrySeatingOnRaftBehavior : MelmevelBehavior {
    private bool completeAfterMoving;
    private Slide mySlide;
    private RaftSeat mySeat;
    private Animator myAnimator;
    private Person myPerson;
    private string animationName;
    private UserControls myUserControls;

    void Start() {
        completed = false;
        completeAfterMoving = false;
        mySlide = GameObject.Find(target).GetComponent<Slide>();
        mySeat = mySlide.GetCloserFreeSeat(transform.position);
        myAnimator = GetComponent<Animator>();
        myAnimator.enabled = true;
        myPerson = GetComponent<Person>();

        if (myPerson as UserPassenger) {
            myUserControls = GetComponent<UserControls>();
            myUserControls.DisableInteraction(false);
        }

        animationName = "TrySeatingOnRaft";
    }

    void Update() {
        AnimatorStateInfo animatorState = myAnimator.GetCurrentAnimatorStateInfo(0);
        if (!animatorState.IsName(animationName)) {
            if (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName("TurnOnSpot") && !myAnimator.IsInTransition(0)) {
                if (completeAfterMoving) {
                    if (myPerson as UserPassenger) {
                        myUserControls.EnableInteraction();
                    }
                    completed = true;
                }
                else {
                    RotateAndSeat();
                }
            }
        }
    }

    void RotateAndSeat() {
        if (mySeat != null) {
            float angle = Utils.FloorAngle(transform.rotation, mySeat.myGameObject.transform.rotation);
            // Beyond 40 degrees the animator's Direction parameter drives the turn. Between 5 and
            // 40 degrees the remaining angle is applied in one step. Within 5 degrees the person
            // is moved onto the seat and the trigger fires.
            if (angle > 40.0f || angle < -40.0f) {
                myAnimator.SetFloat("Direction", angle);
            }
            else if (angle > 5.0f || angle < -5.0f) {
                myAnimator.SetFloat("Direction", 0);
                transform.Rotate(new Vector3(0, angle, 0));
            }
            else {
                transform.position = mySeat.myGameObject.transform.position;
                myAnimator.SetFloat("Direction", 0);
                myAnimator.SetTrigger(animationName);
                completeAfterMoving = true;
            }
        }
        else {
            // With no free seat, the seating animation plays in place.
            myAnimator.SetFloat("Direction", 0);
            myAnimator.SetTrigger(animationName);
            completeAfterMoving = true;
        }
    }
    public override void SafelyDestroy() {
        if (!completed && (myPerson as UserPassenger)) {
            myUserControls.EnableInteraction();
        }
        base.SafelyDestroy();
    }
}
