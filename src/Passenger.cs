using Schemas;
using UnityEngine;

public class Passenger : Person
{
	/** The seat assigned to this person. */
    public Seat initialSeat;

	/** True if this person has luggage. */
	public bool hasLuggage;

	/** True if this person had luggage, before drop it.*/
	public bool hadLuggage;

	/** True it this person must initialized its seat. */
	private bool initSeat;

	/** We need to record this info, in order to still have it once the mission completes. */
	public ErrorType errorType;

	protected override void Awake()
	{
		base.Awake();

		initSeat = true;
		hasLuggage = false;
		hadLuggage = false;

		// Passengers start in the seated animation block.
		personAnimator.SetBool("OnSeatBlock", true);
	}

	protected override void Update()
	{
		// we need to do this, because Awake methos is called after other gameobjects have called their awake methods
        if (initSeat && currentSeat != null)
		{
		    if (currentSeat.gameObject != null)
		    {
		        transform.position = currentSeat.gameObject.transform.position;
		        transform.rotation = currentSeat.gameObject.transform.rotation;
		    }

		    // The flag is cleared even when the seat has no GameObject, so the snap is never tried
		    // again.
		    initSeat = false;
		}

		// The base Update runs first, so the KO flags, the smoke timer and unusableExits are
		// already current when the checks below read them.
		base.Update ();

		// in training this is not necessary, since no button controls unusableExits
		// NOTE: we can keep this also for training, just to keep coherence between the two.
		if (SimulationManager.simulationManagerInstance is SimulationManagerForMG)
		{
			// nullify behavior if place jumped on became unusable, but user decided to use it anyway.
			if (currentLeafBehavior.Name.Contains("MoveOnAisle") && !unusableExits.Contains(mainBehavior.target))
			{
				// first, check if the place of the door is occupied by flames
				MoveOnAisleBehavior moveOnAisleBehavior = GetComponent<MoveOnAisleBehavior>();
				// normally only the user jumps on not broken overwing exits - also for floor-level ones
				if (errorType != ErrorType.IgnoreFlames && moveOnAisleBehavior)
				{
					// The ray starts 1 m above the feet and runs toward the aisle destination,
					// only as far as that destination, so fire beyond it is ignored.
					Vector3 rayOrigin = myTransform.position + new Vector3(0.0f, 1.0f, 0.0f);
					Vector3 rayDirection = moveOnAisleBehavior.targetDestination.position - myTransform.position;
					Vector3 rayProbeLength = moveOnAisleBehavior.targetDestination.position - myTransform.position;
					// Only colliders on the FireActivator layer count. A hit marks the target exit
					// unusable for this person, which makes them choose again below.
					if (Physics.Raycast(rayOrigin, rayDirection, rayProbeLength.magnitude, fireLayerMask))
					{
						unusableExits.Add(mainBehavior.target);
					}
				}

				// second, check if the door has been opened by someone else or if it's not openable at all
				// the person already decided to use it, so check only distance, no direction
				if (mainBehavior.target.Contains("Overwing") && moveOnAisleBehavior
				    && Utils.FloorDistance(moveOnAisleBehavior.targetDestination.position, myTransform.position) < 2)
				{
					GameObject door = GameObject.Find(mainBehavior.target);
					// this is automatically true also for non floor-level doors. This is what we want, if the door is not openable
					if (door && !door.GetComponent<Door>().openable)
					{
						unusableExits.Add(mainBehavior.target);
					}
				}
			}

			// if this person is an idle KO (there's flame or smoke or he/she was in one of those when the mission ended)
			PersonBehaviorType newPersonBehaviorType = null;
			// People already in a KO state are never given a new behavior here, so a dead person
			// stays down.
			if (!currentLeafBehavior.Name.Contains("IdleFlamesKO") &&
			    !currentLeafBehavior.Name.Contains("IdleSmokeKO") &&
			    !currentLeafBehavior.Name.Contains("IdleNoOxygenKO") &&
			    !currentLeafBehavior.Name.Contains("IdleNoBraceKO"))
			{
				// if this person is in an exit for which he/she is satisfied that place and we find it unusable
				if (mainBehavior.behaviorName.Contains("ExitPlane") && unusableExits.Contains(mainBehavior.target))
				{
					// I need to store which exits can be used - remember also to check when a door has opened
					// is this person still wanting to exit?
					// search for the closest usable exit
					string closestUsableExit = plane.FindClosestUsableExit(myTransform.position, unusableExits);
					// An empty string means no exit is usable. The person then idles, but keeps
					// the unusable list so they can choose again later.
					if (closestUsableExit != string.Empty)
					{
						newPersonBehaviorType = new PersonBehaviorType();
						newPersonBehaviorType.Name = mainBehavior.behaviorName;
						newPersonBehaviorType.Target = closestUsableExit;
					}
					else
					{
						// otherwise, remain seated and wait for someone to open exits
						newPersonBehaviorType = new PersonBehaviorType();
						newPersonBehaviorType.Name = "Idle";
					}
				}

				// death in flames - KO
				// this exists, because there are people which are drawn in flames, others which were in flames
				// at the moment of mission complete
				if (koInFlames)
				{
					// Each later check below overwrites newPersonBehaviorType, so the last
					// condition that holds wins. A brace KO wins over oxygen, smoke and flames,
					// and in-flight checks can still override these.
					newPersonBehaviorType = new PersonBehaviorType();
					newPersonBehaviorType.Name = "IdleFlamesKO";
					newPersonBehaviorType.HealthCondition = HealthConditionType.Dead;
				}

				// death in smoke - KO
				if (koInSmoke)
				{
					newPersonBehaviorType = new PersonBehaviorType();
					newPersonBehaviorType.Name = "IdleSmokeKO";
					newPersonBehaviorType.HealthCondition = HealthConditionType.Dead;
				}

				if (koWithoutOxygen)
				{
					newPersonBehaviorType = new PersonBehaviorType();
					newPersonBehaviorType.Name = "IdleNoOxygenKO";
					newPersonBehaviorType.HealthCondition = HealthConditionType.Dead;
				}

				if (koNoBrace)
				{
					newPersonBehaviorType = new PersonBehaviorType();
					newPersonBehaviorType.Name = "IdleNoBraceKO";
					newPersonBehaviorType.HealthCondition = HealthConditionType.Dead;
				}

				// when a passenger is in smoke be bent down
				if (errorType != ErrorType.IgnoreSmoke)
				{
					// if a person is moving on the aisle in smoke for more than 2 seconds, they bend down
					if (currentLeafBehavior.Name == "MoveOnAisle" && insideSmokeTime > 2.0f)
					{
						newPersonBehaviorType = new PersonBehaviorType();
						newPersonBehaviorType.Name = "ExitPlane_BentDown";
						newPersonBehaviorType.Target = mainBehavior.target;
					}
				}
				// if we are out of smoke and bent down
				if (currentLeafBehavior.Name == "MoveOnAisleBentDown" && insideSmokeTime <= 0.0f)
				{
					newPersonBehaviorType = new PersonBehaviorType();
					newPersonBehaviorType.Name = "ExitPlane";
					newPersonBehaviorType.Target = mainBehavior.target;
				}

				if (mainBehavior.behaviorName.Contains("InFlight"))
				{
				     // These checks run only while the main behavior is an in-flight one. The
				     // Contains guards stop a behavior that is already running from being
				     // restarted every frame.
				     if (errorType != ErrorType.IgnoreFastenBelt && warnedToFasten && !hasSeatBeltFastened && !mainBehavior.behaviorName.Contains("FastenSeatBelt"))
						{
							newPersonBehaviorType = new PersonBehaviorType();
							newPersonBehaviorType.Name = "InFlight_FastenSeatBelt";
						}

				        // Wearing and removing the mask are opposite cases: a person is sent to
				        // the mask only when warned and not wearing it, and away from it only when
				        // not warned and still wearing it.
				        if (warnedToWearOxygenMask && ! oxygenMask && !mainBehavior.behaviorName.Contains("WearOxygenMask"))
						{
							newPersonBehaviorType = new PersonBehaviorType();
							newPersonBehaviorType.Name = "InFlight_WearOxygenMask";
						}

				        if (!warnedToWearOxygenMask && oxygenMask && !mainBehavior.behaviorName.Contains("RemoveOxygenMask"))
						{
							newPersonBehaviorType = new PersonBehaviorType();
							newPersonBehaviorType.Name = "InFlight_RemoveOxygenMask";
						}

					if (errorType != ErrorType.NoBrace && warnedToBrace && !isBracing && !mainBehavior.behaviorName.Contains("PrepareForImpact"))
					{
						newPersonBehaviorType = new PersonBehaviorType();
						newPersonBehaviorType.Name = "InFlight_PrepareForImpact";
					}
				}
			}

			// SOME ERROR
			if (errorType != ErrorType.NoError)
			{                
                // NEW BEHAVIOR ALREADY CHOSEN
                if (newPersonBehaviorType != null)
                {
                    // TakeLuggage only swaps a plain "ExitPlane" choice for the luggage variant. A
                    // bent-down or in-flight choice is left as it is.
                    if (newPersonBehaviorType.Name == "ExitPlane")
                    {
                        if (errorType == ErrorType.TakeLuggage)
                        {
                            newPersonBehaviorType.Name = "ExitPlane_WithLuggage";
                        }
                    }
                }
                // EXIT WITH LUGGAGE
                else if (mainBehavior.behaviorName == "ExitPlane")
                {
                    if (errorType == ErrorType.TakeLuggage)
                    {
                        newPersonBehaviorType = new PersonBehaviorType();
                        newPersonBehaviorType.Name = "ExitPlane_WithLuggage";
                        newPersonBehaviorType.Target = mainBehavior.target;
                    }
                }
            }

			// SetTrackBehavior destroys the current main behavior, so it is called only when
			// something new was chosen. Otherwise the running behavior would restart every frame.
			if (newPersonBehaviorType != null)
			{
				SetTrackBehavior(newPersonBehaviorType);
			}
		}
	}

    public void AssignInitialSeat(Seat initialSeat)
    {
        this.initialSeat = initialSeat;
        // initialSeat is kept even after later seat changes, because luggage lookups work from the
        // seat the passenger started in.
        AssignSeat(initialSeat);
    }

    /** Returns true if the given seat is placed under the luggage of this passenger, false otherwise.
     * 
     * @param nearSeat this can be any seat, for instance the nearSeat of the current seat.
     * @return true if the given seat is under this passenger's luggage, false otherwise.
     */
    public bool IsSeatUnderMyLuggage(Seat nearSeat)
    {
        return plane.IsSeatUnderLuggage(nearSeat, this.initialSeat);
    }
}
