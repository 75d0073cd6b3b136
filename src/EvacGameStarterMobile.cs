/*
 * Runs at launch to set up persistent settings, register the device and gate entry behind accepted
 * terms. Awake makes sure a DBManager object exists. Start writes default settings and display
 * values to PlayerPrefs, sends a first device profile when no DeviceID is stored yet, and decides
 * which start panel is shown. Update then polls the TermsAccepted flag, which AcceptTerms sets,
 * and after a short delay loads either the test scene or the mobile menu.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class EvacGameStarterMobile : MonoBehaviour
{
	private float afterWarningDelay;

	void Awake(){
		// Instantiating the DBManager prefab from Resources names the copy DBManager(Clone), so
		// checking for that name keeps a later run of this Awake from adding a second copy.
		if(GameObject.Find("DBManager(Clone)") == null){
			UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("DBManager"));
		}
	}

	void Start(){
		
		Application.runInBackground = true;

		//English as default language
		PlayerPrefs.SetString ("Language", "English");

		//subtitles as default setting on non english devices
		if (PlayerPrefs.GetInt ("UseSubtitles", -1) == -1){
			// Runs only when UseSubtitles has never been set: subtitles default to off for an
			// English system language and to on otherwise.
			if (Application.systemLanguage==SystemLanguage.English)
				PlayerPrefs.SetInt ("UseSubtitles", 0);
			else
				PlayerPrefs.SetInt ("UseSubtitles", 1);
		}

		//Salvataggio automatico risoluzione massima device
		PlayerPrefs.SetInt ("MobileMaxWidth", Screen.currentResolution.width);
		// Records the native resolution before SetResolution halves it below, and SaveLog reads
		// these keys for the device profile.
		PlayerPrefs.SetInt ("MobileMaxHeight", Screen.currentResolution.height);
		PlayerPrefs.SetInt ("MobileMaxDPI", (int)Screen.dpi);

		//risoluzione a schermo e qualità automatiche
		string qualitytest = PlayerPrefs.GetString ("MobileQuality", string.Empty);
		// Every branch halves the resolution and only the quality level index differs; any stored
		// value other than Low or High is rewritten as High.
		if (qualitytest == "Low"){
			Screen.SetResolution (Screen.currentResolution.width/2, Screen.currentResolution.height/2, true);
			QualitySettings.SetQualityLevel (8, true);
		} else if (qualitytest == "High") {
			Screen.SetResolution (Screen.currentResolution.width/2, Screen.currentResolution.height/2, true);
			QualitySettings.SetQualityLevel (7, true);
		} else { //dev'essere auto qualunque cosa sia
			PlayerPrefs.SetString ("MobileQuality", "High");
			Screen.SetResolution (Screen.currentResolution.width/2, Screen.currentResolution.height/2, true);
			QualitySettings.SetQualityLevel (7, true);
		}

		//sensitivity
		int onceSet;
		// -1 marks an unset value, which is replaced by the default of 50.
		onceSet = PlayerPrefs.GetInt ("IntSensitivity", -1);
		if (onceSet.Equals (-1))
		{
			PlayerPrefs.SetInt ("IntSensitivity", 50);
		}

		//InvertAxis
		if(PlayerPrefs.GetString ("InvertVerticalAxis", string.Empty).Equals(string.Empty)){
			PlayerPrefs.SetString ("InvertVerticalAxis", "No");
		}

		if(PlayerPrefs.GetString ("InvertHorizontalAxis", string.Empty).Equals(string.Empty)){
			PlayerPrefs.SetString ("InvertHorizontalAxis", "No");
		}

		PlayerPrefs.Save ();

		//DEVICE PROFILE
		string resultPlatform = string.Empty; //impostato come metodo

		resultPlatform = "MOBILE_AND";

		//Device profile
		string deviceID = PlayerPrefs.GetString ("DeviceID", string.Empty);

		// On the first launch on this device, creates the identifier, resets TotalAppUsage and
		// queues a profile filled with never-played defaults for scores and usage.
		if (deviceID == string.Empty) {
			deviceID = SystemInfo.deviceUniqueIdentifier;
			PlayerPrefs.SetString ("DeviceID", deviceID);

			//Reset Analytics
			PlayerPrefs.SetFloat ("TotalAppUsage", 0);
			PlayerPrefs.Save ();

			JSONObject dbEntry = new JSONObject (JSONObject.Type.OBJECT);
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
			// Uses the same standard-time hour offset as the logger's timezone field.
			dbEntry.AddField ("FirstTimezone",((int)DateTimeOffset.Now.Offset.Hours) - ((DateTimeOffset.Now.LocalDateTime.IsDaylightSavingTime()) ? 1 : 0));
			dbEntry.AddField ("Version", "1.8.0f"); //impostata a mano come da progresso del gioco
			dbEntry.AddField ("TutorialCompleted", 0);
			dbEntry.AddField ("BestScore1", -1);
			dbEntry.AddField ("BestScore2", -1);
			dbEntry.AddField ("BestScore3", -1);
			dbEntry.AddField ("BestScore4", -1);
			dbEntry.AddField ("TotalAppUsage", 0);
			string mobileQuality = PlayerPrefs.GetString ("MobileQuality", string.Empty);
			int qualitySetting;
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
			dbEntry.AddField ("LastQualitySetting", qualitySetting);
			dbEntry.AddField ("LastPlayerID", string.Empty);
			
			DBManager.saveData ("DeviceProfile", dbEntry);
		}

		// Called on every launch, not only after a new profile was queued.
		DBManager.sendData ();

		afterWarningDelay = 0;

		// On device models matching either substring, TermsAccepted is forced to 0 and the terms
		// panel is swapped for another panel, so Update advances only if AcceptTerms is later
		// called. Otherwise, terms that were already accepted hide the whole start GUI.
		if (SystemInfo.deviceModel.Contains ("amzn") || SystemInfo.deviceModel.Contains ("Amazon")) {
			PlayerPrefs.SetInt ("TermsAccepted", 0);
			PlayerPrefs.Save ();
			GameObject.Find ("StarterGUI").transform.Find ("AmazonBan").gameObject.SetActive (true);
			GameObject.Find ("StarterGUI").transform.Find ("Terms").gameObject.SetActive (false);
		} else if (PlayerPrefs.GetInt ("TermsAccepted", 0) == 1) {
			GameObject.Find ("StarterGUI").SetActive (false);
		}


	}
		
	void Update()
	{
		// Polls PlayerPrefs every frame. Once the flag is set, it waits more than half a second,
		// then loads the test scene while FirstTestProposed is 0 and the mobile menu otherwise.
		if (PlayerPrefs.GetInt ("TermsAccepted", 0) == 1) {
			afterWarningDelay += Time.deltaTime;
			if (afterWarningDelay > 0.5f) {
				if (PlayerPrefs.GetInt ("FirstTestProposed", 0) == 0) {
					SceneManager.LoadScene ("EG_Test");
				} else {
					SceneManager.LoadScene ("EG_Menu_Mobile");
				}
			}
		} else if (Input.GetKeyDown (KeyCode.Escape)) {
			// Pressing Escape while terms are unaccepted calls a static Exit method on an Android
			// Java class.
			AndroidJavaClass acls = new AndroidJavaClass ("com.example.vivounion.ShadowManager");
			acls.CallStatic ("Exit");
		}
	}

	/// <summary>
	/// Sets the flag that Update polls, so the scene change follows about half a second later.
	/// </summary>
	public void AcceptTerms(){
		PlayerPrefs.SetInt ("TermsAccepted", 1);
		PlayerPrefs.Save ();
	}


}
