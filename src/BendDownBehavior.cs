/*
 * Drives a person into a bent-down walk. Until the animator's base layer reaches the named state,
 * each frame without a transition sets the BentDown parameter and flags the person as bent down;
 * once the state is reached, the behavior is marked completed. For the user's own passenger,
 * interaction is switched off at start and switched back on when the state is reached or the
 * behavior is destroyed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BendDownBehavior : MelmevelBehavior {

    public  bool                            completeAfterMoving = false;
    private Animator                        myAnimator;
    public  string                          animationName;
    private Person myPerson;
    private UserControls myUserControls;

    private void Start() {
        completed = false;
        completeAfterMoving = false;
        myAnimator = ((Animator)GetComponent("Animator"));
        myAnimator.enabled = true;
        myPerson = GetComponent<Person>();

        // This overwrites any inspector value on the public field, so the state checked in Update
        // is always WalkBentDown.
        animationName = "WalkBentDown";
        if(myPerson is UserPassenger) {
            myUserControls = GetComponent<UserControls>();
            if (myUserControls.enabled) {
                myUserControls.DisableInteraction(false);
            }
        }
    }

    private void Update() {
        if(myAnimator.GetCurrentAnimatorStateInfo(0).IsName(animationName)) {
            if(myPerson is UserPassenger) {
                if (myUserControls.enabled) {
                    myUserControls.EnableInteraction();
                }
            }
            completed = true;
        } else
        if(!myAnimator.IsInTransition(0)) {
            myAnimator.SetBool("BentDown",true);
            myPerson.isBentDown = true;
        }
    }

    public override void SafelyDestroy() {
        if(myPerson is UserPassenger) {
            if (myUserControls.enabled) {
                myUserControls.EnableInteraction();
            }
        }
        base.SafelyDestroy();
    }
}
