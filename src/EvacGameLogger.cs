/*
 * Records one play session of a level and turns it into a score, a badge and an analytics upload.
 * Gameplay code builds action, fatal-error and non-fatal-error events and hands them to the logger
 * reached through loggerInstance, which keeps them in eventList. Meanwhile, Update accumulates
 * unpaused play time and frame-rate statistics. SaveLog ends the session: on completion it derives
 * timeScore and currentBadge from play time and error counts, updates the per-level bests in
 * PlayerPrefs, then builds a device-profile entry and a session entry and passes both to
 * DBManager. UnlockAchievementAndSendTimeScore reads timeScore and currentBadge, so it is
 * meaningful only after SaveLog(true).
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/* Generic Event */
public abstract class EvacGameLogEvent{
	/// <summary>
	/// Serialized by SaveLog with second precision in the yyyy-MM-dd-HH-mm-ss format, and position
	/// is split into PosX, PosY and PosZ.
	/// </summary>
	public DateTime timestamp;
	public Vector3 position;
}

/* Event classes */
public class EvacGameActionLogEvent : EvacGameLogEvent{
	/// <summary>
	/// Sent as BehaviorName and BehaviorTarget and placed in the session's Actions array rather
	/// than Errors.
	/// </summary>
	public string behaviorName;
	public string behaviorTarget;

	public EvacGameActionLogEvent(DateTime timestamp, Vector3 position, string behaviorName, string behaviorTarget){
		this.timestamp = timestamp;
		this.position = position;
		this.behaviorName = behaviorName;
		this.behaviorTarget = behaviorTarget;
	}
}

/// <summary>
/// When a completed session is scored, each instance adds one to fatalErrors at the index of its
/// cause, and the presence of any fatal cause denies every badge.
/// </summary>
public class EvacGameFatalErrorLogEvent : EvacGameLogEvent{
	public EvacGameErrorManager.FatalErrorCause errorCause;

	public EvacGameFatalErrorLogEvent(DateTime timestamp, Vector3 position, EvacGameErrorManager.FatalErrorCause errorCause){
		this.timestamp = timestamp;
		this.position = position;
		this.errorCause = errorCause;
	}
}

/// <summary>
/// When SaveLog serializes the list, any event that is neither an action nor a fatal error is cast
/// to this type, so eventList must hold only these three kinds.
/// </summary>
public class EvacGameNonFatalErrorLogEventType : EvacGameLogEvent{
	public EvacGameErrorManager.NonFatalErrorCause errorCause;

	public EvacGameNonFatalErrorLogEventType(DateTime timestamp, Vector3 position, EvacGameErrorManager.NonFatalErrorCause errorCause){
		this.timestamp = timestamp;
		this.position = position;
		this.errorCause = errorCause;
	}
}

/* Logger Class */
public class EvacGameLogger : MonoBehaviour{

	/// <summary>
	/// Assigned in every Awake, so it points at the most recently awakened logger.
	/// </summary>
	public static EvacGameLogger loggerInstance;
	public bool isFearful;
	private DateTime startTime;
	private int timezone;
	public List<EvacGameLogEvent> eventList;
	private DateTime stopTime;
	public string levelName;
	public int levelNum;
	/// <summary>
	/// Seconds added to timeScore for each occurrence of a non-fatal error; each fatal error adds
	/// fatalPenality seconds instead.
	/// </summary>
	public const int nonFatalPenality = 5;
	public const int fatalPenality = 15;
	public int[] fatalErrors;
	public int[] nonFatalErrors;
	public int timeScore;
	public string currentBadge;
	public bool isCompleted;
	/// <summary>
	/// Frame-rate sampling state: timeSinceLastFps and frameCount cover the current window of about
	/// one second, lastFps holds the last window's count, fpsLerp is a smoothed value, and
	/// fpsMeasureNum counts finished windows.
	/// </summary>
	private float timeSinceLastFps;
	private int frameCount;
	private long totalFrameCount;
	private float lastFps;
	private float fpsLerp;
	/// <summary>
	/// These stay at int.MaxValue and 0 until a third window finishes, and a shorter session sends
	/// them that way.
	/// </summary>
	private int fpsMin;
	private int fpsMax;
	private int fpsMeasureNum;
	private bool paused;
	/// <summary>
	/// Unpaused play time in seconds; it is both the base of timeScore and the value compared with
	/// the per-level time thresholds.
	/// </summary>
	public float playSeconds;

	void Awake(){
		loggerInstance = this;
		startTime = DateTime.Now;
		// Standard-time offset in whole hours, with one hour taken off during daylight saving, so
		// a +2 summer offset is stored as 1. Offset.Hours drops minutes, so a +5:30 offset gives
		// 5.
		timezone = ((int)DateTimeOffset.Now.Offset.Hours) - ((DateTimeOffset.Now.LocalDateTime.IsDaylightSavingTime()) ? 1 : 0);
		stopTime = DateTime.Now;

		eventList = new List<EvacGameLogEvent> ();

		levelName = "Level";
		levelNum = 0;

		// Keeps the logger, and with it startTime and the events, alive across scene changes;
		// nothing in this class clears eventList or resets playSeconds.
		DontDestroyOnLoad (this);

		//fps monitoring
		timeSinceLastFps = Time.timeSinceLevelLoad;
		// fpsMin starts at the largest int, so the first recorded value always replaces it.
		fpsMin = int.MaxValue;
		fpsMax = 0;
		fpsMeasureNum = 0;
		playSeconds = 0f;

	}

	//metodi per non conteggiare il tempo di gioco in pausa
	public void GamePaused(){
		// While paused, Update adds neither play time nor frames, so pauses count toward neither
		// the score nor the frame statistics.
		paused = true;
	}

	public void GameResumed(){
		paused = false;
	}

	//conteggio frame al secondo
	void Update(){
		if (!paused) {
			totalFrameCount++;
			playSeconds += Time.deltaTime;

			// Counts frames until the window's accumulated deltaTime reaches one second. The frame
			// that closes the window is counted by the +1 below, so 59 counted frames plus this
			// one give lastFps 60.
			if (timeSinceLastFps < 1f) {
				timeSinceLastFps += Time.deltaTime;
				frameCount += 1;
			} else {
				lastFps = frameCount + 1;
				fpsMeasureNum += 1;
				// The first window seeds fpsLerp directly, and the second is skipped for min and
				// max. From the third window on, min and max are taken from the smoothed fpsLerp
				// rather than lastFps.
				if (fpsMeasureNum == 1) {
					fpsLerp = lastFps;
				} else if (fpsMeasureNum > 2) {
					if (fpsLerp < fpsMin) {
						fpsMin = Mathf.RoundToInt (fpsLerp);
					}
					if (fpsLerp > fpsMax) {
						fpsMax = Mathf.RoundToInt (fpsLerp);
					}
				}
				// Resets to zero so the next window is timed from the following frame; the first
				// window instead starts from the time since the level loaded.
				timeSinceLastFps = 0f;
				frameCount = 0;
			}

			// Each frame, moves fpsLerp a fraction deltaTime*3 of the way toward lastFps, which at
			// 60 fps is about 5 percent per frame.
			fpsLerp = Mathf.Lerp (fpsLerp, lastFps, Time.deltaTime * 3f);
		}
	}

	//aggiunge logEvent alla lista
	public void AddLogEvent (EvacGameLogEvent egLogEvent){
		eventList.Add (egLogEvent);
	}

	//manda tempo e AGGIORNA gli Achievements
	public void UnlockAchievementAndSendTimeScore(){
		string LeaderboardID = string.Empty;
		string AchID = string.Empty;

		// Levels 1 to 6 each have a gold-badge achievement, a time achievement and a leaderboard.
		// The time check uses raw playSeconds, without the error penalties included in timeScore.
		// Any other levelNum leaves LeaderboardID empty, yet the score is still reported.
		switch (levelNum){
			case 1:
				if (currentBadge == "Gold")
					SocialWrapper.ReportProgress ("CgkIgsOIoowPEAIQBQ", 100f);
				if (playSeconds <= 165f)
					SocialWrapper.ReportProgress ("CgkIgsOIoowPEAIQFg", 100f);
				LeaderboardID = "CgkIgsOIoowPEAIQAQ";
				AchID = "besttimerunwayoverrun";
			break;
			case 2:
				if (currentBadge == "Gold")
					SocialWrapper.ReportProgress ("CgkIgsOIoowPEAIQCQ", 100f);
				if (playSeconds <= 155f)
					SocialWrapper.ReportProgress ("CgkIgsOIoowPEAIQFw", 100f);
				LeaderboardID = "CgkIgsOIoowPEAIQEQ";
				AchID = "besttimewaterlanding";
			break;
			case 3:
				if (currentBadge == "Gold")
					SocialWrapper.ReportProgress ("CgkIgsOIoowPEAIQDA", 100f);
				if (playSeconds <= 135f)
					SocialWrapper.ReportProgress ("CgkIgsOIoowPEAIQGA", 100f);
				LeaderboardID = "CgkIgsOIoowPEAIQEw";
				AchID = "besttimegroundcollision";
			break;
			case 4:
				if (currentBadge == "Gold")
					SocialWrapper.ReportProgress ("CgkIgsOIoowPEAIQDw", 100f);
				if (playSeconds <= 105f)
					SocialWrapper.ReportProgress ("CgkIgsOIoowPEAIQGQ", 100f);
				LeaderboardID = "CgkIgsOIoowPEAIQFQ";
				AchID = "besttimecrashlanding";
			break;
			case 5:
				if (currentBadge == "Gold")
					SocialWrapper.ReportProgress ("CgkIgsOIoowPEAIQGg", 100f);
				if (playSeconds <= 140f)
					SocialWrapper.ReportProgress ("CgkIgsOIoowPEAIQGw", 100f);
				LeaderboardID = "CgkIgsOIoowPEAIQHg";
				AchID = "besttimerejectedtakeoff";
			break;
			case 6:
				if (currentBadge == "Gold")
					SocialWrapper.ReportProgress ("CgkIgsOIoowPEAIQHA", 100f);
				if (playSeconds <= 130f)
					SocialWrapper.ReportProgress ("CgkIgsOIoowPEAIQHQ", 100f);
				LeaderboardID = "CgkIgsOIoowPEAIQHw";
				AchID = "besttimefumesinthecabin";
			break;
		}
		// Reports timeScore in thousandths, so 115 seconds is sent as 115000.
		SocialWrapper.ReportScore (this.timeScore * 1000, LeaderboardID);
	}

	/* Salvataggio del log su db centrale */
	public void SaveLog(bool onCompleteness){

		// Stops Update from adding time or frames, so playSeconds stays fixed for the rest of this
		// method.
		paused = true;
		isCompleted = onCompleteness;
		stopTime = DateTime.Now;
		int badgeScore;


		//tempo finale
		if (onCompleteness) {
			// Truncates to whole seconds, so 100.7 s gives 100 before penalties.
			timeScore = (int)playSeconds;

			//ALWAYS UNLOCK "We have destination" achievement on tutorial completion
			if (levelNum == 0)
				SocialWrapper.ReportProgress ("CgkIgsOIoowPEAIQAg", 100f);
			
			// The arrays are sized by the number of enum names and indexed by each cause's integer
			// value, so every cause value must lie below that count.
			fatalErrors = new int[Enum.GetNames(typeof(EvacGameErrorManager.FatalErrorCause)).Length];
			nonFatalErrors = new int[Enum.GetNames(typeof(EvacGameErrorManager.NonFatalErrorCause)).Length];

			//errori
			foreach (EvacGameLogEvent egLogEvent in eventList) {
				if (egLogEvent is EvacGameFatalErrorLogEvent) {
					fatalErrors [(int)((EvacGameFatalErrorLogEvent)egLogEvent).errorCause]++;
				} else if (egLogEvent is EvacGameNonFatalErrorLogEventType) {
					nonFatalErrors [(int)((EvacGameNonFatalErrorLogEventType)egLogEvent).errorCause]++;
				}
			}

			//penalità errori fatali
			int berrors = 0;
			// berrors and cerrors count distinct causes, while the penalty counts occurrences. For
			// example, two different non-fatal causes, one of them hit twice, give cerrors 2 and
			// add 15 seconds.
			for (int i = 0; i < Enum.GetNames(typeof(EvacGameErrorManager.FatalErrorCause)).Length; i++) {
				if (fatalErrors[i] > 0) {
					berrors++;
					timeScore += fatalPenality * fatalErrors [i];
				}
			}
			//penalità errori non fatali
			int cerrors = 0;
			for (int j = 0; j < Enum.GetNames(typeof(EvacGameErrorManager.NonFatalErrorCause)).Length; j++) {
				if (nonFatalErrors [j] != 0) {
					cerrors++;
					timeScore += nonFatalPenality * nonFatalErrors [j];
				}
			}

			/*
			 * ASSEGNAZIONE PUNTEGGIO NONE 0 - BRONZE 1 - SILVER 2 - GOLD 3
			 */
			currentBadge = string.Empty;

			string bestScoreBadge = PlayerPrefs.GetString ("LV" + levelNum + "BestScoreWings", string.Empty);

			// Any fatal cause gives None, two or more distinct non-fatal causes give Bronze,
			// exactly one gives Silver, and none gives Gold. The stored best badge is only ever
			// raised, so a Silver run leaves a stored Gold untouched.
			if (berrors > 0) {
				currentBadge = "None";
				badgeScore = 0;
				if (bestScoreBadge == string.Empty)
					bestScoreBadge = currentBadge;
			} else if (cerrors > 1) {
				currentBadge = "Bronze";
				badgeScore = 1;
				if (bestScoreBadge == string.Empty || bestScoreBadge == "None")
					bestScoreBadge = currentBadge;
			} else if (cerrors > 0) {
				currentBadge = "Silver";
				badgeScore = 2;
				if (bestScoreBadge == string.Empty || bestScoreBadge == "None" || bestScoreBadge == "Bronze")
					bestScoreBadge = currentBadge;
			} else {
				currentBadge = "Gold";
				badgeScore = 3;
				bestScoreBadge = currentBadge;
			}

			// A missing key reads as int.MaxValue, so the first completed run always becomes the
			// best time.
			int bestScoreTime = PlayerPrefs.GetInt ("LV" + levelNum + "BestTimeScore", int.MaxValue);
			if (this.timeScore < bestScoreTime)
				bestScoreTime = this.timeScore;

			PlayerPrefs.SetString ("LV" + levelNum + "BestScoreWings", bestScoreBadge);
			PlayerPrefs.SetInt ("LV" + levelNum + "BestTimeScore", bestScoreTime);
			// Finishing the tutorial is what the menu's card 1, the promotion and the profile read as TutorialPlayed.
			if (levelNum == 0)
				PlayerPrefs.SetInt ("TutorialPlayed", 1);
			PlayerPrefs.Save ();
		} else {
			// An unfinished session scores 3599 with badge -1 and leaves the stored bests, the
			// error arrays and currentBadge as they were.
			timeScore = 3599;
			badgeScore = -1;
		}

		//salvataggio

		string resultPlatform = string.Empty; //impostato come metodo

		resultPlatform = "MOBILE_AND";

		string mobileQuality = PlayerPrefs.GetString ("MobileQuality", string.Empty);
		int qualitySetting;
		// Maps the stored quality to 1 for Low and to 2 for anything else, including a missing
		// value.
		switch (mobileQuality) {
			case "Low":
				qualitySetting = 1;
				break;
			case "High":
				qualitySetting = 2;
				break;
			default:
				qualitySetting = 2; //Default Auto == High
				break;
		}

		//crea json profilo dispositivo
		JSONObject dbEntry = new JSONObject (JSONObject.Type.OBJECT);

		//Device profile
		string deviceID = PlayerPrefs.GetString ("DeviceID", string.Empty);

		// The device identifier is created once and then reused from PlayerPrefs.
		if (deviceID.Equals (string.Empty)) {
			deviceID = SystemInfo.deviceUniqueIdentifier;
			PlayerPrefs.SetString ("DeviceID", deviceID);
		}

		// Adds this session's play time to the running total kept across launches.
		float playSec = PlayerPrefs.GetFloat("TotalAppUsage", 0) + this.playSeconds;
		PlayerPrefs.SetFloat("TotalAppUsage", playSec);
		PlayerPrefs.Save();

		dbEntry.AddField ("DeviceID", deviceID);
		dbEntry.AddField ("Platform", resultPlatform);
		dbEntry.AddField ("OperatingSystem", SystemInfo.operatingSystem);
		dbEntry.AddField ("DeviceModel", SystemInfo.deviceModel);
		dbEntry.AddField ("CPUModel", SystemInfo.processorType);
		dbEntry.AddField ("DeviceRAM", SystemInfo.systemMemorySize);
		dbEntry.AddField ("GPUModel", SystemInfo.graphicsDeviceName);
		dbEntry.AddField ("GPURAM", SystemInfo.graphicsMemorySize);
		dbEntry.AddField ("GPUAPI", string.Concat (string.Empty, SystemInfo.graphicsDeviceType));
		dbEntry.AddField ("ScreenWidth", PlayerPrefs.GetInt ("MobileMaxWidth"));
		dbEntry.AddField ("ScreenHeight", PlayerPrefs.GetInt ("MobileMaxHeight"));
		dbEntry.AddField ("Dpi", PlayerPrefs.GetInt ("MobileMaxDPI"));
		dbEntry.AddField ("Language", Utility.GetApplicationSystemLanguage ().ToString ());
		dbEntry.AddField ("FirstTimezone", timezone);
		dbEntry.AddField ("Version", "1.8.0f");	//aggiornare ad ogni avanzamento
		dbEntry.AddField ("TutorialCompleted", PlayerPrefs.GetInt ("TutorialPlayed", 0));
		// -1 marks a level with no completed run, since BestTimeScore is written only on
		// completion.
		dbEntry.AddField ("BestScore1", PlayerPrefs.GetInt ("LV1BestTimeScore", -1));
		dbEntry.AddField ("BestScore2", PlayerPrefs.GetInt ("LV2BestTimeScore", -1));
		dbEntry.AddField ("BestScore3", PlayerPrefs.GetInt ("LV3BestTimeScore", -1));
		dbEntry.AddField ("BestScore4", PlayerPrefs.GetInt ("LV4BestTimeScore", -1));
		dbEntry.AddField ("BestScore5", PlayerPrefs.GetInt ("LV5BestTimeScore", -1));
		dbEntry.AddField ("BestScore6", PlayerPrefs.GetInt ("LV6BestTimeScore", -1));
		dbEntry.AddField ("TotalAppUsage", PlayerPrefs.GetFloat("TotalAppUsage", 0));
		dbEntry.AddField ("LastQualitySetting", qualitySetting);
		dbEntry.AddField ("LastPlayerID", SocialWrapper.GetPlayerID ());
		DBManager.saveData ("DeviceProfile", dbEntry);

		//crea json sessione
		JSONObject dbEntryDayStats = new JSONObject (JSONObject.Type.OBJECT);
		dbEntryDayStats.AddField ("DeviceID", deviceID);
		dbEntryDayStats.AddField ("Version", "1.8.0f");	//aggiornare ad ogni avanzamento
		dbEntryDayStats.AddField ("Level", levelName);
		dbEntryDayStats.AddField ("QualitySetting", qualitySetting);
		dbEntryDayStats.AddField ("MinFps", this.fpsMin);
		dbEntryDayStats.AddField ("MaxFps", this.fpsMax);
		// Divides all unpaused frames by the number of finished one-second windows, so 1800 frames
		// over 30 windows gives 60; with no finished window it sends 0.
		dbEntryDayStats.AddField ("AvgFps", this.fpsMeasureNum > 0 ? Mathf.RoundToInt ((float)this.totalFrameCount / (float)this.fpsMeasureNum) : 0);
		dbEntryDayStats.AddField ("StartTime", this.startTime.ToString ("yyyy-MM-dd-HH-mm-ss"));
		dbEntryDayStats.AddField ("StopTime", this.stopTime.ToString ("yyyy-MM-dd-HH-mm-ss"));
		dbEntryDayStats.AddField ("Timezone", timezone);
		dbEntryDayStats.AddField ("PlaySeconds", (int)this.playSeconds);
		dbEntryDayStats.AddField ("Score", this.timeScore);
		dbEntryDayStats.AddField ("Badge", badgeScore);
		dbEntryDayStats.AddField ("PlayerID", SocialWrapper.GetPlayerID ());

		JSONObject eventJson;
		JSONObject actionJsonArray = new JSONObject (JSONObject.Type.ARRAY);
		JSONObject errorJsonArray = new JSONObject (JSONObject.Type.ARRAY);

		foreach (EvacGameLogEvent egLogEvent in eventList) {
			eventJson = new JSONObject (JSONObject.Type.OBJECT);

			eventJson.AddField ("TimeStamp", egLogEvent.timestamp.ToString ("yyyy-MM-dd-HH-mm-ss"));
			eventJson.AddField ("PosX", egLogEvent.position.x);
			eventJson.AddField ("PosY", egLogEvent.position.y);
			eventJson.AddField ("PosZ", egLogEvent.position.z);

			// Actions go to the Actions array, while both kinds of error share the Errors array
			// and are told apart by Type.
			if (egLogEvent is EvacGameActionLogEvent) {
				eventJson.AddField ("BehaviorName", ((EvacGameActionLogEvent)egLogEvent).behaviorName);
				eventJson.AddField ("BehaviorTarget", ((EvacGameActionLogEvent)egLogEvent).behaviorTarget);
				actionJsonArray.Add (eventJson);
			} else if (egLogEvent is EvacGameFatalErrorLogEvent) {
				eventJson.AddField ("Type", "Fatal");
				eventJson.AddField ("Cause", ((EvacGameFatalErrorLogEvent)egLogEvent).errorCause.ToString ());
				errorJsonArray.Add (eventJson);
			} else {
				eventJson.AddField ("Type", "NonFatal");
				eventJson.AddField ("Cause", ((EvacGameNonFatalErrorLogEventType)egLogEvent).errorCause.ToString ());
				errorJsonArray.Add (eventJson);
			}
		}
		dbEntryDayStats.AddField ("Actions", actionJsonArray);
		dbEntryDayStats.AddField ("Errors", errorJsonArray);

		// Both entries are passed to saveData before sendData is called.
		DBManager.saveData ("EGSession", dbEntryDayStats);
		DBManager.sendData ();
	}
}
