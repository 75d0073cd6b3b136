/*
 * Puts a person into the brace position. Until the animator's base layer has been seen in
 * KeepBracePosition, each frame without a transition computes a brace distance and sets
 * BraceDistance and Brace on the animator. After that state has been seen, the next frame without
 * a transition marks the person as bracing and completes the behavior.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BraceBehavior : MelmevelBehavior {

    private bool                            completeAfterMoving = false;
    private Animator                        myAnimator;
    private string                          animationName;
    private Person myPerson;

    private void Start() {
        completed = false;
        completeAfterMoving = false;
        myAnimator = ((Animator)GetComponent("Animator"));
        myAnimator.enabled = true;
        myPerson = GetComponent<Person>();
        
        animationName = "KeepBracePosition";
    }

    private void Update() {
        if(myAnimator.GetCurrentAnimatorStateInfo(0).IsName(animationName)) {
            //We are entering the brace position, so we can complete this behavior
            completeAfterMoving = true;
        }
        if(!myAnimator.IsInTransition(0)) {
            // If not in transition, set the Brace parameter in the animator controller
            if(completeAfterMoving) {
                myPerson.isBracing = true;
                completed = true;
            }
            else
            {
                // The default of 0.5 is kept when the ray finds nothing usable. Crew members
                // always use 0.
                float braceDistance = 0.5f;

                if(myPerson is CrewMember) {
                    braceDistance = 0;
                }
                else
                {
                    // The parent-relative offset is cleared before measuring, so the head position
                    // used for the ray comes from the person's base place.
                    transform.localPosition = Vector3.zero;
                    Transform center = transform.Find("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 Head");
                    if(center) {
                        RaycastHit hit;
                        // The ray runs from the head along world +Z, only against the BraceTarget
                        // layer, for up to 10 m. Hits at 5 m or more are ignored. Example: a hit
                        // at 0.8 gives 0.65 for the user's passenger and 0.78 for others. With no
                        // hit, the result is 0.35 or 0.48.
                        int layerMask = 1 << LayerMask.NameToLayer("BraceTarget");
                        if(Physics.Raycast(center.position, Vector3.forward, out hit, 10f, layerMask) && hit.distance <5f) {
                            braceDistance = hit.distance;
                        }
                    }
                    if(myPerson is UserPassenger) { //userpassenger is bigger so has a smaller distance to the chair
                        braceDistance -= 0.15f;
                    }
                    else {
                        braceDistance -= 0.02f;
                    }
                }

                myAnimator.SetFloat("BraceDistance", braceDistance);
                myAnimator.SetBool("Brace",true);
            }
        }
    }

    public override void SafelyDestroy() {
        myPerson.isBracing = true;
        base.SafelyDestroy();
    }
}
