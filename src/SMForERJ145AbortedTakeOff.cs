/*
 * Drives a rejected-takeoff evacuation level on top of SimulationManagerForEvacGame. Start looks
 * up the named passengers, the crew member, the trigger colliders and the overwing doors. Update
 * then runs a per-frame script keyed to seconds elapsed since initialTime. It first caps the
 * simulation clock at a milestone that moves later as the user progresses, then plays the
 * departure and takeoff, then checks the user's position, behaviour and timers to give spoken
 * advice or call gameOverManager.GameOver. BackInTime, called with the fatal cause, rewinds the
 * clock or moves people for that cause, sometimes through the RestartLuggager and AfterFireDoor
 * coroutines, while one-shot bool flags keep each event from firing again on later frames.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using MelmevelEnums;
using Schemas;

public class SMForERJ145AbortedTakeOff : SimulationManagerForEvacGame {

	/// <summary>
	/// Departing aircraft that Update moves between 1 and 35 elapsed seconds and destroys
	/// afterwards. If it is left unassigned, the departure step is skipped.
	/// </summary>
	public Transform takingOffB777;

	private bool initialAdviceTriggered;

	private bool callToHeadTriggered;
	/// <summary>
	/// Forward speed of the departing aircraft in units per second. It grows by 3 per second while
	/// the aircraft moves, and above 70 the aircraft also climbs.
	/// </summary>
	private float currB777Speed;
	private bool e145TurnTriggered;
	private bool e145TakeOffTriggered;

	/// <summary>
	/// Passengers who carry luggage into the aisle. Each has a matching blocker collider
	/// (luggager1Block for 14C, luggager2Block for 10B, luggager3Block for 8B), which is disabled
	/// once that passenger's hadLuggage turns true.
	/// </summary>
	private Passenger luggager14c;
	private Passenger luggager10b;
	private Passenger follower18b;
	private Passenger luggager8b;
	/// <summary>
	/// Trigger volumes around the 1R exit. The post collider stays inactive until the user first
	/// reaches the Doors1 aisle, and while the user is in either volume a timer limits the stay.
	/// </summary>
	private RedirectCollider preDoor1RCollider; 
	private RedirectCollider postDoor1RCollider;
	/// <summary>
	/// Its wasTriggeredByUser flag starts the flight assistant's call toward 1R. While luggager 8B
	/// still holds luggage, the same flag ends the run with BurstBecauseOfLuggager.
	/// </summary>
	private CallToHeadCollider myCallToHeadCollider;
	private Passenger nearbyPassenger;
	private CrewMember flightAssistant;
	/// <summary>
	/// The user-trigger flags of these two trap colliders feed the clock-cap milestones in Update,
	/// and their z positions place the respawn in BackInTime.
	/// </summary>
	private CallToHeadCollider myLuggageTrap1Collider;
	private CallToHeadCollider myLuggageTrap2Collider;
	private BoxCollider luggager1Block;
	private BoxCollider luggager2Block;
	private BoxCollider luggager3Block;
	private Door rightOverwingDoor;
	private Door leftOverwingDoor;

	/// <summary>
	/// Set just before a BurstOnAisle game over caused by straying more than 3 floor units from a
	/// luggage carrier, so BackInTime handles that burst as BurstBecauseOfLuggager. It is cleared
	/// for other BurstOnAisle causes.
	/// </summary>
	private bool burstOnAisleNearLuggager;
	private bool luggageAdviceTriggered;
	private bool postExitEventsTriggered;
	/// <summary>
	/// Seconds the user keeps luggage after the luggage advice; passing 5 ends the run.
	/// </summary>
	private float luggageTimer;
	/// <summary>
	/// Seconds spent inside the 1R door colliders. A value of 0 means the flight assistant's call
	/// has not yet played for the current visit.
	/// </summary>
	private float goingTowardsBackTimer;
	/// <summary>
	/// Idle timer shared by the seated and aisle mechanics. It is reset whenever either mechanic
	/// sees the user as active, or when a game over fires.
	/// </summary>
	private float stoppedTime;
	private bool noStopAdviceTriggered;
	private bool userAtFrontDoorsTriggered;
	/// <summary>
	/// Upper bound for currentTime. Update only ever moves it later, and the clock holds at it
	/// until the user reaches the next milestone.
	/// </summary>
	private DateTime currentMaxTime;
	private bool afterImpactSettingsTriggered;
	/// <summary>
	/// Seconds spent idle outside the aircraft. Only reaching the limit or entering an unsafe area
	/// resets it, so separate idle spells add up.
	/// </summary>
	private float unsafeAreaTime;
	private bool userAtDoor1RTriggered;
	/// <summary>
	/// Limits the FireDoor game over to one per door opening. It is cleared on any frame where
	/// neither overwing door is opening.
	/// </summary>
	private bool openedWrongExitTriggered;
	
	/// <summary>
	/// Parents whose child audio objects are destroyed after the user exits, when they are more
	/// than 4 floor units from the user.
	/// </summary>
	public Transform[] insideAudioSourcesParents;

	protected override void Awake()
	{
		base.Awake();	
	}
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
		EvacGameLogger.loggerInstance.levelName = "RejectedTakeOff";
		EvacGameLogger.loggerInstance.levelNum = 5;

		// Get Scene Elements
		for (int i = 0; i < passengers.Length; i++) {
			// Three luggage carriers and the follower are matched by exact name, while the nearby
			// passenger is matched by substring. The nearby passenger gets a fully 3D AudioSource
			// audible from 2 to 15 units, which Update later fetches to play the life-vest
			// warning.
			if (passengers[i].name.Contains("nearby"))
			{
				nearbyPassenger = passengers[i];
				AudioSource aSource = nearbyPassenger.gameObject.AddComponent<AudioSource>();
				aSource.spatialBlend = 1f;
				aSource.maxDistance = 15f;
				aSource.spread = 90f;
				aSource.minDistance = 2f;
				nearbyPassenger.gameObject.AddComponent<TalkingHumanPassenger>();
			}
			else if (passengers[i].name == "Luggager 14C")
			{
				luggager14c = passengers[i];
				luggager14c.myTransform.localScale = new Vector3(0.89f, 0.89f, 0.89f);
			}
			else if (passengers[i].name == "Luggager 10B")
			{
				luggager10b = passengers[i];
				luggager10b.myTransform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
			}
			else if (passengers[i].name == "Luggager 8B")
			{
				luggager8b = passengers[i];
				luggager8b.myTransform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
			}
			else if (passengers[i].name == "Follower 18B")
				follower18b = passengers[i];
		}

		// The crew member found here plays every call toward the 1R exit and performs the GoRight
		// animation.
		for (int i = 0; i < crew.Length; i++) {
			if (crew[i].name == "Flight Assistant 1L")
				flightAssistant = crew[i];
		}


		// GameObject.Find only returns active objects, so PostDoor1RCollider must be looked up
		// before it is deactivated below. Update reactivates it when the user first enters the
		// Doors1 aisle.
		myCallToHeadCollider = GameObject.Find("CallToHeadCollider").GetComponent<CallToHeadCollider>();
		myLuggageTrap1Collider = GameObject.Find("LuggageTrap1Collider").GetComponent<CallToHeadCollider>();
		myLuggageTrap2Collider = GameObject.Find("LuggageTrap2Collider").GetComponent<CallToHeadCollider>();
		preDoor1RCollider = GameObject.Find("PreDoor1RCollider").GetComponent<RedirectCollider>();
		postDoor1RCollider = GameObject.Find("PostDoor1RCollider").GetComponent<RedirectCollider>();
		postDoor1RCollider.gameObject.SetActive(false);
		luggager1Block = GameObject.Find("Luggager1Block").GetComponent<BoxCollider>();
		luggager2Block = GameObject.Find("Luggager2Block").GetComponent<BoxCollider>();
		luggager3Block = GameObject.Find("Luggager3Block").GetComponent<BoxCollider>();
		rightOverwingDoor = GameObject.Find("RightOverwing1").GetComponent<Door>();
		leftOverwingDoor = GameObject.Find("LeftOverwing1").GetComponent<Door>();
		// Regular variable initialization
		stoppedTime = 0f;
		goingTowardsBackTimer  = 0f;
		unsafeAreaTime  = 0f;
		// Starting clock cap; the milestone chain at the top of Update raises it.
		currentMaxTime = new DateTime(2015,1,1,15,0,54);
		initialAdviceTriggered = false;
		afterImpactSettingsTriggered = false;
		postExitEventsTriggered = false;
		userAtDoor1RTriggered = false;
		burstOnAisleNearLuggager = false;
	
		StartCoroutine(this.FadeIn());
	}

	/// <summary>
	/// Holds the level-of-detail bias at 0 for the first 1.5 s, then turns the user's head to 70
	/// and starts a 3-second fade. Half a second later it restores a bias of 0.8 and sets
	/// noAnimDistance to 4; Update raises both again after the impact, at the 1R doors and after
	/// the exit.
	/// </summary>
	private IEnumerator FadeIn() {
		QualitySettings.lodBias = 0f;

		yield return new WaitForSeconds(1.5f);
		userPassenger.GetComponent<UserControls>().ForceHeadRotationToValue(70f);
		FadeInOut.instance.FadeIn(3f);

		yield return new WaitForSeconds(0.5f);
		QualitySettings.lodBias = 0.8f;
		SimulationManager.simulationManagerInstance.noAnimDistance = 4f;
	
	}
	
	/// <summary>
	/// The milestone cap and the clamp run on every frame, even when simulationClockSpeed is 0,
	/// while the scripted events further down only run when the clock is moving.
	/// </summary>
	protected override void Update () {
		base.Update();

		//UNIVERSAL SAFETY MECHANIC
		if (luggager10b.hadLuggage && !luggager10b.hasLuggage)
		{
			// Milestones are tested from the furthest progress (10B has put its luggage down) to
			// the least (user in a different seat), so only the furthest one reached sets the cap.
			// When that cap is later than currentMaxTime, currentTime first jumps to the old cap
			// and then the cap moves later. For example, leaving the seat moves the cap 6 s past
			// the starting cap, and touching trap 1 moves it another 5 s.
			if (currentMaxTime.Subtract(new DateTime(2015,1,1,15,30,0)).TotalSeconds < 0) {
				currentTime = currentMaxTime;
				currentMaxTime = new DateTime(2015,1,1,15,30,0);
			}
		} 
		else if (myLuggageTrap2Collider.wasTriggeredByUser)
		{
			if (currentMaxTime.Subtract(new DateTime(2015,1,1,15,1,15)).TotalSeconds < 0) {
				currentTime = currentMaxTime;
				currentMaxTime = new DateTime(2015,1,1,15,1,15);
			}
		} 
		else if (userPassenger.myTransform.position.z > 1.7f)
		{
			if (currentMaxTime.Subtract(new DateTime(2015,1,1,15,1,10)).TotalSeconds < 0) {
				currentTime = currentMaxTime;
				currentMaxTime = new DateTime(2015,1,1,15,1,10);
			}
		}
		else if (myLuggageTrap1Collider.wasTriggeredByUser)
		{
			if (currentMaxTime.Subtract(new DateTime(2015,1,1,15,1,5)).TotalSeconds < 0) {
				currentTime = currentMaxTime;
				currentMaxTime = new DateTime(2015,1,1,15,1,5);
			}
		} 
		else if (userPassenger.currentSeat == null)
		{
			if (currentMaxTime.Subtract(new DateTime(2015,1,1,15,1,0)).TotalSeconds < 0) {
				currentTime = currentMaxTime;
				currentMaxTime = new DateTime(2015,1,1,15,1,0);
			}
		}
		else if (userPassenger.currentSeat != userPassenger.initialSeat)
		{
			if (currentMaxTime.Subtract(new DateTime(2015,1,1,15,0,58)).TotalSeconds < 0) {
				currentTime = currentMaxTime;
				currentMaxTime = new DateTime(2015,1,1,15,0,58);
			}
		}
		// Clamp: the clock never runs past the current cap, so the timed events below wait on the
		// user's progress.
		if (currentTime.Subtract(currentMaxTime).TotalSeconds > 0) {
			currentTime = currentMaxTime;
		}


		// MAIN GAME REACTIONS
		if (simulationClockSpeed > 0) {
			// Elapsed seconds since initialTime drive every scripted step below: GUI at 5 s,
			// departing aircraft from 1 to 35 s, turn at 21 s, takeoff roll at 36 s, shaking and
			// seat-belt check from 58 to 65 s, post-impact setup after 65 s.
			if (!initialAdviceTriggered && currentTime.Subtract(initialTime).TotalSeconds > 5) {
				initialAdviceTriggered = true;
				evacGameUserControls.showGUI = true;
			}
			// AIRPLANE DEPARTURE
			if (takingOffB777)
			{
				// Speed grows by 3 units per second starting at 1 s, so it passes 70 after about
				// 23.3 s, at roughly 24.3 s elapsed. Below 70 the aircraft rolls along z at ground
				// level; above it, it also climbs 3.5 units per second.
				if (currentTime.Subtract(initialTime).TotalSeconds > 1 && currentTime.Subtract(initialTime).TotalSeconds < 35) {
					currB777Speed += 3f * Time.deltaTime;
					if (currB777Speed < 70f)
						takingOffB777.position = new Vector3(0, 0f, takingOffB777.position.z + currB777Speed * Time.deltaTime);
					else
						takingOffB777.position = new Vector3(0, takingOffB777.position.y + 3.5f * Time.deltaTime, takingOffB777.position.z + currB777Speed * Time.deltaTime);
				}
				else if (currentTime.Subtract(initialTime).TotalSeconds >= 35)
					Destroy(takingOffB777.gameObject);
			}
			if (!e145TurnTriggered && currentTime.Subtract(initialTime).TotalSeconds > 21) {
				e145TurnTriggered = true;
				GameObject.Find("ERJ145_Prefab").GetComponent<Animator>().SetTrigger("StartToTurn");
			}
			if (!e145TakeOffTriggered && currentTime.Subtract(initialTime).TotalSeconds > 36) {
				e145TakeOffTriggered = true;
			
				GameObject.Find("ERJ145_Prefab").GetComponent<Animator>().SetBool("TakeOffStarted", true);
			}
			// Between 58 and 65 s the camera shakes, at 0.2 in the non-fearful variant and 0.8
			// otherwise. An unfastened seat belt in this window ends the run with
			// NoSeatBeltTakeOff, whose BackInTime rewinds the clock to 35 s.
			if (currentTime.Subtract(initialTime).TotalSeconds > 58)
			{
				if (currentTime.Subtract(initialTime).TotalSeconds < 65) {
					ShakeCamera.instance.Intensity = isNonFearful ? 0.2f : 0.8f;
					if (!userPassenger.hasSeatBeltFastened) {
						gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.NoSeatBeltTakeOff);
					}
				}
			}
			if (currentTime.Subtract(initialTime).TotalSeconds > 65)
			{
				// One-time post-impact setup. It enables hurt (except in the non-fearful variant)
				// and raises LOD bias to 2 (1 on Low mobile quality). It also raises
				// noAnimDistance to 18, stops the shaking, sets every camera's far clip to 10000
				// and switches on the emergency lights.
				if (!afterImpactSettingsTriggered) {
					if (!isNonFearful) // Does not apply to non-fearful scenario
						PassengerPersonalizationManager.globalEnableHurt = true;
					QualitySettings.lodBias = 2f;
					if (PlayerPrefs.GetString("MobileQuality",string.Empty) == "Low")
						QualitySettings.lodBias = 1f;
					SimulationManager.simulationManagerInstance.noAnimDistance = 18f;
					ShakeCamera.instance.Intensity = 0;
					foreach (Camera cam in FindObjectsOfType<Camera>())
						cam.farClipPlane = 10000;
					GameObject.Find("ERJ145_Lights").GetComponent<EmergencyLightManager>().On();

					afterImpactSettingsTriggered = true;
				}
				// An empty chosenExit means the user is still aboard. The branch then splits into
				// seated (a seat whose row is not 0) and moving through the cabin.
				if (userPassenger.chosenExit.Equals(string.Empty)) // User has still not chosen exit
				{
					if (userPassenger.GetCurrentSeat() != null && userPassenger.GetCurrentSeat().row != 0) {
						// The nearby passenger warns once per life-vest behaviour. lookAtUser
						// marks the warning as given and is cleared as soon as the user's
						// behaviour no longer contains LifeVest, so a second attempt warns again.
						if (userPassenger.currentLeafBehavior.Name.Contains("LifeVest")) {
							if (!nearbyPassenger.lookAtUser) {
								AudioSource aSource = nearbyPassenger.GetComponent<AudioSource>();
								aSource.loop = false;
								aSource.clip = (AudioClip) Resources.Load ("Sounds/EvacGameSounds/Shared/" + currentLanguage + "/NP_NoTakeLV");
								aSource.volume = 1f;
								aSource.Play();
								if (useSubtitles && SubtitleManager.subtitleManagerInstance)
								{
									if (subtitleLanguage == MelmevelSupportedLanguages.Italiano)
									{
										SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non perdere tempo con il giubbotto di salvataggio!\\n"
											+ "Non siamo sull'acqua!");
									}
									else // Chinese
									{
										SubtitleManager.subtitleManagerInstance.StartNewSubtitle("别浪费时间在救生衣上了! 我们没在水上!");
									}
								}
								EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now,userPassenger.transform.position,EvacGameErrorManager.NonFatalErrorCause.LifeVestNoWater));
								nearbyPassenger.lookAtUser = true;
							}
						} else {
							nearbyPassenger.lookAtUser = false;
						}
						// OnSeat => Take too long to stand up mechanic
						if (!userPassenger.currentLeafBehavior.Name.Contains("StepOnAisle"))
						{
							// Seat idling: after 66 s, any behaviour other than stepping into the
							// aisle, standing, unfastening or unbracing adds to stoppedTime. At 15
							// s a spoken hint plays once, and at 25 s the run ends with
							// BurstOnSeats.
							if (currentTime.Subtract(initialTime).TotalSeconds > 66) {
								if (!userPassenger.currentLeafBehavior.Name.Contains("StandUp") && !userPassenger.currentLeafBehavior.Name.Contains("UnfastenSeatBelt") && !userPassenger.currentLeafBehavior.Name.Contains("Unbrace"))
									stoppedTime += Time.deltaTime;
								if (stoppedTime > 25) {
									stoppedTime = 0f;
									noStopAdviceTriggered = false;
									gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnSeats);
								}
								else if (stoppedTime > 15 && !noStopAdviceTriggered)
								{
									noStopAdviceTriggered = true;
									AudioSource aSource = GameObject.Find ("2DSoundEvent").GetComponent<AudioSource>();
									aSource.loop = false;
									aSource.clip = (AudioClip) Resources.Load ("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/GPStop");
									aSource.volume = 1f;
									aSource.Play();
									if (useSubtitles && SubtitleManager.subtitleManagerInstance)
									{
										if (subtitleLanguage == MelmevelSupportedLanguages.Italiano)
										{
											SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non fermarti! Vai verso l'uscita utilizzabile più vicina!");
										}
										else // Chinese
										{
											SubtitleManager.subtitleManagerInstance.StartNewSubtitle("别停! 去最近的可用出口!");
										}
									}
									EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now,userPassenger.transform.position,EvacGameErrorManager.NonFatalErrorCause.WastedTimeOnSeat));
								}
							}
							else {
								stoppedTime = 0f;
								noStopAdviceTriggered = false;
							}
						}
						else {
							stoppedTime = 0f;
							noStopAdviceTriggered = false;
						}
						// Independent of stoppedTime, still sitting in the initial seat after 74 s
						// ends the run. BackInTime then moves the user to the seat on the left.
						if (currentTime.Subtract(initialTime).TotalSeconds > 74 && userPassenger.currentSeat == userPassenger.initialSeat) {
							stoppedTime = 0f;
							noStopAdviceTriggered = false;
							gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnSeats);
						}
						// Opening either overwing door while seated ends the run with FireDoor and
						// records on gameOverManager which door was opened. The right door is
						// checked first.
						if (rightOverwingDoor.opening && !openedWrongExitTriggered)
						{
							stoppedTime = 0f;
							openedWrongExitTriggered = true;
							gameOverManager.openedDoor = rightOverwingDoor;
							gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.FireDoor);
						}
						else if (leftOverwingDoor.opening && !openedWrongExitTriggered)
						{
							stoppedTime = 0f;
							openedWrongExitTriggered = true;
							gameOverManager.openedDoor = leftOverwingDoor;
							gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.FireDoor);
						}
						else {
							openedWrongExitTriggered = false;
						}
					} 
					else { // User has got out of his seat OR is on the plane wings OR is on the floor
						
						// WEIRD THINGS USER CAN DO WITH LUGGAGE
						// Player takes his luggage
						if (userPassenger.hasLuggage && !luggageAdviceTriggered) // Adds GP7 ("Take your luggage off")
						{
							// Taking luggage plays the advice once and starts luggageTimer at 0.
							// The flag stays set after the luggage is put down, so the advice does
							// not repeat, but a later pickup is timed again from 0.
							luggageAdviceTriggered = true;
							AudioSource aSource = GameObject.Find ("2DSoundEvent").GetComponent<AudioSource>();
							aSource.loop = false;
							aSource.clip = (AudioClip) Resources.Load ("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/GP7");
							aSource.volume = 1f;
							aSource.Play();
							if (useSubtitles && SubtitleManager.subtitleManagerInstance)
							{
								if (subtitleLanguage == MelmevelSupportedLanguages.Italiano)
								{
									SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Lascia il bagaglio! Ci rallenti tutti!");
								}
								else // Chinese
								{
									SubtitleManager.subtitleManagerInstance.StartNewSubtitle("别管你的行李! 你这是在拖累所有人!");
								}
							}
							luggageTimer = 0;
							EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now,userPassenger.transform.position,EvacGameErrorManager.NonFatalErrorCause.TakenLuggage));
						}
						if (luggageAdviceTriggered)
						{
							if (!userPassenger.hasLuggage)
							{
								AudioSource aSource = GameObject.Find ("2DSoundEvent").GetComponent<AudioSource>();
								aSource.loop = false;
								luggageTimer = 0;
							}
							else // Has luggage!
							{
								// Holding luggage for 5 s after the advice, or reaching a z above
								// -0.55 sooner, ends the run with KeepLuggage. Its BackInTime puts
								// the user back at the initial seat's z and sets the clock to 78
								// s.
								luggageTimer += Time.deltaTime;
								if (luggageTimer > 5 || userPassenger.myTransform.position.z > -0.55f) // Waits 5 seconds (gives player a chance to get the luggage) or gets to the door... 
								{
									AudioSource aSource = GameObject.Find ("2DSoundEvent").GetComponent<AudioSource>();
									aSource.loop = false;
									luggageAdviceTriggered = false;
									luggageTimer = 0;
									stoppedTime = 0;
									gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.KeepLuggage);
								}
							}
						}
						// RED LUGGAGE ; Behind door left area
						if (luggager14c.hadLuggage)
							luggager1Block.enabled = false;
						// While a carrier still holds luggage and the user is not warning it,
						// passing that carrier's z limit ends the run as BurstBecauseOfLuggager.
						// Drifting more than 3 floor units from the carrier ends it as
						// BurstOnAisle, with burstOnAisleNearLuggager set.
						if (luggager14c.hasLuggage && !userPassenger.currentLeafBehavior.Name.Contains("WarnLuggager"))
						{
							if (userPassenger.myTransform.position.z > 1.27f) // Gets through Door2L (minimizes loss of time)
							{
								gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstBecauseOfLuggager);
							}
							else if (Utils.FloorDistance(luggager14c.myTransform.position,userPassenger.myTransform.position) > 3)
							{
								burstOnAisleNearLuggager = true;
								gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnAisle);
							}
						}
						// Near the overwing exits (z from 1.32 to 1.97, x above -1), the user's
						// yaw picks which door-opening behaviours are offered. Facing within 30
						// degrees of 0 or 180 offers both doors, 210 to 330 only the left door,
						// and 30 to 150 only the right; leaving the box clears the offered list.
						Vector3 userPos = userPassenger.myTransform.position;
						if (userPos.z > 1.32f && userPos.z < 1.97f && userPos.x > -1f)
						{
							float userRotY = userPassenger.myTransform.rotation.eulerAngles.y;
							if (userRotY > 330f || userRotY < 30f || (userRotY > 150f && userRotY < 210f))
							{
								PersonBehaviorType reach = new PersonBehaviorType();
								reach.Name = "ReachAndForceOpenDoorOnWings";
								reach.Target = "LeftOverwing1";
								userPassenger.behaviorsToAdd.Add(reach);
								reach = new PersonBehaviorType();
								reach.Name = "ReachAndForceOpenDoorOnWings";
								reach.Target = "RightOverwing1";
								userPassenger.behaviorsToAdd.Add(reach);
							}
							if (userRotY >= 210f && userRotY <= 330f)
							{
								PersonBehaviorType reach = new PersonBehaviorType();
								reach.Name = "ReachAndForceOpenDoorOnWings";
								reach.Target = "LeftOverwing1";
								userPassenger.behaviorsToAdd.Add(reach);
							}
							if (userRotY >= 30f && userRotY <= 150)
							{
								PersonBehaviorType reach = new PersonBehaviorType();
								reach.Name = "ReachAndForceOpenDoorOnWings";
								reach.Target = "RightOverwing1";
								userPassenger.behaviorsToAdd.Add(reach);
							}
						}
						else {
							userPassenger.behaviorsToAdd.Clear();
						}

						// SHARED LUGGAGE; 2R EXIT AREA 
						if (luggager10b.hadLuggage) // THIS IS A GAMEPLAY ELEMENT (High speed moving green luggage is a silly thing)
							luggager2Block.enabled = false;
						if (luggager10b.hasLuggage && !userPassenger.currentLeafBehavior.Name.Contains("WarnLuggager"))
						{
							if (userPassenger.myTransform.position.z > 3.85f) // Gets through Door2L (minimizes loss of time)
							{
								gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstBecauseOfLuggager);
							}
							else if (Utils.FloorDistance(luggager10b.myTransform.position,userPassenger.myTransform.position) > 3)
							{
								burstOnAisleNearLuggager = true;
								gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnAisle);
							}
						}

						// BROWN LUGGAGE; Tells player to move together with the other crazy luggage from 2R
						if (luggager8b.hadLuggage) // THIS IS A GAMEPLAY ELEMENT (High speed moving green luggage is a silly thing)
							luggager3Block.enabled = false;
						if (luggager8b.hasLuggage && !userPassenger.currentLeafBehavior.Name.Contains("WarnLuggager"))
						{
							// For 8B the limit is the call-to-head collider rather than a z value.
							// Because its flag is cleared here, the 1R call below cannot fire on
							// the same frame.
							if (myCallToHeadCollider.wasTriggeredByUser)
							{
								myCallToHeadCollider.wasTriggeredByUser = false;
								gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstBecauseOfLuggager);
							}
							else if (Utils.FloorDistance(luggager8b.myTransform.position,userPassenger.myTransform.position) > 3)
							{
								burstOnAisleNearLuggager = true;
								gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnAisle);
							}
						}

						// 1R EXIT AREA
						if (myCallToHeadCollider.wasTriggeredByUser && !callToHeadTriggered)
						{
							// The first touch of the call-to-head collider makes the flight
							// assistant play FA01 once, look at the user and enter its GoRight
							// animation state. The subtitle stays empty when subtitles are off.
							callToHeadTriggered = true;
							string subtit = string.Empty;
							if (useSubtitles)
							{
								if (subtitleLanguage == MelmevelSupportedLanguages.Italiano)
								{
									subtit = "Venite qui! Utilizzate questa uscita!\\n"
										+ "Venite qui! Utilizzate questa uscita!";
								}
								else
								{
									subtit = "过来! 从这个出口出!\\n"
										+ "过来! 从这个出口出!\\n"
										+ "过来! 从这个出口出!";
								}
							}
							flightAssistant.GetComponent<EvacGameManageFlowOnExitBehavior>().PlayClip("Sounds/EvacGameSounds/LV_RejectedTakeOff/" + currentLanguage + "/FA01",subtit);
							flightAssistant.lookAtUser = true;
							flightAssistant.GetComponent<Animator>().Play("CrewSpecific.GoRight");
						}
						if (!userAtDoor1RTriggered) // USER MOVES TOWARDS DOORS
						{
							// The first entry into the Doors1 aisle activates the post-door
							// collider and raises noAnimDistance to 50 and the LOD bias to 5.5,
							// once.
							if (userPassenger.currentAisles.Find(x => x.aisleName == Aisle.AisleName.Doors1))
							{
								postDoor1RCollider.gameObject.SetActive(true);
								userAtDoor1RTriggered = true;
								SimulationManager.simulationManagerInstance.noAnimDistance = 50f; // We know 100% probable he'll reach here
								QualitySettings.lodBias = 5.5f; // Same here, low LoD
							}
						}
						if (userAtDoor1RTriggered) {
							// Inside either door collider, a goingTowardsBackTimer of 0 marks a
							// fresh visit: the call plays and the timer starts. After that, more
							// than 10 s inside, or a z above 10.7 or below 7.5, stops the clip and
							// ends the run with BurstOnAisle, which BackInTime treats as a respawn
							// in the door area.
							if (preDoor1RCollider.userIsIn || postDoor1RCollider.userIsIn) {
								userAtFrontDoorsTriggered = false; // Only useful for warning (so that it repeats each time the user leaves the area)
								if (goingTowardsBackTimer == 0) {
									string subtit = string.Empty;
									if (useSubtitles) {
										if (subtitleLanguage == MelmevelSupportedLanguages.Italiano)
										{
											subtit = "Venite qui! Utilizzate questa uscita!\\n"
												+ "Venite qui! Utilizzate questa uscita!";
										}
										else // Chinese
										{
											subtit = "过来! 从这个出口出!\\n"
												+ "过来! 从这个出口出!\\n"
												+ "过来! 从这个出口出!";
										}
									}
									flightAssistant.GetComponent<EvacGameManageFlowOnExitBehavior>().PlayClip("Sounds/EvacGameSounds/LV_RejectedTakeOff/" + currentLanguage + "/FA01",subtit);
									flightAssistant.lookAtUser = true;
									flightAssistant.GetComponent<Animator>().Play("CrewSpecific.GoRight");
									goingTowardsBackTimer += Time.deltaTime;
								}
								else if (goingTowardsBackTimer > 10 || userPassenger.myTransform.position.z > 10.7f || userPassenger.myTransform.position.z < 7.5f) {
									flightAssistant.GetComponent<EvacGameManageFlowOnExitBehavior>().PlayClip(string.Empty,string.Empty);
									burstOnAisleNearLuggager = false;
									gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnAisle);
									stoppedTime = 0f;
									goingTowardsBackTimer = 0f;
								}
								else {
									goingTowardsBackTimer += Time.deltaTime;
								}
							}
							else {
								// Outside both colliders the timer resets, and the jump-and-run
								// call FA02 plays once while the user is in the Doors1 aisle.
								// Re-entering a door collider rearms it.
								goingTowardsBackTimer = 0f;
								if (!userAtFrontDoorsTriggered) {
									 if (userPassenger.currentAisles.Exists (x => x.aisleName == Aisle.AisleName.Doors1)) {
										userAtFrontDoorsTriggered = true;
										string subtit = string.Empty;
										if (useSubtitles) {
											if (subtitleLanguage == MelmevelSupportedLanguages.Italiano)
											{
												subtit = "Saltate e correte via!\\n"
													+ "Saltate e correte via!";
											}
											else // Chinese
											{
												subtit = "跳下去,快跑!\\n"
													+ "跳下去,快跑!";
											}
										}
										flightAssistant.GetComponent<EvacGameManageFlowOnExitBehavior>().PlayClip("Sounds/EvacGameSounds/LV_RejectedTakeOff/" + currentLanguage + "/FA02",subtit);
										flightAssistant.lookAtUser = true;
										flightAssistant.GetComponent<Animator>().Play("CrewSpecific.GoRight");
									}
								}
							}
						}

						// Aisle idling: movement, luggage-related behaviour, bending, exiting, or
						// any carrier still holding luggage resets stoppedTime. Otherwise 10 s of
						// idling plays the hint once, and 20 s ends the run with BurstOnAisle.
						if (evacGameUserControls.currentSpeed != 0 || userPassenger.hasLuggage || userPassenger.currentLeafBehavior.Name.Contains("Luggage") || userPassenger.currentLeafBehavior.Name.Contains("Bend") || userPassenger.currentLeafBehavior.Name.Contains("Exit")
						    || luggager10b.hasLuggage|| luggager14c.hasLuggage || luggager8b.hasLuggage) { // If moving then no stopping mechanic
							stoppedTime = 0f;
							noStopAdviceTriggered = false;
						}
						else // Is not moving
						{
							stoppedTime += Time.deltaTime;
							if (stoppedTime > 20)  { // USER TOOK TOO LONG IN GETTING OUT OF PLANE
								stoppedTime = 0f;
								goingTowardsBackTimer = 0f;
								noStopAdviceTriggered = false;
								burstOnAisleNearLuggager = false;
								gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnAisle);
							}
							else if (stoppedTime > 10 && !noStopAdviceTriggered)
							{
								noStopAdviceTriggered = true;
								AudioSource aSource = GameObject.Find ("2DSoundEvent").GetComponent<AudioSource>();
								aSource.loop = false;
								aSource.clip = (AudioClip) Resources.Load ("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/GPStop");
								aSource.volume = 1f;
								aSource.Play();
								if (useSubtitles && SubtitleManager.subtitleManagerInstance)
								{
									if (subtitleLanguage == MelmevelSupportedLanguages.Italiano)
									{
										SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non fermarti! Vai verso l'uscita utilizzabile più vicina!");
									}
									else // Chinese
									{
										SubtitleManager.subtitleManagerInstance.StartNewSubtitle("别停! 去最近的可用出口!");
									}
								}
								EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now,userPassenger.transform.position,EvacGameErrorManager.NonFatalErrorCause.WastedTimeOnAisle));
							}
						}
					}
				} else { // User has exited the aircraft
					// Runs once after the user has exited and is no longer jumping. It raises
					// noAnimDistance to 70 and the LOD bias to 10, destroys inside audio objects
					// more than 4 floor units from the user, and disables LOD groups on seat
					// objects whose names contain neither (1) nor (2).
					if (!postExitEventsTriggered && !userPassenger.currentLeafBehavior.Name.Contains("Jump")) // Post-exit events
					{
						SimulationManager.simulationManagerInstance.noAnimDistance = 70f; // Why? Because he's outside and everything that's left inside is inaccessible
						QualitySettings.lodBias = 10f;
						for (int i = 0; i < this.insideAudioSourcesParents.Length; i++) {
							if (insideAudioSourcesParents[i] != null) {
								for (int j = 0; j < insideAudioSourcesParents[i].childCount; j++) {
									Transform child = insideAudioSourcesParents[i].GetChild(j);
									if (child != null) {
										if (Utils.FloorDistance(child.position, evacGameUserControls.transform.position) > 4)
											Destroy(child.gameObject);
									}
								}
							}
						}
						Transform seats2 = GameObject.Find("Seats").GetComponent<Transform>();
						for (int i = 0; i < seats2.childCount; i++) {
							string name = seats2.GetChild(i).name;
							if (!name.Contains("(1)") && !name.Contains("(2)")) {
								Utils.DisableLODGroup(seats2.GetChild(i).GetComponent<LODGroup>());
								seats2.GetChild(i).GetComponent<LODGroup>().enabled = false;
							}
						}
						postExitEventsTriggered = true;
					}
					// Check unsafe areas!
					for (int i = 0; i < unsafeAreaColliders.Length; i++) {
						// Outside the aircraft, standing in any unsafe area ends the run
						// immediately, and BackInTime respawns the user on the side of the chosen
						// exit.
						if (unsafeAreaColliders[i].userIsIn) {
							unsafeAreaTime = 0f;
							gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.HurtInUnsafeArea);
						}
					}
					// Idle behaviour outside adds to unsafeAreaTime, and passing 40 s ends the
					// run.
					if (userPassenger.currentLeafBehavior.Name.Contains("Idle")) {
						unsafeAreaTime += Time.deltaTime;
						if (unsafeAreaTime > 40) {
							unsafeAreaTime = 0f;
							gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.HurtInUnsafeArea);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs the base handling first, then each case either rewinds currentTime or moves the user
	/// and nearby passengers back for the given cause.
	/// </summary>
	public override void BackInTime (EvacGameErrorManager.FatalErrorCause gameOverCause)
	{
		base.BackInTime (gameOverCause);
	switch (gameOverCause)
		{
		case EvacGameErrorManager.FatalErrorCause.BurstOnSeats :
			// Repositions only when the 74-second seat timeout caused the burst; a burst from seat
			// idling leaves the user in place.
			if (currentTime.Subtract(initialTime).TotalSeconds > 74 && userPassenger.currentSeat == userPassenger.initialSeat) {
				userPassenger.AssignSeat(airplane.GetSeatOnLeft(userPassenger.initialSeat));
			}
			currentTime = currentTime;
			break;
		case EvacGameErrorManager.FatalErrorCause.NoSeatBeltTakeOff :
			// Clearing the animator bool and the flag and rewinding to 35 s lets Update start the
			// takeoff again at 36 s.
			GameObject.Find("ERJ145_Prefab").GetComponent<Animator>().SetBool("TakeOffStarted", false);
			e145TakeOffTriggered = false;
			currentTime = initialTime.AddSeconds(35);
			break;
		case EvacGameErrorManager.FatalErrorCause.HurtInUnsafeArea :
			// A chosenExit containing R respawns the user at the right-side external point; every
			// other exit uses the left one.
			if (userPassenger.chosenExit.Contains("R")) {
				userPassenger.transform.position = GameObject.Find("ExternalRespawnPlaceR").transform.position;
				userPassenger.transform.rotation = GameObject.Find("ExternalRespawnPlaceR").transform.rotation;
			} else {
				userPassenger.transform.position = GameObject.Find("ExternalRespawnPlaceL").transform.position;
				userPassenger.transform.rotation = GameObject.Find("ExternalRespawnPlaceL").transform.rotation;
			}
			currentTime = currentTime;
			break;
		case EvacGameErrorManager.FatalErrorCause.BurstOnAisle :
			// Luggage-related aisle bursts are re-dispatched as BurstBecauseOfLuggager, and this
			// recursive call runs base.BackInTime again for that cause. Otherwise, a user inside a
			// 1R door collider is moved to the door-aisle respawn point.
			if (burstOnAisleNearLuggager) {
				burstOnAisleNearLuggager = false;
				BackInTime(EvacGameErrorManager.FatalErrorCause.BurstBecauseOfLuggager);
			} else {
				if (postDoor1RCollider.userIsIn || preDoor1RCollider.userIsIn)
					userPassenger.myTransform.position = GameObject.Find("DoorAisleRespawnPlace").transform.position;
			}
			currentTime = currentTime;
			break;
		case EvacGameErrorManager.FatalErrorCause.KeepLuggage :
			// The user moves to the initial seat's z, keeping x and y. Follower 18B goes to the
			// user's x and y at 1 unit lower z, and the clock is set to 78 s.
			userPassenger.myTransform.position = new Vector3(userPassenger.myTransform.position.x,userPassenger.myTransform.position.y,userPassenger.initialSeat.gameObject.GetComponent<Transform>().position.z);
			follower18b.myTransform.position = new Vector3(userPassenger.myTransform.position.x,userPassenger.myTransform.position.y,userPassenger.initialSeat.gameObject.GetComponent<Transform>().position.z - 1f);
			currentTime = initialTime.AddSeconds(78);
			break; 
		case EvacGameErrorManager.FatalErrorCause.FireDoor :
			currentTime = currentTime;
			// The respawn is spread over half-second steps in AfterFireDoor.
			StartCoroutine(AfterFireDoor());
			break;
		case EvacGameErrorManager.FatalErrorCause.BurstBecauseOfLuggager :
			PersonBehaviorType trackThis = new PersonBehaviorType();
			trackThis.Name = "ExitPlane";
			trackThis.HealthCondition = HealthConditionType.Healthy;
			// Elapsed time picks which carrier is reset: under 86 s 14C, under 96 s 10B, later 8B.
			// Each branch restores the overhead bin and shelf luggage, hides the carried luggage
			// and lines user, follower and carrier up on the wing marker's x. It then idles the
			// carrier and restarts it after 5 s.
			if (currentTime.Subtract(initialTime).TotalSeconds < 86)
			{
				// Fix luggage on overhead shelves
				Transform initialParentT = GameObject.Find("OverheadBin_05").transform;
				initialParentT.localEulerAngles = new Vector3(0,0,0);
				initialParentT.parent.Find(initialParentT.name.Replace("OverheadBin","LuggageOnShelfPassenger")).gameObject.SetActive(true);
				luggager14c.hasLuggage = false;
				luggager14c.hadLuggage = false;
				luggager14c.myTransform.Find("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/LuggageHorizontal").gameObject.SetActive(false);
				GameObject wingsToEvac = GameObject.Find("WingsTo2");
				float fixedX = wingsToEvac.transform.position.x;
				Bounds doorWings = wingsToEvac.GetComponent<Collider>().bounds;
				// The user stands 0.7 units below the trap collider's z and the follower 1.7 below
				// it, so the follower stays one unit behind.
				userPassenger.myTransform.position = new Vector3(fixedX,userPassenger.myTransform.position.y,myLuggageTrap1Collider.transform.position.z - 0.7f);
				luggager14c.myTransform.position = new Vector3(fixedX,luggager14c.myTransform.position.y,luggager14c.initialSeat.gameObject.transform.position.z);
				follower18b.myTransform.position = new Vector3(fixedX,follower18b.myTransform.position.y,myLuggageTrap1Collider.transform.position.z - 1.7f);
				trackThis = new PersonBehaviorType();
				trackThis.Name = "Idle";
				trackThis.Target = "1R";
				luggager14c.SetTrackBehavior(trackThis);
				StartCoroutine(RestartLuggager(luggager14c));
				trackThis.Name = "ExitPlane";
				trackThis.Target = follower18b.mainBehavior.target;
				follower18b.SetTrackBehavior(trackThis);
				// Other passengers inside the wing bounds and between zDistroy1 and zDistroy2 are
				// pushed out of that window in 0.5-unit steps: those ahead of the user go to
				// zDistroy2, the rest to zDistroy1. Example: a follower at z 2.0 and a carrier at
				// 4.0 give a window from 1.5 to 4.5. A passenger at 3.0 with the user at 2.7 moves
				// to 4.5, and the next one ahead moves to 5.0.
				float zDistroy1 = follower18b.transform.position.z - 0.5f;
				float zDistroy2 = luggager14c.transform.position.z + 0.5f;
				float userZ = userPassenger.transform.position.z;
				for (int i = 0; i < passengers.Length; i++) {
					Vector3 thisPassLoc = passengers[i].transform.position;
					if (passengers[i] != userPassenger && passengers[i] != luggager14c && passengers[i] != luggager10b && passengers[i] != luggager8b && passengers[i] != follower18b)
					{
						if (zDistroy1 < thisPassLoc.z && thisPassLoc.z < zDistroy2 && doorWings.Contains(thisPassLoc))
						{
							if (thisPassLoc.z > userZ) {
								passengers[i].transform.position = new Vector3(fixedX,thisPassLoc.y,zDistroy2);
								zDistroy2 += 0.5f;
							}
							else {
								passengers[i].transform.position = new Vector3(fixedX,thisPassLoc.y,zDistroy1);
								zDistroy1 -= 0.5f;
							}
							trackThis.Name = "ExitPlane";
							trackThis.Target = passengers[i].mainBehavior.target;
							passengers[i].SetTrackBehavior(trackThis);
						}
					}
				}
				currentTime = currentTime;
			}
			else if (currentTime.Subtract(initialTime).TotalSeconds < 96)
			{
				// Fix luggage on overhead shelves
				Transform initialParentT = GameObject.Find("OverheadBin_03").transform;
				initialParentT.localEulerAngles = new Vector3(0,0,0);
				initialParentT.parent.Find(initialParentT.name.Replace("OverheadBin","LuggageOnShelfPassenger")).gameObject.SetActive(true);
				luggager10b.hasLuggage = false;
				luggager10b.hadLuggage = false;
				luggager10b.myTransform.Find("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/LuggageHorizontal").gameObject.SetActive(false);
				// Same reset for 10B, using the second trap collider and the WingsTo1 marker.
				GameObject wingsToEvac = GameObject.Find("WingsTo1");
				float fixedX = wingsToEvac.transform.position.x;
				Bounds doorWings = wingsToEvac.GetComponent<Collider>().bounds;
				userPassenger.transform.position = new Vector3(fixedX,userPassenger.transform.position.y,myLuggageTrap2Collider.transform.position.z - 0.7f);
				luggager10b.transform.position = new Vector3(fixedX,luggager10b.transform.position.y,luggager10b.initialSeat.gameObject.transform.position.z);
				follower18b.myTransform.position = new Vector3(fixedX,follower18b.myTransform.position.y,myLuggageTrap2Collider.transform.position.z - 1.7f);
				trackThis = new PersonBehaviorType();
				trackThis.Name = "Idle";
				trackThis.Target = "1R";
				trackThis.HealthCondition = HealthConditionType.Healthy;
				luggager10b.SetTrackBehavior(trackThis);
				StartCoroutine(RestartLuggager(luggager10b));
				trackThis.Name = "ExitPlane";
				trackThis.Target = follower18b.mainBehavior.target;
				follower18b.SetTrackBehavior(trackThis);
				float zDistroy1 = follower18b.transform.position.z - 0.5f;
				float zDistroy2 = luggager10b.transform.position.z + 0.5f;
				float userZ = userPassenger.transform.position.z;
				for (int i = 0; i < passengers.Length; i++) {
					Vector3 thisPassLoc = passengers[i].transform.position;
					if (passengers[i] != userPassenger && passengers[i] != luggager14c && passengers[i] != luggager10b && passengers[i] != luggager8b && passengers[i] != follower18b)
					{
						if (zDistroy1 < thisPassLoc.z && thisPassLoc.z < zDistroy2 && doorWings.Contains(thisPassLoc))
						{
							if (thisPassLoc.z > userZ) {
								passengers[i].transform.position = new Vector3(fixedX,thisPassLoc.y,zDistroy2);
								zDistroy2 += 0.5f;
							}
							else {
								passengers[i].transform.position = new Vector3(fixedX,thisPassLoc.y,zDistroy1);
								zDistroy1 -= 0.5f;
							}
							trackThis.Name = "ExitPlane";
							trackThis.Target = passengers[i].mainBehavior.target;
							passengers[i].SetTrackBehavior(trackThis);
						}
					}
				}
				currentTime = currentTime;
			}
			else
			{
				// Fix luggage on overhead shelves
				Transform initialParentT = GameObject.Find("OverheadBin_02").transform;
				initialParentT.localEulerAngles = new Vector3(0,0,0);
				initialParentT.parent.Find(initialParentT.name.Replace("OverheadBin","LuggageOnShelfPassenger")).gameObject.SetActive(true);
				luggager8b.hasLuggage = false;
				luggager8b.hadLuggage = false;
				luggager8b.myTransform.Find("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/LuggageHorizontal").gameObject.SetActive(false);
				// Same reset for 8B, but the user and follower are placed relative to the third
				// blocker collider's z.
				GameObject wingsToEvac = GameObject.Find("WingsTo1");
				float fixedX = wingsToEvac.transform.position.x;
				Bounds doorWings = wingsToEvac.GetComponent<Collider>().bounds;

				userPassenger.transform.position = new Vector3(fixedX,userPassenger.transform.position.y,luggager3Block.transform.position.z - 0.7f);
				luggager8b.transform.position = new Vector3(fixedX,luggager8b.transform.position.y,luggager8b.initialSeat.gameObject.transform.position.z);
				follower18b.myTransform.position = new Vector3(fixedX,follower18b.myTransform.position.y,luggager3Block.transform.position.z - 1.7f);
				trackThis = new PersonBehaviorType();
				trackThis.Name = "Idle";
				trackThis.Target = "1R";
				trackThis.HealthCondition = HealthConditionType.Healthy;
				luggager8b.SetTrackBehavior(trackThis);
				StartCoroutine(RestartLuggager(luggager8b));
				trackThis.Name = "ExitPlane";
				trackThis.Target = follower18b.mainBehavior.target;
				follower18b.SetTrackBehavior(trackThis);
				float zDistroy1 = follower18b.transform.position.z - 0.5f;
				float zDistroy2 = luggager8b.transform.position.z + 0.5f;
				float userZ = userPassenger.transform.position.z;
				for (int i = 0; i < passengers.Length; i++) {
					Vector3 thisPassLoc = passengers[i].transform.position;
					if (passengers[i] != userPassenger && passengers[i] != luggager14c && passengers[i] != luggager10b && passengers[i] != luggager8b && passengers[i] != follower18b)
					{
						if (zDistroy1 < thisPassLoc.z && thisPassLoc.z < zDistroy2 && doorWings.Contains(thisPassLoc))
						{
							if (thisPassLoc.z > userZ) {
								passengers[i].transform.position = new Vector3(fixedX,thisPassLoc.y,zDistroy2);
								zDistroy2 += 0.5f;
							}
							else {
								passengers[i].transform.position = new Vector3(fixedX,thisPassLoc.y,zDistroy1);
								zDistroy1 -= 0.5f;
							}
							trackThis.Name = "ExitPlane";
							trackThis.Target = passengers[i].mainBehavior.target;
							passengers[i].SetTrackBehavior(trackThis);
						}
					}
				}
				currentTime = currentTime;
			}
			break;
		default :
			currentTime = currentTime;
			break;
		}
	}

	/// <summary>
	/// After 5 s, switches the carrier from Idle to exiting through 1R while still carrying
	/// luggage.
	/// </summary>
	private IEnumerator RestartLuggager(Passenger luggager) {
		yield return new WaitForSeconds(5f);

		PersonBehaviorType forceTo1R = new PersonBehaviorType();
		forceTo1R = new PersonBehaviorType();
		forceTo1R.Name = "ExitPlane_WithLuggage";
		forceTo1R.HealthCondition = HealthConditionType.Healthy;
		forceTo1R.Target = "1R";
		luggager.SetTrackBehavior(forceTo1R);

	}
	/// <summary>
	/// Releases the seat-block animator bool, unassigns the seat and sets Idle, with 0.5 s between
	/// steps. It then moves the user to the wings-aisle respawn point, places the follower 1.7
	/// units behind in z, and restarts the follower's exit toward its own target.
	/// </summary>
	private IEnumerator AfterFireDoor() {
		userPassenger.GetComponent<Animator>().SetBool("OnSeatBlock",false); // Wait to get off initial seat
		yield return new WaitForSeconds(0.5f);
		userPassenger.AssignSeat(null); // Get off initial seat
		yield return new WaitForSeconds(0.5f);
		
		PersonBehaviorType restartBehavior = new PersonBehaviorType();
		restartBehavior.Name = "Idle";
		userPassenger.SetUserSelectedBehavior(restartBehavior);
		yield return new WaitForSeconds(0.5f);
		Transform respawn = GameObject.Find("WingsAisleRespawnPlace").GetComponent<Transform>();
		userPassenger.myTransform.position = respawn.position;
		userPassenger.myTransform.rotation = respawn.rotation;
		follower18b.myTransform.position = new Vector3(respawn.position.x,follower18b.myTransform.position.y,respawn.position.z - 1.7f);
		restartBehavior = new PersonBehaviorType();
		restartBehavior.Name = "ExitPlane";
		restartBehavior.HealthCondition = HealthConditionType.Healthy;
		restartBehavior.Target = follower18b.mainBehavior.target;
		follower18b.SetTrackBehavior(restartBehavior);
		
	}
}
