using UnityEngine;
using UnityEngine.AI;

//This script is used to emulate an unconscious crew member. It lerps the person
//back towards their seated position before leaving them inert
public class IdleInjuredCrewBehavior : MelmevelBehavior {

	Animator myAnimator;
    MelmevelLocomotion locomotion;
    Transform user;
    float timeFromStart;
    Person person;
	Vector3 startPosition;
	Quaternion startRotation;
	LODGroup myLODGroup;
	Transform myTransform;
	bool isChild;

	Seat currentSeat;

	NavMeshObstacle myNavMeshObstacle;
	Collider myCollider;

	void Start () {

		myTransform = GetComponent<Transform>();
		myAnimator = GetComponent<Animator>();
		myAnimator.enabled = true;
		locomotion = new MelmevelLocomotion(myAnimator);
		person = GetComponent<Person>();
		isChild = false;
		user = GameObject.FindGameObjectWithTag("Player").transform;
		timeFromStart = 0f;
		startPosition = myTransform.localPosition;
		startRotation = myTransform.localRotation;	
		currentSeat = person.GetCurrentSeat();	
		myLODGroup = GetComponent<LODGroup>();

		myNavMeshObstacle = GetComponent<NavMeshObstacle>();
		myCollider = GetComponent<Collider>();

	}

	//Update will check the time from start, and if the time is over a second, die by disabling the animator, nav and colliders
	//If the time hasn't expired then it will lerp the person back to the seated state
    void Update() {

		// After about one second the person becomes inert: no LOD switching, animation, navmesh
		// blocking or collisions.
		if(timeFromStart > 1f) {
			// Deactivate LOD controller
			myLODGroup.enabled = false;
			// Disable animations
			myAnimator.enabled = false;

			// Disable interactions
            myNavMeshObstacle.enabled = false;
			myCollider.enabled = false;

		}
		else {

			myAnimator.SetBool("Brace", false);
			myAnimator.SetInteger("IdleVariant", 0);
			timeFromStart += Time.deltaTime;
			
			locomotion.Do(0f, 0f);

//Depending on seat and current positions they get a lerped update
			if(currentSeat != null && currentSeat.row != 0) {
				// isChild is never set true here, so the raised child offset is not reached.
				if(person.isSeated && isChild) {
					myTransform.localPosition = Vector3.Lerp(startPosition, new Vector3(0f, 0.1f, 0f), timeFromStart);
				}
				else {
					myTransform.localPosition = Vector3.Lerp(startPosition, Vector3.zero, timeFromStart);
				}
				myTransform.localRotation = Quaternion.Lerp(startRotation, Quaternion.identity, timeFromStart);	
			}
	
		}
    }


	public override void SafelyDestroy() {
		// Parameters can only be written while the animator is enabled, which is false once inert.
		if(myAnimator.enabled) {
            myAnimator.SetInteger("IdleVariant", 0);
        }

		base.SafelyDestroy();
	}
}
