/*
 * Runs one scripted evacuation level on top of SimulationManagerForEvacGame. Start binds scene
 * objects by name. Update moves a scripted timeline forward: two crash animations, an impact
 * window, and then checks on the user inside the cabin and, once an exit is chosen, outside it,
 * calling gameOverManager.GameOver with a cause when a fatal condition is met. A moving cap,
 * currentMaxTime, holds the simulation clock at a fixed moment until the user reaches the next
 * stage, so the timeline cannot run ahead of the player. Float timers and bool latches shared
 * across frames make warnings play once and fatal conditions fire after set durations. BackInTime
 * takes a fatal cause, picks how far to rewind currentTime, and repositions or resets people and
 * flags so the same condition does not fire again at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class SMFor777Incursion : SimulationManagerForEvacGame  {

	/* Control Boolean */
	bool initialAdviceTriggered = false; // Whether the user has received help from an automated subtitle at the beginning of the game.
	/// <summary>
	/// Latched when Update starts the A320 crash animation; BackInTime clears it on NoSeatBeltTaxi
	/// so the crash replays after the rewind.
	/// </summary>
	bool a320CrashTriggered = false;
	/// <summary>
	/// Latched when Update starts the B777 crash animation; cleared by the NoSeatBeltTaxi rewind
	/// along with the animator flag.
	/// </summary>
	bool b777CrashTriggered = false;
	bool luggageAdviceTriggered = false; // Whether the user has received help from an automated subtitle about taking luggage on the aisle.
	/// <summary>
	/// Set once the post-exit setup (LOD, audio and dead-passenger handling) has run, which waits
	/// until the user's behaviour no longer contains Jump.
	/// </summary>
	bool postExitEventsTriggered = false;
	/// <summary>
	/// Makes the crew call from myCallToBackCollider run only on the first frame that collider
	/// reports the user.
	/// </summary>
	bool callToBackTriggered = false;
	/// <summary>
	/// Latch for the 3L debris-door game over; it is cleared on any frame the
	/// OpenFloorLevelDoor-on-3L condition does not hold, so it only stops repeats during one
	/// continuous opening.
	/// </summary>
	bool openedWrongExitTriggered = false;

	/* Control Variables */
	float luggageTimer = 0f; // The time since the user is on aisle with luggage.
	/// <summary>
	/// Grows while the user is past the luggage trap and both luggagers still carry bags; past 7 s
	/// the game ends and it returns to zero.
	/// </summary>
	float luggagerTimer = 0f; // The time since the two luggagers are on aisle. 
	/// <summary>
	/// Exactly zero means the user has just entered a redirect collider, which Update uses to play
	/// the crew call on that first frame only; past 10 s the game ends.
	/// </summary>
	float goingTowardsBackTimer = 0f; // The time since the user is on aisle having decided to go towards the back.
	/// <summary>
	/// Shared by the seated phase (warning past 15 s, game over past 25 s) and the aisle phase
	/// (warning past 10 s, game over past 20 s), and zeroed by several other game-over paths.
	/// </summary>
	float stoppedTime = 0f; // The time since the user is passive; when too much nothing is happening, the user dies of boredom.
	/// <summary>
	/// Cleared together with stoppedTime so the warning can play again after the user moves.
	/// </summary>
	bool noStopAdviceTriggered = false; // Whether the user has received help from an automated subtitle about not stopping.
	/// <summary>
	/// Makes the jump-and-slide call at door 4 play once per visit; entering a redirect collider
	/// clears it.
	/// </summary>
	bool userAtFrontDoorsTriggered = false;
	/// <summary>
	/// Counts seconds the user spends in an Idle behaviour outside the aircraft; past 40 s the game
	/// ends.
	/// </summary>
	float unsafeAreaTime = 0f;

	/// <summary>
	/// Update only ever moves this to a later fixed moment as the user progresses and clamps
	/// currentTime so it never passes it; BackInTime also reads its minute.
	/// </summary>
	DateTime currentMaxTime = new DateTime(2015, 1, 1, 15, 0, 54); // The next event that prohibits time travel, from current time.
	/// <summary>
	/// Past 7 s in smoke the game ends; any frame that does not qualify resets it.
	/// </summary>
	float smokeTimer = 0.0f; // The time since the user has been on the smoke collider 
	/// <summary>
	/// Guards the one-time lighting, LOD, camera and gear changes that follow the 61 s mark.
	/// </summary>
	bool afterImpactSettingsTriggered = false; // After impact
	/// <summary>
	/// Set the first time the user stands in a Doors4 aisle; it gates the redirect-collider checks
	/// and switches on the door 4 to 3 colliders.
	/// </summary>
	bool userAtDoor4Triggered = false;

	/* Colliders */
	protected RedirectCollider door4to5LCollider, door4to5RCollider, door4to3LCollider, door4to3RCollider; // Collider at door 4L and 4R
	public RedirectCollider[] wingColliders; // Colliders on wings
	/// <summary>
	/// Trigger volumes whose wasTriggeredByUser flag raises the time cap and starts the luggage and
	/// call-to-back events.
	/// </summary>
	protected CallToHeadCollider myCallToBackCollider, myLuggageTrapCollider;

	/// <summary>
	/// Cached lazily from fireSources[1] and smokeSources[1] on first use in Update, so those
	/// arrays need at least two entries.
	/// </summary>
	Collider smokeCollider = null, fireCollider = null;
	/// <summary>
	/// Filled from CabinSmoke1..12 into slots 0..11; a slot whose object is not found stays null
	/// and is skipped by the trimming loops.
	/// </summary>
	Smoke[] cabinSmoke;
	/// <summary>
	/// Filled from CabinFire1..16 into slots 0..15, with the same null rule as the smoke slots.
	/// </summary>
	Fire[] cabinFire;

	/* Players in the scene */
	protected Passenger nearbyPassenger;
	/// <summary>
	/// Bound by exact object name in Start; the luggage trap checks and the BackInTime luggager
	/// case dereference all six.
	/// </summary>
	protected Passenger luggagerL, luggagerR;
	protected Passenger follower1R, follower2R, follower1L, follower2L;
	protected CrewMember flightAssistentAt3R;
	/// <summary>
	/// Box colliders switched off once the trap has fired while the matching luggager still holds
	/// luggage.
	/// </summary>
	BoxCollider luggagerRBlock, luggagerLBlock;

	/// <summary>
	/// After exit, every child of these parents farther than 5 floor units from the user is
	/// destroyed.
	/// </summary>
	public Transform[] insideAudioSourcesParents;
	/// <summary>
	/// Hidden during the impact window and shown again when a NoSeatBeltTaxi rewind replays the
	/// crash.
	/// </summary>
	public GameObject[] objectToHideAtImpact;
	public GameObject scrap;
	
	protected override void Awake() {
		base.Awake();
	}

	// Use this for initialization
	protected override void Start () {
	   // After the base setup, binds scene objects by name, sets the timers, latches and first cap
	   // to their starting values, and starts the fade-in coroutine.
	   base.Start();
		EvacGameLogger.loggerInstance.levelName = "GroundCollision";
		EvacGameLogger.loggerInstance.levelNum = 3;

		/* Find nearby passenger */
		for (int k = 0; k < passengers.Length; k++)
		{
			// The nearby passenger is matched by substring, the other six by exact name; a
			// passenger that matches none stays unbound.
			if (passengers[k].name.Contains("nearby"))
			{
				nearbyPassenger = passengers[k];
				// Gives the nearby passenger its own sound source, used later for the life-vest
				// line.
				AudioSource nearbyPassengerAudioSource = nearbyPassenger.gameObject.AddComponent<AudioSource>();

				// spatialBlend 1 makes the sound fully 3D; minDistance is set twice, and the later
				// value of 2 is the one that stays.
				nearbyPassengerAudioSource.spatialBlend = 1f;
				nearbyPassengerAudioSource.minDistance = 2.75f;
				nearbyPassengerAudioSource.maxDistance = 15f;
				nearbyPassengerAudioSource.spread = 90f;
				nearbyPassengerAudioSource.minDistance = 2f;
				nearbyPassenger.gameObject.AddComponent<TalkingHumanPassenger>();
			}
			else if (passengers[k].name == "LuggagerL")
			{
				luggagerL = passengers[k];
			}
			else if (passengers[k].name == "LuggagerR")
			{
				luggagerR = passengers[k];
			}
			else if (passengers[k].name == "Follower1L")
			{
				follower1L = passengers[k];
			}
			else if (passengers[k].name == "Follower2L")
			{
				follower2L = passengers[k];
			}
			else if (passengers[k].name == "Follower1R")
			{
				follower1R = passengers[k];
			}
			else if (passengers[k].name == "Follower2R")
			{
				follower2R = passengers[k];
			}
		}

		for (int k = 0; k < crew.Length; k++)
		{
			// The 3R assistant is the one who speaks near door 3 and whose BlockExitBehavior
			// Update drives every frame.
			if (crew[k].name == "Flight Assistant 3R")
			{
				flightAssistentAt3R = crew[k];
			}
		}

		// Both trigger volumes are found by name; Update reads their wasTriggeredByUser flags
		// every frame.
		myCallToBackCollider = GameObject.Find("CallToBackCollider").GetComponent<CallToHeadCollider>();
		myLuggageTrapCollider = GameObject.Find("LuggageTrapCollider").GetComponent<CallToHeadCollider>();
		
		/* Find colliders */
		door4to5LCollider = GameObject.Find("Door4To5LCollider").GetComponent<RedirectCollider>();
		door4to5RCollider = GameObject.Find("Door4To5RCollider").GetComponent<RedirectCollider>();
		// GameObject.Find only returns active objects, so the door 4 to 3 colliders are looked up
		// while still active, cached, and then hidden until Update reactivates them on first
		// arrival at Doors4.
		door4to3LCollider = GameObject.Find("Door4To3LCollider").GetComponent<RedirectCollider>();
		door4to3LCollider.gameObject.SetActive(false);
		door4to3RCollider = GameObject.Find("Door4To3RCollider").GetComponent<RedirectCollider>();
		door4to3RCollider.gameObject.SetActive(false);

		luggagerLBlock = GameObject.Find("LuggagerLBlock").GetComponent<BoxCollider>();
		luggagerRBlock = GameObject.Find("LuggagerRBlock").GetComponent<BoxCollider>();
		
		// Timers and latches are set explicitly here, and the cap goes back to its first moment,
		// before any Update runs.
		stoppedTime = 0f;
		goingTowardsBackTimer = 0f;
		smokeTimer = 0f;
		unsafeAreaTime = 0f;
		currentMaxTime = new DateTime(2015, 1, 1, 15, 0, 54);
		
		initialAdviceTriggered = false;
		afterImpactSettingsTriggered = false;
		postExitEventsTriggered = false;
		userAtDoor4Triggered = false;
		// Sizes match the name suffixes searched below, 16 fires and 12 smokes.
		cabinFire = new Fire[16];
		cabinSmoke = new Smoke[12];

		for (int k = 1; k <= 16; k++)
		{
			// Find runs twice per name; a missing name leaves the slot null.
			if (GameObject.Find("CabinFire" + k))
			{
				cabinFire[k - 1] = GameObject.Find("CabinFire" + k).GetComponent<Fire>();
			}
		}

		for (int k = 1; k <= 12; k++)
		{
			if (GameObject.Find("CabinSmoke" + k))
			{
				cabinSmoke[k - 1] = GameObject.Find("CabinSmoke" + k).GetComponent<Smoke>();
			}
		}
		
		// Initialize instances
		StartCoroutine( FadeIn());
	}

	/* FadeIn */
	IEnumerator FadeIn()
	{
		// Keeps the LOD bias at 0 while the screen is still dark. After the fade starts, it raises
		// the bias to 0.8 and sets a short animation distance of 4. Later stages of Update raise
		// both values again.
		QualitySettings.lodBias = 0f;
	
		yield return new WaitForSeconds(1.5f);

		FadeInOut.instance.FadeIn(3);

		yield return new WaitForSeconds(0.5f);
		QualitySettings.lodBias = 0.8f;

		SimulationManager.simulationManagerInstance.noAnimDistance = 4f;
	}

	// Update is called once per frame
	protected override void Update() {
		// Runs the base step, then moves the time cap and clamps the clock. Every event below runs
		// only while simulationClockSpeed is positive.
		base.Update();
		// Stages are tested from most progress to least, and each branch raises the cap only if
		// its moment is later than the current cap, so the cap never moves back. When it rises,
		// currentTime is set to the old cap first. Example: if the cap is at its first moment and
		// the user sits in another seat, currentTime becomes that first cap and the cap moves six
		// seconds later.
		if (userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.Doors4))
		{
			if (currentMaxTime.Subtract(new DateTime(2015, 1, 1, 15, 30, 00)).TotalSeconds < 0)
			{
				currentTime = currentMaxTime;
				currentMaxTime = new DateTime(2015, 1, 1, 15, 30, 00);
			}
		}
		else if (myLuggageTrapCollider.wasTriggeredByUser)
		{
			if (currentMaxTime.Subtract(new DateTime(2015, 1, 1, 15, 2, 00)).TotalSeconds < 0)
			{
				currentTime = currentMaxTime;
				currentMaxTime = new DateTime(2015, 1, 1, 15, 2, 00);
			}
		}
		else if (userPassenger.currentSeat == null)
		{
			if (currentMaxTime.Subtract(new DateTime(2015, 1, 1, 15, 1, 25)).TotalSeconds < 0)
			{
				currentTime = currentMaxTime;
				currentMaxTime = new DateTime(2015, 1, 1, 15, 1, 25);
			}
		}
		else if (userPassenger.currentSeat != userPassenger.initialSeat)
		{
			if (currentMaxTime.Subtract(new DateTime(2015, 1, 1, 15, 1, 00)).TotalSeconds < 0)
			{
				currentTime = currentMaxTime;
				currentMaxTime = new DateTime(2015, 1, 1, 15, 1, 00);
			}
		}

		// However far the base step moved currentTime, it stops at the cap until progress raises
		// the cap.
		if (currentTime.Subtract(currentMaxTime).TotalSeconds > 0)
		{
			currentTime = currentMaxTime;
		}

		if (simulationClockSpeed > 0)
		{		
			/* ########################### Timers ########################### */
			if (!initialAdviceTriggered)
			{
				// Times in this block are seconds since initialTime: past 10 the controls are
				// shown, past 35 the A320 crash starts, and past 57 the B777 crash starts.
				if (currentTime.Subtract(initialTime).TotalSeconds > 10)
				{
					initialAdviceTriggered = true;
					evacGameUserControls.showGUI = true;
				}
			}

			if (!a320CrashTriggered)
			{
				if (currentTime.Subtract(initialTime).TotalSeconds > 35)
				{
					a320CrashTriggered = true;
					GameObject.Find("A320_Extern").GetComponent<Animator>().SetBool("Crashed", true);
				}
			}

			if (!b777CrashTriggered)
			{
				if (currentTime.Subtract(initialTime).TotalSeconds > 57)
				{
					b777CrashTriggered = true;
					GameObject.Find("PlaneAndPlaceholders/B777Prefab/B777/Sez_A").GetComponent<Animator>().SetBool("Crashed", true);
				}
			}

			/* ############################################################# */
			if (currentTime.Subtract(initialTime).TotalSeconds > 57)
			{
				// Impact window from 57 s to 61 s, run on every frame in it. Shake is milder for
				// non-fearful users, the listed objects are hidden, and a user whose belt is not
				// fastened gets NoSeatBeltTaxi.
				if (currentTime.Subtract(initialTime).TotalSeconds < 61)
				{
					ShakeCamera.instance.Intensity = isNonFearful ? 0.2f : 0.8f;
					for (int k = 0; k < objectToHideAtImpact.Length; k++)
					{
						objectToHideAtImpact[k].SetActive(false);
					}

					if (!userPassenger.hasSeatBeltFastened)
					{
						gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.NoSeatBeltTaxi);
					}
				}
			}

			// From 61 s on, the one-time impact settings apply, followed by either the in-cabin
			// checks or the outside checks.
			if (currentTime.Subtract(initialTime).TotalSeconds > 61)
			{

				/* ############ Apply effects just after plane has crashed ############ */
				if (!afterImpactSettingsTriggered)
				{
					// Hurt states are switched on only for users who are not flagged non-fearful.
					if (!isNonFearful)
					{
						PassengerPersonalizationManager.globalEnableHurt = true;
					}

					
					QualitySettings.lodBias = 2;
					// A stored Low mobile quality lowers the post-impact LOD bias from 2 to 1.
					if (PlayerPrefs.GetString("MobileQuality", string.Empty) == "Low")
					{
						QualitySettings.lodBias = 1;

					}

					SimulationManager.simulationManagerInstance.noAnimDistance = 18;
					GameObject.Find("NoseGear").SetActive(false);
					GameObject.Find("Wheels").SetActive(false);

					ShakeCamera.instance.Intensity = 0;

					// Every camera gets a far clip plane of 10000 after impact.
					foreach (Camera cam in FindObjectsOfType<Camera>())
					{
						cam.farClipPlane = 10000;
					}

					GameObject.Find("B777_Lights").GetComponent<EmergencyLightManager>().On();

					afterImpactSettingsTriggered = true;
				}

				
				/* ############ Verify if user has exited ############ */
				if (userPassenger.chosenExit.Equals(string.Empty))
				{
					/* if user is on a seat */
					if (userPassenger.GetCurrentSeat() != null && userPassenger.GetCurrentSeat().row != 0)
					{
						// Seated checks. The nearby passenger's lookAtUser acts as a latch: the
						// life-vest line plays and is logged once, and is armed again when the
						// user's behaviour leaves LifeVest.
						if (userPassenger.currentLeafBehavior.Name.Contains("LifeVest"))
						{
							if (!nearbyPassenger.lookAtUser)
							{
								AudioSource audioSource;
								audioSource = nearbyPassenger.GetComponent<AudioSource>();
								audioSource.loop = false;
								audioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/Shared/" + currentLanguage + "/NP_NoTakeLV");
								audioSource.volume = 1;
								audioSource.Play();

								//subtitle
								if (useSubtitles && SubtitleManager.subtitleManagerInstance)
									if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
										SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non perdere tempo con il giubbotto di salvataggio!" + "\\" + "nNon siamo sull'acqua!");
									else
										SubtitleManager.subtitleManagerInstance.StartNewSubtitle("别浪费时间在救生衣上了! 我们没在水上!");


								EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.LifeVestNoWater));

								nearbyPassenger.lookAtUser = true;
							}
						}
						else
						{
							nearbyPassenger.lookAtUser = false;
						}

						// While seated, stoppedTime grows unless the user is standing, unfastening
						// or unbracing. The warning plays once past 15 s and BurstOnSeats fires
						// past 25 s. Example: a user who just sits through the impact hears the
						// warning 16 s later and loses at 26 s, unless the 69 s rule below fires
						// first.
						if (!userPassenger.currentLeafBehavior.Name.Contains("StepOnAisle"))
						{
							if (currentTime.Subtract(initialTime).TotalSeconds > 61)
							{
								if (!userPassenger.currentLeafBehavior.Name.Contains("StandUp") && !userPassenger.currentLeafBehavior.Name.Contains("UnfastenSeatBelt") && !userPassenger.currentLeafBehavior.Name.Contains("Unbrace"))
								{
									stoppedTime += Time.deltaTime;

								}
								if (stoppedTime > 25.0f)
								{
									stoppedTime = 0f;
									noStopAdviceTriggered = false;
									gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnSeats);
								}
								else if (stoppedTime > 15.0f)
								{
									if (noStopAdviceTriggered == false)
									{
										noStopAdviceTriggered = true;
										{
											AudioSource audioSource;
											audioSource = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
											audioSource.loop = false;
											audioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/GPStop");
											audioSource.volume = 1;
											audioSource.Play();
										}

										//subtitle
										if (useSubtitles && SubtitleManager.subtitleManagerInstance)
											if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
												SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non fermarti! Vai verso l'uscita utilizzabile più vicina!");
											else
												SubtitleManager.subtitleManagerInstance.StartNewSubtitle("别停! 去最近的可用出口!");

										EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType (DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.WastedTimeOnSeat));
									}
								}
							}
						}
						else
						{
							// Stepping onto the aisle clears the idle count and re-arms the
							// warning.
							stoppedTime = 0f;
							noStopAdviceTriggered = false;
						}

						// Hard limit: still in the initial seat past 69 s ends the game whatever
						// stoppedTime is. BackInTime then moves the user to the seat on the right
						// so this test does not fire again right after the rewind.
						if (currentTime.Subtract(initialTime).TotalSeconds > 69 && userPassenger.currentSeat == userPassenger.initialSeat)
						{
							stoppedTime = 0f;
							noStopAdviceTriggered = false;
							gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnSeats);
							return;
						}
					}

					/* ############ Events before user reaches exits ############ */
					else
					{
						// Aisle checks. The luggage warning plays and is logged once, and
						// luggageTimer then counts time carried. Dropping the luggage resets the
						// timer and turns off looping on the shared 2D source.
						if (userPassenger.hasLuggage)
						{
							if (!luggageAdviceTriggered)
							{
								luggageAdviceTriggered = true;
								{
									AudioSource audioSource;
									audioSource = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
									audioSource.loop = false;	
									audioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/GP7");
									audioSource.volume = 1;
									audioSource.Play();
								}
										
								//subtitle
								if (useSubtitles && SubtitleManager.subtitleManagerInstance)
									if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
										SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Lascia il bagaglio! Ci rallenti tutti!");
									else
										SubtitleManager.subtitleManagerInstance.StartNewSubtitle("别管你的行李! 你这是在拖累所有人!");
								
								luggageTimer = 0f;
								EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType (DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.TakenLuggage));
							}
						}

						if (luggageAdviceTriggered && !userPassenger.hasLuggage)
						{
							GameObject.Find("2DSoundEvent").GetComponent<AudioSource>().loop = false;
							luggageTimer = 0f;
						}

						// Past 7 s with luggage the game ends, and the warning latch is cleared so
						// the warning plays again after the rewind.
						if (luggageAdviceTriggered && userPassenger.hasLuggage)
						{
							luggageTimer += Time.deltaTime;
							if (luggageTimer > 7.0f)
							{
								GameObject.Find("2DSoundEvent").GetComponent<AudioSource>().loop = false;
								luggageAdviceTriggered = false;
								luggageTimer = 0f;
								stoppedTime= 0f;
								smokeTimer = 0f;

								gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.KeepLuggage);
							}
						}

						// The 3R assistant speaks and faces the user while within 2.7 floor units
						// or whenever the user is in a Doors3 aisle; otherwise it gets an empty
						// clip and stops looking. This runs every frame.
						if (Utils.FloorDistance(flightAssistentAt3R.transform.position, userPassenger.transform.position) < 2.7f || userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.Doors3))
						{
							string subtitle = string.Empty;
							if (useSubtitles)
							{
								if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
								{
									subtitle = "Ci sono dei detriti sulle ali. Dirigetevi verso la prossima uscita!" + "\\" + "nCi sono dei detriti sulle ali. Dirigetevi verso la prossima uscita!";
								}
								else
								{
									subtitle = "机翼上有碎片.去下一个出口!" + "\\" + "n机翼上有碎片. 去下一个出口!";
								}
							}

							flightAssistentAt3R.GetComponent<BlockExitBehavior>().PlayClip("Sounds/EvacGameSounds/LV_AFatalEncounter/" + currentLanguage + "/FA02", true, subtitle);
							flightAssistentAt3R.lookAtUser = true;
						}
						else
						{
							flightAssistentAt3R.GetComponent<BlockExitBehavior>().PlayClip(string.Empty, false, string.Empty);
							flightAssistentAt3R.lookAtUser = false;
						}

						/* If user chooses the exit with debris on wing (3L) */
						if (userPassenger.currentLeafBehavior.Name.Equals("OpenFloorLevelDoor") &&
							userPassenger.currentLeafBehavior.Target.Equals("3L") &&
							openedWrongExitTriggered == false)
						{
							// Opening the 3L door ends the game; the door object is handed to
							// gameOverManager before GameOver is called.
							stoppedTime = 0f;
							smokeTimer = 0.0f;

							openedWrongExitTriggered = true;
							gameOverManager.openedDoor = GameObject.Find(userPassenger.currentLeafBehavior.Target).GetComponent<Door>();
							gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.DebrisDoor);
						}
						else
						{
							openedWrongExitTriggered = false;
						}

						if (fireCollider == null)
						{
							fireCollider = fireSources[1].GetComponent<Collider>();
						}

						if (smokeCollider == null)
						{
							smokeCollider = smokeSources[1].GetComponent<Collider>();
						}

						// Bounds are read once per frame and shared by the loops below. Each test
						// point sits 2 units above the person's position.
						Bounds fireBounds = fireCollider.bounds, smokeBounds = smokeCollider.bounds;
						for (int k = 0; k < passengers.Length; k++)
						{

							// Dead people are skipped, so a passenger killed here is only handled
							// on the frame it happens.
							if (passengers[k].currentLeafBehavior.HealthCondition != Schemas.HealthConditionType.Dead)
							{
								Vector3 currentPos = passengers[k].transform.position;
								if (fireBounds.Contains(new Vector3(currentPos.x, currentPos.y + 2, currentPos.z)))
								{
									/* Main user is in fire */
									if (passengers[k] == userPassenger)
									{
										// The user standing in fire loses unless in a Doors3
										// aisle, carrying luggage, or in a Luggage behaviour.
										if (!userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.Doors3) && !userPassenger.hasLuggage && !userPassenger.currentLeafBehavior.Name.Contains("Luggage"))
										{	
											gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnAisle);
											stoppedTime = 0f;
											smokeTimer = 0.0f;
											goingTowardsBackTimer = 0f;
										}
									}
									else
									{
										/* Other passengers */
										Schemas.PersonBehaviorType idle = new Schemas.PersonBehaviorType();
										// Any other passenger in fire becomes a dead Idle.
										idle.Name = "Idle";
										idle.HealthCondition = Schemas.HealthConditionType.Dead;
										passengers[k].SetTrackBehavior(idle);
										if (passengers[k].currentSeat != null && passengers[k].currentSeat.row != 0)
										{
											// Random.Range with ints returns 0 to 99. Cases 0-15,
											// 16-31, 32-47, 48-63 and 64-79 each pick one seated
											// knock-out clip, 16 percent each. Default covers
											// 80-99, so the last clip gets 20 percent. Unseated
											// passengers play DeathFire instead.
											switch (UnityEngine.Random.Range(0, 100))
											{
												case 0: case 1: case 2: case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12: case 13: case 14: case 15:
													passengers[k].GetComponent<Animator>().CrossFade("IdleSeatedKO03", 1.0f);
													break;
												case 16: case 17: case 18: case 19: case 20: case 21: case 22: case 23: case 24: case 25: case 26: case 27: case 28: case 29: case 30: case 31:
													passengers[k].GetComponent<Animator>().CrossFade("IdleSeatedKO03M", 1.0f);
													break;
												case 32: case 33: case 34: case 35: case 36: case 37: case 38: case 39: case 40: case 41: case 42: case 43: case 44: case 45: case 46: case 47:
													passengers[k].GetComponent<Animator>().CrossFade("IdleSeatedKO04", 1.0f);
													break;
												case 48: case 49: case 50: case 51: case 52: case 53: case 54: case 55: case 56: case 57: case 58: case 59: case 60: case 61: case 62: case 63:
													passengers[k].GetComponent<Animator>().CrossFade("IdleSeatedKO04M", 1.0f);
													break;
												case 64: case 65: case 66: case 67: case 68: case 69: case 70: case 71: case 72: case 73: case 74: case 75: case 76: case 77: case 78: case 79:
													passengers[k].GetComponent<Animator>().CrossFade("IdleSeatedKO05", 1.0f);
													break;
												default:
													passengers[k].GetComponent<Animator>().CrossFade("IdleSeatedKO05M", 1.0f);
													break;
											}
										}
										else
										{
											passengers[k].GetComponent<Animator>().CrossFade("DeathFire", 1.0f);
										}
									}
								}
								else if (passengers[k].currentLeafBehavior.Name == "MoveOnAisle" && smokeBounds.Contains(new Vector3(currentPos.x, currentPos.y + 2, currentPos.z)))
								{
									// A passenger walking into smoke switches to a bent-down exit
									// towards the same target.
									Schemas.PersonBehaviorType bentIntoSmoke = new Schemas.PersonBehaviorType();
									bentIntoSmoke.Name = "ExitPlane_BentDown";
									bentIntoSmoke.Target = passengers[k].mainBehavior.target;
									passengers[k].SetTrackBehavior(bentIntoSmoke);
								}
								else if (passengers[k].currentLeafBehavior.Name == "MoveOnAisleBentDown" && !smokeBounds.Contains(new Vector3(currentPos.x, currentPos.y + 2, currentPos.z + 1)))
								{
									// A bent passenger stands up only when the point one unit
									// further along z is clear of smoke.
									Schemas.PersonBehaviorType notBentAnymore = new Schemas.PersonBehaviorType();
									notBentAnymore.Name = "ExitPlane";
									notBentAnymore.Target = passengers[k].mainBehavior.target;
									passengers[k].SetTrackBehavior(notBentAnymore);
								}
							}
						}

						// The smoke timer runs only while the user is upright, not exiting, not
						// carrying or handling luggage, and outside a Doors3 aisle. Any other
						// frame clears it, so the 7 s must be continuous.
						if (!userPassenger.currentLeafBehavior.Name.Contains("Bend") && !userPassenger.currentLeafBehavior.Name.Contains("Exit") && !userPassenger.isBentDown && !userPassenger.hasLuggage && !userPassenger.currentLeafBehavior.Name.Contains("Luggage"))
						{
							/* User is on Smoke */
							if (!userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.Doors3) && smokeBounds.Contains(new Vector3(userPassenger.transform.position.x, userPassenger.transform.position.y + 2, userPassenger.transform.position.z)))
							{
								smokeTimer += Time.deltaTime;
								if (smokeTimer > 7.0f)
								{
									gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.InsideSmoke);
									stoppedTime = 0f;
									smokeTimer = 0f;
									goingTowardsBackTimer = 0f;
								}
							}
							else
							{
								smokeTimer = 0f;
							}
						}
						else
						{
							smokeTimer = 0f;
						}

						/* Luggager crash after all */
						if (myLuggageTrapCollider.wasTriggeredByUser)
						{
							// After the trap is crossed, luggagerTimer grows while both luggagers
							// still carry bags and the user is not warning them; past 7 s the game
							// ends. stoppedTime is zeroed here each frame, so waiting behind them
							// never reaches the idle limits further down.
							if (luggagerL.hasLuggage && luggagerR.hasLuggage && !userPassenger.currentLeafBehavior.Name.Contains("WarnLuggager"))
							{
								stoppedTime = 0f;
								luggagerTimer += Time.deltaTime;
								if (luggagerTimer > 7.0f)
								{
									luggagerTimer = 0f;
									gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstBecauseOfLuggager);
								}
							}
							
							// A luggager still carrying luggage loses its blocking collider.
							if (luggagerL.hasLuggage)
							{
								luggagerLBlock.enabled = false;
							}

							if (luggagerR.hasLuggage)
							{
								luggagerRBlock.enabled = false;
							}
						}

						// One-time crew call: 4R animates right, and 4L speaks with an optional
						// subtitle, faces the user and animates left.
						if (myCallToBackCollider.wasTriggeredByUser && !callToBackTriggered)
						{
							callToBackTriggered = true;
							for (int k = 0; k < crew.Length; k++)
							{
								if (crew[k].name == "Flight Assistant 4R")
								{
									crew[k].GetComponent<Animator>().Play("CrewSpecific.GoRight");
								}
								else if (crew[k].name == "Flight Assistant 4L")
								{
									string subtitle = string.Empty;
									if (useSubtitles)
									{
										if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
										{
											subtitle = "Venite qui! Utilizzate questa uscita!" + "\\" + "nVenite qui! Utilizzate questa uscita!";
										}
										else
										{
											subtitle = "过来! 从这个出口出!" + "\\" + "n过来! 从这个出口出!";
										}
									}
									crew[k].GetComponent<EvacGameManageFlowOnExitBehavior>().PlayClip("Sounds/EvacGameSounds/LV_AFatalEncounter/" + currentLanguage + "/FA03", subtitle);
									crew[k].lookAtUser = true;
									crew[k].GetComponent<Animator>().Play("CrewSpecific.GoLeft");
								}
							}
						}

						// First arrival at Doors4 switches on the door 4 to 3 colliders and sets
						// seat detail by z. Seats beyond 5 lose their LOD group, seats above -2 or
						// below -16 are forced to LOD 1, and seats from -16 to -2 keep normal LOD.
						if (!userAtDoor4Triggered)
						{
							if (userPassenger.currentAisles.Find(x => x.aisleName == Aisle.AisleName.Doors4) != null)
							{
								door4to3RCollider.gameObject.SetActive(true);
								door4to3LCollider.gameObject.SetActive(true);
								userAtDoor4Triggered = true;
								Transform seats = GameObject.Find("Seats").GetComponent<Transform>();
								for (int k = 0; k < seats.childCount; k++)
								{
									Transform seat = seats.GetChild(k);
									if (seat.position.z > 5)
									{
										Utils.DisableLODGroup(seat.GetComponent<LODGroup>());
										seats.GetChild(k).GetComponent<LODGroup>().enabled = false;
									}
									else if (seat.position.z > -2 || seat.position.z < -16)
									{
										seats.GetChild(k).GetComponent<LODGroup>().ForceLOD(1);
									}
								}

								// Raises the animation distance and LOD bias for the door 4 area.
								SimulationManager.simulationManagerInstance.noAnimDistance = 50;
								QualitySettings.lodBias = 5.5f;
							}
						}

						if (userAtDoor4Triggered)
						{
							// Inside any redirect collider, the first frame (timer exactly 0)
							// repeats the crew call and starts the timer. After that, the game
							// ends once the timer passes 10 s or the user's z leaves the range
							// -12.3 to -5.6. Example: a user standing at z -8 inside a collider is
							// caught just after 10 s; one stepping to z -5 is caught at once.
							if (door4to5LCollider.userIsIn || door4to5RCollider.userIsIn || door4to3LCollider.userIsIn || door4to3RCollider.userIsIn)
							{
								userAtFrontDoorsTriggered = false;
								if (goingTowardsBackTimer == 0f)
								{
									for (int k = 0; k < crew.Length; k++)
									{
										if (crew[k].name == "Flight Assistant 4R")
										{
											crew[k].GetComponent<Animator>().Play("CrewSpecific.GoRight");
										}
										else if (crew[k].name == "Flight Assistant 4L")
										{
											string subtitle = string.Empty;
											if (useSubtitles)
											{
												if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
												{
													subtitle = "Venite qui! Utilizzate questa uscita!" + "\\" + "nVenite qui! Utilizzate questa uscita!";
												}
												else
												{
													subtitle = "过来! 从这个出口出!" + "\\" + "n过来! 从这个出口出!";
												}
											}
											crew[k].GetComponent<EvacGameManageFlowOnExitBehavior>().PlayClip("Sounds/EvacGameSounds/LV_AFatalEncounter/" + currentLanguage + "/FA03", subtitle);
											crew[k].lookAtUser = true;
											crew[k].GetComponent<Animator>().Play("CrewSpecific.GoLeft");
										}
									}

									goingTowardsBackTimer += Time.deltaTime;
								}
								else if (goingTowardsBackTimer > 10.0f || userPassenger.myTransform.position.z > -5.6f || userPassenger.myTransform.position.z < -12.3f)
								{
									for (int k = 0; k < crew.Length; k++)
									{
										if (crew[k].name == "Flight Assistant 4L")
										{
											crew[k].GetComponent<EvacGameManageFlowOnExitBehavior>().PlayClip(string.Empty, string.Empty);
										}
									}

									gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnAisle);
									stoppedTime = 0f;
									smokeTimer = 0.0f;
									goingTowardsBackTimer = 0f;
								}
								else
								{
									goingTowardsBackTimer += Time.deltaTime;
								}
							}
							else
							{
								// Outside every redirect collider the timer clears. In a Doors4
								// aisle the jump-and-slide call then plays once, until the user
								// enters a redirect collider again.
								goingTowardsBackTimer = 0f;
								if (!userAtFrontDoorsTriggered)
								{
									if (userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.Doors4))
									{
										userAtFrontDoorsTriggered = true;
										for (int k = 0; k < crew.Length; k++)
										{
											if (crew[k].name == "Flight Assistant 4R")
											{
												crew[k].GetComponent<Animator>().Play("CrewSpecific.GoRight");
											}
											else if (crew[k].name == "Flight Assistant 4L")
											{
												string subtitle = string.Empty;
												if (useSubtitles)
												{
													if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
													{
														subtitle = "Saltate e scivolate!" + "\\" + "nSaltate e scivolate!";
													}
													else
													{
														subtitle = "跳,然后从滑梯下去!" + "\\" + "n跳,然后从滑梯下去!";
													}
												}
												crew[k].GetComponent<EvacGameManageFlowOnExitBehavior>().PlayClip("Sounds/EvacGameSounds/LV_AFatalEncounter/" + currentLanguage + "/FA04", subtitle);
												crew[k].lookAtUser = true;
												crew[k].GetComponent<Animator>().Play("CrewSpecific.GoLeft");
											}
										}
									}
								}
							}
						}

						// Aisle idling: standing at zero speed without luggage and not bending or
						// exiting counts up. The warning plays once past 10 s and BurstOnAisle
						// fires past 20 s. Any movement clears the count and re-arms the warning.
						if (evacGameUserControls.currentSpeed == 0f && !userPassenger.hasLuggage && !userPassenger.currentLeafBehavior.Name.Contains("Bend") && !userPassenger.currentLeafBehavior.Name.Contains("Exit"))
						{

							stoppedTime += Time.deltaTime;

							if (stoppedTime > 20.0f)
							{
								stoppedTime = 0f;
								smokeTimer = 0f;
								goingTowardsBackTimer = 0f;
								noStopAdviceTriggered = false;
								gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnAisle);
								return;
							}
							else if (stoppedTime > 10.0f)
							{
								if (noStopAdviceTriggered == false)
								{
									noStopAdviceTriggered = true;
									{
										AudioSource audioSource;
										audioSource = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
										audioSource.loop = false;
										audioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/GPStop");
										audioSource.volume = 1;
										audioSource.Play();
									}
											
									//subtitle
									if (useSubtitles && SubtitleManager.subtitleManagerInstance)
										if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
											SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non fermarti! Vai verso l'uscita utilizzabile più vicina!");
										else
											SubtitleManager.subtitleManagerInstance.StartNewSubtitle("别停! 去最近的可用出口!");

									EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType (DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.WastedTimeOnAisle));
								}
							}
						}
						else
						{
							stoppedTime = 0f;
							noStopAdviceTriggered = false;
						}
						
					}
				}
				else
				{
					/* ####################### EVENTS OUTSIDE THE AIRCRAFT ####################### */
					if (!postExitEventsTriggered)
					{
						// Post-exit setup runs once, on the first frame outside in which the
						// user's behaviour no longer contains Jump.
						if (!userPassenger.currentLeafBehavior.Name.Contains("Jump"))
						{
							SimulationManager.simulationManagerInstance.noAnimDistance = 70;
							QualitySettings.lodBias = 10;

							/* Destroy audio sources */
							for (int k = 0; k < insideAudioSourcesParents.Length; k++)
							{
								// Unity defers Destroy to the end of the frame, so childCount
								// stays fixed during this loop. Sources within 5 floor units of
								// the user are kept.
								if (insideAudioSourcesParents[k])
								{
									for (int i = 0; i < insideAudioSourcesParents[k].childCount; i++)
									{
										Transform insideAudioSource = insideAudioSourcesParents[k].GetChild(i);
										if (insideAudioSource)
										{
											if (Utils.FloorDistance(insideAudioSource.position, evacGameUserControls.transform.position) > 5f)
											{
												Destroy(insideAudioSource.gameObject);
											}
										}
									}
								}
							}

							/* Set passengers to dead */
							for (int k = 0; k < passengers.Length; k++)
							{
								// Dead and knocked-out passengers become dead Idle with LOD and
								// Animator turned off, which freezes their pose.
								if (passengers[k].currentLeafBehavior.HealthCondition == Schemas.HealthConditionType.Dead)
								{
									Schemas.PersonBehaviorType idle = new Schemas.PersonBehaviorType();
									idle.Name = "Idle";
									idle.HealthCondition = Schemas.HealthConditionType.Dead;
									passengers[k].SetTrackBehavior(idle);

									Utils.DisableLODGroup(passengers[k].GetComponent<LODGroup>());
									passengers[k].GetComponent<LODGroup>().enabled = false;

									passengers[k].GetComponent<Animator>().enabled = false;
								}
								else if (passengers[k].currentLeafBehavior.Name.Contains("IdleKO"))
								{
									Schemas.PersonBehaviorType idle = new Schemas.PersonBehaviorType();
									idle.Name = "Idle";
									idle.HealthCondition = Schemas.HealthConditionType.Dead;
									passengers[k].SetTrackBehavior(idle);

									Utils.DisableLODGroup(passengers[k].GetComponent<LODGroup>());
									passengers[k].GetComponent<LODGroup>().enabled = false;

									passengers[k].GetComponent<Animator>().enabled = false;
								}
							}

							// Every seat loses its LOD group once the user is outside.
							Transform seats = GameObject.Find("Seats").GetComponent<Transform>();
							for (int k = 0; k < seats.childCount; k++)
							{
								Utils.DisableLODGroup(seats.GetChild(k).GetComponent<LODGroup>());
								seats.GetChild(k).GetComponent<LODGroup>().enabled = false;
							}

							postExitEventsTriggered = true;
						}
					}

					// Runs every frame. Scanning from the end, the first odd slot whose fire and
					// the even slot below it are both fully active (slowActivation at least 1) is
					// kept with that pair, and every non-null entry below the pair is destroyed.
					// Example with 16 slots: if 11 and 10 are the highest full pair, slots 15 to
					// 10 stay and 9 to 0 are destroyed. Destroyed entries test false on later
					// frames.
					bool doBreak = false;
					for (int k = cabinFire.Length - 1; k >= 0; k--)
					{
						if (doBreak && cabinFire[k])
						{
							Destroy(cabinFire[k].gameObject);
						}
						else if (k % 2 != 0 && cabinFire[k] && cabinFire[k].slowActivation >= 1f && cabinFire[k - 1] && cabinFire[k - 1].slowActivation >= 1f)
						{
							k--;
							doBreak = true;
						}

					}


					doBreak = false;
					// The same trimming for the 12 smoke slots.
					for (int k = cabinSmoke.Length - 1; k >= 0; k--)
					{
						if (doBreak && cabinSmoke[k])
						{
							Destroy(cabinSmoke[k].gameObject);
						}
						else if (k % 2 != 0 && cabinSmoke[k] && cabinSmoke[k].slowActivation >= 1f && cabinSmoke[k - 1] && cabinSmoke[k - 1].slowActivation >= 1f)
						{
							k--;
							doBreak = true;
						}
					}
					
					// fire
					if (fireCollider == null)
					{
						fireCollider = fireSources[1].GetComponent<Collider>();
					}

					// smoke
					if (smokeCollider == null)
					{
						smokeCollider = smokeSources[1].GetComponent<Collider>();
					}

					// Outside, only fire is tested. Any non-user passenger or crew member inside
					// the fire box becomes dead Idle with LOD and Animator turned off.
					Bounds fireBounds = fireCollider.bounds;
					
					for (var k = 0; k < passengers.Length; k++)
					{
						if (passengers[k] != userPassenger && passengers[k].currentLeafBehavior.HealthCondition != Schemas.HealthConditionType.Dead)
						{
							Vector3 currentPos = passengers[k].transform.position;
							if (fireBounds.Contains(new Vector3(currentPos.x, currentPos.y + 2, currentPos.z)))
							{
								Schemas.PersonBehaviorType idle = new Schemas.PersonBehaviorType();
								idle.Name = "Idle";
								idle.HealthCondition = Schemas.HealthConditionType.Dead;
								passengers[k].SetTrackBehavior(idle);

								passengers[k].GetComponent<LODGroup>().enabled = false;
								passengers[k].GetComponent<Animator>().enabled = false;
							}
						}
					}

					for (var k = 0; k < crew.Length; k++)
					{
						if (crew[k].currentLeafBehavior.HealthCondition != Schemas.HealthConditionType.Dead)
						{
							Vector3 currentPos = crew[k].transform.position;
							if (fireBounds.Contains(new Vector3(currentPos.x, currentPos.y + 2, currentPos.z)))
							{
								Schemas.PersonBehaviorType idle = new Schemas.PersonBehaviorType();
								idle.Name = "Idle";
								idle.HealthCondition = Schemas.HealthConditionType.Dead;
								crew[k].SetTrackBehavior(idle);

								Utils.DisableLODGroup(crew[k].GetComponent<LODGroup>());
								crew[k].GetComponent<LODGroup>().enabled = false;
								crew[k].GetComponent<Animator>().enabled = false;
							}
						}
					}

					/* Account unsafe areas */
					for (int k = 0; k < unsafeAreaColliders.Length; k++)
					{
						// Being inside any unsafe area ends the game at once.
						if (unsafeAreaColliders[k].userIsIn)
						{
							unsafeAreaTime = 0f;
							gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.HurtInUnsafeArea);
						}
					}

					// Staying in an Idle behaviour outside adds up, and past 40 s ends the game.
					if (userPassenger.currentLeafBehavior.Name.Contains("Idle"))
					{
						unsafeAreaTime += Time.deltaTime;
						if (unsafeAreaTime > 40)
						{
							unsafeAreaTime = 0f;
							gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.HurtInUnsafeArea);
						}
					}
				}	
			}
		}
	}

	/* #################### CUSTOM IMPLEMENTATION OF WND FUNCTION #################### */
	public override void BackInTime(EvacGameErrorManager.FatalErrorCause gameOverCause)
	{
		// Runs the base rewind, picks recoverTime by cause, and sets currentTime to it as the last
		// step. The next Update still clamps that value to currentMaxTime.
		base.BackInTime(gameOverCause);

		DateTime recoverTime;
		switch (gameOverCause)
		{
			case EvacGameErrorManager.FatalErrorCause.NoSeatBeltTaxi:
				// 21 s lies before the 35 s and 57 s triggers, so the hidden objects come back and
				// both crash animators and their latches are reset to replay.
				recoverTime = initialTime.AddSeconds(21);
				for (int k = 0; k < objectToHideAtImpact.Length; k++)
				{
					objectToHideAtImpact[k].SetActive(true);
				}

				GameObject.Find("PlaneAndPlaceholders/B777Prefab/B777/Sez_A").GetComponent<Animator>().SetBool("Crashed", false);
				GameObject.Find("A320_Extern").GetComponent<Animator>().SetBool("Crashed", false);
				b777CrashTriggered = false;
				a320CrashTriggered = false;
				break;
			case EvacGameErrorManager.FatalErrorCause.KeepLuggage:
				// Fixed target 75 s after initialTime, whenever the luggage was taken.
				recoverTime = initialTime.AddSeconds(75d);
				break;
			case EvacGameErrorManager.FatalErrorCause.BurstOnSeats:
				// Same test as the 69 s limit in Update. Moving the user to the seat on the right
				// makes currentSeat differ from initialSeat, so the 1 s rewind does not lead
				// straight into another game over.
				if (currentTime.Subtract(initialTime).TotalSeconds > 69 && userPassenger.currentSeat == userPassenger.initialSeat)
				{
					userPassenger.AssignSeat(airplane.GetSeatOnRight(userPassenger.initialSeat));
				}
				recoverTime = currentTime.AddSeconds(-1);
				break;
			case EvacGameErrorManager.FatalErrorCause.InsideSmoke:
			case EvacGameErrorManager.FatalErrorCause.BurstOnAisle:
			case EvacGameErrorManager.FatalErrorCause.DrownOnAisle:
			case EvacGameErrorManager.FatalErrorCause.LongInsideSmoke:
				// In a From2To3 aisle the rewind is 7 s. When the cap's minute is 2, it never goes
				// before the middle moment. Example: at minute 1 second 18, a 7 s rewind gives
				// second 11, which is before middle, so minute 1 second 15 is used.
				DateTime middle = new DateTime(2015, 1, 1, 15, 1, 15);
				if (userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.From2To3L || x.aisleName == Aisle.AisleName.From2To3R))
				{
					if (currentMaxTime.Minute == 2)
					{
						if ((currentTime.Subtract(new TimeSpan(0, 0, 7)).Subtract(middle)).TotalSeconds >= 0d)
						{
							recoverTime = currentTime.Subtract(new TimeSpan(0, 0, 7));
						}
						else
						{
							recoverTime = middle;
						}
					}
					else
					{
						recoverTime = currentTime.Subtract(new TimeSpan(0, 0, 7));
					}
				}
				else
				{
					// Elsewhere the user is moved to the position of the redirect collider that
					// holds them, checked in this order, and time goes back 1 s.
					if (door4to3LCollider.userIsIn)
					{
						userPassenger.myTransform.position = door4to3LCollider.transform.position;
					}
					else if (door4to3RCollider.userIsIn)
					{
						userPassenger.myTransform.position = door4to3RCollider.transform.position;
					}
					else if (door4to5LCollider.userIsIn)
					{
						userPassenger.myTransform.position = door4to5LCollider.transform.position;
					}
					else if (door4to5RCollider.userIsIn)
					{
						userPassenger.myTransform.position = door4to5RCollider.transform.position;
					}
					recoverTime = currentTime.Subtract(new TimeSpan(0, 0, 1));
				}
				break;
			case EvacGameErrorManager.FatalErrorCause.BurstBecauseOfLuggager:
				{
					GameObject roofPoint;
					float x, min, max;
					Bounds roofBounds;
					Schemas.PersonBehaviorType move;
					// The side follows the user's aisle: From3To4L picks left, anything else picks
					// right. Everyone is lined up on the roof point's x: the user just short of
					// the trap collider (1.5 back on the left, 2.5 on the right), and the luggager
					// and followers at their initial seats' z.
					if (userPassenger.currentAisles.Find(y => y.aisleName == Aisle.AisleName.From3To4L) != null)
					{
						roofPoint = GameObject.Find("From3To4L");
						x = roofPoint.transform.position.x;
						roofBounds = roofPoint.GetComponent<Collider>().bounds;

						userPassenger.myTransform.position = new Vector3(x, userPassenger.myTransform.position.y, myLuggageTrapCollider.transform.position.z - 1.5f);
						luggagerL.myTransform.position = new Vector3(x, luggagerL.myTransform.position.y, luggagerL.initialSeat.gameObject.transform.position.z);
						follower1L.myTransform.position = new Vector3(x, follower1L.myTransform.position.y, follower1L.initialSeat.gameObject.transform.position.z);
						follower2L.myTransform.position = new Vector3(x, follower2L.myTransform.position.y, follower2L.initialSeat.gameObject.transform.position.z);

						// The luggager walks out with luggage towards door 4 of the chosen side,
						// marked healthy; the followers and the passengers moved below get
						// ExitPlane with the same target.
						move = new Schemas.PersonBehaviorType();
						move.Name = "ExitPlane_WithLuggage";
						move.Target = "4L";
						move.HealthCondition = Schemas.HealthConditionType.Healthy;
						luggagerL.SetTrackBehavior(move);

						move.Name = "ExitPlane";
						follower1L.SetTrackBehavior(move);
						follower2L.SetTrackBehavior(move);

						// min and max bracket the group's z range with a 0.5 margin on each end.
						min = luggagerL.transform.position.z - 0.5f;
						max = follower1L.transform.position.z + 0.5f;
					}
					else
					{
						roofPoint = GameObject.Find("From3To4R");
						x = roofPoint.transform.position.x;
						roofBounds = roofPoint.GetComponent<Collider>().bounds;

						userPassenger.transform.position = new Vector3(x, userPassenger.transform.position.y, myLuggageTrapCollider.transform.position.z - 2.5f);
						luggagerR.transform.position = new Vector3(x, luggagerR.transform.position.y, luggagerR.initialSeat.gameObject.transform.position.z);
						follower1R.transform.position = new Vector3(x, follower1R.transform.position.y, follower1R.initialSeat.gameObject.transform.position.z);
						follower2R.transform.position = new Vector3(x, follower2R.transform.position.y, follower2R.initialSeat.gameObject.transform.position.z);

						move = new Schemas.PersonBehaviorType();
						move.Name = "ExitPlane_WithLuggage";
						move.Target = "4R";
						move.HealthCondition = Schemas.HealthConditionType.Healthy;
						luggagerR.SetTrackBehavior(move);

						move.Name = "ExitPlane";
						follower1R.SetTrackBehavior(move);
						follower2R.SetTrackBehavior(move);

						min = luggagerR.transform.position.z - 0.5f;
						max = follower1R.transform.position.z + 0.5f;
					}
					// Any other passenger inside the bracket and the roof bounds is pushed out of
					// it. Those with z below the user's go to max, the rest go to min, and that
					// edge moves 0.5 each time so they queue. Example: with min 3.5 and max 6.5,
					// two such passengers below the user end at 6.5 and 7.0.
					float userZ = userPassenger.transform.position.z;
					for (int k = 0; k < passengers.Length; k++)
					{
						Vector3 passengerPos = passengers[k].transform.position;
						if (passengers[k] != userPassenger && passengers[k] != luggagerL && passengers[k] != luggagerR && passengers[k] != follower1L && passengers[k] != follower1R && passengers[k] != follower2L && passengers[k] != follower2R)
						{
							if (min < passengerPos.z && passengerPos.z < max && roofBounds.Contains(passengerPos))
							{
								if (passengerPos.z < userZ)
								{
									passengers[k].transform.position = new Vector3(x, passengerPos.y, max);
									max += 0.5f;
								}
								else
								{
									passengers[k].transform.position = new Vector3(x, passengerPos.y, min);
									min -= 0.5f;
								}

								passengers[k].SetTrackBehavior(move);
							}
						}
					}

					// Time is not rewound for this cause.
					recoverTime = currentTime;
				}
				break;
			case EvacGameErrorManager.FatalErrorCause.HurtInUnsafeArea:
				// The outside respawn point depends on whether chosenExit contains R; time is not
				// rewound.
				if (userPassenger.chosenExit.Contains("R"))
				{
					userPassenger.transform.position = GameObject.Find("ExternalRespawnPlaceR").transform.position;
					userPassenger.transform.rotation = GameObject.Find("ExternalRespawnPlaceR").transform.rotation;
				}
				else
				{
					userPassenger.transform.position = GameObject.Find("ExternalRespawnPlaceL").transform.position;
					userPassenger.transform.rotation = GameObject.Find("ExternalRespawnPlaceL").transform.rotation;
				}
				recoverTime = currentTime;
				break;
			default:
				// Any other cause keeps the current time.
				recoverTime = currentTime;
				break;
		}

		currentTime = recoverTime;
	}

}
