/*
 * Runs a water-landing evacuation level on top of SimulationManagerForEvacGame. Start finds the
 * scripted "nearby" and "redirect" passengers, gives them voices, caches passenger LOD groups, the
 * two near-overwing boxes and the 2D sound source, and starts a fade-in. Each Update first runs a
 * timeline keyed on simulated seconds since initialTime: explosion, slowed seat-belt check, brace
 * check and emergency lights. It then runs one-shot and timer-based checks on the user passenger
 * that play warnings, log non-fatal errors or call gameOverManager.GameOver, and retargets
 * passengers toward overwing or front exits. A phase state machine then toggles LOD groups,
 * lodBias and noAnimDistance as the user moves forward, and BackInTime rewinds the clock after the
 * seat-belt and brace failures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Schemas;

/// <summary>
/// Several of the bool ...Triggered fields latch an event so its one-time work runs on a single
/// frame; openedWrongExitTriggered, luggageAdviceTriggered, noStopAdviceTriggered and
/// raftAdviceTriggered are also cleared again by Update under some conditions.
/// </summary>
public class SMForA320UnplannedDitchingEG6bis : SimulationManagerForEvacGame
{
    /// <summary>
    /// Seconds the user has kept luggage since the luggage advice played; Update ends the game with
    /// KeepLuggage once it passes 7.
    /// </summary>
    private float luggageTimer;
    /// <summary>
    /// Seconds the user has stood at a seat without a life vest; 10 means game over, and the
    /// seat-idle check also reads a value of 0 as "no warning running".
    /// </summary>
    private float lifeVestTimer;
    /// <summary>
    /// One idle counter shared by the seat and aisle drowning checks; it is only cleared by their
    /// reset branches and by game-over paths, so a count started in one branch can carry into
    /// another.
    /// </summary>
    private float stoppedTime;
    /// <summary>
    /// Keeps the WastedTimeOnSeat or WastedTimeOnAisle log to one entry per idle spell; it is
    /// cleared whenever the idle counter resets.
    /// </summary>
    private bool noStopAdviceTriggered;
    /// <summary>
    /// Set on the first frame of TrySeatingOnRaft and cleared when the user leaves that behaviour,
    /// so every new attempt to sit on a raft gets one advice and one log entry.
    /// </summary>
    private bool raftAdviceTriggered;
    private CallToHeadCollider myCallToHeadCollider;
    private WaterEffectManager myWaterEffectManager;
    /// <summary>
    /// Filled in Start with the same index as passengers, so passengerLODGroups[i] always belongs
    /// to passengers[i].
    /// </summary>
    private LODGroup[] passengerLODGroups;
    /// <summary>
    /// World-space boxes copied from the two wing colliders at Start; the AfterImpact phase tests
    /// passenger positions against these stored copies.
    /// </summary>
    private Bounds nearLeftOverwing;
    private Bounds nearRightOverwing;
    /// <summary>
    /// Phases only move forward, one step per transition, through the switch at the end of Update;
    /// AfterExit has no case there, so once it is reached the LOD settings stay as they are.
    /// </summary>
    private enum EG6OptimizationPhase
    {
        BeforeStarting,
        DuringFlight,
        AfterImpact,
        AfterCallToHead,
        AtDoors1,
        AfterExit
    }
    private EG6OptimizationPhase currentOptimizationPhase;
    /// <summary>
    /// Cached in Start and used only to raise the volume on leaving the plane; the luggage code
    /// looks the same "2DSoundEvent" object up by name instead.
    /// </summary>
    private AudioSource twoDSoundAudioSource;

    /// <summary>
    /// Assigned from outside this class; Update plays it once after 20 simulated seconds and calls
    /// Stop on every frame after 63.
    /// </summary>
    public ExplosionManager explosionManager;
    private bool explosionTriggered;
    /// <summary>
    /// Latches sending the nearby passenger to exit 2L the first time the user has a life vest.
    /// </summary>
    private bool nearbyPassengerExitTriggered;
    private bool openedWrongExitTriggered;
    /// <summary>
    /// Set in Start from passenger names; Update uses both without null checks, so the scene must
    /// contain passengers whose names include "nearby" and "redirect".
    /// </summary>
    private Passenger nearbyPassenger;
    private Passenger redirectPassenger;
    private bool luggageAdviceTriggered;
    private bool waterActivationTriggered;
    /// <summary>
    /// Set the first time the user triggers the call-to-head collider; the AfterImpact phase waits
    /// for it before enabling overwing passengers.
    /// </summary>
    private bool callToHeadTriggered;
    /// <summary>
    /// Latches the crew reaction to the user first entering the Doors1 aisle.
    /// </summary>
    private bool userAtFrontDoorsTriggered;

    protected override void Awake()
    {
        base.Awake();
    }
    protected override void Start()
    {
        base.Start();

        // Level name and number are written into the shared logger so that the events logged below
        // are tagged with this level.
        EvacGameLogger.loggerInstance.levelName = "WaterLanding";
        EvacGameLogger.loggerInstance.levelNum = 2;

        // Matches by substring on each passenger's name; if several names match, the last one
        // wins, and a name containing both words would fill both roles.
        for (int i = 0; i < passengers.Length; i++)
        {
            if (passengers[i].name.Contains("nearby"))
            {
                nearbyPassenger = passengers[i];
                AudioSource nearbyPassengerVoice = nearbyPassenger.gameObject.AddComponent<AudioSource>();
                // Fully 3D voice: full volume within 2 units, fading out to 15, with a 90-degree
                // spread; the same setup is used for the redirect passenger.
                nearbyPassengerVoice.spatialBlend = 1;
                nearbyPassengerVoice.maxDistance = 15;
                nearbyPassengerVoice.spread = 90;
                nearbyPassengerVoice.minDistance = 2;
                // TalkingHumanPassenger is added after the AudioSource; the raft code later uses
                // this component's presence to decide whether a voice still has to be added.
                nearbyPassenger.gameObject.AddComponent<TalkingHumanPassenger>();
            }
            if (passengers[i].name.Contains("redirect"))
            {
                redirectPassenger = passengers[i];
                AudioSource redirectPassengerVoice = redirectPassenger.gameObject.AddComponent<AudioSource>();
                redirectPassengerVoice.spatialBlend = 1;
                redirectPassengerVoice.maxDistance = 15;
                redirectPassengerVoice.spread = 90;
                redirectPassengerVoice.minDistance = 2;
                redirectPassenger.gameObject.AddComponent<TalkingHumanPassenger>();
            }
        }

        // Both objects are looked up once; Update reads wasTriggeredByUser and activated from them
        // on every frame.
        myCallToHeadCollider = FindObjectOfType<CallToHeadCollider>();
        myWaterEffectManager = FindObjectOfType<WaterEffectManager>();

        // The idle counter starts at zero so that the drowning checks count only time spent after
        // the level begins.
        stoppedTime = 0;

        // An entry is stored for every passenger, even one without an LODGroup, so that indices
        // stay aligned with passengers.
        passengerLODGroups = new LODGroup[passengers.Length];
        for (int i = 0; i < passengers.Length; i++)
        {
            passengerLODGroups[i] = passengers[i].GetComponent<LODGroup>();
        }
        currentOptimizationPhase = EG6OptimizationPhase.BeforeStarting;
        // Bounds is a struct, so these are snapshots of the collider boxes at Start and do not
        // follow the colliders if they move later.
        nearLeftOverwing = GameObject.Find("LeftWingCloseToDoor").GetComponent<BoxCollider>().bounds;
        nearRightOverwing = GameObject.Find("RightWingCloseToDoor").GetComponent<BoxCollider>().bounds;
        twoDSoundAudioSource = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
        // The fade-in runs alongside Update; its lodBias changes are later overridden by the
        // optimisation phases.
        StartCoroutine(FadeIn());
    }

    /// <summary>
    /// Holds lodBias at 0 for the first 1.5 seconds (scaled time), then starts a 3-second fade-in
    /// and sets lodBias to 0.5, where it stays until the DuringFlight phase changes it after 80
    /// simulated seconds.
    /// </summary>
    IEnumerator FadeIn()
    {
        QualitySettings.lodBias = 0f;
        yield return new WaitForSeconds(1.5f);
        FadeInOut.instance.FadeIn(3.0f);
        QualitySettings.lodBias = 0.5f;
    }

    /// <summary>
    /// The scenario logic runs only while the clock is running and the user has a leaf behaviour;
    /// the mustShowInflate update and the LOD phase switch after that block run on every frame
    /// regardless.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (simulationClockSpeed > 0 && userPassenger.currentLeafBehavior != null)
        {
            // Fires once, 20 simulated seconds after the start, and also turns the user GUI on.
            if (explosionTriggered == false)
            {
                if (currentTime.Subtract(initialTime).TotalSeconds > 20)
                {
                    explosionManager.Play();
                    explosionTriggered = true;
                    evacGameUserControls.showGUI = true;
                }
            }
            // Between 45 and 50 simulated seconds the clock runs at one third of normal speed, and
            // every frame in that window ends the game with NoSeatBelt if the belt is not
            // fastened.
            if (currentTime.Subtract(initialTime).TotalSeconds > 45)
            {
                if (currentTime.Subtract(initialTime).TotalSeconds < 50)
                {
                    simulationClockSpeed = 0.333333343f;
                    if (userPassenger.hasSeatBeltFastened == false)
                    {
                        gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.NoSeatBelt);
                    }
                }
            }
            // The one-second window from 50 to 51 seconds puts the clock back to normal speed
            // after the slowed window.
            if (currentTime.Subtract(initialTime).TotalSeconds > 50)
            {
                if (currentTime.Subtract(initialTime).TotalSeconds < 51)
                {
                    simulationClockSpeed = 1f;
                }
            }
            // Stop is called on every frame after 63 seconds, not just once.
            if (explosionTriggered == true)
            {
                if (currentTime.Subtract(initialTime).TotalSeconds > 63)
                {
                    explosionManager.Stop();
                }
            }
            // Between 70 and 73 seconds, a user who is either not bracing or not belted gets the
            // NoBrace game over; BackInTime rewinds to 58 seconds for this cause.
            if (userPassenger.isBracing == false || userPassenger.hasSeatBeltFastened == false)
            {
                if (currentTime.Subtract(initialTime).TotalSeconds > 70)
                {
                    if (currentTime.Subtract(initialTime).TotalSeconds < 73)
                    {
                        gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.NoBrace);
                    }
                }
            }
            // During 73 to 80 seconds, the emergency lights are switched on and, unless
            // isNonFearful, hurt visuals are enabled globally; both are repeated on every frame in
            // the window, with a name lookup each time.
            if (currentTime.Subtract(initialTime).TotalSeconds > 73)
            {
                if (currentTime.Subtract(initialTime).TotalSeconds < 80)
                {
                    GameObject.Find("A320_Lights").GetComponent<EmergencyLightManager>().On();
                    if (!isNonFearful)
                    {
                        PassengerPersonalizationManager.globalEnableHurt = true;
                    }
                }
            }

            // Covers a user who is still assigned a seat but has stood up without a life vest; the
            // nearby passenger warns once and a 10-second countdown starts.
            if (userPassenger.currentSeat != null)
            {
                if (userPassenger.isSeated == false && userPassenger.hasLifeVest == false)
                {
                    // lookAtUser doubles as the latch for this warning: the clip, subtitle and
                    // StandNoVest log happen only on the frame it switches from false to true.
                    if (nearbyPassenger.lookAtUser == false)
                    {
                        AudioSource passengerNearbySound = nearbyPassenger.GetComponent<AudioSource>();
                        passengerNearbySound.loop = false;
                        if (!isNonFearful)
                        {
                            // When isNonFearful is set, no clip is loaded here, so Play uses
                            // whatever clip the source already holds.
                            passengerNearbySound.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV6/" + currentLanguage + "/NP7");
                        }
                        passengerNearbySound.volume = 1;
                        passengerNearbySound.Play();
                        if (useSubtitles && SubtitleManager.subtitleManagerInstance)
                        {
if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non hai sentito? Mettiti il giubbotto di salvataggio che trovi sotto il sedile.\\nHey! Mettiti il giubbotto!");
else
SubtitleManager.subtitleManagerInstance.StartNewSubtitle("你没听到吗?把你座位底下的救生衣穿上.\\n嘿! 把救生衣穿上!");
                        }
                        EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.StandNoVest));
                    }
                    nearbyPassenger.lookAtUser = true;
                    // For example, standing without a vest for about 10 seconds of frames pushes
                    // the timer past 10, which clears the look and timer and ends the game with
                    // NoTakeLifeVest.
                    lifeVestTimer += Time.deltaTime;
                    if (lifeVestTimer > 10)
                    {
                        nearbyPassenger.GetComponent<AudioSource>().loop = false;
                        nearbyPassenger.lookAtUser = false;
                        lifeVestTimer = 0;
                        gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.NoTakeLifeVest);
                    }
                }
                else
                {
                    // Sitting back down or wearing a vest stops the nearby passenger looking at
                    // the user and resets the countdown, so the next stand-up warns again from
                    // zero.
                    nearbyPassenger.GetComponent<AudioSource>().loop = false;
                    nearbyPassenger.lookAtUser = false;
                    lifeVestTimer = 0;
                }
            }

            // Runs once: as soon as the user has a vest, the nearby passenger is sent toward the
            // left exit with a behaviour that checks carts after arriving.
            if (!nearbyPassengerExitTriggered && userPassenger.hasLifeVest)
            {
                nearbyPassengerExitTriggered = true;
                Schemas.PersonBehaviorType leafBehavior = new PersonBehaviorType();
                leafBehavior.Name = "ExitPlane_CheckCartsAfterReachingExit";
                leafBehavior.Target = "2L"; // Name of the left exit next to the left wing.
                nearbyPassenger.SetTrackBehavior(leafBehavior);
            }

            // On the first frame the user holds luggage, the 2D instructor clip, a subtitle and a
            // TakenLuggage log are produced, and the keep-luggage timer starts from 0.
            if (userPassenger.hasLuggage && !luggageAdviceTriggered)
            {
                luggageAdviceTriggered = true;
                AudioSource instructorLuggage = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
                instructorLuggage.loop = false;
                if (!isNonFearful)
                {
                    instructorLuggage.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV6/" + currentLanguage + "/GP10");
                }
                instructorLuggage.volume = 1;
                instructorLuggage.Play();
                if (useSubtitles && SubtitleManager.subtitleManagerInstance)
                {
if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Perché hai preso il bagaglio?\\nMollalo! Lascia il bagaglio. Ti rallenta.");
else
SubtitleManager.subtitleManagerInstance.StartNewSubtitle("你为什么还拿着你的行李?\\n把它放下! 别管行李.它会拖累你的速度.");
                }
                luggageTimer = 0;
                EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.TakenLuggage));
            }

            // Dropping the luggage resets the timer but leaves luggageAdviceTriggered set, so
            // picking it up again restarts the countdown without repeating the advice.
            if (luggageAdviceTriggered && !userPassenger.hasLuggage)
            {
                GameObject.Find("2DSoundEvent").GetComponent<AudioSource>().loop = false;
                luggageTimer = 0;
            }

            // For example, holding luggage for 5 seconds, dropping it, then picking it up again
            // needs a further 7 seconds of holding, counted from 0, before KeepLuggage ends the
            // game.
            if (luggageAdviceTriggered && userPassenger.hasLuggage)
            {
                luggageTimer += Time.deltaTime;
                if (luggageTimer > 7.0f)
                {
                    GameObject.Find("2DSoundEvent").GetComponent<AudioSource>().loop = false;
                    // Clearing the latch here means a later run of this code, for example after a
                    // rewind, plays the luggage advice again.
                    luggageAdviceTriggered = false;
                    luggageTimer = 0;
                    gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.KeepLuggage);
                }
            }

            // Runs once, on the first frame the water effect is active: passengers heading for the
            // 2R or 2L exits, and non-KO passengers from rows above 20, are retargeted to the
            // overwing exits on the same side.
            if (myWaterEffectManager.activated && !waterActivationTriggered)
            {
                // These counters are shared by the exit-bound passengers and the back-row
                // passengers, so the first three passengers sent to a side, taken in array order,
                // get Overwing1 and any more get Overwing2.
                int numPassengersRedirectedLeft = 0;
                int numPassengersRedirectedRight = 0;
                for (int i = 0; i < passengers.Length; i++)
                {
                    // The two scripted passengers are skipped here; the redirect passenger gets
                    // its own target after the loop.
                    if (passengers[i] != nearbyPassenger && passengers[i] != redirectPassenger && passengers[i].mainBehavior != null)
                    {
                        if (passengers[i].mainBehavior.behaviorName.Contains("Exit") && passengers[i].mainBehavior.target != null)
                        {
                            if (passengers[i].mainBehavior.target.Equals("2R")) // If exit is on the right: "ExitPlane" behavior with target "2R".
                            {
                                PersonBehaviorType leafBehavior2 = new PersonBehaviorType();
                                leafBehavior2.Name = "ExitPlane_StopAtExit";
                                // For example, if two 2R passengers are handled first, a later D
                                // or E seat passenger from row 22 takes the third RightOverwing1
                                // slot, and the next one gets RightOverwing2.
                                if (numPassengersRedirectedRight < 3)
                                {
                                    leafBehavior2.Target = "RightOverwing1";
                                    numPassengersRedirectedRight++;
                                }
                                else
                                {
                                    leafBehavior2.Target = "RightOverwing2";
                                }
                                passengers[i].SetTrackBehavior(leafBehavior2);
                            }
                            else if (passengers[i].mainBehavior.target.Equals("2L"))
                            {
                                PersonBehaviorType leafBehavior3 = new PersonBehaviorType();
                                leafBehavior3.Name = "ExitPlane_StopAtExit";
                                if (numPassengersRedirectedLeft < 3)
                                {
                                    leafBehavior3.Target = "LeftOverwing1";
                                    numPassengersRedirectedLeft++;
                                }
                                else
                                {
                                    leafBehavior3.Target = "LeftOverwing2";
                                }
                                passengers[i].SetTrackBehavior(leafBehavior3);
                            }
                        }
                        else if (!passengers[i].mainBehavior.behaviorName.Contains("KO") && passengers[i].initialSeat.row > 20)
                        {
                            if (passengers[i].initialSeat.column == SeatColumnType.B || passengers[i].initialSeat.column == SeatColumnType.C)
                            {
                                PersonBehaviorType leafBehavior4 = new PersonBehaviorType();
                                leafBehavior4.Name = "ExitPlane_StopAtExit";
                                if (numPassengersRedirectedLeft < 3)
                                {
                                    leafBehavior4.Target = "LeftOverwing1";
                                    numPassengersRedirectedLeft++;
                                }
                                else
                                {
                                    leafBehavior4.Target = "LeftOverwing2";
                                }
                                passengers[i].SetTrackBehavior(leafBehavior4);
                            }
                            else if (passengers[i].initialSeat.column == SeatColumnType.D || passengers[i].initialSeat.column == SeatColumnType.E)
                            {
                                PersonBehaviorType leafBehavior5 = new PersonBehaviorType();
                                leafBehavior5.Name = "ExitPlane_StopAtExit";
                                if (numPassengersRedirectedRight < 3)
                                {
                                    leafBehavior5.Target = "RightOverwing1";
                                    numPassengersRedirectedRight++;
                                }
                                else
                                {
                                    leafBehavior5.Target = "RightOverwing2";
                                }
                                passengers[i].SetTrackBehavior(leafBehavior5);
                            }
                        }
                    }
                }
                // The latch is set after the loop; the redirect passenger is then sent to the
                // second right overwing exit.
                waterActivationTriggered = true;

                PersonBehaviorType redirectPassengerBehavior = new PersonBehaviorType();
                redirectPassengerBehavior.Name = "ExitPlane_StopAtExit";
                redirectPassengerBehavior.Target = "RightOverwing2";
                redirectPassenger.SetTrackBehavior(redirectPassengerBehavior);

                // Turning the capsule into a trigger means it no longer physically blocks
                // movement, while still reporting overlaps.
                GameObject.Find("RedirectCollider2R").GetComponent<CapsuleCollider>().isTrigger = true;
            }

            // Opening floor-level door 2R ends the game with WaterDoor; the door is found by the
            // behaviour's target name and handed to the game-over manager.
            if (userPassenger.currentLeafBehavior.Name.Equals("OpenFloorLevelDoor") && userPassenger.currentLeafBehavior.Target.Equals("2R") && !openedWrongExitTriggered)
            {
                stoppedTime = 0;
                openedWrongExitTriggered = true;

                // Stops the nearby passenger's cart-check behaviour from playing while the
                // game-over sequence runs.
                nearbyPassenger.GetComponent<CheckDoorBlockedByCartsBehavior>().noPlay = true;

                gameOverManager.openedDoor = GameObject.Find(userPassenger.currentLeafBehavior.Target).GetComponent<Door>();
                gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.WaterDoor);
            }
            else
            {
                // The latch is cleared on every frame in which the user is not opening 2R.
                openedWrongExitTriggered = false;
            }

            // While the user's call-to-head trigger is active, this runs on every frame:
            // passengers bound for an overwing exit who have not yet reached one are diverted to
            // the front exit on the same side.
            if (myCallToHeadCollider.wasTriggeredByUser)
            {
                for (int i = 0; i < passengers.Length; i++)
                {
                    // Only passengers with an exit main behaviour, a target and no chosen exit yet
                    // are considered; passengers who already have an exit keep it.
                    if ((passengers[i] != nearbyPassenger) && (passengers[i].mainBehavior != null) && (passengers[i].mainBehavior.target != null) && (passengers[i].mainBehavior.behaviorName.Contains("Exit")) && (passengers[i].chosenExit == string.Empty))
                    {
                        // Passengers currently in a row 10 or 11 seat are left alone; a passenger
                        // with no current seat qualifies.
                        if ((passengers[i].currentSeat == null) || ((passengers[i].currentSeat.row != 10) && (passengers[i].currentSeat.row != 11)))
                        {
                            switch (passengers[i].mainBehavior.target)
                            {
                                case "RightOverwing1":
                                    // For example, a passenger targeting RightOverwing1 from row
                                    // 15 is sent to 1R only once seats 10D, 10E and 10F are all
                                    // occupied; one from row 5 is sent immediately.
                                    if ((passengers[i].initialSeat.row < 10) || (airplane.FindSeat(10, SeatColumnType.D).free == false && airplane.FindSeat(10, SeatColumnType.E).free == false && airplane.FindSeat(10, SeatColumnType.F).free == false))
                                    {
                                        PersonBehaviorType leafBehavior = new PersonBehaviorType();
                                        leafBehavior.Name = "ExitPlane";
                                        leafBehavior.Target = "1R";
                                        passengers[i].SetTrackBehavior(leafBehavior);
                                    }
                                    break;
                                // Overwing2 targets test the three row 11 seats on their side
                                // instead of row 10.
                                case "RightOverwing2":
                                    if ((passengers[i].initialSeat.row < 10) || (airplane.FindSeat(11, SeatColumnType.D).free == false && airplane.FindSeat(11, SeatColumnType.E).free == false && airplane.FindSeat(11, SeatColumnType.F).free == false))
                                    {
                                        PersonBehaviorType leafBehavior = new PersonBehaviorType();
                                        leafBehavior.Name = "ExitPlane";
                                        leafBehavior.Target = "1R";
                                        passengers[i].SetTrackBehavior(leafBehavior);
                                    }
                                    break;
                                // The left-side cases mirror the right-side ones with seats A to C
                                // and exit 1L.
                                case "LeftOverwing1":
                                    if ((passengers[i].initialSeat.row < 10) || (airplane.FindSeat(10, SeatColumnType.A).free == false && airplane.FindSeat(10, SeatColumnType.B).free == false && airplane.FindSeat(10, SeatColumnType.C).free == false))
                                    {
                                        PersonBehaviorType leafBehavior = new PersonBehaviorType();
                                        leafBehavior.Name = "ExitPlane";
                                        leafBehavior.Target = "1L";
                                        passengers[i].SetTrackBehavior(leafBehavior);
                                    }
                                    break;
                                case "LeftOverwing2":
                                    if ((passengers[i].initialSeat.row < 10) || (airplane.FindSeat(11, SeatColumnType.A).free == false && airplane.FindSeat(11, SeatColumnType.B).free == false && airplane.FindSeat(11, SeatColumnType.C).free == false))
                                    {
                                        PersonBehaviorType leafBehavior = new PersonBehaviorType();
                                        leafBehavior.Name = "ExitPlane";
                                        leafBehavior.Target = "1L";
                                        passengers[i].SetTrackBehavior(leafBehavior);
                                    }
                                    break;
                            }
                        }
                    }
                }

                // The crew react only once: Flight Assistant 1 speaks, unless isNonFearful, looks
                // at the user and plays GoLeft, while every other crew member plays GoRight.
                if (!callToHeadTriggered)
                {
                    callToHeadTriggered = true;
                    for (int i = 0; i < crew.Length; i++)
                    {
                        if (crew[i].name == "Flight Assistant 1")
                        {
                            if (!isNonFearful)
                            {
                                string subtitle = string.Empty;
                                if (useSubtitles)
                                {
                                    if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
                                        subtitle = "Da questa parte!\\nDa questa parte, da questa parte.\\nVenite, venite da questa parte!";
                                    else
                                        subtitle = "这边走!\\n这边走, 这边走.\\n过来, 这边走!";
                                }
                                // The clip path and subtitle are passed together to the
                                // flow-on-exit behaviour; when subtitles are off, the subtitle is
                                // an empty string.
                                crew[i].GetComponent<EvacGameManageFlowOnExitBehavior>().PlayClip("Sounds/EvacGameSounds/LV6/" + currentLanguage + "/FA13", subtitle);
                            }
                            crew[i].lookAtUser = true;
                            crew[i].GetComponent<Animator>().Play("CrewSpecific.GoLeft");
                        }
                        else
                        {
                            crew[i].GetComponent<Animator>().Play("CrewSpecific.GoRight");
                        }
                    }
                }
            }

            // Runs once, on the first frame the user stands in the Doors1 aisle, with the same
            // crew pattern as the call-to-head reaction but a different clip.
            if (!userAtFrontDoorsTriggered)
            {
                if (userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.Doors1))
                {
                    userAtFrontDoorsTriggered = true;
                    for (int i = 0; i < crew.Length; i++)
                    {
                        if (crew[i].name == "Flight Assistant 1")
                        {
                            if (!isNonFearful)
                            {
                                string subtitle = string.Empty;
                                if (useSubtitles)
                                {
                                    if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
                                        subtitle = "Andate in fondo! Sedetevi giù!\\nDa questa parte, andate in fondo, sedetevi giù!";
                                    else
                                        subtitle = "去最末尾! 坐下!\\n这边走, 去最末尾! 坐下!";
                                }
                                crew[i].GetComponent<EvacGameManageFlowOnExitBehavior>().PlayClip("Sounds/EvacGameSounds/LV6/" + currentLanguage + "/FA14", subtitle);
                            }
                            crew[i].lookAtUser = true;
                            crew[i].GetComponent<Animator>().Play("CrewSpecific.GoLeft");
                        }
                        else
                        {
                            crew[i].GetComponent<Animator>().Play("CrewSpecific.GoRight");
                        }
                    }
                }
            }

            // Until the user has chosen an exit, this branch checks early inflation and idle time;
            // once an exit is chosen, the branch after it checks for leaving without an inflated
            // vest.
            if (userPassenger.chosenExit.Equals(string.Empty))
            {
                // Inflating counts as early whenever the user is more than 1.3 units of floor
                // distance from both 1L and 1R; for example, inflating 1.0 from 1L is allowed even
                // if 1R is far away.
                if (userPassenger.hasInflatedLiveVest && Utils.FloorDistance(userPassenger.transform.position, GameObject.Find("1L").transform.position) > 1.3f && Utils.FloorDistance(userPassenger.transform.position, GameObject.Find("1R").transform.position) > 1.3f)
                {
                    stoppedTime = 0;
                    gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.EarlyInflateLiveVest);
                }
                // Seat row 0 is excluded, so this branch covers only seats with a positive row;
                // anything else goes to the aisle check below.
                if (userPassenger.GetCurrentSeat() != null && userPassenger.currentSeat.row > 0)
                {
                    if (userPassenger.hasLifeVest)
                    {
                        // With a vest on, side-stepping toward a target containing "Right" ends
                        // the game at once with DrownOnSeats.
                        if (userPassenger.currentLeafBehavior.Name.Contains("SideStep") && userPassenger.currentLeafBehavior.Target.Contains("Right"))
                        {
                            stoppedTime = 0;
                            noStopAdviceTriggered = false;
                            gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.DrownOnSeats);
                        }
                        else if (!userPassenger.currentLeafBehavior.Name.Contains("SideStep") && !userPassenger.currentLeafBehavior.Name.Contains("StepOnAisle") && !userPassenger.currentLeafBehavior.Name.Contains("TakeAndWearLifeVest"))
                        {
                            // Any other behaviour than side-stepping, stepping onto the aisle or
                            // taking a vest counts as idle time at the seat.
                            stoppedTime += Time.deltaTime;
                            // For example, 10 idle seconds log WastedTimeOnSeat once, and 20 idle
                            // seconds end the game with DrownOnSeats, resetting the counter and
                            // the advice latch.
                            if (stoppedTime > 20)
                            {
                                stoppedTime = 0;
                                noStopAdviceTriggered = false;
                                gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.DrownOnSeats);
                            }
                            else if (stoppedTime > 10 && !noStopAdviceTriggered)
                            {
                                noStopAdviceTriggered = true;
                                EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.WastedTimeOnSeat));
                            }
                        }
                        else
                        {
                            stoppedTime = 0;
                            noStopAdviceTriggered = false;
                        }
                    }
                    else // Has not taken the lifevest.
                    {
                        // Without a vest, idle time counts only after 95 simulated seconds, only
                        // while the nearby passenger's countdown is not running, and not while the
                        // user is taking a vest; there is no 10-second log in this case.
                        if (currentTime.Subtract(initialTime).TotalSeconds > 95 && lifeVestTimer == 0 && !userPassenger.currentLeafBehavior.Name.Contains("TakeAndWearLifeVest"))
                        {
                            stoppedTime += Time.deltaTime;
                            if (stoppedTime > 20)
                            {
                                stoppedTime = 0;
                                gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.DrownOnSeats);
                            }
                        }
                        else
                        {
                            stoppedTime = 0;
                        }
                    }
                }
                else
                {
                    // In the aisle, idle means zero speed outside the Doors1 aisle with no
                    // luggage; luggage is excluded here because its own 7-second timer applies.
                    if (evacGameUserControls.currentSpeed == 0 && !userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.Doors1) && !userPassenger.hasLuggage)
                    {
                        // The same 10-second log and 20-second game-over thresholds apply, with
                        // WastedTimeOnAisle and DrownOnAisle.
                        stoppedTime += Time.deltaTime;
                        if (stoppedTime > 20)
                        {
                            stoppedTime = 0;
                            noStopAdviceTriggered = false;
                            gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.DrownOnAisle);
                        }
                        else if (stoppedTime > 10 && !noStopAdviceTriggered)
                        {
                            noStopAdviceTriggered = true;
                            EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.WastedTimeOnAisle));
                        }
                    }
                    else
                    {
                        stoppedTime = 0;
                        noStopAdviceTriggered = false;
                    }
                }
            }
            else
            {
                // With an exit chosen, Flight Assistant 1 is given an empty clip path and subtitle
                // on every frame.
                for (int i = 0; i < crew.Length; i++)
                {
                    if (crew[i].name == "Flight Assistant 1")
                    {
                        crew[i].GetComponent<EvacGameManageFlowOnExitBehavior>().PlayClip(string.Empty, string.Empty);
                    }
                }
                if (!userPassenger.hasInflatedLiveVest)
                {
                    // chosenExit is a scene object name; the exit side is read from an uppercase R
                    // or L in that name, and the Contains test is case-sensitive.
                    Transform chosenExitTransform = GameObject.Find(userPassenger.chosenExit).transform;
                    // Going more than 2 units outward past the door without an inflated vest ends
                    // the game; for example, with 1R at x = 5 the user fails at x > 7, and with 1L
                    // at x = 5 at x < 3.
                    if (chosenExitTransform.name.Contains("R") && userPassenger.transform.position.x > (chosenExitTransform.transform.position.x + 2))
                    {
                        gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.NoLifeVest);
                    }
                    if (chosenExitTransform.name.Contains("L") && userPassenger.transform.position.x < (chosenExitTransform.transform.position.x - 2))
                    {
                        gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.NoLifeVest);
                    }
                }
            }

            // On the first frame of TrySeatingOnRaft, everyone already seated on that raft looks
            // at the user, and the nearest high-quality male passenger tells the user off; the
            // latch is cleared when the behaviour changes.
            if (userPassenger.currentLeafBehavior.Name == "TrySeatingOnRaft")
            {
                if (!raftAdviceTriggered)
                {
                    raftAdviceTriggered = true;
                    // The raft is found under the object named by the behaviour's target; each
                    // child of Seats is a seat whose first child, if any, is the passenger sitting
                    // there.
                    Transform parentForRaftSeats = GameObject.Find(userPassenger.currentLeafBehavior.Target).transform.Find("A320_SlideRaft").Find("Seats");
                    Person passengerThatTalks = null;
                    float minimumFloorDistance = float.MaxValue;
                    for (int i = 0; i < parentForRaftSeats.childCount; i++)
                    {
                        Transform raftSeat = parentForRaftSeats.GetChild(i);
                        if (raftSeat.childCount > 0)
                        {
                            Person p = raftSeat.GetChild(0).GetComponent<Person>();
                            p.lookAtUser = true;
                            // Keeps the closest candidate by floor distance; for example, eligible
                            // passengers at 4 and 2.5 units leave the one at 2.5 chosen, and
                            // female or not highQuality passengers never speak.
                            if (p.GetComponent<PassengerPersonalizationManager>().highQuality && !p.GetComponent<PassengerPersonalizationManager>().female && Utils.FloorDistance(raftSeat.position, userPassenger.transform.position) < minimumFloorDistance)
                            {
                                passengerThatTalks = p;
                                minimumFloorDistance = Utils.FloorDistance(raftSeat.position, userPassenger.transform.position);
                            }
                        }
                    }
                    // If no eligible passenger is seated, nothing is played, but the
                    // SitOnRaftBlocking log below is still written.
                    if(passengerThatTalks != null)
                    {
                        // A passenger without TalkingHumanPassenger also has no voice yet, so a 3D
                        // AudioSource is added first; minDistance is set below for both new and
                        // existing sources.
                        if(passengerThatTalks.GetComponent<TalkingHumanPassenger>() == null)
                        {
                            AudioSource passengerSound = passengerThatTalks.gameObject.AddComponent<AudioSource>();
                            passengerSound.spatialBlend = 1;
                            passengerSound.maxDistance = 15;
                            passengerThatTalks.gameObject.AddComponent<TalkingHumanPassenger>();
                        }
                        AudioSource passengerRaftSound = passengerThatTalks.GetComponent<AudioSource>();
                        if (!isNonFearful)
                        {
                            passengerRaftSound.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV6/" + currentLanguage + "/GP16");
                        }
                        passengerRaftSound.minDistance = 3;
                        passengerRaftSound.loop = false;
                        passengerRaftSound.Play();
                        if (useSubtitles && SubtitleManager.subtitleManagerInstance)
                        {
if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non intralciare gli altri! Vieni qui a sederti vicino a noi.");
else
SubtitleManager.subtitleManagerInstance.StartNewSubtitle("别拖累其他人的速度! 过来,坐在我们旁边.");
                        }
                    }
                    // Logged once per raft attempt, whether or not anyone spoke.
                    EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.SitOnRaftBlocking));
                }
            }
            else
            {
                raftAdviceTriggered = false;
            }
        }

        // The inflate control is shown once an exit is chosen or while the user is in the Doors1
        // or WingsTo1 aisle; a found aisle counts as true.
        evacGameUserControls.mustShowInflate = ((userPassenger.chosenExit != string.Empty) || userPassenger.currentAisles.Find(a => a.aisleName == Aisle.AisleName.Doors1) || userPassenger.currentAisles.Find(a => a.aisleName == Aisle.AisleName.WingsTo1));

        // Each phase adjusts which passengers and seats use LOD groups and how far animation runs,
        // and moves to the next phase when its condition is met; passengers named "Passenger 12",
        // "Passenger 23", "Passenger redirect" and "Passenger nearby" are never toggled by these
        // loops.
        switch (currentOptimizationPhase)
        {
            // Runs on the first Update only: LOD groups of passengers from rows 20 and below are
            // disabled, and noAnimDistance is set to 3.
            case EG6OptimizationPhase.BeforeStarting:
                for (int i = 0; i < passengers.Length; i++)
                {
                    if ((passengers[i].initialSeat.row <= 20) && (passengers[i].name != "Passenger 12") && (passengers[i].name != "Passenger 23") && (passengers[i].name != "Passenger redirect") && (passengers[i].name != "Passenger nearby"))
                    {
                        Utils.DisableLODGroup(passengerLODGroups[i]);
                        passengerLODGroups[i].enabled = false;
                    }
                }
                SimulationManager.simulationManagerInstance.noAnimDistance = 3f;
                currentOptimizationPhase = EG6OptimizationPhase.DuringFlight;
                break;
            case EG6OptimizationPhase.DuringFlight:
                // After 80 simulated seconds, passengers from rows 15 to 20 get their LOD groups
                // back, and lodBias and noAnimDistance are raised.
                if (currentTime.Subtract(initialTime).TotalSeconds > 80)
                {
                    for (int i = 0; i < passengers.Length; i++)
                    {
                        if ((passengers[i].initialSeat.row > 14) && (passengers[i].initialSeat.row <= 20) && (passengers[i].name != "Passenger 12") && (passengers[i].name != "Passenger 23") && (passengers[i].name != "Passenger redirect") && (passengers[i].name != "Passenger nearby"))
                        {
                            Utils.EnableLODGroup(passengerLODGroups[i]);
                            passengerLODGroups[i].enabled = true;
                        }
                    }
                    QualitySettings.lodBias = 1.5f;
                    SimulationManager.simulationManagerInstance.noAnimDistance = 12.0f;
                    // The "Low" MobileQuality preference uses the smaller values 1 and 8 instead
                    // of 1.5 and 12.
                    if (PlayerPrefs.GetString("MobileQuality", string.Empty) == "Low")
                    {
                        QualitySettings.lodBias = 1;
                        SimulationManager.simulationManagerInstance.noAnimDistance = 8.0f;
                    }
                    currentOptimizationPhase = EG6OptimizationPhase.AfterImpact;
                }
                break;
            case EG6OptimizationPhase.AfterImpact:
                // Once the water is active, these higher values are set again on every frame while
                // the phase stays AfterImpact.
                if (waterActivationTriggered)
                {
                    QualitySettings.lodBias = 1.7f;
                    SimulationManager.simulationManagerInstance.noAnimDistance = 15.0f;
                }
                // After the call to head, passengers with an overwing exit whose position, lifted
                // 2 units in y, lies inside that side's near-wing box get their LOD groups back,
                // and the phase advances.
                if (callToHeadTriggered)
                {
                    for (int i = 0; i < passengers.Length; i++)
                    {
                        if ((passengers[i].chosenExit.Contains("RightOverwing") && nearRightOverwing.Contains(new Vector3(passengers[i].transform.position.x, passengers[i].transform.position.y + 2, passengers[i].transform.position.z))) || 
                            (passengers[i].chosenExit.Contains("LeftOverwing") && nearLeftOverwing.Contains(new Vector3(passengers[i].transform.position.x, passengers[i].transform.position.y + 2, passengers[i].transform.position.z))))
                        {
                            if ((passengers[i].name != "Passenger 12") && (passengers[i].name != "Passenger 23") && (passengers[i].name != "Passenger redirect") && (passengers[i].name != "Passenger nearby"))
                            {
                                Utils.EnableLODGroup(passengerLODGroups[i]);
                                passengerLODGroups[i].enabled = true;
                            }
                        }
                    }
                    SimulationManager.simulationManagerInstance.noAnimDistance = 15.0f;
                    currentOptimizationPhase = EG6OptimizationPhase.AfterCallToHead;
                }
                else // Before call to head.
                {
                    // Until the call to head, any passenger that has chosen an exit is hidden from
                    // LOD on every frame.
                    for (int i = 0; i < passengers.Length; i++)
                    {
                        if ((passengers[i].chosenExit != string.Empty) && (passengers[i].name != "Passenger 12") && (passengers[i].name != "Passenger 23") && (passengers[i].name != "Passenger redirect") && (passengers[i].name != "Passenger nearby"))
                        {
                            Utils.DisableLODGroup(passengerLODGroups[i]);
                            passengerLODGroups[i].enabled = false;
                        }
                    }
                }
                break;
            case EG6OptimizationPhase.AfterCallToHead:
                // When the user reaches the Doors1 aisle, passengers leaving by 1L or 1R are
                // shown, and the phase advances.
                if (userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.Doors1))
                {
                    for (int i = 0; i < passengers.Length; i++)
                    {
                        if ((passengers[i].chosenExit == "1L") || (passengers[i].chosenExit == "1R"))
                        {
                            if ((passengers[i].name != "Passenger 12") && (passengers[i].name != "Passenger 23") && (passengers[i].name != "Passenger redirect") && (passengers[i].name != "Passenger nearby"))
                            {
                                Utils.EnableLODGroup(passengerLODGroups[i]);
                                passengerLODGroups[i].enabled = true;
                            }
                        }
                    }
                    currentOptimizationPhase = EG6OptimizationPhase.AtDoors1;
                }
                break;
            case EG6OptimizationPhase.AtDoors1:
                // Waits until the user has chosen an exit, then runs once and moves to AfterExit.
                if (userPassenger.chosenExit != string.Empty)
                {
                    for (int i = 0; i < passengers.Length; i++)
                    {
                        if (passengers[i].currentSeat != null)
                        {
                            int passengerCurrentRow = passengers[i].currentSeat.row;
                            // Seated passengers outside rows 0, 10 and 11 are hidden; passengers
                            // without a current seat are skipped.
                            if (passengerCurrentRow != 10 && passengerCurrentRow != 11 && passengerCurrentRow != 0 && (passengers[i].name != "Passenger 12") && (passengers[i].name != "Passenger 23") && (passengers[i].name != "Passenger redirect") && (passengers[i].name != "Passenger nearby"))
                            {
                                Utils.DisableLODGroup(passengerLODGroups[i]);
                                passengerLODGroups[i].enabled = false;
                            }
                        }
                    }
                    // Overwing passengers on the user's side are shown and those on the other side
                    // hidden; an exit other than 1L or 1R changes neither group.
                    if (userPassenger.chosenExit.Equals("1L"))
                    {
                        for (int i = 0; i < passengers.Length; i++)
                        {
                            if (passengers[i].chosenExit.Contains("RightOverwing"))
                            {
                                if ((passengers[i].name != "Passenger 12") && (passengers[i].name != "Passenger 23") && (passengers[i].name != "Passenger redirect") && (passengers[i].name != "Passenger nearby"))
                                {
                                    Utils.DisableLODGroup(passengerLODGroups[i]);
                                    passengerLODGroups[i].enabled = false;
                                }
                            }
                            else if (passengers[i].chosenExit.Contains("LeftOverwing"))
                            {
                                if ((passengers[i].name != "Passenger 12") && (passengers[i].name != "Passenger 23") && (passengers[i].name != "Passenger redirect") && (passengers[i].name != "Passenger nearby"))
                                {
                                    Utils.EnableLODGroup(passengerLODGroups[i]);
                                    passengerLODGroups[i].enabled = true;
                                }
                            }
                        }
                    }
                    else if (userPassenger.chosenExit.Equals("1R"))
                    {
                        // Mirror of the 1L case: left overwing passengers are hidden and right
                        // overwing ones shown.
                        for (int i = 0; i < passengers.Length; i++)
                        {
                            if (passengers[i].chosenExit.Contains("LeftOverwing"))
                            {
                                if ((passengers[i].name != "Passenger 12") && (passengers[i].name != "Passenger 23") && (passengers[i].name != "Passenger redirect") && (passengers[i].name != "Passenger nearby"))
                                {
                                    Utils.DisableLODGroup(passengerLODGroups[i]);
                                    passengerLODGroups[i].enabled = false;
                                }
                            }
                            else if (passengers[i].chosenExit.Contains("RightOverwing"))
                            {
                                if ((passengers[i].name != "Passenger 12") && (passengers[i].name != "Passenger 23") && (passengers[i].name != "Passenger redirect") && (passengers[i].name != "Passenger nearby"))
                                {
                                    Utils.EnableLODGroup(passengerLODGroups[i]);
                                    passengerLODGroups[i].enabled = true;
                                }
                            }
                        }
                    }
                    Transform left = GameObject.Find("Left").GetComponent<Transform>();
                    Transform right = GameObject.Find("Right").GetComponent<Transform>();
                    // Seat objects of rows 1 to 9 and 13 to 27 on both sides have their LOD groups
                    // disabled, while rows 10 to 12 are kept; names are zero-padded below 10, so i
                    // = 7 gives suffix 07 and i = 13 gives 13.
                    for (int i = 1; i < 28; i++)
                    {
                        if (i < 10)
                        {
                            Utils.DisableLODGroup(left.Find("A320_Seats_0" + i).GetComponent<LODGroup>());
                            left.Find("A320_Seats_0" + i).GetComponent<LODGroup>().enabled = false;
                            Utils.DisableLODGroup(right.Find("A320_Seats_0" + i).GetComponent<LODGroup>());
                            right.Find("A320_Seats_0" + i).GetComponent<LODGroup>().enabled = false;
                        }
                        else if (i > 12)
                        {
                            Utils.DisableLODGroup(left.Find("A320_Seats_" + i).GetComponent<LODGroup>());
                            left.Find("A320_Seats_" + i).GetComponent<LODGroup>().enabled = false;
                            Utils.DisableLODGroup(right.Find("A320_Seats_" + i).GetComponent<LODGroup>());
                            right.Find("A320_Seats_" + i).GetComponent<LODGroup>().enabled = false;
                        }
                    }
                    // The 2D sound source goes to full volume as the last step before the terminal
                    // phase.
                    twoDSoundAudioSource.volume = 1;
                    currentOptimizationPhase = EG6OptimizationPhase.AfterExit;
                }
                break;
        }
    }

    /// <summary>
    /// After the base rewind, the two timeline failures move the clock to just before their check
    /// windows: NoSeatBelt to 40 seconds, 5 before the 45-second window, and NoBrace to 58 seconds,
    /// 12 before the 70-second window.
    /// </summary>
    public override void BackInTime(EvacGameErrorManager.FatalErrorCause gameOverCause)
    {
        base.BackInTime(gameOverCause);
        switch (gameOverCause)
        {
            case EvacGameErrorManager.FatalErrorCause.NoSeatBelt:
                currentTime = initialTime.AddSeconds(40);
                break;
            case EvacGameErrorManager.FatalErrorCause.NoBrace:
                currentTime = initialTime.AddSeconds(58);
                break;
            default:
                currentTime = currentTime;
                break;
        }
    }
}
