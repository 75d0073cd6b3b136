/*
 * Runs a twelve-question multiple-choice knowledge test as either the first (pre) or second (post)
 * sitting, chosen from a saved preference. ShowMenu moves between panels and records which
 * question is showing, and it refuses to leave a question with no box ticked. ChangeAnswer flips
 * one box and its sprite. Reaching the Results panel, or quitting with Escape or QuitTest, scores
 * the answers, builds a JSON record and hands it to DBManager; QuitTest skips this when testSent
 * is already set. Start must run first, since it finds the blocking and exit panels and builds the
 * answer arrays.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EGKnowledgeTestManager : MonoBehaviour
{

	public MobileMenu requestFirst, requestSecond;
	MobileMenu currentMenu;
	/// <summary>
	/// Jagged arrays indexed [question][box]; each user row has the same length as its answer-key
	/// row, which the scoring loop relies on.
	/// </summary>
	bool[][] userAnswers, correctAnswers;
	Sprite toggleActiveSprite, toggleDeactiveSprite;
	/// <summary>
	/// prePost is 0 for the first sitting and 1 for the second; lastCompletedQuestion is the
	/// zero-based index of the question on screen, -1 before any and 12 at Results.
	/// </summary>
	int prePost, timezone, lastCompletedQuestion;
	System.DateTime startTime;

	/// <summary>
	/// Maps a box index to its letter in submitted field names, so box 2 of question index 0
	/// becomes Q1C.
	/// </summary>
	enum AnswerLetters
	{
		A, B, C, D, E, F
	}

	// Use this for initialization
	void Start ()
	{
		// Both panels are found while still active and then hidden, because GameObject.Find cannot
		// locate inactive objects.
		blockNext = GameObject.Find ("BlockNext");
		blockNext.SetActive (false);
		requestExit = GameObject.Find ("Request_Exit");
		requestExit.SetActive (false);

		// The first test is offered until a submission sets FirstTestProposed.
		if (PlayerPrefs.GetInt ("FirstTestProposed", 0) == 0) {
			prePost = 0;
			ShowMenu (requestFirst);
		} else {
			prePost = 1;
			ShowMenu (requestSecond);
		}

		// 12 questions, 0 to 11
		// question 1 has 5 boxes, question2 has 4 boxes, questions 3 has 5 boxes, questions 4 to 6 have 6 boxes, the others have 5 boxes
		userAnswers = new bool[12][]{new bool[5], new bool[4], new bool[5], new bool[6], new bool[6], new bool[6],
			new bool[5],
			new bool[5],
			new bool[5], new bool[5], new bool[5], new bool[5]	};
	
		correctAnswers = new bool[12][]{new bool[]{false, true, true, true, false}, new bool[]{false, true, false, false}, new bool[]{false, false, false, true, false}, new bool[]{false, false, true, false, false, false}, new bool[]{false, false, true, true, false, false}, new bool[]{false, false, false, false, true, false}, 
			new bool[]{false, true, true, false, false}, 
			new bool[]{false, false, false, false, true}, 
			new bool[]{false, false, false, true, false}, 
			new bool[]{false, true, false, false, false}, 
			new bool[]{false, false, true, true, false}, 
			new bool[]{true, false, true, false, false}	};
		toggleActiveSprite = Resources.Load<Sprite> ("Toggle_Active");
		toggleDeactiveSprite = Resources.Load<Sprite> ("Toggle_Deactive");
		
		startTime = System.DateTime.Now;
		// Whole hours of the UTC offset with daylight saving removed: a +2 offset during summer
		// time gives 1, and the minutes part of an offset such as +5:30 is dropped.
		timezone = System.DateTimeOffset.Now.Offset.Hours - (System.DateTimeOffset.Now.LocalDateTime.IsDaylightSavingTime () ? 1 : 0);
		lastCompletedQuestion = -1;
		testSent = false;
		testDuration = 0;
	}

	void Update ()
	{
		// Escape toggles the exit prompt, except on Results, where the test has already been
		// submitted and it leaves straight away.
		if (Input.GetKeyDown (KeyCode.Escape) && currentMenu != null) {
			if (requestExit.activeSelf) {
				requestExit.SetActive (false);
			} else if (currentMenu.name.Equals ("Results")) {
				QuitTest ();
			} else {


				requestExit.SetActive (true);
			}		
		}
		// Accumulated frame time, rounded to whole seconds on submission.
		testDuration += Time.deltaTime;
	}
	
	/// <summary>
	/// Submits the partial answers if nothing has been sent yet, then returns to the menu.
	/// </summary>
	public void QuitTest ()
	{
		if (!testSent) {
			CalculateAndSubmitResult ();
		}
		SceneManager.LoadScene ("EG_Menu_Mobile");
	}

	/// <summary>
	/// Returns the number of fully correct questions; the per-box count goes only into the record
	/// as TestScore.
	/// </summary>
	int CalculateAndSubmitResult ()
	{
		int timeToComplete = Mathf.RoundToInt (testDuration);
		// Marks whichever sitting was pending as proposed, so the next start of this manager
		// offers the second test.
		if (PlayerPrefs.GetInt ("FirstTestProposed", 0) == 0) {
			PlayerPrefs.SetInt ("FirstTestProposed", 1);
		} else {
			PlayerPrefs.SetInt ("SecondTestProposed", 1);
		}
		PlayerPrefs.Save ();
		
		System.DateTime endTime = System.DateTime.Now;
		JSONObject data = new JSONObject (JSONObject.Type.OBJECT);
		
		// The device identifier is cached in preferences on first use and reused afterwards.
		string deviceID = PlayerPrefs.GetString ("DeviceID", string.Empty);
		if (deviceID.Equals (string.Empty)) {
			deviceID = SystemInfo.deviceUniqueIdentifier;
			PlayerPrefs.SetString ("DeviceID", deviceID);
			PlayerPrefs.Save();
		}
		data.AddField ("DeviceID", deviceID);
		data.AddField ("PrePost", prePost);
		data.AddField ("Version", "1.0.1f");
		data.AddField ("StartTime", startTime.ToString ("yyyy-MM-dd-HH-mm-ss"));
		data.AddField ("StopTime", endTime.ToString ("yyyy-MM-dd-HH-mm-ss"));
		data.AddField ("Timezone", timezone);
		data.AddField ("TimeToComplete", timeToComplete);
		// -1 stands for a level with no stored best time.
		data.AddField ("ScoreLv1", PlayerPrefs.GetInt ("LV1BestTimeScore", -1));
		data.AddField ("ScoreLv2", PlayerPrefs.GetInt ("LV2BestTimeScore", -1));
		data.AddField ("ScoreLv3", PlayerPrefs.GetInt ("LV3BestTimeScore", -1));
		data.AddField ("ScoreLv4", PlayerPrefs.GetInt ("LV4BestTimeScore", -1));
		
		data.AddField ("LastCompletedQuestion", lastCompletedQuestion);
		int correctQuestionsCounter = 0;
		int testScore = 0;
		for (int i = 0; i < userAnswers.Length; i++) {
			bool correctQuestion = true;
			for (int j = 0; j < userAnswers [i].Length; j++) {
				if (userAnswers [i] [j]) {
					data.AddField ("Q" + (i + 1) + ((AnswerLetters)j).ToString (), 1);
				} else {
					data.AddField ("Q" + (i + 1) + ((AnswerLetters)j).ToString (), 0);
				}
			
				// Only questions before the one on screen are scored; at Results the index is 12,
				// so all of them count. Quitting on question index 4 scores indices 0 to 3 and
				// treats the rest as wrong. A question is correct only if every box matches the
				// key, while testScore adds one per matching box, including boxes correctly left
				// blank.
				if (i < lastCompletedQuestion) {
					if (userAnswers [i] [j] == correctAnswers [i] [j]) {
						testScore++;
					} else {
						correctQuestion = false;
					}
				} else {
					correctQuestion = false;
				}
			}
			if (correctQuestion) {
				correctQuestionsCounter++;
			}
		}
		data.AddField ("CorrectQuestions", correctQuestionsCounter);
		data.AddField ("TestScore", testScore);
		
		DBManager.saveData ("KnowledgeTest", data);
		DBManager.sendData ();

		testSent = true;
		return correctQuestionsCounter;
	}
	
	public void ShowMenu (MobileMenu menu)
	{
		// Leaving a question panel is blocked, with the blockNext notice shown, unless at least
		// one box of the current question is ticked.
		if (currentMenu != null) {
			if (currentMenu.name.StartsWith ("Question")) {
				bool atLeastOne = false;
				for (int i = 0; i < userAnswers [lastCompletedQuestion].Length; i++) {
					if (userAnswers [lastCompletedQuestion] [i]) {
						atLeastOne = true;
					}
				}
				if (!atLeastOne) {
					blockNext.SetActive (true);
					return;
				}
			}
			currentMenu.IsOpen = false;
		}
		
		currentMenu = menu;
		if (currentMenu != null) {
			currentMenu.IsOpen = true;
			if (currentMenu.name.StartsWith ("Question")) {
				// Panel names follow Question_N, so Question_3 sets the index to 2.
				lastCompletedQuestion = int.Parse (currentMenu.name.Split ('_') [1]) - 1;
			}
			if (currentMenu.name.Equals ("Results")) {
				// Setting 12 makes every question eligible for scoring before the result is
				// calculated.
				lastCompletedQuestion = 12;
				
				int testScore = CalculateAndSubmitResult ();
				
				PlayerPrefs.SetInt ("FirstTestCompleted", 1);
				PlayerPrefs.Save ();
				// The percentage uses integer division: 7 correct gives 700 / 12 = 58.
				GameObject.Find ("TestGUI/Results/Base/ResultText").GetComponent<Text> ().text = ((testScore * 100) / 12) + "% 正确 (" + testScore + " / 12)";
			}
		}
	}
	
	/// <summary>
	/// questionID packs question and box as question * 10 + box, so 23 flips box 3 (D) of question
	/// index 2. The sprite is changed on whichever UI object the EventSystem has selected, which is
	/// meant to be the pressed toggle.
	/// </summary>
	public void ChangeAnswer (int questionID)
	{
		blockNext.SetActive (false);
		int questionNum = questionID / 10;
		int answerNum = questionID % 10;
		
		if (userAnswers [questionNum] [answerNum]) {
			EventSystem.current.currentSelectedGameObject.GetComponent<Image> ().sprite = toggleDeactiveSprite;
			userAnswers [questionNum] [answerNum] = false;
		} else {
			EventSystem.current.currentSelectedGameObject.GetComponent<Image> ().sprite = toggleActiveSprite;
			userAnswers [questionNum] [answerNum] = true;
		}
	}
	
	GameObject blockNext, requestExit;

	public void ResumeTest ()
	{
		requestExit.SetActive (false);
	}

	bool testSent;
	float testDuration;
}
