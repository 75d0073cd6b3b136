/*
 * Runs one evacuation level on top of SimulationManagerForEvacGame. Start caches scene objects,
 * hides the damaged engines and launches a fade-in coroutine. Update then steps the run through
 * timed phases, measured in clock seconds since initialTime. Before impact it checks the seatbelt
 * and bracing. After impact it swaps in damaged props and, while chosenExit is empty, coaches the
 * user with audio, subtitles and crew animations while idle, luggage, smoke and fire timers can
 * end the run through gameOverManager.GameOver; once an exit is chosen it handles the hazards
 * outside. BackInTime rewinds currentTime or moves the user depending on the fatal cause, and
 * several shared timers are zeroed before each game over so no partial count carries past it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;
using Schemas;

/// <summary>
/// Extension of the SimulationManagerForEvacGame class, which offers the logic for Evac Game profiles
/// </summary>
public class SMFor777OverrunEG5 : SimulationManagerForEvacGame
{
    /// <summary>
    /// Becomes true after 20 clock seconds, when the user GUI is switched on, so that switch
    /// happens a single time.
    /// </summary>
    private bool initialAdviceTriggered;
    private bool nearbyPassengerExitTriggered;
    private bool openedWrongExitTriggered;
    /// <summary>
    /// Set in Start to the last passenger whose name contains "nearby"; Update uses its lookAtUser
    /// flag as the played marker for the life-vest warning.
    /// </summary>
    private Passenger nearbyPassenger;
    /// <summary>
    /// Set in Start to the last passenger whose name contains "redirect", which gets a 3D
    /// AudioSource and a TalkingHumanPassenger there; Update does not read it.
    /// </summary>
    private Passenger redirectPassenger;
    /// <summary>
    /// True once the drop-luggage line has played. It stays true after the luggage is dropped, so
    /// the line is not repeated, and is cleared only when holding luggage ends the run.
    /// </summary>
    private bool luggageAdviceTriggered;
    private bool waterActivationTriggered;
    /// <summary>
    /// Latches the first time CallToHeadCollider reports the user, so the crew call at that point
    /// is given once.
    /// </summary>
    private bool callToHeadTriggered;
    /// <summary>
    /// Guards the instruction given on reaching doors 3. Entering a door-3-to-2 corridor collider
    /// clears it, so coming back to doors 3 repeats the instruction.
    /// </summary>
    private bool userAtFrontDoorsTriggered;
    /// <summary>
    /// Makes the one-time work after leaving the aircraft (quality, audio, frozen bodies, seat
    /// LODs, blocker) run only on the first outside frame.
    /// </summary>
    private bool postExitEventsTriggered;
    /// <summary>
    /// Real seconds the user has kept luggage since the drop-luggage advice; more than 7 is fatal.
    /// </summary>
    private float luggageTimer;
    private float lifeVestTimer;
    /// <summary>
    /// Real seconds spent in a door-3-to-2 corridor collider. Zero means the user has not been seen
    /// there since the last reset, which is how the first corridor frame is recognised.
    /// </summary>
    private float goingTowardsFrontTimer;
    /// <summary>
    /// Real seconds without progress, shared by the seated check (advice after 15, fatal after 25)
    /// and the aisle check (advice after 10, fatal after 20).
    /// </summary>
    private float stoppedTime;
    /// <summary>
    /// Limits the don't-stop line to one play per idle stretch; it is cleared whenever stoppedTime
    /// is reset.
    /// </summary>
    private bool noStopAdviceTriggered;
    private bool raftAdviceTriggered;
    /// <summary>
    /// Found in Start; its wasTriggeredByUser flag starts the crew call toward the exit doors.
    /// </summary>
    private CallToHeadCollider myCallToHeadCollider;
    /// <summary>
    /// Left and right corridor colliders between doors 3 and 2. While the user is inside either
    /// one, the five-second corridor timer runs.
    /// </summary>
    private RedirectCollider door3to2LCollider;
    private RedirectCollider door3to2RCollider;
    /// <summary>
    /// Upper bound on the clock: Update clamps currentTime to it every frame. No shown code ever
    /// lowers it. The doors 4 and seat-leaving branches only raise it to later fixed times, and
    /// doors 3 lifts it into a later year, which BackInTime detects through the Year property.
    /// </summary>
    private DateTime currentMaxTime;
    /// <summary>
    /// Real seconds of continuous smoke exposure while the user stands upright; more than 7 is
    /// fatal, and any break resets it.
    /// </summary>
    private float smokeTimer;
    private GameObject detailedTerrain;
    /// <summary>
    /// Makes the post-impact scene changes in Update happen on one frame only.
    /// </summary>
    private bool afterImpactSettingsTriggered;
    /// <summary>
    /// Damaged engine models are found in Start while still active and then hidden, because
    /// GameObject.Find cannot return inactive objects. Update shows them after impact through these
    /// stored references.
    /// </summary>
    private GameObject destroyedLeftEngine;
    private GameObject destroyedRightEngine;
    /// <summary>
    /// Real seconds spent in an Idle behavior outside the aircraft. Leaving Idle does not clear it,
    /// so idle stretches add up until the total passes 40 and ends the run.
    /// </summary>
    private float unsafeAreaTime;
    /// <summary>
    /// Colliders of the first smoke and first fire source, fetched lazily in Update; only their
    /// world bounds are used as the areas where smoke and fire reach people.
    /// </summary>
    private Collider smokeCollider;
    private Collider fireCollider;
    /// <summary>
    /// Cabin smoke and fire effects, indexed by the number in the object name minus one; a slot
    /// whose object is missing stays null.
    /// </summary>
    private Smoke[] cabinSmoke;
    private Fire[] cabinFire;
    /// <summary>
    /// Latches true the first time the user's behavior name contains Jump outside. It switches off
    /// the wing-collider check and changes where BackInTime respawns the user.
    /// </summary>
    private bool jumpedFromSlide;
    /// <summary>
    /// Set in the inspector. Being inside any of these outside the aircraft before a slide jump
    /// ends the run.
    /// </summary>
    public RedirectCollider[] wingColliders;
    /// <summary>
    /// Parents of in-cabin audio sources; on the first outside frame, children farther than 5 units
    /// from the user are destroyed.
    /// </summary>
    public Transform[] insideAudioSourcesParents;

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// This function initializes various assets for the simulation of an E5 rejected take off
    /// </summary>
    protected override void Start()
    {
        base.Start();
        EvacGameLogger.loggerInstance.levelName = "RunwayOverrun";
        EvacGameLogger.loggerInstance.levelNum = 1;
        // Passengers whose names contain "nearby" or "redirect" become speaking characters. Each
        // gets a fully 3D AudioSource (spatialBlend 1) that attenuates between 2 and 15 units with
        // a 90 degree spread, plus a TalkingHumanPassenger. With several matches, the field keeps
        // the last one.
        for (int i = 0; i < passengers.Length; ++i)
        {
            if (passengers[i].name.Contains("nearby"))
            {
                nearbyPassenger = passengers[i];
                AudioSource myAudioSource = nearbyPassenger.gameObject.AddComponent<AudioSource>();
                myAudioSource.spatialBlend = 1;
                myAudioSource.maxDistance = 15f;
                myAudioSource.spread = 90f;
                myAudioSource.minDistance = 2f;
                nearbyPassenger.gameObject.AddComponent<TalkingHumanPassenger>();
            }
            if (passengers[i].name.Contains("redirect"))
            {
                redirectPassenger = passengers[i];
                AudioSource myAudioSource = redirectPassenger.gameObject.AddComponent<AudioSource>();
                myAudioSource.spatialBlend = 1;
                myAudioSource.maxDistance = 15f;
                myAudioSource.spread = 90f;
                myAudioSource.minDistance = 2f;
                redirectPassenger.gameObject.AddComponent<TalkingHumanPassenger>();
            }
        }
        // These lookups go by exact object name, and GameObject.Find only sees active objects, so
        // each of these objects must be active when Start runs.
        myCallToHeadCollider = FindObjectOfType<CallToHeadCollider>();
        door3to2LCollider = GameObject.Find("Door3To2LCollider").GetComponent<RedirectCollider>();
        door3to2RCollider = GameObject.Find("Door3To2RCollider").GetComponent<RedirectCollider>();
        destroyedLeftEngine = GameObject.Find("AfterImpact_Engine_L");
        destroyedRightEngine = GameObject.Find("AfterImpact_Engine_R");
        // Hidden until impact; Update re-enables them through the stored references.
        destroyedLeftEngine.SetActive(false);
        destroyedRightEngine.SetActive(false);
        // The timers and latches start at zero or false, so every run begins in the pre-impact
        // state.
        stoppedTime = 0f;
        goingTowardsFrontTimer = 0f;
        smokeTimer = 0;
        unsafeAreaTime = 0;
        // Initial ceiling for the clock. Update raises it as the user leaves the seat or reaches
        // doors.
        currentMaxTime = new DateTime(2009,1, 15, 15, 30, 39);
        initialAdviceTriggered = false;
        afterImpactSettingsTriggered = false;
        postExitEventsTriggered = false;
        jumpedFromSlide = false;
        // The array sizes match the name suffixes searched below: CabinFire1 to 16 and CabinSmoke1
        // to 12. Suffix n lands at index n-1, so CabinFire2 is slot 1. The pairing cleanup after
        // exit depends on this ordering.
        cabinFire = new Fire[16];
        cabinSmoke = new Smoke[12];
        for(int i = 1; i <= 16; ++i)
        {
            // Find runs twice per name: once to test whether the object exists and once to fetch
            // its component. An absent object leaves its slot null.
            if (GameObject.Find("CabinFire" + i))
            {
                cabinFire[i-1] = GameObject.Find("CabinFire" + i).GetComponent<Fire>();
            }
        }
        for (int i = 1; i <= 12; ++i)
        {
            if (GameObject.Find("CabinSmoke" + i))
            {
                cabinSmoke[i-1] = GameObject.Find("CabinSmoke" + i).GetComponent<Smoke>();;
            }
        }
        // The fade runs as a coroutine, so Start returns without waiting for it.
        StartCoroutine(FadeIn());
    }

    /// <summary>
    /// This function fades in the scene and then raises the graphic detail and the animation distance.
    /// </summary>
    /// <returns></returns>
    IEnumerator FadeIn()
    {
        // A lodBias of 0 makes renderers use their lowest-detail LOD levels while the screen is
        // still dark.
        QualitySettings.lodBias = 0f;
        // WaitForSeconds uses scaled time, so both pauses follow Time.timeScale.
        yield return new WaitForSeconds(1.5f);
        FadeInOut.instance.FadeIn(3f);
        yield return new WaitForSeconds(0.5f);
        // Half a second after the fade starts, lodBias rises to 0.5 and noAnimDistance is set to
        // 4.
        QualitySettings.lodBias = 0.5f;
        SimulationManager.simulationManagerInstance.noAnimDistance = 4;
    }

    /// <summary>
    /// Gets called every frame. Manages the simulation clock and its maximum time, the scene events after the impact,
    /// the instructions given to the user and the fatal errors when the user takes too long or makes a mistake.
    /// </summary>
    protected override void Update()
    {
        // The base update runs before this level's rules, and everything below works on the
        // currentTime it leaves.
        base.Update();
        //Manage the current maximum time the user can take to exit
        if (userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.Doors3))
        {
            // Reaching doors 3 lifts the ceiling into a later year, far past every other ceiling.
            // No branch lowers it again, so from then on the clock is never held back.
            currentMaxTime = new DateTime(2010, 1, 1, 0, 0, 0);
        }
        else if (userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.Doors4))
        {
            // At doors 4 the ceiling is raised to a fixed later time, but only if the current
            // ceiling is earlier.
            if (currentMaxTime.Subtract(new DateTime(2009,1,15,15,31,35)).TotalSeconds < 0)
            {
                currentMaxTime = new DateTime(2009,1, 15, 15, 31, 35);
            }
        } 
        else if (userPassenger.currentSeat == null)
        {
            // Once the user has no seat, the ceiling becomes two seconds after the starting
            // ceiling, again only if that is later than the current value.
            if (currentMaxTime.Subtract(new DateTime(2009,1,15,15,30,41)).TotalSeconds < 0)
            {
                currentMaxTime = new DateTime(2009,1,15,15,30,41);
            }
        }
        //Modify the current time being displayed to the user if beyond the max allowed time
        if (currentTime.Subtract(currentMaxTime).TotalSeconds > 0)
        {
            // A clock that has run past the ceiling is held there. Time therefore stalls at each
            // ceiling until the user reaches the next area that raises it.
            currentTime = currentMaxTime;
        }

        // Nothing below runs while the clock speed is zero or less, so a stopped clock also pauses
        // every scripted check and timer.
        if (simulationClockSpeed > 0)
        {
            //Modify slowly the clock speed at certain times of the simulation
            if (currentTime.Subtract(initialTime).TotalSeconds > 50 && currentTime.Subtract(initialTime).TotalSeconds < 75) //Clock seconds
            {
                // Between 50 and 75 clock seconds, the speed climbs by half the frame time each
                // frame while it is below 1.8. At 60 fps that is about 0.0083 per frame, so going
                // from 1 to 1.8 takes about 1.6 real seconds; the last step can overshoot 1.8
                // slightly.
                if(simulationClockSpeed < 1.8f)
                {
                    simulationClockSpeed += (Time.deltaTime/2);
                }
            }
            else if (simulationClockSpeed > 1f)
            {
                // Outside that window, the speed falls back at the same rate, and Mathf.Max stops
                // it at exactly 1. Speeds at or below 1 are left alone.
                simulationClockSpeed = Mathf.Max(simulationClockSpeed - (Time.deltaTime / 2), 1f);
            }

            // Initial instruction that triggers the earliest
            if (initialAdviceTriggered == false)
            {
                // The GUI appears once, after 20 clock seconds.
                if (currentTime.Subtract(initialTime).TotalSeconds > 20) //Clock seconds
                {
                    initialAdviceTriggered = true;
                    evacGameUserControls.showGUI = true;
                }
            }

            //Player takes too much time before fastening the seatbelt
            if (currentTime.Subtract(initialTime).TotalSeconds > 45) //Clock seconds
            {
                // Between 45 and 60 clock seconds, an unfastened seatbelt ends the run, checked on
                // every frame. BackInTime returns this cause to second 34, which gives 11 clock
                // seconds before the check starts again.
                if (currentTime.Subtract(initialTime).TotalSeconds < 60) //Clock seconds
                {
                    if (userPassenger.hasSeatBeltFastened == false)
                    {
                        gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.NoSeatBelt);
                    }
                }
            }

            //Player doesn't brace in time
            if (currentTime.Subtract(initialTime).TotalSeconds > 92) //Clock seconds
            {
                // Between 92 and 102 clock seconds the camera shakes every frame: 0.2 when
                // isNonFearful is set, 0.7 otherwise. BackInTime returns NoBrace to second 78, 14
                // seconds before this window opens.
                if (currentTime.Subtract(initialTime).TotalSeconds < 102) //Clock seconds
                {
                    ShakeCamera.instance.Intensity = isNonFearful ? 0.2f : 0.7f;
                    // Both bracing and a fastened belt are required. Losing either on any frame of
                    // the window ends the run.
                    if (!userPassenger.isBracing || !userPassenger.hasSeatBeltFastened)
                    {
                        //Fatal - Did not brace in time
                        gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.NoBrace);
                    }
                }
            }

            //Post Impact
            if (currentTime.Subtract(initialTime).TotalSeconds > 103) //Clock seconds
            {
                // After 103 clock seconds the run is post-impact. This block runs on a single
                // frame and switches on the damaged-aircraft state.
                if (!afterImpactSettingsTriggered)
                {
                    // Hurt animations are switched on globally only when isNonFearful is false.
                    if (!isNonFearful)
                    {
                        //Enable hurt animations
                        PassengerPersonalizationManager.globalEnableHurt = true;
                    }
                    //Decrease the graphic quality
                    QualitySettings.lodBias = 1.5f;
                    // When the stored MobileQuality preference is Low, lodBias becomes 0.75
                    // instead of 1.5, so lower-detail LODs take over at shorter distances.
                    if (PlayerPrefs.GetString("MobileQuality", string.Empty) == "Low")
                    {
                        //Lower for low quality mode
                        QualitySettings.lodBias = 0.75f;
                    }
                    SimulationManager.simulationManagerInstance.noAnimDistance = 12;

                    //Change some of the objects in the destroyed side of the aircraft
                    GameObject.Find("NoseGear").SetActive(false);
                    // The intact gear and engines are hidden, and the damaged engines cached in
                    // Start are shown in their place.
                    GameObject.Find("Wheels").SetActive(false);
                    GameObject.Find("RearGear_L").SetActive(false);
                    GameObject.Find("RearGear_R").SetActive(false);
                    GameObject.Find("Engine_L").SetActive(false);
                    GameObject.Find("Engine_R").SetActive(false);
                    destroyedLeftEngine.SetActive(true);
                    destroyedRightEngine.SetActive(true);

                    //Extend the view distance of all cameras
                    foreach (Camera item in FindObjectsOfType<Camera>())
                    {
                        // Only cameras active at this moment are found. Each one gets a far clip
                        // plane of 10000.
                        item.farClipPlane = 10000;
                    }
                    // Ends the shake set during the brace window.
                    ShakeCamera.instance.Intensity = 0f;
                    GameObject.Find("B777_Lights").GetComponent<EmergencyLightManager>().On();
                    afterImpactSettingsTriggered = true;
                }

                // An empty chosenExit means the user is still inside the aircraft; the else branch
                // at the end handles everything after an exit is chosen.
                if (userPassenger.chosenExit.Equals(string.Empty))
                {
                    //User is in seat, inside the aircraft
                    if (userPassenger.GetCurrentSeat() != null && userPassenger.GetCurrentSeat().row != 0)
                    {
                        //Get a nearby passenger to warn about taking the life vest
                        if (userPassenger.currentLeafBehavior.Name.Contains("LifeVest"))
                        {
                            // While the user is in a LifeVest behavior, the nearby passenger warns
                            // once, with lookAtUser serving as the played flag. The flag is
                            // cleared as soon as the behavior ends, so starting the vest again
                            // replays the warning and logs another non-fatal error.
                            if (!nearbyPassenger.lookAtUser)
                            {
                                // The clip is loaded from Resources, under the current language
                                // folder, every time the warning fires.
                                AudioSource audioSource = nearbyPassenger.GetComponent<AudioSource>();
                                audioSource.loop = false;
                                audioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/Shared/" + currentLanguage + "/NP_NoTakeLV");
                                audioSource.volume = 1;
                                audioSource.Play();
                                // The subtitle is in Italian when that is the subtitle language
                                // and in Chinese for any other language; the same rule applies to
                                // every subtitle below.
                                if (useSubtitles && SubtitleManager.subtitleManagerInstance)
                                {
                                    if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
                                        SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non perdere tempo con il giubbotto di salvataggio!\\nNon siamo sull'acqua!");
                                    else
                                        SubtitleManager.subtitleManagerInstance.StartNewSubtitle("别浪费时间在救生衣上了! 我们没在水上!");
                                }
                                // The log entry records wall-clock time from DateTime.Now and the
                                // user's position, not the simulation clock.
                                EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.LifeVestNoWater));
                                nearbyPassenger.lookAtUser = true;
                            }
                        }
                        else
                        {
                            nearbyPassenger.lookAtUser = false;
                        }

                        //If the user is stepping on the aisle, just reset the stop timer
                        if (userPassenger.currentLeafBehavior.Name.Contains("StepOnAisle") || currentTime.Subtract(initialTime).TotalSeconds <= 108)
                        {
                            // Stepping onto the aisle resets the idle count, and so does any
                            // moment up to 108 clock seconds. The seated idle check therefore
                            // starts 5 clock seconds after impact.
                            stoppedTime = 0f;
                            noStopAdviceTriggered = false;
                        }
                        else
                        {
                            //Check if the user is idle. If it is, then play the idle guidance that tell them to move, until they move.
                            if (!userPassenger.currentLeafBehavior.Name.Contains("StandUp")
                                && !userPassenger.currentLeafBehavior.Name.Contains("UnfastenSeatBelt")
                                && !userPassenger.currentLeafBehavior.Name.Contains("Unbrace"))
                            {
                                // StandUp, UnfastenSeatBelt and Unbrace pause the count without
                                // resetting it; any other seated behavior adds real frame time.
                                // For example, sitting still from second 108 onward brings the
                                // advice after 15 real seconds and the game over after 25.
                                stoppedTime += Time.deltaTime;
                            }
                            // The count and advice flag are cleared before GameOver, so the check
                            // starts fresh after BackInTime rewinds BurstOnSeats by one second.
                            if (stoppedTime > 25f)
                            {
                                //Stopped too long in the seat
                                stoppedTime = 0f;
                                noStopAdviceTriggered = false;
                                gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnSeats);
                            }
                            else
                            {
                                if (stoppedTime > 15f && !noStopAdviceTriggered)
                                {
                                    //Tell the user not to stop after some seconds without moving.
                                    noStopAdviceTriggered = true;
                                    // The advice plays on the shared 2D event source and replaces
                                    // whatever clip it held.
                                    AudioSource audioSource = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
                                    audioSource.loop = false;
                                    audioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/GPStop");
                                    audioSource.volume = 1;
                                    audioSource.Play();
                                    if (useSubtitles && SubtitleManager.subtitleManagerInstance)
                                    {
                                        if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
                                            SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non fermarti! Vai verso l'uscita utilizzabile più vicina!");
                                        else
                                            SubtitleManager.subtitleManagerInstance.StartNewSubtitle("别停! 去最近的可用出口!");
                                    }
                                    EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.WastedTimeOnSeat));
                                }
                            }
                        }
                    }
                    else  //User is on aisle, inside the aircraft
                    {
                        //User has luggage, play the audio that tells them to drop it
                        if (userPassenger.hasLuggage && !luggageAdviceTriggered)
                        {
                            // This branch covers the aisle, a seat in row 0, or no seat. Carrying
                            // luggage here triggers the drop-luggage line and one logged non-fatal
                            // error, and luggageTimer restarts from zero.
                            luggageAdviceTriggered = true;
                            AudioSource audioSource = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
                            audioSource.loop = false;
                            audioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/GP7");
                            audioSource.volume = 1;
                            audioSource.Play();
                            if (useSubtitles && SubtitleManager.subtitleManagerInstance)
                            {
                                if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
                                    SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Lascia il bagaglio! Ci rallenti tutti!");
                                else
                                    SubtitleManager.subtitleManagerInstance.StartNewSubtitle("别管你的行李! 你这是在拖累所有人!");
                            }
                            luggageTimer = 0f;
                            EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.TakenLuggage));
                        }

                        //The user dropped the luggage after the advice
                        if (luggageAdviceTriggered && !userPassenger.hasLuggage)
                        {
                            // Dropping the luggage clears the loop flag on the shared source and
                            // resets the timer. luggageAdviceTriggered stays set, so the line is
                            // not repeated.
                            GameObject.Find("2DSoundEvent").GetComponent<AudioSource>().loop = false;
                            luggageTimer = 0f;
                        }

                        //User is holding the luggage after the advice to drop it
                        if (luggageAdviceTriggered && userPassenger.hasLuggage)
                        {
                            // The timer uses real frame time. After more than 7 seconds of holding
                            // luggage since the advice, the run ends, and the advice flag is
                            // cleared so that a later pickup replays it.
                            luggageTimer += Time.deltaTime;
                            if (luggageTimer > 7f)
                            {
                                //User didn't drop the luggage in time, gets a fatal error
                                GameObject.Find("2DSoundEvent").GetComponent<AudioSource>().loop = false;
                                luggageAdviceTriggered = false;
                                luggageTimer = 0f;
                                // The other timers are zeroed too, so none carries a partial count
                                // past the game over.
                                stoppedTime = 0f;
                                smokeTimer = 0f;
                                gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.KeepLuggage);
                            }
                        }

                        //User at doors 4
                        if (userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.Doors4))
                        {
                            //Destroy the redirector for doors 4R
                            Destroy(GameObject.Find("RedirectCollider4R"));
                            //Play the audio of the flight attendant yelling there is fire to the user
                            for (int i = 0; i < crew.Length; i++)
                            {
                                // On every frame at doors 4, RedirectCollider4R is destroyed if it
                                // can still be found, and Flight Assistant 4R is told to play its
                                // blocked-exit line FA10 with true and to look at the user.
                                if (crew[i].name == "Flight Assistant 4R")
                                {
                                    string subtitle = string.Empty;
                                    if (useSubtitles)
                                    {
                                        if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
                                            subtitle = "L'uscita è bloccata! Sta arrivando un incendio! Andate davanti! Andate davanti!";
                                        else
                                            subtitle = "出口被封住了! 火来了! 去前面! 去前面!";
                                    }
                                    crew[i].GetComponent<BlockExitBehavior>().PlayClip("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/FA10", true, subtitle);
                                    crew[i].lookAtUser = true;
                                }
                            }
                            userPassenger.hadLuggage = true;
                        }
                        else
                        {
                            //Stop the audio of the yelling flight attendant at doors 4
                            for (int i = 0; i < crew.Length; i++)
                            {
                                // On every frame away from doors 4, Flight Assistant 4R, if it has
                                // a BlockExitBehavior, is sent an empty clip with false and stops
                                // looking at the user.
                                if (crew[i].name == "Flight Assistant 4R" && crew[i].GetComponent<BlockExitBehavior>())
                                {
                                    crew[i].GetComponent<BlockExitBehavior>().PlayClip(string.Empty, false, string.Empty);
                                    crew[i].lookAtUser = false;
                                }
                            }
                        }

                        //After some time, the fire and smoke reach the cabin
                        if (currentTime.Subtract(initialTime).TotalSeconds > 111)
                        {
                            // From 111 clock seconds on, fire and smoke spread in the cabin. The
                            // first entries of fireSources and smokeSources supply colliders that
                            // are fetched once and cached. Only their axis-aligned world bounds
                            // are tested, so a point inside the box but outside the collider's
                            // shape still counts.
                            if (fireCollider == null)
                            {
                                fireCollider = fireSources[0].GetComponent<Collider>();
                            }
                            if (smokeCollider == null)
                            {
                                smokeCollider = smokeSources[0].GetComponent<Collider>();
                            }
                            Bounds thisFireBounds = fireCollider.bounds;
                            Bounds thisSmokeBounds = smokeCollider.bounds;
                            // Every living passenger, the user included, is tested at a point 2
                            // units above its transform position. Fire is checked before smoke, so
                            // someone inside both areas is treated as in the fire.
                            for (int i = 0; i < passengers.Length; ++i)
                            {
                                if (passengers[i].currentLeafBehavior.HealthCondition != HealthConditionType.Dead)
                                {
                                    Vector3 elementPosition = passengers[i].transform.position;
                                    if (thisFireBounds.Contains(new Vector3(elementPosition.x, elementPosition.y + 2, elementPosition.z)))
                                    {
                                        // Fire reaching the user ends the run unless the user is
                                        // at doors 3; BackInTime then rewinds BurstOnAisle by 7
                                        // seconds.
                                        if (passengers[i] == userPassenger)
                                        {
                                            //The user is hit by the fire unless already at doors 3
                                            if (!userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.Doors3))
                                            {
                                                gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnAisle);
                                                stoppedTime = 0f;
                                                smokeTimer = 0f;
                                                goingTowardsFrontTimer = 0f;
                                            }
                                        }
                                        else
                                        {
                                            //Other passengers hit by the fire die
                                            PersonBehaviorType behavior = new PersonBehaviorType();
                                            // Any other passenger caught in the fire gets a dead
                                            // Idle behavior and a death clip cross-faded over one
                                            // second.
                                            behavior.Name = "Idle";
                                            behavior.HealthCondition = HealthConditionType.Dead;
                                            passengers[i].SetTrackBehavior(behavior);
                                            if (passengers[i].currentSeat != null && passengers[i].currentSeat.row != 0)
                                            {
                                                // Random.Range with int arguments returns 0 to 99.
                                                // Each of the first five seated knockout clips
                                                // therefore has a 16 percent chance and the last one
                                                // 20 percent; for example, a roll of 50 selects
                                                // IdleSeatedKO04M.
                                                int randomDeathAnim = UnityEngine.Random.Range(0, 100);
                                                if (randomDeathAnim < 16)
                                                    passengers[i].GetComponent<Animator>().CrossFade("IdleSeatedKO03", 1f);
                                                else if (randomDeathAnim < 32)
                                                    passengers[i].GetComponent<Animator>().CrossFade("IdleSeatedKO03M", 1f);
                                                else if (randomDeathAnim < 48)
                                                    passengers[i].GetComponent<Animator>().CrossFade("IdleSeatedKO04", 1f);
                                                else if (randomDeathAnim < 64)
                                                    passengers[i].GetComponent<Animator>().CrossFade("IdleSeatedKO04M", 1f);
                                                else if (randomDeathAnim < 80)
                                                    passengers[i].GetComponent<Animator>().CrossFade("IdleSeatedKO05", 1f);
                                                else
                                                    passengers[i].GetComponent<Animator>().CrossFade("IdleSeatedKO05M", 1f);
                                            }
                                            else
                                            {
                                                // A passenger with no seat, or in row 0, uses the
                                                // standing fire death clip.
                                                passengers[i].GetComponent<Animator>().CrossFade("DeathFire", 1f);
                                            }
                                        }
                                    }
                                    else if (!passengers[i].name.Contains("4To3") && passengers[i].currentLeafBehavior.Name == "MoveOnAisle" && thisSmokeBounds.Contains(new Vector3(elementPosition.x, elementPosition.y + 2, elementPosition.z)))
                                    {
                                        // A living passenger inside the smoke whose behavior is
                                        // exactly MoveOnAisle, and whose name does not contain
                                        // 4To3, switches to a bent-down exit toward its main
                                        // behavior's target.
                                        PersonBehaviorType behavior = new PersonBehaviorType();
                                        behavior.Name = "ExitPlane_BentDown";
                                        behavior.Target = passengers[i].mainBehavior.target;
                                        passengers[i].SetTrackBehavior(behavior);
                                    }
                                }
                            }

                            //Check the smoke influence on the not bent down user
                            if (!userPassenger.currentLeafBehavior.Name.Contains("Bend") && !userPassenger.currentLeafBehavior.Name.Contains("Exit") && !userPassenger.isBentDown)
                            {
                                // Only an upright user counts: a Bend or Exit behavior, or
                                // isBentDown, resets the timer. Outside doors 3, time in the smoke
                                // bounds adds real frame time, and more than 7 continuous seconds
                                // ends the run; stepping out of the smoke resets the count.
                                if (!userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.Doors3) && thisSmokeBounds.Contains(new Vector3(userPassenger.transform.position.x, userPassenger.transform.position.y + 2, userPassenger.transform.position.z)))
                                {

                                    smokeTimer += Time.deltaTime;
                                    if (smokeTimer > 7)
                                    {
                                        //Too much smoke below the eyes height.
                                        gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.InsideSmoke);
                                        // InsideSmoke has no case in BackInTime, so the clock is
                                        // not rewound for it; only these timers restart.
                                        stoppedTime = 0f;
                                        smokeTimer = 0f;
                                        goingTowardsFrontTimer = 0f;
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
                        }

                        //If the user passes the call to head spawner, the flight attendants will instruct the user to go to the exit doors
                        if (myCallToHeadCollider.wasTriggeredByUser && !callToHeadTriggered)
                        {
                            // Fires once, when the call-to-head collider reports the user. Flight
                            // Assistant 3L plays GoLeft, and 3R plays the come-here line FA11 with
                            // a three-times repeated subtitle, looks at the user and plays
                            // GoRight.
                            callToHeadTriggered = true;
                            for (int i = 0; i < crew.Length; i++)
                            {
                                if (crew[i].name == "Flight Assistant 3L")
                                {
                                    crew[i].GetComponent<Animator>().Play("CrewSpecific.GoLeft");
                                }
                                else if (crew[i].name == "Flight Assistant 3R")
                                {
                                    string subtitle = string.Empty;
                                    if (useSubtitles)
                                    {
                                        if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
                                            subtitle = "Venite qui! Utilizzate questa uscita!\\nVenite qui! Utilizzate questa uscita!\\nVenite qui! Utilizzate questa uscita!";
                                        else
                                            subtitle = "来! 从这个出口出!\\n过来! 从这个出口出!\\n过来! 从这个出口出!";
                                    }
                                    crew[i].GetComponent<EvacGameManageFlowOnExitBehavior>().PlayClip("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/FA11", subtitle);
                                    crew[i].lookAtUser = true;
                                    crew[i].GetComponent<Animator>().Play("CrewSpecific.GoRight");
                                }
                            }
                        }

                        //Manage the situation when the user is going towards the exit doors
                        if (door3to2LCollider.userIsIn || door3to2RCollider.userIsIn)
                        {
                            // Being in either corridor collider clears the doors 3 latch, so the
                            // doors 3 instruction repeats when the user comes back.
                            userAtFrontDoorsTriggered = false;
                            // A zero timer marks the first frame in the corridor: the same crew
                            // call as at the call-to-head point is issued, and the timer starts.
                            // Any frame outside the corridor zeroes the timer, so walking out and
                            // back in issues the call again. After more than 5 real seconds
                            // inside, the run ends with BurstOnAisle.
                            if (goingTowardsFrontTimer == 0)
                            {
                                //First time the user is found in the corridor. Start instructing
                                for (int i = 0; i < crew.Length; i++)
                                {
                                    if (crew[i].name == "Flight Assistant 3L")
                                    {
                                        crew[i].GetComponent<Animator>().Play("CrewSpecific.GoLeft");
                                    }
                                    else if (crew[i].name == "Flight Assistant 3R")
                                    {
                                        string subtitle = string.Empty;
                                        if (useSubtitles)
                                        {
                                            if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
                                                subtitle = "Venite qui! Utilizzate questa uscita!\\nVenite qui! Utilizzate questa uscita!\\nVenite qui! Utilizzate questa uscita!";
                                            else
                                                subtitle = "过来! 从这个出口出!\\n过来! 从这个出口出!\\n过来! 从这个出口出!";
                                        }
                                        crew[i].GetComponent<EvacGameManageFlowOnExitBehavior>().PlayClip("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/FA11", subtitle);
                                        crew[i].lookAtUser = true;
                                        crew[i].GetComponent<Animator>().Play("CrewSpecific.GoRight");
                                    }
                                }
                                goingTowardsFrontTimer += Time.deltaTime;
                            }
                            else if (goingTowardsFrontTimer > 5f)
                            {
                                //The user has stayed too long in the corridor (5 seconds), so the fire arrives to burst on aisle
                                for (int i = 0; i < crew.Length; i++)
                                {
                                    // Flight Assistant 3R is sent an empty clip and subtitle
                                    // before the game over.
                                    if (crew[i].name == "Flight Assistant 3R")
                                    {
                                        crew[i].GetComponent<EvacGameManageFlowOnExitBehavior>().PlayClip(string.Empty, string.Empty);
                                    }
                                }
                                gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnAisle);
                                stoppedTime = 0f;
                                smokeTimer = 0f;
                                goingTowardsFrontTimer = 0f;
                            }
                            else
                            {
                                goingTowardsFrontTimer += Time.deltaTime;
                            }
                        }
                        else
                        {
                            // Leaving the corridor puts the timer back to zero.
                            goingTowardsFrontTimer = 0f;
                            if (!userAtFrontDoorsTriggered)
                            {
                                //Once the user reaches doors 3, tell them to go out on the wing and jump from the slide
                                if (userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.Doors3))
                                {
                                    // On each arrival at doors 3, Flight Assistant 3L plays
                                    // GoLeft, and 3R gives the wing-and-slide line FA12, looks at
                                    // the user and plays GoRight.
                                    userAtFrontDoorsTriggered = true;
                                    for (int i = 0; i < crew.Length; i++)
                                    {
                                        if (crew[i].name == "Flight Assistant 3L")
                                        {
                                            crew[i].GetComponent<Animator>().Play("CrewSpecific.GoLeft");
                                        }
                                        else if (crew[i].name == "Flight Assistant 3R")
                                        {
                                            string subtitle = string.Empty;
                                            if (useSubtitles)
                                            {
                                                if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
                                                    subtitle = "Uscite sull'ala, raggiungete lo scivolo e saltate giù!\\nUscite sull'ala, raggiungete lo scivolo e saltate giù!";
                                                else
                                                    subtitle = "从侧翼出去, 去滑梯那儿,然后跳下去!\\n从侧翼出去, 去滑梯那儿,然后跳下去!";
                                            }
                                            crew[i].GetComponent<EvacGameManageFlowOnExitBehavior>().PlayClip("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/FA12", subtitle);
                                            crew[i].lookAtUser = true;
                                            crew[i].GetComponent<Animator>().Play("CrewSpecific.GoRight");
                                        }
                                    }
                                }
                            }
                        }

                        //Manage if the user has been stopped too long. Holding luggage, bending or exiting resets the timer.
                        if (evacGameUserControls.currentSpeed != 0
                            || userPassenger.hasLuggage
                            || userPassenger.currentLeafBehavior.Name.Contains("Bend")
                            || userPassenger.currentLeafBehavior.Name.Contains("Exit"))
                        {
                            // The aisle idle check resets on any nonzero speed, carried luggage,
                            // or a Bend or Exit behavior. Otherwise real frame time adds up,
                            // giving the don't-stop advice after 10 seconds and BurstOnAisle after
                            // 20.
                            stoppedTime = 0f;
                            noStopAdviceTriggered = false;
                        }
                        else
                        {
                            stoppedTime += Time.deltaTime;
                            if (stoppedTime > 20f)
                            {
                                //Stopped too long in the aisle
                                stoppedTime = 0f;
                                // All timers and the advice flag are cleared before the game over;
                                // BackInTime then rewinds BurstOnAisle by 7 seconds, or by 1 at
                                // doors 3.
                                smokeTimer = 0f;
                                goingTowardsFrontTimer = 0f;
                                noStopAdviceTriggered = false;
                                gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnAisle);
                            }
                            else
                            {
                                if (stoppedTime > 10f && !noStopAdviceTriggered)
                                {
                                    noStopAdviceTriggered = true;
                                    //Tell the user not to stop after some seconds on aisle without moving.
                                    AudioSource audioSource = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
                                    audioSource.loop = false;
                                    audioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/GPStop");
                                    audioSource.volume = 1;
                                    audioSource.Play();
                                    if (useSubtitles && SubtitleManager.subtitleManagerInstance)
                                    {
                                        if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
                                            SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non fermarti! Vai verso l'uscita utilizzabile più vicina!");
                                        else
                                            SubtitleManager.subtitleManagerInstance.StartNewSubtitle("别停!  去最近的可用出口!");
                                    }
                                    // This logs WastedTimeOnAisle, where the seated check logs
                                    // WastedTimeOnSeat.
                                    EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.WastedTimeOnAisle));
                                }
                            }
                        }
                    }
                }
                else
                {
                    //User has gone out of the plane
                    if (!postExitEventsTriggered)
                    {
                        //Set towards lowest graphic quality
                        SimulationManager.simulationManagerInstance.noAnimDistance = 70;
                        // On the first outside frame, noAnimDistance becomes 70 and lodBias 10, or
                        // 6 for Low quality. Larger lodBias values keep higher-detail LODs out to
                        // longer distances.
                        QualitySettings.lodBias = 10f;
                        if (PlayerPrefs.GetString("MobileQuality", string.Empty) == "Low")
                        {
                            //Different value for low quality mode
                            QualitySettings.lodBias = 6f;
                        }

                        //Remove the inside audios of the aircraft that are far from the user
                        for (int i = 0; i < insideAudioSourcesParents.Length; i++)
                        {
                            // Destroy in Unity takes effect only after the current update, so
                            // childCount and the GetChild indices stay stable while this loop
                            // runs. Null parents are skipped, and each child farther than 5 units
                            // from the user's controls by Utils.FloorDistance is removed.
                            if (insideAudioSourcesParents[i])
                            {
                                for (int j = 0; j < insideAudioSourcesParents[i].childCount; j++)
                                {
                                    Transform thisAudioTransform = insideAudioSourcesParents[i].GetChild(j);
                                    if (thisAudioTransform && Utils.FloorDistance(thisAudioTransform.position, evacGameUserControls.transform.position) > 5f)
                                    {
                                        Destroy(thisAudioTransform.gameObject);
                                    }
                                }
                            }
                        }
                        // Passengers already dead, or in any IdleKO behavior, get a dead Idle
                        // behavior and then have LOD switching and their Animator disabled, which
                        // freezes them in their current pose.
                        for (int i = 0; i < passengers.Length; ++i)
                        {
                            //Freeze the ones already dead
                            if (passengers[i].currentLeafBehavior.HealthCondition == HealthConditionType.Dead)
                            {
                                PersonBehaviorType behavior = new PersonBehaviorType();
                                behavior.Name = "Idle";
                                behavior.HealthCondition = HealthConditionType.Dead;
                                passengers[i].SetTrackBehavior(behavior);
                                Utils.DisableLODGroup(passengers[i].GetComponent<LODGroup>());
                                passengers[i].GetComponent<LODGroup>().enabled = false;
                                passengers[i].GetComponent<Animator>().enabled = false;
                            }
                            else if (passengers[i].currentLeafBehavior.Name.Contains("IdleKO"))
                            {
                                PersonBehaviorType behavior = new PersonBehaviorType();
                                behavior.Name = "Idle";
                                behavior.HealthCondition = HealthConditionType.Dead;
                                passengers[i].SetTrackBehavior(behavior);
                                Utils.DisableLODGroup(passengers[i].GetComponent<LODGroup>());
                                passengers[i].GetComponent<LODGroup>().enabled = false;
                                passengers[i].GetComponent<Animator>().enabled = false;
                            }
                        }
                        //Disable the LODs of the seats
                        Transform seats = GameObject.Find("Seats").GetComponent<Transform>();
                        // Seat children have LOD switching disabled unless their name ends with
                        // _NoDisable.
                        for (int i = 0; i < seats.childCount; i++)
                        {
                            if (!seats.GetChild(i).name.EndsWith("_NoDisable"))
                            {
                                Utils.DisableLODGroup(seats.GetChild(i).GetComponent<LODGroup>());
                                seats.GetChild(i).GetComponent<LODGroup>().enabled = false;
                            }
                        }

                        // Deactivate the collider at the hole
                        GameObject.Find("PlayerBlockerNear4RS").SetActive(false);
                        postExitEventsTriggered = true;
                    }

                    //Destroy the cabin fires behind the first fully activated pair
                    bool destroyCabinFireBefore = false;
                    // The fires are scanned from the highest index down, in pairs of an odd index
                    // i and i-1. The first pair where both exist with slowActivation of at least 1
                    // is kept, i-- skips its lower member, and every existing fire below it is
                    // destroyed. For example, if slots 11 and 10 are fully active but 15 with 14
                    // and 13 with 12 are not, slots 0 to 9 are destroyed and 10 to 15 stay.
                    // Destroyed entries test false on later frames.
                    for (int i = cabinFire.Length - 1; i >= 0; i--)
                    {
                        if (destroyCabinFireBefore && cabinFire[i])
                        {
                            Destroy(cabinFire[i].gameObject);
                        }
                        else if (i % 2 != 0 && cabinFire[i] && cabinFire[i].slowActivation >= 1 && cabinFire[i - 1] && cabinFire[i - 1].slowActivation >= 1)
                        {
                            i--;
                            destroyCabinFireBefore = true;
                        }
                    }
                    //Destroy the cabin smoke behind the first fully activated pair
                    bool destroyCabinSmokeBefore = false;
                    // The 12 smoke slots follow the same pairing rule.
                    for (int i = cabinSmoke.Length - 1; i >= 0; i--)
                    {
                        if (destroyCabinSmokeBefore && cabinSmoke[i])
                        {
                            Destroy(cabinSmoke[i].gameObject);
                        }
                        else if (i % 2 != 0 && cabinSmoke[i] && cabinSmoke[i].slowActivation >= 1 && cabinSmoke[i - 1] && cabinSmoke[i - 1].slowActivation >= 1)
                        {
                            i--;
                            destroyCabinSmokeBefore = true;
                        }
                    }
                    // The fire collider is fetched here as well, in case it was not cached during
                    // the cabin phase that starts at 111 seconds.
                    if (fireCollider == null)
                    {
                        fireCollider = fireSources[0].GetComponent<Collider>();
                    }
                    // Outside, living passengers other than the user, and living crew, whose point
                    // 2 units above their position lies in the fire bounds are set dead and frozen
                    // with LOD and Animator disabled, without a death animation.
                    Bounds thisFireBounds = fireCollider.bounds;
                    for (int i = 0; i < passengers.Length; ++i)
                    {
                        if (passengers[i] != userPassenger && passengers[i].currentLeafBehavior.HealthCondition != HealthConditionType.Dead)
                        {
                            Vector3 elementPosition = passengers[i].transform.position;
                            if (thisFireBounds.Contains(new Vector3(elementPosition.x, elementPosition.y + 2, elementPosition.z)))
                            {
                                PersonBehaviorType behavior = new PersonBehaviorType();
                                behavior.Name = "Idle";
                                behavior.HealthCondition = HealthConditionType.Dead;
                                passengers[i].SetTrackBehavior(behavior);
                                Utils.DisableLODGroup(passengers[i].GetComponent<LODGroup>());
                                passengers[i].GetComponent<LODGroup>().enabled = false;
                                passengers[i].GetComponent<Animator>().enabled = false;
                            }
                        }
                    }

                    for (int i = 0; i < crew.Length; ++i)
                    {
                        if (crew[i].currentLeafBehavior.HealthCondition != HealthConditionType.Dead)
                        {
                            Vector3 elementPosition = crew[i].transform.position;
                            if (thisFireBounds.Contains(new Vector3(elementPosition.x, elementPosition.y + 2, elementPosition.z)))
                            {
                                PersonBehaviorType behavior = new PersonBehaviorType();
                                behavior.Name = "Idle";
                                behavior.HealthCondition = HealthConditionType.Dead;
                                crew[i].SetTrackBehavior(behavior);
                                Utils.DisableLODGroup(crew[i].GetComponent<LODGroup>());
                                crew[i].GetComponent<LODGroup>().enabled = false;
                                crew[i].GetComponent<Animator>().enabled = false;
                            }
                        }
                    }

                    //Jumping from the slide will make the user move it's position a lot, thus triggering the wing hurt trigger.
                    //If this started as true we want to ignore the wing trigger and have the player only be hurt from stepping
                    //onto the ground from the slide
                    if (userPassenger.currentLeafBehavior.Name.Contains("Jump"))
                    {
                        // Once a Jump behavior is seen, the flag stays set; only Start clears it.
                        jumpedFromSlide = true;
                    }

                    //Check if the user stepped on the remains of the wings, but only if the user didn't jump from the slide
                    if (!jumpedFromSlide)
                    {
                        // Before a slide jump, being inside any wing collider ends the run with
                        // FallFromWings, a cause for which BackInTime keeps the current time.
                        for (int i = 0; i < wingColliders.Length; ++i)
                        {
                            if (wingColliders[i].userIsIn)
                            {
                                unsafeAreaTime = 0;
                                gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.FallFromWings);
                            }
                        }
                    }
                    // Idle time outside adds up toward the 40-second limit. BackInTime answers
                    // HurtInUnsafeArea by moving the user to a respawn point instead of rewinding
                    // the clock.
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
    
    /// <summary>
    /// Go through and disable the reflection probe usage of all renderers below the given transform.
    /// </summary>
    /// <param name="transformToCheck"></param>
    void DisableReflectionProbes(Transform transformToCheck)
    {
        // Depth-first: every descendant is handled before the transform itself, and only objects
        // with a Renderer are changed. The recursion goes one call deeper for each level of the
        // hierarchy.
        for (int i = 0; i < transformToCheck.childCount; i++)
        {
            DisableReflectionProbes(transformToCheck.GetChild(i));
        }
        if (transformToCheck.GetComponent<Renderer>())
        {
            transformToCheck.GetComponent<Renderer>().reflectionProbeUsage = ReflectionProbeUsage.Off;
        }
    }

    /// <summary>
    /// This function sets the users location to a designated location based on the amount of time the user is allowed to go back 
    /// when they make a mistake and are killed. The intent is to lead them back to a safe area just before they made their critical
    /// mistake. We don't want them to be punished more than we need to.
    /// </summary>
    /// <param name="gameOverCause"></param>
    public override void BackInTime(EvacGameErrorManager.FatalErrorCause gameOverCause)
    {
        // The base rewind runs first. This override then picks backTime for the cause and writes
        // it to currentTime at the end.
        base.BackInTime(gameOverCause);
        DateTime backTime;
        switch (gameOverCause)
        {
            // NoSeatBelt returns to 34 clock seconds after initialTime, 11 seconds before the
            // seatbelt check at 45 starts.
            case EvacGameErrorManager.FatalErrorCause.NoSeatBelt:
                backTime = initialTime.AddSeconds(34);
                break;
            // NoBrace returns to second 78, 14 seconds before the brace check at 92.
            case EvacGameErrorManager.FatalErrorCause.NoBrace:
                backTime = initialTime.AddSeconds(78);
                break;
            case EvacGameErrorManager.FatalErrorCause.BurstOnAisle:
                // Away from doors 3, BurstOnAisle goes back 7 seconds. If the doors 3 ceiling has
                // been set, which the year test detects, backTime is the earlier of currentTime
                // minus 7 seconds and minTime, so when currentTime minus 7 seconds is still later
                // than minTime, minTime is used.
                if (!userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.Doors3))
                {
                    if (currentMaxTime.Year == 2010)
                    {
                        //Go some moments back, but not later than the minimum time
                        DateTime minTime = new DateTime(2009, 1, 15, 15, 31, 28);
                        if (currentTime.Subtract(new TimeSpan(0, 0, 7)).Subtract(minTime).TotalSeconds < 0)
                        {
                            backTime = currentTime.Subtract(new TimeSpan(0, 0, 7));
                        }
                        else
                        {
                            backTime = minTime;
                        }
                    }
                    else
                    {
                        //Go some moments back
                        backTime = currentTime.Subtract(new TimeSpan(0, 0, 7));
                    }
                }
                else
                {
                    //Go back one second
                    backTime = currentTime.Subtract(new TimeSpan(0, 0, 1));
                }
                break;
            // Because stoppedTime was zeroed before GameOver, the seated idle check begins a fresh
            // 25-second count from the rewound time.
            case EvacGameErrorManager.FatalErrorCause.BurstOnSeats:
                //Go back one second
                backTime = currentTime.Subtract(new TimeSpan(0, 0, 1));
                break;
            case EvacGameErrorManager.FatalErrorCause.HurtInUnsafeArea:
                // HurtInUnsafeArea moves the user rather than the clock. After a slide jump, the
                // side is chosen by whether chosenExit contains R. Without a jump, the
                // OutsideRespawnPlace child of the object named by chosenExit is used.
                if (jumpedFromSlide)
                {
                    //Respawn at the external respawn place of the side of the chosen exit
                    if (userPassenger.chosenExit.Contains("R"))
                    {
                        // Each respawn point is looked up by name twice: once for its position and
                        // once for its rotation.
                        userPassenger.transform.position = GameObject.Find("ExternalRespawnPlaceR").transform.position;
                        userPassenger.transform.rotation = GameObject.Find("ExternalRespawnPlaceR").transform.rotation;
                    }
                    else
                    {
                        userPassenger.transform.position = GameObject.Find("ExternalRespawnPlaceL").transform.position;
                        userPassenger.transform.rotation = GameObject.Find("ExternalRespawnPlaceL").transform.rotation;
                    }

                }
                else
                {
                    //Respawn at the respawn area
                    userPassenger.transform.position = GameObject.Find(userPassenger.chosenExit).transform.Find("OutsideRespawnPlace").position;
                    userPassenger.transform.rotation = GameObject.Find(userPassenger.chosenExit).transform.Find("OutsideRespawnPlace").rotation;
                }

                //The user is outside, so current time is set
                backTime = currentTime;
                break;
            // Causes with no case here, such as InsideSmoke, KeepLuggage and FallFromWings, leave
            // currentTime unchanged.
            default:
                //There was no gameover!
                backTime = currentTime;
                break;
        }
        // Applying backTime is this method's only effect on the clock; on the next frame Update
        // still clamps it to currentMaxTime.
        currentTime = backTime;
    }
}
