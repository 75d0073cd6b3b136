/*
 * Evaluates a tree of Not, And, Or and atomic conditions for one person and one target name.
 * Composite nodes recurse: And stops at the first false child and Or at the first true one. Atomic
 * conditions are answered from Person state, from string checks on the target name, from scene
 * Door and Slide components, or from the simulation manager. Door and Slide lookups go through
 * static caches keyed by name, which are filled on first use and cleared by ResetDictionaries so
 * that later lookups search the scene again.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BooleanCondition {
	/// <summary>
	/// Shared by every caller and null until the first lookup; ResetDictionaries sets both back to
	/// null.
	/// </summary>
	static Dictionary<string, Door> doorCache;
	static Dictionary<string, Slide> slideCache;

	static Door GetDoor(string doorName) {
		Door d;
		// A name already in the cache returns the stored Door without searching the scene again,
		// until ResetDictionaries runs.
		if (doorCache == null || !doorCache.TryGetValue(doorName, out d)) {
			if (doorCache == null) doorCache = new Dictionary<string, Door>();
			// Precondition: the name must match an active scene object that carries a Door, since
			// the result of Find is used directly.
			d = GameObject.Find(doorName).GetComponent<Door>();
			doorCache.Add(doorName, d);
		}

		return d;
	}

	static Slide GetSlide(string slideName) {
		Slide s = null;
		// A slide that is not found is cached as null, so later calls for that name return null
		// without searching again.
		if (slideCache == null || !slideCache.TryGetValue(slideName, out s)) {
			if (slideCache == null) slideCache = new Dictionary<string, Slide>();
			GameObject slideObject;
			// Overwing names are mapped to their slide object by dropping the last character and
			// appending "Slide"; for example, "XOverwing1" searches for "XOverwingSlide".
			if (slideName.Contains("Overwing")) {
				slideObject = GameObject.Find(slideName.Substring (0, slideName.Length - 1) + "Slide");
				if (slideObject)
					s = slideObject.GetComponent<Slide>();
			} else {
				slideObject = GameObject.Find(slideName);
				if (slideObject)
					s = slideObject.GetComponent<Slide>();
			}
			// The cache key is the name as given, not the rewritten object name.
			slideCache.Add(slideName, s);
		}
		return s;
	}

	/// <summary>
	/// The next GetDoor or GetSlide call rebuilds the caches from the current scene.
	/// </summary>
	public static void ResetDictionaries() {
		doorCache = null;
		slideCache = null;
	}

	/// <summary>
	/// Exactly one of the four casts is expected to succeed; any node that is not Not, And or Or is
	/// treated as atomic.
	/// </summary>
	public static bool Evaluate(Schemas.BooleanConditionType booleanConditionType, Person person, string target) {
		Schemas.NotBooleanConditionType notBooleanCondition = booleanConditionType as Schemas.NotBooleanConditionType;
		Schemas.AndBooleanConditionType andBooleanCondition = booleanConditionType as Schemas.AndBooleanConditionType;
		Schemas.OrBooleanConditionType orBooleanCondition = booleanConditionType as Schemas.OrBooleanConditionType;
		Schemas.AtomicBooleanConditionType atomicBooleanCondition = booleanConditionType as Schemas.AtomicBooleanConditionType;
		if (notBooleanCondition != null) {
			return !Evaluate(notBooleanCondition.BooleanCondition, person, target);
		} else if (andBooleanCondition != null) {
			// An And with no children falls through the loop and returns true.
			for (int i = 0; i < andBooleanCondition.BooleanCondition.Length; i++) {
				if (!Evaluate(andBooleanCondition.BooleanCondition[i], person, target)) {
					return false;
				}
			}
			return true;
		} else if (orBooleanCondition != null) {
			// An Or with no children returns false.
			for (int i = 0; i < orBooleanCondition.BooleanCondition.Length; i++) {
				if (Evaluate(orBooleanCondition.BooleanCondition[i], person, target)) {
					return true;
				}
			}
			return false;
		} else  {
			// atomicBooleanCondition != null
			switch (atomicBooleanCondition.Name) {
				// Someone may add one of this conditions, so we have to check it
				case Schemas.AtomicBooleanConditionNameType.AlwaysTrue:
					return true;
					
				case Schemas.AtomicBooleanConditionNameType.DoorIsOpen:
					return GetDoor(target).open;
					
				case Schemas.AtomicBooleanConditionNameType.DoorIsOpenable:
					return GetDoor(target).openable;
					
				case Schemas.AtomicBooleanConditionNameType.DoorIsOpening:
					return GetDoor(target).opening;
					
				case Schemas.AtomicBooleanConditionNameType.DoorIsFloorLevel:
					return GetDoor(target).isFloorLevel;
					
				case Schemas.AtomicBooleanConditionNameType.DoorHasSlide:
					// True only when a Slide component was found for the target, including through
					// the Overwing name mapping.
					return GetSlide(target) != null;
					
				case Schemas.AtomicBooleanConditionNameType.ExitIsForward:
					return person.IsExitForward(target);
					
				case Schemas.AtomicBooleanConditionNameType.ExitIsOnLeft:
					// This is decided only from the target name and is case-sensitive: "L2" and
					// "2L" both count as left, but "l2" does not.
					return target.StartsWith("L") || target.EndsWith("L");
					
				case Schemas.AtomicBooleanConditionNameType.ExitIsOnRight:
					return target.StartsWith("R") || target.EndsWith("R");
					
				case Schemas.AtomicBooleanConditionNameType.ExitIsOnWings:
					return GetDoor(target).isOnWings;
					
				case Schemas.AtomicBooleanConditionNameType.PersonHasExited:
					// Any value other than the empty string, null included, counts as having
					// exited.
					return person.chosenExit != string.Empty;
					
				case Schemas.AtomicBooleanConditionNameType.PersonHasOxygenMask:
					return person.oxygenMask != null;
					
				case Schemas.AtomicBooleanConditionNameType.PersonIsFacedTowardsFront:
					return person.IsFacedTowardsFront();
					
				case Schemas.AtomicBooleanConditionNameType.PersonIsOnCentralSeats:
					return person.IsOnCentralSeat();
					
				case Schemas.AtomicBooleanConditionNameType.PersonIsOnCentralSeatsCloserToLeft:
					return person.IsOnCentralSeatCloserToLeft();
					
				case Schemas.AtomicBooleanConditionNameType.PersonIsOnCentralSeatsCloserToRight:
					return person.IsOnCentralSeatCloserToRight();
					
				case Schemas.AtomicBooleanConditionNameType.PersonIsOnLeftSeats:
					return person.IsOnLeftSeat();
					
				case Schemas.AtomicBooleanConditionNameType.PersonIsOnRightSeats:
					return person.IsOnRightSeat();
					
				case Schemas.AtomicBooleanConditionNameType.PersonIsOnSeatBlock:
					return person.IsOnSeatBlock();
					
				case Schemas.AtomicBooleanConditionNameType.PersonSeated:
					return person.isSeated;
					
				case Schemas.AtomicBooleanConditionNameType.SeatBeltFastened:
					return person.hasSeatBeltFastened;
					
				case Schemas.AtomicBooleanConditionNameType.SeatIsOnTargetOverwingBlock:
					return person.IsOnSeatNearOverwingExit(target);
					
				case Schemas.AtomicBooleanConditionNameType.SeatOnLeftExists:
					return person.GetSeatOnLeft() != null;
					
				case Schemas.AtomicBooleanConditionNameType.SeatOnRightExists:
					return person.GetSeatOnRight() != null;
					
				case Schemas.AtomicBooleanConditionNameType.SeatTowardsTargetExists:
					// Only the exact target "Left" checks the left seat; any other target, such as
					// "Right" or "left", checks the right seat.
					if (target == "Left")
						return person.GetSeatOnLeft() != null;
					else
						return person.GetSeatOnRight() != null;
					
				case Schemas.AtomicBooleanConditionNameType.SlideIsDeployed:
					Slide s = GetSlide(target);
					// A door with no slide counts as deployed, so this condition is true for it.
					return s == null || s.deployed;

				case Schemas.AtomicBooleanConditionNameType.EvacuationIsOnWater:
					return SimulationManager.simulationManagerInstance.evacuationIsOnWater;
					
				case Schemas.AtomicBooleanConditionNameType.PersonHasLifeVest:
					return person.hasLifeVest;
					
				case Schemas.AtomicBooleanConditionNameType.PersonIsBracing:
					return person.isBracing;
					
				case Schemas.AtomicBooleanConditionNameType.PersonHasInflatedLifeVest:
					return person.hasInflatedLiveVest;

				case Schemas.AtomicBooleanConditionNameType.PersonHasLuggage:
					// Only a Passenger can carry luggage, so every other Person type yields false.
					return person is Passenger && (person as Passenger).hasLuggage;

			}
		}

		// Reached when the atomic name matches no case, because the switch has no default branch.
		Debug.Log("Should never reach this line!");
		return false;
	}
}
