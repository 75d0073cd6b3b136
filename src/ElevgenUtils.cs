/*
 * Turns a scenario described by percentages and ranges into a concrete emergency scenario with
 * timed tracks for the airplane it is given. PreTerrainScenarioTranslation runs first and fills
 * static data, flight-phase and place tracks, smoke and fire volumes, door and slide status,
 * seated passengers, crew and camera targets. It also resets the static timestamps, phase and
 * frequency tables that the Choose helpers and PostTerrainScenarioTranslation read afterwards.
 * PostTerrainScenarioTranslation then reads placeholder objects from the loaded scene to build the
 * audio tracks, so it must be called after the first method on the same scenario. Passenger gender
 * and error, and crew injury, are not random: they are picked so that running counts track the
 * requested percentages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ElevgenUtils{
	
	/// <summary>
	/// Fills emergencyScenario in place from elevgenScenario and the airplane geometry. It also
	/// rewrites the three string lists it is given: comma-joined entries in interestingEventsList
	/// are split, and the wildcard entries in the two target lists are replaced by the actual crew
	/// and passenger tags.
	/// </summary>
	public static void PreTerrainScenarioTranslation(Schemas.ElevgenScenarioType elevgenScenario, 
	                                                 Schemas.EmergencyScenarioType emergencyScenario, 
	                                                 Airplane airplane, 
	                                                 List<string> interestingEventsList, 
	                                                 List<string> inFlightPermanentTargetsList, 
	                                                 List<string> evacuationPermanentTargetsList){
		
		emergencyScenario.StaticData = new Schemas.StaticDataType();
		emergencyScenario.StaticData.MandatoryData = new Schemas.MandatoryDataType();
		emergencyScenario.StaticData.MandatoryData.AircraftModel = elevgenScenario.ElevgenInitialData.ElevgenAircraftModel;		
		emergencyScenario.StaticData.MandatoryData.PostImpactRotation = Schemas.PostImpactRotationType.Pitch0Roll0;
		// Occupancy is a percentage of the airplane's seat count, truncated by the int cast; for
		// example 80% of 150 seats gives 120 passengers.
		emergencyScenario.StaticData.MandatoryData.PassengerNumber = (int) ((elevgenScenario.ElevgenPassengersAndCrew.ElevgenOccupiedSeatsPercentage / 100.0) * airplane.GetSeatNumber());
		// A small percentage can truncate to zero (0.5% of 150 seats is 0.75, which becomes 0), so
		// at least one passenger is kept; index 0 of the passenger tracks is always the user.
		if(emergencyScenario.StaticData.MandatoryData.PassengerNumber == 0) emergencyScenario.StaticData.MandatoryData.PassengerNumber = 1;
		// Crew size comes from the airplane alone, not from the scenario percentages.
		emergencyScenario.StaticData.MandatoryData.CabinCrewNumber = airplane.GetMandatoryFlightAssistantNumber();
		
		//DYNAMIC DATA
		emergencyScenario.DynamicData = new Schemas.DynamicDataType();
		emergencyScenario.DynamicData.SettingTracks = new Schemas.SettingTracksType();
		emergencyScenario.DynamicData.AircraftTracks = new Schemas.AircraftTracksType();
		emergencyScenario.DynamicData.PassengersTracks = new Schemas.PassengerBehaviorTrackType[emergencyScenario.StaticData.MandatoryData.PassengerNumber];
		emergencyScenario.DynamicData.CrewTracks = new Schemas.CrewBehaviorTrackType[emergencyScenario.StaticData.MandatoryData.CabinCrewNumber];

		// These static fields are shared with PostTerrainScenarioTranslation and are reset on
		// every call; evacuationPhase 0 selects the branches that start directly in the
		// evacuation.
		evacuationPhase = 0;
		startTime = new DateTime(2016,1,1,0,0,0); //- 3s
		evacuationStartTime = new DateTime(2016,1,1,0,0,0); //postImpact

		//setting tracks
		emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack = new Schemas.FlightPhaseTrackType();
		// A single PostImpact event at startTime; the public-address messages built later are
		// keyed off PostImpact entries in this track.
		emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent = new Schemas.FlightPhaseEventType[1];
		emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent[0] = new Schemas.FlightPhaseEventType();
		emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent[0].FlightPhase = Schemas.FlightPhaseType.PostImpact;
		emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent[0].TimeStamp = startTime;
		
		emergencyScenario.DynamicData.SettingTracks.PlaceTrack = new Schemas.PlaceTrackType();
		emergencyScenario.DynamicData.SettingTracks.PlaceTrack.PlaceEvent = new Schemas.PlaceEventType[1];
		emergencyScenario.DynamicData.SettingTracks.PlaceTrack.PlaceEvent[0] = new Schemas.PlaceEventType();
		emergencyScenario.DynamicData.SettingTracks.PlaceTrack.PlaceEvent[0].Place = elevgenScenario.ElevgenInitialData.ElevgenPlace;
		emergencyScenario.DynamicData.SettingTracks.PlaceTrack.PlaceEvent[0].TimeStamp = startTime;
		
		//aircraft tracks
		//smoke tracks
		if(elevgenScenario.ElevgenDanger.ElevgenSmokeSource != null) {
			// Each smoke source becomes one internal smoke track of two events: the "Pre" extent
			// at evacuationStartTime and the "Post" extent ElevgenTimeFromPreToPost seconds later.
			// Both events fill the full cabin width and the height from the ground to the cabin
			// top.
			emergencyScenario.DynamicData.AircraftTracks.SmokeTrack = new Schemas.SmokeTrackType[elevgenScenario.ElevgenDanger.ElevgenSmokeSource.Length];
			for(int j=0; j<emergencyScenario.DynamicData.AircraftTracks.SmokeTrack.Length; j++){
				emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[j] = new Schemas.SmokeTrackType();
				emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[j].SmokeKind = Schemas.SmokeKindType.Internal;
				emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[j].SmokeEvent = new Schemas.SmokeEventType[2];

				emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[j].SmokeEvent[0] = new Schemas.SmokeEventType();
				emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[j].SmokeEvent[0].Density = 1;
				emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[j].SmokeEvent[0].TimeStamp = evacuationStartTime;
				emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[j].SmokeEvent[0].Size = new Schemas.SizeType();
				emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[j].SmokeEvent[0].Size.X = airplane.aircraftDefinitionType.CabinWidth;
				emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[j].SmokeEvent[0].Size.Y = airplane.aircraftDefinitionType.MainGearHeight + airplane.aircraftDefinitionType.CabinHeight;
				// The source's range is a pair of percentages along the cabin length, and the
				// depth is their span scaled by CabinLength; a range from 0 to 100 covers the
				// whole cabin.
				emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[j].SmokeEvent[0].Size.Z = ((elevgenScenario.ElevgenDanger.ElevgenSmokeSource[j].ElevgenRange2Pre - elevgenScenario.ElevgenDanger.ElevgenSmokeSource[j].ElevgenRange1Pre) / 100) * airplane.aircraftDefinitionType.CabinLength;
				// Z is the centre of the range, mapped by the same rule as the user seat below: 0%
				// lies at MainGearDistanceFromFront minus CabinLength and 100% at
				// MainGearDistanceFromFront. Y is half of the main gear height plus the cabin
				// height.
				emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[j].SmokeEvent[0].Position = new Schemas.CoordinatePositionType();
				((Schemas.CoordinatePositionType)emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[j].SmokeEvent[0].Position).X = 0;
				((Schemas.CoordinatePositionType)emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[j].SmokeEvent[0].Position).Y = (airplane.aircraftDefinitionType.MainGearHeight + airplane.aircraftDefinitionType.CabinHeight)/2;
				((Schemas.CoordinatePositionType)emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[j].SmokeEvent[0].Position).Z = (((elevgenScenario.ElevgenDanger.ElevgenSmokeSource[j].ElevgenRange2Pre - elevgenScenario.ElevgenDanger.ElevgenSmokeSource[j].ElevgenRange1Pre)/2 + elevgenScenario.ElevgenDanger.ElevgenSmokeSource[j].ElevgenRange1Pre) / 100) * airplane.aircraftDefinitionType.CabinLength - (airplane.aircraftDefinitionType.CabinLength - airplane.aircraftDefinitionType.MainGearDistanceFromFront);

				emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[j].SmokeEvent[1] = new Schemas.SmokeEventType();
				emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[j].SmokeEvent[1].Density = 1;
				// The second event's time is relative to evacuationStartTime; a value of 30 puts
				// the Post extent 30 seconds after the first event.
				emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[j].SmokeEvent[1].TimeStamp = evacuationStartTime.AddSeconds(elevgenScenario.ElevgenDanger.ElevgenSmokeSource[j].ElevgenTimeFromPreToPost);
				emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[j].SmokeEvent[1].Size = new Schemas.SizeType();
				emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[j].SmokeEvent[1].Size.X = airplane.aircraftDefinitionType.CabinWidth;
				emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[j].SmokeEvent[1].Size.Y = airplane.aircraftDefinitionType.MainGearHeight + airplane.aircraftDefinitionType.CabinHeight;
				emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[j].SmokeEvent[1].Size.Z = ((elevgenScenario.ElevgenDanger.ElevgenSmokeSource[j].ElevgenRange2Post - elevgenScenario.ElevgenDanger.ElevgenSmokeSource[j].ElevgenRange1Post) / 100) * airplane.aircraftDefinitionType.CabinLength;
				emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[j].SmokeEvent[1].Position = new Schemas.CoordinatePositionType();
				((Schemas.CoordinatePositionType)emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[j].SmokeEvent[1].Position).X = 0;
				((Schemas.CoordinatePositionType)emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[j].SmokeEvent[1].Position).Y = (airplane.aircraftDefinitionType.MainGearHeight + airplane.aircraftDefinitionType.CabinHeight)/2;
				((Schemas.CoordinatePositionType)emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[j].SmokeEvent[1].Position).Z = (((elevgenScenario.ElevgenDanger.ElevgenSmokeSource[j].ElevgenRange2Post - elevgenScenario.ElevgenDanger.ElevgenSmokeSource[j].ElevgenRange1Post)/2 + elevgenScenario.ElevgenDanger.ElevgenSmokeSource[j].ElevgenRange1Post) / 100) * airplane.aircraftDefinitionType.CabinLength - (airplane.aircraftDefinitionType.CabinLength - airplane.aircraftDefinitionType.MainGearDistanceFromFront);
			}
		}

		//fire tracks
		if(elevgenScenario.ElevgenDanger.ElevgenFireSource != null) {
			// Fire sources use the same two-event Pre/Post layout and geometry as smoke, without a
			// density or kind.
			emergencyScenario.DynamicData.AircraftTracks.FireTrack = new Schemas.FireTrackType[elevgenScenario.ElevgenDanger.ElevgenFireSource.Length];
			for(int j=0; j<emergencyScenario.DynamicData.AircraftTracks.FireTrack.Length; j++){
				emergencyScenario.DynamicData.AircraftTracks.FireTrack[j] = new Schemas.FireTrackType();
				emergencyScenario.DynamicData.AircraftTracks.FireTrack[j].FireEvent = new Schemas.FireEventType[2];

				emergencyScenario.DynamicData.AircraftTracks.FireTrack[j].FireEvent[0] = new Schemas.FireEventType();
				emergencyScenario.DynamicData.AircraftTracks.FireTrack[j].FireEvent[0].TimeStamp = evacuationStartTime;
				emergencyScenario.DynamicData.AircraftTracks.FireTrack[j].FireEvent[0].Size = new Schemas.SizeType();
				emergencyScenario.DynamicData.AircraftTracks.FireTrack[j].FireEvent[0].Size.X = airplane.aircraftDefinitionType.CabinWidth;
				emergencyScenario.DynamicData.AircraftTracks.FireTrack[j].FireEvent[0].Size.Y = airplane.aircraftDefinitionType.MainGearHeight + airplane.aircraftDefinitionType.CabinHeight;
				emergencyScenario.DynamicData.AircraftTracks.FireTrack[j].FireEvent[0].Size.Z = ((elevgenScenario.ElevgenDanger.ElevgenFireSource[j].ElevgenRange2Pre - elevgenScenario.ElevgenDanger.ElevgenFireSource[j].ElevgenRange1Pre) / 100) * airplane.aircraftDefinitionType.CabinLength;
				emergencyScenario.DynamicData.AircraftTracks.FireTrack[j].FireEvent[0].Position = new Schemas.CoordinatePositionType();
				((Schemas.CoordinatePositionType)emergencyScenario.DynamicData.AircraftTracks.FireTrack[j].FireEvent[0].Position).X = 0;
				((Schemas.CoordinatePositionType)emergencyScenario.DynamicData.AircraftTracks.FireTrack[j].FireEvent[0].Position).Y = (airplane.aircraftDefinitionType.MainGearHeight + airplane.aircraftDefinitionType.CabinHeight)/2;
				((Schemas.CoordinatePositionType)emergencyScenario.DynamicData.AircraftTracks.FireTrack[j].FireEvent[0].Position).Z = (((elevgenScenario.ElevgenDanger.ElevgenFireSource[j].ElevgenRange2Pre - elevgenScenario.ElevgenDanger.ElevgenFireSource[j].ElevgenRange1Pre)/2 + elevgenScenario.ElevgenDanger.ElevgenFireSource[j].ElevgenRange1Pre) / 100) * airplane.aircraftDefinitionType.CabinLength - (airplane.aircraftDefinitionType.CabinLength - airplane.aircraftDefinitionType.MainGearDistanceFromFront);
			
				emergencyScenario.DynamicData.AircraftTracks.FireTrack[j].FireEvent[1] = new Schemas.FireEventType();
				emergencyScenario.DynamicData.AircraftTracks.FireTrack[j].FireEvent[1].TimeStamp = evacuationStartTime.AddSeconds(elevgenScenario.ElevgenDanger.ElevgenFireSource[j].ElevgenTimeFromPreToPost);
				emergencyScenario.DynamicData.AircraftTracks.FireTrack[j].FireEvent[1].Size = new Schemas.SizeType();
				emergencyScenario.DynamicData.AircraftTracks.FireTrack[j].FireEvent[1].Size.X = airplane.aircraftDefinitionType.CabinWidth;
				emergencyScenario.DynamicData.AircraftTracks.FireTrack[j].FireEvent[1].Size.Y = airplane.aircraftDefinitionType.MainGearHeight + airplane.aircraftDefinitionType.CabinHeight;
				emergencyScenario.DynamicData.AircraftTracks.FireTrack[j].FireEvent[1].Size.Z = ((elevgenScenario.ElevgenDanger.ElevgenFireSource[j].ElevgenRange2Post - elevgenScenario.ElevgenDanger.ElevgenFireSource[j].ElevgenRange1Post) / 100) * airplane.aircraftDefinitionType.CabinLength;
				emergencyScenario.DynamicData.AircraftTracks.FireTrack[j].FireEvent[1].Position = new Schemas.CoordinatePositionType();
				((Schemas.CoordinatePositionType)emergencyScenario.DynamicData.AircraftTracks.FireTrack[j].FireEvent[1].Position).X = 0;
				((Schemas.CoordinatePositionType)emergencyScenario.DynamicData.AircraftTracks.FireTrack[j].FireEvent[1].Position).Y = (airplane.aircraftDefinitionType.MainGearHeight + airplane.aircraftDefinitionType.CabinHeight)/2;
				((Schemas.CoordinatePositionType)emergencyScenario.DynamicData.AircraftTracks.FireTrack[j].FireEvent[1].Position).Z = (((elevgenScenario.ElevgenDanger.ElevgenFireSource[j].ElevgenRange2Post - elevgenScenario.ElevgenDanger.ElevgenFireSource[j].ElevgenRange1Post)/2 + elevgenScenario.ElevgenDanger.ElevgenFireSource[j].ElevgenRange1Post) / 100) * airplane.aircraftDefinitionType.CabinLength - (airplane.aircraftDefinitionType.CabinLength - airplane.aircraftDefinitionType.MainGearDistanceFromFront);
			}
		}
		
		//door tracks
		int orwLength = 0;
		int flElength = 0;
		// Either exit array may be null; a null array counts as zero exits.
		if(airplane.aircraftDefinitionType.OverwingExits != null){
			orwLength = airplane.aircraftDefinitionType.OverwingExits.Length;
		}
		if(airplane.aircraftDefinitionType.FloorLevelExits != null){
			flElength = airplane.aircraftDefinitionType.FloorLevelExits.Length;
		}
		// Door tracks hold the overwing exits first and then the floor-level exits, all openable
		// from startTime; doorIndex runs across both loops.
		emergencyScenario.DynamicData.AircraftTracks.DoorStatusTrack = new Schemas.DoorStatusTrackType[orwLength+flElength];
		int doorIndex = 0;
		int k = 0;
		List<string> uniqueSlideNames = new List<string>();
		if(orwLength > 0){
			for(int i=0; i<airplane.aircraftDefinitionType.OverwingExits.Length; i++){
				emergencyScenario.DynamicData.AircraftTracks.DoorStatusTrack[doorIndex] =  new Schemas.DoorStatusTrackType();
				emergencyScenario.DynamicData.AircraftTracks.DoorStatusTrack[doorIndex].ExitName = airplane.aircraftDefinitionType.OverwingExits[i].DoorName;
				emergencyScenario.DynamicData.AircraftTracks.DoorStatusTrack[doorIndex].DoorStatusEvent = new Schemas.DoorStatusEventType[1];
				emergencyScenario.DynamicData.AircraftTracks.DoorStatusTrack[doorIndex].DoorStatusEvent[0] =  new Schemas.DoorStatusEventType();
				emergencyScenario.DynamicData.AircraftTracks.DoorStatusTrack[doorIndex].DoorStatusEvent[0].Openable = true;
				emergencyScenario.DynamicData.AircraftTracks.DoorStatusTrack[doorIndex].DoorStatusEvent[0].TimeStamp = startTime;
				doorIndex++;

				// Several overwing exits can share one slide, so each non-empty slide name is
				// collected once, in first-seen order.
				if(airplane.aircraftDefinitionType.OverwingExits[i].SlideName != string.Empty && !uniqueSlideNames.Contains(airplane.aircraftDefinitionType.OverwingExits[i].SlideName))
					uniqueSlideNames.Add(airplane.aircraftDefinitionType.OverwingExits[i].SlideName);
			}
		}

		//slide tracks
		emergencyScenario.DynamicData.AircraftTracks.SlideStatusTrack = new Schemas.SlideStatusTrackType[uniqueSlideNames.Count+flElength];
		// Slide tracks hold one entry per distinct overwing slide name first and then one per
		// floor-level exit, named after the exit; k carries on into the floor-level loop, which
		// fills the rest of the array sized above.
		foreach(string slideName in uniqueSlideNames){
			emergencyScenario.DynamicData.AircraftTracks.SlideStatusTrack[k] = new Schemas.SlideStatusTrackType();
			emergencyScenario.DynamicData.AircraftTracks.SlideStatusTrack[k].ExitName = slideName;
			emergencyScenario.DynamicData.AircraftTracks.SlideStatusTrack[k].SlideStatusEvent = new Schemas.SlideStatusEventType[1];
			emergencyScenario.DynamicData.AircraftTracks.SlideStatusTrack[k].SlideStatusEvent[0] = new Schemas.SlideStatusEventType();
			emergencyScenario.DynamicData.AircraftTracks.SlideStatusTrack[k].SlideStatusEvent[0].Deployable = true;
			emergencyScenario.DynamicData.AircraftTracks.SlideStatusTrack[k].SlideStatusEvent[0].TimeStamp = startTime;
			k++;
		}

		//door/slide tracks
		if(flElength > 0){
			for(int i=0; i<airplane.aircraftDefinitionType.FloorLevelExits.Length; i++){
				emergencyScenario.DynamicData.AircraftTracks.DoorStatusTrack[doorIndex] =  new Schemas.DoorStatusTrackType();
				emergencyScenario.DynamicData.AircraftTracks.DoorStatusTrack[doorIndex].ExitName = airplane.aircraftDefinitionType.FloorLevelExits[i].Name;
				emergencyScenario.DynamicData.AircraftTracks.DoorStatusTrack[doorIndex].DoorStatusEvent = new Schemas.DoorStatusEventType[1];
				emergencyScenario.DynamicData.AircraftTracks.DoorStatusTrack[doorIndex].DoorStatusEvent[0] =  new Schemas.DoorStatusEventType();
				emergencyScenario.DynamicData.AircraftTracks.DoorStatusTrack[doorIndex].DoorStatusEvent[0].Openable = true;
				emergencyScenario.DynamicData.AircraftTracks.DoorStatusTrack[doorIndex].DoorStatusEvent[0].TimeStamp = startTime;
				doorIndex++;

				emergencyScenario.DynamicData.AircraftTracks.SlideStatusTrack[k] = new Schemas.SlideStatusTrackType();
				emergencyScenario.DynamicData.AircraftTracks.SlideStatusTrack[k].ExitName = airplane.aircraftDefinitionType.FloorLevelExits[i].Name;
				emergencyScenario.DynamicData.AircraftTracks.SlideStatusTrack[k].SlideStatusEvent = new Schemas.SlideStatusEventType[1];
				emergencyScenario.DynamicData.AircraftTracks.SlideStatusTrack[k].SlideStatusEvent[0] = new Schemas.SlideStatusEventType();
				emergencyScenario.DynamicData.AircraftTracks.SlideStatusTrack[k].SlideStatusEvent[0].Deployable = true;
				emergencyScenario.DynamicData.AircraftTracks.SlideStatusTrack[k].SlideStatusEvent[0].TimeStamp = startTime;
				k++;
			}
			
		}
		
		// Arrays are sized by enum name count and indexed by casting enum members, so these tables
		// rely on the enum values running 0 to count-1. Expected values are percentages, here a
		// 50/50 gender split.
		genderExpectedFrequencies = new double[Enum.GetNames(typeof(Schemas.GenderType)).Length];
		genderExpectedFrequencies[(int)Schemas.GenderType.Male] = 50;
		genderExpectedFrequencies[(int)Schemas.GenderType.Female] = 50;
		genderObservedFrequencies = new int[Enum.GetNames(typeof(Schemas.GenderType)).Length];		
		
		// The scenario's error percentages become the targets for ChooseError; an error at 0% can
		// never be picked.
		errorExpectedFrequencies = new double[Enum.GetNames(typeof(Schemas.ErrorType)).Length];
		errorExpectedFrequencies[(int)Schemas.ErrorType.NoBrace] = elevgenScenario.ElevgenPassengersAndCrew.ElevgenNoBracePercentage;
		errorExpectedFrequencies[(int)Schemas.ErrorType.NoLifeVest] = elevgenScenario.ElevgenPassengersAndCrew.ElevgenNoTakeLifeVestPercentage;
		errorExpectedFrequencies[(int)Schemas.ErrorType.InflateOnSeat] = elevgenScenario.ElevgenPassengersAndCrew.ElevgenInflateLifeVestOnSeatPercentage;
		errorExpectedFrequencies[(int)Schemas.ErrorType.AisleInflation] = elevgenScenario.ElevgenPassengersAndCrew.ElevgenInflateLifeVestAfterAislePercentage;
		errorExpectedFrequencies[(int)Schemas.ErrorType.TakeLuggage] = elevgenScenario.ElevgenPassengersAndCrew.ElevgenTakeLuggagePercentage;
		errorExpectedFrequencies[(int)Schemas.ErrorType.NonReachableExit] = elevgenScenario.ElevgenPassengersAndCrew.ElevgenNonClosestExitPercentage;
		errorExpectedFrequencies[(int)Schemas.ErrorType.IgnoreSmoke] = elevgenScenario.ElevgenPassengersAndCrew.ElevgenIgnoreSmokePercentage;
		errorExpectedFrequencies[(int)Schemas.ErrorType.IgnoreFlames] = elevgenScenario.ElevgenPassengersAndCrew.ElevgenIgnoreFlamesPercentage;
		errorExpectedFrequencies[(int)Schemas.ErrorType.NotInflateLifeVest] = elevgenScenario.ElevgenPassengersAndCrew.ElevgenNoInflateLifeVestPercentage;
		errorExpectedFrequencies[(int)Schemas.ErrorType.NoError] = elevgenScenario.ElevgenPassengersAndCrew.ElevgenNoErrorPercentage;
		errorObservedFrequencies = new int[Enum.GetNames(typeof(Schemas.ErrorType)).Length];
		
		if(emergencyScenario.StaticData.MandatoryData.PassengerNumber > 0){
			emergencyScenario.DynamicData.PassengersTracks = new Schemas.PassengerBehaviorTrackType[emergencyScenario.StaticData.MandatoryData.PassengerNumber];
			
			// allSeats is the pool of seats that passengers can be drawn from, and seats are
			// removed from it as they are used or excluded.
			List<Seat> allSeats = airplane.GetAllSeats();
			
			// A width percentage is mapped onto a coordinate centred on the cabin axis; 50% of a
			// 4-wide cabin gives 0.5*4 - 2 = 0.
			float userRightFloorCoordinate = (float)((elevgenScenario.ElevgenPassengersAndCrew.ElevgenUserSeatWidthPercentage/100.0) * (airplane.aircraftDefinitionType.CabinWidth) - (airplane.aircraftDefinitionType.CabinWidth/2.0));
			float userTopFloorCoordinate = (float)(airplane.aircraftDefinitionType.MainGearHeight);
			// A length percentage is mapped with the gear offset; for CabinLength 30 and
			// MainGearDistanceFromFront 20, 50% gives 15 - 10 = 5.
			float userFrontFloorCoordinate = (float)((elevgenScenario.ElevgenPassengersAndCrew.ElevgenUserSeatLengthPercentage/100.0) * airplane.aircraftDefinitionType.CabinLength - (airplane.aircraftDefinitionType.CabinLength - airplane.aircraftDefinitionType.MainGearDistanceFromFront));
			
			// The user is the track at index 0, seated at the seat nearest the requested point,
			// with no error and the ExitPlane behaviour from evacuationStartTime.
			Seat userSeat = airplane.GetSeatClosestToPosition(new Vector3(userRightFloorCoordinate, userTopFloorCoordinate, userFrontFloorCoordinate));
			emergencyScenario.DynamicData.PassengersTracks[0] = new Schemas.PassengerBehaviorTrackType();
			emergencyScenario.DynamicData.PassengersTracks[0].Tag = new string[1];
			emergencyScenario.DynamicData.PassengersTracks[0].Tag[0]="User";
			emergencyScenario.DynamicData.PassengersTracks[0].InitialSeat = new Schemas.SeatType();
			emergencyScenario.DynamicData.PassengersTracks[0].InitialSeat.Row = userSeat.row;
			emergencyScenario.DynamicData.PassengersTracks[0].InitialSeat.Column = userSeat.column;
			emergencyScenario.DynamicData.PassengersTracks[0].Error = Schemas.ErrorType.NoError;
			emergencyScenario.DynamicData.PassengersTracks[0].PersonBehaviorEvent = new Schemas.PersonBehaviorEventType[1];
			emergencyScenario.DynamicData.PassengersTracks[0].PersonBehaviorEvent[0] = new Schemas.PersonBehaviorEventType();
			emergencyScenario.DynamicData.PassengersTracks[0].PersonBehaviorEvent[0].Behavior = new Schemas.PersonBehaviorType();
			emergencyScenario.DynamicData.PassengersTracks[0].PersonBehaviorEvent[0].Behavior.Name="ExitPlane";
			emergencyScenario.DynamicData.PassengersTracks[0].PersonBehaviorEvent[0].Behavior.Target = airplane.FindClosestUsableExit(userSeat.gameObject.GetComponent<Transform>().position, new List<string>());
			emergencyScenario.DynamicData.PassengersTracks[0].PersonBehaviorEvent[0].TimeStamp = evacuationStartTime;

			// The user's seat leaves the pool so that no passenger is drawn onto it.
			allSeats.Remove(userSeat);
			// Depending on the user's column, some same-row seats are also left empty: B and C for
			// A, C for B, D for E, and D and E for F. When the row has no such seat, Find returns
			// null and removing null leaves the list unchanged.
			if(userSeat.column == Schemas.SeatColumnType.A){
				allSeats.Remove(allSeats.Find(delegate(Seat s) { return s.row == userSeat.row && s.column==Schemas.SeatColumnType.B;}));
				allSeats.Remove(allSeats.Find(delegate(Seat s) { return s.row == userSeat.row && s.column==Schemas.SeatColumnType.C;}));
			}
			else if(userSeat.column == Schemas.SeatColumnType.B){
				allSeats.Remove(allSeats.Find(delegate(Seat s) { return s.row == userSeat.row && s.column==Schemas.SeatColumnType.C;}));
			}
			else if(userSeat.column == Schemas.SeatColumnType.E){
				allSeats.Remove(allSeats.Find(delegate(Seat s) { return s.row == userSeat.row && s.column==Schemas.SeatColumnType.D;}));
			}
			else if(userSeat.column == Schemas.SeatColumnType.F){
				allSeats.Remove(allSeats.Find(delegate(Seat s) { return s.row == userSeat.row && s.column==Schemas.SeatColumnType.D;}));
				allSeats.Remove(allSeats.Find(delegate(Seat s) { return s.row == userSeat.row && s.column==Schemas.SeatColumnType.E;}));
			}
			
			// Every seat in a row that has an overwing exit is taken out of the pool, so the
			// random passengers are never placed in those rows.
			if(orwLength > 0){
				for(int j=0; j<airplane.aircraftDefinitionType.OverwingExits.Length; j++){
					Seat otherSeatInRow = allSeats.Find(delegate(Seat s) { return s.row == airplane.aircraftDefinitionType.OverwingExits[j].Row;});
					while(otherSeatInRow != null){
						allSeats.Remove(otherSeatInRow);
						otherSeatInRow = allSeats.Find(delegate(Seat s) { return s.row == airplane.aircraftDefinitionType.OverwingExits[j].Row;});
					}
				}
			}
			// Seats are drawn at random without replacement; PassengerNumber is first capped to
			// the seats left in the pool plus the trainee.
			if(emergencyScenario.StaticData.MandatoryData.PassengerNumber > allSeats.Count + 1){
				emergencyScenario.StaticData.MandatoryData.PassengerNumber = allSeats.Count + 1;
				Schemas.PassengerBehaviorTrackType[] cappedTracks = emergencyScenario.DynamicData.PassengersTracks;
				// Resizing can only shrink here; Array.Resize works on a local, so the shorter
				// array has to be stored back on the scenario.
				Array.Resize(ref cappedTracks, emergencyScenario.StaticData.MandatoryData.PassengerNumber);
				emergencyScenario.DynamicData.PassengersTracks = cappedTracks;
			}
			// The loop starts at 1 because index 0 is already the user.
			for(int i=1; i<emergencyScenario.StaticData.MandatoryData.PassengerNumber; i++){

				emergencyScenario.DynamicData.PassengersTracks[i] = new Schemas.PassengerBehaviorTrackType();
				
				// Random.Range with int bounds excludes the upper bound, so any pool index can be
				// drawn; the seat is removed at the end of the iteration, which keeps the draw
				// without replacement.
				Seat s = allSeats[UnityEngine.Random.Range(0,allSeats.Count)];
				
				emergencyScenario.DynamicData.PassengersTracks[i].Tag = new string[1];
				// The tag joins the row and the column enum name, for example "Passenger 12A"; the
				// target-list expansion below copies these tags.
				emergencyScenario.DynamicData.PassengersTracks[i].Tag[0]="Passenger " + s.row + s.column;
				
				emergencyScenario.DynamicData.PassengersTracks[i].InitialSeat = new Schemas.SeatType();
				emergencyScenario.DynamicData.PassengersTracks[i].InitialSeat.Row = s.row;
				emergencyScenario.DynamicData.PassengersTracks[i].InitialSeat.Column = s.column;

				emergencyScenario.DynamicData.PassengersTracks[i].AgeRange = Schemas.AgeRangeType.Adult;
				// Each call updates the running counts, so the sequence of genders and errors
				// depends on how many passengers came before.
				emergencyScenario.DynamicData.PassengersTracks[i].Gender = ChooseGender();
				emergencyScenario.DynamicData.PassengersTracks[i].Error = ChooseError();
				emergencyScenario.DynamicData.PassengersTracks[i].PersonBehaviorEvent = new Schemas.PersonBehaviorEventType[1];
				emergencyScenario.DynamicData.PassengersTracks[i].PersonBehaviorEvent[0] = new Schemas.PersonBehaviorEventType();
				emergencyScenario.DynamicData.PassengersTracks[i].PersonBehaviorEvent[0].Behavior = new Schemas.PersonBehaviorType();
				emergencyScenario.DynamicData.PassengersTracks[i].PersonBehaviorEvent[0].Behavior.Name="ExitPlane";
				emergencyScenario.DynamicData.PassengersTracks[i].PersonBehaviorEvent[0].Behavior.Target = airplane.FindClosestUsableExit(s.gameObject.GetComponent<Transform>().position, new List<string>());
				emergencyScenario.DynamicData.PassengersTracks[i].PersonBehaviorEvent[0].TimeStamp = evacuationStartTime;
				
				allSeats.Remove(s);
			}
		}

		// Two slots indexed by HealthReportType; the functional share is 100 minus the injured
		// percentage.
		crewKoExpectedFrequencies = new double[2];
		crewKoExpectedFrequencies[(int)Schemas.HealthReportType.Functional] = 100-elevgenScenario.ElevgenPassengersAndCrew.ElevgenInjuredCrewPercentage;
		crewKoExpectedFrequencies[(int)Schemas.HealthReportType.NotFunctional] = elevgenScenario.ElevgenPassengersAndCrew.ElevgenInjuredCrewPercentage;
		crewKoObservedFrequencies = new int[2];
		
		if(emergencyScenario.StaticData.MandatoryData.CabinCrewNumber > 0){

			List<Schemas.CrewBehaviorTrackType> crewTracks = new List<Schemas.CrewBehaviorTrackType>();

			Schemas.CrewBehaviorTrackType crewTrack;
			int crewPosition = 0;

			// One crew member is considered per floor-level exit that has a mandatory flight
			// assistant.
			for(int j=0; j<airplane.aircraftDefinitionType.FloorLevelExits.Length; j++){

				// ChooseInjured runs, and updates its counts, only for exits with a mandatory
				// assistant because of the short-circuit; an injured pick simply adds no track.
				if(airplane.aircraftDefinitionType.FloorLevelExits[j].HasMandatoryFlightAssistant && !ChooseInjured()){

					crewTrack = new Schemas.CrewBehaviorTrackType();

					crewTrack.Tag = new string[1];
					// Crew tags and seat placeholders take the exit name, and the crew member's
					// target is that same exit.
					crewTrack.Tag[0] = "Flight Assistant " + airplane.aircraftDefinitionType.FloorLevelExits[j].Name;
					crewTrack.InitialPosition = new Schemas.PlaceholderPositionType();
					((Schemas.PlaceholderPositionType)crewTrack.InitialPosition).PlaceholderName = "CSeat" + airplane.aircraftDefinitionType.FloorLevelExits[j].Name;

					//alternating male/female crew, just to have a more comprehensive scenario
					if(crewPosition % 2 == 0)
						crewTrack.Gender = Schemas.GenderType.Female;
					else
						crewTrack.Gender = Schemas.GenderType.Male;

					crewTrack.PersonBehaviorEvent = new Schemas.PersonBehaviorEventType[1];
					crewTrack.PersonBehaviorEvent[0] = new Schemas.PersonBehaviorEventType();
					crewTrack.PersonBehaviorEvent[0].Behavior = new Schemas.PersonBehaviorType();
					crewTrack.PersonBehaviorEvent[0].Behavior.Name="ReachAndAssistOnExit";
					crewTrack.PersonBehaviorEvent[0].Behavior.Target = airplane.aircraftDefinitionType.FloorLevelExits[j].Name;
					crewTrack.PersonBehaviorEvent[0].TimeStamp = evacuationStartTime;
					
					crewTracks.Add(crewTrack);
					crewPosition++;
				}
			}

			// The array holds only the crew that were added, so its length can be below
			// CabinCrewNumber.
			emergencyScenario.DynamicData.CrewTracks = crewTracks.ToArray();
		}




		// FindAll returns a separate list, so the source list can be changed inside ForEach. "a,b"
		// is removed and "a" and "b" are appended at the end, with no trimming of spaces.
		interestingEventsList.FindAll(delegate(string x) {return x.Contains(",");}).ForEach(
			delegate(string x)
			{
				interestingEventsList.Remove(x);
				string[] newArray = x.Split(',');
				for(int i=0; i<newArray.Length; i++)
					interestingEventsList.Add(newArray[i]);
			});

		string target;
		
		// Only the first "Flight Assistant *" entry is removed, and it is replaced by every crew
		// tag in crew-track order.
		target = inFlightPermanentTargetsList.Find(delegate(string x) { return x=="Flight Assistant *";});
		if (target != null){
			inFlightPermanentTargetsList.Remove(target);
			for(int i=0; i<emergencyScenario.DynamicData.CrewTracks.Length; i++){
				inFlightPermanentTargetsList.Add(emergencyScenario.DynamicData.CrewTracks[i].Tag[0]);
			}
		}	
		target = inFlightPermanentTargetsList.Find(delegate(string x) { return x=="Passenger *";});
		if (target != null){	
			inFlightPermanentTargetsList.Remove(target);
			// Starting at 1 leaves the user out of the expanded passenger targets.
			for(int i=1; i<emergencyScenario.DynamicData.PassengersTracks.Length; i++){	
				inFlightPermanentTargetsList.Add(emergencyScenario.DynamicData.PassengersTracks[i].Tag[0]);
			}	
		}
		target = evacuationPermanentTargetsList.Find(delegate(string x) { return x=="Flight Assistant *";});
		if (target != null){
			evacuationPermanentTargetsList.Remove(target);
			for(int i=0; i<emergencyScenario.DynamicData.CrewTracks.Length; i++){
				evacuationPermanentTargetsList.Add(emergencyScenario.DynamicData.CrewTracks[i].Tag[0]);
			}
		}	
		target = evacuationPermanentTargetsList.Find(delegate(string x) { return x=="Passenger *";});
		if (target != null){	
			evacuationPermanentTargetsList.Remove(target);
			for(int i=1; i<emergencyScenario.DynamicData.PassengersTracks.Length; i++){	
				evacuationPermanentTargetsList.Add(emergencyScenario.DynamicData.PassengersTracks[i].Tag[0]);
			}	
		}
		
		//camera tracks
		Schemas.CameraTracksType tempCameraTracks = new Schemas.CameraTracksType();
		
		//interesting events track
		tempCameraTracks.InterestingEventsTrack = new Schemas.InterestingEventsTrackType();
		// All interesting events are given in a single event at startTime.
		tempCameraTracks.InterestingEventsTrack.InterestingEventsEvent = new Schemas.InterestingEventsEventType[1];
		tempCameraTracks.InterestingEventsTrack.InterestingEventsEvent[0] = new Schemas.InterestingEventsEventType();
		tempCameraTracks.InterestingEventsTrack.InterestingEventsEvent[0].TimeStamp = startTime;
		tempCameraTracks.InterestingEventsTrack.InterestingEventsEvent[0].InterestingEventName = interestingEventsList.ToArray();
		
		//permanent targets tracks
		tempCameraTracks.PermanentTargetsTrack = new Schemas.PermanentTargetsTrackType();
		// A positive phase yields in-flight targets at startTime and then evacuation targets at
		// evacuationStartTime, 0 yields only the evacuation targets, and a negative phase yields
		// only the in-flight ones.
		if(evacuationPhase >0){
			tempCameraTracks.PermanentTargetsTrack.PermanentTargetsEvent = new Schemas.PermanentTargetsEventType[2];
			tempCameraTracks.PermanentTargetsTrack.PermanentTargetsEvent[0] = new Schemas.PermanentTargetsEventType();
			tempCameraTracks.PermanentTargetsTrack.PermanentTargetsEvent[0].TimeStamp = startTime;
			tempCameraTracks.PermanentTargetsTrack.PermanentTargetsEvent[0].PermanentTarget = inFlightPermanentTargetsList.ToArray();
			tempCameraTracks.PermanentTargetsTrack.PermanentTargetsEvent[1] = new Schemas.PermanentTargetsEventType();
			tempCameraTracks.PermanentTargetsTrack.PermanentTargetsEvent[1].TimeStamp = evacuationStartTime;
			tempCameraTracks.PermanentTargetsTrack.PermanentTargetsEvent[1].PermanentTarget = evacuationPermanentTargetsList.ToArray();
		} else if(evacuationPhase == 0) { 
			tempCameraTracks.PermanentTargetsTrack.PermanentTargetsEvent = new Schemas.PermanentTargetsEventType[1];
			tempCameraTracks.PermanentTargetsTrack.PermanentTargetsEvent[0] = new Schemas.PermanentTargetsEventType();
			tempCameraTracks.PermanentTargetsTrack.PermanentTargetsEvent[0].TimeStamp = evacuationStartTime;
			tempCameraTracks.PermanentTargetsTrack.PermanentTargetsEvent[0].PermanentTarget = evacuationPermanentTargetsList.ToArray();
		} else { 
			tempCameraTracks.PermanentTargetsTrack.PermanentTargetsEvent = new Schemas.PermanentTargetsEventType[1];
			tempCameraTracks.PermanentTargetsTrack.PermanentTargetsEvent[0] = new Schemas.PermanentTargetsEventType();
			tempCameraTracks.PermanentTargetsTrack.PermanentTargetsEvent[0].TimeStamp = startTime;
			tempCameraTracks.PermanentTargetsTrack.PermanentTargetsEvent[0].PermanentTarget = inFlightPermanentTargetsList.ToArray();
		}

		emergencyScenario.DynamicData.CameraTracks = tempCameraTracks;
	}

	/// <summary>
	/// Builds the audio tracks from the phase, times and flight-phase and place tracks set by
	/// PreTerrainScenarioTranslation. It needs a scene object named PassengerTriggeredAudioSources
	/// with children named Aisles and SeatBlocks, whose children's names become the placeholder
	/// sources.
	/// </summary>
	public static void PostTerrainScenarioTranslation(Schemas.ElevgenScenarioType elevgenScenario, 
	                                                  Schemas.EmergencyScenarioType emergencyScenario, 
	                                                  Airplane airplane){

		Transform tempPassengerTriggeredAudioSources = GameObject.Find("PassengerTriggeredAudioSources").GetComponent<Transform>();

		//AudioTracks
		Schemas.AudioTrackType[] aisleAudioTracks = new Schemas.AudioTrackType[0];
		// Aisle chatter is added only from a phase of 0 upwards, with one looping track per Aisles
		// child starting at evacuationStartTime; otherwise the array stays empty.
		if(evacuationPhase >= 0){
			Transform tempAisles = tempPassengerTriggeredAudioSources.Find("Aisles");
			aisleAudioTracks = new Schemas.AudioTrackType[tempAisles.childCount];
			for(int i=0; i<aisleAudioTracks.Length; i++){
				aisleAudioTracks[i] = new Schemas.AudioTrackType();
				aisleAudioTracks[i].Source = new Schemas.PlaceholderPositionType();
				aisleAudioTracks[i].Source.PlaceholderName = tempAisles.GetChild(i).name;
				aisleAudioTracks[i].AudioEvent = new Schemas.AudioEventType[1];
				aisleAudioTracks[i].AudioEvent[0] = new Schemas.AudioEventType();
				aisleAudioTracks[i].AudioEvent[0].ResourceName = "Crowd/EvacuationChatteringDoorsAndAisles1";
				aisleAudioTracks[i].AudioEvent[0].Loop = true;
				aisleAudioTracks[i].AudioEvent[0].Volume = 1.0;
				aisleAudioTracks[i].AudioEvent[0].TimeStamp = evacuationStartTime;
			}
		}

		Transform tempSeats = tempPassengerTriggeredAudioSources.Find("SeatBlocks");
		Schemas.AudioTrackType[] seatAudioTracks = new Schemas.AudioTrackType[tempSeats.childCount];
		for(int i=0; i<seatAudioTracks.Length; i++){
			seatAudioTracks[i] = new Schemas.AudioTrackType();
			seatAudioTracks[i].Source = new Schemas.PlaceholderPositionType();
			seatAudioTracks[i].Source.PlaceholderName = tempSeats.GetChild(i).name;
			// Seat blocks play evacuation chatter when the phase is 0, switch from engine chatter
			// to evacuation chatter when it is positive, and play only engine chatter when it is
			// negative.
			if(evacuationPhase == 0){
				seatAudioTracks[i].AudioEvent = new Schemas.AudioEventType[1];
				seatAudioTracks[i].AudioEvent[0] = new Schemas.AudioEventType();
				seatAudioTracks[i].AudioEvent[0].ResourceName = "Crowd/EvacuationChatteringSeats1";
				seatAudioTracks[i].AudioEvent[0].Loop = true;
				seatAudioTracks[i].AudioEvent[0].Volume = 0.5;
				seatAudioTracks[i].AudioEvent[0].TimeStamp = evacuationStartTime;
			}else if (evacuationPhase > 0){
				seatAudioTracks[i].AudioEvent = new Schemas.AudioEventType[2];
				seatAudioTracks[i].AudioEvent[0] = new Schemas.AudioEventType();
				seatAudioTracks[i].AudioEvent[0].ResourceName = "Crowd/LowChatteringWithEngine";
				seatAudioTracks[i].AudioEvent[0].Loop = true;
				seatAudioTracks[i].AudioEvent[0].Volume = 0.5;
				seatAudioTracks[i].AudioEvent[0].TimeStamp = startTime;
				seatAudioTracks[i].AudioEvent[1] = new Schemas.AudioEventType();
				seatAudioTracks[i].AudioEvent[1].ResourceName = "Crowd/EvacuationChatteringSeats1";
				seatAudioTracks[i].AudioEvent[1].Loop = true;
				seatAudioTracks[i].AudioEvent[1].Volume = 0.5;
				seatAudioTracks[i].AudioEvent[1].TimeStamp = evacuationStartTime;
			}else{
				seatAudioTracks[i].AudioEvent = new Schemas.AudioEventType[1];
				seatAudioTracks[i].AudioEvent[0] = new Schemas.AudioEventType();
				seatAudioTracks[i].AudioEvent[0].ResourceName = "Crowd/LowChatteringWithEngine";
				seatAudioTracks[i].AudioEvent[0].Loop = true;
				seatAudioTracks[i].AudioEvent[0].Volume = 0.5;
				seatAudioTracks[i].AudioEvent[0].TimeStamp = startTime;
			}
		}

		// The public-address track gets two announcements for each PostImpact entry in the
		// flight-phase track, in English for the source name, with Chinese and Italian subtitles.
		Schemas.AudioTrackType publicAddressTrack = new Schemas.AudioTrackType();
		publicAddressTrack.Source = new Schemas.PlaceholderPositionType();
		publicAddressTrack.Source.PlaceholderName = "PublicAddressSystemEN";
		List<Schemas.AudioEventType> audioEvents = new List<Schemas.AudioEventType>();
		for(int i=0; i<emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent.Length; i++){
			if(emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent[i].FlightPhase == Schemas.FlightPhaseType.PostImpact){
				Schemas.AudioEventType tmp = new Schemas.AudioEventType();
				tmp.ResourceName = "PASystemMessages/EvacuationCP";
				tmp.Loop = false;
				tmp.Volume = 1.0;
				// For the first flight-phase entry the general message is 3 seconds after its time
				// and the instruction message 6 seconds after; later entries use 0 and 3 seconds.
				if(i == 0)
					tmp.TimeStamp = emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent[i].TimeStamp.AddSeconds(3.0);
				else
					tmp.TimeStamp = emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent[i].TimeStamp;
				tmp.Subtitle = "紧急情况! 疏散! 疏散!";
				tmp.ItalianSubtitle = "Questa è un'emergenza. Evacuazione! Evacuazione!";
				audioEvents.Add(tmp);
				// Only the first place event decides between the water and land instructions.
				if(emergencyScenario.DynamicData.SettingTracks.PlaceTrack.PlaceEvent[0].Place == Schemas.PlaceType.River){
					tmp = new Schemas.AudioEventType();
					tmp.ResourceName = "PASystemMessages/EvacuationFAWater";
					tmp.Loop = false;
					tmp.Volume = 1.0;
					if(i == 0)
						tmp.TimeStamp = emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent[i].TimeStamp.AddSeconds(6.0);
					else
						tmp.TimeStamp = emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent[i].TimeStamp.AddSeconds(3.0);
					tmp.Subtitle = "解开座椅安全带. 把救生衣拿出来穿上.\\n救生衣在你的座位下方. 离开飞机的时候再给它充气.\\n把你所有的行李都留下. 从离你最近的出口撤退.";
					tmp.ItalianSubtitle = "Slacciate le cinture. Prendete e indossate il giubbotto di salvataggio.\\nGiubbotto sotto il sedile. Gonfiate solo mentre lasciate l’aereo.\\nLasciate tutti i vostri bagagli. Evacuate utilizzando le uscite a voi più vicine.";
					audioEvents.Add(tmp);
				}else{
					tmp = new Schemas.AudioEventType();
					tmp.ResourceName = "PASystemMessages/EvacuationFALand";
					tmp.Loop = false;
					tmp.Volume = 1.0;
					if(i == 0)
						tmp.TimeStamp = emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent[i].TimeStamp.AddSeconds(6.0);
					else
						tmp.TimeStamp = emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent[i].TimeStamp.AddSeconds(3.0);
					tmp.Subtitle = "立即解开你的座位的安全带,从最近的出口撤离!\\n别管你的行李,去最近的出口!";
					tmp.ItalianSubtitle = "Slacciate subito le cinture ed evacuate utilizzandfo l'uscita più vicina!\\nLasciate i bagagli e dirigetevi verso l'uscita più vicina!";
					audioEvents.Add(tmp);
				}
			}
		}
		// Events are ordered by timestamp; List.Sort is not stable, so events with the same time
		// can come out in either order.
		audioEvents.Sort(delegate(Schemas.AudioEventType x, Schemas.AudioEventType y) 
		                 { 
							return x.TimeStamp.CompareTo(y.TimeStamp);
			});

		publicAddressTrack.AudioEvent = audioEvents.ToArray();


		// The layout is the public-address track at index 0, then the aisle tracks, then the
		// seat-block tracks.
		emergencyScenario.DynamicData.AudioTracks = new Schemas.AudioTrackType[1+aisleAudioTracks.Length+seatAudioTracks.Length];
		emergencyScenario.DynamicData.AudioTracks[0] = publicAddressTrack;
		aisleAudioTracks.CopyTo(emergencyScenario.DynamicData.AudioTracks,1);
		seatAudioTracks.CopyTo(emergencyScenario.DynamicData.AudioTracks,1+aisleAudioTracks.Length);
	}

	/// <summary>
	/// Picks the gender whose addition keeps the observed counts closest to the expected
	/// percentages, measured as a chi-square-like sum over the shares. The choice is deterministic:
	/// with a 50/50 target the first call picks index 0 on a tie and the next picks index 1,
	/// because (1/2-0.5)² terms give 0 against 1 for index 0 again.
	/// </summary>
	private static Schemas.GenderType ChooseGender(){
		int indexOfMinChiSquare = -1;
		double minChiSquare = Double.MaxValue;
		
		double tempChiSquare;
		// The total starts at 1 so that it already counts the entry being chosen, and the shares
		// are taken after the addition.
		int tempTotal = 1;
		
		for(int j=0; j<genderObservedFrequencies.Length; j++){
			tempTotal += genderObservedFrequencies[j];
		}
		
		for(int i=0; i<genderExpectedFrequencies.Length; i++){
			tempChiSquare = 0;
			for(int j=0; j<genderExpectedFrequencies.Length; j++){
				// A category whose expected value is 0 adds nothing to the sum, and choosing it is
				// scored as float.MaxValue, so it loses whenever any other category has a positive
				// target. If every target is 0, index 0 wins, because float.MaxValue is still
				// below Double.MaxValue.
				if(genderExpectedFrequencies[j] == 0){
					if(i == j){
						tempChiSquare = float.MaxValue;
						break;
					}
				}else{
					float observed = genderObservedFrequencies[j];
					if(i==j)
						observed++;
					// Term for category j: (observed share - expected fraction)² / expected
					// fraction, where the candidate's own count is raised by one.
					tempChiSquare = tempChiSquare + Math.Pow(observed/tempTotal - genderExpectedFrequencies[j]/100, 2) / (genderExpectedFrequencies[j]/100);
				}
			}
			// A strict comparison keeps the lowest index on ties.
			if(tempChiSquare < minChiSquare){
				minChiSquare = tempChiSquare;
				indexOfMinChiSquare = i;
			}
		}

		// The winner's count is increased, which shifts the next call's scores.
		genderObservedFrequencies[indexOfMinChiSquare]++;

		// Enum.GetValues returns the members sorted by value, so this matches the cast indexing
		// only when the values run 0 to count-1.
		return (Schemas.GenderType) Enum.GetValues(typeof(Schemas.GenderType)).GetValue(indexOfMinChiSquare);
	}
	/// <summary>
	/// Same minimum-deviation selection as ChooseGender, over the error categories and the
	/// scenario's error percentages, which act as targets even if they do not add up to 100.
	/// </summary>
	private static Schemas.ErrorType ChooseError(){
		int indexOfMinChiSquare = -1;
		double minChiSquare = Double.MaxValue;
		
		double tempChiSquare;
		int tempTotal = 1;
		
		for(int j=0; j<errorObservedFrequencies.Length; j++){
			tempTotal += errorObservedFrequencies[j];
		}
		
		for(int i=0; i<errorExpectedFrequencies.Length; i++){
			tempChiSquare = 0;
			for(int j=0; j<errorExpectedFrequencies.Length; j++){
				if(errorExpectedFrequencies[j] == 0){
					if(i == j){
						tempChiSquare = float.MaxValue;
						break;
					}
				}else{
					float observed = errorObservedFrequencies[j];
					if(i==j)
						observed++;
					tempChiSquare = tempChiSquare + Math.Pow(observed/tempTotal - errorExpectedFrequencies[j]/100, 2) / (errorExpectedFrequencies[j]/100);
				}
			}
			if(tempChiSquare < minChiSquare){
				minChiSquare = tempChiSquare;
				indexOfMinChiSquare = i;
			}
		}
		
		errorObservedFrequencies[indexOfMinChiSquare]++;
		
		return (Schemas.ErrorType) Enum.GetValues(typeof(Schemas.ErrorType)).GetValue(indexOfMinChiSquare);
	}
	/// <summary>
	/// Same selection over the two health slots; true means the NotFunctional slot was picked. With
	/// 25% injured, the first call scores about 0.33 for functional and 3 for not functional, so
	/// the first crew member is kept.
	/// </summary>
	private static bool ChooseInjured(){
		int indexOfMinChiSquare = -1;
		double minChiSquare = Double.MaxValue;
		
		double tempChiSquare;
		int tempTotal = 1;
		
		for(int j=0; j<crewKoObservedFrequencies.Length; j++){
			tempTotal += crewKoObservedFrequencies[j];
		}
		
		for(int i=0; i<crewKoExpectedFrequencies.Length; i++){
			tempChiSquare = 0;
			for(int j=0; j<crewKoExpectedFrequencies.Length; j++){
				if(crewKoExpectedFrequencies[j] == 0){
					if(i == j){
						tempChiSquare = float.MaxValue;
						break;
					}
				}else{
					float observed = crewKoObservedFrequencies[j];
					if(i==j)
						observed++;
					tempChiSquare = tempChiSquare + Math.Pow(observed/tempTotal - crewKoExpectedFrequencies[j]/100, 2) / (crewKoExpectedFrequencies[j]/100);
				}
			}
			if(tempChiSquare < minChiSquare){
				minChiSquare = tempChiSquare;
				indexOfMinChiSquare = i;
			}
		}
		
		// The indices follow the HealthReportType casts used when the expected table was filled.
		crewKoObservedFrequencies[indexOfMinChiSquare]++;
		
		//0 is funtional and 1 not-functional
		if(indexOfMinChiSquare == 0) return false;
		else return true;
	}

	/// <summary>
	/// Expected tables hold target percentages and observed tables hold counts of past picks;
	/// PreTerrainScenarioTranslation rebuilds both before any Choose call.
	/// </summary>
	private static double[] errorExpectedFrequencies;
	private static int[] errorObservedFrequencies;
	private static double[] genderExpectedFrequencies;
	private static int[] genderObservedFrequencies;
	private static double[] ageExpectedFrequencies;
	private static int[] ageObservedFrequencies;
	private static double[] crewKoExpectedFrequencies;
	private static int[] crewKoObservedFrequencies;
	
	/// <summary>
	/// Shared between the two translation methods, so PostTerrainScenarioTranslation sees the
	/// values set by the last PreTerrainScenarioTranslation call.
	/// </summary>
	private static int evacuationPhase;
	private static DateTime startTime;
	private static DateTime evacuationStartTime;
}
