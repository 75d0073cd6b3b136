/*
 * Turns a crew member over one second toward the target object's rotation offset by 187 degrees,
 * then holds the StandBack animator flag while the player is within noAnimDistance, freezing the
 * animator beyond it. Start widens the obstacle to 0.6 and the capsule to 0.75, saving the capsule
 * radius first. The boolean condition or SafelyDestroy clears the flag and restores the radii.
 */
using UnityEngine;
using UnityEngine.AI;







public class StandBackBehavior : MelmevelBehavior {

	
	Animator animator;
    MelmevelLocomotion locomotion;
    Transform user;
    float timeFromStart;
    NavMeshObstacle obstacle;
    CapsuleCollider capsule;
	Quaternion initialRotation;
	Quaternion targetRotation;



    float originalCapsuleRadius;
	void Start () {
		completed = false;
		animator = GetComponent<Animator>();
		animator.enabled = true;
		locomotion = new MelmevelLocomotion(animator);
		user = GameObject.FindGameObjectWithTag("Player").transform;
		timeFromStart = 0f;
		obstacle = GetComponent<NavMeshObstacle>();
		obstacle.radius = 0.6f;
		capsule = GetComponent<CapsuleCollider>();
		originalCapsuleRadius = capsule.radius;
		capsule.radius = 0.75f;

		initialRotation = transform.rotation;
		targetRotation = GameObject.Find(target).transform.rotation;
        targetRotation = Quaternion.AngleAxis(187f,Vector3.up) * targetRotation;
		
	}
    void Update() {

        // When the condition holds, the flag is cleared, the obstacle is narrowed to 0.2, the
        // capsule is restored and completed is raised.
        if(booleanConditionType != null && BooleanCondition.Evaluate(booleanConditionType, GetComponent<Person>(), target)) {
            animator.enabled = true;
            animator.SetBool("StandBack", false);
            obstacle.radius = 0.2f;
            capsule.radius = originalCapsuleRadius;
            completed = true;
        }

		if(timeFromStart > 1f) {
		    float playerDistance = Utils.FloorDistance(user.transform.position, transform.position);
			if(playerDistance > SimulationManager.simulationManagerInstance.noAnimDistance && !animator.IsInTransition(0)) {
		       animator.enabled = false;
		    }
		    else {
		       animator.enabled = true;
		       // The flag is set only on frames where the animator is enabled; the freezing branch
		       // leaves it untouched.
		       if(!animator.GetBool("StandBack")) {
				animator.SetBool("StandBack", true);
			    }
		    }
			
		}
		else {
			timeFromStart += Time.deltaTime;
			locomotion.Do(0f, 0f);
			// Quaternion.Lerp clamps t, so at 0.25 s the turn is a quarter done and it stops
			// changing once timeFromStart passes 1.
			transform.rotation = Quaternion.Lerp(initialRotation, targetRotation, timeFromStart);

			
		}
    }

	public override void SafelyDestroy() {
        animator.enabled = true;
		animator.SetBool("StandBack", false);
		obstacle.radius = 0.2f;
		capsule.radius = originalCapsuleRadius;
        base.SafelyDestroy();
	}
}
