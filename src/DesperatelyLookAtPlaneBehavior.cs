using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Turns toward the plane, plays the Desperate state and completes, or gives up after 7 s.
/// </summary>
public class DesperatelyLookAtPlaneBehavior : MelmevelBehavior {

    private bool   completeAfterMoving = false;
    public  Transform plane;
    private Animator                        myAnimator;
    private Person myPerson;
    private string                          animationName;
    private UserControls myUserControls;
    private float timeElapsed;

    private void Start() {
        completed = false;
        completeAfterMoving = false;
        plane = GameObject.Find("PlaneAndPlaceholders").GetComponent<Transform>();

        myAnimator = ((Animator)GetComponent("Animator"));
        myAnimator.enabled = true;
        myPerson = GetComponent<Person>();
        
        animationName = "Desperate";

        myPerson.chosenExit = target;
        // Clearing the aisles ties the person to the target exit for the rest of this behavior.
        myPerson.currentAisles.Clear();

        timeElapsed = 0f;
    }

    private void Update() {
        var state = myAnimator.GetCurrentAnimatorStateInfo(0);
        if(!state.IsName(animationName)) {
            // Steps are taken only when no turn or transition is playing, so the Direction change
            // is not cut off.
            if(!myAnimator.GetCurrentAnimatorStateInfo(0).IsName("TurnOnSpot") && !myAnimator.IsInTransition(0)) {
                if(completeAfterMoving) {
                    completed = true;
                }else {
                    RotateAndCry();
                }

            }
        }
        
        timeElapsed += Time.deltaTime;
        if(timeElapsed > 7f) { // Accounting for EG failed conditions and such - otherwise, it just looks people still in the plane complaining
            myAnimator.SetFloat("Direction", 0f);
            myAnimator.SetBool(animationName,true);
            completed = true;
        }
    }

    private void RotateAndCry () {
        // The signed angle about the up axis is negative when the plane lies to the left, so the
        // turn goes toward whichever side the plane is on.
        float angle = Vector3.SignedAngle(transform.forward,(plane.position-transform.position), Vector3.up);
        // Over 40° the animated turn on the spot is used; 5 to 40° snaps the rotation; within 5°
        // the Desperate state starts.
        if(angle>40 || angle <-40){
            myAnimator.SetFloat("Direction", angle);
        } else if(angle>5 || angle<-5) {
            myAnimator.SetFloat("Direction", 0f);
            transform.Rotate(new Vector3(0,angle,0));
        } else {
            myAnimator.SetFloat("Direction", 0f);
            myAnimator.SetBool(animationName,true);
            completeAfterMoving = true;
        }
    }
}
