/*
 * Makes a person open a floor-level door. On the first frame, Update starts the door opening and
 * enqueues an opening event with true. The person then faces the handle and reaches it with the
 * right hand through OnAnimatorIK until 80 percent of the door animator's current clip length has
 * passed. Next, an opening event with false is enqueued, the door's slide is asked to deploy when
 * allowed, and the behavior completes. The flags isMoving and completeAfterMoving step through
 * these stages in order.
 */
using UnityEngine;
using System.Xml.Serialization;

public class OpenFloorLevelDoorBehavior : MelmevelBehavior
{
	private bool isMoving;
	private bool completeAfterMoving;

	private Vector3 movingStart;
	private Vector3 movingStop;
	private float movingTime;

	private Animator passengerAnimator;
	private Transform doorHandle;

	private Door targetDoor;
	private Slide targetSlide;

	// Use this for initialization
	void Start ()
	{
		completed = false;
		isMoving = false;
		completeAfterMoving = false;

		targetDoor = GameObject.Find (target).GetComponent<Door> ();
		targetSlide = targetDoor.GetComponent<Slide> ();

		doorHandle = targetDoor.handTarget;

		passengerAnimator = GetComponent<Animator> ();
		passengerAnimator.enabled = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (isMoving) {
			movingTime += Time.deltaTime;
			if (doorHandle != null) {
				// The handle is flattened to the person's height, so the body turns only around
				// the vertical axis.
				transform.rotation = Quaternion.LookRotation (new Vector3(doorHandle.position.x, transform.position.y, doorHandle.position.z) - transform.position);
			}
			// Compared in seconds: a 2-second door clip ends the reach after 1.6 seconds.
			if (movingTime > 0.8f * targetDoor.doorAnimator.GetCurrentAnimatorStateInfo (0).length) {
				isMoving = false;
			}
		} else if (completeAfterMoving) {
			completeAfterMoving = false;
			// Runtime write
			SimulationManager.simulationManagerInstance.EnqueueRuntimeEvent(targetDoor.gameObject, "opening", "door", false);

			if (targetSlide != null) {
				// No deploy is requested for a door on the wings when the evacuation is on water.
				if (!targetDoor.isOnWings || !SimulationManager.simulationManagerInstance.evacuationIsOnWater) {
					SimulationManager.simulationManagerInstance.EnqueueRuntimeEvent(targetSlide.gameObject, 
						"waiting to deploy", "slide", true);
					targetSlide.deployingRequested = true;
				}
			}
			completed = true;
		}
		else if (!completed)
		{
			// Runs once, because completeAfterMoving is set in the same step and completed follows
			// it.
			movingTime = 0f;
			targetDoor.StartOpeningFloorLevel ();
			isMoving = true;

			// Runtime write
			SimulationManager.simulationManagerInstance.EnqueueRuntimeEvent(targetDoor.gameObject, "opening", "door", true);
			completeAfterMoving = true;
		}
	}

	void OnAnimatorIK ()
	{
		if (isMoving) {
			passengerAnimator.SetIKPositionWeight (AvatarIKGoal.RightHand, 1f);
			passengerAnimator.SetIKRotationWeight (AvatarIKGoal.RightHand, 1f);
			if (doorHandle != null) {
				passengerAnimator.SetIKPosition (AvatarIKGoal.RightHand, doorHandle.position);
				Quaternion lookDoorSurface = Quaternion.LookRotation (doorHandle.position - transform.position);
				passengerAnimator.SetIKRotation (AvatarIKGoal.RightHand, lookDoorSurface);
			}
		}
	}
}
