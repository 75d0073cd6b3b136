/*
 * Runs a crash-landing evacuation level on top of the shared evacuation manager. Start and the
 * FadeIn coroutine gather scene references and set draw distance, and Update turns the seconds
 * elapsed on the simulated clock into a fixed timeline: explosion, oxygen masks, seat-belt and
 * brace checks, then impact. After impact, Update applies in-cabin rules while the user's
 * chosenExit is empty and outside rules once it is set, and each broken rule raises a game over
 * through gameOverManager. BackInTime takes the cause of a game over, rewinds the simulated clock
 * and sometimes moves the user, so play resumes just before the failure. One-shot flags, shared
 * timers and the currentMaxTime cap carry state from frame to frame.
 */
using UnityEngine;
using System.Collections;
using System;

public class SMForA320Survivor : SimulationManagerForEvacGame
{
    /// <summary>
    /// Played once when the clock passes 20 s, and stopped on every frame after 48 s.
    /// </summary>
    public ExplosionManager explosionManager;
    /// <summary>
    /// One-shot flags like this latch so each scripted event fires on a single frame. BackInTime
    /// resets only a320CrashTriggered, so the other timeline events do not replay after a rewind.
    /// </summary>
    private bool explosionTriggered = false;
    private bool brokenWindowTriggered = false;
    private bool initialAdviceTriggered = false;
	private bool a320CrashTriggered = false;
    private bool luggageAdviceTriggered = false;
    private bool postExitEventsTriggered = false;
    private bool callToBackTriggered = false;
    /// <summary>
    /// Seconds the user has held luggage since the luggage advice. Dropping the luggage zeroes it,
    /// and passing 7 triggers the KeepLuggage game over.
    /// </summary>
    private float luggageTimer;
    private float goingTowardsBackTimer;
    /// <summary>
    /// Seconds without progress, shared by two phases: the seated phase gives advice at 15 s and a
    /// game over at 25 s, the aisle phase at 10 s and 20 s. Most game-over paths zero it, so a
    /// rewind starts with a fresh count.
    /// </summary>
    private float stoppedTime;
    /// <summary>
    /// Lets the don't-stop advice play once per stall; it is cleared whenever movement resets
    /// stoppedTime.
    /// </summary>
    private bool noStopAdviceTriggered = false;
    private bool userAtFrontDoorsTriggered = false;
    /// <summary>
    /// Upper bound on the simulated clock. Update clamps currentTime to it and raises it twice: by
    /// ten seconds when the user leaves the seat, and much further when the user reaches the
    /// near-wings collider.
    /// </summary>
    private System.DateTime currentMaxTime;
    /// <summary>
    /// Seconds of continuous upright exposure inside the smoke volume; more than 7 triggers the
    /// InsideSmoke game over.
    /// </summary>
    public float smokeTimer;
    private bool afterImpactSettingsTriggered = false;
    private bool openedWrongExitTriggered = false;
	/// <summary>
	/// Its wasTriggeredByUser flag lifts the clock cap to its final value.
	/// </summary>
	private CallToHeadCollider nearWingsCTHCollider;
    /// <summary>
    /// Found in Start by name; it speaks the life-vest warning through an AudioSource added there.
    /// </summary>
    private Passenger nearbyPassenger;
    /// <summary>
    /// Seconds spent in an Idle behavior after the user has an exit. It is not reset when the
    /// behavior changes, so separate idle periods add up toward the 40-second limit.
    /// </summary>
    private float unsafeAreaTime;
    private Collider smokeCollider;
    private Collider fireCollider;
    private Smoke[] cabinSmoke;
    private Fire[] cabinFire;
    private bool userAtDoor4Triggered = false;
    /// <summary>
    /// Becomes true once the user's behavior name contains "Jump". It decides whether wing
    /// colliders or unsafeAreaColliders are checked, and which respawn point HurtInUnsafeArea uses.
    /// </summary>
    private bool jumpedFromSlide = false;
    private bool maskAnimDisabled = false;
    /// <summary>
    /// Opening this door during the seated phase ends the game with FireDoor; AfterFireDoor later
    /// moves the user to its aisle place.
    /// </summary>
    private Door rightOverwingDoorTwo;
    /// <summary>
    /// While jumpedFromSlide is false, the user being inside any of these ends the game with
    /// FallFromWings.
    /// </summary>
    public RedirectCollider[] wingColliders;
    /// <summary>
    /// After the user has an exit, children of these that are more than 5 units away on the floor
    /// are destroyed.
    /// </summary>
    public Transform[] insideAudioSourcesParents;
    /// <summary>
    /// Deactivated on every frame of the 56–60 s impact window.
    /// </summary>
    public GameObject[] objectToHideAtImpact;

    #region GENERIC EVENTS

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        // Tags this level's log output with its name and number.
        EvacGameLogger.loggerInstance.levelName = "CrashLanding";
        EvacGameLogger.loggerInstance.levelNum = 4;
        // Every passenger whose name contains "nearby" gets a 3D AudioSource (full spatial blend,
        // audible from 2 to 15 units, 90° spread) and a TalkingHumanPassenger component. If
        // several names match, the last one becomes nearbyPassenger.
        for (int i = 0; i < passengers.Length; i++)
        {
			if (passengers[i].name.Contains("nearby")) {
                nearbyPassenger = passengers[i];
                AudioSource nearbyPassengerSource = nearbyPassenger.gameObject.AddComponent<AudioSource>();
                nearbyPassengerSource.spatialBlend = 1.0f;
                nearbyPassengerSource.maxDistance = 15f;
                nearbyPassengerSource.spread = 90;
                nearbyPassengerSource.minDistance = 2f;
                nearbyPassenger.gameObject.AddComponent<TalkingHumanPassenger>();
            }
        }
		// Both objects and components must exist in the scene, because the results are used
		// without a null check.
		nearWingsCTHCollider = GameObject.Find("NearWingsCTHCollider").GetComponent<CallToHeadCollider>();
        rightOverwingDoorTwo = GameObject.Find("RightOverwing2").GetComponent<Door>();
        // Timers and flags are zeroed here as well as at declaration, so a fresh Start begins the
        // timeline from a clean state.
        stoppedTime = 0f;
        goingTowardsBackTimer = 0f;
        smokeTimer = 0f;
        unsafeAreaTime = 0f;
        // Initial cap on the simulated clock. Update later raises it to ten seconds past this
        // value, and then to a much later one.
        currentMaxTime = new System.DateTime(2014, 6, 1, 21, 1, 5);
        initialAdviceTriggered = false;
        afterImpactSettingsTriggered = false;
        postExitEventsTriggered = false;
        userAtDoor4Triggered = false;
        jumpedFromSlide = false;
        // Array slots stay null for any CabinFireN or CabinSmokeN the scene lacks. The index i − 1
        // maps names 1..16 (or 1..12) to slots 0..15 (or 0..11).
        cabinFire = new Fire[16];
        cabinSmoke = new Smoke[12];
        for (int i = 1; i <= 16; i++)
        {
            if (GameObject.Find("CabinFire" + i))
            {
                cabinFire[i - 1] = GameObject.Find("CabinFire" + i).GetComponent<Fire>();
            }
        }
        for (int i = 1; i <= 12; i++)
        {
            if (GameObject.Find("CabinSmoke" + i))
            {
                cabinSmoke[i - 1] = GameObject.Find("CabinSmoke" + i).GetComponent<Smoke>();
            }
        }
		StartCoroutine(FadeIn());
    }

    /// <summary>
    /// Keeps lodBias at 0 for the first 1.5 s, then starts a 3-second fade-in. Half a second later
    /// it sets lodBias to 0.55 (0.45 when the MobileQuality preference is "Low") and noAnimDistance
    /// to 4. Update raises both again after impact and after the user has an exit.
    /// </summary>
    IEnumerator FadeIn()
    {
        QualitySettings.lodBias = 0f;
        yield return new WaitForSeconds(1.5f); 

        FadeInOut.instance.FadeIn(3f);
        yield return new WaitForSeconds(0.5f);

        QualitySettings.lodBias = 0.55f;
        if (PlayerPrefs.GetString("MobileQuality", string.Empty) == "Low") {
            QualitySettings.lodBias = 0.45f;
        }
        SimulationManager.simulationManagerInstance.noAnimDistance = 4;
    }

    protected override void Update()
    {
        base.Update();

        // Reaching the near-wings collider moves the cap to its final, much later value;
        // otherwise, once the user has no seat, the cap moves ten seconds past its initial value.
        // Either way currentTime first jumps to the old cap. The comparison with the new value
        // stops each raise from repeating: once the cap equals its target the difference is 0,
        // which is not below 0, so later frames change nothing.
        if (nearWingsCTHCollider.wasTriggeredByUser)
        {
            if ((currentMaxTime.Subtract(new DateTime(2014, 6, 2, 0, 0, 0))).TotalSeconds < 0)
            {
                currentTime = currentMaxTime;
                currentMaxTime = new DateTime(2014, 6, 2, 0, 0, 0);
            }
        }
        else if(userPassenger.currentSeat == null)
        {
            if ((currentMaxTime.Subtract(new DateTime(2014, 6, 1, 21, 1, 15))).TotalSeconds < 0)
            {
                currentTime = currentMaxTime;
                currentMaxTime = new DateTime(2014, 6, 1, 21, 1, 15);
            }
        }
        // Time beyond the cap is pulled back, so the scripted timeline waits at the cap until the
        // user acts.
        if ((currentTime.Subtract(currentMaxTime)).TotalSeconds > 0)
        {
            currentTime = currentMaxTime;
        }
        // Every timeline threshold below is measured in seconds since initialTime.
        double currentSeconds = (currentTime.Subtract(initialTime)).TotalSeconds;
        // No scripted event or rule runs while the simulation clock speed is zero or negative.
        if (simulationClockSpeed > 0)
        {
            if (!explosionTriggered)
            {
                if (currentSeconds > 20)
                {
                    explosionManager.Play();
                    explosionTriggered = true;
                }
            }
            if (!brokenWindowTriggered)
            {
                if (currentSeconds > 21.5f)
                {
                    GameObject.Find("BrokenWindow1").GetComponent<MeshRenderer>().enabled = true;
                    GameObject.Find("BrokenWindow2").GetComponent<MeshRenderer>().enabled = true;
                    brokenWindowTriggered = true;
                }
            }
            // Between 23 and 23.5 s, each mask door turns at −180°/s about its local x axis. At a
            // steady frame rate that totals about 90° (0.5 s × 180°/s).
            if (currentSeconds > 23f && currentSeconds < 23.5f)
            {
                if (!masksTriggered)
                {
                    TriggerMasks();
                    maskAnimDisabled = false;
                }
                for(int i = 0; i < omDoors.Length; i++){
                    omDoors[i].Rotate(-90*Time.deltaTime*2, 0f, 0f, Space.Self);
                }
            }
            // The user controls' GUI is turned on from 23 s onward and turned back on if anything
            // hides it.
            if (currentSeconds > 23f)
			{
				if (!evacGameUserControls.showGUI)
				{
					evacGameUserControls.showGUI = true;
				}
			}
            // From 33 to 38 s the user must wear a mask or be in the middle of putting one on. The
            // rewind for this cause returns to 24 s.
            if (currentSeconds > 33f && currentSeconds < 38f)
            {
                if ((userPassenger.oxygenMask == null) && !userPassenger.currentLeafBehavior.Name.Contains("TakeAndWearOxygenMask"))
                {
                    gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.NoOxygenMask);
                }
            }
            // From 44 to 48 s the seat belt must be fastened; the rewind target is 40 s.
            if (currentSeconds > 44f && currentSeconds < 48f)
            {
                if (!userPassenger.hasSeatBeltFastened)
                {
                    gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.NoSeatBelt);
                }
            }
            if (explosionTriggered)
            {
                // Stop is called on every frame after 48 s, not just once.
                if (currentSeconds > 48f)
                {
                    explosionManager.Stop();
                }
            }
            // The crash animations start once at 56 s. For NoBrace, BackInTime clears this flag
            // and the Crashed bools, so the crash replays when the rewound clock passes 56 s
            // again.
            if (!a320CrashTriggered)
            {
                if (currentSeconds > 56f)
                {
                    a320CrashTriggered = true;
                    GameObject.Find("Sez_A").GetComponent<Animator>().SetBool("Crashed", true);
                    GameObject.Find("Engine_L").GetComponent<Animator>().SetBool("Crashed", true);
                    GameObject.Find("Engine_R").GetComponent<Animator>().SetBool("Crashed", true);
                }
            }
            // Impact window. Shake is milder (0.2 instead of 0.7) when isNonFearful. On every
            // frame of the window the user must be both braced and belted.
            if (currentSeconds > 56f && currentSeconds < 60f)
            {
				if (isNonFearful) {
					ShakeCamera.instance.Intensity = 0.2f;
				} else {
					ShakeCamera.instance.Intensity = 0.7f;
				}
				for (int i = 0; i < objectToHideAtImpact.Length; i++) {
					objectToHideAtImpact[i].SetActive(false);
				}
                if (!userPassenger.isBracing || !userPassenger.hasSeatBeltFastened) {
                    gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.NoBrace);
                }
            }
            if(currentSeconds > 60f)
            {
                // One-time post-impact setup: hurt visuals only when not isNonFearful, lodBias 0.7
                // (0.6 on Low), noAnimDistance 7, shake off, far clip 20000 on every camera, and
                // emergency lights on.
                if (!afterImpactSettingsTriggered)
                {
					if (!isNonFearful) {
						PassengerPersonalizationManager.globalEnableHurt = true;
					}
                    QualitySettings.lodBias = 0.7f;
                    if (PlayerPrefs.GetString("MobileQuality", string.Empty) == "Low")
                    {
                        QualitySettings.lodBias = 0.6f;
                    }
                    SimulationManager.simulationManagerInstance.noAnimDistance = 7;
                    ShakeCamera.instance.Intensity = 0f;
                    Camera[] cameras = (Camera[])Camera.FindObjectsOfType(typeof(Camera));
                    foreach (Camera c in cameras)
                    {
                        c.farClipPlane = 20000f;
                    }
                    GameObject.Find("A320_Lights").GetComponent<EmergencyLightManager>().On();
                    afterImpactSettingsTriggered = true;
                }
                // The collider of smokeSources[2] is cached on first use; its bounds are the smoke
                // volume tested in the rest of Update.
                if (smokeCollider == null)
                {
                    smokeCollider = smokeSources[2].GetComponent<Collider>();
                }
                Bounds smokeBounds = smokeCollider.bounds;
                // For each passenger that is not dead, the point 2 units above the feet is tested
                // against the smoke bounds. Upright aisle walkers whose point is inside switch to
                // the bent-down exit toward the same target. Bent-down walkers whose point is
                // outside switch back to the upright exit.
                for (int k = 0; k < passengers.Length; k++)
                {
                    if (passengers[k].currentLeafBehavior.HealthCondition != Schemas.HealthConditionType.Dead)
                    {
                        Vector3 auxPos = passengers[k].transform.position;
                        if (passengers[k].currentLeafBehavior.Name.Equals("MoveOnAisle") && smokeBounds.Contains(new Vector3(auxPos.x, auxPos.y + 2f, auxPos.z)))
                        {
                            Schemas.PersonBehaviorType tempBehaviorType = new Schemas.PersonBehaviorType();
                            tempBehaviorType.Name = "ExitPlane_BentDown";
                            tempBehaviorType.Target = passengers[k].mainBehavior.target;
                            passengers[k].SetTrackBehavior(tempBehaviorType);
                        }
                        else if (passengers[k].currentLeafBehavior.Name.Equals("MoveOnAisleBentDown") && !smokeBounds.Contains(new Vector3(auxPos.x, auxPos.y + 2f, auxPos.z)))
                        {
                            Schemas.PersonBehaviorType tempBehaviorType = new Schemas.PersonBehaviorType();
                            tempBehaviorType.Name = "ExitPlane";
                            tempBehaviorType.Target = passengers[k].mainBehavior.target;
                            passengers[k].SetTrackBehavior(tempBehaviorType);
                        }
                    }
                }
                // While the user's chosenExit is empty the in-cabin rules below apply; once it
                // holds any value the outside rules in the else branch apply instead.
                if (userPassenger.chosenExit.Equals(string.Empty))
                {
                    // Seated phase; a seat whose row is 0 counts as not seated.
                    if (userPassenger.GetCurrentSeat() != null && userPassenger.GetCurrentSeat().row != 0)
                    {
                        // Occupied masks (free is false) are allowed to detach, so the user can
                        // leave the seat.
                        foreach (OxygenMask m in oxygenMaskList)
                        {
                            if (!m.free)
                            {
                                m.CanDetach();
                            }
                        }
                        // After 61 s, stall time builds while the user is not stepping onto the
                        // aisle and not standing up, unfastening or unbracing.
                        if (!(userPassenger.currentLeafBehavior.Name.Contains("StepOnAisle")) && currentSeconds > 61)
                        {
                            if (!userPassenger.currentLeafBehavior.Name.Contains("StandUp") && !userPassenger.currentLeafBehavior.Name.Contains("UnfastenSeatBelt") && !userPassenger.currentLeafBehavior.Name.Contains("Unbrace"))
                            {
                                stoppedTime += Time.deltaTime;
                            }
                            // Seated limits: 15 s plays the advice once, and 25 s ends the game
                            // with BurstOnSeats, whose rewind takes one second off the clock.
                            if (stoppedTime > 25f)
                            {
                                stoppedTime = 0f;
                                noStopAdviceTriggered = false;
                                gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnSeats);
                            }
                            else if (stoppedTime > 15f && !noStopAdviceTriggered)
                            {
                                noStopAdviceTriggered = true;
                                // The shared 2D sound object plays the GPStop clip for
                                // currentLanguage. Subtitles are Italian when subtitleLanguage is
                                // Italiano and Chinese otherwise.
                                AudioSource advice = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
                                advice.loop = false;
                                advice.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/GPStop");
                                advice.volume = 1;
                                advice.Play();
                                if (useSubtitles && SubtitleManager.subtitleManagerInstance)
                                {
									if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
									{
										SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non fermarti! Vai verso l'uscita utilizzabile più vicina!");
									}
									else
									{
										SubtitleManager.subtitleManagerInstance.StartNewSubtitle("别停! 去最近的可用出口!");
									}
								}
                                // The advice is logged as a non-fatal WastedTimeOnSeat event at
                                // the user's position.
                                EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(System.DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.WastedTimeOnSeat));
                            }
                        }
                        else
                        {
                            // Before 61 s, or while stepping onto the aisle, the stall count
                            // starts over.
                            stoppedTime = 0f;
                            noStopAdviceTriggered = false;
                        }
                        // Starting to open this door fires the FireDoor game over once. The flag
                        // clears on any frame the door is not opening, so a later opening fires
                        // again.
                        if (rightOverwingDoorTwo.opening && !openedWrongExitTriggered)
                        {
                            stoppedTime = 0f;
                            openedWrongExitTriggered = true;
                            gameOverManager.openedDoor = rightOverwingDoorTwo;
                            gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.FireDoor);
                        }
                        else
                        {
                            openedWrongExitTriggered = false;
                        }
                        // Choosing a life vest makes the nearby passenger warn once, using its own
                        // AudioSource and the NP_NoTakeLV clip, and logs LifeVestNoWater.
                        // lookAtUser acts as the once-only flag and clears when the user's
                        // behavior no longer mentions LifeVest.
                        if (userPassenger.currentLeafBehavior.Name.Contains("LifeVest"))
                        {
                            if (!nearbyPassenger.lookAtUser)
                            {
                                AudioSource keepWithNearbyPassenger = nearbyPassenger.GetComponent<AudioSource>();
                                keepWithNearbyPassenger.loop = false;
                                keepWithNearbyPassenger.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/Shared/" + currentLanguage + "/NP_NoTakeLV");
                                keepWithNearbyPassenger.volume = 1;
                                keepWithNearbyPassenger.Play();
                                if (useSubtitles && SubtitleManager.subtitleManagerInstance)
                                {
									if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
									{
										SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non perdere tempo con il giubbotto di salvataggio!\\nNon siamo sull'acqua!");
									}
									else
									{
										SubtitleManager.subtitleManagerInstance.StartNewSubtitle("别浪费时间在救生衣上了! 我们没在水上!");
									}
								}
                                EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(System.DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.LifeVestNoWater));
                                nearbyPassenger.lookAtUser = true;
                            }
                        }
                        else
                        {
                            nearbyPassenger.lookAtUser = false;
                        }
                        // Smoke exposure counts only once the user is out of the seat.
                        smokeTimer = 0f;
                    }
                    else
                    {
                        // Aisle phase. The luggage advice plays once, logs TakenLuggage and starts
                        // luggageTimer from 0.
                        if (userPassenger.hasLuggage && !luggageAdviceTriggered)
                        {
                            luggageAdviceTriggered = true;
                            AudioSource advice = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
                            advice.loop = false;
                            advice.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/GP7");
                            advice.volume = 1;
                            advice.Play();
                            if (useSubtitles && SubtitleManager.subtitleManagerInstance)
                            {
								if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
								{
									SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Lascia il bagaglio! Ci rallenti tutti!");
								}
								else
								{
									SubtitleManager.subtitleManagerInstance.StartNewSubtitle("别管你的行李! 你这是在拖累所有人!");
								}
							}
                            luggageTimer = 0;
                            EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(System.DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.TakenLuggage));
                        }
                        // Dropping the luggage zeroes the timer but leaves luggageAdviceTriggered
                        // set, so the advice does not repeat.
                        if (luggageAdviceTriggered && !userPassenger.hasLuggage)
                        {
                            AudioSource advice = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
                            advice.loop = false;
                            luggageTimer = 0;
                        }
                        // Holding luggage for more than 7 s in a row ends the game with
                        // KeepLuggage and a rewind to 65 s. Because luggageAdviceTriggered is
                        // cleared first, the advice plays again if luggage is taken again.
                        if (luggageAdviceTriggered && userPassenger.hasLuggage)
                        {
                            luggageTimer += Time.deltaTime;
                            if (luggageTimer > 7)
                            {
                                AudioSource advice = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
                                advice.loop = false;
                                luggageAdviceTriggered = false;
                                luggageTimer = 0f;
                                stoppedTime = 0f;
                                smokeTimer = 0f;

                                gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.KeepLuggage);
                            }
                        }
                        // In the band 2 < z < 3.3 with x > −1, the user's yaw picks which door
                        // behaviors are offered. Within 30° of 0° or 180°, both doors are offered;
                        // from 210° to 330°, only LeftOverwing2; from 30° to 150°, only
                        // RightOverwing2. For example, yaw 90 queues only the forced opening of
                        // RightOverwing2, and yaw 0 queues both.
                        Vector3 auxUserPosition = userPassenger.myTransform.position;
                        if (
                        auxUserPosition.z > 2 && auxUserPosition.z < 3.3f
                        && auxUserPosition.x > -1
                        )
                        {
                            float userYAxisRotation = userPassenger.myTransform.rotation.eulerAngles.y;
                            if (userYAxisRotation > 330f || userYAxisRotation < 30f || (userYAxisRotation > 150f && userYAxisRotation < 210f))
                            {
                                Schemas.PersonBehaviorType bTypeAux = new Schemas.PersonBehaviorType();
                                bTypeAux.Name = "ReachAndExitDoorOnWings";
                                bTypeAux.Target = "LeftOverwing2";
                                userPassenger.behaviorsToAdd.Add(bTypeAux);
                                bTypeAux = new Schemas.PersonBehaviorType();
                                bTypeAux.Name = "ReachAndForceOpenDoorOnWings";
                                bTypeAux.Target = "RightOverwing2";
                                userPassenger.behaviorsToAdd.Add(bTypeAux);
                            }
                            if (userYAxisRotation >= 210f && userYAxisRotation <= 330f)
                            {
                                Schemas.PersonBehaviorType bTypeAux = new Schemas.PersonBehaviorType();
                                bTypeAux.Name = "ReachAndExitDoorOnWings";
                                bTypeAux.Target = "LeftOverwing2";
                                userPassenger.behaviorsToAdd.Add(bTypeAux);
                            }
                            if (userYAxisRotation >= 30f && userYAxisRotation <= 150f)
                            {
                                Schemas.PersonBehaviorType bTypeAux = new Schemas.PersonBehaviorType();
                                bTypeAux.Name = "ReachAndForceOpenDoorOnWings";
                                bTypeAux.Target = "RightOverwing2";
                                userPassenger.behaviorsToAdd.Add(bTypeAux);
                            }
                        }
                        else
                        {
                            // Leaving the band empties behaviorsToAdd, so the offered door actions
                            // disappear.
                            userPassenger.behaviorsToAdd.Clear();
                        }

                        // Going past z 5.9 ends the game with BurstOnAisle. Because z is then
                        // above 5, the rewind puts the user at LeftOverwing1's AislePlace.
                        if (userPassenger.transform.position.z > 5.9f)
                        {
                            stoppedTime = 0f;
                            smokeTimer = 0f;
                            goingTowardsBackTimer = 0f;
                            noStopAdviceTriggered = false;
                            gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnAisle);
                        }
                        // Going below z −5.5 ends the game with LongInsideSmoke; the rewind moves
                        // the user to AisleRespawnPlace and the clock to 65 s.
                        if (userPassenger.transform.position.z < -5.5f)
                        {
                            stoppedTime = 0f;
                            smokeTimer = 0f;
                            goingTowardsBackTimer = 0f;
                            noStopAdviceTriggered = false;
                            gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.LongInsideSmoke);
                        }
                        // The user is exposed only when upright, not exiting, not carrying or
                        // handling luggage, and the point 2 units above the feet is inside the
                        // smoke bounds. Seven seconds of continuous exposure ends the game with
                        // InsideSmoke, and any break resets the count.
                        if (!userPassenger.currentLeafBehavior.Name.Contains("Bend") && !userPassenger.currentLeafBehavior.Name.Contains("Exit") && !userPassenger.isBentDown && !userPassenger.hasLuggage && !userPassenger.currentLeafBehavior.Name.Contains("Luggage") && smokeBounds.Contains(new Vector3(userPassenger.transform.position.x, userPassenger.transform.position.y + 2f, userPassenger.transform.position.z)))
                        {
                            smokeTimer += Time.deltaTime;
                            if (smokeTimer > 7f)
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
                        // Moving, carrying luggage, bending or exiting counts as progress.
                        // Otherwise an aisle stall builds: advice after 10 s, and BurstOnAisle
                        // after 20 s with one second rewound.
                        if (evacGameUserControls.currentSpeed != 0 || userPassenger.hasLuggage || userPassenger.currentLeafBehavior.Name.Contains("Bend") || userPassenger.currentLeafBehavior.Name.Contains("Exit"))
                        {
                            stoppedTime = 0f;
                            noStopAdviceTriggered = false;
                        }
                        else
                        {
                            stoppedTime += Time.deltaTime;
                            if (stoppedTime > 20f)
                            {
                                stoppedTime = 0f;
                                smokeTimer = 0f;
                                goingTowardsBackTimer = 0f;
                                noStopAdviceTriggered = false;
                                gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnAisle);
                            }
                            else if (stoppedTime > 10f && !noStopAdviceTriggered)
                            {
                                noStopAdviceTriggered = true;
                                AudioSource advice = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
                                advice.loop = false;
                                advice.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/GPStop");
                                advice.volume = 1;
                                advice.Play();
                                if (useSubtitles && SubtitleManager.subtitleManagerInstance)
                                {
									if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
									{
										SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non fermarti! Vai verso l'uscita utilizzabile più vicina!");
									}
									else
									{
										SubtitleManager.subtitleManagerInstance.StartNewSubtitle("别停! 去最近的可用出口!");
									}
                                }
                                // Logged as a non-fatal WastedTimeOnAisle event at the user's
                                // position.
                                EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(System.DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.WastedTimeOnAisle));
                            }
                        }
                    }
                }
                else
                {
                    if (!postExitEventsTriggered)
                    {
                        // One-time setup once the user has an exit: lodBias 10 (5 on Low) and
                        // noAnimDistance 70, so the outside scene draws and animates at range.
                        SimulationManager.simulationManagerInstance.noAnimDistance = 70;
                        QualitySettings.lodBias = 10f;
                        if (PlayerPrefs.GetString("MobileQuality", string.Empty) == "Low")
                        {
                            QualitySettings.lodBias = 5f;
                        }
                        // Cabin audio children farther than 5 units on the floor from the user's
                        // controls are destroyed; nearer ones are kept.
                        for (int i = 0; i < insideAudioSourcesParents.Length; i++)
                        {
                            if (insideAudioSourcesParents[i])
                            {
                                for (int j = 0; j < insideAudioSourcesParents[i].childCount; j++)
                                {
                                    Transform aux = insideAudioSourcesParents[i].GetChild(j);
                                    if (aux)
                                    {
                                        if (Utils.FloorDistance(aux.position, evacGameUserControls.transform.position) > 5f)
                                        {
                                            Destroy(aux.gameObject);
                                        }
                                    }
                                }
                            }
                        }
                        // Dead passengers, and those in an IdleKO behavior, are set to a dead Idle
                        // with LOD group and Animator disabled, which leaves them frozen in place.
                        for (int i = 0; i < passengers.Length; i++)
                        {
                            if (passengers[i].currentLeafBehavior.HealthCondition == Schemas.HealthConditionType.Dead)
                            {
                                Schemas.PersonBehaviorType bTypeAux = new Schemas.PersonBehaviorType();
                                bTypeAux.Name = "Idle";
                                bTypeAux.HealthCondition = Schemas.HealthConditionType.Dead;
                                passengers[i].SetTrackBehavior(bTypeAux);
                                Utils.DisableLODGroup(passengers[i].GetComponent<LODGroup>());
                                passengers[i].GetComponent<LODGroup>().enabled = false;
                                passengers[i].GetComponent<Animator>().enabled = false;
                            }
                            else
                            {
                                if (passengers[i].currentLeafBehavior.Name.Contains("IdleKO"))
                                {
                                    Schemas.PersonBehaviorType bTypeAux = new Schemas.PersonBehaviorType();
                                    bTypeAux.Name = "Idle";
                                    bTypeAux.HealthCondition = Schemas.HealthConditionType.Dead;
                                    passengers[i].SetTrackBehavior(bTypeAux);
                                    Utils.DisableLODGroup(passengers[i].GetComponent<LODGroup>());
                                    passengers[i].GetComponent<LODGroup>().enabled = false;
                                    passengers[i].GetComponent<Animator>().enabled = false;
                                }
                            }
                        }
                        // The loop runs 8..27 but handles only i = 8 (zero-padded "A320_Seats_08")
                        // and 13..27 (for example "A320_Seats_13"); 9 to 12 are skipped. Each
                        // named seat must exist under both Left and Right, because the Find
                        // results are used directly.
                        Transform leftSideSeatsParent = GameObject.Find("Left").GetComponent<Transform>();
                        Transform rightSideSeatsParent = GameObject.Find("Right").GetComponent<Transform>();
                        for (int i = 8; i < 28; i++)
                        {
                            if (i < 9)
                            {
                                Utils.DisableLODGroup(leftSideSeatsParent.Find("A320_Seats_0" + i).GetComponent<LODGroup>());
                                leftSideSeatsParent.Find("A320_Seats_0" + i).GetComponent<LODGroup>().enabled = false;
                                Utils.DisableLODGroup(rightSideSeatsParent.Find("A320_Seats_0" + i).GetComponent<LODGroup>());
                                rightSideSeatsParent.Find("A320_Seats_0" + i).GetComponent<LODGroup>().enabled = false;
                            }
                            else
                            {
                                if (i > 12)
                                {
                                    Utils.DisableLODGroup(leftSideSeatsParent.Find("A320_Seats_" + i).GetComponent<LODGroup>());
                                    leftSideSeatsParent.Find("A320_Seats_" + i).GetComponent<LODGroup>().enabled = false;
                                    Utils.DisableLODGroup(rightSideSeatsParent.Find("A320_Seats_" + i).GetComponent<LODGroup>());
                                    rightSideSeatsParent.Find("A320_Seats_" + i).GetComponent<LODGroup>().enabled = false;
                                }
                            }
                        }
                        // Masks whose name contains "NoDisable" keep their LOD group.
                        foreach (OxygenMask oxygenMaskAux in oxygenMaskList)
                        {
                            if (!oxygenMaskAux.name.Contains("NoDisable"))
                            {
                                Utils.DisableLODGroup(oxygenMaskAux.GetComponent<LODGroup>());
                                oxygenMaskAux.GetComponent<LODGroup>().enabled = false;
                            }
                        }
                        postExitEventsTriggered = true;
                    }

                    // This flag is set from the user's behavior name and is not cleared by
                    // BackInTime, so it stays set for the rest of the level.
                    if (userPassenger.currentLeafBehavior.Name.Contains("Jump"))
                    {
                        jumpedFromSlide = true;
                    }
                    // Before the jump, standing in a wing collider counts as a fall
                    // (FallFromWings). After it, unsafeAreaColliders apply (HurtInUnsafeArea).
                    // Both rewinds move the user to a respawn point.
                    if (!jumpedFromSlide)
                    {
                        for(int k = 0; k < wingColliders.Length; k++){
                            if(wingColliders[k].userIsIn){
                                unsafeAreaTime = 0f;
                                gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.FallFromWings);
                            }
                        }
                    }
                    else
                    {
                        for (int k = 0; k < unsafeAreaColliders.Length; k++)
                        {
                            if (unsafeAreaColliders[k].userIsIn)
                            {
                                unsafeAreaTime = 0f;
                                gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.HurtInUnsafeArea);
                            }
                        }
                    }
                    // More than 40 s of accumulated Idle time ends the game with HurtInUnsafeArea;
                    // the total resets only when that fires.
                    if (userPassenger.currentLeafBehavior.Name.Contains("Idle"))
                    {
                        unsafeAreaTime += Time.deltaTime;
                        if (unsafeAreaTime > 40f)
                        {
                            unsafeAreaTime = 0;
                            gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.HurtInUnsafeArea);
                        }
                    }
                }
            }
        }
    }

    public override void BackInTime(EvacGameErrorManager.FatalErrorCause gameOverCause)
    {
        // The base rewind runs first; each case then sets currentTime, measured against the
        // timeline: masks at 23 s, mask check at 33 s, belt check at 44 s, crash at 56 s.
        base.BackInTime(gameOverCause);
        switch (gameOverCause)
        {
		case EvacGameErrorManager.FatalErrorCause.NoOxygenMask:
			// 24 s is just after the masks drop and before the 33 s mask check.
			currentTime = initialTime.AddSeconds(24);
			break;
		case EvacGameErrorManager.FatalErrorCause.NoBrace:
			// Clearing the crash flag and the Crashed bools lets the crash replay when the clock
			// passes 56 s after this rewind to 48 s.
			a320CrashTriggered = false;
			GameObject.Find("Sez_A").GetComponent<Animator>().SetBool("Crashed", false);
			GameObject.Find("Engine_L").GetComponent<Animator>().SetBool("Crashed", false);
			GameObject.Find("Engine_R").GetComponent<Animator>().SetBool("Crashed", false);
			currentTime = initialTime.AddSeconds(48);
			break;
		case EvacGameErrorManager.FatalErrorCause.NoSeatBelt:
			// 40 s is four seconds before the belt check window opens.
			currentTime = initialTime.AddSeconds(40);
			break;
        case EvacGameErrorManager.FatalErrorCause.BurstOnAisle:
			// A user who ended past z 5 is placed at LeftOverwing1's AislePlace. In both branches
			// one second is taken off the clock.
			if (userPassenger.myTransform.position.z > 5f) {
				userPassenger.myTransform.position = GameObject.Find("LeftOverwing1").transform.Find("AislePlace").position;
				currentTime = currentTime.Subtract(new System.TimeSpan(0, 0, 1));
			} else {
				currentTime = currentTime.Subtract(new System.TimeSpan(0, 0, 1));
			}
			break;
        case EvacGameErrorManager.FatalErrorCause.LongInsideSmoke:
            // 65 s is after impact, so the aisle rules apply again from AisleRespawnPlace.
            userPassenger.myTransform.position = GameObject.Find("AisleRespawnPlace").transform.position;
            currentTime = initialTime.AddSeconds(65);
            break;
        case EvacGameErrorManager.FatalErrorCause.BurstOnSeats:
            currentTime = currentTime.Subtract(new System.TimeSpan(0, 0, 1));
            break;
        case EvacGameErrorManager.FatalErrorCause.FireDoor:
            currentTime = currentTime.Subtract(new System.TimeSpan(0, 0, 1));
            // Besides the one-second rewind, AfterFireDoor takes the user out of the seat and into
            // the aisle.
            StartCoroutine(AfterFireDoor());
            break;
        case EvacGameErrorManager.FatalErrorCause.KeepLuggage:
            currentTime = initialTime.AddSeconds(65);
            break;
        case EvacGameErrorManager.FatalErrorCause.HurtInUnsafeArea:
            // The respawn point depends on the jump: ExternalRespawnPlace after it,
            // WingRespawnPlace before it. Position and rotation are both copied.
            if (jumpedFromSlide)
            {
                userPassenger.myTransform.position = GameObject.Find("ExternalRespawnPlace").GetComponent<Transform>().position;
                userPassenger.myTransform.rotation = GameObject.Find("ExternalRespawnPlace").GetComponent<Transform>().rotation;
            }
            else
            {
                userPassenger.myTransform.position = GameObject.Find("WingRespawnPlace").GetComponent<Transform>().position;
                userPassenger.myTransform.rotation = GameObject.Find("WingRespawnPlace").GetComponent<Transform>().rotation;
            }
            currentTime = currentTime;
            break;
        case EvacGameErrorManager.FatalErrorCause.FallFromWings:
            userPassenger.myTransform.position = GameObject.Find("WingRespawnPlace").GetComponent<Transform>().position;
            userPassenger.myTransform.rotation = GameObject.Find("WingRespawnPlace").GetComponent<Transform>().rotation;
            currentTime = currentTime;
            
            break;
        default:
            currentTime = currentTime;
            break;
        }
    }

    /// <summary>
    /// Clears OnSeatBlock, unassigns the seat after 0.5 s, and sets Idle after another 0.5 s. After
    /// a further 0.5 s it places the user at RightOverwing2's AislePlace with its rotation, so the
    /// user stands beside that door about 1.5 s after the rewind.
    /// </summary>
    IEnumerator AfterFireDoor(){
        userPassenger.GetComponent<Animator>().SetBool("OnSeatBlock", false);
        yield return new WaitForSeconds(0.5f); 
        userPassenger.AssignSeat(null);
        yield return new WaitForSeconds(0.5f); 
        Schemas.PersonBehaviorType tempBehaviorType = new Schemas.PersonBehaviorType();
        tempBehaviorType.Name = "Idle";
        userPassenger.SetUserSelectedBehavior(tempBehaviorType);
        yield return new WaitForSeconds(0.5f); 
        Transform auxPosition = GameObject.Find("RightOverwing2").transform.Find("AislePlace");
        userPassenger.myTransform.position = auxPosition.position;
        userPassenger.myTransform.rotation = auxPosition.rotation;
    }

    #endregion

}
