using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Schemas;

/// <summary>
/// Simulation manager of the generated scenarios, scene AirbusA320: the random scenario of level 7
/// (ElevgenRandom), the level editor's scenario of level 8 (ElevgenEditorScenario) and the scenario
/// editor's one (ElevgenUI). It translates that Elevgen scenario with ElevgenUtils into the
/// emergency scenario the base class plays, blocks the exits that the damages block, breaks the
/// aircraft, floods the cabin on water and hands the end of the run, death or safety, to the game
/// over screen (GameOverManager).
/// </summary>
public class SimulationManagerForMG : SimulationManager {

	/// <summary>
	/// The nose section broke away: the user who walks into the break falls.
	/// </summary>
	public bool brokenHead;

	/// <summary>
	/// The tail section broke away: the user who walks into the break falls.
	/// </summary>
	public bool brokenTail;

	/// <summary>
	/// Where the bottom of the nose section ("HeadBottomLevel") was before the crash moved it.
	/// </summary>
	public Vector3 originalHeadBottomPosition;

	/// <summary>
	/// Where the bottom of the tail section ("TailBottomLevel") was before the crash moved it.
	/// </summary>
	public Vector3 originalTailBottomPosition;

	/// <summary>
	/// The areas on the wings: on land, the user who stands in one before jumping down falls from
	/// the wing.
	/// </summary>
	public RedirectCollider[] wingColliders;

	/// <summary>
	/// The Elevgen scenario being played.
	/// </summary>
	private ElevgenScenarioType elevgenScenario;

	/// <summary>
	/// The airplane the translation is made on; the base class makes its own one afterwards.
	/// </summary>
	private Airplane translationAirplane;

	/// <summary>
	/// True when the scenario comes from the level editor (level 8), false for the random one
	/// (level 7).
	/// </summary>
	private bool fromLevelEditor;

	/// <summary>
	/// The exits that fire blocks.
	/// </summary>
	private List<string> exitsNearFire = new List<string>();

	/// <summary>
	/// The exits that wreckage blocks.
	/// </summary>
	private List<string> exitsNearDebris = new List<string>();

	/// <summary>
	/// True once the user has reached safety and the success screen is on its way.
	/// </summary>
	private bool succeeded;

	/// <summary>
	/// Loads the scenario through the base class (see LoadEmergencyScenario), records the level
	/// (7 random, 8 level editor) for the logger and the game over screen, gives the damage manager
	/// the broken parts and starts the run.
	/// </summary>
	protected override void Start () {
		base.Start();
		if (EvacGameLogger.loggerInstance) {
			if (fromLevelEditor) {
				EvacGameLogger.loggerInstance.levelNum = 8;
			} else {
				EvacGameLogger.loggerInstance.levelNum = 7;
			}
			if (!string.IsNullOrEmpty(elevgenScenario.ElevgenInitialData.ElevgenScenarioName)) {
				EvacGameLogger.loggerInstance.levelName = elevgenScenario.ElevgenInitialData.ElevgenScenarioName;
			} else {
				EvacGameLogger.loggerInstance.levelName = "RandomScenario";
			}
		}
		if (DamageManager.instance) {
			DamageManager.instance.head = brokenHead;
			DamageManager.instance.tail = brokenTail;
			DamageManager.instance.leftWing = IsBroken(ElevgenAircraftComponentType.LeftWing);
			DamageManager.instance.rightWing = IsBroken(ElevgenAircraftComponentType.RightWing);
		}
		if (wingColliders == null) {
			wingColliders = new RedirectCollider[0];
		}
		succeeded = false;
		StartCoroutine(StartScenario());
	}

	/// <summary>
	/// Takes the Elevgen scenario the scene was entered with and translates it into the emergency
	/// scenario to play. The scenario editor (ElevgenUI), then the level editor
	/// (ElevgenEditorScenario) are looked for; otherwise the random scenario is played, and a new
	/// one is generated when there is none (after "new scenario" on the game over screen). The
	/// holder survives the scene change, so "retry" plays the same scenario again.
	/// </summary>
	protected override EmergencyScenarioType LoadEmergencyScenario () {
		List<string> interestingEvents = new List<string>();
		List<string> inFlightPermanentTargets = new List<string>();
		List<string> evacuationPermanentTargets = new List<string>();
		ElevgenUI elevgenUI = FindObjectOfType<ElevgenUI>();
		ElevgenEditorScenario elevgenEditorScenario = FindObjectOfType<ElevgenEditorScenario>();
		fromLevelEditor = false;
		if (elevgenUI) {
			elevgenScenario = elevgenUI.currentElevgenScenario;
			cameraAndControlMode = elevgenUI.cameraAndControlMode;
			// Copies, because the translation rewrites the lists it is given.
			if (elevgenUI.interestingEventsList != null) {
				interestingEvents.AddRange(elevgenUI.interestingEventsList);
			}
			if (elevgenUI.inFlightPermanentTargetsList != null) {
				inFlightPermanentTargets.AddRange(elevgenUI.inFlightPermanentTargetsList);
			}
			if (elevgenUI.evacuationPermanentTargetsList != null) {
				evacuationPermanentTargets.AddRange(elevgenUI.evacuationPermanentTargetsList);
			}
		} else if (elevgenEditorScenario) {
			elevgenScenario = elevgenEditorScenario.currentElevgenScenario;
			fromLevelEditor = true;
		} else {
			if (!ElevgenRandom.instance) {
				// Generated in Awake, kept for "retry" as the menu does.
				DontDestroyOnLoad(Instantiate(Resources.Load("Prefabs/ElevgenRandom")));
			}
			elevgenScenario = ElevgenRandom.instance.currentElevgenScenario;
		}

		translationAirplane = new Airplane(elevgenScenario.ElevgenInitialData.ElevgenAircraftModel);
		EmergencyScenarioType scenario = new EmergencyScenarioType();
		ElevgenUtils.PreTerrainScenarioTranslation(elevgenScenario, scenario, translationAirplane, interestingEvents, inFlightPermanentTargets, evacuationPermanentTargets);
		AddRestingTracks(scenario);

		brokenHead = IsBroken(ElevgenAircraftComponentType.Head);
		brokenTail = IsBroken(ElevgenAircraftComponentType.Tail);
		GameObject headBottomLevel = GameObject.Find("HeadBottomLevel");
		if (headBottomLevel) {
			originalHeadBottomPosition = headBottomLevel.transform.position;
		}
		GameObject tailBottomLevel = GameObject.Find("TailBottomLevel");
		if (tailBottomLevel) {
			originalTailBottomPosition = tailBottomLevel.transform.position;
		}
		BlockDamagedExits(scenario);
		return scenario;
	}

	/// <summary>
	/// Adds the audio tracks, which need the objects that come with the terrain
	/// (PassengerTriggeredAudioSources), before the base class wires them.
	/// </summary>
	protected override IEnumerator PostTerrainLoaded () {
		while (!GameObject.Find("TerrainAttachedObjects")) {
			yield return new WaitForSeconds(0.5f);
		}
		ElevgenUtils.PostTerrainScenarioTranslation(elevgenScenario, emergencyScenario, translationAirplane);
		IEnumerator baseRoutine = base.PostTerrainLoaded();
		while (baseRoutine.MoveNext()) {
			yield return baseRoutine.Current;
		}
		// The aircraft is already on the ground: the plane animator moves the ground as the
		// aircraft sinks, so the base class must not put it back every frame.
		terrainAttachedObjects = null;
	}

	protected override void Update () {
		base.Update();
		// Reaching safety ends the run with the success screen; a death has already ended it
		// (UserPassenger.gameOver).
		if (!succeeded && simulationStarted && userPassenger && userPassenger.scenarioCompleted && !userPassenger.gameOver) {
			succeeded = true;
			userPassenger.gameOver = true;
			GameOverManager.gameOverManagerInstance.GameOver(GameOverManager.FatalErrorCause.Success);
		}
	}

	/// <summary>
	/// Starts the run one frame after the scene's objects have started (the doors clear their flags
	/// in Start): marks the blocked doors, starts the crash animation, gives the user control,
	/// starts the flooding on water and fades the scene in.
	/// </summary>
	private IEnumerator StartScenario () {
		yield return null;
		for (int i = 0; i < doors.Length; i++) {
			if (doors[i] != null) {
				doors[i].isNearFire = exitsNearFire.Contains(doors[i].name);
				doors[i].isNearDebris = exitsNearDebris.Contains(doors[i].name);
			}
		}
		if (PlaneAnimator.instance) {
			PlaneAnimator.instance.Init();
			PlaneAnimator.StartAnimation();
		}
		StartSimulation();
		if (userPassenger && userPassenger.GetComponent<EvacGameUserControlsNew>()) {
			userPassenger.GetComponent<EvacGameUserControlsNew>().showGUI = true;
		}
		if (elevgenScenario.ElevgenDanger != null && elevgenScenario.ElevgenDanger.ElevgenWaterTimeToReachMaxLevelSpecified && WaterActivator.waterActivatorInstance) {
			WaterActivator.waterActivatorInstance.StartFlooding((float)elevgenScenario.ElevgenDanger.ElevgenWaterTimeToReachMaxLevel);
		}
		yield return new WaitForSeconds(1.5f);
		FadeInOut.instance.FadeIn(3f);
	}

	/// <summary>
	/// The translation only describes the evacuation: the aircraft stands still on the ground and
	/// nothing shakes. The base class still needs an altitude, a speed and a camera shake track,
	/// and takes the crew number from the static data, while the translation leaves injured crew
	/// members out of the crew tracks.
	/// </summary>
	private void AddRestingTracks (EmergencyScenarioType scenario) {
		System.DateTime startTime = scenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent[0].TimeStamp;
		scenario.DynamicData.SettingTracks.AltitudeTrack = new AltitudeTrackType();
		scenario.DynamicData.SettingTracks.AltitudeTrack.AltitudeEvent = new AltitudeEventType[1];
		scenario.DynamicData.SettingTracks.AltitudeTrack.AltitudeEvent[0] = new AltitudeEventType();
		scenario.DynamicData.SettingTracks.AltitudeTrack.AltitudeEvent[0].TimeStamp = startTime;
		scenario.DynamicData.SettingTracks.AltitudeTrack.AltitudeEvent[0].Altitude = 0;
		scenario.DynamicData.SettingTracks.SpeedTrack = new SpeedTrackType();
		scenario.DynamicData.SettingTracks.SpeedTrack.SpeedEvent = new SpeedEventType[1];
		scenario.DynamicData.SettingTracks.SpeedTrack.SpeedEvent[0] = new SpeedEventType();
		scenario.DynamicData.SettingTracks.SpeedTrack.SpeedEvent[0].TimeStamp = startTime;
		scenario.DynamicData.SettingTracks.SpeedTrack.SpeedEvent[0].Speed = 0;
		scenario.DynamicData.CameraTracks.CameraShakeTrack = new CameraShakeTrackType();
		scenario.DynamicData.CameraTracks.CameraShakeTrack.CameraShakeEvent = new CameraShakeEventType[1];
		scenario.DynamicData.CameraTracks.CameraShakeTrack.CameraShakeEvent[0] = new CameraShakeEventType();
		scenario.DynamicData.CameraTracks.CameraShakeTrack.CameraShakeEvent[0].TimeStamp = startTime;
		scenario.DynamicData.CameraTracks.CameraShakeTrack.CameraShakeEvent[0].Intensity = 0;
		// Filled by the translation once the terrain is there.
		scenario.DynamicData.AudioTracks = new AudioTrackType[0];
		scenario.StaticData.MandatoryData.CabinCrewNumber = scenario.DynamicData.CrewTracks.Length;
	}

	/// <summary>
	/// Makes the exits the damages block never openable, as the random scenario and the editor count
	/// the usable exits: the head exits when the head is broken or burns, a wing's exits when the
	/// wing is broken or its engine burns, the tail exits when the tail burns and is not broken (a
	/// broken tail leaves its exits usable). Floor-level exits not on the wings belong to the head or
	/// to the tail, whichever section bottom is nearer.
	/// </summary>
	private void BlockDamagedExits (EmergencyScenarioType scenario) {
		AircraftDefinitionType definition = translationAirplane.aircraftDefinitionType;
		if (definition.FloorLevelExits != null) {
			for (int i = 0; i < definition.FloorLevelExits.Length; i++) {
				FloorLevelExitType exit = definition.FloorLevelExits[i];
				if (exit.IsOnWings) {
					BlockWingExit(exit.Name, exit.Side);
				} else {
					Vector3 exitPosition = GameObject.Find(exit.Name).transform.position;
					if (Utils.FloorDistance(exitPosition, originalHeadBottomPosition) < Utils.FloorDistance(exitPosition, originalTailBottomPosition)) {
						BlockExit(exit.Name, IsOnFire(ElevgenAircraftComponentType.Head), brokenHead);
					} else {
						BlockExit(exit.Name, IsOnFire(ElevgenAircraftComponentType.Tail) && !brokenTail, false);
					}
				}
			}
		}
		if (definition.OverwingExits != null) {
			for (int i = 0; i < definition.OverwingExits.Length; i++) {
				BlockWingExit(definition.OverwingExits[i].DoorName, definition.OverwingExits[i].Side);
			}
		}
		for (int i = 0; i < scenario.DynamicData.AircraftTracks.DoorStatusTrack.Length; i++) {
			DoorStatusTrackType track = scenario.DynamicData.AircraftTracks.DoorStatusTrack[i];
			if (exitsNearFire.Contains(track.ExitName) || exitsNearDebris.Contains(track.ExitName)) {
				for (int j = 0; j < track.DoorStatusEvent.Length; j++) {
					track.DoorStatusEvent[j].Openable = false;
				}
			}
		}
	}

	private void BlockWingExit (string exitName, SideType side) {
		if (side == SideType.Left) {
			BlockExit(exitName, IsOnFire(ElevgenAircraftComponentType.LeftEngine), IsBroken(ElevgenAircraftComponentType.LeftWing));
		} else if (side == SideType.Right) {
			BlockExit(exitName, IsOnFire(ElevgenAircraftComponentType.RightEngine), IsBroken(ElevgenAircraftComponentType.RightWing));
		}
	}

	private void BlockExit (string exitName, bool nearFire, bool nearDebris) {
		if (nearFire) {
			exitsNearFire.Add(exitName);
		}
		if (nearDebris) {
			exitsNearDebris.Add(exitName);
		}
	}

	private bool IsBroken (ElevgenAircraftComponentType component) {
		ElevgenAircraftDamageType damage = FindDamage(component);
		return damage != null && damage.ElevgenIsBroken;
	}

	private bool IsOnFire (ElevgenAircraftComponentType component) {
		ElevgenAircraftDamageType damage = FindDamage(component);
		return damage != null && damage.ElevgenIsOnFire;
	}

	/// <summary>
	/// The scenario's entry for the component, null if it has none.
	/// </summary>
	private ElevgenAircraftDamageType FindDamage (ElevgenAircraftComponentType component) {
		if (elevgenScenario.ElevgenAircraftDamageSet == null) {
			return null;
		}
		for (int i = 0; i < elevgenScenario.ElevgenAircraftDamageSet.Length; i++) {
			if (elevgenScenario.ElevgenAircraftDamageSet[i].ElevgenAircraftComponent == component) {
				return elevgenScenario.ElevgenAircraftDamageSet[i];
			}
		}
		return null;
	}
}
