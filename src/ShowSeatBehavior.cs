/*
 * Has a crew member point while looking at the user. Start narrows the obstacle and capsule radii
 * and sets lookAtUser on the Person, and for the first second Update keeps the Point_Still state
 * playing. After that the animator is only switched on or off by the player's floor distance
 * against noAnimDistance. SafelyDestroy restores the capsule radius and clears lookAtUser.
 */
using UnityEngine;
using UnityEngine.AI;

public class ShowSeatBehavior : MelmevelBehavior {

	Animator animator;
    MelmevelLocomotion locomotion;
    Transform user;
    float timeFromStart;
    NavMeshObstacle obstacle;
    CapsuleCollider capsule;
    AudioClip myAudioClip;

    float originalCapsuleRadius;

    Person myPerson;
	void Start () {
		completed = false;
		animator = GetComponent<Animator>();
		animator.enabled = true;
		locomotion = new MelmevelLocomotion(animator);
		user = GameObject.FindGameObjectWithTag("Player").transform;
		timeFromStart = 0f;
		obstacle = GetComponent<NavMeshObstacle>();
		obstacle.radius = 0.2f;
		capsule = GetComponent<CapsuleCollider>();
		originalCapsuleRadius = capsule.radius;
		// originalCapsuleRadius is saved before shrinking so that SafelyDestroy can restore it.
		capsule.radius = 0.25f;

        myPerson = GetComponent<Person>();
        myPerson.lookAtUser = true;

		
	}
    void Update() {

		
		float playerDistance = Utils.FloorDistance(user.transform.position, transform.position);
		if(timeFromStart > 1f) {
		    if(playerDistance > SimulationManager.simulationManagerInstance.noAnimDistance && !animator.IsInTransition(0)) {
		       animator.enabled = false;
		    }
		    else {
		       animator.enabled = true;
		    }
		}
		else {
			timeFromStart += Time.deltaTime;
			locomotion.Do(0f, 0f);
			// Checking the current state first avoids restarting Point_Still on every frame of the
			// first second.
			if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Point_Still")) {
				animator.Play("CrewSpecific.Point_Still");
			}
			
		}
    }

	public override void SafelyDestroy() {
        animator.enabled = true;
		animator.SetBool("BlockedExit", false);
		obstacle.radius = 0.2f;
		capsule.radius = originalCapsuleRadius;

        myPerson.lookAtUser = false;
        
		base.SafelyDestroy();
	}
}
