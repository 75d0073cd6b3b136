/*
 * Runs the fatal-error sequence of the evacuation game: it picks the tip, the sprite and the death
 * scene for each cause, then rewinds or respawns the user and hands control back. Start fills the
 * per-cause text tables in one of two languages and loads the sprites and sounds. Update finds the
 * message UI on its first frame, latches a screen touch and redraws the overlays every frame.
 * GameOver logs the cause, sets the simulation clock to 0, stores the tip and sprite, disables the
 * user's controls and starts that cause's coroutine. Each coroutine plays effects, fades out,
 * restores the user's state and ends in ResetSimulator, which shows the message, waits for a touch
 * or a timeout, then restores controls and the clock.
 */
using UnityEngine;
using UnityEngine.AI;
using System;
using System.Collections;
using UnityEngine.UI;
using MelmevelEnums;

public class EvacGameErrorManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake so other scripts can reach the manager from their own Start onwards; if
	/// more than one instance exists, the last one to run Awake is the one kept here.
	/// </summary>
	public static EvacGameErrorManager errorManagerInstance;

	/// <summary>
	/// These tables, and fatalSprites below, are indexed by the integer value of the matching
	/// nested enum, so their length follows the enum automatically. A new enum value still needs
	/// its own assignment in both language branches of Start; without one, its slot stays null and
	/// the panel shows no tip.
	/// </summary>
	private string[] safetyTips = new string[Enum.GetNames (typeof(FatalErrorCause)).Length];
	private string[] fatalErrorDescriptions = new string[Enum.GetNames (typeof(FatalErrorCause)).Length];
	private string[] nonFatalErrorDescriptions = new string[Enum.GetNames (typeof(NonFatalErrorCause)).Length];

	//AUDIO
	private AudioSource audioSource;

	/// <summary>
	/// The clips are loaded in Start from Resources and played through the single audioSource. Only
	/// turbulence is set as the source's main clip with Play; every other clip goes through
	/// PlayOneShot, so it can overlap the turbulence already playing.
	/// </summary>
	private AudioClip turbulence;
	private AudioClip bodyHit;
	private AudioClip bump;
	private AudioClip splash;
	private AudioClip heartBeats;
	private AudioClip drown;
	private AudioClip explosion;
	private AudioClip suffocation;
	private AudioClip painScream;

	//USER VARIABLES
	private GameObject userGO;
	/// <summary>
	/// userAnimator and userControls are taken from the MaleUser object in Start, while
	/// userPassenger is first fetched in GameOver, so every scene coroutine relies on GameOver
	/// having run before it.
	/// </summary>
	private Animator userAnimator;
	private EvacGameUserControlsNew userControls;
	private UserPassenger userPassenger;

	//MESSAGE VARIABLES
	private string actualString;
	/// <summary>
	/// Raised and lowered only by ResetSimulator; DrawNewGUI reads it every frame to decide whether
	/// the message panel is drawn from showMessageFader or kept fully transparent.
	/// </summary>
	private bool visualizeMessage;
	/// <summary>
	/// showMessageFader drives the alpha of the message panel, its text, its image and the touch
	/// prompt; goreFader below drives the blood overlay and is started and reversed only in the
	/// fearful branches of the scenes.
	/// </summary>
	private Utility.Fader showMessageFader = new Utility.Fader(0, Utility.Fader.Directions.up, 1);

	//GORE VARIABLES
	private Utility.Fader goreFader = new Utility.Fader(0, Utility.Fader.Directions.up, 0.2f);

	/// <summary>
	/// Public and never assigned here; WaterDoor, FireDoor and DebrisDoor read it, so it must
	/// reference the door the user opened before GameOver is called with one of those causes.
	/// </summary>
	public Door openedDoor;

	//FOR FEAR DB
	private bool fearful;

	//NEW GUI

	//CANVAS
	private GameObject myGOMCanvas;

	//IMAGES
	private Image bloodPanel;
	/// <summary>
	/// Like the other UI fields below, these stay null until the first Update finds them; Start
	/// does not look them up.
	/// </summary>
	private Image textPanel;

	//OTHER GUI
	private Text gameOverText;
	private Image gameOverImage;
	private Sprite[] fatalSprites = new Sprite[Enum.GetNames (typeof(FatalErrorCause)).Length];
	private GameObject luggageOnShelf;
	/// <summary>
	/// Set by Update on any touch while it is false and cleared only at the start of
	/// ResetSimulator, so a touch made before a game over never dismisses that game over's message.
	/// </summary>
	private bool dismissErrorMessage;
	private Sprite actualSprite;
    private Text touchToContinueText;

	public float A, B, C, D;

	/// <summary>
	/// Registering in Awake rather than Start makes the instance available before the Start method
	/// of any scene object runs.
	/// </summary>
	void Awake(){
		errorManagerInstance = this;
	}

	/// <summary>
	/// Fills the text tables for the stored language, loads one sprite per fatal cause, reads the
	/// fear setting, adds and configures the audio source, loads the clips, and finds the user and
	/// the shelf luggage.
	/// </summary>
	void Start ()
	{
		// Only the exact stored value "Italiano" selects the first set of strings; any other
		// stored value, or none at all, selects the second set.
		if (PlayerPrefs.GetString ("Language").Equals ("Italiano")){
			safetyTips [(int)FatalErrorCause.NoSeatBelt] = "In caso di instabilità del velivolo o\nturbolenza, allaccia le cinture di sicurezza";
			safetyTips [(int)FatalErrorCause.NoBrace] = "Durante un atterraggio di emergenza,\nassumi la posizione di preparazione\nall'impatto con le cinture allacciate";
			safetyTips [(int)FatalErrorCause.EarlyInflateLiveVest] = "Non gonfiare il giubbotto\ndi salvataggio dentro l'aereo";
			safetyTips [(int)FatalErrorCause.WaterDoor] = "Quando la porta è sotto il livello\ndell'acqua, non aprirla";
			safetyTips [(int)FatalErrorCause.NoLifeVest] = "Gonfia il giubbotto di salvataggio\nnon appena esci dall'aereo";

			safetyTips [(int)FatalErrorCause.NoTakeLifeVest] = "Prendi il giubbotto di salvataggio\nsotto il tuo sedile";
			safetyTips [(int)FatalErrorCause.KeepLuggage] = "Lascia i bagagli\nsull'aereo";
			safetyTips [(int)FatalErrorCause.DrownOnAisle] = "Raggiungi rapidamente\nl'uscita usabile più vicina\nSegui le luci a terra";
			safetyTips [(int)FatalErrorCause.DrownOnSeats] = "Non perdere tempo sul sedile\nRaggiungi rapidamente\nl'uscita usabile più vicina";
			safetyTips [(int)FatalErrorCause.InsideSmoke] = "Abbassati e proteggi\nnaso e bocca dal fumo";
			safetyTips [(int)FatalErrorCause.LongInsideSmoke] = "Non stai andando verso l'uscita più vicina\nCambia direzione";
			safetyTips [(int)FatalErrorCause.BurstOnAisle] = "Raggiungi rapidamente\nl'uscita usabile più vicina\nSegui le luci a terra";

			safetyTips [(int)FatalErrorCause.FallFromWings] = "Lascia le ali\nutilizzando gli appositi scivoli";
			safetyTips [(int)FatalErrorCause.BurstOnSeats] = "Non perdere tempo sul sedile\nRaggiungi rapidamente\nl'uscita usabile più vicina";
			safetyTips [(int)FatalErrorCause.HurtInUnsafeArea] = "Raggiungi rapidamente un posto sicuro\nlontano dall'aereo";
			safetyTips [(int)FatalErrorCause.BurstBecauseOfLuggager] = "Dì agli altri passeggeri\ndi lasciare il bagaglio";
			safetyTips [(int)FatalErrorCause.NoSeatBeltTaxi] = "Durante il taxi,\ntieni le cinture di sicurezza allacciate";
			safetyTips [(int)FatalErrorCause.NoOxygenMask] = "Quando scende la mascherina dell'ossigeno,\nindossala immediatamente";
			safetyTips [(int)FatalErrorCause.FireDoor] = "Quando c'è fuoco dietro una porta,\nnon aprirla";
			safetyTips [(int)FatalErrorCause.DebrisDoor] = "Quando ci sono dei detriti\ndietro una porta, non aprirla";
			safetyTips [(int)FatalErrorCause.NoSeatBeltTakeOff] = "Durante il take off,\ntieni le cinture di sicurezza allacciate";
			safetyTips [(int)FatalErrorCause.NoSeatBeltLanding] = "Durante l'atterraggio,\ntieni le cinture di sicurezza allacciate";
			safetyTips [(int)FatalErrorCause.FallFromWingsWrongPlace] = "Lascia le ali\nsaltando dalle zone deisgnate,\nlontano dai motori";

			fatalErrorDescriptions [(int)FatalErrorCause.NoSeatBelt] = "Cinture non allacciate";
			fatalErrorDescriptions [(int)FatalErrorCause.NoBrace] = "Non assunto posizione di sicurezza";
			fatalErrorDescriptions [(int)FatalErrorCause.EarlyInflateLiveVest] = "Gonfiato giubbotto dentro l'aereo";
			fatalErrorDescriptions [(int)FatalErrorCause.WaterDoor] = "Aperto porta sotto l'acqua";
			fatalErrorDescriptions [(int)FatalErrorCause.NoLifeVest] = "Giubbotto di salvataggio non gonfiato";

			fatalErrorDescriptions [(int)FatalErrorCause.NoTakeLifeVest] = "Giubbotto di salvataggio non recuperato";
			fatalErrorDescriptions [(int)FatalErrorCause.KeepLuggage] = "Rallentato uscita tenendo il bagaglio";
			fatalErrorDescriptions [(int)FatalErrorCause.DrownOnAisle] = "Affogato (corridoio)";
			fatalErrorDescriptions [(int)FatalErrorCause.DrownOnSeats] = "Affogato (sedile)";
			fatalErrorDescriptions [(int)FatalErrorCause.InsideSmoke] = "Non abbassato sotto il fumo";
			fatalErrorDescriptions [(int)FatalErrorCause.LongInsideSmoke] = "Cercato uscite piu' lontane e morto nel fumo";
			fatalErrorDescriptions [(int)FatalErrorCause.BurstOnAisle] = "Perso tempo e raggiunto dal fuoco (corridoio)";

			fatalErrorDescriptions [(int)FatalErrorCause.FallFromWings] = "Caduto dalle ali";
			fatalErrorDescriptions [(int)FatalErrorCause.BurstOnSeats] = "Perso tempo e raggiunto dal fuoco (sedile)";
			fatalErrorDescriptions [(int)FatalErrorCause.HurtInUnsafeArea] = "Rimasto in area non sicura";
			fatalErrorDescriptions [(int)FatalErrorCause.BurstBecauseOfLuggager] = "Non detto di lasciare il bagaglio";
			fatalErrorDescriptions [(int)FatalErrorCause.NoSeatBeltTaxi] = "Cinture non allacciate (taxi)";
			fatalErrorDescriptions [(int)FatalErrorCause.NoOxygenMask] = "Non indossato mascherina dell'ossigeno";
			fatalErrorDescriptions [(int)FatalErrorCause.FireDoor] = "Aperto porta vicino al fuoco";
			fatalErrorDescriptions [(int)FatalErrorCause.DebrisDoor] = "Aperto porta vicino a detriti";
			fatalErrorDescriptions [(int)FatalErrorCause.NoSeatBeltTakeOff] = "Cinture non allacciate (take off)";
			fatalErrorDescriptions [(int)FatalErrorCause.NoSeatBeltLanding] = "Cinture non allacciate (atterraggio)";
			fatalErrorDescriptions [(int)FatalErrorCause.FallFromWingsWrongPlace] = "Caduto dalle ali";


			nonFatalErrorDescriptions [(int)NonFatalErrorCause.WrongDirection] = "Cercato uscita diversa dalla più vicina";
			nonFatalErrorDescriptions [(int)NonFatalErrorCause.StandNoVest] = "Perso tempo prima di prendere il giubbotto";
			nonFatalErrorDescriptions [(int)NonFatalErrorCause.TakenLuggage] = "Preso bagaglio";
			nonFatalErrorDescriptions [(int)NonFatalErrorCause.WastedTimeOnSeat] = "Perso tempo sul sedile";
			nonFatalErrorDescriptions [(int)NonFatalErrorCause.WastedTimeOnAisle] = "Perso tempo in corridoio";
			nonFatalErrorDescriptions [(int)NonFatalErrorCause.SitOnRaftBlocking] = "Non seduto alla fine del gommone";
			nonFatalErrorDescriptions [(int)NonFatalErrorCause.LifeVestNoWater] = "Perso tempo con il giubbotto superfluo";
		}

		else{
			safetyTips [(int)FatalErrorCause.NoSeatBelt] = "在飞机不稳定或有气流的情况下,\n系好你的安全带";
			safetyTips [(int)FatalErrorCause.NoBrace] = "在紧急着陆期间, 保持\n支撑位置,系好安全带";
			safetyTips [(int)FatalErrorCause.EarlyInflateLiveVest] = "在飞机上的时候\n不要给救生衣充气";
			safetyTips [(int)FatalErrorCause.WaterDoor] = "当飞机的门位于水平面以下的时候,\n不要打开它";
			safetyTips [(int)FatalErrorCause.NoLifeVest] = "在你离开飞机之后\n立即给救生衣充气";

			safetyTips [(int)FatalErrorCause.NoTakeLifeVest] = "去拿你座位\n下方的救生衣";	
			safetyTips [(int)FatalErrorCause.KeepLuggage] = "把你的行李\n留在飞机上";
			safetyTips [(int)FatalErrorCause.DrownOnAisle] = "快速到达最近的可用的出口\n跟着地灯走";
			safetyTips [(int)FatalErrorCause.DrownOnSeats] = "不要在座位上浪费时间\n快速抵达最近的可用出口";
			safetyTips [(int)FatalErrorCause.InsideSmoke] = "俯下身子,阻止\n烟雾从你的鼻子和嘴巴里进去";
			safetyTips [(int)FatalErrorCause.LongInsideSmoke] = "你没有在前往最近的出口\n更改你的方向";
			safetyTips [(int)FatalErrorCause.BurstOnAisle] = "快速到达最近的可用的出口\n跟着地灯走";

			safetyTips [(int)FatalErrorCause.FallFromWings] = "使用机翼滑梯\n离开机翼";
			safetyTips [(int)FatalErrorCause.BurstOnSeats] = "不要在座位上浪费时间\n快速抵达最近的可用出口";
			safetyTips [(int)FatalErrorCause.HurtInUnsafeArea] = "快速抵达\n远离飞机的安全位置";
			safetyTips [(int)FatalErrorCause.BurstBecauseOfLuggager] = "告诉其他乘客\n把他们的行李留下";
			safetyTips [(int)FatalErrorCause.NoSeatBeltTaxi] = "在飞机滑行期间,\n请系好你的安全带";
			safetyTips [(int)FatalErrorCause.NoOxygenMask] = "当氧气面罩掉落的时候,\n立即戴上它";
			safetyTips [(int)FatalErrorCause.FireDoor] = "当某扇门后面有火的时候,\n不要打开它";
			safetyTips [(int)FatalErrorCause.DebrisDoor] = "当某扇门后面有杂物的时候,\n不要打开它";
			safetyTips [(int)FatalErrorCause.NoSeatBeltTakeOff] = "在飞机起飞期间,\n请系好安全带";
			safetyTips [(int)FatalErrorCause.NoSeatBeltLanding] = "在飞机着陆期间,\n请系好安全带";
			safetyTips [(int)FatalErrorCause.FallFromWingsWrongPlace] = "在指定的区域跳跃\n离开机翼,\n远离引擎";

			fatalErrorDescriptions [(int)FatalErrorCause.NoSeatBelt] = "没有系安全带";
			fatalErrorDescriptions [(int)FatalErrorCause.NoBrace] = "没有保持支撑";
			fatalErrorDescriptions [(int)FatalErrorCause.EarlyInflateLiveVest] = "在飞机上给救生衣充气了";
			fatalErrorDescriptions [(int)FatalErrorCause.WaterDoor] = "打开了水下的门";
			fatalErrorDescriptions [(int)FatalErrorCause.NoLifeVest] = "救生衣没有充气";

			fatalErrorDescriptions [(int)FatalErrorCause.NoTakeLifeVest] = "救生衣未回收";			
			fatalErrorDescriptions [(int)FatalErrorCause.KeepLuggage] = "因为拿行李延误了";
			fatalErrorDescriptions [(int)FatalErrorCause.DrownOnAisle] = "溺水 (走道)";
			fatalErrorDescriptions [(int)FatalErrorCause.DrownOnSeats] = "溺水 (座位)";
			fatalErrorDescriptions [(int)FatalErrorCause.InsideSmoke] = "没有在烟雾中弯腰";
			fatalErrorDescriptions [(int)FatalErrorCause.LongInsideSmoke] = "去了更远的出口然后在烟雾中死掉了";
			fatalErrorDescriptions [(int)FatalErrorCause.BurstOnAisle] = "浪费了时间,被火烧到了 (走廊)";

			fatalErrorDescriptions [(int)FatalErrorCause.FallFromWings] = "从机翼上掉下去了";
			fatalErrorDescriptions [(int)FatalErrorCause.BurstOnSeats] = "浪费了时间,被火烧到了 (座位)";
			fatalErrorDescriptions [(int)FatalErrorCause.HurtInUnsafeArea] = "停在了不安全的区域";
			fatalErrorDescriptions [(int)FatalErrorCause.BurstBecauseOfLuggager] = "没有告诉其他乘客放下行李";
			fatalErrorDescriptions [(int)FatalErrorCause.NoSeatBeltTaxi] = "没有系安全带 (滑行)";
			fatalErrorDescriptions [(int)FatalErrorCause.NoOxygenMask] = "没有戴氧气面罩";
			fatalErrorDescriptions [(int)FatalErrorCause.FireDoor] = "打开了火焰附近的门";
			fatalErrorDescriptions [(int)FatalErrorCause.DebrisDoor] = "打开了残骸附近的门";
			fatalErrorDescriptions [(int)FatalErrorCause.NoSeatBeltTakeOff] = "没有系安全带 (起飞)";
			fatalErrorDescriptions [(int)FatalErrorCause.NoSeatBeltLanding] = "没有系安全带 (着陆)";
			fatalErrorDescriptions [(int)FatalErrorCause.FallFromWingsWrongPlace] = "从机翼上掉下去了";


			nonFatalErrorDescriptions [(int)NonFatalErrorCause.WrongDirection] = "前往的不是最近的出口";
			nonFatalErrorDescriptions [(int)NonFatalErrorCause.StandNoVest] = "在拿救生衣之前浪费了时间";
			nonFatalErrorDescriptions [(int)NonFatalErrorCause.TakenLuggage] = "拿了行李";
			nonFatalErrorDescriptions [(int)NonFatalErrorCause.WastedTimeOnSeat] = "在座位上浪费了时间";
			nonFatalErrorDescriptions [(int)NonFatalErrorCause.WastedTimeOnAisle] = "在过道上浪费了时间";
			nonFatalErrorDescriptions [(int)NonFatalErrorCause.SitOnRaftBlocking] = "没有坐在木筏的末尾";
			nonFatalErrorDescriptions [(int)NonFatalErrorCause.LifeVestNoWater] = "在不必要的救生衣上浪费了时间";	
		}

		//Sprites
		fatalSprites [(int)FatalErrorCause.NoSeatBelt] = Resources.Load<Sprite> ("GUI/BehaviorSprites/SeatBeltFasten");
		// The sprites are the same in both languages, and several causes share one asset. For
		// example, DrownOnAisle, DrownOnSeats, LongInsideSmoke, BurstOnAisle and BurstOnSeats all
		// use GoExit.
		fatalSprites [(int)FatalErrorCause.NoBrace] = Resources.Load<Sprite> ("GUI/BehaviorSprites/SeatBrace");
		fatalSprites [(int)FatalErrorCause.EarlyInflateLiveVest] = Resources.Load<Sprite> ("GUI/BehaviorSprites/NoLifeVest");
		fatalSprites [(int)FatalErrorCause.WaterDoor] = Resources.Load<Sprite> ("GUI/BehaviorSprites/NoExit");
		fatalSprites [(int)FatalErrorCause.NoLifeVest] = Resources.Load<Sprite> ("GUI/BehaviorSprites/LifeVest");

		fatalSprites [(int)FatalErrorCause.NoTakeLifeVest] = Resources.Load<Sprite> ("GUI/BehaviorSprites/LifeVest");
		fatalSprites [(int)FatalErrorCause.KeepLuggage] = Resources.Load<Sprite> ("GUI/BehaviorSprites/NoLuggage");
		fatalSprites [(int)FatalErrorCause.DrownOnAisle] = Resources.Load<Sprite> ("GUI/BehaviorSprites/GoExit");
		fatalSprites [(int)FatalErrorCause.DrownOnSeats] = Resources.Load<Sprite> ("GUI/BehaviorSprites/GoExit");
		fatalSprites [(int)FatalErrorCause.InsideSmoke] = Resources.Load<Sprite> ("GUI/BehaviorSprites/BendDown");
		fatalSprites [(int)FatalErrorCause.LongInsideSmoke] = Resources.Load<Sprite> ("GUI/BehaviorSprites/GoExit");
		fatalSprites [(int)FatalErrorCause.BurstOnAisle] = Resources.Load<Sprite> ("GUI/BehaviorSprites/GoExit");

		fatalSprites [(int)FatalErrorCause.FallFromWings] = Resources.Load<Sprite> ("GUI/BehaviorSprites/Slide");
		fatalSprites [(int)FatalErrorCause.BurstOnSeats] = Resources.Load<Sprite> ("GUI/BehaviorSprites/GoExit");
		fatalSprites [(int)FatalErrorCause.HurtInUnsafeArea] = Resources.Load<Sprite> ("GUI/BehaviorSprites/Warning");
		fatalSprites [(int)FatalErrorCause.BurstBecauseOfLuggager] = Resources.Load<Sprite> ("GUI/BehaviorSprites/NoLuggage");
		fatalSprites [(int)FatalErrorCause.NoSeatBeltTaxi] = Resources.Load<Sprite> ("GUI/BehaviorSprites/SeatBeltFasten");
		fatalSprites [(int)FatalErrorCause.NoOxygenMask] = Resources.Load<Sprite> ("GUI/BehaviorSprites/OxygenMask");
		fatalSprites [(int)FatalErrorCause.FireDoor] = Resources.Load<Sprite> ("GUI/BehaviorSprites/NoExit");
		fatalSprites [(int)FatalErrorCause.DebrisDoor] = Resources.Load<Sprite> ("GUI/BehaviorSprites/NoExit");
		fatalSprites [(int)FatalErrorCause.NoSeatBeltTakeOff] = Resources.Load<Sprite> ("GUI/BehaviorSprites/SeatBeltFasten");
		fatalSprites [(int)FatalErrorCause.NoSeatBeltLanding] = Resources.Load<Sprite> ("GUI/BehaviorSprites/SeatBeltFasten");
		fatalSprites [(int)FatalErrorCause.FallFromWingsWrongPlace] = Resources.Load<Sprite> ("GUI/BehaviorSprites/Warning");
	
		

		// The cast requires the scene's simulation manager to be a SimulationManagerForEvacGame.
		// Throughout the scenes, fearful adds the gore overlay, the body and pain sounds, stronger
		// camera shake and, in some scenes, longer waits.
		fearful = !((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).isNonFearful;

		// The source is added at runtime. A spatialBlend of 0 makes it fully 2D, so its loudness
		// does not depend on where the listener is.
		audioSource = gameObject.AddComponent<AudioSource> () as AudioSource;
		audioSource.spatialBlend = 0;
		turbulence = (AudioClip)Resources.Load ("Sounds/EvacGameSounds/Shared/Turbulence");
		bodyHit = (AudioClip)Resources.Load ("Sounds/EvacGameSounds/Shared/BodyHit");
		bump = (AudioClip)Resources.Load ("Sounds/EvacGameSounds/Shared/Bump");
		splash = (AudioClip)Resources.Load ("Sounds/EvacGameSounds/Shared/WaterSplash");
		heartBeats = (AudioClip)Resources.Load ("Sounds/EvacGameSounds/Shared/HeartBeats");
		drown = (AudioClip)Resources.Load ("Sounds/EvacGameSounds/Shared/Drown");
		explosion = (AudioClip)Resources.Load ("Sounds/FireExplosion");
		suffocation = (AudioClip)Resources.Load ("Sounds/EvacGameSounds/Shared/Suffocation");
		painScream = (AudioClip)Resources.Load ("Sounds/EvacGameSounds/Shared/PainScream");
		// The user object must be named MaleUser and carry an Animator and an
		// EvacGameUserControlsNew; otherwise the following lookups fail.
		userGO = GameObject.Find ("MaleUser");
		userAnimator = userGO.GetComponent<Animator> ();

		// A null canvas is the signal that tells Update to perform the one-time UI lookup.
		myGOMCanvas = null;

		userControls = userGO.GetComponent<EvacGameUserControlsNew> ();

		// GameObject.Find returns only active objects, so the shelf luggage must be active when
		// Start runs; KeepLuggageGameOver later re-activates it through this stored reference.
		luggageOnShelf = GameObject.Find ("LuggageOnShelf");
	}

	/// <summary>
	/// Does the UI lookup on the first frame it can, latches a touch for ResetSimulator, and
	/// redraws the overlays every frame.
	/// </summary>
	void Update ()
	{			
		// The lookup stays inside this check and comes before DrawNewGUI, so the panel references
		// are set in the same frame they are first drawn. It repeats each frame until an object
		// named Canvas is found.
		if (myGOMCanvas == null) {

			textPanel = GameObject.Find ("MessageTextPanel").GetComponent<Image> ();
			gameOverText = textPanel.transform.Find ("GameOverText").GetComponent<Text> ();
			gameOverImage = textPanel.transform.Find ("Image").GetComponent<Image> ();
			touchToContinueText = textPanel.transform.Find ("TouchToContinue").GetComponent<Text>();
			touchToContinueText.enabled = false;
			myGOMCanvas = GameObject.Find ("Canvas");
			// Only the bottom offset of the panel changes, to 100; the horizontal offset is kept.
			textPanel.rectTransform.offsetMin = new Vector2 (textPanel.rectTransform.offsetMin.x, 100);
			bloodPanel = myGOMCanvas.transform.Find ("BloodPanel").GetComponent<Image> ();
		}

		// The flag latches on the first frame with any touch, and later touches change nothing
		// until ResetSimulator clears it again.
		if (!dismissErrorMessage && Input.touchCount > 0) {
			dismissErrorMessage = true;
		}
	
		DrawNewGUI ();
	}

	/// <summary>
	/// Both lookups index the description tables by the cause's integer value, so they return
	/// whichever string Start stored for the current language.
	/// </summary>
	public string GetNonFatalErrorMessage(NonFatalErrorCause cause){
		return nonFatalErrorDescriptions [(int)cause];
	}

	public string GetFatalErrorMessage(FatalErrorCause cause){
		return fatalErrorDescriptions [(int)cause];
	}

	/// <summary>
	/// Entry point for every fatal cause. It logs the event and sets the simulation clock to 0;
	/// ResetSimulator sets the clock back to 1 once the scene and its message have finished.
	/// </summary>
	public void GameOver (FatalErrorCause cause)
	{
		// The log entry records the wall-clock time and the user's position at the moment of the
		// error, before any scene moves the user.
		EvacGameLogger.loggerInstance.AddLogEvent (new EvacGameFatalErrorLogEvent (DateTime.Now, userGO.transform.position, cause));
			
		SimulationManager.simulationManagerInstance.simulationClockSpeed = 0f;

		// The lazy fetches guard against GameOver running before Start has cached the controls,
		// and they are the only place userPassenger is ever assigned.
		if (userControls == null) {
			userControls = userGO.GetComponent<EvacGameUserControlsNew> ();
		}

		if (userPassenger == null) {
			userPassenger = userGO.GetComponent<UserPassenger> ();
		}

		// The tip and sprite are stored now but only appear once ResetSimulator raises
		// visualizeMessage, after the scene's fade-out.
		actualString = safetyTips [(int)cause];
		actualSprite = fatalSprites [(int)cause];

		// Every FatalErrorCause value has a case here, and each case starts exactly one coroutine.
		// The seat-belt, brace, oxygen-mask, life-vest, luggage and in-cabin drowning causes pass
		// false to DisableInteraction, and the rest pass true.
		switch (cause) {
		case FatalErrorCause.NoSeatBelt:
			{	
				userControls.DisableInteraction (false);

				StartCoroutine (NoSeatBeltGameOver ());
				break;
			}
		case FatalErrorCause.NoBrace:
			{
				userControls.DisableInteraction (false);

				StartCoroutine (NoBraceGameOver ());
				break;
			}
		case FatalErrorCause.EarlyInflateLiveVest:
			{
				userControls.DisableInteraction (false);

				StartCoroutine (EarlyInflateLiveVest ());
				break;
			}
		case FatalErrorCause.WaterDoor:
			{
				userControls.DisableInteraction (true);

				StartCoroutine (WaterDoor ());
				break;
			}
		case FatalErrorCause.NoLifeVest:
			{			
				userControls.DisableInteraction (true);

				StartCoroutine (WaterSlip ());
				break;
			}
		case FatalErrorCause.KeepLuggage:
			{
				userControls.DisableInteraction (false);

				StartCoroutine (KeepLuggageGameOver ());
				break;
			}
		case FatalErrorCause.NoTakeLifeVest:
			{
				userControls.DisableInteraction (false);

				StartCoroutine (NoTakeLifeVestGameOver ());
				break;
			}
		case FatalErrorCause.DrownOnAisle:
			{
				userControls.DisableInteraction (false);
					
				StartCoroutine (WaterInAisle ());
				break;
			}
		case FatalErrorCause.DrownOnSeats:
			{
				userControls.DisableInteraction (false);
					
				StartCoroutine (WaterOnSeats ());
				break;
			}
		case FatalErrorCause.InsideSmoke:
			{
				userControls.DisableInteraction (true);
					
				StartCoroutine (SmokeGameOver ());
				break;
			}
		case FatalErrorCause.LongInsideSmoke:
			{
				userControls.DisableInteraction (true);
					
				StartCoroutine (LongSmokeGameOver ());
				break;
			}
		case FatalErrorCause.BurstOnAisle:
			{
				userControls.DisableInteraction (true);
					
				StartCoroutine (BurstOnAisle ());
				break;
			}
		case FatalErrorCause.FallFromWings:
			{
				userControls.DisableInteraction (true);
					
				StartCoroutine (FallFromWings ());
				break;
			}
		case FatalErrorCause.FallFromWingsWrongPlace:
			{
				userControls.DisableInteraction (true);
					
				StartCoroutine (FallFromWingsWrongPlace ());
				break;
			}
		case FatalErrorCause.BurstOnSeats:
			{
				userControls.DisableInteraction (true);
					
				StartCoroutine (BurstOnSeats ());
				break;
			}
		case FatalErrorCause.HurtInUnsafeArea:
			{
				userControls.DisableInteraction (true);

				StartCoroutine (HurtInUnsafeArea ());
				break;
			}
		case FatalErrorCause.BurstBecauseOfLuggager:
			{
				userControls.DisableInteraction (true);

				StartCoroutine (BurstBecauseOfLuggager ());
				break;
			}
		case FatalErrorCause.NoSeatBeltTaxi:
			{	
				userControls.DisableInteraction (false);
					
				StartCoroutine (NoSeatBeltTaxiGameOver());
				break;
			}
		case FatalErrorCause.NoSeatBeltLanding:
			{	
				userControls.DisableInteraction (false);
					
				StartCoroutine (NoSeatBeltLandingGameOver());
				break;
			}
		case FatalErrorCause.NoSeatBeltTakeOff:
			{	
				userControls.DisableInteraction (false);
					
				StartCoroutine (NoSeatBeltTakeOffGameOver());
				break;
			}
		case FatalErrorCause.NoOxygenMask:
			{	
				userControls.DisableInteraction (false);

				StartCoroutine (NoOxygenMaskGameOver());
				break;
			}
		case FatalErrorCause.FireDoor:
			{	
				userControls.DisableInteraction (true);

				StartCoroutine (FireDoor());
				break;
			}
		case FatalErrorCause.DebrisDoor:
			{	
				userControls.DisableInteraction (true);

				StartCoroutine (DebrisDoor());
				break;
			}
		}
	}

	//NEW GAME OVER METHODS
		
	IEnumerator NoTakeLifeVestGameOver(){
		// Fades out for one second, then assigns the user back to initialSeat and moves them onto
		// it. It sets the Seated animator bool and isSeated together, so the animation and the
		// passenger state agree.
		FadeInOut.instance.FadeOut(1.0f);	
		yield return new WaitForSeconds(1);
		userPassenger.AssignSeat(userPassenger.initialSeat);
		userPassenger.GetComponent<Transform>().position = userPassenger.initialSeat.gameObject.GetComponent<Transform>().position;
		userAnimator.SetBool ("Seated", true);
		userPassenger.isSeated = true;

		StartCoroutine(ResetSimulator());
	}

	/// <summary>
	/// Fades out for one second, then strips the luggage from the user: it clears both luggage
	/// flags and hides the luggage mesh attached to the right hand. It moves the user to
	/// AisleRespawnPlace, puts the scenario's bin and the shelf luggage back, and rewinds with
	/// BackInTime.
	/// </summary>
	IEnumerator KeepLuggageGameOver(){
		FadeInOut.instance.FadeOut(1.0f);	
		yield return new WaitForSeconds(1);
		userPassenger.hasLuggage = false;
		userPassenger.hadLuggage = false;

		// This is the full hierarchy path from the passenger root to the hand-held luggage object;
		// Transform.Find returns null if any name along the path differs.
		Transform luggageOnHand = userPassenger.transform.Find ("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/LuggageHorizontal");
		luggageOnHand.gameObject.SetActive (false);

		userPassenger.transform.position = GameObject.Find ("AisleRespawnPlace").transform.position;

		// The bin is chosen by the concrete simulation-manager type, and only the first matching
		// branch runs. For any scenario not listed, no bin is reoriented.
		if (SimulationManager.simulationManagerInstance is SMForA320UnplannedDitchingEG6bis) {
			GameObject.Find ("OverheadBinDoor_29").transform.localEulerAngles = new Vector3 (0, 0, 180);
		} else if (SimulationManager.simulationManagerInstance is SMFor777OverrunEG5) {
			GameObject.Find ("OverHeadBin_RC 19").transform.localEulerAngles = new Vector3 (270, -90, 0);
		} else if (SimulationManager.simulationManagerInstance is SMFor777Incursion) {
			GameObject.Find ("OverHeadBin_L 22").transform.localEulerAngles = new Vector3 (270, 90, 180);
		} else if (SimulationManager.simulationManagerInstance is SMForA320Survivor) {
			GameObject.Find ("OverheadBinDoor_11").transform.localEulerAngles = new Vector3 (0, 0, 0);
		} else if (SimulationManager.simulationManagerInstance is SMForERJ145AbortedTakeOff) {
			GameObject.Find ("OverheadBin_06").transform.localEulerAngles = new Vector3 (0, 0, 0);
		} else if (SimulationManager.simulationManagerInstance is SMForERJ145CabinSmoke) {
			GameObject.Find ("OverheadBin_00").transform.localEulerAngles = new Vector3 (0, 0, 0);
		}

		// The luggage is shown on the shelf again because the rewind lets the user retry taking,
		// or leaving, the bag.
		luggageOnShelf.SetActive(true);

		((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime (FatalErrorCause.KeepLuggage);

		StartCoroutine(ResetSimulator());
	}

	/// <summary>
	/// Non-fearful timing: turbulence and light shake for 1.3 s, then a bump, 1.5 s more, and a 1 s
	/// fade, which is 3.8 s before the rewind. Fearful timing adds body-hit and heartbeat sounds
	/// and the gore overlay: 1.3 + 0.35 + 1.15 + 2.0 + 1.0 = 5.8 s.
	/// </summary>
	IEnumerator NoSeatBeltGameOver ()
	{
		audioSource.clip = turbulence;
		audioSource.volume = 1.0f;
		audioSource.Play ();

		// Shake rises in two steps, 0.5 then 1.5 when fearful and 0.1 then 0.5 otherwise, with the
		// jump timed to the bump sound and the EGOBump trigger.
		ShakeCamera.instance.Intensity = fearful ? 0.5f : 0.1f;
		yield return new WaitForSeconds (1.3f);

		if (fearful) {
			audioSource.PlayOneShot (bodyHit, 1.0f);
		}
		audioSource.PlayOneShot (bump, 1.0f);

		ShakeCamera.instance.Intensity = fearful ? 1.5f : 0.5f;

		userAnimator.SetTrigger ("EGOBump");

		if (fearful) {

			float time = 0.35f;

			yield return new WaitForSeconds (time);

			// The overlay starts 0.35 s after the bump. The following wait of 1.5 - 0.35 s keeps
			// the total time from the bump to the light shake at 1.5 s, the same as the
			// non-fearful wait.
			goreFader.Reset (0.5f);
			goreFader.StartFadeUp (1);

			audioSource.PlayOneShot (heartBeats, 1.0f);

			yield return new WaitForSeconds (1.5f - time);
			ShakeCamera.instance.Intensity = 0.05f;
			yield return new WaitForSeconds (2.0f);
		} else {
		
			yield return new WaitForSeconds (1.5f);
		}

		// Shake is set to 0 before the fade so the screen is steady when it goes dark.
		ShakeCamera.instance.Intensity = 0.0f;

		FadeInOut.instance.FadeOut (1.0f);
		yield return new WaitForSeconds (1.0f);

		if (fearful) {
			// The overlay is reversed only after the screen is black, so its fade-down is not
			// seen.
			goreFader.Reset (0.5f);
			goreFader.StartFadeDown (1);
		}

		// The reset runs only when an ExplosionManager instance exists in the scene.
		if (ExplosionManager.instance) {
			ExplosionManager.instance.Reset ();
		}

		((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime (FatalErrorCause.NoSeatBelt);

		// Bracing is cleared and the seated idle pose is forced after the rewind, so the user
		// retries from an upright, seated state.
		userPassenger.isBracing = false;
		userAnimator.SetBool ("Brace", false);
		userAnimator.Play ("IdleSeatedStill");

		StartCoroutine (ResetSimulator ());
	}
	 
	/// <summary>
	/// Same sequence and timing as NoSeatBeltGameOver; the only difference is the cause passed to
	/// BackInTime.
	/// </summary>
	IEnumerator NoSeatBeltTaxiGameOver ()
	{
		audioSource.clip = turbulence;
		audioSource.volume = 1.0f;
		audioSource.Play ();

		ShakeCamera.instance.Intensity = fearful ? 0.5f : 0.1f;
		yield return new WaitForSeconds (1.3f);

		if (fearful) {
			audioSource.PlayOneShot (bodyHit, 1.0f);
		}
		audioSource.PlayOneShot (bump, 1.0f);

		ShakeCamera.instance.Intensity = fearful ? 1.5f : 0.5f;

		userAnimator.SetTrigger ("EGOBump");

		if (fearful) {

			float time = 0.35f;

			yield return new WaitForSeconds (time);

			goreFader.Reset (0.5f);
			goreFader.StartFadeUp (1);

			audioSource.PlayOneShot (heartBeats, 1.0f);

			yield return new WaitForSeconds (1.5f - time);
			ShakeCamera.instance.Intensity = 0.05f;
			yield return new WaitForSeconds (2.0f);
		} else {

			yield return new WaitForSeconds (1.5f);
		}

		ShakeCamera.instance.Intensity = 0.0f;

		FadeInOut.instance.FadeOut (1.0f);
		yield return new WaitForSeconds (1.0f);

		if (fearful) {
			goreFader.Reset (0.5f);
			goreFader.StartFadeDown (1);
		}

		if (ExplosionManager.instance) {
			ExplosionManager.instance.Reset ();
		}

		((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime (FatalErrorCause.NoSeatBeltTaxi);

		userPassenger.isBracing = false;
		userAnimator.SetBool ("Brace", false);
		userAnimator.Play ("IdleSeatedStill");

		StartCoroutine (ResetSimulator ());
	}

	/// <summary>
	/// Same sequence and timing as NoSeatBeltGameOver; the only difference is the cause passed to
	/// BackInTime.
	/// </summary>
	IEnumerator NoSeatBeltTakeOffGameOver ()
	{
		audioSource.clip = turbulence;
		audioSource.volume = 1.0f;
		audioSource.Play ();

		ShakeCamera.instance.Intensity = fearful ? 0.5f : 0.1f;
		yield return new WaitForSeconds (1.3f);

		if (fearful) {
			audioSource.PlayOneShot (bodyHit, 1.0f);
		}
		audioSource.PlayOneShot (bump, 1.0f);

		ShakeCamera.instance.Intensity = fearful ? 1.5f : 0.5f;

		userAnimator.SetTrigger ("EGOBump");

		if (fearful) {

			float time = 0.35f;

			yield return new WaitForSeconds (time);

			goreFader.Reset (0.5f);
			goreFader.StartFadeUp (1);

			audioSource.PlayOneShot (heartBeats, 1.0f);

			yield return new WaitForSeconds (1.5f - time);
			ShakeCamera.instance.Intensity = 0.05f;
			yield return new WaitForSeconds (2.0f);
		} else {

			yield return new WaitForSeconds (1.5f);
		}

		ShakeCamera.instance.Intensity = 0.0f;

		FadeInOut.instance.FadeOut (1.0f);
		yield return new WaitForSeconds (1.0f);

		if (fearful) {
			goreFader.Reset (0.5f);
			goreFader.StartFadeDown (1);
		}

		if (ExplosionManager.instance) {
			ExplosionManager.instance.Reset ();
		}

		((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime (FatalErrorCause.NoSeatBeltTakeOff);

		userPassenger.isBracing = false;
		userAnimator.SetBool ("Brace", false);
		userAnimator.Play ("IdleSeatedStill");

		StartCoroutine (ResetSimulator ());
	}

	/// <summary>
	/// Same sequence and timing as NoSeatBeltGameOver; the only difference is the cause passed to
	/// BackInTime.
	/// </summary>
	IEnumerator NoSeatBeltLandingGameOver ()
	{
		audioSource.clip = turbulence;
		audioSource.volume = 1.0f;
		audioSource.Play ();

		ShakeCamera.instance.Intensity = fearful ? 0.5f : 0.1f;
		yield return new WaitForSeconds (1.3f);

		if (fearful) {
			audioSource.PlayOneShot (bodyHit, 1.0f);
		}
		audioSource.PlayOneShot (bump, 1.0f);

		ShakeCamera.instance.Intensity = fearful ? 1.5f : 0.5f;

		userAnimator.SetTrigger ("EGOBump");

		if (fearful) {

			float time = 0.35f;

			yield return new WaitForSeconds (time);

			goreFader.Reset (0.5f);
			goreFader.StartFadeUp (1);

			audioSource.PlayOneShot (heartBeats, 1.0f);

			yield return new WaitForSeconds (1.5f - time);
			ShakeCamera.instance.Intensity = 0.05f;
			yield return new WaitForSeconds (2.0f);
		} else {

			yield return new WaitForSeconds (1.5f);
		}

		ShakeCamera.instance.Intensity = 0.0f;

		FadeInOut.instance.FadeOut (1.0f);
		yield return new WaitForSeconds (1.0f);

		if (fearful) {
			goreFader.Reset (0.5f);
			goreFader.StartFadeDown (1);
		}

		if (ExplosionManager.instance) {
			ExplosionManager.instance.Reset ();
		}

		((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime (FatalErrorCause.NoSeatBeltLanding);

		userPassenger.isBracing = false;
		userAnimator.SetBool ("Brace", false);
		userAnimator.Play ("IdleSeatedStill");

		StartCoroutine (ResetSimulator ());
	}

	/// <summary>
	/// Differs from the seat-belt scenes in two ways: no turbulence clip is played, and the first
	/// wait is 0.5 s instead of 1.3 s. Non-fearful, that makes 0.5 + 1.5 + 1.0 = 3.0 s before the
	/// rewind.
	/// </summary>
	IEnumerator NoBraceGameOver ()
	{
		ShakeCamera.instance.Intensity = fearful ? 0.5f : 0.1f;
		yield return new WaitForSeconds (0.5f);

		if (fearful) {
			audioSource.PlayOneShot (bodyHit, 1.0f);
		}
		audioSource.PlayOneShot (bump, 1.0f);

		ShakeCamera.instance.Intensity = fearful ? 1.5f : 0.5f;

		userAnimator.SetTrigger ("EGOBump");

		if (fearful) {

			float time = 0.35f;

			yield return new WaitForSeconds (time);

			goreFader.Reset (0.5f);
			goreFader.StartFadeUp (1);

			audioSource.PlayOneShot (heartBeats, 1.0f);

			yield return new WaitForSeconds (1.5f - time);
			ShakeCamera.instance.Intensity = 0.05f;
			yield return new WaitForSeconds (2.0f);
		} else {

			yield return new WaitForSeconds (1.5f);
		}

		ShakeCamera.instance.Intensity = 0.0f;

		FadeInOut.instance.FadeOut (1.0f);
		yield return new WaitForSeconds (1.0f);

		if (fearful) {
			goreFader.Reset (0.5f);
			goreFader.StartFadeDown (1);
		}

		if (ExplosionManager.instance) {
			ExplosionManager.instance.Reset ();
		}

		((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime (FatalErrorCause.NoBrace);

		userPassenger.isBracing = false;
		userAnimator.SetBool ("Brace", false);
		userAnimator.Play ("IdleSeatedStill");

		StartCoroutine (ResetSimulator ());
	}

	/// <summary>
	/// Plays the drowning effect and animation, fades out, closes the opened door, and places the
	/// user at the door's InsideRespawnPlace without calling BackInTime.
	/// </summary>
	IEnumerator WaterDoor ()
	{
		// Each water scene sets upValue before Play: 2.0 here and in WaterOnSeats, and 2.5 in
		// WaterInAisle.
		DrownEffect.instance.upValue = 2.0f;

		DrownEffect.instance.Play ();

		yield return new WaitForSeconds (1.0f);

		ShakeCamera.instance.Intensity = 0.08f;

		yield return new WaitForSeconds (0.5f);

		userAnimator.SetTrigger ("EGODrown");

		// Fearful, the drown sound plays 2.2 s after the drown trigger and the scene continues
		// until 8 s after it, 5.8 s later. Non-fearful, it waits a flat 3 s.
		if (fearful) {

			float time = 2.2f;
			yield return new WaitForSeconds (time);

			audioSource.PlayOneShot (drown, 1.0f);

			yield return new WaitForSeconds (8 - time);
		} else {

			yield return new WaitForSeconds (3);
		}


		FadeInOut.instance.FadeOut (1.0f);
		yield return new WaitForSeconds (1.0f);

		// Closing the door after the fade means the retry starts with it shut, behind the screen
		// that is already black.
		openedDoor.StartClosingFloorLevel ();

		DrownEffect.instance.Reset ();

		ShakeCamera.instance.Intensity = 0.0f;

		userAnimator.Play ("Idle");

		yield return new WaitForSeconds (0.1f);

		// The respawn point is looked up as a child of the opened door, so every door this cause
		// can fire for needs an InsideRespawnPlace child.
		userGO.transform.position = openedDoor.transform.Find ("InsideRespawnPlace").position;

		StartCoroutine (ResetSimulator ());
	}

	/// <summary>
	/// After the fade it destroys the spawned fire, sets the idle pose to match isSeated, rewinds,
	/// and then places the door model back closed.
	/// </summary>
	IEnumerator FireDoor ()
	{
		// The scene runs only for a door that is on the wings and not at floor level; any other door
		// goes straight to the tip.
		if (openedDoor.isOnWings && !openedDoor.isFloorLevel) {
			yield return new WaitForSeconds (1.0f);

			ShakeCamera.instance.Intensity = 0.02f;
			yield return new WaitForSeconds (1.0f);

			if(fearful){
				audioSource.PlayOneShot (explosion, 1.0f);

				yield return new WaitForSeconds (0.2f);	
			}

			// The fire is spawned from a Resources prefab at the user's position, and the Fire
			// component is enabled explicitly; it is destroyed once the screen is black.
			Fire fire = ((GameObject)Instantiate (Resources.Load ("Prefabs/GameOverFire"), userPassenger.transform.position, Quaternion.identity)).GetComponent<Fire> ();
			fire.SetActive (true);

			yield return new WaitForSeconds (0.5f);

			userAnimator.CrossFade ("EvacGameSpecific.DeathFireSeated", 0.2f);

			if(fearful){
				audioSource.PlayOneShot (painScream, 1.0f);

				yield return new WaitForSeconds (2.5f);
			}
			else{
				yield return new WaitForSeconds (2.5f);
			}

			FadeInOut.instance.FadeOut (1.0f);
			yield return new WaitForSeconds (1.0f);

			Destroy (fire.gameObject);

			ShakeCamera.instance.Intensity = 0.0f;

			// The pose is chosen from isSeated, so a user standing on a seat block goes back to
			// that block's idle pose rather than the seated one.
			if (userPassenger.isSeated) {
				userAnimator.Play ("Seated.IdleSeatedStill");
			} else {
				userAnimator.Play ("OnSeatBlock.IdleOnSeatBlockStill");
			}

			yield return new WaitForSeconds (0.2f);

			((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime (FatalErrorCause.FireDoor);

			// Removing the door model's Rigidbody and NavMeshObstacle, then setting a fixed local
			// pose and open to false, leaves the door static and closed for the retry.
			Destroy (openedDoor.doorModel.GetComponent<Rigidbody> ());
			Destroy (openedDoor.doorModel.GetComponent<NavMeshObstacle> ());

			// ERJ145AbortedTakeOff doors are placed by side, using whether the door's name
			// contains Left, and the two sides mirror x and the roll angle. Every other scenario
			// uses one fixed pose.
			if (SimulationManager.simulationManagerInstance is SMForERJ145AbortedTakeOff) {
			
				if (openedDoor.name.Contains ("Left")) {
					openedDoor.doorModel.transform.localPosition = new Vector3 (-0.97f, 2.31f, 1.68f);
					openedDoor.doorModel.transform.localRotation = Quaternion.Euler (-90, 0, 0);
				} else {
					openedDoor.doorModel.transform.localPosition = new Vector3 (0.97f, 2.31f, 1.68f);
					openedDoor.doorModel.transform.localRotation = Quaternion.Euler (-90, 0, -180);
				}

			} else {
				openedDoor.doorModel.transform.localPosition = new Vector3 (1.81f, 4.74f, 2.41f);
				openedDoor.doorModel.transform.localRotation = Quaternion.Euler (0, 270, 0);
			}

			openedDoor.open = false;
		}
		// Every cause ends in ResetSimulator, or the clock and the controls would stay stopped.
		StartCoroutine (ResetSimulator ());
	}

	/// <summary>
	/// The scene runs only for a floor-level door (any other goes straight to the tip). The
	/// SMFor777Incursion cast makes it usable only in that scenario.
	/// </summary>
	IEnumerator DebrisDoor ()
	{
		if (openedDoor.isFloorLevel) {

			// After one second, the Scrap bool on the scrap object's Animator is raised; it is
			// lowered again once the screen is black.
			yield return new WaitForSeconds (1.0f);

			((SMFor777Incursion)SimulationManager.simulationManagerInstance).scrap.GetComponent<Animator> ().SetBool ("Scrap", true);

			ShakeCamera.instance.Intensity = 0.08f;
			yield return new WaitForSeconds (0.5f);

			if (fearful) {

				audioSource.PlayOneShot (bodyHit, 1.0f);

				yield return new WaitForSeconds (0.5f);

				goreFader.Reset (0.5f);
				goreFader.StartFadeUp (1);

				yield return new WaitForSeconds (0.5f);


				audioSource.PlayOneShot (painScream, 1.0f);
			}

			userAnimator.SetTrigger ("EGOSmoke");

			yield return new WaitForSeconds (1.2f);

			FadeInOut.instance.FadeOut (1.0f);
			yield return new WaitForSeconds (1.0f);

			// The overlay is reversed only after the fade, as in the other fearful scenes, so its
			// fade-down is not seen.
			if (fearful) {
				goreFader.Reset (0.5f);
				goreFader.StartFadeDown (1);
			}

			((SMFor777Incursion)SimulationManager.simulationManagerInstance).scrap.GetComponent<Animator> ().SetBool ("Scrap", false);

			openedDoor.StartClosingFloorLevel ();

			ShakeCamera.instance.Intensity = 0.0f;

			userAnimator.Play ("Idle");

			yield return new WaitForSeconds (0.1f);

			// Unlike WaterDoor, this copies the rotation of the respawn point as well as its
			// position.
			Transform respawn = openedDoor.transform.Find ("InsideRespawnPlace");
			userGO.transform.position = respawn.position;
			userGO.transform.rotation = respawn.rotation;
		}
		StartCoroutine (ResetSimulator ());
	}

	/// <summary>
	/// Same drowning flow as WaterDoor, but with upValue 2.5 and a 1.5 s wait before the drown
	/// trigger. No door is closed and the user is not moved, so the retry starts where they
	/// drowned.
	/// </summary>
	IEnumerator WaterInAisle ()
	{
		DrownEffect.instance.upValue = 2.5f;

		DrownEffect.instance.Play ();

		yield return new WaitForSeconds (1.0f);

		ShakeCamera.instance.Intensity = 0.08f;

		yield return new WaitForSeconds (1.5f);

		userAnimator.SetTrigger ("EGODrown");

		if (fearful) {

			float time = 2.2f;
			yield return new WaitForSeconds (time);

			audioSource.PlayOneShot (drown, 1.0f);

			yield return new WaitForSeconds (8 - time);
		} else {

			yield return new WaitForSeconds (3);
		}

		FadeInOut.instance.FadeOut (1.0f);
		yield return new WaitForSeconds (1.0f);

		DrownEffect.instance.Reset ();

		ShakeCamera.instance.Intensity = 0.0f;

		userAnimator.Play ("Idle");

		yield return new WaitForSeconds (0.1f);

		StartCoroutine (ResetSimulator ());
	}

	/// <summary>
	/// Burns the user where they stand. After the fade it restores BentDown, puts the user back at
	/// the saved position, snaps x to the reference aisle, and rewinds.
	/// </summary>
	IEnumerator BurstOnAisle ()
	{
		// The position is saved before the death animation so the user can be put back where the
		// fire reached them.
		Vector3 originalPosition = userPassenger.transform.position;

		ShakeCamera.instance.Intensity = 0.02f;

		userAnimator.SetBool ("BentDown", false);

		if (fearful) {
			audioSource.PlayOneShot (explosion, 1.0f);

			yield return new WaitForSeconds (1.0f);
		}

		// The loop clears BentDown every 0.1 s until the base layer reports Idle, so EGOFire is
		// only set once the Animator is in Idle.
		while (!userAnimator.GetCurrentAnimatorStateInfo (0).IsName ("Idle")) {
			userAnimator.SetBool ("BentDown", false);
			yield return new WaitForSeconds (0.1f);
		}

		userAnimator.SetTrigger ("EGOFire");

		// The fire is spawned from a Resources prefab at the user's position and destroyed once
		// the screen is black.
		Fire fire = ((GameObject)Instantiate (Resources.Load ("Prefabs/GameOverFire"), userPassenger.transform.position, Quaternion.identity)).GetComponent<Fire> ();
		fire.SetActive (true);

		if (fearful) {
			audioSource.PlayOneShot (painScream, 1.0f);

			yield return new WaitForSeconds (2.0f);
		} else {
			yield return new WaitForSeconds (2.0f);
		}

		FadeInOut.instance.FadeOut (1.0f);
		yield return new WaitForSeconds (1.0f);
		Destroy (fire.gameObject);

		ShakeCamera.instance.Intensity = 0.0f;

		userAnimator.Play ("Idle");

		yield return new WaitForSeconds (0.1f);


		// If the passenger state still says bent down, the animator bool is raised again so the
		// retry starts in the same posture.
		if (userPassenger.isBentDown) {
			userAnimator.SetBool ("BentDown", true);

			yield return new WaitForSeconds (0.1f);
		}

		userPassenger.transform.position = originalPosition;

		yield return new WaitForSeconds (0.1f);

		//bind the player to the relative aisle but keep the original height!
		if (userPassenger.currentAisles.Find (x => x.aisleName == Aisle.AisleName.From1To2L || x.aisleName == Aisle.AisleName.From2To3L || x.aisleName == Aisle.AisleName.From3To4L || x.aisleName == Aisle.AisleName.From4To5L) != null) {
			// Example: if currentAisles holds From2To3L, x becomes the x of the From3To4L object,
			// and y and z come from the saved position. If none of the listed aisles matches, the
			// user stays exactly at the saved position.
			userPassenger.transform.position = new Vector3 (GameObject.Find ("From3To4L").transform.position.x, originalPosition.y, originalPosition.z);
		} else if (userPassenger.currentAisles.Find (x => x.aisleName == Aisle.AisleName.From1To2R || x.aisleName == Aisle.AisleName.From2To3R || x.aisleName == Aisle.AisleName.From3To4R || x.aisleName == Aisle.AisleName.From4To5R) != null) {
			userPassenger.transform.position = new Vector3 (GameObject.Find ("From3To4R").transform.position.x, originalPosition.y, originalPosition.z);
		} else if (userPassenger.currentAisles.Find (x => x.aisleName == Aisle.AisleName.WingsTo1 || x.aisleName == Aisle.AisleName.WingsTo2) != null) {
			userPassenger.transform.position = new Vector3 (GameObject.Find ("WingsTo1").transform.position.x, originalPosition.y, originalPosition.z);
		}

		((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime (FatalErrorCause.BurstOnAisle);

		StartCoroutine (ResetSimulator ());
	}

	/// <summary>
	/// Same flow as BurstOnAisle without the position handling, so the user is rewound from
	/// wherever the fire left them.
	/// </summary>
	IEnumerator BurstBecauseOfLuggager ()
	{
		ShakeCamera.instance.Intensity = 0.02f;

		userAnimator.SetBool ("BentDown", false);

		if (fearful) {
			audioSource.PlayOneShot (explosion, 1.0f);

			yield return new WaitForSeconds (1.0f);
		}

		while (!userAnimator.GetCurrentAnimatorStateInfo (0).IsName ("Idle")) {
			userAnimator.SetBool ("BentDown", false);
			yield return new WaitForSeconds (0.1f);
		}

		userAnimator.SetTrigger ("EGOFire");

		Fire fire = ((GameObject)Instantiate (Resources.Load ("Prefabs/GameOverFire"), userPassenger.transform.position, Quaternion.identity)).GetComponent<Fire> ();
		fire.SetActive (true);

		if (fearful) {
			audioSource.PlayOneShot (painScream, 1.0f);

			yield return new WaitForSeconds (2.0f);
		} else {
			yield return new WaitForSeconds (2.0f);
		}

		FadeInOut.instance.FadeOut (1.0f);
		yield return new WaitForSeconds (1.0f);
		Destroy (fire.gameObject);

		ShakeCamera.instance.Intensity = 0.0f;

		userAnimator.Play ("Idle");

		yield return new WaitForSeconds (0.1f);


		if (userPassenger.isBentDown) {
			userAnimator.SetBool ("BentDown", true);

			yield return new WaitForSeconds (0.1f);
		}

		((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime (FatalErrorCause.BurstBecauseOfLuggager);

		StartCoroutine (ResetSimulator ());
	}

	/// <summary>
	/// Seated fire death: the crossfade starts straight from the current pose, with no wait for
	/// Idle. The idle pose after the fade depends on isSeated, as in FireDoor.
	/// </summary>
	IEnumerator BurstOnSeats ()
	{
		ShakeCamera.instance.Intensity = 0.02f;

		yield return new WaitForSeconds (0.2f);

		if (fearful) {
			audioSource.PlayOneShot (explosion, 1.0f);

			yield return new WaitForSeconds (1.0f);
		}

		userAnimator.CrossFade ("EvacGameSpecific.DeathFireSeated", 0.2f);

		Fire fire = ((GameObject)Instantiate (Resources.Load ("Prefabs/GameOverFire"), userPassenger.transform.position, Quaternion.identity)).GetComponent<Fire> ();
		fire.SetActive (true);

		if (fearful) {
			audioSource.PlayOneShot (painScream, 1.0f);

			yield return new WaitForSeconds (2.5f);
		} else {

			yield return new WaitForSeconds (2.5f);
		}

		FadeInOut.instance.FadeOut (1.0f);
		yield return new WaitForSeconds (1.0f);

		Destroy (fire.gameObject);

		ShakeCamera.instance.Intensity = 0.0f;

		if (userPassenger.isSeated) {
			userAnimator.Play ("Seated.IdleSeatedStill");
		} else {
			userAnimator.Play ("OnSeatBlock.IdleOnSeatBlockStill");
		}

		yield return new WaitForSeconds (0.2f);

		((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime (FatalErrorCause.BurstOnSeats);

		StartCoroutine (ResetSimulator ());
	}

	/// <summary>
	/// Suffocation scene with a flat 2 s before the fade, fearful or not. It ends in ResetSimulator
	/// without calling BackInTime.
	/// </summary>
	IEnumerator SmokeGameOver ()
	{				
		ShakeCamera.instance.Intensity = 0.02f;

		yield return new WaitForSeconds (0.2f);

		userAnimator.SetTrigger ("EGOSmoke");

		if (fearful) {
			audioSource.PlayOneShot (suffocation, 1.0f);

			yield return new WaitForSeconds (2.0f);
		} else {

			yield return new WaitForSeconds (2);
		}

		FadeInOut.instance.FadeOut (1.0f);
		yield return new WaitForSeconds (1.0f);


		ShakeCamera.instance.Intensity = 0.0f;

		userAnimator.Play ("Idle");

		yield return new WaitForSeconds (0.1f);

		StartCoroutine (ResetSimulator ());
	}

	/// <summary>
	/// Waits for Idle, as the fire scenes do, before EGOSmoke. It restores BentDown after the fade
	/// and then rewinds.
	/// </summary>
	IEnumerator LongSmokeGameOver ()
	{
		ShakeCamera.instance.Intensity = 0.02f;

		while (!userAnimator.GetCurrentAnimatorStateInfo (0).IsName ("Idle")) {
			userAnimator.SetBool ("BentDown", false);
			yield return new WaitForSeconds (0.1f);
		}

		userAnimator.SetTrigger ("EGOSmoke");

		if (fearful) {
			audioSource.PlayOneShot (suffocation, 1.0f);

			yield return new WaitForSeconds (2.0f);
		} else {

			yield return new WaitForSeconds (2);
		}

		FadeInOut.instance.FadeOut (1.0f);
		yield return new WaitForSeconds (1.0f);
			
		ShakeCamera.instance.Intensity = 0.0f;

		userAnimator.Play ("Idle");

		yield return new WaitForSeconds (0.1f);
			
		if (userPassenger.isBentDown) {
			userAnimator.SetBool ("BentDown", true);

			yield return new WaitForSeconds (0.1f);
		}

		((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime (FatalErrorCause.LongInsideSmoke);

		StartCoroutine (ResetSimulator ());
	}

	/// <summary>
	/// Uses the EGOBump trigger, and the wait is 1.5 s whether or not the suffocation sound plays.
	/// </summary>
	IEnumerator NoOxygenMaskGameOver ()
	{
		ShakeCamera.instance.Intensity = 0.02f;

		yield return new WaitForSeconds (0.2f);

		userAnimator.SetTrigger ("EGOBump");
        


        if (fearful) {
			audioSource.PlayOneShot (suffocation, 1.0f);

			yield return new WaitForSeconds (1.5f);
		} else {

			yield return new WaitForSeconds (1.5f);
		}

		FadeInOut.instance.FadeOut (1.0f);
		yield return new WaitForSeconds (1.0f);


		ShakeCamera.instance.Intensity = 0.0f;

		userAnimator.Play ("Idle");

		yield return new WaitForSeconds (0.1f);

		((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime (FatalErrorCause.NoOxygenMask);

		StartCoroutine (ResetSimulator ());
	}

	/// <summary>
	/// Same water effect as WaterDoor but without the drown trigger or the Idle pose. The user is
	/// neither moved nor rewound.
	/// </summary>
	IEnumerator WaterOnSeats ()
	{
		DrownEffect.instance.upValue = 2.0f;

		DrownEffect.instance.Play ();

		yield return new WaitForSeconds (1.0f);

		ShakeCamera.instance.Intensity = 0.08f;

		yield return new WaitForSeconds (1.5f);

		if (fearful) {

			float time = 2.2f;
			yield return new WaitForSeconds (time);

			audioSource.PlayOneShot (drown, 1.0f);

			yield return new WaitForSeconds (8 - time);
		} else {

			yield return new WaitForSeconds (3);
		}

		FadeInOut.instance.FadeOut (1.0f);
		yield return new WaitForSeconds (1.0f);

		DrownEffect.instance.Reset ();

		ShakeCamera.instance.Intensity = 0.0f;

		yield return new WaitForSeconds (0.1f);

		StartCoroutine (ResetSimulator ());
	}

	/// <summary>
	/// Fearful, the splash plays 1.5 s after the slip and the scene continues until 7.5 s after it;
	/// non-fearful, it waits 2 s. Afterwards the user is moved outside the chosen exit.
	/// </summary>
	IEnumerator WaterSlip ()
	{
		ShakeCamera.instance.Intensity = 0.08f;

		userAnimator.SetTrigger ("EGOSlip");

		if (fearful) {

			float time = 1.5f;

			yield return new WaitForSeconds (time);

			audioSource.PlayOneShot (splash, 1.0f);

			yield return new WaitForSeconds (7.5f - time);
		} else {
			
			yield return new WaitForSeconds (2);
		}

		FadeInOut.instance.FadeOut (1.0f);

		yield return new WaitForSeconds (1.0f);


		userAnimator.Play ("Idle");

		yield return new WaitForSeconds (0.1f);

		// chosenExit is used as an object name, and that object must have an OutsideRespawnPlace
		// child.
		userGO.transform.position = GameObject.Find(userPassenger.chosenExit).transform.Find ("OutsideRespawnPlace").position;

		ShakeCamera.instance.Intensity = 0.0f;

		StartCoroutine (ResetSimulator ());
	}

	/// <summary>
	/// Fearful adds the gore overlay and a body hit 1 s after the slip, then 1 s more; non-fearful
	/// waits 1 s. The user is then moved outside the chosen exit and rewound.
	/// </summary>
	IEnumerator FallFromWings ()
	{
		ShakeCamera.instance.Intensity = 0.08f;

		userAnimator.SetTrigger ("EGOSlip");

		if (fearful) {

			yield return new WaitForSeconds (1);

			goreFader.Reset (0.5f);
			goreFader.StartFadeUp (1);

			audioSource.PlayOneShot (bodyHit, 1.0f);

			yield return new WaitForSeconds (1);

			ShakeCamera.instance.Intensity = 0.05f;
		} else {

			yield return new WaitForSeconds (1);
		}

		FadeInOut.instance.FadeOut (1.0f);

		yield return new WaitForSeconds (1.0f);

		if (fearful) {
			goreFader.Reset (0.5f);
			goreFader.StartFadeDown (1);
		}

		userAnimator.Play ("Idle");

		yield return new WaitForSeconds (0.1f);

		userGO.transform.position = GameObject.Find(userPassenger.chosenExit).transform.Find ("OutsideRespawnPlace").position;

		ShakeCamera.instance.Intensity = 0.0f;

		((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime (FatalErrorCause.FallFromWings);

		StartCoroutine (ResetSimulator ());
	}

	/// <summary>
	/// Same sequence and timing as FallFromWings; the only difference is the cause passed to
	/// BackInTime.
	/// </summary>
	IEnumerator FallFromWingsWrongPlace ()
	{
		ShakeCamera.instance.Intensity = 0.08f;

		userAnimator.SetTrigger ("EGOSlip");

		if (fearful) {

			yield return new WaitForSeconds (1);

			goreFader.Reset (0.5f);
			goreFader.StartFadeUp (1);

			audioSource.PlayOneShot (bodyHit, 1.0f);

			yield return new WaitForSeconds (1);

			ShakeCamera.instance.Intensity = 0.05f;
		} else {

			yield return new WaitForSeconds (1);
		}

		FadeInOut.instance.FadeOut (1.0f);

		yield return new WaitForSeconds (1.0f);

		if (fearful) {
			goreFader.Reset (0.5f);
			goreFader.StartFadeDown (1);
		}

		userAnimator.Play ("Idle");

		yield return new WaitForSeconds (0.1f);

		userGO.transform.position = GameObject.Find(userPassenger.chosenExit).transform.Find ("OutsideRespawnPlace").position;

		ShakeCamera.instance.Intensity = 0.0f;

		((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime (FatalErrorCause.FallFromWingsWrongPlace);

		StartCoroutine (ResetSimulator ());
	}

	/// <summary>
	/// Fearful, the explosion plays and the gore overlay and body hit start 1 s later. EGOFire then
	/// runs for 2 s before the fade, and the user is rewound where they stand.
	/// </summary>
	IEnumerator HurtInUnsafeArea ()
	{
		ShakeCamera.instance.Intensity = 0.08f;

		if (fearful) {
			audioSource.PlayOneShot (explosion, 1.0f);

			yield return new WaitForSeconds (1.0f);

			goreFader.Reset (0.5f);
			goreFader.StartFadeUp (1);

			audioSource.PlayOneShot (bodyHit, 1.0f);
		}

		userAnimator.SetTrigger ("EGOFire");

		yield return new WaitForSeconds (2.0f);

		FadeInOut.instance.FadeOut (1.0f);
		yield return new WaitForSeconds (1.0f);

		if (fearful) {
			goreFader.Reset (0.5f);
			goreFader.StartFadeDown (1);
		}

		ShakeCamera.instance.Intensity = 0.0f;

		userAnimator.Play ("Idle");

		yield return new WaitForSeconds (0.1f);

		((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime (FatalErrorCause.HurtInUnsafeArea);

		StartCoroutine (ResetSimulator ());
	}

	/// <summary>
	/// Plays a spoken rebuke through the scene's 2DSoundEvent source, waits 6 s and fades out. It
	/// then clears the inflated flag and sets blend shape 0 of the life-vest mesh to 100.
	/// </summary>
	IEnumerator EarlyInflateLiveVest(){
		AudioSource speakerAudioSource = GameObject.Find ("2DSoundEvent").GetComponent<AudioSource> ();

		speakerAudioSource.loop = false;

		speakerAudioSource.clip = Resources.Load<AudioClip> ("Sounds/EvacGameSounds/Shared/English/GP_InflateOutside");

		speakerAudioSource.volume = 1.0f;

		speakerAudioSource.Play ();

		// Subtitles depend on the simulation manager's own settings, not on the PlayerPrefs
		// language read in Start. Any language other than Italiano gets the second string.
		if (SimulationManager.simulationManagerInstance.useSubtitles && SubtitleManager.subtitleManagerInstance) {
			if (SimulationManager.simulationManagerInstance.subtitleLanguage == MelmevelSupportedLanguages.Italiano) {
				SubtitleManager.subtitleManagerInstance.StartNewSubtitle ("No! Non dovevi gonfiarla adesso!\\nNon hai sentito? Bisogna gonfiarla solo quando si sta per uscire!");
			} else {
				SubtitleManager.subtitleManagerInstance.StartNewSubtitle ("不! 你不用现在就充气!\\n你没听见吗? 只有在离开飞机的时候才需要给它充气!!");
			}
		}
		
		yield return new WaitForSeconds (6);

		FadeInOut.instance.FadeOut (1.0f);

		yield return new WaitForSeconds (1.0f);

		userPassenger.hasInflatedLiveVest = false;

		// The vest mesh is reached by its full hierarchy path under the pelvis, so renaming a bone
		// breaks the lookup.
		Transform liveVestMesh = userPassenger.transform.Find ("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/LifeVest");

		liveVestMesh.GetComponent<SkinnedMeshRenderer> ().SetBlendShapeWeight (0, 100);

		StartCoroutine(ResetSimulator());
	}

	/// <summary>
	/// Shared ending of every scene. The message fades up, the touch prompt appears after 3 s, and
	/// the panel waits up to 4 s more for a touch before fading down over 1 s. Only then are
	/// controls, the clock and the screen restored.
	/// </summary>
	IEnumerator ResetSimulator(){		
		visualizeMessage = true;
		// Clearing the flag here starts a fresh wait. A touch made during the first 3 s is still
		// latched by Update and ends the wait at once: a touch makes it 3 + 1 = 4 s to the
		// fade-in, and no touch makes it 3 + 4 + 1 = 8 s.
		dismissErrorMessage = false;

		showMessageFader.Reset (1f);
		showMessageFader.StartFadeUp (1);

		yield return new WaitForSeconds (3);

		touchToContinueText.enabled = true;

		float counter = 0;

		// counter sums the scaled frame times, so the 4 s timeout stretches or shrinks with
		// Time.timeScale.
		while (!dismissErrorMessage && counter < 4) {
			counter += Time.deltaTime;
			yield return null;
		}

		showMessageFader.Reset (1f);
		showMessageFader.StartFadeDown (1);

		yield return new WaitForSeconds (1);

		touchToContinueText.enabled = false;
		visualizeMessage = false;

		// Controls come back and the clock returns to 1 only after the panel has faded down, so
		// the user cannot act while the message is still visible.
		userControls.EnableInteraction ();

		SimulationManager.simulationManagerInstance.simulationClockSpeed = 1f;

		FadeInOut.instance.FadeIn (1.0f);

		yield return new WaitForSeconds (1);
	}

	/// <summary>
	/// Called every frame from Update. It sets the message and blood overlay colours from the two
	/// faders and uses a white tint, so only the alpha changes.
	/// </summary>
	private void DrawNewGUI(){
		if (visualizeMessage) {
			// The panel background is capped at alpha 0.85, while the text, image and prompt
			// follow the fader up to full opacity.
			textPanel.color = new Color (1, 1, 1, Mathf.Min(showMessageFader.GetCosValue (), 0.85f));
			gameOverText.color = new Color (1, 1, 1, showMessageFader.GetCosValue ());

			gameOverText.text = actualString;

			gameOverImage.color = new Color (1, 1, 1, showMessageFader.GetCosValue ());

			gameOverImage.sprite = actualSprite;

			touchToContinueText.color = new Color (1, 1, 1, showMessageFader.GetCosValue ());
		} else {
			// With no message showing, all four elements are held at alpha 0 every frame.
			textPanel.color = new Color (1, 1, 1, 0);
			gameOverText.color = new Color (1, 1, 1, 0);
			gameOverImage.color = new Color (1, 1, 1, 0);
			touchToContinueText.color = new Color (1, 1, 1, 0);
		}

		if (goreFader.GetValue () > 0) {

			//added pulsing effect
			float red = Mathf.Lerp (0, 0.4f, (Mathf.Sin(Time.time * 5) + 1f) * 0.5f);

			// The pulse adds 0 to 0.4 to the alpha with a period of about 1.26 s, since 2π / 5 is
			// about 1.26. Example: with the fader's cosine value at 1 and sin at 0, the alpha is
			// 0.6 + 0.2 = 0.8.
			bloodPanel.color = new Color (1, 1, 1, goreFader.GetCosValue () * 0.6f + red);
		} else {
			bloodPanel.color = new Color (1, 1, 1, 0);
		}
	}

	/// <summary>
	/// The order of the values fixes the indices in nonFatalErrorDescriptions, and every value is
	/// assigned a string in both language branches of Start.
	/// </summary>
	public enum NonFatalErrorCause{
		StandNoVest,
		LifeVestNoWater,
		WastedTimeOnSeat,
		TakenLuggage,
		WrongDirection,
		WastedTimeOnAisle,
		SitOnRaftBlocking
	}

	/// <summary>
	/// The order of the values fixes the indices of the tip, description and sprite tables. Each
	/// value also needs a case in GameOver; without one, no scene or ResetSimulator runs and the
	/// clock stays at 0.
	/// </summary>
	public enum FatalErrorCause
	{
		NoOxygenMask,
		NoSeatBeltLanding,
		NoSeatBeltTakeOff,
		NoSeatBeltTaxi,
		NoSeatBelt,
		NoBrace,
		NoTakeLifeVest,
		EarlyInflateLiveVest,
		DrownOnSeats,
		BurstOnSeats,
		KeepLuggage,
		DrownOnAisle,
		InsideSmoke,
		LongInsideSmoke,
		BurstOnAisle,
		WaterDoor,
		FireDoor,
		DebrisDoor,
		BurstBecauseOfLuggager,
		NoLifeVest,
		FallFromWings,
		FallFromWingsWrongPlace,
		HurtInUnsafeArea
	}
}
