/*
 * Runs the end of a play-through in the evacuation game. GameOver takes a FatalErrorCause, stops
 * the simulation clock, turns off user input and starts one coroutine per cause. That coroutine
 * stages sound, camera shake, animation, fire, water or gore effects, fades to black, puts the
 * scene back into a presentable state and ends in ShowMessage. Start fills three arrays indexed by
 * the cause's integer value (tip text, short description, sprite). Update binds the UI once and
 * calls DrawNewGUI every frame, which turns visualizeMessage and the two Faders into panel and
 * overlay alpha. The on-screen buttons call ExitToMenu, Retry or NewEdit, which fade the message
 * out and load another scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.AI;
using static Utility;
using System.Linq;

/// <summary>
///     Class for managing Game Overs.
/// </summary>
public class GameOverManager : MonoBehaviour
{
    #region public variables
    /// <summary>
    /// Set in Awake. If several instances exist, the one whose Awake ran last is the one reachable
    /// here.
    /// </summary>
    public static GameOverManager gameOverManagerInstance;
    #endregion

    #region Private and protected variables
    /// <summary>
    /// Created in Start. Every clip here plays through it except the voice line in
    /// EarlyInflateLiveVest, which uses another object's source.
    /// </summary>
    protected AudioSource audioSource;
    /// <summary>
    /// Sized by the enum's member count (21), so each cause's integer value indexes exactly one
    /// slot. Start writes every slot from 0 to 20. A new enum member grows the arrays
    /// automatically, but its slot stays null until Start fills it.
    /// </summary>
    protected string[] safetyTips = new string[System.Enum.GetNames(typeof(FatalErrorCause)).Length];
    protected string[] fatalErrorDescriptions = new string[System.Enum.GetNames(typeof(FatalErrorCause)).Length];
    /// <summary>
    /// Loaded once in Start. The coroutines layer them with PlayOneShot, so several can sound at
    /// once over the looping clip.
    /// </summary>
    protected AudioClip turbulence, bodyHit, bump, splash, heartBeats, drown, explosion, suffocation, painScream;
    protected GameObject userGO;
    protected Animator userAnimator;
    protected EvacGameUserControlsNew userControls;
    protected UserPassenger userPassenger;
    /// <summary>
    /// Copied from safetyTips in GameOver and written into the text panel by DrawNewGUI on every
    /// frame while visualizeMessage is true.
    /// </summary>
    protected string actualString;
    /// <summary>
    /// Set true in ShowMessage and false in CloseSimulationAndLoadScene. While false, DrawNewGUI
    /// forces the message panel, text and image fully transparent.
    /// </summary>
    private bool visualizeMessage;
    /// <summary>
    /// Its cosine value drives the message panel's alpha. ShowMessage resets it and fades it up;
    /// CloseSimulationAndLoadScene resets it and fades it down.
    /// </summary>
    protected Fader showMessageFader = new Fader(0f, Fader.Directions.up, 1f);
    /// <summary>
    /// Never assigned in this class, yet WaterDoor, FireDoor and DebrisDoor dereference it. Whoever
    /// raises those causes must set it to the door the user opened before calling GameOver.
    /// </summary>
    public Door openedDoor;
    /// <summary>
    /// Drives the blood overlay. DrawNewGUI paints the overlay only while GetValue is above zero.
    /// The gore branches reset it to 0.5, fade it up, and later fade it down after the screen is
    /// black.
    /// </summary>
    protected Fader goreFader = new Fader(0f, Fader.Directions.up, 0.2f);
    /// <summary>
    /// Starts true and is not changed in this class. When true, the coroutines add screams, hits,
    /// gore and longer pauses; when false, they use shorter, milder sequences.
    /// </summary>
    protected bool fearful  = true;
    /// <summary>
    /// Doubles as the "UI not yet bound" flag. Update keeps looking up the panels while it is null.
    /// </summary>
    protected GameObject myGOMCanvas;
    protected Image bloodPanel, textPanel;
    protected Text gameOverText;
    protected Image gameOverImage;
    private GameObject luggageOnShelf;
    /// <summary>
    /// Filled from Resources in Start. Several causes share one asset, for example GoExit for
    /// indices 4, 5, 6, 8 and 9.
    /// </summary>
    protected Sprite[] fatalSprites = new Sprite[System.Enum.GetNames(typeof(FatalErrorCause)).Length];
    protected Sprite actualSprite;
    /// <summary>
    /// Hidden when the UI is bound. ShowMessage shows it one second after the message starts fading
    /// in, and CloseSimulationAndLoadScene hides it halfway through the fade-out.
    /// </summary>
    protected GameObject retryOrExitButtons;
    #endregion

    #region Methods

    /// <summary>
    /// Awake runs before any Start, so other components can reach the instance from their own
    /// Start.
    /// </summary>
    private void Awake()
    {
        gameOverManagerInstance = this;
    }

    /// <summary>
    ///     Setting up safety warnings.
    /// </summary>
    private void Start()
    {
        // The indices are integer literals that must match the order of FatalErrorCause.
        // Reordering the enum would pair causes with the wrong tip, description and sprite. Some
        // entries repeat text, for example indices 4 and 5.
        safetyTips[1] = "在飞机不稳定或有气流的情况下,\n系好你的安全带";
        safetyTips[2] = "在紧急着陆期间, 保持\n支撑位置,系好安全带"; //during emergency landing, brace position, fasten seatbelt
        //Do not inflate life vest in cabin
        safetyTips[3] = "在飞机上的时候\n不要给救生衣充气"; //no life vest inflation on flight
        //Do not open doors when the exit is on the water
        safetyTips[11] = "当飞机的门位于水平面以下的时候,\n不要打开它"; //No exit water deathtrap
        safetyTips[14] = "在你离开飞机之后\n立即给救生衣充气";
        //Luggage can kill
        safetyTips[19] = "把你的行李\n留在飞机上"; 
        //No fast exit
        safetyTips[6] = "快速到达最近的可用的出口\n跟着地灯走";
        safetyTips[4] = "不要在座位上浪费时间\n快速抵达最近的可用出口"; //walk fast
        //No smoke
        safetyTips[7] = "俯下身子,阻止\n烟雾从你的鼻子和嘴巴里进去"; //bend down
        //Never go to closest
        safetyTips[8] = "你没有在前往最近的出口\n更改你的方向"; //go to closest
        safetyTips[9] = "快速抵达最近的可用出口\n跟着地灯走"; //FAST
        safetyTips[15] = "使用机翼滑梯\n离开机翼"; //wings
        safetyTips[5] = "不要在座位上浪费时间\n快速抵达最近的可用出口"; //no lose time
        //Never goto unsafe places
        safetyTips[16] = "快速抵达\n远离飞机的安全位置"; //safety/retreat areas
        //Oxygen masks can save
        safetyTips[0] = "当氧气面罩掉落的时候,\n立即戴上它"; //oxygen mask can save
        //Do not open fire
        safetyTips[12] = "当某扇门后面有火的时候,\n不要打开它";
        safetyTips[13] = "当某扇门后面有杂物的时候,\n不要打开它";
        safetyTips[10] = "待在\n远离飞机残骸的地方";
        safetyTips[18] = "坐在木筏上";
        safetyTips[17] = "抵达远离出口的\n安全位置";
        safetyTips[20] = "已经成功完成疏散";
        // Descriptions are read only through GetFatalErrorMessage. The tips above are what the
        // game-over panel shows.
        fatalErrorDescriptions[1] = "没有系安全带";
        fatalErrorDescriptions[2] = "没有保持支撑";
        fatalErrorDescriptions[3] = "在飞机上给救生衣充气了";
        fatalErrorDescriptions[11] = "打开了水下的门";
        fatalErrorDescriptions[14] = "救生衣没有充气";
        fatalErrorDescriptions[19] = "因为拿行李延误了";
        fatalErrorDescriptions[6] = "溺水 (走道)";
        fatalErrorDescriptions[4] = "溺水 (座位)";
        //No smoke
        fatalErrorDescriptions[7] = "没有在烟雾中弯腰"; //bend down
        //Never go to closest
        fatalErrorDescriptions[8] = "去了更远的出口然后在烟雾中死掉了"; //go to closest
        fatalErrorDescriptions[9] = "浪费了时间,被火烧到了 (走廊)"; //FAST
        fatalErrorDescriptions[15] = "从机翼上掉下去了"; //wings
        fatalErrorDescriptions[5] = "浪费了时间,被火烧到了 (座位)"; //no lose time
        //Never goto unsafe places
        fatalErrorDescriptions[16] = "停在了不安全的区域"; //safety/retreat areas
        //Oxygen masks can save
        fatalErrorDescriptions[0] = "没有戴氧气面罩"; //oxygen mask can save
        //Do not open fire
        fatalErrorDescriptions[12] = "打开了火焰附近的门";
        fatalErrorDescriptions[13] = "打开了残骸附近的门";
        fatalErrorDescriptions[10] = "从破碎的舱室掉下去了";
        fatalErrorDescriptions[18] = "在木筏上浪费了时间";
        fatalErrorDescriptions[17] = "在机翼上浪费了时间";
        fatalErrorDescriptions[20] = "成功";


        //Loading Sprites
        fatalSprites[1] = Resources.Load<Sprite>("GUI/BehaviorSprites/SeatBeltFasten");
        // Resources.Load returns null when no asset exists at the path. A null sprite would leave
        // the game-over image without a picture.
        fatalSprites[2] = Resources.Load<Sprite>("GUI/BehaviorSprites/SeatBrace");
        fatalSprites[3] = Resources.Load<Sprite>("GUI/BehaviorSprites/NoLifeVest");
        fatalSprites[11] = Resources.Load<Sprite>("GUI/BehaviorSprites/NoExit");
        fatalSprites[14] = Resources.Load<Sprite>("GUI/BehaviorSprites/LifeVest");
        fatalSprites[19] = Resources.Load<Sprite>("GUI/BehaviorSprites/NoLuggage");
        fatalSprites[6] = Resources.Load<Sprite>("GUI/BehaviorSprites/GoExit");
        fatalSprites[4] = Resources.Load<Sprite>("GUI/BehaviorSprites/GoExit");
        //No smoke
        fatalSprites[7] = Resources.Load<Sprite>("GUI/BehaviorSprites/BendDown");
        //Never go to closest
        fatalSprites[8] = Resources.Load<Sprite>("GUI/BehaviorSprites/GoExit");
        fatalSprites[9] = Resources.Load<Sprite>("GUI/BehaviorSprites/GoExit");
        fatalSprites[15] = Resources.Load<Sprite>("GUI/BehaviorSprites/Slide");    //wings go to slide
        fatalSprites[5] = Resources.Load<Sprite>("GUI/BehaviorSprites/GoExit");
        //Never goto unsafe places
        fatalSprites[16] = Resources.Load<Sprite>("GUI/BehaviorSprites/Warning");   //safety/retreat areas
        //Oxygen masks can save
        fatalSprites[0] = Resources.Load<Sprite>("GUI/BehaviorSprites/OxygenMask");
        //Do not open fire
        fatalSprites[12] = Resources.Load<Sprite>("GUI/BehaviorSprites/NoExit");
        fatalSprites[13] = Resources.Load<Sprite>("GUI/BehaviorSprites/NoExit");
        fatalSprites[10] = Resources.Load<Sprite>("GUI/BehaviorSprites/Warning");
        fatalSprites[18] = Resources.Load<Sprite>("GUI/BehaviorSprites/Warning");
        fatalSprites[17] = Resources.Load<Sprite>("GUI/BehaviorSprites/Warning");
        fatalSprites[20] = Resources.Load<Sprite>("GUI/BehaviorSprites/MGGoldMedal");
        // With spatialBlend at 0 the source is fully 2D, so loudness does not depend on where this
        // object sits relative to the camera.
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.spatialBlend = 0f;
        // The cast to AudioClip throws if the asset at that path is of another type. A missing
        // asset gives null, which then fails only when played.
        turbulence = (AudioClip)Resources.Load("Sounds/EvacGameSounds/Shared/Turbulence");
        bodyHit = (AudioClip)Resources.Load("Sounds/EvacGameSounds/Shared/BodyHit");
        bump = (AudioClip)Resources.Load("Sounds/EvacGameSounds/Shared/Bump");
        splash = (AudioClip)Resources.Load("Sounds/EvacGameSounds/Shared/WaterSplash");
        heartBeats = (AudioClip)Resources.Load("Sounds/EvacGameSounds/Shared/HeartBeats");
        drown = (AudioClip)Resources.Load("Sounds/EvacGameSounds/Shared/Drown");
        explosion = (AudioClip)Resources.Load("Sounds/FireExplosion");
        suffocation = (AudioClip)Resources.Load("Sounds/EvacGameSounds/Shared/Suffocation");
        painScream = (AudioClip)Resources.Load("Sounds/EvacGameSounds/Shared/PainScream");
        // GameObject.Find finds only active objects by name. If MaleUser is absent, userGO is null
        // and the next line throws.
        userGO = GameObject.Find("MaleUser");
        userAnimator = userGO.GetComponent<Animator>();
        // Cleared so the first Update binds the UI panels.
        myGOMCanvas = null;
        userControls = userGO.GetComponent<EvacGameUserControlsNew>();
        luggageOnShelf = GameObject.Find("LuggageOnShelf");
    }

    /// <summary>
    /// Main function of this class
    /// </summary>
    private void Update()
    {
        // Runs every frame until a Canvas is found and assigned, then never again.
        // MessageTextPanel and its children must already exist, or the lookups throw.
        if (myGOMCanvas == null)
        {
            textPanel = GameObject.Find("MessageTextPanel").GetComponent<Image>();
            gameOverText = textPanel.transform.Find("GameOverText").GetComponent<Text>();
            gameOverImage = textPanel.transform.Find("Image").GetComponent<Image>();
            retryOrExitButtons = textPanel.transform.Find("RetryOrExitButtons").gameObject;
            retryOrExitButtons.SetActive(false);
            myGOMCanvas = GameObject.Find("Canvas");
            // Raises the panel's bottom edge to 100 units above its anchor while keeping its left
            // offset.
            textPanel.rectTransform.offsetMin = new Vector2(textPanel.rectTransform.offsetMin.x, 100);
            bloodPanel = myGOMCanvas.transform.Find("BloodPanel").GetComponent<Image>();

        }
        // Called every frame, not only after a game over. This keeps hidden panels at zero alpha
        // and lets the blood overlay pulse whenever goreFader is above zero.
        DrawNewGUI();
    }

    /// <summary>
    /// Returns description of any fatalErrorCause
    /// </summary>
    /// <param name="cause">Enumerator with all fatal error causes</param>
    /// <returns>String stating description</returns>
    public string GetFatalErrorMessage(FatalErrorCause cause)
    {
        // The enum value is the array index. For example, DrownOnAisle (6) returns slot 6. A cast
        // integer outside 0 to 20 throws IndexOutOfRangeException.
        return fatalErrorDescriptions[(int)cause];
    }


    /// <summary>
    ///     Main game over function.
    /// </summary>
    /// <param name="cause">Type of fatal error.</param>
    public void GameOver(FatalErrorCause cause)
    {
        //Show ADs
        new AndroidJavaClass("com.example.ucad.ADManager").CallStatic("ShowInsert");

        //Always Stop the Simulation clock
        SimulationManager.simulationManagerInstance.simulationClockSpeed = 0f;
        // Fetched again if Start found no component, so DisableInteraction below does not hit
        // null.
        if (userControls == null)
        {
            userControls = userGO.GetComponent<EvacGameUserControlsNew>();
        }
        // The passenger component is fetched only here. Every coroutine that reads userPassenger
        // therefore depends on being started through GameOver.
        if (userPassenger == null)
        {
            userPassenger = userGO.GetComponent<UserPassenger>();
        }
        // Tip and sprite are chosen before the coroutine runs, so they are ready when ShowMessage
        // sets visualizeMessage.
        actualString = safetyTips[(int)cause];
        actualSprite = fatalSprites[(int)cause];
        // Every enum member has a case. Fire, smoke, fall, door, slip and unsafe-area causes pass
        // true to DisableInteraction; the rest use the overload without arguments. A second
        // GameOver call starts a second coroutine that runs alongside the first.
        switch (cause)
        {
            case FatalErrorCause.NoOxygenMask:
                userControls.DisableInteraction();
                StartCoroutine(NoOxygenMaskGameOver());
                break;
            case FatalErrorCause.NoSeatBelt:
                userControls.DisableInteraction();
                StartCoroutine(NoSeatBeltGameOver());
                break;
            case FatalErrorCause.NoBrace:
                userControls.DisableInteraction();
                StartCoroutine(NoBraceGameOver());
                break;
            case FatalErrorCause.EarlyInflateLiveVest:
                userControls.DisableInteraction();
                StartCoroutine(EarlyInflateLiveVest());
                break;
            case FatalErrorCause.DrownOnSeats:
                userControls.DisableInteraction();
                StartCoroutine(WaterOnSeats());
                break;
            case FatalErrorCause.BurstOnSeats:
                userControls.DisableInteraction(true);
                StartCoroutine(BurstOnSeats());
                break;
            case FatalErrorCause.DrownOnAisle:
                userControls.DisableInteraction();
                StartCoroutine(WaterInAisle());
                break;
            case FatalErrorCause.InsideSmoke:
                userControls.DisableInteraction(true);
                StartCoroutine(SmokeGameOver());
                break;
            case FatalErrorCause.LongInsideSmoke:
                userControls.DisableInteraction(true);
                StartCoroutine(LongSmokeGameOver());
                break;
            case FatalErrorCause.BurstOnAisle:
                userControls.DisableInteraction(true);
                StartCoroutine(BurstOnAisle());
                break;
            case FatalErrorCause.FallFromBrokenCabin:
                userControls.DisableInteraction(true);
                StartCoroutine(FallFromBrokenCabin());
                break;
            case FatalErrorCause.WaterDoor:
                userControls.DisableInteraction(true);
                StartCoroutine(WaterDoor());
                break;
            case FatalErrorCause.FireDoor:
                userControls.DisableInteraction(true);
                StartCoroutine(FireDoor());
                break;
            case FatalErrorCause.DebrisDoor:
                userControls.DisableInteraction(true);
                StartCoroutine(DebrisDoor());
                break;
            case FatalErrorCause.NoLifeVest:
                userControls.DisableInteraction(true);
                StartCoroutine(WaterSlip());
                break;
            case FatalErrorCause.FallFromWings:
                userControls.DisableInteraction(true);
                StartCoroutine(FallFromWings());
                break;
            case FatalErrorCause.HurtInUnsafeArea:
                userControls.DisableInteraction(true);
                StartCoroutine(HurtInUnsafeArea());
                break;
            case FatalErrorCause.WastedTimeOnWing:
                userControls.DisableInteraction();
                StartCoroutine(WastedTimeOnWing());
                break;
            case FatalErrorCause.WastedTimeOnRaft:
                userControls.DisableInteraction();
                StartCoroutine(WastedTimeOnRaft());
                break;
            case FatalErrorCause.KeepLuggage:
                userControls.DisableInteraction();
                StartCoroutine(KeepLuggageGameOver());
                break;
            case FatalErrorCause.Success:
                userControls.DisableInteraction();
                StartCoroutine(Success());
                break;
        }
    }

    #region Mechanics

    /// <summary>
    /// The declaration order sets the integer values that index the three arrays filled in Start.
    /// Only NoOxygenMask is pinned to 0; the rest count up to Success at 20.
    /// </summary>
    public enum FatalErrorCause
    {
        NoOxygenMask = 0,
        NoSeatBelt,
        NoBrace,
        EarlyInflateLiveVest,
        DrownOnSeats,
        BurstOnSeats,
        DrownOnAisle,
        InsideSmoke,
        LongInsideSmoke,
        BurstOnAisle,
        FallFromBrokenCabin,
        WaterDoor,
        FireDoor,
        DebrisDoor,
        NoLifeVest,
        FallFromWings,
        HurtInUnsafeArea,
        WastedTimeOnWing,
        WastedTimeOnRaft,
        KeepLuggage,
        Success
    }
    #endregion

    /// <summary>
    /// No staging. It waits one second after starting FadeOut(1), then shows the message.
    /// </summary>
    IEnumerator KeepLuggageGameOver()
    {
        FadeInOut.instance.FadeOut(1);
        yield return new WaitForSeconds(1f);
        StartCoroutine(ShowMessage());
    }

    /// <summary>
    /// Fearful timeline: turbulence plays at 0 s. The bump comes at 1.3 s, then gore and heartbeat
    /// at 1.65 s, light shake at 2.8 s and the fade at 4.8 s, so ShowMessage starts at about 5.8 s.
    /// Without fear, the bump is followed straight by the fade, and the message starts at about 2.3
    /// s.
    /// </summary>
    IEnumerator NoSeatBeltGameOver()
    {
        // The turbulence uses clip plus Play, so the PlayOneShot calls below overlay it rather
        // than replace it.
        audioSource.clip = turbulence;
        audioSource.volume = 1;
        audioSource.Play();
        ShakeCamera.instance.Intensity = fearful? 0.5f : 0.1f;
        yield return new WaitForSeconds(1.3f);
        if (fearful)
        {
            audioSource.PlayOneShot(bodyHit);
        }
        audioSource.PlayOneShot(bump);
        ShakeCamera.instance.Intensity = fearful? 1.5f :0.5f;
        userAnimator.SetTrigger("EGOBump");
        if (fearful)
        {
            float waitTime = 0.35f;
            yield return new WaitForSeconds(waitTime);
            goreFader.Reset(0.5f);
            goreFader.StartFadeUp(1);
            audioSource.PlayOneShot(heartBeats);
            // 1.5 minus 0.35 leaves 1.15 s, so the time between the bump and the lighter shake is
            // 1.5 s in total.
            yield return new WaitForSeconds(1.5f-waitTime);
            ShakeCamera.instance.Intensity = 0.05f;
            yield return new WaitForSeconds(2);
        }
        FadeInOut.instance.FadeOut(1);
        yield return new WaitForSeconds(1f);
        // The gore fades down only after the screen has gone black, so the overlay clears out of
        // sight.
        if (fearful)
        {
            goreFader.Reset(0.5f);
            goreFader.StartFadeDown(1);
        }
        ShakeCamera.instance.Intensity = 0f;
        // The explosion manager may not exist in the scene. Unity's bool conversion on the
        // instance guards the Reset call.
        if (ExplosionManager.instance)
        {
            ExplosionManager.instance.Reset();
        }
        userPassenger.isBracing = false;    //To destroy any stuck animation
        userAnimator.SetBool("Brace", false);    //In certain circumstances, brace is considered active from animation state --> dangerous
        // Forces the seated idle pose at once, so the user is still seated when the message
        // appears.
        userAnimator.Play("IdleSeatedStill");
        StartCoroutine(ShowMessage());
    }

    /// <summary>
    /// Same staging as NoSeatBeltGameOver but without the turbulence clip and with a 0.5 s lead-in.
    /// The fearful run reaches ShowMessage after about 5.0 s.
    /// </summary>
    IEnumerator NoBraceGameOver()
    {
        ShakeCamera.instance.Intensity = fearful? 0.5f : 0.1f;
        yield return new WaitForSeconds(0.5f);
        if (fearful)
        {
            audioSource.PlayOneShot(bodyHit);
        }
        audioSource.PlayOneShot(bump);
        ShakeCamera.instance.Intensity = fearful? 1.5f : 0.5f;
        userAnimator.SetTrigger("EGOBump");
        if (fearful)
        {
            float waitTime = 0.35f;
            yield return new WaitForSeconds(waitTime);
            goreFader.Reset(0.5f);
            goreFader.StartFadeUp(1);
            audioSource.PlayOneShot(heartBeats);
            yield return new WaitForSeconds(1.5f-waitTime);
            ShakeCamera.instance.Intensity = 0.05f;
            yield return new WaitForSeconds(2);
        }
        FadeInOut.instance.FadeOut(1);
        yield return new WaitForSeconds(1f);
        if (fearful)
        {
            goreFader.Reset(0.5f);
            goreFader.StartFadeDown(1);
        }
        ShakeCamera.instance.Intensity = 0f;
        if (ExplosionManager.instance)
        {
            ExplosionManager.instance.Reset();
        }
        userPassenger.isBracing = false;    //To destroy any stuck animation
        userAnimator.SetBool("Brace", false);  //In certain circumstances, brace is considered active from animation state --> dangerous
        userAnimator.Play("IdleSeatedStill");
        StartCoroutine(ShowMessage());
    }

    /// <summary>
    /// Puts an UnderWater component on the camera and places the drown effect 0.35 units in front
    /// of the user, facing the same way. Fearful runs play the drown sound 2.2 s after the EGODrown
    /// trigger and hold 5 s; otherwise they hold 3 s. The door closes to floor level only after the
    /// fade, while the screen is black.
    /// </summary>
    IEnumerator WaterDoor()
    {
        UnityEngine.GameObject.Find("UserCamera").AddComponent<UnderWater>();
        DrownEffect.instance.GetComponent<Transform>().position = userPassenger.myTransform.position + userPassenger.myTransform.forward * 0.35f;
        DrownEffect.instance.GetComponent<Transform>().rotation = userPassenger.myTransform.rotation;
        DrownEffect.instance.upValue = 2f;
        DrownEffect.instance.Play();
        yield return new WaitForSeconds(1.0f);
        ShakeCamera.instance.Intensity = 0.08f;
        yield return new WaitForSeconds(0.5f);
        userAnimator.SetTrigger("EGODrown");
        if (fearful)
        {
            float waitTime = 2.2f;
            yield return new WaitForSeconds(waitTime);
            audioSource.PlayOneShot(drown);
            yield return new WaitForSeconds(5f-waitTime);
        }
        else
        {
            yield return new WaitForSeconds(3.0f);
        }
        FadeInOut.instance.FadeOut(1);
        yield return new WaitForSeconds(1);
        openedDoor.StartClosingFloorLevel();
        DrownEffect.instance.Reset();
        ShakeCamera.instance.Intensity = 0f;
        userAnimator.Play("Idle");
        yield return new WaitForSeconds(0.1f);
        StartCoroutine(ShowMessage());
    }

    /// <summary>
    /// Over-wing doors that are not at floor level take the first branch. It uses the seated death
    /// animation, puts the user back into a seated or seat-block idle, and restores the door. Both
    /// branches spawn the fire prefab at the user's feet 2 s in (2.2 s if fearful) and destroy it
    /// once the screen is black.
    /// </summary>
    IEnumerator FireDoor()
    {
        if (openedDoor.isOnWings && !openedDoor.isFloorLevel)
        {
            yield return new WaitForSeconds(1f);
            ShakeCamera.instance.Intensity = 0.02f;
            yield return new WaitForSeconds(1f);
            if (fearful)
            {
                audioSource.PlayOneShot(explosion);
                yield return new WaitForSeconds(0.2f);
            }
            Fire fire;
            // Resources.Load returns a plain Object. It is instantiated, cast to GameObject and
            // asked for its Fire component, which SetActive then switches on.
            fire = (Instantiate(Resources.Load("Prefabs/GameOverFire"), userPassenger.transform.position, Quaternion.identity) as GameObject).GetComponent<Fire>();
            fire.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            // CrossFade blends into the named state over 0.2 normalized time instead of snapping
            // to it.
            userAnimator.CrossFade("EvacGameSpecific.DeathFireSeated", 0.2f);
            if (fearful)
            {
                audioSource.PlayOneShot(painScream);
                yield return new WaitForSeconds(2.5f);
            }
            else
            {
                yield return new WaitForSeconds(2.5f);
            }
            FadeInOut.instance.FadeOut(1);
            yield return new WaitForSeconds(1);
            Destroy(fire.gameObject);
            ShakeCamera.instance.Intensity = 0f;
            if (userPassenger.isSeated)
            {
                userAnimator.Play("Seated.IdleSeatedStill");
            }
            else
            {
                userAnimator.Play("OnSeatBlock.IdleOnSeatBlockStill");
            }
            yield return new WaitForSeconds(0.2f);
            // Removing the door model's physics body and nav obstacle, then setting a fixed local
            // position and rotation, returns the over-wing door to its closed placement. The
            // Destroy calls take effect at the end of the frame.
            Destroy(openedDoor.doorModel.GetComponent<Rigidbody>());
            Destroy(openedDoor.doorModel.GetComponent<NavMeshObstacle>());
            openedDoor.doorModel.transform.localPosition = new Vector3(1.81f, 4.74f, 2.41f);
            openedDoor.doorModel.transform.localRotation = Quaternion.Euler(0f, 270f, 0f);
            openedDoor.open = false;
            StartCoroutine(ShowMessage());
        }
        else
        {
            yield return new WaitForSeconds(1f);
            ShakeCamera.instance.Intensity = 0.02f;
            yield return new WaitForSeconds(1f);
            if (fearful)
            {
                audioSource.PlayOneShot(explosion);
                yield return new WaitForSeconds(0.2f);
            }
            Fire fire;
            fire = (Instantiate(Resources.Load("Prefabs/GameOverFire"), userPassenger.transform.position, Quaternion.identity) as GameObject).GetComponent<Fire>();
            fire.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            userAnimator.CrossFade("EvacGameSpecific.DeathFire", 0.2f);
            if (fearful)
            {
                audioSource.PlayOneShot(painScream);
                yield return new WaitForSeconds(2.5f);
            }
            else
            {
                yield return new WaitForSeconds(2.5f);
            }
            FadeInOut.instance.FadeOut(1);
            yield return new WaitForSeconds(1);
            Destroy(fire.gameObject);
            ShakeCamera.instance.Intensity = 0f;
            yield return new WaitForSeconds(0.2f);
            StartCoroutine(ShowMessage());
        }
        yield break;
    }

    /// <summary>
    /// Spawns the debris prefab as a child of the opened door, 0.9 units along its local z and
    /// turned 90 degrees about y. After 0.75 s it sets the debris animator's Scrap flag. The
    /// fearful path adds a body hit, gore and a scream before the EGOSmoke reaction.
    /// </summary>
    IEnumerator DebrisDoor()
    {
        Transform debris = (Instantiate(Resources.Load("Prefabs/Debris")) as GameObject).GetComponent<Transform>();
        debris.parent = openedDoor.transform;
        debris.localPosition = new Vector3(0f, 0f, 0.9f);
        debris.localRotation = Quaternion.Euler(0f, 90f, 0f);
        yield return new WaitForSeconds(0.75f);
        debris.GetComponent<Animator>().SetBool("Scrap", true);
        ShakeCamera.instance.Intensity = 0.08f;
        yield return new WaitForSeconds(0.75f);
        if (fearful)
        {
            audioSource.PlayOneShot(bodyHit);
            yield return new WaitForSeconds(0.5f);
            goreFader.Reset(0.5f);
            goreFader.StartFadeUp(1);
            yield return new WaitForSeconds(0.5f);
            audioSource.PlayOneShot(painScream);
        }
        userAnimator.SetTrigger("EGOSmoke");
        yield return new WaitForSeconds(1.2f);
        FadeInOut.instance.FadeOut(1);
        yield return new WaitForSeconds(1f);
        if (fearful)
        {
            goreFader.Reset(0.5f);
            goreFader.StartFadeDown(1);
        }
        ShakeCamera.instance.Intensity = 0f;
        yield return new WaitForSeconds(0.1f);
        StartCoroutine(ShowMessage());
    }

    /// <summary>
    /// Same as WaterDoor with the effect 0.4 units ahead, rising to 2.5. It waits 1.5 s instead of
    /// 0.5 s before EGODrown and does not close a door.
    /// </summary>
    IEnumerator WaterInAisle()
    {
        UnityEngine.GameObject.Find("UserCamera").AddComponent<UnderWater>();
        DrownEffect.instance.GetComponent<Transform>().position = userPassenger.myTransform.position + userPassenger.myTransform.forward * 0.4f;
        DrownEffect.instance.GetComponent<Transform>().rotation = userPassenger.myTransform.rotation;
        DrownEffect.instance.upValue = 2.5f;
        DrownEffect.instance.Play();
        yield return new WaitForSeconds(1.0f);
        ShakeCamera.instance.Intensity = 0.08f;
        yield return new WaitForSeconds(1.5f);
        userAnimator.SetTrigger("EGODrown");
        if (fearful)
        {
            float waitTime = 2.2f;
            yield return new WaitForSeconds(waitTime);
            audioSource.PlayOneShot(drown);
            yield return new WaitForSeconds(5f-waitTime);
        }
        else
        {
            yield return new WaitForSeconds(3.0f);
        }
        FadeInOut.instance.FadeOut(1);
        yield return new WaitForSeconds(1);
        DrownEffect.instance.Reset();
        ShakeCamera.instance.Intensity = 0f;
        userAnimator.Play("Idle");
        yield return new WaitForSeconds(0.1f);
        StartCoroutine(ShowMessage());
    }

    /// <summary>
    /// The start position is saved so the user can be put back there after the fade. BentDown is
    /// cleared every 0.1 s until layer 0 reports Idle, so the EGOFire trigger always fires from the
    /// idle state.
    /// </summary>
    IEnumerator BurstOnAisle()
    {
        Vector3 runBackVector = userPassenger.myTransform.position;
        ShakeCamera.instance.Intensity = 0.02f;
        userAnimator.SetBool("BentDown", false);
        if (fearful)
        {
            audioSource.PlayOneShot(explosion);
        }
        yield return new WaitForSeconds(1f);
        while (!userAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
        {
            userAnimator.SetBool("BentDown", false);
            yield return new WaitForSeconds(0.1f);
        }
        userAnimator.SetTrigger("EGOFire");
        Fire fire;
        fire = (Instantiate(Resources.Load("Prefabs/GameOverFire"), userPassenger.transform.position, Quaternion.identity) as GameObject).GetComponent<Fire>();
        fire.SetActive(true);
        if (fearful)
        {
            audioSource.PlayOneShot(painScream);
            yield return new WaitForSeconds(2);
        }
        else
        {
            yield return new WaitForSeconds(2);
        }
        FadeInOut.instance.FadeOut(1);
        yield return new WaitForSeconds(1);
        Destroy(fire.gameObject);
        ShakeCamera.instance.Intensity = 0f;
        userAnimator.Play("Idle");
        yield return new WaitForSeconds(0.1f);
        // The bent-down pose is reapplied only if the passenger still counts as bent down. The 0.1
        // s wait lets the animator take it before the position changes.
        if (userPassenger.isBentDown)
        {
            userAnimator.SetBool("BentDown", true);
            yield return new WaitForSeconds(0.1f);
        }
        userPassenger.myTransform.position = runBackVector;
        yield return new WaitForSeconds(0.1f);
        //cambiare posizione dell'agent non apre l'animazione con bent down attivo --> in posizione di pericolo
        if (userPassenger.currentAisles.Find(x => x.aisleName == Aisle.AisleName.From1To2L || x.aisleName == Aisle.AisleName.From2To3L || x.aisleName == Aisle.AisleName.From3To4L || x.aisleName == Aisle.AisleName.From4To5L) != null)
        {
            userPassenger.myTransform.position = new Vector3(GameObject.Find("From3To4L").transform.position.x, runBackVector.y, runBackVector.z);
        }
        else if (userPassenger.currentAisles.Find(x => x.aisleName == Aisle.AisleName.From1To2R || x.aisleName == Aisle.AisleName.From2To3R || x.aisleName == Aisle.AisleName.From3To4R || x.aisleName == Aisle.AisleName.From4To5R) != null)
        {
            userPassenger.myTransform.position = new Vector3(GameObject.Find("From3To4R").transform.position.x, runBackVector.y, runBackVector.z);
        }
        else if (userPassenger.currentAisles.Find(x => x.aisleName == Aisle.AisleName.WingsTo1 || x.aisleName == Aisle.AisleName.WingsTo2) != null)
        {
            userPassenger.myTransform.position = new Vector3(GameObject.Find("WingsTo1").transform.position.x, runBackVector.y, runBackVector.z);
        }
        StartCoroutine(ShowMessage());
    }

    /// <summary>
    /// Fearful runs wait an extra second for the explosion before the seated fire death.
    /// ShowMessage starts after about 4.9 s, or 3.9 s without fear.
    /// </summary>
    IEnumerator BurstOnSeats()
    {
        ShakeCamera.instance.Intensity = 0.02f;
        yield return new WaitForSeconds(0.2f);
        if (fearful)
        {
            audioSource.PlayOneShot(explosion);
            yield return new WaitForSeconds(1f);
        }
        // The idle pose restored afterwards depends on whether the passenger is seated or standing
        // on the seat block.
        userAnimator.CrossFade("EvacGameSpecific.DeathFireSeated", 0.2f);
        Fire fire;
        fire = (Instantiate(Resources.Load("Prefabs/GameOverFire"), userPassenger.transform.position, Quaternion.identity) as GameObject).GetComponent<Fire>();
        fire.SetActive(true);
        if (fearful)
        {
            audioSource.PlayOneShot(painScream);
        }
        yield return new WaitForSeconds(2.5f);
        FadeInOut.instance.FadeOut(1);
        yield return new WaitForSeconds(1);
        Destroy(fire.gameObject);
        ShakeCamera.instance.Intensity = 0f;
        if (userPassenger.isSeated)
        {
            userAnimator.Play("Seated.IdleSeatedStill");
        }
        else
        {
            userAnimator.Play("OnSeatBlock.IdleOnSeatBlockStill");
        }
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(ShowMessage());
    }

    /// <summary>
    /// Smoke death from the current pose. It triggers EGOSmoke 0.2 s in, holds 2 s, fades, and
    /// snaps back to Idle before the message.
    /// </summary>
    IEnumerator SmokeGameOver()
    {
        ShakeCamera.instance.Intensity = 0.02f;
        yield return new WaitForSeconds(0.2f);
        userAnimator.SetTrigger("EGOSmoke");
        if (fearful)
        {
            audioSource.PlayOneShot(suffocation);
        }
        yield return new WaitForSeconds(2f);
        FadeInOut.instance.FadeOut(1);
        yield return new WaitForSeconds(1);
        ShakeCamera.instance.Intensity = 0f;
        userAnimator.Play("Idle");
        yield return new WaitForSeconds(0.1f);
        StartCoroutine(ShowMessage());
    }

    /// <summary>
    /// Unlike SmokeGameOver, it first waits until layer 0 is Idle before triggering EGOSmoke.
    /// Afterwards it restores BentDown if the passenger is still bent down, matching BurstOnAisle.
    /// </summary>
    IEnumerator LongSmokeGameOver()
    {
        ShakeCamera.instance.Intensity = 0.02f;
        while (!userAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
        {
            userAnimator.SetBool("BentDown", false);
            yield return new WaitForSeconds(0.1f);
        }
        userAnimator.SetTrigger("EGOSmoke");
        if (fearful)
        {
            audioSource.PlayOneShot(suffocation);
        }
        yield return new WaitForSeconds(2f);
        FadeInOut.instance.FadeOut(1);
        yield return new WaitForSeconds(1);
        ShakeCamera.instance.Intensity = 0f;
        userAnimator.Play("Idle");
        yield return new WaitForSeconds(0.1f);
        if (userPassenger.isBentDown)
        {
            userAnimator.SetBool("BentDown", true);
            yield return new WaitForSeconds(0.1f);
        }
        StartCoroutine(ShowMessage());
    }

    /// <summary>
    /// Reuses the EGOBump trigger with the suffocation sound and a 1.5 s hold before the fade.
    /// </summary>
    IEnumerator NoOxygenMaskGameOver()
    {
        ShakeCamera.instance.Intensity = 0.02f;
        yield return new WaitForSeconds(0.2f);
        userAnimator.SetTrigger("EGOBump");
        if (fearful)
        {
            audioSource.PlayOneShot(suffocation);
        }
        yield return new WaitForSeconds(1.5f);
        FadeInOut.instance.FadeOut(1);
        yield return new WaitForSeconds(1);
        ShakeCamera.instance.Intensity = 0f;
        userAnimator.Play("Idle");
        yield return new WaitForSeconds(0.1f);
        StartCoroutine(ShowMessage());
    }

    /// <summary>
    /// The drown effect sits 0.4 units ahead when the animator's Seated flag is on and 0.5 units
    /// otherwise. No drown animation is triggered and no idle pose is forced afterwards.
    /// </summary>
    IEnumerator WaterOnSeats()
    {
        UnityEngine.GameObject.Find("UserCamera").AddComponent<UnderWater>();
        float forwardOffset = userAnimator.GetBool("Seated") ? 0.4f : 0.5f;
        DrownEffect.instance.GetComponent<Transform>().position = userPassenger.myTransform.position + userPassenger.myTransform.forward * forwardOffset;
        DrownEffect.instance.GetComponent<Transform>().rotation = userPassenger.myTransform.rotation;
        DrownEffect.instance.upValue = 2f;
        DrownEffect.instance.Play();
        yield return new WaitForSeconds(1.0f);
        ShakeCamera.instance.Intensity = 0.08f;
        yield return new WaitForSeconds(1.5f);
        if (fearful)
        {
            float waitTime = 2.2f;
            yield return new WaitForSeconds(waitTime);
            audioSource.PlayOneShot(drown);
            yield return new WaitForSeconds(5f-waitTime);
        }
        else
        {
            yield return new WaitForSeconds(3.0f);
        }
        FadeInOut.instance.FadeOut(1);
        yield return new WaitForSeconds(1);
        DrownEffect.instance.Reset();
        ShakeCamera.instance.Intensity = 0f;
        yield return new WaitForSeconds(0.1f);
        StartCoroutine(ShowMessage());
    }

    /// <summary>
    /// Fearful runs play the splash 1.5 s into the slip and hold 4 s more (5.5 minus 1.5);
    /// otherwise they hold 2 s. After the fade, the user is moved to the OutsideRespawnPlace child
    /// of the object named by chosenExit, which must exist or Find returns null and this line
    /// throws.
    /// </summary>
    IEnumerator WaterSlip()
    {
        UnityEngine.GameObject.Find("UserCamera").AddComponent<UnderWater>();
        ShakeCamera.instance.Intensity = 0.08f;
        userAnimator.SetTrigger("EGOSlip");
        if (fearful)
        {
            float waitTime = 1.5f;
            yield return new WaitForSeconds(waitTime);
            audioSource.PlayOneShot(splash);
            yield return new WaitForSeconds(5.5f-waitTime);
        }
        else
        {
            yield return new WaitForSeconds(2.0f);
        }
        FadeInOut.instance.FadeOut(1);
        yield return new WaitForSeconds(1);
        userAnimator.Play("Idle");
        yield return new WaitForSeconds(0.1f);
        userGO.transform.position = GameObject.Find(userPassenger.chosenExit).transform.Find("OutsideRespawnPlace").position;
        ShakeCamera.instance.Intensity = 0f;
        StartCoroutine(ShowMessage());
    }

    /// <summary>
    /// Without fear there is no pause at all: the slip trigger and the fade start on the same
    /// frame.
    /// </summary>
    IEnumerator FallFromWings()
    {
        ShakeCamera.instance.Intensity = 0.08f;
        userAnimator.SetTrigger("EGOSlip");
        if (fearful)
        {
            yield return new WaitForSeconds(1.0f);
            goreFader.Reset(0.5f);
            goreFader.StartFadeUp(1);
            audioSource.PlayOneShot(bodyHit);
            yield return new WaitForSeconds(1.0f);
            ShakeCamera.instance.Intensity = 0.05f;
        }
        FadeInOut.instance.FadeOut(1);
        yield return new WaitForSeconds(1);
        if (fearful)
        {
            goreFader.Reset(0.5f);
            goreFader.StartFadeDown(1);
        }
        userAnimator.Play("Idle");
        yield return new WaitForSeconds(0.1f);
        ShakeCamera.instance.Intensity = 0f;
        StartCoroutine(ShowMessage());
    }

    /// <summary>
    /// Works on one fixed subclass of SimulationManager; the explicit cast throws
    /// InvalidCastException for any other type. The user is first brought to Idle, then slid one
    /// unit along z toward the nose-side or tail-side bottom, whichever is closer on the floor.
    /// </summary>
    IEnumerator FallFromBrokenCabin()
    {
        float index;
        Vector3 passengerPosition;
        Vector3 destination;
        float t;
        ShakeCamera.instance.Intensity = 0.08f;
        while (!userAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
        {
            userAnimator.SetBool("BentDown", false);
            yield return new WaitForSeconds(0.1f);
        }
        userAnimator.SetTrigger("EGOSlip");
        index = 0.0f;
        passengerPosition = userPassenger.myTransform.position;
        destination = passengerPosition;
        SimulationManagerForMG simulationManagerForMG = (SimulationManagerForMG)SimulationManager.simulationManagerInstance;
        // Closer to the original head bottom position means a move of +1 on z; otherwise the move
        // is -1 on z.
        if (Utils.FloorDistance(passengerPosition, simulationManagerForMG.originalHeadBottomPosition) < Utils.FloorDistance(passengerPosition, simulationManagerForMG.originalTailBottomPosition))
        {
            destination = new Vector3(userPassenger.myTransform.position.x, userPassenger.myTransform.position.y, userPassenger.myTransform.position.z + 1f);
        }
        else
        {
            destination = new Vector3(userPassenger.myTransform.position.x, userPassenger.myTransform.position.y, userPassenger.myTransform.position.z - 1f);
        }
        // index grows by the frame time, so the slide lasts about one second. SmoothStep eases
        // both ends; for example, index 0.25 gives t = 0.15625 and index 0.5 gives t = 0.5.
        while (index < 1f)
        {
            t = Mathf.SmoothStep(0f, 1f, index / 1f);
            userPassenger.myTransform.position = Vector3.Lerp(passengerPosition, destination, t);
            index += Time.deltaTime;
            yield return null;
        }
        if (fearful)
        {
            yield return new WaitForSeconds(1.0f);
            // On a water evacuation the fall ends underwater with a splash and one extra second.
            // On land it shows gore and a body hit instead.
            if (SimulationManager.simulationManagerInstance.evacuationIsOnWater)
            {
                UnityEngine.GameObject.Find("UserCamera").AddComponent<UnderWater>();
                audioSource.PlayOneShot(splash);
                yield return new WaitForSeconds(1.0f);
            }
            else
            {
                goreFader.Reset(0.5f);
                goreFader.StartFadeUp(1);
                audioSource.PlayOneShot(bodyHit);
            }
            ShakeCamera.instance.Intensity = 0.05f;
        }
        else
        {
            yield return new WaitForSeconds(1.0f);
        }
        FadeInOut.instance.FadeOut(1);
        yield return new WaitForSeconds(1);
        // Gore fades down only on the land path, because only that path faded it up.
        if (fearful && !SimulationManager.simulationManagerInstance.evacuationIsOnWater)
        {
            goreFader.Reset(0.5f);
            goreFader.StartFadeDown(1);
        }
        userAnimator.Play("Idle");
        yield return new WaitForSeconds(0.1f);
        ShakeCamera.instance.Intensity = 0f;
        StartCoroutine(ShowMessage());
    }

    /// <summary>
    /// Fearful runs play an explosion, wait one second, then add gore and a body hit before
    /// EGOFire. Both variants hold 2 s before the fade.
    /// </summary>
    IEnumerator HurtInUnsafeArea()
    {
        ShakeCamera.instance.Intensity = 0.08f;
        if (fearful)
        {
            audioSource.PlayOneShot(explosion);
            yield return new WaitForSeconds(1f);
            goreFader.Reset(0.5f);
            goreFader.StartFadeUp(1);
            audioSource.PlayOneShot(bodyHit);
        }
        userAnimator.SetTrigger("EGOFire");
        yield return new WaitForSeconds(2f);
        FadeInOut.instance.FadeOut(1);
        yield return new WaitForSeconds(1);
        if (fearful)
        {
            goreFader.Reset(0.5f);
            goreFader.StartFadeDown(1);
        }
        ShakeCamera.instance.Intensity = 0f;
        userAnimator.Play("Idle");
        yield return new WaitForSeconds(0.1f);
        StartCoroutine(ShowMessage());
    }

    /// <summary>
    /// Plays a voice line on the 2DSoundEvent object's own audio source. If subtitles are on and a
    /// subtitle manager exists, it shows them in Italian when that language is selected, or in the
    /// other text otherwise.
    /// </summary>
    IEnumerator EarlyInflateLiveVest()
    {
        GameObject.Find("2DSoundEvent").GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>("Sounds/EvacGameSounds/Shared/English/GP_InflateOutside"), 1f);
        if (SimulationManager.simulationManagerInstance.useSubtitles && SubtitleManager.subtitleManagerInstance)
        {
            if (SimulationManager.simulationManagerInstance.subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
            {
                SubtitleManager.subtitleManagerInstance.StartNewSubtitle("No! Non dovevi gonfiarla adesso!\\nNon hai sentito? Bisogna gonfiarla solo quando si sta per uscire!");
            }
            else
            {
                SubtitleManager.subtitleManagerInstance.StartNewSubtitle("不! 你不用现在就充气!\\n你没听见吗? 只有在离开飞机的时候才需要给它充气!");
            }
        }
        yield return new WaitForSeconds(6f);
        FadeInOut.instance.FadeOut(1);
        yield return new WaitForSeconds(1);
        // After the fade, the inflated flag is cleared and blend shape 0 of the vest mesh is set
        // to weight 100. This puts the vest back in the state the rest of the game reads.
        userPassenger.hasInflatedLiveVest = false;
        userPassenger.transform.Find("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/LifeVest").GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, 100);
        StartCoroutine(ShowMessage());
    }

    /// <summary>
    /// No staging for this cause. It fades out for one second, then shows the message.
    /// </summary>
    IEnumerator WastedTimeOnRaft()
    {
        FadeInOut.instance.FadeOut(1);
        yield return new WaitForSeconds(1);
        StartCoroutine(ShowMessage());
    }

    IEnumerator WastedTimeOnWing()
    {
        FadeInOut.instance.FadeOut(1);
        yield return new WaitForSeconds(1);
        StartCoroutine(ShowMessage());
    }

    #region End Routine
    /// <summary>
    /// The only path that calls ShowMessage with true, which reaches the logger's SaveLog.
    /// </summary>
    IEnumerator Success()
    {
        FadeInOut.instance.FadeOut(1);
        yield return new WaitForSeconds(1);
        StartCoroutine(ShowMessage(true));
    }
    #endregion
    /// <summary>
    /// Saves the log first, then turns off hurt effects for all passengers and starts the message
    /// fade-in. At level number 8 the NewEdit button reads EDIT, and NewEdit then opens the
    /// LevelEditor scene. The buttons appear one second later, once the panel is mostly visible.
    /// </summary>
    IEnumerator ShowMessage(bool success = false)
    {
        EvacGameLogger.loggerInstance.SaveLog(success);
        PassengerPersonalizationManager.globalEnableHurt = false;
        visualizeMessage = true;
        showMessageFader.Reset(1f);
        showMessageFader.StartFadeUp(1);
        if (EvacGameLogger.loggerInstance.levelNum == 8)
        {
            retryOrExitButtons.transform.Find("NewEdit/Text").GetComponent<Text>().text = "EDIT";
        }
        else
        {
            retryOrExitButtons.transform.Find("NewEdit/Text").GetComponent<Text>().text = "重新开始";
        }
        yield return new WaitForSeconds(1f);
        retryOrExitButtons.SetActive(true);
    }

    /// <summary>
    /// Destroys at most one generator object, checked in the order UI, random, editor scenario,
    /// before loading the menu. Unlike Retry and NewEdit, it leaves the logger in place.
    /// </summary>
    public void ExitToMenu()
    {
        ElevgenUI elUI = FindObjectOfType<ElevgenUI>();
        ElevgenRandom elR = FindObjectOfType<ElevgenRandom>();
        ElevgenEditorScenario elEd = FindObjectOfType<ElevgenEditorScenario>();
        if (elUI)
        {
            Destroy(elUI.gameObject);
        }
        else if (elR)
        {
            Destroy(elR.gameObject);
        }
        else if (elEd)
        {
            Destroy(elEd.gameObject);
        }
        StartCoroutine(CloseSimulationAndLoadScene("EG_Menu_Mobile"));
    }

    /// <summary>
    /// Destroys the logger's object before reloading the aircraft scene.
    /// </summary>
    public void Retry()
    {
        Destroy(EvacGameLogger.loggerInstance.gameObject);
        StartCoroutine(CloseSimulationAndLoadScene("AirbusA320"));
    }

    /// <summary>
    /// At level 8 the button goes to the level editor. Otherwise it destroys the random generator
    /// object, if present, along with the logger, and reloads the aircraft scene.
    /// </summary>
    public void NewEdit()
    {
        if (EvacGameLogger.loggerInstance.levelNum == 8)
        {
            Destroy(EvacGameLogger.loggerInstance.gameObject);
            StartCoroutine(CloseSimulationAndLoadScene("LevelEditor"));
        }
        else
        {
            ElevgenRandom elR = FindObjectOfType<ElevgenRandom>();
            if (elR)
            {
                Destroy(elR.gameObject);
            }
            Destroy(EvacGameLogger.loggerInstance.gameObject);
            StartCoroutine(CloseSimulationAndLoadScene("AirbusA320"));
        }
    }

    /// <summary>
    /// Splits the one-second fade-down into two halves. The buttons disappear at 0.5 s so they
    /// cannot be clicked again, and the scene loads at 1 s.
    /// </summary>
    IEnumerator CloseSimulationAndLoadScene(string sceneName)
    {
        showMessageFader.Reset(1f);
        showMessageFader.StartFadeDown(1);
        yield return new WaitForSeconds(0.5f);
        retryOrExitButtons.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        visualizeMessage = false;
        SceneManager.LoadScene(sceneName);
    }

    void DrawNewGUI()
    {
        if (visualizeMessage)
        {
            // The panel's alpha is capped at 0.85 while text and image follow the fader fully. For
            // example, a cosine value of 1 gives the panel 0.85 and the text 1.
            textPanel.color = new Color(1,1,1,Mathf.Min(showMessageFader.GetCosValue(), 0.85f));
            gameOverText.color = new Color(1,1,1, showMessageFader.GetCosValue());
            gameOverText.text = actualString;
            gameOverImage.color = new Color(1,1,1, showMessageFader.GetCosValue());
            gameOverImage.sprite = actualSprite;
        }
        else
        {
            textPanel.color = new Color(1,1,1,0);
            gameOverText.color = new Color(1,1,1,0);
            gameOverImage.color = new Color(1,1,1,0);
        }
        // While gore is active, t22 swings between 0 and 0.4 with a period of about 1.26 s (2π/5).
        // Alpha is the gore cosine times 0.6 plus t22, so it peaks at 1.0; at Time.time 0, t22 is
        // 0.2.
        if (goreFader.GetValue() > 0f)
        {
            float t22 = Mathf.Lerp(0f, 0.4f, (Mathf.Sin(Time.time * 5f) + 1f) * 0.5f);
            bloodPanel.color = new Color(1,1,1, goreFader.GetCosValue()*0.6f+t22);
        }
        else
        {
            bloodPanel.color = new Color(1,1,1, 0);
        }
    }
        #endregion
    }
