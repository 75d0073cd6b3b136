/*
 * Runs a cabin-fumes evacuation scenario on top of the shared evacuation-game simulation manager.
 * Start caches scene objects by name, FadeIn restores detail once the screen fades in, and Update
 * runs a timeline measured in seconds of simulation clock since initialTime. The clock is held
 * under a ceiling, currentMaxTime, that only moves later as the user makes progress, so scripted
 * events cannot run ahead of the user. Past each time gate, Update runs seated, standing or
 * after-exit checks that play advice, log errors and call GameOver. BackInTime takes the cause of
 * a game over and either rewinds the clock to a restart point or moves the user to a respawn spot.
 */
using Schemas;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

public class SMForERJ145CabinSmoke : SimulationManagerForEvacGame
{
    /// <summary>
    /// Ceiling for currentTime. Update raises it in steps as the user progresses and clamps the
    /// clock to it every frame, so the simulation holds at each step until the next condition is
    /// met.
    /// </summary>
    private DateTime currentMaxTime;

    /// <summary>
    /// Crew member whose BlockExitBehavior speaks when the user enters the head collider. Start
    /// sets it to the crew entry with the exact name and leaves it null if none matches.
    /// </summary>
    private CrewMember flightAssistant;

    /// <summary>
    /// Passenger who scolds the user for reaching for a life vest. Start gives it a 3D AudioSource
    /// for that clip.
    /// </summary>
    private Passenger nearbyPassenger;

    private RedirectCollider myHeadCollider;
    /// <summary>
    /// Edge flag, so the flight assistant's clip starts once on entering myHeadCollider and stops
    /// once on leaving it, rather than every frame.
    /// </summary>
    private bool headTriggered;

    /// <summary>
    /// Set once the post-impact lighting, detail and hurt settings have been applied past 75
    /// seconds.
    /// </summary>
    private bool afterImpactSettingsTriggered;

    /// <summary>
    /// Latches true once the user's behavior name contains Jump after exiting. It selects which
    /// colliders end the game and which respawn BackInTime uses.
    /// </summary>
    private bool jumpedFromWing;
    /// <summary>
    /// Areas on the wing the user must not enter before jumping. Entering any of them ends the game
    /// with FallFromWingsWrongPlace.
    /// </summary>
    public RedirectCollider[] wingColliders;

    /// <summary>
    /// Filled in Start from objects CabinSmoke1 to CabinSmoke12. A slot stays null when its object
    /// is absent.
    /// </summary>
    private Smoke[] cabinSmoke;
    /// <summary>
    /// Seconds the user's raised test point has spent inside a smoke volume while upright. It
    /// resets whenever that stops, and the game ends past 8.
    /// </summary>
    private float smokeTimer;
    /// <summary>
    /// Colliders of the first two smokeSources, fetched on first use in the standing branch. Their
    /// bounds are the smoke volumes tested against passengers and the user.
    /// </summary>
    private Collider smokeCollider1;
    private Collider smokeCollider2;
    /// <summary>
    /// Set when the luggage warning plays. While it is true and the user still holds luggage,
    /// luggageTimer runs toward game over.
    /// </summary>
    private bool luggageAdviceTriggered;

    private bool postExitEventsTriggered;
    /// <summary>
    /// Seconds the user has kept luggage since the warning. Over 5 ends the game.
    /// </summary>
    private float luggageTimer;
    /// <summary>
    /// Latched when the user first enters an aisle named WingDoors. It enables the pre-wing-door
    /// collider and the dwell check there.
    /// </summary>
    private bool userAtWingDoorsTriggered;
    /// <summary>
    /// Seconds spent inside the pre or post wing-door colliders. Over 10 ends the game with
    /// BurstOnAisle.
    /// </summary>
    private float goingTowardsBackTimer;
    /// <summary>
    /// Seconds of not moving, shared by the seated and standing checks. Seated, 15 seconds triggers
    /// the warning and 25 ends the game; standing, the limits are 10 and 20. Either branch resets
    /// it on progress.
    /// </summary>
    private float stoppedTime;

    /// <summary>
    /// Keeps the stop warning to one play per stopped stretch. It is cleared whenever stoppedTime
    /// is reset.
    /// </summary>
    private bool noStopAdviceTriggered;
    /// <summary>
    /// Idle seconds outside the aircraft. It is only zeroed on a game over, so separate idle
    /// stretches add up toward the 40-second limit.
    /// </summary>
    private float unsafeAreaTime;

    private bool initialAdviceTriggered;
    /// <summary>
    /// Kept inactive until the user reaches the wing doors, so it cannot count dwell time earlier.
    /// </summary>
    private RedirectCollider preWingDoorCollider;
    private RedirectCollider postWingDoorCollider;
    /// <summary>
    /// Parents of cabin objects. After exit, their children farther than 4 floor units from the
    /// user are destroyed unless they carry an Aisle.
    /// </summary>
    public Transform[] insideAudioSourcesParents;
    private CallToHeadCollider myPassengerActivation1Collider;

    /// <summary>
    /// Once the user has triggered this collider, Update lets the clock ceiling rise to 15:01:24.
    /// </summary>
    private CallToHeadCollider myPassengerActivation2Collider;

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Caches scene objects by name before the first Update. The five named collider objects must
    /// exist and carry the expected components, since their lookups are used without a null check.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        // Tags all log events of this run with the level name and number.
        EvacGameLogger.loggerInstance.levelName = "CabinFumes";
        EvacGameLogger.loggerInstance.levelNum = 6;

        // If several passengers have nearby in their name, the last one found becomes
        // nearbyPassenger and gets the audio components.
        for (int i = 0; i < passengers.Length; i++)
        {
            if (passengers[i].name.Contains("nearby"))
            {
         
                nearbyPassenger = passengers[i];
                AudioSource aS = nearbyPassenger.gameObject.AddComponent<AudioSource>();
                // Fully 3D sound that fades with distance between 2 and 15 units, so the scolding
                // is heard from that passenger's position.
                aS.spatialBlend = 1;
                aS.maxDistance = 15;
                aS.spread = 90;
                aS.minDistance = 2;
                nearbyPassenger.gameObject.AddComponent<TalkingHumanPassenger>();
            }
        }

        for (int j = 0; j < crew.Length; j++)
        {
            // Exact name match. The head-collider code later calls GetComponent on this crew
            // member, so the match must exist in the scene.
            if (crew[j].name == "Flight Assistant 1L")
            {
                this.flightAssistant = crew[j];
            }
        }
        

        myHeadCollider = GameObject.Find("AwayFromHeadCollider").GetComponent<RedirectCollider>();
        myPassengerActivation1Collider = GameObject.Find("PassengerActivation1Collider").GetComponent<CallToHeadCollider>();
        myPassengerActivation2Collider = GameObject.Find("PassengerActivation2Collider").GetComponent<CallToHeadCollider>();
        preWingDoorCollider = GameObject.Find("PreWingDoorCollider").GetComponent<RedirectCollider>();
        postWingDoorCollider = GameObject.Find("PostWingDoorCollider").GetComponent<RedirectCollider>();
        preWingDoorCollider.gameObject.SetActive(false);
        // Starts all timers at zero, clears every latch and sets the clock ceiling to 15:00:54,
        // the first step before any progress.
        stoppedTime = 0;
        goingTowardsBackTimer = 0;
        unsafeAreaTime = 0;
        currentMaxTime = new DateTime(2015, 1, 1, 15, 0, 54); // 2015-01-01 15:00:54
        initialAdviceTriggered = false;
        afterImpactSettingsTriggered = false;
        postExitEventsTriggered = false;
        userAtWingDoorsTriggered = false;
        jumpedFromWing = false;

        this.cabinSmoke = new Smoke[12];
        // Names 1 to 12 map to slots 0 to 11. Each name is looked up twice when the object is
        // present.
        for (int i = 1; i <= 12; i++) {
            if (GameObject.Find("CabinSmoke" + i))
            {  
                this.cabinSmoke[i - 1] = GameObject.Find("CabinSmoke" + i).GetComponent<Smoke>();
            }
        }

        StartCoroutine(FadeIn());
    }

    /// <summary>
    /// Hides detail while the screen is black. lodBias is 0 for 1.5 seconds, then a 3-second fade
    /// starts, and half a second in, detail returns to 0.8 and animation distance is set to 4.
    /// Later steps raise both values as the user nears the exits.
    /// </summary>
    private IEnumerator FadeIn()
    {
        QualitySettings.lodBias = 0.0f;
        yield return new WaitForSeconds(1.5f);
        FadeInOut.instance.FadeIn(3.0f);
        yield return new WaitForSeconds(0.5f);
        QualitySettings.lodBias = 0.8f;
        SimulationManager.simulationManagerInstance.noAnimDistance = 4;
    }

    /// <summary>
    /// Each frame after the base update, this first moves the clock ceiling, then clamps
    /// currentTime, and then applies the timeline checks only while the clock runs.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        // Yaw of the user in degrees. The ceiling chain and the wing-door exit offer below read
        // ranges of it.
        float rot = userPassenger.myTransform.rotation.eulerAngles.y;

        if (rot < 0f) 
	    {
		    rot += 360f;
	    }
        
        //If user is exiting
        if (userPassenger.chosenExit != string.Empty)
        {
           
            // The chain runs from most to least progress, and each branch only moves the ceiling
            // later. If the ceiling is already at or past the candidate, Subtract is not negative
            // and nothing changes. On a raise, currentTime first jumps to the old ceiling, then
            // the ceiling takes the new value. Choosing an exit opens the clock up to 15:30:00.
            if (this.currentMaxTime.Subtract(new DateTime(2015, 1, 1, 15, 30, 0)).TotalSeconds < 0)
            {
                this.currentTime = this.currentMaxTime;
                this.currentMaxTime = new DateTime(2015, 1, 1, 15, 30, 0);
            }

        }
        else if (myPassengerActivation2Collider.wasTriggeredByUser)
        {

            // Triggering the second passenger-activation collider allows the clock up to 15:01:24.
            if (this.currentMaxTime.Subtract(new DateTime(2015, 1, 1, 15, 1, 24)).TotalSeconds < 0)
            {
                this.currentTime = this.currentMaxTime;
                this.currentMaxTime = new DateTime(2015, 1, 1, 15, 1, 24);
            }

        }
        else if (rot > 140 && rot < 220)
        {

            // Facing between 140 and 220 degrees while not yet exiting lets the clock reach
            // 15:01:14. This test comes before the seat tests, so it applies whether the user is
            // seated or standing.
            if (this.currentMaxTime.Subtract(new DateTime(2015, 1, 1, 15, 1, 14)).TotalSeconds < 0)
            {
                this.currentTime = this.currentMaxTime;
                this.currentMaxTime = new DateTime(2015, 1, 1, 15, 1, 14);
            }
            
        }


        //If user is between seats
        else if (userPassenger.currentSeat == null)
        {
            
            // Example: with the ceiling at 15:00:54 and the user standing between seats, the chain
            // reaches this test. 54 minus 64 gives -10 seconds, so the clock is set to 15:00:54
            // and the ceiling to 15:01:04.
            if (this.currentMaxTime.Subtract(new DateTime(2015, 1, 1, 15, 1, 4)).TotalSeconds < 0)
            {
                this.currentTime = this.currentMaxTime;
                this.currentMaxTime = new DateTime(2015, 1, 1, 15, 1, 4);
            }
            
        }
        //If user is not sitting on initial seat
        else if (userPassenger.currentSeat != userPassenger.initialSeat)
        {

            // Moving to any seat other than the initial one allows 15:00:59, only five seconds
            // past the starting ceiling.
            if (this.currentMaxTime.Subtract(new DateTime(2015, 1, 1, 15, 0, 59)).TotalSeconds < 0)
            {
                this.currentTime = this.currentMaxTime;
                this.currentMaxTime = new DateTime(2015, 1, 1, 15, 0, 59);
            }

        }

       
        // Clamps the clock to the ceiling every frame, so whatever advances currentTime cannot
        // carry it past the step the user has reached.
        if (this.currentTime.Subtract(currentMaxTime).TotalSeconds > 0) {
             this.currentTime = this.currentMaxTime;
        }
    
        // A zero clock speed freezes every check below, including the Time.deltaTime timers,
        // because they all sit inside this block.
        if (this.simulationClockSpeed > 0f)
        {
            if (!initialAdviceTriggered)
            {
                // After 5 seconds of clock, the user controls GUI is shown, once.
                if (this.currentTime.Subtract(this.initialTime).TotalSeconds > 5)
                {
                    initialAdviceTriggered = true;
                    this.evacGameUserControls.showGUI = true;
                }
            }

            // Masks drop after 25 seconds, guarded by the inherited masksTriggered flag.
            if (this.currentTime.Subtract(this.initialTime).TotalSeconds > 25 && !masksTriggered)
            {
                TriggerMasks();
            }

            if (this.currentTime.Subtract(this.initialTime).TotalSeconds > 33)
            {
                // Between 33 and 75 seconds, the user must have a mask or be in a behavior whose
                // name contains TakeAndWearOxygenMask. BackInTime answers NoOxygenMask by
                // rewinding to 23 seconds.
                if (this.currentTime.Subtract(this.initialTime).TotalSeconds < 75 && userPassenger.oxygenMask == null && !userPassenger.currentLeafBehavior.Name.Contains("TakeAndWearOxygenMask"))
                {
                    this.gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.NoOxygenMask);
                }
            }

            // From 65 to 75 seconds the camera shakes, and an unfastened seat belt ends the game
            // with NoSeatBeltLanding.
            if (this.currentTime.Subtract(this.initialTime).TotalSeconds > 65)
            {
                //add shake
                if (this.currentTime.Subtract(this.initialTime).TotalSeconds < 75)
                {
                    ShakeCamera.instance.Intensity = 0.1f;

                    if (!userPassenger.hasSeatBeltFastened)
                    {
                        this.gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.NoSeatBeltLanding);
                    }
                }
            }

            // Past 75 seconds the evacuation phase runs. On its first frame, the post-impact
            // settings are applied once.
            if (this.currentTime.Subtract(this.initialTime).TotalSeconds > 75)
            {
                if (!afterImpactSettingsTriggered)
                {
                    // Hurt effects are enabled globally unless the inherited isNonFearful flag is
                    // set.
                    if (!isNonFearful)
                        PassengerPersonalizationManager.globalEnableHurt = true;

                    // Raises detail for the evacuation to 2, or to 1 when the stored MobileQuality
                    // preference is Low.
                    QualitySettings.lodBias = 2f;

                    if (PlayerPrefs.GetString("MobileQuality", string.Empty) == "Low")
                    {
                        QualitySettings.lodBias = 1;
                    }


                    SimulationManager.simulationManagerInstance.noAnimDistance = 18;
                    ShakeCamera.instance.Intensity = 0;
                    // Every camera found gets a far clip plane of 10000 units.
                    var fog = FindObjectsOfType<Camera>();
                    for (int i = 0; i < fog.Length; i++)
                    {
                        fog[i].farClipPlane = 10000f;
                    }
                    GameObject.Find("ERJ145_Lights").GetComponent<EmergencyLightManager>().On();
                    afterImpactSettingsTriggered = true;
                }

                //Algorithm happens till user chooses an exit
                if (this.userPassenger.chosenExit.Equals(string.Empty))
                {
                    //If user is sitting on a real seat (not row 0)

                    if (userPassenger.GetCurrentSeat() != null && userPassenger.GetCurrentSeat().row != 0)
                    {
                        //Detach all the oxygen masks (if not done already)

                        foreach (var mask in oxygenMaskList)
                        {
                            // Every mask not yet free is told it can detach, on each frame while
                            // the user is seated.
                            if (!mask.free)
                            {
                                mask.CanDetach();
                            }

                        }

                        // Reaching for a life vest makes the nearby passenger play the warning,
                        // show the subtitle and log a LifeVestNoWater error. lookAtUser doubles as
                        // the flag that keeps this to once per attempt.
                        if (userPassenger.currentLeafBehavior.Name.Contains("LifeVest"))
                        {
                            if (!nearbyPassenger.lookAtUser)
                            {
                                AudioSource aS;
                                aS = nearbyPassenger.GetComponent<AudioSource>();
                                aS.loop = false;
                                aS.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/Shared/" + this.currentLanguage + "/NP_NoTakeLV");
                                aS.volume = 1;
                                aS.Play();
                                if (this.useSubtitles && SubtitleManager.subtitleManagerInstance)
                                {
                                    if (this.subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
                                    {
                                        SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non perdere tempo con il giubbotto di salvataggio!\\nNon siamo sull'acqua!");
                                    }
                                    else
                                    {
                                        SubtitleManager.subtitleManagerInstance.StartNewSubtitle("别浪费时间在救生衣上了! 我们没在水上!");
                                    }
                                }
                                EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.LifeVestNoWater));
                                nearbyPassenger.lookAtUser = true;
                            }
                        }
                        else
                        {
                            // Clearing lookAtUser when the user leaves the life-vest behavior lets
                            // the warning play again on a later attempt.
                            nearbyPassenger.lookAtUser = false;

                        }

                        // Stepping onto the aisle counts as progress, so the else below resets the
                        // seated stop counter.
                        if (
                                !userPassenger.currentLeafBehavior.Name.Contains("StepOnAisle")
                            ) 
                        {

                            if (this.currentTime.Subtract(this.initialTime).TotalSeconds > 75)
                            {
                                //Is he stopped? If yes for more than 25 seconds -> stepping on seats
                                if (!userPassenger.currentLeafBehavior.Name.Contains("StandUp") && !userPassenger.currentLeafBehavior.Name.Contains("UnfastenSeatBelt") && !userPassenger.currentLeafBehavior.Name.Contains("Unbrace"))
                                {
                                    // Time spent in the stand-up, unfasten or unbrace steps is not
                                    // counted, so only idle sitting builds toward the limits.
                                    stoppedTime += Time.deltaTime;
                                }
                                
                                // After 25 counted seconds the game ends with BurstOnSeats. At 15
                                // seconds the stop warning plays once and a WastedTimeOnSeat error
                                // is logged.
                                if (stoppedTime > 25)
                                {
                                    stoppedTime = 0;
                                    noStopAdviceTriggered = false;
                                    gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnSeats);
                                }
                                //If he is stopped, give advice to get out
                                else if (stoppedTime > 15 && !noStopAdviceTriggered)
                                {
                                    noStopAdviceTriggered = true;
                                    AudioSource _2DAudioSource;
                                    // Non-positional voice played through the shared 2DSoundEvent
                                    // source. The clip path uses currentLanguage, and the subtitle
                                    // is Italian for that language and Chinese for any other.
                                    _2DAudioSource = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
                                    _2DAudioSource.loop = false;
                                    _2DAudioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV5/" + this.currentLanguage + "/GPStop");
                                    _2DAudioSource.volume = 1;
                                    _2DAudioSource.Play();
                                    if (this.useSubtitles && SubtitleManager.subtitleManagerInstance)
                                    {
                                        if (this.subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
                                        {
                                            SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non fermarti! Vai verso l'uscita utilizzabile più vicina!");
                                        }
                                        else
                                        {
                                            SubtitleManager.subtitleManagerInstance.StartNewSubtitle("别停! 去最近的可用出口!");
                                        }
                                    }
                                    EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.WastedTimeOnSeat));

                                }

                            }
                            else
                            {
                                stoppedTime = 0;
                                noStopAdviceTriggered = false;

                            }

                        }
                        else
                        {
                            stoppedTime = 0;
                            noStopAdviceTriggered = false;
                        }


                        // Still sitting in the initial seat past 84 seconds of clock also ends the
                        // game. For BurstOnSeats, BackInTime then moves the user one seat to the
                        // left when the clock is past 74 and the user is still in the initial
                        // seat.
                        if (this.currentTime.Subtract(this.initialTime).TotalSeconds > 84 && userPassenger.currentSeat == userPassenger.initialSeat)
                        {
                            this.stoppedTime = 0;
                            this.noStopAdviceTriggered = false;
                            this.gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnSeats);
                        }

                    }
                    //If user is standing
                    else
                    {

                        //Algorithm happens while smoke is coming and user hasn't left the aircraft

                        //if user takes luggage, give advice
                        if (userPassenger.hasLuggage && !luggageAdviceTriggered)
                        {
                            // The warning and the TakenLuggage log happen once, and luggageTimer
                            // starts from zero here.
                            luggageAdviceTriggered = true;
                            AudioSource _2DAudioSource;
                            _2DAudioSource = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
                            _2DAudioSource.loop = false;
                            _2DAudioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV5/" + this.currentLanguage + "/GP7");
                            _2DAudioSource.volume = 1;
                            _2DAudioSource.Play();
                            if (this.useSubtitles && SubtitleManager.subtitleManagerInstance)
                            {
                                if (this.subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
                                {
                                    SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Lascia il bagaglio! Ci rallenti tutti!");
                                }
                                else
                                {
                                    SubtitleManager.subtitleManagerInstance.StartNewSubtitle("别管你的行李! 你这是在拖累所有人!");
                                }
                            }
                            luggageTimer = 0;
                            EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.TakenLuggage));

                        }

                        //if the user drops his luggage while still taking the advice, stop the advice
                        if (luggageAdviceTriggered && !userPassenger.hasLuggage)
                        {
                            // Dropping the luggage resets luggageTimer, so a later pickup starts a
                            // fresh count. luggageAdviceTriggered stays set, so the warning does
                            // not replay.
                            AudioSource _2DAudioSource;
                            _2DAudioSource = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
                            _2DAudioSource.loop = false;
                            luggageTimer = 0;
                        }

                        //if we gave the advice and the user does not comply for N seconds or he gets near the wing doors, we destroy him.

                        if (luggageAdviceTriggered && userPassenger.hasLuggage)
                        {
                            luggageTimer += Time.deltaTime;

                            // The game ends after more than 5 seconds with luggage, or at once
                            // when the user carries it below z 7.5. BackInTime then puts the user
                            // back at the initial seat's z and restarts at 78 seconds.
                            if (luggageTimer > 5 || userPassenger.myTransform.position.z < 7.5f)
                            {
                                AudioSource _2DAudioSource;
                                _2DAudioSource = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
                                _2DAudioSource.loop = false;
                                luggageAdviceTriggered = false;
                                luggageTimer = 0;
                                stoppedTime = 0;
                                gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.KeepLuggage);
                            }
                        }

                        // Looked up on first use and kept. smokeSources must hold at least two
                        // entries that have colliders.
                        if (smokeCollider1 == null)
                        {
                            smokeCollider1 = smokeSources[0].GetComponent<Collider>();
                        }

                        if (smokeCollider2 == null)
                        {
                            smokeCollider2 = smokeSources[1].GetComponent<Collider>();
                        }
                       

                        Bounds smokeBounds = smokeCollider1.bounds;
                        Bounds smokeBounds2 = smokeCollider2.bounds;

                        // Walking passengers whose point 2 units above their position lies in
                        // either smoke volume switch to a bent-down exit toward the same target as
                        // their main behavior.
                        for (int j = 0; j < passengers.Length; j++)
                        {
                            Vector3 passengerPosition = passengers[j].transform.position;
                            if (passengers[j].currentLeafBehavior.Name == "MoveOnAisle")
                            {
                                if (smokeBounds.Contains(new Vector3(passengerPosition.x, passengerPosition.y + 2, passengerPosition.z)) || smokeBounds2.Contains(new Vector3(passengerPosition.x, passengerPosition.y + 2, passengerPosition.z)))
                                {
                                    PersonBehaviorType p = new PersonBehaviorType();
                                    p.Name = "ExitPlane_BentDown";
                                    p.Target = passengers[j].mainBehavior.target;

                                    passengers[j].SetTrackBehavior(p);
                                }
                            }
                        }


                        // The smoke timer runs only while the user is upright, empty-handed, not
                        // exiting and not in the wing-door aisle. Any of those conditions, or
                        // leaving the smoke, resets it to zero.
                        if (!userPassenger.currentLeafBehavior.Name.Contains("Bend") && !userPassenger.currentLeafBehavior.Name.Contains("Exit") && !userPassenger.hasLuggage && !userPassenger.currentLeafBehavior.Name.Contains("Luggage") && !userPassenger.isBentDown)
                        {
                            if (!userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.WingDoors))
                            {

                                if (smokeBounds.Contains(new Vector3(this.userPassenger.transform.position.x, this.userPassenger.transform.position.y + 2, this.userPassenger.transform.position.z)) || smokeBounds2.Contains(new Vector3(this.userPassenger.transform.position.x, this.userPassenger.transform.position.y + 2, this.userPassenger.transform.position.z)))
                                {
                                    smokeTimer += Time.deltaTime;

                                    // More than 8 seconds in smoke ends the game with InsideSmoke.
                                    if (smokeTimer > 8)
                                    {
                                        gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.InsideSmoke);
                                        stoppedTime = 0;
                                        smokeTimer = 0;
                                        goingTowardsBackTimer = 0;
                                    }
                                }
                                else
                                {
                                    smokeTimer = 0;
                                }

                            }
                            else
                            {
                                smokeTimer = 0;
                            }

                        }
                        else
                        {
                            smokeTimer = 0;
                        }

                        // Entering the head collider makes the flight assistant play the FA01
                        // clip, with a subtitle only when subtitles are on, and look at the user.
                        // Leaving it stops the clip with an empty path and ends the look.
                        if (myHeadCollider.userIsIn)
                        {
                            if (!headTriggered)
                            {
                                headTriggered = true;
                                string userSubtitle = string.Empty;
                                if (this.useSubtitles)
                                {
                                    if (this.subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
                                    {
                                        userSubtitle = "Qui c'è fumo! Uscite sulle ali!\nAllontanatevi dal fumo! Uscite sulle ali!";
                                    }
                                    else
                                    {
                                        userSubtitle = "浓烟从前面传过来了!\n从侧翼出去! 从侧翼出去!";
                                    }
                                }
                                this.flightAssistant.GetComponent<BlockExitBehavior>().PlayClip("Sounds/EvacGameSounds/LV_CabinFumes/" + currentLanguage + "/FA01", true, userSubtitle);
                                this.flightAssistant.lookAtUser = true;
                            }
                        }
                        else
                        {
                            if (headTriggered)
                            {
                                headTriggered = false;
                                string userSubtitle = string.Empty;
                               
                                this.flightAssistant.GetComponent<BlockExitBehavior>().PlayClip(string.Empty, false, userSubtitle);
                                this.flightAssistant.lookAtUser = false;
                            }
                        }

                        // Inside the strip from z 1 to 2.35 with x above -1, the user is offered
                        // overwing exits by heading. Within 30 degrees of 0 or 180, both sides are
                        // offered; from 210 to 330 only the left; from 30 to 150 only the right.
                        // For example, yaw 250 adds only LeftOverwing1. Outside the strip, the
                        // offered behaviors are cleared.
                        Vector3 pos = this.userPassenger.myTransform.position;

                        if (pos.z > 1 && pos.z < 2.35f && pos.x > -1)
                        {
                            rot = userPassenger.myTransform.rotation.eulerAngles.y;
                            if (rot > 330 || rot < 30 || (rot > 150 && rot < 210))
                            {
                                PersonBehaviorType p = new PersonBehaviorType();
                                p.Name = "ReachAndExitDoorOnWings";
                                p.Target = "LeftOverwing1";
                                userPassenger.behaviorsToAdd.Add(p);

                                p = new PersonBehaviorType();
                                p.Name = "ReachAndExitDoorOnWings";
                                p.Target = "RightOverwing1";
                                userPassenger.behaviorsToAdd.Add(p);
                            }

                            if (rot >= 210 && rot <= 330)
                            {
                                PersonBehaviorType p = new PersonBehaviorType();
                                p.Name = "ReachAndExitDoorOnWings";
                                p.Target = "LeftOverwing1";
                                userPassenger.behaviorsToAdd.Add(p);
                            }

                            if (rot >= 30 && rot <= 150)
                            {
                                PersonBehaviorType p = new PersonBehaviorType();
                                p.Name = "ReachAndExitDoorOnWings";
                                p.Target = "RightOverwing1";
                                userPassenger.behaviorsToAdd.Add(p);
                            }
                        }
                        else
                        {
                            this.userPassenger.behaviorsToAdd.Clear();
                        }

                        //Mark user in wing doors
                        if (!userAtWingDoorsTriggered)
                        {
                           // Find returns the first WingDoors aisle or null, and the Unity object
                           // is tested as a bool. On first entry, the pre-wing-door collider goes
                           // live, and detail and animation distance rise to 5.5 and 50.
                           if(userPassenger.currentAisles.Find(x => x.aisleName == Aisle.AisleName.WingDoors)){
                                preWingDoorCollider.gameObject.SetActive(true);
                                userAtWingDoorsTriggered = true;
                                
                                SimulationManager.simulationManagerInstance.noAnimDistance = 50;
                                QualitySettings.lodBias = 5.5f;
                            }
                            
                        }

                        
                        //Wing doors swing stuff
                        if (userAtWingDoorsTriggered)
                        {
                            // While the user is inside either wing-door collider, the dwell timer
                            // runs. More than 10 seconds there, or z above 4.2 or below -1.8, ends
                            // the game with BurstOnAisle. BackInTime then respawns the user at
                            // DoorAisleRespawnPlace if the user is still in one of these
                            // colliders.
                            if (preWingDoorCollider.userIsIn || postWingDoorCollider.userIsIn)
                            {
               
                                if (goingTowardsBackTimer > 10 || userPassenger.myTransform.position.z > 4.2f || userPassenger.myTransform.position.z < -1.8f)
                                {
                                    gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnAisle);
                                    stoppedTime = 0;
                                    goingTowardsBackTimer = 0;
                                }
                                else
                                {
                                    goingTowardsBackTimer += Time.deltaTime;
                                }
                            }
                            else
                            {
                                goingTowardsBackTimer = 0;
                            }
                            
                        }
                    
                        //if user is stopped and wasn't stopped before give advice
                        if ((evacGameUserControls.currentSpeed != 0) || userPassenger.hasLuggage || userPassenger.currentLeafBehavior.Name.Contains("Bend") || userPassenger.currentLeafBehavior.Name.Contains("Exit"))
                        {
                            // Moving, carrying luggage, bending or exiting all count as not
                            // stopped. Luggage has its own timer above.
                            stoppedTime = 0;
                            noStopAdviceTriggered = false;
                            //If user is still going forward, do nothing
                        }
                        else
                        {

                            // Standing still builds toward 10 seconds for the warning and the
                            // WastedTimeOnAisle log, and toward 20 seconds for BurstOnAisle. These
                            // limits are tighter than the seated ones.
                            stoppedTime += Time.deltaTime;

                            if (stoppedTime > 20)
                            {
                                stoppedTime = 0;
                                goingTowardsBackTimer = 0;
                                noStopAdviceTriggered = false;
                                gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnAisle);
                            }
                            else if (stoppedTime > 10 && !noStopAdviceTriggered)
                            {
                                noStopAdviceTriggered = true;
                                AudioSource _2DAudioSource;
                                _2DAudioSource = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
                                _2DAudioSource.loop = false;
                                _2DAudioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV5/" + this.currentLanguage + "/GPStop");
                                _2DAudioSource.volume = 1;
                                _2DAudioSource.Play();
                                if (this.useSubtitles && SubtitleManager.subtitleManagerInstance)
                                {
                                    if (this.subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
                                    {
                                        SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non fermarti! Vai verso l'uscita utilizzabile più vicina!");
                                    }
                                    else
                                    {
                                        SubtitleManager.subtitleManagerInstance.StartNewSubtitle("别停! 去最近的可用出口!");
                                    }
                                }
                                EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.WastedTimeOnAisle));

                            }
                        }

                    }

                    
                }
                //After exiting events
                else
                {
                    // Runs once after an exit is chosen. It raises detail to 10 and animation
                    // distance to 70, prunes distant cabin objects, turns off LOD groups on most
                    // seats, removes the first three smoke objects and moves the fourth.
                    if (!postExitEventsTriggered)
                    {
                        SimulationManager.simulationManagerInstance.noAnimDistance = 70;
                        QualitySettings.lodBias = 10f;
                        for (int i = 0; i < this.insideAudioSourcesParents.Length; i++)
                        {
                            if (insideAudioSourcesParents[i])
                            {
                                for (int j = 0; j < this.insideAudioSourcesParents[i].childCount; j++)
                                {
                                    Transform childTransform = this.insideAudioSourcesParents[i].GetChild(j);

                                    if (childTransform)
                                    {
                                        // Children within 4 floor units of the controls are kept,
                                        // as is any child carrying an Aisle.
                                        if (Utils.FloorDistance(childTransform.position, this.evacGameUserControls.transform.position) > 4)
                                        {
                                            if (childTransform.GetComponent<Aisle>() == null)
                                            {
                                                GameObject.Destroy(childTransform.gameObject);
                                            }
                                        }
                                    }
                                }
                            }

                        }

                        Transform seatsTransform = GameObject.Find("Seats").GetComponent<Transform>();
                        for (int i = 0; i < seatsTransform.childCount; i++)
                        {
                            string s = seatsTransform.GetChild(i).name;
                     
                            // Seats whose names contain (11), (12) or (13) keep their LOD groups,
                            // and all others are disabled.
                            if (!s.Contains("(12)") && !s.Contains("(11)") && !s.Contains("(13)"))
                            {

                                Utils.DisableLODGroup(seatsTransform.GetChild(i).GetComponent<LODGroup>());
                                seatsTransform.GetChild(i).GetComponent<LODGroup>().enabled = false;
                            }
                        }

                        Destroy(GameObject.Find("CabinSmoke1"));
                        Destroy(GameObject.Find("CabinSmoke2"));
                        Destroy(GameObject.Find("CabinSmoke3"));
           
                        // CabinSmoke4 is moved to a fixed position rather than destroyed, so it
                        // must still exist in the scene.
                        GameObject.Find("CabinSmoke4").GetComponent<Transform>().position = new Vector3(0.0f, 0.8f, 1.24f);
                     
                        postExitEventsTriggered = true;
                    }

                    // Once a Jump behavior is seen, the flag never clears for the rest of the run.
                    if (userPassenger.currentLeafBehavior.Name.Contains("Jump"))
                    {
                        jumpedFromWing = true;
                    }

                    // Before jumping, any wing collider ends the game with
                    // FallFromWingsWrongPlace. After jumping, any inherited unsafe-area collider
                    // ends it with HurtInUnsafeArea.
                    if (!jumpedFromWing)
                    {
                        //did she go outside of the wing (not allowed behind wing x).
                        for (int i = 0; i < wingColliders.Length; i++)
                        {
                            if (wingColliders[i].userIsIn)
                            {
                                unsafeAreaTime = 0;
                                gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.FallFromWingsWrongPlace);
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < unsafeAreaColliders.Length; i++)
                        {
                            if (unsafeAreaColliders[i].userIsIn)
                            {
                                unsafeAreaTime = 0;
                                gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.HurtInUnsafeArea);
                            }
                        }
                    }
                    //was she idle for too long?
                    if (userPassenger.currentLeafBehavior.Name.Contains("Idle"))
                    {
                        // Accumulates only while a behavior named Idle runs, and 40 seconds in
                        // total ends the game.
                        unsafeAreaTime += Time.deltaTime;
                        if (unsafeAreaTime > 40)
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
    /// Calls the base rewind, then handles each cause. It either sets currentTime to a restart
    /// point measured from initialTime before the failed check, or moves the user while the clock
    /// stays where it is.
    /// </summary>
    public override void BackInTime(EvacGameErrorManager.FatalErrorCause gameOverCause)
    {
        base.BackInTime(gameOverCause);
        switch (gameOverCause)
        {
            case EvacGameErrorManager.FatalErrorCause.NoSeatBeltLanding:
                {
                    // 39 seconds is before the 65-second shake window, which leaves time to fasten
                    // the belt.
                    this.currentTime = this.initialTime.AddSeconds(39);

                   

                    break;
                }
            case EvacGameErrorManager.FatalErrorCause.NoOxygenMask:
                {
                    // 23 seconds is two seconds before the masks drop at 25.
                    this.currentTime = this.initialTime.AddSeconds(23);
                    break;
                }

            case EvacGameErrorManager.FatalErrorCause.BurstOnSeats:
                if (this.currentTime.Subtract(this.initialTime).TotalSeconds > 74 && userPassenger.currentSeat == userPassenger.initialSeat)
                {
                    this.userPassenger.AssignSeat(this.airplane.GetSeatOnLeft(this.userPassenger.initialSeat));
                }
                this.currentTime = this.currentTime;
                break;
            case EvacGameErrorManager.FatalErrorCause.KeepLuggage:
                {
                    // Keeps x and y but puts the user back at the initial seat's z, and restarts
                    // at 78 seconds, just after the 75-second start of the evacuation phase.
                    userPassenger.myTransform.position = new Vector3(userPassenger.myTransform.position.x, userPassenger.myTransform.position.y, userPassenger.initialSeat.gameObject.GetComponent<Transform>().position.z);
                    this.currentTime = this.initialTime.AddSeconds(78);
                    break;
                }
            case EvacGameErrorManager.FatalErrorCause.HurtInUnsafeArea:
                {
                    // After jumping, the respawn side depends on whether chosenExit contains R.
                    // Before jumping, the user returns to the OutsideRespawnPlace child of the
                    // chosen exit object.
                    if (jumpedFromWing)
                    {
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
                    }
                    else
                    {

                        this.userPassenger.myTransform.position = GameObject.Find(userPassenger.chosenExit).transform.Find("OutsideRespawnPlace").position;
                        this.userPassenger.myTransform.rotation = GameObject.Find(userPassenger.chosenExit).transform.Find("OutsideRespawnPlace").rotation;
                    }

                    this.currentTime = this.currentTime;
                    break;
                }
            case EvacGameErrorManager.FatalErrorCause.BurstOnAisle:
                if (postWingDoorCollider.userIsIn || preWingDoorCollider.userIsIn)
                {

                    userPassenger.myTransform.position = GameObject.Find("DoorAisleRespawnPlace").transform.position;

                }
                this.currentTime = this.currentTime;
                break;

            default:
                this.currentTime = this.currentTime;
                break;
        }
    }
}
