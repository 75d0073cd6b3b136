using Schemas;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/** This represents a person, e.g. a passenger or a flight attendant.
 */
public class Person : MonoBehaviour {

	/** A queue containing new behavior events to elaborate. */
	public Queue<PersonBehaviorEventType> behaviorEventQueue;

	/** The main melmevel behavior associated to this person. */
	public MelmevelBehavior mainBehavior;

    /** The previous seat where this person was seated on. */
    public Seat prevSeat;

    /** The seat where this person is sitting on. */
    public Seat currentSeat;

	/** The animator of this person (NOTE: we're letting players do with models as they like). */
	protected Animator personAnimator;

	/** The airplane where this person belongs to. */
	public Airplane plane;

	/** True if this person is sitting. */
	public bool isSeated;

	/** True if this person has fasten the seat belt. */
	public bool hasSeatBeltFastened;

	/** True if this person is bracing for crash. */
	public bool isBracing;

	/** True if this person has a life vest. */
	public bool hasLifeVest;

	/** True if this person's life vest has been manually inflated. */
	public bool hasInflatedLiveVest;

	/** True if this person is bent down to preserve oneself during smoke. */
	public bool isBentDown;

	/** The current leaf behavior type to perform. */
	public PersonBehaviorType currentLeafBehavior;

	/** The aisles near this person. */
	public List<Aisle> currentAisles;

	/** The exit this person has chosen to go to. */
	public string chosenExit;

	/** If true this person will turn their head towards the user. */
	public bool lookAtUser;

	/** The look at weight of this person for IK. */
	private float lookAtWeight;

	/** The transform between head and neck of the user. */
	private Transform userHeadTransform;

	/** The default parent used to link passenger gameobjects. */
	private Transform defaultParent;

	/** The transform of the user - this is is the GameObject of "OVRCameraRig", whose parent is "OVRPlayerController",
	 *  which is the parent of "Characters" gameobject, which contains the plane. */
	private Transform userTransform;

	/** The time flowing, before checking collisions. */
	protected float detectCollisionTime;

	/** The animation for the oxygen mask of this person, NOTE: we're letting players do with models as they like - if this is null no mask is needed. */
	public Transform oxygenMask;

    // For MG purpose
    private Transform myMaskPlaceholder;

    // Added for MG purpose
    public Transform myTransform;

	/** The list of unusable exits registered by this person. */
	public List<string> unusableExits;

	/** The amount of time this person has been waitting in front of a door. */
	protected float waitDoorTime;

	/** The maximum time a person is waiting because a door is too heavy to be opened. */
	protected const float maxWaitDoorTime = 1.0f;

	/** True if this person is in smoke. */
	public bool insideSmoke;

	/** True if this person is in flames. */
	public bool insideFlames;

	/** The time spent in smoke by this person. */
	protected float insideSmokeTime;

	/** The time spent in flames by this person. */
	protected float insideFlamesTime;

	/** The maximum time spent in flames by this person. */
	protected const float maxInsideFlamesTime = 2.0f;

	/** This fields represent the following cases for the MG errors. */
	protected bool koInFlames;
	protected bool koInSmoke;
	protected bool koWithoutOxygen;
	protected bool koNoBrace;

	/** A layer mask for fires. */
	protected int fireLayerMask;

	/** The maximum smoke time after which a non-braced person starts being bent down */
	protected const float maxSmokeTimeBeforeBending = 2.0f;

	/** The maximum smoke time after which a non-braced, non-bent down starts fall KO */
	protected const float maxSmokeTimeBeforeKO = 7.0f;

	/** True if this person has been warned to fasten the seat belt. */
	protected bool warnedToFasten;

	/** True if this person has been warned to wear an oxygen mask. */
	protected bool warnedToWearOxygenMask;

	/** True if this person has been warned to brace. */
	protected bool warnedToBrace;

	/** The amount of time in secs after which appears that a person had no oxygen. */
	protected float timeWithoutOxygen;

	/** The maximum amount of time in secs after which a person has no oxygen. */
	protected const float maxTimeWithoutOxygen = 12f;

	/** Called upon building of this object. */
	protected virtual void Awake()
	{
		isSeated = true;
		hasSeatBeltFastened = false;
		hasLifeVest = false;
		hasInflatedLiveVest = false;
		isBracing = false;
		isBentDown = false;
		personAnimator = GetComponent<Animator>();
		currentAisles = new List<Aisle>();
		chosenExit = string.Empty;

		myTransform = GetComponent<Transform>();

		// find the head of the user
		var userPassenger = FindObjectOfType<UserPassenger>();
		if (userPassenger)
		{
			userHeadTransform = userPassenger.transform.Find("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/CameraPlaceHolder").transform;
		}
		else
		{
			var userControls = FindObjectOfType<UserControls>();
			if (userControls)
			{
				userHeadTransform = userControls.transform.Find("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/CameraPlaceHolder").transform;
			}
		}
	    string target2 = "MaskPlaceholder";
		// find the oxygen mask anchor point, if any
		myMaskPlaceholder = Utility.RecursiveSearch(myTransform, target2);

	    defaultParent = GameObject.Find("Characters").transform;

		// Starting at MaxValue makes the first Update pass the interval check, so aisles are
		// collected right away.
		detectCollisionTime = float.MaxValue;

		oxygenMask = null;

		unusableExits = new List<string>();
		waitDoorTime = 0f;

		insideSmokeTime = 0f;
		insideFlamesTime = 0f;

		koInFlames = false;
		koInSmoke = false;
		koNoBrace = false;

		// This is a single-bit mask for the FireActivator layer, used by the raycasts against
		// fire.
		fireLayerMask = 1 << LayerMask.NameToLayer("FireActivator");

		warnedToFasten = false;
		warnedToWearOxygenMask = false;
		warnedToBrace = false;
	}

	/** Called every frame. */
	protected virtual void Update()
	{
		// if no behavior is playing, add an idle behavior
		if (mainBehavior == null)
		{
			// A person without a main behavior always falls back to Idle with an empty target, so
			// currentLeafBehavior is never left null after the first Update.
			mainBehavior = BehaviorManager.behaviorManagerInstance.AddMelmevelBehavior(gameObject, "Idle", null, null, HealthConditionType.Healthy);
			PersonBehaviorType leafBehavior = new PersonBehaviorType();
			leafBehavior.Name = "Idle";
			leafBehavior.Target = string.Empty;
			currentLeafBehavior = leafBehavior;
		}
		else
		{
			if (mainBehavior.completed)
			{
				// A completed behavior is destroyed here, and the Idle fallback above replaces it
				// on a later frame.
				mainBehavior.SafelyDestroy();
			}
		}

		if (!userTransform)
		{
			userTransform = GameObject.FindGameObjectWithTag("Player").transform;
		}

		// update collision detection timer
		detectCollisionTime += Time.deltaTime;

		// if the collision has to be checked, first calculate the distance from the user and increase the interval based on that
		float distanceFromPlayer = Utils.FloorDistance(userTransform.position, myTransform.position);
		// The check interval grows with the log of the distance to the player and never drops
		// below 0.5 s. For a distance of 1 m or less the log is 0 or negative, so the 0.5 s floor
		// applies.
		if (detectCollisionTime > Mathf.Max(0.5f, Mathf.Log(distanceFromPlayer) / SimulationManager.simulationManagerInstance.noAnimDistance))
		{
			// check collisions
			detectCollisionTime = 0f;
			currentAisles = new List<Aisle>();
			// currentAisles is always reset, but it is filled only for people who have no seat and
			// no chosen exit. Seated people or people with a chosen exit end up with an empty
			// list.
			if (currentSeat == null && chosenExit == string.Empty)
			{
				// A 0.2 m sphere 1 m above the feet picks up the Aisle colliders the person stands
				// in; duplicates are skipped.
				Collider[] hitColliders = Physics.OverlapSphere(myTransform.position + new Vector3(0.0f, 1.0f, 0.0f), 0.2f);

				foreach (Collider hitCollider in hitColliders)
				{
					Aisle aisleCollider = hitCollider.GetComponent<Aisle>();
					if (aisleCollider && !currentAisles.Contains(aisleCollider))
					{
						currentAisles.Add(aisleCollider);
					}
				}
			}
		}

		// Anyone who is standing loses the mask reference, so LateUpdate stops attaching it.
		if (!isSeated)
		{
			oxygenMask = null;
		}

		// MG SPECIFIC (for training, accounting for unusableExits is not necessary, since
		//				no button controls them)
		// NOTE: we can keep this also for training, just to keep coherence between the two.
		#region MG SPECIFIC

		if (SimulationManager.simulationManagerInstance is SimulationManagerForMG)
		{
			// wait for door to open
			if (currentLeafBehavior.Name == "Wait")
			{
				// if we are waiting because the door is not openable (check with cast because it may be AtomicValueConditioType too)
				AtomicBooleanConditionType boolType = currentLeafBehavior.BooleanCondition as AtomicBooleanConditionType;
				// Waiting on DoorIsOpenable for more than maxWaitDoorTime, which is 1 s, marks the
				// target exit unusable. The timer resets only at that point.
				if (boolType != null && boolType.Name == AtomicBooleanConditionNameType.DoorIsOpenable)
				{
					// if this exit is not yet marked as unusable
					if (!unusableExits.Contains(mainBehavior.target))
					{
						waitDoorTime += Time.deltaTime;

						if (waitDoorTime > maxWaitDoorTime)
						{
							// mark this exit as unusable
							unusableExits.Add(mainBehavior.target);
							waitDoorTime = 0f;
						}
					}
				}
			}

			// death in flames - KO
			if (insideFlames && chosenExit == string.Empty)
			{
				insideFlamesTime += Time.deltaTime;
				if (insideFlamesTime > maxInsideFlamesTime)
				{
					koInFlames = true;
				}
			}
			else
			{
				// The time is reduced only when a whole frame's worth is left, so it never goes
				// below zero but can leave a small remainder.
				if (insideFlamesTime >= Time.deltaTime)
				{
					insideFlamesTime -= Time.deltaTime;
				}
			}

			// when a passenger is in smoke be bent down
			if (insideSmoke)
			{
				// if a person is moving on the aisle, then the animation for being KO in smoke is activated
				if (currentLeafBehavior.Name == "MoveOnAisle")
				{
					// Smoke time grows only while moving on the aisle in smoke. After more than 7
					// s the person is flagged KO, and standing still in smoke does not count.
					insideSmokeTime += Time.deltaTime;
					if (insideSmokeTime > maxSmokeTimeBeforeKO)
					{
						koInSmoke = true;
					}
				}
			}
			else
			{
				// if you go out, stand up after some time
				if (insideSmokeTime > 0.0f)
				{
					// Outside the smoke the time drains at real-time rate and is clamped to 0;
					// Passenger uses this to straighten people who were bent down.
					insideSmokeTime -= Time.deltaTime;
					if (insideSmokeTime < 0.0f)
					{
						insideSmokeTime = 0f;
					}
				}
			}
		}

		#endregion MG SPECIFIC
	}

	/** Add to our unusable exit list all the ones listened to our chat */
	public void ListenUnusableExits(List<string> listenedUnusableExits)
	{
		// Duplicates are skipped, so sharing the same exits again leaves the list unchanged.
		foreach (string exit in listenedUnusableExits)
		{
			if (!unusableExits.Contains(exit))
			{
				unusableExits.Add(exit);
			}
		}
	}

	/** Forces this person to be KO at the impact. */
	public void ForceKoAtImpact()
	{
		// This only sets the flag; Passenger.Update turns it into the IdleNoBraceKO behavior on a
		// later frame.
		koNoBrace = true;
	}

	/** Assign a new state to this character. */
	public virtual void SetTrackBehavior(PersonBehaviorType personBehavior)
	{
		if (mainBehavior)
		{
			// The previous behavior is destroyed first, so a person has only one main behavior at
			// a time.
			mainBehavior.SafelyDestroy();
		}

		mainBehavior = BehaviorManager.behaviorManagerInstance.AddMelmevelBehavior(gameObject, personBehavior.Name, personBehavior.Target, personBehavior.BooleanCondition, personBehavior.HealthCondition);

		// keep track of current leaf behavior in this person - just one level of depth - we need no more
		currentLeafBehavior = personBehavior;
	}

	/** Checks if the current seat of this character is near the given overwing exit. */
	public bool IsOnSeatNearOverwingExit(string target)
	{
		if (currentSeat == null)
		{
			return false;
		}
		else
		{
			return plane.IsSeatOnOverwingExitBlock(currentSeat, target);
		}
	}

	/** Checks if the current seat of this character is an actual current seat. */
	public bool IsOnSeatBlock()
	{
		return currentSeat != null && currentSeat.gameObject != null;
	}

	/** Checks if the current seat of this character is on the left of the given seat. */
	public bool IsOnLeftSeat()
	{
		// These side checks read currentSeat directly and require the person to be seated.
		return currentSeat.side == SideType.Left;
	}

	/** Checks if the current seat of this character is on the right of the given seat. */
	public bool IsOnRightSeat()
	{
		return currentSeat.side == SideType.Right;
	}

	/** Checks if the current seat of this character is on the central seat of the given block. */
	public bool IsOnCentralSeat()
	{
		return currentSeat.side == SideType.Central;
	}

	/** Checks if the current seat of this character is on the central seat of the given block closer to right. */
	public bool IsOnCentralSeatCloserToRight()
	{
		return currentSeat.side == SideType.Central && plane.IsSeatCloserToRight(currentSeat);
	}

	/** Checks if the current seat of this character is on the central seat of the given block closer to left. */
	public bool IsOnCentralSeatCloserToLeft()
	{
		return currentSeat.side == SideType.Central && plane.IsSeatCloserToLeft(currentSeat);
	}

	/** Gets the left seat with respect to this character (not with respect to the seats facing). */
	public Seat GetSeatOnLeft()
	{
		return plane.GetSeatOnLeft(currentSeat);
	}

	/** Gets the right seat with respect to this character (not with respect to the seats facing). */
	public Seat GetSeatOnRight()
	{
		return plane.GetSeatOnRight(currentSeat);
	}

	/** Assigns a new seat to this character. */
	public void AssignSeat(Seat seat)
	{
		if (currentSeat != null)
		{
			prevSeat = currentSeat;
			// The previous seat is freed and remembered in prevSeat, which UnLockAisle uses later.
			currentSeat.free = true;
		}

		currentSeat = seat;

		if (currentSeat != null)
		{
			currentSeat.free = false;
			// The person is parented to the seat and moves with it; with no seat, they go back
			// under "Characters".
			myTransform.parent = currentSeat.gameObject.transform;
		}
		else
		{
			myTransform.parent = defaultParent;
			// Only the yaw is kept, so a person leaving a tilted seat stands upright.
			myTransform.rotation = Quaternion.Euler(0.0f, myTransform.rotation.eulerAngles.y, 0.0f);
		}
	}

	/** Gets the seat owned by this character. */
	public Seat GetCurrentSeat()
	{
		return currentSeat;
	}

	/** Gets the seat on the aisle near the given overwing exit. */
	public Seat GetSeatOnAisleNearOverwingExit(string target)
	{
		return (plane.GetSeatOnAisleNearOverwingExit(target));
	}

	/** Gets the seat on the aisle that is on the same xy=0 consider plane and has the same z of this person. */
	public Seat GetSeatOnAisleOnSide(string side, Aisle.AislePosition aislePosition)
	{
		return plane.GetSeatOnAisleNearPositionAndOnSide(myTransform.position, side, aislePosition);
	}

	/** Returns true if the nearby aisle of this person is not occupied by someone else. */
	public bool IsNearbyAisleFree()
	{
		return plane.IsAisleNearSeatFree(currentSeat);
	}

	/** Prevents the other people from using the nearby aisle of this person. */
	public void LockNearbyAisle()
	{
		plane.LockAisleNearSeat(currentSeat);
	}

	/** Releases the nearby aisle of this person, so that other people can use it. */
	public void UnLockAisle()
	{
		if (prevSeat != null)
		{
			plane.UnlockAisleNearSeat(prevSeat);
		}
	}

	/** Returns true if this person is facing towards the front of the aircraft */
	public bool IsFacedTowardsFront()
	{
		// An angle under 90 degrees means the point lies in the front half-space of the person's
		// facing.
		return (Vector3.Angle(myTransform.forward, GameObject.Find("AircraftFront").transform.position - myTransform.position) < 90);
	}

	/** Returns true if this person is facing towards the overwing exit. */
	public bool IsExitForward(string target)
	{
		return (Vector3.Angle(myTransform.forward, GameObject.Find(target).transform.position - myTransform.position) < 90);
	}

	#region mixamo utils

	/** IK stuff from Mixamo. */
	private void OnAnimatorIK() 
	{
		if (lookAtUser)
		{
			// The weight moves by 0.05 per IK pass, so blending fully in or out takes 20 passes.
			// The head keeps tracking the user while it fades out.
			lookAtWeight = Mathf.Min(lookAtWeight + 0.05f, 1.0f);
			personAnimator.SetLookAtWeight(lookAtWeight);
			if (userHeadTransform)
			{
				personAnimator.SetLookAtPosition(userHeadTransform.position);
			}
		}
		else if (lookAtWeight > 0.0f)
		{
			lookAtWeight = Mathf.Max(lookAtWeight - 0.05f, 0.0f);
			personAnimator.SetLookAtWeight(lookAtWeight);
			if (userHeadTransform)
			{
				personAnimator.SetLookAtPosition(userHeadTransform.position);
			}
		}
	}

	/** Needed from Mixamo. */
	private void LateUpdate()
	{
		if (oxygenMask)
		{
			// This runs in LateUpdate, after the animation has been applied, so the mask follows
			// the placeholder's posed position for this frame.
			oxygenMask.position = myMaskPlaceholder.position;
			oxygenMask.rotation = myMaskPlaceholder.rotation;

			if (isBracing)
			{
				// Bracing moves the mask top to a different offset; the rotation is the same in
				// both poses.
				oxygenMask.Find("Top").localPosition = new Vector3(0.04f, 0.0f, 0.19f);
				oxygenMask.Find("Top").localRotation = Quaternion.Euler(0, -80, 0);
			}
			else
			{
				oxygenMask.Find("Top").localPosition = new Vector3(0.15f, 0.0f, 0.15f);
				oxygenMask.Find("Top").localRotation = Quaternion.Euler(0, -80, 0);
			}
		}
	}
	#endregion
}
