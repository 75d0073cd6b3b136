/*
 * Drives the player-controlled passenger through an evacuation. Each frame it first checks whether
 * the scenario is complete. It then either follows a scripted behavior stack (passive mode) or
 * rebuilds the list of actions the player may pick, based on posture, seat, aisle, people ahead
 * and nearby doors. Scripted runs are seeded by SetTrackBehavior: CalculateBehaviors expands the
 * stack down to a leaf, and Update pops that leaf once the running main behavior with the same
 * name completes. Player picks arrive through SetUserSelectedBehavior. After the base update, and
 * only under SimulationManagerForMG, a chain of checks ends the game for the first fatal condition
 * found, and the gameOver flag stops later frames from reporting again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Schemas;
using System;

public class UserPassenger : Passenger {

	/// <summary>
	/// Choice menu shown to the player; it is cleared and rebuilt whenever there is no main
	/// behavior or the main behavior is Idle, and emptied as soon as a choice is made.
	/// </summary>
	public List<PersonBehaviorType> avaiableBehaviors;
	/// <summary>
	/// Options queued from outside; they are copied to the front of the next rebuilt menu and then
	/// cleared, so each queued option appears in one rebuild only.
	/// </summary>
	public List<PersonBehaviorType> behaviorsToAdd;
	/// <summary>
	/// When true, Update runs the top of the scripted stack instead of offering choices.
	/// </summary>
	public bool passiveMode;
	/// <summary>
	/// Set when a completion condition in Update holds; Update returns early that frame, skipping
	/// the base update and every game-over check.
	/// </summary>
	public bool scenarioCompleted;

	/// <summary>
	/// Scripted behavior tree flattened into a stack: composites sit below, and the leaf now
	/// running sits on top.
	/// </summary>
	private Stack<UserBehavior> userBehaviorStack;
	/// <summary>
	/// Exit doors gathered once in Awake, so doors created later are never considered.
	/// </summary>
	private Door[] doors;
	/// <summary>
	/// Cached from the object named by chosenExit; looked up again on every frame while it stays
	/// null.
	/// </summary>
	private Slide chosenSlide;
	private Door chosenDoor;
	/// <summary>
	/// Latched once a fatal cause has been reported, so GameOver is called at most once.
	/// </summary>
	public bool gameOver;
	/// <summary>
	/// Becomes true once any leaf behavior whose name contains "Jump" has run; nothing here resets
	/// it after Awake.
	/// </summary>
	private bool jumpedFromSlide;
	/// <summary>
	/// Counts idle seconds after an exit is chosen; it is reset whenever a timed or area game over
	/// fires.
	/// </summary>
	private float unsafeAreaTime;
	/// <summary>
	/// Seconds spent holding luggage with no exit chosen; it is reset only when it triggers game
	/// over.
	/// </summary>
	private float luggageTimer;

	/// <summary>
	/// Base setup runs first; then the stack and menus are created empty and placeholder doors are
	/// filtered out, so the door loops only ever see real exits.
	/// </summary>
	protected override void Awake() {
		base.Awake ();
		scenarioCompleted = false;
		userBehaviorStack = new Stack<UserBehavior> ();
		avaiableBehaviors = new List<PersonBehaviorType> ();
		behaviorsToAdd = new List<PersonBehaviorType> ();
		Door[] originalDoors = GameObject.FindObjectsOfType<Door> ();
		List<Door> doors = new List<Door> ();
		for (int i = 0; i < originalDoors.Length; i++) {
			if (!originalDoors[i].isPlaceholderOnly)
				doors.Add (originalDoors[i]);
		}
		this.doors = doors.ToArray ();
		gameOver = false;
		unsafeAreaTime = 0;
		luggageTimer = 0;
		jumpedFromSlide = false;
	}

	/// <summary>
	/// Frame order matters: completion check, stack pop, menu or scripted step, base update, then
	/// fatal checks, so a completed scenario can never be turned into a game over.
	/// </summary>
	protected override void Update () {
		if (chosenExit != string.Empty) {
			if (chosenSlide == null)
				chosenSlide = GameObject.Find (chosenExit).GetComponent <Slide> ();
			if (chosenDoor == null)
				chosenDoor = GameObject.Find (chosenExit).GetComponent <Door> ();
			// On water, a wing door completes the scenario once the user is more than 2.5 m of
			// floor distance from it (for example 3 m away); any other exit completes it once the
			// user is seated.
			if (SimulationManager.simulationManagerInstance.evacuationIsOnWater) {			
				if (chosenDoor.isOnWings) {
					if (Utils.FloorDistance (myTransform.position, GameObject.Find (chosenExit).transform.position) > 2.5f) {
						scenarioCompleted = true;
						return;
					}
				} else if (isSeated) {
					scenarioCompleted = true;
					return;
				}
			} else if (SimulationManager.simulationManagerInstance.safeAreaColliders != null) {
				// On land, being inside any one safe-area collider is enough.
				for (int i = 0; i < SimulationManager.simulationManagerInstance.safeAreaColliders.Length; i++) {
					if (SimulationManager.simulationManagerInstance.safeAreaColliders[i].userIsIn) {
						scenarioCompleted = true;
						return;
					}
				}
			}
		}
		// The top is popped only when the finished main behavior has the top's name, so a
		// player-chosen behavior with another name never advances the script.
		if (mainBehavior != null && mainBehavior.completed && userBehaviorStack.Count > 0 && mainBehavior.behaviorName == userBehaviorStack.Peek().name) {
			userBehaviorStack.Pop();
			CalculateBehaviors();
		}
		if (passiveMode) {
			DoNextRightBehavior();
		} else {
			// A null or Idle main behavior is the only moment the menu is rebuilt; while any other
			// behavior runs, the previous menu stays as it was, or empty after a choice.
			if (mainBehavior == null || mainBehavior.behaviorName == "Idle") {
				avaiableBehaviors.Clear();
				foreach (PersonBehaviorType p in behaviorsToAdd)
				{
					avaiableBehaviors.Add(p);
				}
				behaviorsToAdd.Clear();

				if (hasLuggage) {
					PersonBehaviorType newExit = new PersonBehaviorType ();
					newExit.Name = "DropLuggage";
					avaiableBehaviors.Add (newExit);
				}
				// Read from an animator parameter; when true, the code treats the user as standing
				// on the seat block and offers the seat-block options further down.
				bool blockedByLuggage = personAnimator.GetBool ("OnSeatBlock");
				if (isBentDown) {
					PersonBehaviorType newExit = new PersonBehaviorType ();
					newExit.Name = "Rise";
					avaiableBehaviors.Add (newExit);
					// Aisle options need the user to be standing, not on the seat block, with no
					// exit chosen, and inside at least one aisle.
					if (!isSeated && !blockedByLuggage && chosenExit == string.Empty && currentAisles.Count > 0) {		// Solo personas de pie

						// Aviso a luggagers
						int passengerMask = 1 << LayerMask.NameToLayer ("Person");
						// The ray starts 1.2 m above the feet and reaches 1.2 m forward, hitting
						// only the "Person" layer; if the nearest person holds luggage only that
						// one is warned, otherwise every luggage holder up to 3 m ahead gets its
						// own warn option.
						RaycastHit rayCastHit;
						if(Physics.Raycast(myTransform.position + new Vector3(0f, 1.2f, 0f), myTransform.forward, out rayCastHit, 1.2f, passengerMask)) {
							Passenger person = rayCastHit.transform.GetComponent<Passenger>();
							if (person && person.hasLuggage) {
								newExit = new PersonBehaviorType ();
								newExit.Name = "WarnLuggager";
								newExit.Target = rayCastHit.transform.name;
								avaiableBehaviors.Add (newExit);
							} else {
								RaycastHit[] hits;
								hits = Physics.RaycastAll (myTransform.position + new Vector3(0f, 1.2f, 0f), myTransform.forward, 3f, passengerMask);
								for (int i = 0; i < hits.Length; i++) {
									Passenger pers = hits[i].transform.GetComponent<Passenger>();
									if (pers && pers.hasLuggage) {
										newExit = new PersonBehaviorType ();
										newExit.Name = "WarnLuggager";
										newExit.Target = hits[i].transform.name;
										avaiableBehaviors.Add (newExit);
									}
								}
							}
						}

						// Para puertas de ala
						if (currentAisles.Exists(x => x.aislePosition == Aisle.AislePosition.FullWidth)) {
							// A floor-level door qualifies when its floor angle to the user's
							// facing is within ±90° and it is under 1.5 m away; an open one also
							// has to be under 0.75 m away, so at 1.0 m nothing is offered for it
							// yet.
							for (int i = 0; i < doors.Length; i++) {
								float angle = Utils.FloorAngle(myTransform.rotation, doors[i].transform.rotation);
								if (doors[i].isFloorLevel && angle < 90f && angle > -90f && Utils.FloorDistance(doors[i].transform.position, myTransform.position) < 1.5f) {
									if (doors[i].open) {
										if (Utils.FloorDistance (doors[i].transform.position, myTransform.position) < 0.75f) {
											// Exactly one exit kind is offered per open door,
											// chosen by priority: wing door, then raft when on
											// water, then slide, then a plain jump.
											if (doors[i].isOnWings) {
												newExit = new PersonBehaviorType ();
												newExit.Name = "ExitFLDoorOnWings";
												newExit.Target = doors[i].name;
												avaiableBehaviors.Add (newExit);
											} else if(SimulationManager.simulationManagerInstance.evacuationIsOnWater) {	//ExitFLDoorOnRaft
												newExit = new PersonBehaviorType ();
												newExit.Name = "ExitFLDoorOnRaft";
												newExit.Target = doors[i].name;
												avaiableBehaviors.Add (newExit);
											} else if (doors[i].GetComponent<Slide>()) {	// jump and slide
												newExit = new PersonBehaviorType ();
												newExit.Name = "JumpAndSlide";
												newExit.Target = doors[i].name;
												avaiableBehaviors.Add (newExit);
											} else {
												newExit = new PersonBehaviorType ();
												newExit.Name = "JumpDown";
												newExit.Target = doors[i].name;
												avaiableBehaviors.Add (newExit);
											}
										}
									} else if (!doors[i].opening) {
										newExit = new PersonBehaviorType ();
										newExit.Name = "OpenFloorLevelDoor";
										newExit.Target = doors[i].name;
										avaiableBehaviors.Add (newExit);
									}
								}
							}
						} else {
							// This branch runs only when no current aisle is full width, so Find
							// returns the first current aisle and its side decides which
							// seat-block seats are checked.
							Seat seatOnSeatBlock = GetSeatOnAisleOnSide ("Right", currentAisles.Find (x => x.aislePosition != Aisle.AislePosition.FullWidth).aislePosition);
							if (seatOnSeatBlock.free) {
								newExit = new PersonBehaviorType ();
								newExit.Name = "StepOnSeatBlock";
								newExit.Target = "Right";
								avaiableBehaviors.Add (newExit);
							}
							seatOnSeatBlock = GetSeatOnAisleOnSide ("Left", currentAisles.Find (x => x.aislePosition != Aisle.AislePosition.FullWidth).aislePosition);
							if (seatOnSeatBlock.free) {
								newExit = new PersonBehaviorType ();
								newExit.Name = "StepOnSeatBlock";
								newExit.Target = "Left";
								avaiableBehaviors.Add (newExit);
							}
						}
					}
				} else {
					// Salvavidas
					if (hasLifeVest && !hasInflatedLiveVest) {
						PersonBehaviorType newExit = new PersonBehaviorType ();
						newExit.Name = "InflateLifeVest";
						avaiableBehaviors.Add (newExit);
					}
					// Seated with no exit chosen: while bracing, the only seat action offered is
					// Unbrace, and every other seat action becomes available once unbraced.
					if (isSeated && chosenExit == string.Empty) {
						if (isBracing) {
							PersonBehaviorType newExit = new PersonBehaviorType ();
							newExit.Name = "Unbrace";
							avaiableBehaviors.Add (newExit);
						} else {
							PersonBehaviorType newExit = new PersonBehaviorType ();
							newExit.Name = "Brace";
							avaiableBehaviors.Add (newExit);
							newExit = new PersonBehaviorType ();
							newExit.Name = "StandUp";
							avaiableBehaviors.Add (newExit);
							// The mask option appears only after masks have dropped and only while
							// the user has none.
							if (SimulationManager.simulationManagerInstance.masksTriggered && oxygenMask == null) {
								newExit = new PersonBehaviorType ();
								newExit.Name = "TakeAndWearOxygenMask";
								avaiableBehaviors.Add (newExit);
							}
							// A life vest can be taken only from the seat the user started in.
							if (!hasLifeVest && currentSeat == initialSeat) {
								newExit = new PersonBehaviorType ();
								newExit.Name = "TakeAndWearLifeVest";
								avaiableBehaviors.Add (newExit);
							}

							// Push is offered toward an occupied neighbouring seat; a missing or
							// free neighbour adds nothing.
							Seat seat = GetSeatOnLeft ();
							if (seat != null && !seat.free) {
								newExit = new PersonBehaviorType ();
								newExit.Name = "Push";
								newExit.Target = "Left";
								avaiableBehaviors.Add (newExit);
							}
							seat = GetSeatOnRight ();
							if (seat != null && !seat.free) {
								newExit = new PersonBehaviorType ();
								newExit.Name = "Push";
								newExit.Target = "Right";
								avaiableBehaviors.Add (newExit);
							}

							// Exactly one of fasten or unfasten is offered, depending on the
							// belt's current state.
							if (hasSeatBeltFastened) {
								newExit = new PersonBehaviorType ();
								newExit.Name = "UnfastenSeatBelt";
								avaiableBehaviors.Add (newExit);
							} else {
								newExit = new PersonBehaviorType ();
								newExit.Name = "FastenSeatBelt";
								avaiableBehaviors.Add (newExit);
							}
						}
					} else if (blockedByLuggage) {
						// On the seat block, SitDown is always available, plus lateral moves that
						// depend on what lies to each side.
						PersonBehaviorType newExit = new PersonBehaviorType ();
						newExit.Name = "SitDown";
						avaiableBehaviors.Add (newExit);

						if (!hasLifeVest && currentSeat == initialSeat) {
							newExit = new PersonBehaviorType ();
							newExit.Name = "TakeAndWearLifeVest";
							avaiableBehaviors.Add (newExit);
						}

						// Left side: a neighbouring seat gives SideStep when free and Push when
						// taken; with no left seat, a right or centre seat can step into the aisle
						// if it is free; otherwise the user is at the block's edge and nearby
						// overwing doors are checked.
						Seat seat = GetSeatOnLeft ();
						if (seat != null) {
							if (seat.free) {
								newExit = new PersonBehaviorType ();
								newExit.Name = "SideStep";
								newExit.Target = "Left";
								avaiableBehaviors.Add (newExit);
							} else {
								newExit = new PersonBehaviorType ();
								newExit.Name = "Push";
								newExit.Target = "Left";
								avaiableBehaviors.Add (newExit);
							}
						} else if (IsOnRightSeat () || IsOnCentralSeat ()) {
							if (IsNearbyAisleFree ()) {
								newExit = new PersonBehaviorType ();
								newExit.Name = "StepOnAisle";
								avaiableBehaviors.Add (newExit);
							}
						} else {
							// Para puertas de over wing
							for (int i = 0; i < doors.Length; i++) {
								// Overwing doors count only if they are not floor level and the
								// current seat is near that door; an open one offers the exit, a
								// closed one that is not already opening offers opening it.
								if (!doors[i].isFloorLevel && IsOnSeatNearOverwingExit(doors[i].name)) {
									if (doors[i].open) {
										newExit = new PersonBehaviorType ();
										newExit.Name = "ExitOverwingDoor";
										newExit.Target = doors[i].name;
										avaiableBehaviors.Add (newExit);
									} else if (!doors[i].opening) {
										newExit = new PersonBehaviorType ();
										newExit.Name = "OpenOverwingDoor";
										newExit.Target = doors[i].name;
										avaiableBehaviors.Add (newExit);
									}
								}
							}
						}

						// The right side repeats the left-side rules mirrored, so a door can be
						// offered twice when both sides reach the door case.
						seat = GetSeatOnRight ();
						if (seat != null) {
							if (seat.free) {
								newExit = new PersonBehaviorType ();
								newExit.Name = "SideStep";
								newExit.Target = "Right";
								avaiableBehaviors.Add (newExit);
							} else {
								newExit = new PersonBehaviorType ();
								newExit.Name = "Push";
								newExit.Target = "Right";
								avaiableBehaviors.Add (newExit);
							}
						} else if (IsOnLeftSeat () || IsOnCentralSeat ()) {
							if (IsNearbyAisleFree ()) {
								newExit = new PersonBehaviorType ();
								newExit.Name = "StepOnAisle";
								avaiableBehaviors.Add (newExit);
							}
						} else {
							// Para puertas de over wing
							for (int i = 0; i < doors.Length; i++) {
								if (!doors[i].isFloorLevel && IsOnSeatNearOverwingExit(doors[i].name)) {
									if (doors[i].open) {
										newExit = new PersonBehaviorType ();
										newExit.Name = "ExitOverwingDoor";
										newExit.Target = doors[i].name;
										avaiableBehaviors.Add (newExit);
									} else if (!doors[i].opening) {
										newExit = new PersonBehaviorType ();
										newExit.Name = "OpenOverwingDoor";
										newExit.Target = doors[i].name;
										avaiableBehaviors.Add (newExit);
									}
								}
							}
						}
					} else if (currentAisles.Count > 0) {
						// Standing upright in an aisle: BendDown is always offered, and the
						// nearest person within 1.2 m ahead can be pushed before the luggage
						// warnings are added.
						PersonBehaviorType newExit = new PersonBehaviorType ();
						newExit.Name = "BendDown";
						avaiableBehaviors.Add (newExit);
						int passengerMask = 1 << LayerMask.NameToLayer ("Person");
						RaycastHit rayCastHit;
						if(Physics.Raycast(myTransform.position + new Vector3(0f, 1.2f, 0f), myTransform.forward, out rayCastHit, 1.2f, passengerMask)) {
							newExit = new PersonBehaviorType ();
							newExit.Name = "Push";
							newExit.Target = rayCastHit.transform.name;
							avaiableBehaviors.Add (newExit);

							// Aviso a luggagers
							Passenger person = rayCastHit.transform.GetComponent<Passenger>();
							if (person && person.hasLuggage) {
								newExit = new PersonBehaviorType ();
								newExit.Name = "WarnLuggager";
								newExit.Target = rayCastHit.transform.name;
								avaiableBehaviors.Add (newExit);
							} else {
								RaycastHit[] hits;
								hits = Physics.RaycastAll (myTransform.position + new Vector3(0f, 1.2f, 0f), myTransform.forward, 3f, passengerMask);
								for (int i = 0; i < hits.Length; i++) {
									Passenger pers = hits[i].transform.GetComponent<Passenger>();
									if (pers && pers.hasLuggage) {
										newExit = new PersonBehaviorType ();
										newExit.Name = "WarnLuggager";
										newExit.Target = hits[i].transform.name;
										avaiableBehaviors.Add (newExit);
									}
								}
							}
						}

						// Para puertas de ala
						if (currentAisles.Exists(x => x.aislePosition == Aisle.AislePosition.FullWidth)) {
							for (int i = 0; i < doors.Length; i++) {
								float angle = Utils.FloorAngle(myTransform.rotation, doors[i].transform.rotation);
								if (doors[i].isFloorLevel && angle < 90f && angle > -90f && Utils.FloorDistance(doors[i].transform.position, myTransform.position) < 1.5f) {
									if (doors[i].open) {
										if (Utils.FloorDistance (doors[i].transform.position, myTransform.position) < 0.75f) {
											if (doors[i].isOnWings) {
												newExit = new PersonBehaviorType ();
												newExit.Name = "ExitFLDoorOnWings";
												newExit.Target = doors[i].name;
												avaiableBehaviors.Add (newExit);
											} else if(SimulationManager.simulationManagerInstance.evacuationIsOnWater) {	//ExitFLDoorOnRaft
												newExit = new PersonBehaviorType ();
												newExit.Name = "ExitFLDoorOnRaft";
												newExit.Target = doors[i].name;
												avaiableBehaviors.Add (newExit);
											} else if (doors[i].GetComponent<Slide>()) {	// jump and slide
												newExit = new PersonBehaviorType ();
												newExit.Name = "JumpAndSlide";
												newExit.Target = doors[i].name;
												avaiableBehaviors.Add (newExit);
											} else {
												newExit = new PersonBehaviorType ();
												newExit.Name = "JumpDown";
												newExit.Target = doors[i].name;
												avaiableBehaviors.Add (newExit);
											}
										}
									} else {
										// Unlike the bent-down case, a closed floor-level door
										// offers Push even while it is already opening, and Open
										// only when it is not.
										newExit = new PersonBehaviorType ();
										newExit.Name = "Push";
										newExit.Target = doors[i].name;
										avaiableBehaviors.Add (newExit);

										if (!doors[i].opening) {
											newExit = new PersonBehaviorType ();
											newExit.Name = "OpenFloorLevelDoor";
											newExit.Target = doors[i].name;
											avaiableBehaviors.Add (newExit);
										}
									}
								}
							}
						} else {
							Seat seatOnSeatBlock = GetSeatOnAisleOnSide ("Right", currentAisles.Find (x => x.aislePosition != Aisle.AislePosition.FullWidth).aislePosition);
							if (seatOnSeatBlock.free) {
								newExit = new PersonBehaviorType ();
								newExit.Name = "StepOnSeatBlock";
								newExit.Target = "Right";
								avaiableBehaviors.Add (newExit);
							}
							// TakeLuggage needs the user never to have held luggage and the bin
							// above that seat to be theirs. The facing test subtracts 90° and
							// wraps into 0–360: yaw 0 gives 270, so it is offered, while yaw 270
							// gives 180, inside the blocked 135–225 band, so it is not.
							if (!hadLuggage && IsSeatUnderMyLuggage(seatOnSeatBlock)) {
								float myAngle, degreesAngle;
								myAngle = myTransform.rotation.eulerAngles.y;
								degreesAngle = myAngle - 90f;
								if (degreesAngle < 0f)
									degreesAngle += 360f;
								if (degreesAngle < 135f || degreesAngle > 225f) {
									newExit = new PersonBehaviorType ();
									newExit.Name = "TakeLuggage";
									avaiableBehaviors.Add (newExit);
								}
							}
							seatOnSeatBlock = GetSeatOnAisleOnSide ("Left", currentAisles.Find (x => x.aislePosition != Aisle.AislePosition.FullWidth).aislePosition);
							if (seatOnSeatBlock.free) {
								newExit = new PersonBehaviorType ();
								newExit.Name = "StepOnSeatBlock";
								newExit.Target = "Left";
								avaiableBehaviors.Add (newExit);
							}
							// Mirror test for the left seat with +90°: yaw 90 gives 180 and is
							// blocked, while yaw 270 gives 360, which is above 225 and so offered.
							if (!hadLuggage && IsSeatUnderMyLuggage(seatOnSeatBlock)) {
								float myAngle, degreesAngle;
								myAngle = myTransform.rotation.eulerAngles.y;
								degreesAngle = myAngle + 90f;
								if (degreesAngle > 360f)
									degreesAngle -= 360f;
								if (degreesAngle < 135f || degreesAngle > 225f) {
									newExit = new PersonBehaviorType ();
									newExit.Name = "TakeLuggage";
									avaiableBehaviors.Add (newExit);
								}
							}
							// Both lean directions are always offered in a narrow aisle.
							newExit = new PersonBehaviorType ();
							newExit.Name = "Lean";
							newExit.Target = "Left";
							avaiableBehaviors.Add (newExit);
							newExit = new PersonBehaviorType ();
							newExit.Name = "Lean";
							newExit.Target = "Right";
							avaiableBehaviors.Add (newExit);
						}
					} else if(SimulationManager.simulationManagerInstance.evacuationIsOnWater) {
						// On water, outside any aisle: a standing user whose chosen exit is not a
						// wing door may take a raft seat when the slide reports a free seat near
						// them.
						if (!isSeated && chosenDoor && !chosenDoor.isOnWings && chosenSlide && chosenSlide.IsCloserSeatFree(myTransform.position)) {
							PersonBehaviorType newExit = new PersonBehaviorType ();
							newExit.Name = "SeatOnRaft";
							newExit.Target = chosenExit;
							avaiableBehaviors.Add (newExit);
						}
					} else {
						// On land, beyond the aisles, at a wing exit: sliding needs to be within
						// 1.5 m of the door's "SlidePlace" child and jumping within 1.25 m of
						// "JumpPlace"; both can be offered at once.
						if (chosenDoor && chosenDoor.isOnWings && chosenDoor.transform.FindChild("SlidePlace") && Vector3.Distance(myTransform.position, chosenDoor.transform.FindChild("SlidePlace").position) < 1.5f) {
							PersonBehaviorType newExit = new PersonBehaviorType();
							newExit.Name = "JumpAndSlide";
							newExit.Target = chosenExit;
							avaiableBehaviors.Add(newExit);
						}
						if (chosenDoor && chosenDoor.isOnWings && chosenDoor.transform.FindChild("JumpPlace") && Vector3.Distance(myTransform.position, chosenDoor.transform.FindChild("JumpPlace").position) < 1.25f) {
							PersonBehaviorType newExit = new PersonBehaviorType();
							newExit.Name = "JumpDown";
							newExit.Target = chosenExit;
							avaiableBehaviors.Add(newExit);
						}
					}
				}
			} 
		}
		// The base update runs after any new behavior or menu is set, and runs in every frame that
		// did not return on completion.
		base.Update ();

		if (SimulationManager.simulationManagerInstance is SimulationManagerForMG) {
			// Smoke time builds only while standing, upright and with no exit chosen, and is not
			// reset here; past 7 s the knockout flag is set and reported by the checks below in
			// the same frame.
			if (insideSmoke && currentSeat == null && !isBentDown && chosenExit == string.Empty) {
				insideSmokeTime += Time.deltaTime;
				if (insideSmokeTime > 7f)
					koInSmoke = true;
			}
			if (currentLeafBehavior.Name.Contains ("Jump"))
				jumpedFromSlide = true;
			// Causes are tested in a fixed order and the first match returns, so for example held
			// luggage is reported before smoke when both hold.
			if (!gameOver) {
				if (chosenExit == string.Empty) {
					// Because && binds tighter than ||, this reads as (broken head and z above
					// head bottom − 1) or (broken tail and z below tail bottom + 1); with a head
					// bottom at z = 10, a user at z = 9.5 falls.
					if ((SimulationManagerForMG.simulationManagerInstance as SimulationManagerForMG).brokenHead && myTransform.position.z > (SimulationManagerForMG.simulationManagerInstance as SimulationManagerForMG).originalHeadBottomPosition.z - 1f || (SimulationManagerForMG.simulationManagerInstance as SimulationManagerForMG).brokenTail && myTransform.position.z < (SimulationManagerForMG.simulationManagerInstance as SimulationManagerForMG).originalTailBottomPosition.z + 1f) {
						GameOverManager.gameOverManagerInstance.GameOver (GameOverManager.FatalErrorCause.FallFromBrokenCabin);
						gameOver = true;
						return;
					}
					if (hasInflatedLiveVest) {
						// Find returns null when no current aisle is full width, including when
						// the user is in no aisle, so any inflation away from such an aisle ends
						// the game.
						if (currentAisles.Find (a => a.aislePosition == Aisle.AislePosition.FullWidth) == null) {
							GameOverManager.gameOverManagerInstance.GameOver (GameOverManager.FatalErrorCause.EarlyInflateLiveVest);
							gameOver = true;
							return;
						}
					}
					// The timer is not cleared when luggage is dropped, so separate periods of
					// holding luggage add up toward the 7 s limit.
					if (hasLuggage) {
						luggageTimer += Time.deltaTime;
						if (luggageTimer > 7f) {
							luggageTimer = 0f;
							GameOverManager.gameOverManagerInstance.GameOver (GameOverManager.FatalErrorCause.KeepLuggage);
							gameOver = true;
							return;
						}
					}
					if (koNoBrace) {
						GameOverManager.gameOverManagerInstance.GameOver (GameOverManager.FatalErrorCause.NoBrace);
						gameOver = true;
						return;
					}
					if (koWithoutOxygen) {
						GameOverManager.gameOverManagerInstance.GameOver (GameOverManager.FatalErrorCause.NoOxygenMask);
						gameOver = true;
						return;
					}
					if (koInFlames) {
						if (currentSeat != null) {
							GameOverManager.gameOverManagerInstance.GameOver (GameOverManager.FatalErrorCause.BurstOnSeats);
							gameOver = true;
							return;
						} else {
							GameOverManager.gameOverManagerInstance.GameOver (GameOverManager.FatalErrorCause.BurstOnAisle);
							gameOver = true;
							return;
						}
					}
					if (koInSmoke) {
						GameOverManager.gameOverManagerInstance.GameOver (GameOverManager.FatalErrorCause.InsideSmoke);
						gameOver = true;
						return;
					}	
					// The door is found through the main behavior's target; an unopenable door
					// reports water first, then fire, then debris, and openedDoor is stored before
					// GameOver is called.
					if ((currentLeafBehavior.Name.Equals ("OpenFloorLevelDoor") || currentLeafBehavior.Name.Equals ("OpenOverwingDoor"))) {
						Door d = GameObject.Find (mainBehavior.target).GetComponent <Door> ();
						if (!d.openable) {
							if (d.isUnderWater) {
								GameOverManager.gameOverManagerInstance.openedDoor = d;
								GameOverManager.gameOverManagerInstance.GameOver (GameOverManager.FatalErrorCause.WaterDoor);
								gameOver = true;
								return;
							} else if (d.isNearFire) {
								GameOverManager.gameOverManagerInstance.openedDoor = d;
								GameOverManager.gameOverManagerInstance.GameOver (GameOverManager.FatalErrorCause.FireDoor);
								gameOver = true;
								return;
							} else if (d.isNearDebris) {
								GameOverManager.gameOverManagerInstance.openedDoor = d;
								GameOverManager.gameOverManagerInstance.GameOver (GameOverManager.FatalErrorCause.DebrisDoor);
								gameOver = true;
								return;
							}
						}
					}
					// The drowning cause depends only on whether the user is still in a seat.
					if (WaterActivator.waterActivatorInstance.reachedMaxLevel) {
						if (currentSeat != null) {
							GameOverManager.gameOverManagerInstance.GameOver (GameOverManager.FatalErrorCause.DrownOnSeats);
						} else {
							GameOverManager.gameOverManagerInstance.GameOver (GameOverManager.FatalErrorCause.DrownOnAisle);
						}
						gameOver = true;
						return;
					}
				} else {
					if (SimulationManager.simulationManagerInstance.evacuationIsOnWater) {
						// With an exit chosen on water and no inflated vest, moving more than 2 m
						// outward past the exit is fatal. The side is taken from the exit's name:
						// with the exit at x = 3, a user at x = 5.5 fails the "R" test. A name
						// containing both letters runs both tests.
						if (!hasLifeVest || !hasInflatedLiveVest) {
							Transform exitObject = GameObject.Find (chosenExit).transform;
							if (exitObject.name.Contains ("R") && base.transform.position.x > exitObject.transform.position.x + 2f) {
								GameOverManager.gameOverManagerInstance.GameOver (GameOverManager.FatalErrorCause.NoLifeVest);
								gameOver = true;
								return;
							}
							if (exitObject.name.Contains ("L") && base.transform.position.x < exitObject.transform.position.x - 2f) {
								GameOverManager.gameOverManagerInstance.GameOver (GameOverManager.FatalErrorCause.NoLifeVest);
								gameOver = true;
								return;
							}
						}
						// Idle time after choosing an exit adds up across frames; over 60 s, the
						// cause depends on whether the exit name contains "wing".
						if (currentLeafBehavior.Name.Contains ("Idle")) {
							unsafeAreaTime += Time.deltaTime;
							if (unsafeAreaTime > 60f) {
								unsafeAreaTime = 0f;
								if (chosenExit.Contains ("wing"))
									GameOverManager.gameOverManagerInstance.GameOver (GameOverManager.FatalErrorCause.WastedTimeOnWing);
								else
									GameOverManager.gameOverManagerInstance.GameOver (GameOverManager.FatalErrorCause.WastedTimeOnRaft);
								gameOver = true;
								return;
							}
						}
					} else {
						// Before any jump, standing in any wing collider counts as a fall; after a
						// jump, any unsafe-area collider is fatal unless a jump is still running.
						if (!jumpedFromSlide) {
							for (int i = 0; i < (SimulationManagerForMG.simulationManagerInstance as SimulationManagerForMG).wingColliders.Length; i++) {
								if ((SimulationManagerForMG.simulationManagerInstance as SimulationManagerForMG).wingColliders[i].userIsIn) {
									unsafeAreaTime = 0f;
									GameOverManager.gameOverManagerInstance.GameOver (GameOverManager.FatalErrorCause.FallFromWings);
									gameOver = true;
									return;
								}
							}
						} else if (!currentLeafBehavior.Name.Contains ("Jump")) {
							for (int i = 0; i < SimulationManager.simulationManagerInstance.unsafeAreaColliders.Length; i++) {
								if (SimulationManager.simulationManagerInstance.unsafeAreaColliders [i].userIsIn) {
									unsafeAreaTime = 0f;
									GameOverManager.gameOverManagerInstance.GameOver (GameOverManager.FatalErrorCause.HurtInUnsafeArea);
									gameOver = true;
									return;
								}
							}
						}
						// The same 60 s idle limit applies on land, reported as an unsafe-area
						// injury.
						if (currentLeafBehavior.Name.Contains ("Idle")) {
							unsafeAreaTime += Time.deltaTime;
							if (unsafeAreaTime > 60f) {
								unsafeAreaTime = 0f;
								GameOverManager.gameOverManagerInstance.GameOver (GameOverManager.FatalErrorCause.HurtInUnsafeArea);
								gameOver = true;
								return;
							}
						}
					}
				}
				
			}
		}
	}

	/// <summary>
	/// Replaces any scripted run: the stack is cleared, the new root is pushed and expanded at
	/// once, so the top is a runnable leaf before the next Update.
	/// </summary>
	public override void SetTrackBehavior (PersonBehaviorType personBehavior) {
		userBehaviorStack.Clear ();
		UserBehavior currentUserBehavior = BehaviorManager.behaviorManagerInstance.InitializeUserBehavior (personBehavior);
		userBehaviorStack.Push (currentUserBehavior);
		CalculateBehaviors ();
	}

	/// <summary>
	/// The previous main behavior is destroyed before the new one is created. Clearing the menu
	/// means nothing is offered while the pick runs, and the menu is rebuilt only when the main
	/// behavior is Idle again.
	/// </summary>
	public void SetUserSelectedBehavior(PersonBehaviorType personBehavior) {
		if (mainBehavior) {
			mainBehavior.SafelyDestroy();
		}
		mainBehavior = BehaviorManager.behaviorManagerInstance.AddMelmevelBehavior (this.gameObject, personBehavior.Name, personBehavior.Target, personBehavior.BooleanCondition, personBehavior.HealthCondition);
		currentLeafBehavior = personBehavior;
		avaiableBehaviors.Clear ();
	}

	/// <summary>
	/// Recursively descends: a sequence or choice on top pushes the child it reports, or pops
	/// itself when it reports none, and the new top is tested again. It stops at a leaf or an empty
	/// stack. For example, pushing a sequence whose current child is a leaf A leaves A on top with
	/// the sequence under it.
	/// </summary>
	private void CalculateBehaviors () {
		if (userBehaviorStack.Count > 0) {
			UserBehavior lastBehavior = userBehaviorStack.Peek();
			UserSequenceBehavior sequenceBehavior = lastBehavior as UserSequenceBehavior;
			UserChoiceBehavior choiceBehavior = lastBehavior as UserChoiceBehavior;

			if (sequenceBehavior != null) {
				UserBehavior nextBehavior = sequenceBehavior.GetCurrentSubBehavior(this);
				if (nextBehavior != null)
					userBehaviorStack.Push(nextBehavior);
				else
					userBehaviorStack.Pop();
 				CalculateBehaviors ();
			} else if (choiceBehavior != null) {
				UserBehavior nextBehavior = choiceBehavior.GetSubBehavior(this);
				if (nextBehavior != null)
					userBehaviorStack.Push(nextBehavior);
				else
					userBehaviorStack.Pop();
				CalculateBehaviors ();
			}
		}
	}

	/// <summary>
	/// A new main behavior starts only when its name differs from the stack top's name. It is built
	/// from the top's name, target and boolean condition, and its health condition keeps the
	/// default of a new PersonBehaviorType.
	/// </summary>
	public void DoNextRightBehavior() {
		if (userBehaviorStack.Count > 0) {
			UserBehavior behavior = userBehaviorStack.Peek();
			if (mainBehavior == null || mainBehavior.behaviorName != behavior.name) {
				if (mainBehavior) {
					mainBehavior.SafelyDestroy();
				}
				PersonBehaviorType personBehaviorType = new PersonBehaviorType();
				personBehaviorType.Name = behavior.name;
				personBehaviorType.Target = behavior.target;
				personBehaviorType.BooleanCondition = behavior.booleanCondition;
				mainBehavior = BehaviorManager.behaviorManagerInstance.AddMelmevelBehavior (this.gameObject, personBehaviorType.Name, personBehaviorType.Target, personBehaviorType.BooleanCondition, personBehaviorType.HealthCondition);
				currentLeafBehavior = personBehaviorType;
			}
		}
	}

	/// <summary>
	/// Stack.ToArray lists items from the top down, so index 0 is the current top; an empty stack
	/// makes this indexing throw.
	/// </summary>
	public string GetTopRightBehaviorTarget() {
		return userBehaviorStack.ToArray () [0].target;
	}
}
