/*
 * Runs a scripted aircraft-emergency scenario from deserialized scenario data. Start loads the
 * scenario, spawns passengers and crew from template objects, and gives doors, slides and water,
 * smoke and fire sources queues of timed events taken from their tracks; a coroutine later binds
 * audio sources and safe and unsafe area colliders once the terrain object exists. Each Update
 * advances a simulated clock (currentTime) scaled by simulationClockSpeed and moves cursors
 * through the flight phase, altitude, speed and camera shake tracks. It moves the terrain to stand
 * in for aircraft motion and dequeues due events into each object. LateUpdate reads the same clock
 * and shake cursor to rock the user camera, so Start must finish before Update or LateUpdate touch
 * emergencyScenario.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Xml.Serialization;
using Schemas;

/// <summary>
/// Classe pubblica.
/// </summary>
public class SimulationManager : MonoBehaviour {

// Variabili pubbliche.

	/// <summary>
	/// The simulation manager instance.
	/// </summary>
	public static SimulationManager simulationManagerInstance;


	/// <summary>
	/// The camera and control mode.
	/// </summary>
	public MelmevelEnums.CameraAndControlMode cameraAndControlMode = MelmevelEnums.CameraAndControlMode.First_Person_Active;

	/// <summary>
	/// The user main camera.
	/// </summary>
	public Camera userCamera;

	/// <summary>
	/// The flight phases to simulate.
	/// </summary>
	public MelmevelEnums.FlightPhasesToSimulate flightPhasesToSimulate;

	/// <summary>
	/// Se lo SM è attivo o meno, definisce una velocità del tempo.
	/// </summary>
	public float simulationClockSpeed = 1f;

	/// <summary>
	/// Il nome dello scenario caricato.
	/// </summary>
	public string scenarioName;

	/// <summary>
	/// The time style.
	/// </summary>
	public TimeStyle myTimeStyle = TimeStyle.None;

	/// <summary>
	/// The airplane.
	/// </summary>
	public Airplane airplane;

	/// <summary>
	/// The passenger models.
	/// </summary>
	public GameObject[] passengerModels;

	/// <summary>
	/// The passenger model expected frequencies.
	/// </summary>
	public float[] passengerModelExpectedFrequencies;

	/// <summary>
	/// The crew models.
	/// </summary>
	public GameObject[] crewModels;

	/// <summary>
	/// The no anim distance.
	/// </summary>
	public float noAnimDistance;

	/// <summary>
	/// The emergency scenario.
	/// </summary>
	public Schemas.EmergencyScenarioType emergencyScenario;

	/// <summary>
	/// The passengers.
	/// </summary>
	public Passenger[] passengers;

	/// <summary>
	/// The user passenger.
	/// </summary>
	public UserPassenger userPassenger;

	/// <summary>
	/// The crew.
	/// </summary>
	/// <value>The crew.</value>
	public CrewMember[] crew;

	/// <summary>
	/// The doors.
	/// </summary>
	public Door[] doors;

	/// <summary>
	/// The slides.
	/// </summary>
	public Slide[] slides;

	/// <summary>
	/// The runtime event queue.
	/// </summary>
	public Queue<MelmevelRuntimeEvent> runtimeEventQueue;


	
	/// <summary>
	/// Se l'evacuazione avviene in acqua, secondo l'ultimo luogo dello scenario.
	/// </summary>
	/// <value><c>true</c> if evacuation is on water; otherwise, <c>false</c>.</value>
	public bool evacuationIsOnWater;

// Variabili protette.

	/// <summary>
	/// The current time.
	/// </summary>
	protected DateTime currentTime;

	/// <summary>
	/// The current flight phase event.
	/// </summary>
	protected int currentFlightPhaseEvent;

	/// <summary>
	/// The current altitude event.
	/// </summary>
	protected int currentAltitudeEvent;

	/// <summary>
	/// The current speed event.
	/// </summary>
	protected int currentSpeedEvent;

	/// <summary>
	/// The current place event.
	/// </summary>
	protected int currentPlaceEvent;

	/// <summary>
	/// The current interesting events event.
	/// </summary>
	protected int currentInterestingEventsEvent;

	/// <summary>
	/// The current permanent target event.
	/// </summary>
	protected int currentPermanentTargetEvent;

	/// <summary>
	/// The current camera shake event.
	/// </summary>
	protected int currentCameraShakeEvent;

	/// <summary>
	/// The shake rotation.
	/// </summary>
	protected Quaternion shakeRotation;

	/// <summary>
	/// The terrain attached objects.
	/// </summary>
	protected Transform terrainAttachedObjects;

	/// <summary>
	/// The plane and placeholders.
	/// </summary>
	protected Transform planeAndPlaceholders;

	/// <summary>
	/// The passenger model observed frequencies.
	/// </summary>
	protected int[] passengerModelObservedFrequencies;

	/// <summary>
	/// The initial time.
	/// </summary>
	protected DateTime initialTime;

	/// <summary>
	/// The impact time.
	/// </summary>
	protected DateTime impactTime;

	/// <summary>
	/// The audio sources.
	/// </summary>
	protected MelmevelAudioSource[] audioSources;

	/// <summary>
	/// The water sources.
	/// </summary>
	protected WaterSource[] waterSources;

	/// <summary>
	/// The smoke sources.
	/// </summary>
	protected SmokeSource[] smokeSources;

	/// <summary>
	/// The fire sources.
	/// </summary>
	protected FireSource[] fireSources;

	/// <summary>
	/// The male crew models.
	/// </summary>
	protected GameObject[] maleCrewModels;

	/// <summary>
	/// The female crew models.
	/// </summary>
	protected GameObject[] femaleCrewModels;

	/// <summary>
	/// The landed position.
	/// </summary>
	protected Vector3 landedPosition;


	/// <summary>
	/// The masks triggered.
	/// </summary>
	public bool masksTriggered;

	/// <summary>
	/// The oxygen mask list.
	/// </summary>
	public List<OxygenMask> oxygenMaskList;

	/// <summary>
	/// The om doors.
	/// </summary>
	public Transform[] omDoors;

	/// <summary>
	/// The unsafe area colliders.
	/// </summary>
	public RedirectCollider[] unsafeAreaColliders;

	/// <summary>
	/// The safe area colliders.
	/// </summary>
	public RedirectCollider[] safeAreaColliders;

// Variabili aggiunte nella migrazione alla tesi
	public bool useSubtitles;
	/// <summary>
	/// Set in Start from the "Language" preference: only the exact string "Italiano" selects
	/// Italian, and any other value, including a missing key, selects English. Update uses it to
	/// pick each audio event's subtitle.
	/// </summary>
	public MelmevelEnums.MelmevelSupportedLanguages subtitleLanguage;

	/// <summary>
	/// The simulation started.
	/// </summary>
	protected bool simulationStarted = false;

	/// <summary>
	/// Time style.
	/// </summary>
	public enum TimeStyle {
		None = 0,
		Scenario = 1,
		Timer = 2
	}

// Evento di awake.

	/// <summary>
	/// Ottiene l'istanza dello SM dal componente.
	/// </summary>
	protected virtual void Awake () {
		// Static handle set on Awake so other components can reach the manager from their own
		// Start; if several managers wake, the last one assigned is kept.
		simulationManagerInstance = this;
	}

// Evento di start.

	/// <summary>
	/// Carica lo scenario e inizializza gli oggetti e le variabili relativi, e ottiene puntatori ad oggetti di scena.
	/// </summary>
	protected virtual void Start () {
		// Crea il puntatore alla coda di eventi runtime.
		runtimeEventQueue = new Queue<MelmevelRuntimeEvent>();
		// Trova la lingua e i subs impostati.
		if(PlayerPrefs.GetString("Language", string.Empty) == "Italiano"){
			// PlayerPrefs returns string.Empty for a missing key, which falls through to English.
			subtitleLanguage = MelmevelEnums.MelmevelSupportedLanguages.Italiano;
		} else {
			subtitleLanguage = MelmevelEnums.MelmevelSupportedLanguages.English;
		}
		// The flag is stored as an int; only the value 1 turns subtitles on, so a missing key
		// (default 0) leaves them off.
		if(PlayerPrefs.GetInt("UseSubtitles", 0) == 1){
			useSubtitles = true;
		} else {
			useSubtitles = false;
		}
		// LoadEmergencyScenario is virtual. Everything below indexes into its result, so the
		// flight phase, place and speed tracks must each hold at least one event.
		emergencyScenario = LoadEmergencyScenario();
		// With ALL the clock starts at the first flight phase timestamp. Any other setting starts
		// it at the last one, the same instant as impactTime, so the pre-impact motion in Update
		// is reduced to the moment of impact.
		if(flightPhasesToSimulate == MelmevelEnums.FlightPhasesToSimulate.ALL){
			initialTime = emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent[0].TimeStamp;
		} else {
			initialTime = emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent[emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent.Length -1].TimeStamp;
		}
		currentTime = initialTime;
		// The last flight phase timestamp marks impact; Update shifts the terrain horizontally
		// only while currentTime is at or before it.
		impactTime = emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent[emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent.Length -1].TimeStamp;
		// Cursors at 0 point at the first event of tracks that are read by index right away.
		currentFlightPhaseEvent = 0;
		currentAltitudeEvent = 0;
		currentSpeedEvent = 0;
		currentPlaceEvent = 0;
		currentInterestingEventsEvent = -1;
		currentPermanentTargetEvent = -1;
		// At -1 no shake event is active: LateUpdate skips shaking while the cursor is negative,
		// and Update first peeks event 0 to advance it.
		currentCameraShakeEvent = -1;
		shakeRotation = Quaternion.identity;
		// The coroutine polls for the terrain object, which may not exist yet, and then fills in
		// audio sources and the area colliders.
		StartCoroutine(PostTerrainLoaded());
		// Water evacuation depends only on the place of the last place event: Ocean or River gives
		// true, and any other place gives false.
		evacuationIsOnWater = (emergencyScenario.DynamicData.SettingTracks.PlaceTrack.PlaceEvent[emergencyScenario.DynamicData.SettingTracks.PlaceTrack.PlaceEvent.Length -1].Place == PlaceType.Ocean ||
			emergencyScenario.DynamicData.SettingTracks.PlaceTrack.PlaceEvent[emergencyScenario.DynamicData.SettingTracks.PlaceTrack.PlaceEvent.Length -1].Place == PlaceType.River);
		// The position of the aircraft root at start is the reference point for all terrain
		// motion; the scene must contain an object with this name or Find returns null and the
		// next line throws.
		planeAndPlaceholders = GameObject.Find("PlaneAndPlaceholders").transform;
		landedPosition = planeAndPlaceholders.position;
		// Trapezoidal integration of the speed track, converting km/h to m/s by ×1000/3600.
		// Example: events at 360 and 180 km/h, 10 s apart, become 100 and 50 m/s, giving
		// (100+50)×10/2 = 750 m.
		float offset = 0f;
		for(int i = emergencyScenario.DynamicData.SettingTracks.SpeedTrack.SpeedEvent.Length -1; i > 0; i--){
			float prevSpeed = (float)(emergencyScenario.DynamicData.SettingTracks.SpeedTrack.SpeedEvent[i-1].Speed) * 1000 / 3600;
			float speed = (float)(emergencyScenario.DynamicData.SettingTracks.SpeedTrack.SpeedEvent[i].Speed) * 1000 / 3600;
			float time = (float)(emergencyScenario.DynamicData.SettingTracks.SpeedTrack.SpeedEvent[i].TimeStamp.Subtract(emergencyScenario.DynamicData.SettingTracks.SpeedTrack.SpeedEvent[i-1].TimeStamp).TotalSeconds);
			offset += (prevSpeed + speed) * time  / 2;
		}
		// The airplane model serves seat lookups below and is shared by every passenger through
		// its plane field.
		airplane = new Airplane(emergencyScenario.StaticData.MandatoryData.AircraftModel);
		// Sized by PassengerNumber, while the loop reads PassengersTracks[i], so the track list
		// needs at least that many entries.
		passengers = new Passenger[emergencyScenario.StaticData.MandatoryData.PassengerNumber];
		// One counter per expected frequency, all starting at zero; ChoosePassengerModel
		// increments the counter of each model it picks.
		passengerModelObservedFrequencies = new int[passengerModelExpectedFrequencies.Length];
		for(int i = 0; i < passengers.Length; i++){
			string passengerName;
			// The display name is the first tag, or "Passenger" when the tag array is null or
			// empty.
			if(emergencyScenario.DynamicData.PassengersTracks[i].Tag == null || emergencyScenario.DynamicData.PassengersTracks[i].Tag.Length == 0){
				passengerName = "Passenger";
			} else {
				passengerName = emergencyScenario.DynamicData.PassengersTracks[i].Tag[0];
			}
			// Se è un utente, la traccia è associabile ai controlli utente.
			if(passengerName.Equals("User")){
				passengers[i] = GameObject.Find("MaleUser").AddComponent<UserPassenger>();
				userPassenger = (UserPassenger)passengers[i];
// Mode setting
				if(cameraAndControlMode == MelmevelEnums.CameraAndControlMode.First_Person_Active || cameraAndControlMode == MelmevelEnums.CameraAndControlMode.First_Person_Active_Plus_Overview){
					// Only the two First_Person_Active modes let the user drive the passenger;
					// every other mode makes it passive.
					userPassenger.passiveMode = false;
				} else {
					userPassenger.passiveMode = true;
				}
// Third person visible body.
				if(cameraAndControlMode != MelmevelEnums.CameraAndControlMode.Auto_Camera_Control){
					// In every mode except Auto_Camera_Control the user rig's head bone is scaled
					// to zero. The path must match the rig's bone names exactly, or Find returns
					// null and this line throws.
					userPassenger.transform.Find("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 Head").localScale = new Vector3(0, 0, 0);
				}
			} else {
				// ChoosePassengerModel picks a template index that matches the track's quality,
				// gender and age. The clone spawns at a random integer position from -100 to 99 on
				// each axis, since integer Random.Range excludes its max, and then gets a
				// Passenger component.
				passengers[i] = ((GameObject)Instantiate(passengerModels[ChoosePassengerModel(emergencyScenario.DynamicData.PassengersTracks[i].Quality, emergencyScenario.DynamicData.PassengersTracks[i].Gender, emergencyScenario.DynamicData.PassengersTracks[i].AgeRange)], new Vector3(UnityEngine.Random.Range(-100,100), UnityEngine.Random.Range(-100,100), UnityEngine.Random.Range(-100,100)), Quaternion.identity)).AddComponent<Passenger>();
				passengers[i].name = passengerName;
				// The clone is parented to the templates' grandparent, outside the container of
				// templates that is destroyed after this loop.
				passengers[i].transform.parent = passengerModels[0].transform.parent.parent; // PassengerModels/ PassengerTemplates
			}
			passengers[i].plane = airplane;
			SeatType initialSeat = emergencyScenario.DynamicData.PassengersTracks[i].InitialSeat;
			passengers[i].AssignInitialSeat(airplane.FindSeat(initialSeat.Row, initialSeat.Column));
			passengers[i].transform.localPosition = Vector3.zero;
			// Behavior events are queued in track order. Update compares only the head of the
			// queue and dequeues at most one event per frame, so the events must already be sorted
			// by timestamp.
			passengers[i].behaviorEventQueue = new Queue<PersonBehaviorEventType>(emergencyScenario.DynamicData.PassengersTracks[i].PersonBehaviorEvent);
			passengers[i].errorType = emergencyScenario.DynamicData.PassengersTracks[i].Error;
		}
		// ChoosePassengerModel indexes passengerModels, so once this array is emptied and the
		// templates are destroyed it must not be called again.
		passengerModels = new GameObject[0];
		Destroy(GameObject.Find("PassengerTemplates"));
		// Crew templates are split by the female flag of their CrewPersonalizationManager, so
		// every entry in crewModels needs that component.
		List<GameObject> femaleCrewModelsList = new List<GameObject>();
		List<GameObject> maleCrewModelsList = new List<GameObject>();
		for(int i = 0; i < crewModels.Length; i++){
			if(crewModels[i].GetComponent<CrewPersonalizationManager>().female){
				femaleCrewModelsList.Add(crewModels[i]);
			} else {
				maleCrewModelsList.Add(crewModels[i]);
			}
		}
		femaleCrewModels = femaleCrewModelsList.ToArray();
		maleCrewModels = maleCrewModelsList.ToArray();
		// Sized by CabinCrewNumber, with CrewTracks[i] read for each slot, so the crew track list
		// must be at least that long.
		crew = new CrewMember[emergencyScenario.StaticData.MandatoryData.CabinCrewNumber];
		for(int i = 0; i < crew.Length; i++){
			string crewMemberName;
			if(emergencyScenario.DynamicData.CrewTracks[i].Tag == null || emergencyScenario.DynamicData.CrewTracks[i].Tag.Length == 0){
				crewMemberName = "Flight Assistant";
			} else {
				crewMemberName = emergencyScenario.DynamicData.CrewTracks[i].Tag[0];
			}
			// Templates are reused round-robin by crew index. Example: with 2 female templates,
			// female crew member 3 gets template 3 % 2 = 1. A gender with no templates makes the
			// modulo divide by zero. A gender other than Female or Male uses the whole crewModels
			// list.
			if(emergencyScenario.DynamicData.CrewTracks[i].Gender == GenderType.Female){
				crew[i] = ((GameObject)Instantiate(femaleCrewModels[i%femaleCrewModels.Length],new Vector3(UnityEngine.Random.Range(-100,100), UnityEngine.Random.Range(-100,100), UnityEngine.Random.Range(-100,100)), Quaternion.identity)).AddComponent<CrewMember>();
			} else if(emergencyScenario.DynamicData.CrewTracks[i].Gender == GenderType.Male){
				crew[i] = ((GameObject)Instantiate(maleCrewModels[i%maleCrewModels.Length],new Vector3(UnityEngine.Random.Range(-100,100), UnityEngine.Random.Range(-100,100), UnityEngine.Random.Range(-100,100)), Quaternion.identity)).AddComponent<CrewMember>();
			} else {
				crew[i] = ((GameObject)Instantiate(crewModels[i%crewModels.Length],new Vector3(UnityEngine.Random.Range(-100,100), UnityEngine.Random.Range(-100,100), UnityEngine.Random.Range(-100,100)), Quaternion.identity)).AddComponent<CrewMember>();
			}
			crew[i].name = crewMemberName;
			// The clone is reparented outside the template container before CrewTemplates is
			// destroyed below.
			crew[i].transform.parent = crewModels[0].transform.parent.parent;
			Schemas.PositionType initialPosition = emergencyScenario.DynamicData.CrewTracks[i].InitialPosition;
			// The `as` cast yields null when the initial position is not a placeholder, for
			// example plain coordinates, and that null is what PlaceholderPosition receives.
			PlaceholderPosition initialPositionCrew = new PlaceholderPosition(initialPosition as PlaceholderPositionType);
			crew[i].AssignInitialPosition(initialPositionCrew);
			crew[i].behaviorEventQueue = new Queue<Schemas.PersonBehaviorEventType>(emergencyScenario.DynamicData.CrewTracks[i].PersonBehaviorEvent);
		}
		crewModels = new GameObject[0];
		Destroy(GameObject.Find("CrewTemplates"));
		// One Door per door status track, found by ExitName; each name must match a scene object
		// that carries a Door component.
		doors = new Door[emergencyScenario.DynamicData.AircraftTracks.DoorStatusTrack.Length];
		for(int i = 0; i < doors.Length; i++){
			doors[i] = GameObject.Find(emergencyScenario.DynamicData.AircraftTracks.DoorStatusTrack[i].ExitName).GetComponent<Door>();
			doors[i].statusEventQueue = new Queue<Schemas.DoorStatusEventType>(emergencyScenario.DynamicData.AircraftTracks.DoorStatusTrack[i].DoorStatusEvent);
		}
		// The slide track is optional; with no track the array is empty, so the slide loop in
		// Update does nothing.
		if(emergencyScenario.DynamicData.AircraftTracks.SlideStatusTrack != null){
			slides = new Slide[emergencyScenario.DynamicData.AircraftTracks.SlideStatusTrack.Length];
			for(int i = 0; i < slides.Length; i++){
				slides[i] = GameObject.Find(emergencyScenario.DynamicData.AircraftTracks.SlideStatusTrack[i].ExitName).GetComponent<Slide>();
				slides[i].statusEventQueue = new Queue<SlideStatusEventType>(emergencyScenario.DynamicData.AircraftTracks.SlideStatusTrack[i].SlideStatusEvent);
			}
		} else {
			slides = new Slide[0];
		}
		// Instanzio il numero di acque richieste. Le acque fungono da template e non sono riutilizzabili.
		if(emergencyScenario.DynamicData.AircraftTracks.WaterTrack != null) {
			// Each water track gets its own clone of the template named "Water_" plus its kind.
			// The clone starts at intensity 0 with no current event, so it shows nothing until its
			// first event's timestamp passes in Update.
			waterSources = new WaterSource[emergencyScenario.DynamicData.AircraftTracks.WaterTrack.Length];
			for(int i = 0; i < waterSources.Length; i++){
				GameObject templateSource = GameObject.Find("Water_" + emergencyScenario.DynamicData.AircraftTracks.WaterTrack[i].WaterKind.ToString());
				GameObject newSource = (GameObject)Instantiate(templateSource);
				newSource.transform.parent = templateSource.transform.parent.parent;
				if(newSource){
					waterSources[i] = newSource.GetComponent<WaterSource>();
					waterSources[i].kind = emergencyScenario.DynamicData.AircraftTracks.WaterTrack[i].WaterKind;
					waterSources[i].intensity = 0;
					waterSources[i].waterEventQueue = new Queue<WaterEventType>(emergencyScenario.DynamicData.AircraftTracks.WaterTrack[i].WaterEvent);
					waterSources[i].currentWaterEvent = null;
				}
			}
		} else {
			waterSources = new WaterSource[0];
		}
		
		// Smoke clones come from the template named "Smoke_" plus the kind, are parented beside
		// the template and start at density 0 with no current event.
		if(emergencyScenario.DynamicData.AircraftTracks.SmokeTrack != null){
			smokeSources = new SmokeSource[emergencyScenario.DynamicData.AircraftTracks.SmokeTrack.Length];
			for(int i = 0; i < smokeSources.Length; i++){
				GameObject templateSource = GameObject.Find("Smoke_" + emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[i].SmokeKind.ToString());
				GameObject newSource = (GameObject)Instantiate(templateSource);
				newSource.transform.parent = templateSource.transform.parent;
				if(newSource){
					smokeSources[i] = newSource.GetComponent<SmokeSource>();
					smokeSources[i].density = 0;
					smokeSources[i].smokeEventQueue = new Queue<SmokeEventType>(emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[i].SmokeEvent);
					smokeSources[i].currentSmokeEvent = null;
				}
			}
		} else {
			smokeSources = new SmokeSource[0];
		}
		
		// All fire tracks clone the single FireSourceTemplate object, one clone per track, each
		// with its own event queue.
		if(emergencyScenario.DynamicData.AircraftTracks.FireTrack != null){
			fireSources = new FireSource[emergencyScenario.DynamicData.AircraftTracks.FireTrack.Length];
			GameObject flameSourceTemplate = GameObject.Find("FireSourceTemplate");
			for(int i = 0; i < fireSources.Length; i++){
				GameObject newSource = (GameObject)Instantiate(flameSourceTemplate);
				newSource.transform.parent = flameSourceTemplate.transform.parent;
				if(newSource){
					fireSources[i] = newSource.GetComponent<FireSource>();
					fireSources[i].fireEventQueue = new Queue<FireEventType>(emergencyScenario.DynamicData.AircraftTracks.FireTrack[i].FireEvent);
					fireSources[i].currentFireEvent = null;
				}
			}
		} else {
			fireSources = new FireSource[0];
		}
		// Cleared at start; only TriggerMasks sets it.
		masksTriggered = false;
	}
	
// Metodi protetti.
	/// <summary>
	/// Loads the scenario to play, the XML resource XML/Scenarios/ plus scenarioName. Subclasses
	/// that build their scenario at run time return it instead.
	/// </summary>
	protected virtual Schemas.EmergencyScenarioType LoadEmergencyScenario(){
		// The path is resolved under a Resources folder. If no asset matches, Resources.Load
		// returns null and reading xmlAsset.text throws; otherwise the whole text is deserialized
		// into the scenario type.
		string xmlPath = "XML/Scenarios/" + scenarioName;
		TextAsset xmlAsset = (TextAsset)Resources.Load(xmlPath);
		XmlSerializer serializer = new XmlSerializer(typeof(Schemas.EmergencyScenarioType));
		using(StringReader reader = new StringReader(xmlAsset.text)){
			return (Schemas.EmergencyScenarioType)serializer.Deserialize(reader);
		}
	}

	/// <summary>
	/// Trova alcuni riferimenti agli oggetti di scena non ancora definiti al tempo dello start.
	/// </summary>
	protected virtual IEnumerator PostTerrainLoaded(){ 
		GameObject terrainAttachedObjectsObject;
		// Retries every half second until an object with this name exists, using Unity's implicit
		// null-to-bool test on the result of Find.
		while(!((terrainAttachedObjectsObject = GameObject.Find("TerrainAttachedObjects")))){
			yield return new WaitForSeconds(0.5f);
		}
		terrainAttachedObjects = terrainAttachedObjectsObject.transform;
		// The terrain starts at the aircraft's landed position; Update then offsets it by distance
		// and altitude each frame.
		terrainAttachedObjects.position = landedPosition;
		// Until this line runs audioSources is null, which is why Update checks it. A track whose
		// placeholder is not found leaves a null entry that Update skips.
		audioSources = new MelmevelAudioSource[emergencyScenario.DynamicData.AudioTracks.Length];
		for(int i = 0; i < audioSources.Length; i++){
			GameObject source = GameObject.Find(emergencyScenario.DynamicData.AudioTracks[i].Source.PlaceholderName);
			if(source){
				audioSources[i] = source.GetComponent<MelmevelAudioSource>();
				audioSources[i].audioEventQueue = new Queue<AudioEventType>(emergencyScenario.DynamicData.AudioTracks[i].AudioEvent);
			}
		}
		// One RedirectCollider per direct child, in child order. If the parent object is absent,
		// the field keeps whatever value it already held.
		GameObject safeAreasObject = GameObject.Find("SafeAreas");
		if(safeAreasObject){
			Transform safeAreas = safeAreasObject.GetComponent<Transform>();
			safeAreaColliders = new RedirectCollider[safeAreas.childCount];
			for(int i = 0; i < safeAreas.childCount; i++){
				safeAreaColliders[i] = safeAreas.GetChild(i).GetComponent<RedirectCollider>();
			}
		}
		GameObject unsafeAreasObject = GameObject.Find("UnsafeAreas");
		if(unsafeAreasObject){
			Transform unsafeAreas = unsafeAreasObject.GetComponent<Transform>();
			unsafeAreaColliders = new RedirectCollider[unsafeAreas.childCount];
			for(int i = 0; i < unsafeAreas.childCount; i++){
				unsafeAreaColliders[i] = unsafeAreas.GetChild(i).GetComponent<RedirectCollider>();
			}
		}
	}
	
	/// <summary>
	/// Gestisce la scelta casuale della mesh di passeggero da assegnare ad un passeggero.
	/// </summary>
	/// <returns>The passenger model.</returns>
	/// <param name="qualityType">Quality type.</param>
	/// <param name="genderType">Gender type.</param>
	/// <param name="ageRangeType">Age range type.</param>
	protected virtual int ChoosePassengerModel(Schemas.QualityType qualityType, GenderType genderType, AgeRangeType ageRangeType){
		// A greedy chi-square pick. For each allowed model, it scores how far the proportions
		// would be from the expected percentages if that model received this passenger, takes the
		// lowest score and records the choice in the observed counts.
		float chisq = float.MaxValue;
		int finalModel = -1;
		float temp;
		// total starts at 1 to count the passenger being placed. Example: expected {50, 50},
		// counts {0, 0}: both candidates score 1.0 and index 0 wins. The counts are then {1, 0},
		// total is 2, and model 1 scores 0 against 1.0 for model 0, so the models alternate.
		int total = 1;
		for(int i = 0; i < passengerModelObservedFrequencies.Length; i++){
			total += passengerModelObservedFrequencies[i];
		}
		// Indexes passengerModels with the same i, so both arrays must be the same length.
		// Expected values are percentages and act as divisors, so a zero entry makes the score
		// infinite or NaN.
		for(int i = 0; i < passengerModelExpectedFrequencies.Length; i++){
			// Se la mesh non rientra nel quality required, la skippo.
			if(qualityType != Schemas.QualityType.Any && qualityType == Schemas.QualityType.Low && passengerModels[i].GetComponent<PassengerPersonalizationManager>().highQuality || 
				(qualityType == Schemas.QualityType.High && !passengerModels[i].GetComponent<PassengerPersonalizationManager>().highQuality)){
				continue;
			}
			// Se la mesh non rientra nel gender required, la skippo.
			if(genderType != GenderType.Any && genderType == GenderType.Male && passengerModels[i].GetComponent<PassengerPersonalizationManager>().female ||
				(genderType == GenderType.Female && !passengerModels[i].GetComponent<PassengerPersonalizationManager>().female)){
				continue;
			}
			// Se la mesh non rientra nel child/adult required, la skippo.
			if(ageRangeType != AgeRangeType.Any && ageRangeType == AgeRangeType.Adult && passengerModels[i].GetComponent<PassengerPersonalizationManager>().child ||
				(ageRangeType == AgeRangeType.Child && !passengerModels[i].GetComponent<PassengerPersonalizationManager>().child)){
				continue;
			}
			temp = 0f;
			for(int j = 0; j < passengerModelExpectedFrequencies.Length; j++){
				float tempObserved = (float)(passengerModelObservedFrequencies[j]);
				if(i == j){
					tempObserved +=1f;
				}
				temp += Mathf.Pow(((tempObserved/(float)total) - (passengerModelExpectedFrequencies[j]/100f)),2)/(passengerModelExpectedFrequencies[j]/100f);
			}
			// Controllo, se l'attuale valore di chisq è il minore (cioè se è il più conforme alle frequenze richieste), salvo i valori.
			if(temp < chisq){
				chisq = temp;
				finalModel = i;
			}
		}
		// If every model was filtered out, finalModel is still -1 and this index throws, so each
		// passenger track needs at least one matching template.
		passengerModelObservedFrequencies[finalModel]++;
		return finalModel;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	protected virtual void Update () {
// Movimento del terreno, controlli sulla presenza dei dati dell'evento, aggiornamento dei parametri degli eventi.
// Ogni evento deve:
// - Accodare gli eventi successivi se stesso ancora non è accodato.
// - Deaccodare se stesso se ha terminato il proprio ciclo di eventi.
		currentTime = currentTime.AddSeconds(Time.deltaTime * simulationClockSpeed);
		DateTime timeStamp;
		// Each cursor advances at most one event per frame, so several events due within one frame
		// are reached over successive frames.
		if(currentFlightPhaseEvent < emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent.Length -1){
			timeStamp = emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent[currentFlightPhaseEvent + 1].TimeStamp;
			if(timeStamp.CompareTo(currentTime) <= 0){
				currentFlightPhaseEvent++;
			}
		}
		if(currentAltitudeEvent < emergencyScenario.DynamicData.SettingTracks.AltitudeTrack.AltitudeEvent.Length -1){
			timeStamp = emergencyScenario.DynamicData.SettingTracks.AltitudeTrack.AltitudeEvent[currentAltitudeEvent + 1].TimeStamp;
			if(timeStamp.CompareTo(currentTime) <= 0){
				currentAltitudeEvent++;
			}
		}
		if(currentSpeedEvent < emergencyScenario.DynamicData.SettingTracks.SpeedTrack.SpeedEvent.Length -1){
			timeStamp = emergencyScenario.DynamicData.SettingTracks.SpeedTrack.SpeedEvent[currentSpeedEvent + 1].TimeStamp;
			if(timeStamp.CompareTo(currentTime) <= 0){
				currentSpeedEvent++;
			}
		}
		if(currentCameraShakeEvent < emergencyScenario.DynamicData.CameraTracks.CameraShakeTrack.CameraShakeEvent.Length -1){
			timeStamp = emergencyScenario.DynamicData.CameraTracks.CameraShakeTrack.CameraShakeEvent[currentCameraShakeEvent + 1].TimeStamp;
			if(timeStamp.CompareTo(currentTime) <= 0){
				currentCameraShakeEvent++;
			}
		}
		// Speed stays in km/h here. Example: 300 at t=0 and 200 at t=10 with currentTime 4 gives
		// timeProp 0.4 and 260; Mathf.Lerp clamps timeProp to [0, 1].
		float interpolatedSpeed;
		if(currentSpeedEvent < emergencyScenario.DynamicData.SettingTracks.SpeedTrack.SpeedEvent.Length -1){
			float timeProp = (float)currentTime.Subtract(emergencyScenario.DynamicData.SettingTracks.SpeedTrack.SpeedEvent[currentSpeedEvent].TimeStamp).TotalSeconds / (float)emergencyScenario.DynamicData.SettingTracks.SpeedTrack.SpeedEvent[currentSpeedEvent + 1].TimeStamp.Subtract(emergencyScenario.DynamicData.SettingTracks.SpeedTrack.SpeedEvent[currentSpeedEvent].TimeStamp).TotalSeconds;
			interpolatedSpeed = Mathf.Lerp((float)emergencyScenario.DynamicData.SettingTracks.SpeedTrack.SpeedEvent[currentSpeedEvent].Speed, (float)emergencyScenario.DynamicData.SettingTracks.SpeedTrack.SpeedEvent[currentSpeedEvent + 1].Speed, timeProp);
		} else {
			// After the last speed event the final speed is held.
			interpolatedSpeed = (float)emergencyScenario.DynamicData.SettingTracks.SpeedTrack.SpeedEvent[emergencyScenario.DynamicData.SettingTracks.SpeedTrack.SpeedEvent.Length -1].Speed;
		}
		// Distance still to travel before the last speed event. The segment under way uses the
		// interpolated speed and the time left to its end, and each later segment adds its full
		// trapezoid, so the offset shrinks to 0 at the final event.
		float offset = 0f;
		float prevSpeedPrev;
		float prevSpeedNext;
		float prevSpeedTime;
		for(int i = emergencyScenario.DynamicData.SettingTracks.SpeedTrack.SpeedEvent.Length -1; i > currentSpeedEvent; i--){
			if(i-1 == currentSpeedEvent){
				prevSpeedPrev = interpolatedSpeed * 1000 / 3600;
				prevSpeedNext = (float)(emergencyScenario.DynamicData.SettingTracks.SpeedTrack.SpeedEvent[i].Speed) * 1000 / 3600;
				prevSpeedTime = (float)(emergencyScenario.DynamicData.SettingTracks.SpeedTrack.SpeedEvent[i].TimeStamp.Subtract(currentTime).TotalSeconds);
			} else {
				prevSpeedPrev = (float)(emergencyScenario.DynamicData.SettingTracks.SpeedTrack.SpeedEvent[i-1].Speed) * 1000 / 3600;
				prevSpeedNext = (float)(emergencyScenario.DynamicData.SettingTracks.SpeedTrack.SpeedEvent[i].Speed) * 1000 / 3600;
				prevSpeedTime = (float)(emergencyScenario.DynamicData.SettingTracks.SpeedTrack.SpeedEvent[i].TimeStamp.Subtract(emergencyScenario.DynamicData.SettingTracks.SpeedTrack.SpeedEvent[i-1].TimeStamp).TotalSeconds);
			}
			offset += (prevSpeedPrev + prevSpeedNext) * prevSpeedTime  / 2;
		}
		Vector3 offsetVec;
		// Before or at impact the terrain is shifted by the remaining distance; after impact the
		// landed position is used as it is.
		if(currentTime.CompareTo(impactTime) <= 0){
			offsetVec = new Vector3(landedPosition.x, 0, landedPosition.z - offset);
		} else {
			offsetVec = landedPosition;
		}
		float alt;
		if(currentAltitudeEvent < emergencyScenario.DynamicData.SettingTracks.AltitudeTrack.AltitudeEvent.Length -1){
			float altTimeProp = (float)currentTime.Subtract(emergencyScenario.DynamicData.SettingTracks.AltitudeTrack.AltitudeEvent[currentAltitudeEvent].TimeStamp).TotalSeconds / (float)emergencyScenario.DynamicData.SettingTracks.AltitudeTrack.AltitudeEvent[currentAltitudeEvent + 1].TimeStamp.Subtract(emergencyScenario.DynamicData.SettingTracks.AltitudeTrack.AltitudeEvent[currentAltitudeEvent].TimeStamp).TotalSeconds;
			alt = Mathf.Lerp((float)emergencyScenario.DynamicData.SettingTracks.AltitudeTrack.AltitudeEvent[currentAltitudeEvent].Altitude, (float)emergencyScenario.DynamicData.SettingTracks.AltitudeTrack.AltitudeEvent[currentAltitudeEvent + 1].Altitude, altTimeProp);
		} else {
			alt = (float)emergencyScenario.DynamicData.SettingTracks.AltitudeTrack.AltitudeEvent[emergencyScenario.DynamicData.SettingTracks.AltitudeTrack.AltitudeEvent.Length -1].Altitude;
		}
		if(terrainAttachedObjects){
			// Terrain height is minus the altitude, in raw track units. z works out to
			// landedPosition.z minus offsetVec.z, which equals offset before impact (for example
			// 750) and 0 after it. The guard skips this until the coroutine has found the terrain.
			terrainAttachedObjects.position = new Vector3(offsetVec.x, -alt, landedPosition.z - offsetVec.z);
		}
		// At most one due behavior event per person per frame. Only the head is compared, so an
		// unsorted queue delays later events.
		for(int i = 0; i < passengers.Length; i++){
			if(passengers[i] != null && passengers[i].behaviorEventQueue.Count > 0){
				DateTime stamp = passengers[i].behaviorEventQueue.Peek().TimeStamp;
				if(stamp.CompareTo(currentTime) <= 0){
					PersonBehaviorEventType behaviorEvent = passengers[i].behaviorEventQueue.Dequeue();
					passengers[i].SetTrackBehavior(behaviorEvent.Behavior);
				}
			}
		}
		for(int i = 0; i < crew.Length; i++){
			if(crew[i] != null && crew[i].behaviorEventQueue.Count > 0){
				DateTime stamp = crew[i].behaviorEventQueue.Peek().TimeStamp;
				if(stamp.CompareTo(currentTime) <= 0){
					PersonBehaviorEventType behaviorEvent = crew[i].behaviorEventQueue.Dequeue();
					crew[i].SetTrackBehavior(behaviorEvent.Behavior);
				}
			}
		}
		// A due door event replaces only the door's openable flag.
		for(int i = 0; i < doors.Length; i++){
			if(doors[i] != null && doors[i].statusEventQueue.Count > 0){
				DateTime stamp = doors[i].statusEventQueue.Peek().TimeStamp;
				if(stamp.CompareTo(currentTime) <= 0){
					DoorStatusEventType statusEvent = doors[i].statusEventQueue.Dequeue();
					doors[i].openable = statusEvent.Openable;
				}
			}
		}
		// A due slide event replaces only the slide's deployable flag.
		for(int i = 0; i < slides.Length; i++){
			if(slides[i] != null && slides[i].statusEventQueue.Count > 0){
				DateTime stamp = slides[i].statusEventQueue.Peek().TimeStamp;
				if(stamp.CompareTo(currentTime) <= 0){
					SlideStatusEventType statusEvent = slides[i].statusEventQueue.Dequeue();
					slides[i].deployable = statusEvent.Deployable;
				}
			}
		}
		// A due water event becomes the current event. While another event is queued, intensity,
		// length, position and rotation are interpolated toward it; after the last event, its
		// values are held.
		for(int i = 0; i < waterSources.Length; i++){
			if(waterSources[i] != null){
				if(waterSources[i].waterEventQueue.Count > 0){
					DateTime stamp = waterSources[i].waterEventQueue.Peek().TimeStamp;
					if(stamp.CompareTo(currentTime) <= 0){
						waterSources[i].currentWaterEvent = waterSources[i].waterEventQueue.Dequeue();
					}
				}
				if(waterSources[i].currentWaterEvent != null){
					if(waterSources[i].waterEventQueue.Count > 0){
						WaterEventType currentEvent = waterSources[i].currentWaterEvent;
						WaterEventType nextEvent = waterSources[i].waterEventQueue.Peek();
						float timeProp = (float)currentTime.Subtract(currentEvent.TimeStamp).TotalSeconds / (float)nextEvent.TimeStamp.Subtract(currentEvent.TimeStamp).TotalSeconds;
						waterSources[i].intensity = Mathf.Lerp((float)currentEvent.Intensity, (float)nextEvent.Intensity, timeProp);
						waterSources[i].length = Mathf.Lerp((float)currentEvent.Length, (float)nextEvent.Length, timeProp);
						Vector3 interpolatedPosition;
						interpolatedPosition = new Vector3();
						Vector3 initialRotation = new Vector3((float)currentEvent.Rotation.X, (float)currentEvent.Rotation.Y, (float)currentEvent.Rotation.Z);
						Vector3 finalPosition;
						finalPosition = new Vector3();
						Vector3 finalRotation = new Vector3((float)nextEvent.Rotation.X, (float)nextEvent.Rotation.Y, (float)nextEvent.Rotation.Z);
						// A position holds either coordinates or a placeholder name. A placeholder
						// that is not found, or a position of neither type, leaves the zero
						// vector.
						CoordinatePositionType initialCoordinates = currentEvent.Position as CoordinatePositionType;
						PlaceholderPositionType initialObject = currentEvent.Position as PlaceholderPositionType;
						if(initialCoordinates != null){
							interpolatedPosition = new Vector3((float)initialCoordinates.X, (float)initialCoordinates.Y, (float)initialCoordinates.Z);
						} else if (initialObject != null){
							GameObject foundPlaceholder = GameObject.Find(initialObject.PlaceholderName);
							if(foundPlaceholder){
								interpolatedPosition = foundPlaceholder.transform.position;
							}
						}
						CoordinatePositionType finalCoordinates = nextEvent.Position as CoordinatePositionType;
						PlaceholderPositionType finalObject = nextEvent.Position as PlaceholderPositionType;
						if(finalCoordinates != null){
							 finalPosition = new Vector3((float)finalCoordinates.X, (float)finalCoordinates.Y, (float)finalCoordinates.Z);
							} else if (finalObject != null) {
							GameObject foundPlaceholder = GameObject.Find(finalObject.PlaceholderName);
							if(foundPlaceholder){
								finalPosition = foundPlaceholder.transform.position;
							}
						}
						finalRotation = new Vector3((float)nextEvent.Rotation.X, (float)nextEvent.Rotation.Y, (float)nextEvent.Rotation.Z);
						waterSources[i].transform.localPosition = Vector3.Lerp(interpolatedPosition, finalPosition, timeProp);
						// Both rotations are built from Euler angles in degrees and blended with
						// the same time fraction as the position.
						waterSources[i].transform.localRotation = Quaternion.Lerp(Quaternion.Euler(initialRotation), Quaternion.Euler(finalRotation), timeProp);
					} else {
						waterSources[i].intensity = (float)waterSources[i].currentWaterEvent.Intensity;
						waterSources[i].length = (float)waterSources[i].currentWaterEvent.Length;
						CoordinatePositionType coords = waterSources[i].currentWaterEvent.Position as CoordinatePositionType;
						PlaceholderPositionType holder = waterSources[i].currentWaterEvent.Position as PlaceholderPositionType;
						// Held coordinates are applied as a local position, while a placeholder
						// copies the found object's world position.
						if(coords != null){
							waterSources[i].transform.localPosition = new Vector3((float)coords.X, (float)coords.Y, (float)coords.Z);
						} else if (holder != null) {
							GameObject foundPlaceholder = GameObject.Find(holder.PlaceholderName);
							if(foundPlaceholder){
								waterSources[i].transform.position = foundPlaceholder.transform.position;
							}
						}
						waterSources[i].transform.localRotation = Quaternion.Euler((float)waterSources[i].currentWaterEvent.Rotation.X, (float)waterSources[i].currentWaterEvent.Rotation.Y, (float)waterSources[i].currentWaterEvent.Rotation.Z);
						}
				}
			}
		}
		
		// Smoke follows the water scheme, interpolating density, size and position; it has no
		// rotation.
		for(int i = 0; i < smokeSources.Length; i++){
			if(smokeSources[i] != null){
				if(smokeSources[i].smokeEventQueue.Count > 0){
					DateTime stamp = smokeSources[i].smokeEventQueue.Peek().TimeStamp;
					if(stamp.CompareTo(currentTime) <= 0){
						smokeSources[i].currentSmokeEvent = smokeSources[i].smokeEventQueue.Dequeue();
					}
				}
				if(smokeSources[i].currentSmokeEvent != null){
					if(smokeSources[i].smokeEventQueue.Count > 0){
						SmokeEventType currentEvent = smokeSources[i].currentSmokeEvent;
						SmokeEventType nextEvent = smokeSources[i].smokeEventQueue.Peek();
						float timeProp = (float)currentTime.Subtract(currentEvent.TimeStamp).TotalSeconds / (float)nextEvent.TimeStamp.Subtract(currentEvent.TimeStamp).TotalSeconds;
						smokeSources[i].density = Mathf.Lerp((float)currentEvent.Density, (float)nextEvent.Density, timeProp);
						smokeSources[i].size = new Vector3(Mathf.Lerp((float)currentEvent.Size.X, (float)nextEvent.Size.X, timeProp), Mathf.Lerp((float)currentEvent.Size.Y, (float)nextEvent.Size.Y, timeProp), Mathf.Lerp((float)currentEvent.Size.Z, (float)nextEvent.Size.Z, timeProp));
						Vector3 interpolatedPosition;
						interpolatedPosition = new Vector3();
						Vector3 finalPosition;
						finalPosition = new Vector3();
						
						CoordinatePositionType initialCoordinates = currentEvent.Position as CoordinatePositionType;
						PlaceholderPositionType initialObject = currentEvent.Position as PlaceholderPositionType;
						if(initialCoordinates != null){
							interpolatedPosition = new Vector3((float)initialCoordinates.X, (float)initialCoordinates.Y, (float)initialCoordinates.Z);
						} else if (initialObject != null){
							GameObject foundPlaceholder = GameObject.Find(initialObject.PlaceholderName);
							if(foundPlaceholder){
								interpolatedPosition = foundPlaceholder.transform.position;
							}
						}
						CoordinatePositionType finalCoordinates = nextEvent.Position as CoordinatePositionType;
						PlaceholderPositionType finalObject = nextEvent.Position as PlaceholderPositionType;
						if(finalCoordinates != null){
							 finalPosition = new Vector3((float)finalCoordinates.X, (float)finalCoordinates.Y, (float)finalCoordinates.Z);
							} else if (finalObject != null) {
							GameObject foundPlaceholder = GameObject.Find(finalObject.PlaceholderName);
							if(foundPlaceholder){
								finalPosition = foundPlaceholder.transform.position;
							}
						}
						smokeSources[i].transform.localPosition = Vector3.Lerp(interpolatedPosition, finalPosition, timeProp);
					} else {
						smokeSources[i].density = (float)smokeSources[i].currentSmokeEvent.Density;
						smokeSources[i].size = new Vector3((float)smokeSources[i].currentSmokeEvent.Size.X, (float)smokeSources[i].currentSmokeEvent.Size.Y, (float)smokeSources[i].currentSmokeEvent.Size.Z);
						CoordinatePositionType coords = smokeSources[i].currentSmokeEvent.Position as CoordinatePositionType;
						PlaceholderPositionType holder = smokeSources[i].currentSmokeEvent.Position as PlaceholderPositionType;
						if(coords != null){
							smokeSources[i].transform.localPosition = new Vector3((float)coords.X, (float)coords.Y, (float)coords.Z);
						} else if (holder != null) {
							GameObject foundPlaceholder = GameObject.Find(holder.PlaceholderName);
							if(foundPlaceholder){
								smokeSources[i].transform.position = foundPlaceholder.transform.position;
							}
						}
					}
				}
			}
		}
		
		// Fire follows the same scheme with size and position only.
		for(int i = 0; i < fireSources.Length; i++){
			if(fireSources[i] != null){
				if(fireSources[i].fireEventQueue.Count > 0){
					DateTime stamp = fireSources[i].fireEventQueue.Peek().TimeStamp;
					if(stamp.CompareTo(currentTime) <= 0){
						fireSources[i].currentFireEvent = fireSources[i].fireEventQueue.Dequeue();
					}
				}
				if(fireSources[i].currentFireEvent != null){
					if(fireSources[i].fireEventQueue.Count > 0){
						FireEventType currentEvent = fireSources[i].currentFireEvent;
						FireEventType nextEvent = fireSources[i].fireEventQueue.Peek();
						float timeProp = (float)currentTime.Subtract(currentEvent.TimeStamp).TotalSeconds / (float)nextEvent.TimeStamp.Subtract(currentEvent.TimeStamp).TotalSeconds;
						fireSources[i].size = new Vector3(Mathf.Lerp((float)currentEvent.Size.X, (float)nextEvent.Size.X, timeProp), Mathf.Lerp((float)currentEvent.Size.Y, (float)nextEvent.Size.Y, timeProp), Mathf.Lerp((float)currentEvent.Size.Z, (float)nextEvent.Size.Z, timeProp));
						Vector3 interpolatedPosition;
						interpolatedPosition = new Vector3();
						Vector3 finalPosition;
						finalPosition = new Vector3();
						
						CoordinatePositionType initialCoordinates = currentEvent.Position as CoordinatePositionType;
						PlaceholderPositionType initialObject = currentEvent.Position as PlaceholderPositionType;
						if(initialCoordinates != null){
							interpolatedPosition = new Vector3((float)initialCoordinates.X, (float)initialCoordinates.Y, (float)initialCoordinates.Z);
						} else if (initialObject != null){
							GameObject foundPlaceholder = GameObject.Find(initialObject.PlaceholderName);
							if(foundPlaceholder){
								interpolatedPosition = foundPlaceholder.transform.position;
							}
						}
						CoordinatePositionType finalCoordinates = nextEvent.Position as CoordinatePositionType;
						PlaceholderPositionType finalObject = nextEvent.Position as PlaceholderPositionType;
						if(finalCoordinates != null){
							 finalPosition = new Vector3((float)finalCoordinates.X, (float)finalCoordinates.Y, (float)finalCoordinates.Z);
							} else if (finalObject != null) {
							GameObject foundPlaceholder = GameObject.Find(finalObject.PlaceholderName);
							if(foundPlaceholder){
								finalPosition = foundPlaceholder.transform.position;
							}
						}
						fireSources[i].transform.localPosition = Vector3.Lerp(interpolatedPosition, finalPosition, timeProp);
					} else {
						fireSources[i].size = new Vector3((float)fireSources[i].currentFireEvent.Size.X, (float)fireSources[i].currentFireEvent.Size.Y, (float)fireSources[i].currentFireEvent.Size.Z);
						CoordinatePositionType coords = fireSources[i].currentFireEvent.Position as CoordinatePositionType;
						PlaceholderPositionType holder = fireSources[i].currentFireEvent.Position as PlaceholderPositionType;
						if(coords != null){
							fireSources[i].transform.localPosition = new Vector3((float)coords.X, (float)coords.Y, (float)coords.Z);
						} else if (holder != null) {
							GameObject foundPlaceholder = GameObject.Find(holder.PlaceholderName);
							if(foundPlaceholder){
								fireSources[i].transform.position = foundPlaceholder.transform.position;
							}
						}
					}
				}
			}
		}
		
		// Each due audio event loads its clip from Resources under "Sounds/", sets loop and volume
		// and raises newAudioEvent. The clip is not played on this line.
		if(audioSources != null){
			for(int i = 0; i < audioSources.Length; i++){
				if(audioSources[i] != null && audioSources[i].audioEventQueue.Count > 0){
					DateTime stamp = audioSources[i].audioEventQueue.Peek().TimeStamp;
					if(stamp.CompareTo(currentTime) <= 0){
						AudioEventType audioEvent = audioSources[i].audioEventQueue.Dequeue();
						audioSources[i].audioSource.clip = Resources.Load<AudioClip>("Sounds/" + audioEvent.ResourceName);
						audioSources[i].audioSource.loop = audioEvent.Loop;
						audioSources[i].audioSource.volume = (float)audioEvent.Volume;
						// The subtitle is the Italian text, the default text, or empty when
						// subtitles are off.
						if(useSubtitles){
							if(subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano){
								audioSources[i].subtitle = audioEvent.ItalianSubtitle;
							} else {
								audioSources[i].subtitle = audioEvent.Subtitle;
							}
						} else {
							audioSources[i].subtitle = string.Empty;
						}
						audioSources[i].newAudioEvent = true;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Late Update this instance.
	/// </summary>
	protected virtual void LateUpdate () {
		// No shake happens before the first shake event's timestamp passes. After the last event
		// its intensity is held.
		if(currentCameraShakeEvent >= 0){
			float cameraShakeIntensity = 0f;
			if(currentCameraShakeEvent < emergencyScenario.DynamicData.CameraTracks.CameraShakeTrack.CameraShakeEvent.Length -1){
				float timeProp = (float)currentTime.Subtract(emergencyScenario.DynamicData.CameraTracks.CameraShakeTrack.CameraShakeEvent[currentCameraShakeEvent].TimeStamp).TotalSeconds / (float)emergencyScenario.DynamicData.CameraTracks.CameraShakeTrack.CameraShakeEvent[currentCameraShakeEvent + 1].TimeStamp.Subtract(emergencyScenario.DynamicData.CameraTracks.CameraShakeTrack.CameraShakeEvent[currentCameraShakeEvent].TimeStamp).TotalSeconds;
				cameraShakeIntensity = Mathf.Lerp((float)emergencyScenario.DynamicData.CameraTracks.CameraShakeTrack.CameraShakeEvent[currentCameraShakeEvent].Intensity, (float)emergencyScenario.DynamicData.CameraTracks.CameraShakeTrack.CameraShakeEvent[currentCameraShakeEvent + 1].Intensity, timeProp);
			} else {
				cameraShakeIntensity = (float)emergencyScenario.DynamicData.CameraTracks.CameraShakeTrack.CameraShakeEvent[emergencyScenario.DynamicData.CameraTracks.CameraShakeTrack.CameraShakeEvent.Length -1].Intensity;
			}
			// Frequency grows with intensity, so stronger shakes also vary faster.
			float cameraShakeFrequency = 2.5f * cameraShakeIntensity;
			// Removing last frame's shake first keeps offsets from piling up and preserves
			// rotation applied to the camera elsewhere.
			userCamera.transform.localRotation = Quaternion.Inverse(shakeRotation) * userCamera.transform.localRotation;
			// Perlin noise minus 0.5 lies roughly in ±0.5, so at intensity 1 the yaw is about
			// ±30°, the pitch ±15° and the roll ±5°. The axes are this manager's own up, right and
			// forward, not the camera's.
			shakeRotation = Quaternion.AngleAxis(cameraShakeIntensity * 60f * ( (Mathf.PerlinNoise(Time.time * cameraShakeFrequency, 0f) - 0.5f)), transform.up);
			shakeRotation = Quaternion.AngleAxis(cameraShakeIntensity * 30f * ( (Mathf.PerlinNoise(0f, Time.time * cameraShakeFrequency) - 0.5f)), transform.right) * shakeRotation;
			shakeRotation = Quaternion.AngleAxis(cameraShakeIntensity * 10f * ( (Mathf.PerlinNoise(Time.time * cameraShakeFrequency, Time.time * cameraShakeFrequency) - 0.5f)), transform.forward) * shakeRotation;
			userCamera.transform.localRotation = shakeRotation * userCamera.transform.localRotation;
		}
	}
	
	/// <summary>
	/// Finds the current flight phase.
	/// </summary>
	/// <returns>The current flight phase.</returns>
	public FlightPhaseType GetCurrentFlightPhase(){
		// The phase at the cursor Update advances; it reads event 0 until the first transition is
		// due.
		return emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent[currentFlightPhaseEvent].FlightPhase;
	}
	
	/// <summary>
	/// Enqueues the runtime event.
	/// </summary>
	/// <param name="subject">Subject.</param>
	/// <param name="action">Action.</param>
	/// <param name="objectName">Object name.</param>
	/// <param name="started">If set to <c>true</c> started.</param>
	public void EnqueueRuntimeEvent(GameObject subject, string action, string objectName, bool started){
		// Events are stamped with simulated time, not wall time. The queue exists only after
		// Start, so a call before Start throws.
		runtimeEventQueue.Enqueue(new MelmevelRuntimeEvent(
		                                                  currentTime,
		                                                  subject,
		                                                  action,
		                                                  objectName, started));
	}
	
	/// <summary>
	/// Starts the simulation.
	/// </summary>
	public void StartSimulation(){
		// Clears BooleanCondition's shared dictionaries, puts the clock back to normal speed and
		// enables the camera.
		BooleanCondition.ResetDictionaries();
		simulationClockSpeed = 1f;
		// userPassenger is null when no track is tagged "User", and then there are no controls to
		// enable.
		if(userPassenger){
			userPassenger.GetComponent<UserControls>().enabled = true;
		}
		userCamera.enabled = true;
		simulationStarted = true;
	}
	
	/// <summary>
	/// Triggers the masks.
	/// </summary>
	protected void TriggerMasks() {
		// The flag is set before the masks fire; oxygenMaskList must be assigned, or the foreach
		// throws.
		masksTriggered = true;
		foreach (OxygenMask oxygenMask in oxygenMaskList) {
			oxygenMask.TriggerMask();
		}
	}
}
