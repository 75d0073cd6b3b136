/*
 * Moves a passenger sideways onto a seat on the `target` side through an Animator step, then hands
 * control back. Update first waits for a non-full-width aisle. From it, Update picks the seat, the
 * animation name and, for a user passenger, a start pose. Once that seat is free, Update assigns
 * it and starts StartStep. StartStep walks a user passenger into the start pose, waits for Idle,
 * sets the animator parameters and trigger, then waits for the step state. While the step state
 * plays, Update blends the local pose back to zero; once it ends and no transition runs, the
 * behaviour completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StepOnSeatBlockBehavior : MelmevelBehavior 
{
	private bool completeAfterMoving;
	private Passenger passenger;
	private Animator myAnimator;
	private Seat destinationSeat;
	private Vector3 targetStartPosition;
	private Quaternion targetStartRotation;
	private string animationName;
	private UserControls myUserControls;
	private Transform myTransform;

	private Aisle myAisle;

	private Vector3 startPos;
	private Quaternion startRot;
	private bool isStartingToMove;

	void Start()
	{
		completed = false;
		completeAfterMoving = false;

		passenger = GetComponent<Passenger>();
		myTransform = GetComponent<Transform>();

		if (passenger is UserPassenger)
		{
			myUserControls = GetComponent<UserControls>();
			if (myUserControls.enabled)
			{
				myUserControls.DisableInteraction(false);
			}
		}

		myAnimator = GetComponent<Animator>();
		myAnimator.enabled = true;
	
	}

	void Update () 
	{

		if (destinationSeat == null)
		{
			// Only the first aisle that is not full width is used; if there is none,
			// destinationSeat stays null and the search is retried next frame.
			myAisle = passenger.currentAisles.Find(x => x.aislePosition != Aisle.AislePosition.FullWidth);
			if (myAisle){

				destinationSeat = passenger.GetSeatOnAisleOnSide(target, myAisle.aislePosition);

				//Faced towards the front
				if ((passenger.IsFacedTowardsFront()))
				{
					animationName = "StepOn"+target+"SeatBlockFrontFacing";
					if (passenger is UserPassenger) 
					{
						targetStartPosition = new Vector3(myAisle.GetComponent<Transform>().position.x, myTransform.position.y, destinationSeat.gameObject.GetComponent<Transform>().position.z);
						targetStartRotation = Quaternion.identity;
					}
				}
				//Faced towards the back
				else
				{
					animationName = "StepOn"+target+"SeatBlockBackFacing";
					if (passenger is UserPassenger) 
					{
						targetStartPosition = new Vector3(myAisle.GetComponent<Transform>().position.x, myTransform.position.y, destinationSeat.gameObject.GetComponent<Transform>().position.z+0.5f);
						targetStartRotation = Quaternion.Euler(0, 180, 0);
					}
				}
			}
			// The method returns even after a seat is found, so the seat is first acted on in the
			// next frame.
			return;
		}

		AnimatorStateInfo currentStateInfo = myAnimator.GetCurrentAnimatorStateInfo(0);
		//Move avatar to default localposition after step over seat block
		if (currentStateInfo.IsName(animationName)) 
		{
			// normalizedTime rises from 0 to 1 over the clip, so the offset captured when the step
			// began shrinks to zero; at 0.5 it is halfway, and Lerp clamps values past 1.
			transform.localPosition = Vector3.Lerp(startPos, Vector3.zero, myAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime);
			transform.localRotation = Quaternion.Lerp(startRot, Quaternion.identity, myAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime);
			return;
		}

		// isStartingToMove stays true while StartStep runs, which keeps this branch from assigning
		// the seat again or starting a second coroutine.
		if (!isStartingToMove && !myAnimator.IsInTransition(0))
		{
			if (completeAfterMoving)
			{
				if (passenger is UserPassenger) 
				{
					if (myUserControls.enabled) 
					{
						myTransform.position = destinationSeat.gameObject.transform.position;
						myTransform.rotation = new Quaternion(0, 0, 0, 0);
						myUserControls.EnableInteraction();
					}
				}
				completed = true;
			}
			else
			{
				// If the seat is taken, nothing happens and the check repeats every frame.
				if (destinationSeat.free) 
				{
					passenger.AssignSeat(destinationSeat);
					// This local pose is the start point of the blend done while the step
					// animation plays.
					startPos = transform.localPosition;
					startRot = transform.localRotation;
					StartCoroutine(StartStep());
				}
			}	

		}
	}

	IEnumerator StartStep()
	{
		isStartingToMove = true;

		if (passenger is UserPassenger)
		{
			float t = 0;
			Vector3 startPosition = myTransform.position;
			Quaternion startRotation = myTransform.rotation;
			float s;
			// The loop runs until the passenger is within 0.1 units and 5 degrees of the start
			// pose; s reaches 1 when t hits 0.5 s, and after that the pose holds at the target.
			while ((Vector3.Distance(myTransform.position, targetStartPosition) > 0.1f || Quaternion.Angle(myTransform.rotation, targetStartRotation) > 5))			{
				s = Mathf.SmoothStep(0, 1, t/0.5f);
				myTransform.position = Vector3.Lerp(startPosition, targetStartPosition, s);
				myTransform.rotation = Quaternion.Lerp(startRotation, targetStartRotation, s);
				t+=Time.deltaTime;
				yield return null;
			}
		}
		
		// The Animator is polled every 0.5 s rather than every frame.
		while (!(myAnimator.GetCurrentAnimatorStateInfo(0).IsName("Locomotion.Idle")))
			yield return new WaitForSeconds(0.5f);

		if (passenger.IsFacedTowardsFront()) 
			myAnimator.SetBool("Backwards", false);
		else 
			myAnimator.SetBool("Backwards", true);

		myAnimator.SetBool("OnSeatBlock", true);

		myAnimator.SetTrigger("SideStep" + target);

		// The coroutine waits until the triggered step state is actually playing, so Update's
		// blend branch is active before completion becomes possible.
		while (!(myAnimator.GetCurrentAnimatorStateInfo(0).IsName(animationName)))
			yield return new WaitForSeconds(0.5f);

		isStartingToMove = false;
		// From here on, the first frame outside the step state with no transition completes the
		// behaviour.
		completeAfterMoving = true;

	}

	public override void SafelyDestroy ()
	{
		// If interrupted, the user's controls come back, and the passenger is placed on the
		// assigned seat unless that seat's row is 0.
		if (!completed)
		{
			if (passenger is UserPassenger) 
			{
				if (myUserControls.enabled) 
				{
					myUserControls.EnableInteraction();
				}
			}
			if ((passenger.currentSeat != null) && (passenger.currentSeat.row != 0))
				transform.position = passenger.currentSeat.gameObject.transform.position;
		}
		base.SafelyDestroy();
	}




}
