/*
 * Drives the end-of-level debriefing screen, reading results from the EvacGameLogger singleton and
 * messages from EvacGameErrorManager. When any errors were logged, it first shows an error panel
 * that lists each cause with its count and time penalty; otherwise it goes straight to the score
 * panel with the medal, the trophy animation and delayed music. ForwardPressed steps from errors
 * to score, then after level 2 to a one-time rating panel, and finally fades back to the menu or
 * the test scene. The achievementUnlocked flag lets every exit path report the achievement and
 * time score through the logger at most once.
 */
using System.Collections;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EvacGameDebriefingMobile : MonoBehaviour
{
	string[] completionTimeText, achievementText;
	
	Scrollbar fatalScrollbar, nonFatalScrollbar;
	Animator fatalAnimator, nonFatalAnimator;
	public Animator scoreAnimator;
	GameObject scoreDebriefing, errorDebriefing, ratingPanel;
	bool achievementUnlocked;
	
	void Start ()
	{
		Debug.LogError ("EvacGameDebriefingMobile_Start");
		// Calls a static method of an Android Java class through Unity's Java bridge.
		AndroidJavaClass jc1 = new AndroidJavaClass ("com.example.ucad.ADManager");
		jc1.CallStatic ("ShowInsert");
		
		ratingPanel = GameObject.Find ("Rating");
		ratingPanel.SetActive (false);
		
		// Penalty time is the whole-second gap between timeScore and playSeconds: 200 and 125 give
		// 75 s, shown as 1 and 15, with seconds padded to two digits.
		int minutes = ((int)EvacGameLogger.loggerInstance.timeScore - (int)EvacGameLogger.loggerInstance.playSeconds) / 60;
		int seconds = ((int)EvacGameLogger.loggerInstance.timeScore - (int)EvacGameLogger.loggerInstance.playSeconds) % 60;
		transform.Find ("ErrorDebriefing/Base/PenaltyTime").GetComponent<Text> ().text = minutes + "分" + seconds.ToString ("00") + "秒";
		transform.Find ("ErrorDebriefing/Base/EvacuationTime").GetComponent<Text> ().text = (int)EvacGameLogger.loggerInstance.playSeconds / 60 + "分" + ((int)EvacGameLogger.loggerInstance.playSeconds % 60).ToString ("00") + "秒";

		int fatalErrorLines = 0;
		string errorDescriptionText = string.Empty;
		string errorMultiplierText = string.Empty;
		string errorPenaltyText = string.Empty;
		// Logger error counts are indexed by the enum's numeric values, so each count array must
		// hold at least as many entries as its enum has names. Each cause with a count produces
		// one line in three parallel columns: description, multiplier and penalty.
		for (int i = 0; i < Enum.GetNames (typeof(EvacGameErrorManager.FatalErrorCause)).Length; i++) {
			if (EvacGameLogger.loggerInstance.fatalErrors [i] > 0) {
				errorDescriptionText += EvacGameErrorManager.errorManagerInstance.GetFatalErrorMessage ((EvacGameErrorManager.FatalErrorCause)i) + "\n";
				errorMultiplierText += "x" + EvacGameLogger.loggerInstance.fatalErrors [i] + "\n";
				// Each fatal occurrence adds 15 to the displayed penalty, so a count of 2 shows
				// +30.
				errorPenaltyText += "+" + EvacGameLogger.loggerInstance.fatalErrors [i] * 15 + "\n";
				fatalErrorLines++;
			}
		}
		int nonFatalErrorLines = 0;
		for (int i = 0; i < Enum.GetNames (typeof(EvacGameErrorManager.NonFatalErrorCause)).Length; i++) {
			if (EvacGameLogger.loggerInstance.nonFatalErrors [i] != 0) {
				errorDescriptionText += EvacGameErrorManager.errorManagerInstance.GetNonFatalErrorMessage ((EvacGameErrorManager.NonFatalErrorCause)i) + "\n";
				errorMultiplierText += "x" + EvacGameLogger.loggerInstance.nonFatalErrors [i] + "\n";
				// Each non-fatal occurrence adds 5, so a count of 3 shows +15.
				errorPenaltyText += "+" + EvacGameLogger.loggerInstance.nonFatalErrors [i] * 5 + "\n";
				nonFatalErrorLines++;
			}
		}
		// The scroll content grows 40 units per line with a floor of 200: 3 lines stay at 200, and
		// 7 lines give 280.
		transform.Find ("ErrorDebriefing/Base/Scroll/Viewport/Content").GetComponent<RectTransform> ().sizeDelta = new Vector2 (0, Mathf.Max (200, 40 * (fatalErrorLines + nonFatalErrorLines)));
		transform.Find ("ErrorDebriefing/Base/Scroll/Viewport/Content/ErrorDescriptionText").GetComponent<Text> ().text = errorDescriptionText;
		transform.Find ("ErrorDebriefing/Base/Scroll/Viewport/Content/ErrorMultiplierText").GetComponent<Text> ().text = errorMultiplierText;
		transform.Find ("ErrorDebriefing/Base/Scroll/Viewport/Content/ErrorPenaltyText").GetComponent<Text> ().text = errorPenaltyText;
		
		UnityEngine.Object [] medals = Resources.LoadAll ("Medals");
		// Picks the asset from the Resources Medals folder whose name is currentBadge followed by
		// Medal.
		transform.Find ("ScoreDebriefing/Base/Trophy").GetComponent<Image> ().sprite = (Sprite)Array.Find (medals, x => x.name == (EvacGameLogger.loggerInstance.currentBadge + "Medal"));
		transform.Find ("ScoreDebriefing/Base/TimeScore").GetComponent<Text> ().text = EvacGameLogger.loggerInstance.timeScore / 60 + "分 " + (EvacGameLogger.loggerInstance.timeScore % 60).ToString ("00") + "秒";
		
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
		achievementUnlocked = false;
		
		scoreDebriefing = GameObject.Find ("ScoreDebriefing");
		errorDebriefing = GameObject.Find ("ErrorDebriefing");
		// With any error, the score panel starts hidden and waits for ForwardPressed; with none,
		// the error panel is skipped and the score sequence starts now.
		if (nonFatalErrorLines + fatalErrorLines > 0) {
			scoreDebriefing.SetActive (false);
		} else {
			errorDebriefing.SetActive (false);
			
			StartCoroutine (UnlockAchievement ());

			// A real badge hides the no-trophy label, plays the trophy animation and starts the
			// music after 3.5 s; no badge starts it after 0.6 s.
			if (EvacGameLogger.loggerInstance.currentBadge != "None") {
				transform.Find ("ScoreDebriefing/Base/TrophyLabelNone").gameObject.SetActive (false);
				scoreAnimator.SetBool ("Trophy", true);
				StartCoroutine (StartBaseMusic (3.5f));
			} else {
				scoreAnimator.SetBool ("Trophy", false);
				StartCoroutine (StartBaseMusic (0.6f));
			}
		}
		
		StartCoroutine (FadeIn ());
	}
	
	void Update ()
	{
		// Escape leaves at once, reporting the score first if that has not happened yet.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (!achievementUnlocked) {
				EvacGameLogger.loggerInstance.UnlockAchievementAndSendTimeScore ();
				achievementUnlocked = true;
			}
			StartCoroutine (FadeOutAndLoadMenu ());
		}
	}
	
	
	public void ForwardPressed ()
	{
		// Three states: with the rating panel shown, record it and leave; with the score panel
		// shown, show the rating panel on level 2 if it has never been shown, otherwise leave;
		// with the error panel shown, switch to the score sequence just as Start does when there
		// are no errors.
		if (ratingPanel.activeSelf) {
			if (!achievementUnlocked) {
				EvacGameLogger.loggerInstance.UnlockAchievementAndSendTimeScore ();
				achievementUnlocked = true;
			}
			// The rating panel is offered only once, because RatingShown persists in preferences.
			PlayerPrefs.SetInt ("RatingShown", 1);
			PlayerPrefs.Save ();
			StartCoroutine (FadeOutAndLoadMenu ());
		} else if (scoreDebriefing.activeSelf) {
			if (EvacGameLogger.loggerInstance.levelNum == 2 && PlayerPrefs.GetInt ("RatingShown", 0) == 0) {
				ratingPanel.SetActive (true);
				scoreDebriefing.SetActive (false);
			} else {
				if (!achievementUnlocked) {
					EvacGameLogger.loggerInstance.UnlockAchievementAndSendTimeScore ();
					achievementUnlocked = true;
				}
				StartCoroutine (FadeOutAndLoadMenu ());
			}
		} else {
			scoreDebriefing.SetActive (true);
			errorDebriefing.SetActive (false);
			
			StartCoroutine (UnlockAchievement ());
			if (EvacGameLogger.loggerInstance.currentBadge != "None") {
				transform.Find ("ScoreDebriefing/Base/TrophyLabelNone").gameObject.SetActive (false);
				scoreAnimator.SetBool ("Trophy", true);
				StartCoroutine (StartBaseMusic (3.5f));
			} else {
				scoreAnimator.SetBool ("Trophy", false);
				StartCoroutine (StartBaseMusic (0.6f));
			}
		}
	}
	
	IEnumerator StartBaseMusic (float delay)
	{
		yield return new WaitForSeconds (delay);
		GetComponent<AudioSource> ().Play ();
	}
	
	/// <summary>
	/// Reports the achievement 3 s after the score panel appears, unless an exit path has already
	/// done it.
	/// </summary>
	IEnumerator UnlockAchievement ()
	{
		yield return new WaitForSeconds (3f);
		if (!achievementUnlocked) {
			EvacGameLogger.loggerInstance.UnlockAchievementAndSendTimeScore ();
			achievementUnlocked = true;
		}
	}

	public void Replay ()
	{
		Debug.LogError ("--EvacGameDebriefingMobile_Replay--");
		if (!achievementUnlocked) {
			EvacGameLogger.loggerInstance.UnlockAchievementAndSendTimeScore ();
			achievementUnlocked = true;
		}
		
		StartCoroutine (FadeAndLoadLevel ());
	}
	
	IEnumerator FadeIn ()
	{
		yield return new WaitForSeconds (0.25f);
		FadeInOut.instance.FadeIn (1);
	}
	
	IEnumerator FadeOutAndLoadMenu ()
	{
		FadeInOut.instance.FadeOut (1);
		// Waits slightly longer than the 1 s fade before switching scenes.
		yield return new WaitForSeconds (1.1f);
		// After level 4, when the first test is completed and the second has not yet been
		// proposed, the player is sent to the test scene instead of the menu.
		if (EvacGameLogger.loggerInstance.levelNum == 4 && PlayerPrefs.GetInt ("FirstTestCompleted", 0) == 1 && PlayerPrefs.GetInt ("SecondTestProposed", 0) == 0) {
			SceneManager.LoadScene ("EG_Test");
		} else {
			SceneManager.LoadScene ("EG_Menu_Mobile");
		}
	}
	
	IEnumerator FadeAndLoadLevel ()
	{
		// levelNum is read here, before the logger's game object is destroyed further down.
		string levelName = string.Empty;
		// A levelNum outside 0 to 6 leaves the name empty.
		switch (EvacGameLogger.loggerInstance.levelNum) {
		case 0:
			levelName = "EG00_Tutorial_A320";
			break;
		case 1:
			levelName = "EG01_Overrun_777";
			break;
		case 2:
			levelName = "EG02_UnplannedDitching_A320";
			break;
		case 3:
			levelName = "EG03_AFatalEncounter";
			break;
		case 4:
			levelName = "EG04_Survivor";
			break;
		case 5:
			levelName = "EG05_RejectedTakeOff";
			break;
		case 6:
			levelName = "EG06_CabinSmoke";
			break;
		}
		Destroy (EvacGameLogger.loggerInstance.gameObject);
		FadeInOut.instance.FadeOut (0.3f);
		yield return new WaitForSeconds (0.3f);
		SceneManager.LoadScene (levelName);
	}
	
	public void OpenStore ()
	{
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.prepareforimpact");
	}
	
	public void SendFeedback ()
	{    
		string email = "feedback@studio.example";
		string subject = MyEscapeURL ("Prepare for Impact - Feedback");
		string body = MyEscapeURL ("");
		Application.OpenURL ("mailto:" + email + "?subject=" + subject + "&body=" + body);
	}        
	
	string MyEscapeURL (string url)
	{
		return WWW.EscapeURL (url).Replace ("+", "%20");
	}
}
