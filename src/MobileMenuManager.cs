/*
 * Runs the mobile menu screens: one MobileMenu is open at a time, each panel is filled from
 * PlayerPrefs when it opens, and changes are written back to PlayerPrefs as soon as they are made.
 * Awake reads and destroys a leftover editor-scenario or logger object to decide whether to return
 * straight to the level carousel. Start then opens the level menu, a one-time graphics notice, or
 * the main menu. On the level menu, Update turns one-finger swipes into a centered level index,
 * LerpLevels glides the panel to it, and the page dots follow. A tap while touchedLevel holds an
 * index runs StartTouchedLevel and FadeAndLoad, which load the chosen scene in the background and
 * hold it until ContinueToScene is called.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MobileMenuManager : MonoBehaviour {

	/// <summary>
	/// Points at the most recently awakened manager; Awake assigns it.
	/// </summary>
	public static MobileMenuManager instance;

	/// <summary>
	/// The single open menu. ShowMenu closes it before swapping, and Update reads its name for
	/// Escape and swipe handling, so Start must open a menu before the first Update.
	/// </summary>
	private MobileMenu currentMenu;

	public MobileMenu mainMenu;
	public MobileMenu loadingMenu;
	public MobileMenu levelMenu;
	public MobileMenu settingsMenu;
	public MobileMenu termsMenu;
	public MobileMenu graphicsWarningMenu;

	/// <summary>
	/// These are looked up only when the Controls menu opens, so SetSensitivity works only after
	/// that menu has been shown.
	/// </summary>
	private Slider sensitivitySlider;
	private Text sensitivityText;

	/// <summary>
	/// Filled when Controls opens; the two flags mirror the stored "Yes"/"No" strings so the toggle
	/// handlers know which way to flip.
	/// </summary>
	private Image toggleXImage;
	private Image toggleYImage;
	private Sprite toggleActiveSprite;
	private Sprite toggleDeactiveSprite;
	private bool invertedX;
	private bool invertedY;

	private Sprite radioActiveSprite;
	private Sprite radioDeactiveSprite;

	/// <summary>
	/// Looked up when the Graphics menu opens; SetQualityLevel relies on them being set.
	/// </summary>
	private Image radioHighImage;
	private Image radioLowImage;

	/// <summary>
	/// Looked up when the Audio menu opens; SetSubtitles relies on them being set.
	/// </summary>
	private Image radioSubOffImage;
	private Image radioSubOnImage;

	/// <summary>
	/// The previous position gives the per-frame drag delta, and the start position and time give
	/// the total swipe distance and duration.
	/// </summary>
	Vector2 swipePrevPos;
	Vector2 swipeStartPos;
	float swipeStartTime;
	float swipeDist;

	RectTransform levelPanel;
	/// <summary>
	/// Index of the level page in the middle of the carousel, from 0 to NumOfLevels - 1; the
	/// panel's resting x is this index times -levelPanelWidth.
	/// </summary>
	int currentLevelCentered = 0;
	Image[] levelPointImages;
	/// <summary>
	/// Width of one level page in panel units; for example, index 3 rests at x = -1020.
	/// </summary>
	const int levelPanelWidth = 340;
	/// <summary>
	/// Set only by ContinueToScene; FadeAndLoad polls it to decide when to activate the loaded
	/// scene.
	/// </summary>
	bool canLoadScene = false;
	/// <summary>
	/// -1 means no level is selected; swipes reset it, and a tap starts the level only when it is 0
	/// or more.
	/// </summary>
	public int touchedLevel = -1;
	/// <summary>
	/// -1 means open the menus normally; any other value is the carousel index to center on at
	/// Start.
	/// </summary>
	int backToLevel;

	PlayEffect buttonSound;

	public MenuBackSceneManager myMenuBackSceneManager;

	/// <summary>
	/// Once true, Update ignores all input, so a level can be started only once.
	/// </summary>
	bool levelStarting;

    const int NumOfLevels = 9;

    /// <summary>
    /// Runs before Start, so backToLevel is decided before Start chooses which menu to open.
    /// </summary>
    void Awake () {
        instance = this;
	
		backToLevel = -1;

		// Coming back from an editor scenario centers the carousel on index 8, the slot that
		// FadeAndLoad maps to the LevelEditor scene. The scenario object is then destroyed.
		if (FindObjectOfType <ElevgenEditorScenario> ()) {
			backToLevel = 8;
			Destroy (FindObjectOfType <ElevgenEditorScenario> ().gameObject);
		} else if (GameObject.Find ("Logger")) {
			// A completed level up to 6 advances the carousel to the next one, so completing 4
			// returns to 5. Otherwise the same level is shown again, for example a completed 7
			// stays 7.
			if (EvacGameLogger.loggerInstance.isCompleted && EvacGameLogger.loggerInstance.levelNum <= 6) {
				backToLevel = EvacGameLogger.loggerInstance.levelNum + 1;
			} else {
				backToLevel = EvacGameLogger.loggerInstance.levelNum;
			}
			Destroy (EvacGameLogger.loggerInstance.gameObject);
		}

		// Loaded once here and reused by every toggle, radio button and page dot.
		toggleActiveSprite = Resources.Load<Sprite> ("Toggle_Active");
		toggleDeactiveSprite = Resources.Load <Sprite> ("Toggle_Deactive");
		radioActiveSprite = Resources.Load<Sprite> ("Radio_Active");
		radioDeactiveSprite = Resources.Load <Sprite> ("Radio_Deactive");

		touchedLevel = -1;
		levelStarting = false;
	}

	void Start () {
		buttonSound = GameObject.Find ("ButtonSound").GetComponent <PlayEffect> ();

		// Showing levelMenu first builds levelPointImages, which the dot loop below indexes.
		if (backToLevel >= 0) {
			GameObject.Find ("Scene").GetComponent <MenuBackSceneManager>().Hide ();
			ShowMenu (levelMenu);
			currentLevelCentered = backToLevel;
			for (int i = 0; i < NumOfLevels; i++) {
				if (i == currentLevelCentered) {
					levelPointImages [i].sprite = radioActiveSprite;
				} else {
					levelPointImages [i].sprite = radioDeactiveSprite;
				}
			}

			// For example, backToLevel 5 glides the panel to x = -1700.
			StartCoroutine(LerpLevels(currentLevelCentered * -levelPanelWidth));
		} else if (PlayerPrefs.GetInt ("GraphicsWarningShown", 0) == 0) {
			ShowMenu (graphicsWarningMenu);
		} else {
			ShowMenu (mainMenu);
		}
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Confined;
		StartCoroutine(FadeIn());

        DBManager.sendData();
    }

	/// <summary>
	/// Swaps the open menu and runs setup keyed on the new menu's GameObject name; names not listed
	/// in the switch are only opened.
	/// </summary>
	public void ShowMenu(MobileMenu menu) {
        Debug.LogError("--MobileMenuManager_ShowMenu--");

        // Leaving the QualityWarning menu records that the notice was seen, so Start skips it
        // afterwards.
        if (currentMenu != null) {
			if (currentMenu.name == "QualityWarning") {
				PlayerPrefs.SetInt ("GraphicsWarningShown", 1);
				PlayerPrefs.Save ();
			}
			currentMenu.IsOpen = false;
		}

		currentMenu = menu;

		if (menu != null)
			currentMenu.IsOpen = true;

		switch (menu.name) {
		case "Main":
			SelfAdsManager.instance.ShowIfNeeded (menu);
			break;
		case "Controls":
			//Slider
			sensitivitySlider = GameObject.Find ("GUI/Controls/Base/Slider").GetComponent <Slider> ();
			sensitivityText = GameObject.Find ("GUI/Controls/Base/Perc").GetComponent <Text> ();

			// -1 marks a missing key; the first visit stores and shows 50.
			int sens = PlayerPrefs.GetInt ("IntSensitivity", -1);
			if (sens == -1) {
				PlayerPrefs.SetInt ("IntSensitivity", 50);
				PlayerPrefs.Save ();
				sens = 50;
				sensitivityText.text = "50%";
			}
			sensitivitySlider.value = sens;

			//Toggle
			toggleXImage = GameObject.Find ("GUI/Controls/Base/Toggle_X").GetComponent <Image> ();
			toggleYImage = GameObject.Find ("GUI/Controls/Base/Toggle_Y").GetComponent <Image> ();
			// A missing key reads as an empty string, so the axis counts as not inverted.
			if (PlayerPrefs.GetString ("InvertVerticalAxis").Equals ("Yes")) {
				toggleYImage.sprite = toggleActiveSprite;
				invertedY = true;
			} else {
				toggleYImage.sprite = toggleDeactiveSprite;
				invertedY = false;
			}
			if (PlayerPrefs.GetString ("InvertHorizontalAxis").Equals ("Yes")) {
				toggleXImage.sprite = toggleActiveSprite;
				invertedX = true;
			} else {
				toggleXImage.sprite = toggleDeactiveSprite;
				invertedX = false;
			}
			break;
		case "Graphics":
			radioHighImage = GameObject.Find ("GUI/Graphics/Base/Toggle_High").GetComponent <Image> ();
			radioLowImage = GameObject.Find ("GUI/Graphics/Base/Toggle_Low").GetComponent <Image> ();

			// Each menu's radio pair shows which choice is stored; only a missing choice changes
			// settings below.
			if (PlayerPrefs.GetString ("MobileQuality").Equals ("Low")) {
				radioHighImage.sprite = radioDeactiveSprite;
				radioLowImage.sprite = radioActiveSprite;
			} else if (PlayerPrefs.GetString ("MobileQuality").Equals ("High")) {
				radioHighImage.sprite = radioActiveSprite;
				radioLowImage.sprite = radioDeactiveSprite;
			} else {
				// With no stored choice, High is chosen. The screen is set to half the stored
				// maximum size, or half the current resolution when a dimension is 0; for example
				// 1920x1080 becomes 960x540 full screen. The choice is then saved.
				int mobileMaxWidth = PlayerPrefs.GetInt ("MobileMaxWidth", 0);
				int mobileMaxHeight = PlayerPrefs.GetInt ("MobileMaxHeight", 0);

				if (mobileMaxWidth == 0 || mobileMaxHeight == 0) {
					mobileMaxWidth = Screen.currentResolution.width;
					mobileMaxHeight = Screen.currentResolution.height;
				}
				Screen.SetResolution (mobileMaxWidth / 2, mobileMaxHeight / 2, true);
				QualitySettings.SetQualityLevel (7);
				radioHighImage.sprite = radioActiveSprite;
				radioLowImage.sprite = radioDeactiveSprite;

				PlayerPrefs.SetString ("MobileQuality", "High");
				PlayerPrefs.Save ();
			}
			break;
		case "Audio":
			radioSubOnImage = GameObject.Find ("GUI/Audio/Base/Toggle_Enabled").GetComponent <Image> ();
			radioSubOffImage = GameObject.Find ("GUI/Audio/Base/Toggle_Disabled").GetComponent <Image> ();

			// With no stored subtitle choice, an English system language turns subtitles off and
			// any other language turns them on, and that choice is saved.
			if (PlayerPrefs.GetInt ("UseSubtitles", -1) == 1) {
				radioSubOffImage.sprite = radioDeactiveSprite;
				radioSubOnImage.sprite = radioActiveSprite;
			} else if (PlayerPrefs.GetInt ("UseSubtitles", -1) == 0) {
				radioSubOffImage.sprite = radioActiveSprite;
				radioSubOnImage.sprite = radioDeactiveSprite;
			} else {
				if (Application.systemLanguage == SystemLanguage.English) {
					radioSubOffImage.sprite = radioActiveSprite;
					radioSubOnImage.sprite = radioDeactiveSprite;
					PlayerPrefs.SetInt ("UseSubtitles", 0);
				} else {
					radioSubOffImage.sprite = radioDeactiveSprite;
					radioSubOnImage.sprite = radioActiveSprite;
					PlayerPrefs.SetInt ("UseSubtitles", 1);
				}
				PlayerPrefs.Save ();
			}
			break;
		case "Levels":
			SelfAdsManager.instance.ShowIfNeeded (menu);

			levelPanel = GameObject.Find ("GUI/Levels/LevelPanel").GetComponent <RectTransform> ();

			// Covers pages Level_01 to Level_08. Page 1 is locked until the tutorial is played,
			// and each later page is locked until the previous level has a best-wing string. For
			// example, Level_03 opens once "LV2BestScoreWings" is non-empty.
			for (int i = 1; i < 9; i++) {
				RectTransform level_panel = levelPanel.Find ("Level_0" + i + "/Base").GetComponent <RectTransform> ();
				if ((i == 1 && PlayerPrefs.GetInt ("TutorialPlayed", 0) == 0) ||
					(i != 1 && PlayerPrefs.GetString ("LV" + (i - 1) + "BestScoreWings", string.Empty).Equals (string.Empty))) {
					level_panel.Find ("Unlocked").gameObject.SetActive (false);
					level_panel.Find ("Locked").gameObject.SetActive (true);
				} else {
					level_panel.Find ("Unlocked").gameObject.SetActive (true);
					level_panel.Find ("Locked").gameObject.SetActive (false);

					string bestScoreWing = PlayerPrefs.GetString ("LV" + i + "BestScoreWings", string.Empty);
					int levelScore = PlayerPrefs.GetInt ("LV" + i + "BestTimeScore", 0);

					// Levels above 6, or levels without a best result, show the description labels
					// instead of the score and medal.
					if (bestScoreWing == string.Empty || i > 6) {
						level_panel.Find ("Unlocked/Label_Description1").gameObject.SetActive (true);
						level_panel.Find ("Unlocked/Label_Description2").gameObject.SetActive (true);
						level_panel.Find ("Unlocked/Label_BestScore").gameObject.SetActive (false);
						level_panel.Find ("Unlocked/Label_Trophy").gameObject.SetActive (false);
						level_panel.Find ("Unlocked/Label_Score").gameObject.SetActive (false);
						level_panel.Find ("Unlocked/Badge").gameObject.SetActive (false);
					} else {
						level_panel.Find ("Unlocked/Label_Description1").gameObject.SetActive (false);
						level_panel.Find ("Unlocked/Label_Description2").gameObject.SetActive (false);
						level_panel.Find ("Unlocked/Label_BestScore").gameObject.SetActive (true);
						level_panel.Find ("Unlocked/Label_Trophy").gameObject.SetActive (true);
						level_panel.Find ("Unlocked/Label_Score").gameObject.SetActive (true);
						level_panel.Find ("Unlocked/Badge").gameObject.SetActive (true);
						// The medal sprite is picked by name, which is the stored wing string plus
						// "Medal". Array.Find gives null when no asset matches.
						Object[] medals = Resources.LoadAll("Medals");
						level_panel.Find ("Unlocked/Badge").GetComponent <Image>().sprite = (Sprite)System.Array.Find (medals, x => x.name == bestScoreWing + "Medal");
						// The stored time is in seconds and is split into minutes and zero-padded
						// seconds; for example, 125 becomes 2 and "05".
						level_panel.Find ("Unlocked/Label_Score").GetComponent <Text>().text = string.Empty + (levelScore / 60) + "分 " + (levelScore % 60).ToString ("00") + "秒";
					}
				}
			}

			// Rebuilt every time Levels opens. Start, GoToLevel and Update index it, so the Levels
			// menu must have been opened before they run.
			levelPointImages = new Image[NumOfLevels];

			for (int i = 0; i < NumOfLevels; i++) {
				levelPointImages [i] = GameObject.Find ("GUI/Levels/PointsPanel/Point" + i).GetComponent <Image> ();
				if (i == currentLevelCentered) {
					levelPointImages [i].sprite = radioActiveSprite;
				} else {
					levelPointImages [i].sprite = radioDeactiveSprite;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Slider callback. The cast truncates, so 73.6 is shown and stored as 73.
	/// </summary>
	public void SetSensitivity() {
		sensitivityText.text = (int)sensitivitySlider.value + "%";
		PlayerPrefs.SetInt ("IntSensitivity", (int)sensitivitySlider.value);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Flips the vertical toggle and stores "Yes" or "No", the strings that ShowMenu reads back.
	/// </summary>
	public void SetInvertVAxis() {
		if (invertedY) {
			toggleYImage.sprite = toggleDeactiveSprite;
			invertedY = false;
			PlayerPrefs.SetString ("InvertVerticalAxis", "No");
		} else {
			toggleYImage.sprite = toggleActiveSprite;
			invertedY = true;
			PlayerPrefs.SetString ("InvertVerticalAxis", "Yes");
		}
		PlayerPrefs.Save ();
	}

	public void SetInvertHAxis() {
		if (invertedX) {
			toggleXImage.sprite = toggleDeactiveSprite;
			invertedX = false;
			PlayerPrefs.SetString ("InvertHorizontalAxis", "No");
		} else {
			toggleXImage.sprite = toggleActiveSprite;
			invertedX = true;
			PlayerPrefs.SetString ("InvertHorizontalAxis", "Yes");
		}
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// 0 selects Low with quality index 8, and any other value selects High with index 7. Unlike
	/// the first-visit default in ShowMenu, this does not change the resolution.
	/// </summary>
	public void SetQualityLevel(int level) {
		if (level == 0) {
			radioHighImage.sprite = radioDeactiveSprite;
			radioLowImage.sprite = radioActiveSprite;
			QualitySettings.SetQualityLevel (8);
			PlayerPrefs.SetString ("MobileQuality", "Low");
		} else {
			radioHighImage.sprite = radioActiveSprite;
			radioLowImage.sprite = radioDeactiveSprite;
			QualitySettings.SetQualityLevel (7);
			PlayerPrefs.SetString ("MobileQuality", "High");
		}
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// 0 turns subtitles off and any other value turns them on; the raw value is stored.
	/// </summary>
	public void SetSubtitles (int onOff) {
		if (onOff == 0) {
			radioSubOnImage.sprite = radioDeactiveSprite;
			radioSubOffImage.sprite = radioActiveSprite;
		} else {
			radioSubOffImage.sprite = radioDeactiveSprite;
			radioSubOnImage.sprite = radioActiveSprite;
		}
		PlayerPrefs.SetInt ("UseSubtitles", onOff);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Waits half a second before starting a 2.5-second fade in.
	/// </summary>
	IEnumerator FadeIn() {
        Debug.LogError("--MobileMenuManager_FadeIn--");
        yield return new WaitForSeconds (0.5f);

		FadeInOut.instance.FadeIn (2.5f);
	}

	void Update () {
		if (!levelStarting) {
			// Escape works as a back button. Settings sub-pages return to Settings, and Settings
			// and Levels return to Main with the background scene shown again. Main calls a static
			// Exit on an Android Java class. Loading ignores the key, and any unlisted menu quits
			// the application.
			if (Input.GetKeyDown (KeyCode.Escape)){
				switch (currentMenu.name) {
				case "Loading":
					break;
				case "Controls":
					ShowMenu (settingsMenu);
					break;
				case "Graphics":
					ShowMenu (settingsMenu);
					break;
				case "Audio":
					ShowMenu (settingsMenu);
					break;
				case "About":
					ShowMenu (settingsMenu);
					break;
				case "Settings":
					myMenuBackSceneManager.Show ();
					ShowMenu (mainMenu);
					break;
				case "Levels":
					myMenuBackSceneManager.Show ();
					ShowMenu (mainMenu);
					break;
				case "Main":
					AndroidJavaClass adc = new AndroidJavaClass ("com.example.ucpaysdk.PayManager");
					adc.CallStatic ("Exit");
					break;
				case "Terms":
					ShowMenu (settingsMenu);
					break;
				case "QualityWarning":
					ShowMenu (settingsMenu);
					break;
				default:
					Application.Quit ();
					break;
				}
			}

			// Only the first touch is followed, and only while the level carousel is open.
			if (currentMenu.name == "Levels" && Input.touchCount > 0) {
				Touch finger = Input.touches [0];
				switch (finger.phase) {
				case TouchPhase.Began:
					swipePrevPos = finger.position;
					swipeStartPos = finger.position;
					swipeStartTime = Time.time;
					swipeDist = 0f;
					break;
				case TouchPhase.Moved:
					float diff = finger.position.x - swipePrevPos.x;
					// Dragging stops at the ends of the carousel: x = 0 for the first page and
					// -2720 (8 × 340) for the last.
					if ((diff < 0 && levelPanel.anchoredPosition.x > -2720f) || (diff > 0 && levelPanel.anchoredPosition.x < 0)) {
						levelPanel.anchoredPosition = new Vector2 (levelPanel.anchoredPosition.x + diff, levelPanel.anchoredPosition.y);
					}
					swipePrevPos = finger.position;
					swipeDist = finger.position.x - swipeStartPos.x;
					break;
				case TouchPhase.Ended:
					float swipeTime = Time.time - swipeStartTime;
					swipeDist = finger.position.x - swipeStartPos.x;
					// Movement within 40 units either way counts as a tap rather than a swipe.
					if (swipeDist < -40f || swipeDist > 40f) {
						touchedLevel = -1;
						// A slow swipe snaps to the nearest page; for example, x = -1100 gives
						// 1100 / 340 = 3.24, which rounds to page 3.
						if (swipeTime > 0.2) {
							currentLevelCentered = Mathf.RoundToInt(- levelPanel.anchoredPosition.x / levelPanelWidth);
						}
						else if (swipeDist < 0) {
							if (currentLevelCentered < (NumOfLevels - 1)) {
								currentLevelCentered++;
								if (swipeDist < -120f) {
									if (currentLevelCentered < (NumOfLevels - 1)) {
										currentLevelCentered++;
										if (swipeDist < -240f) {
											if (currentLevelCentered < (NumOfLevels - 1)) {
												currentLevelCentered++;
												if (swipeDist < -360f) {
													if (currentLevelCentered < (NumOfLevels - 1)) {
														currentLevelCentered++;
													}
												}
											}
										}
									}
								}
							}
						} else {
							// A fast rightward flick works the same way with positive thresholds
							// and stops at page 0.
							if (currentLevelCentered > 0) {
								currentLevelCentered--;
								if (swipeDist > 120f) {
									if (currentLevelCentered > 0) {
										currentLevelCentered--;
										if (swipeDist > 240f) {
											if (currentLevelCentered > 0) {
												currentLevelCentered--;
												if (swipeDist > 360f) {
													if (currentLevelCentered > 0) {
														currentLevelCentered--;
													}
												}
											}
										}
									}
								}
							}
						}

						for (int i = 0; i < NumOfLevels; i++) {
							if (i == currentLevelCentered) {
								levelPointImages [i].sprite = radioActiveSprite;
							} else {
								levelPointImages [i].sprite = radioDeactiveSprite;
							}
						}
						StartCoroutine (LerpLevels (currentLevelCentered * -levelPanelWidth));
					} else {
						// A tap with a level selected blocks further input, plays the click, and
						// fades out before the level starts.
						if (touchedLevel >= 0) {
							levelStarting = true;

							buttonSound.Play ();
							FadeInOut.instance.FadeOut (0.5f);
							StartCoroutine (StartTouchedLevel (touchedLevel));
						}
					}
					break;
				}
			}
		}
	}
		
	/// <summary>
	/// Each frame moves the panel from its current x toward finalX by a fraction of t * 2. Once 0.5
	/// seconds have passed, the fraction reaches 1 and the last step lands exactly on finalX.
	/// WaitForSeconds(0) yields about one frame.
	/// </summary>
	IEnumerator LerpLevels(int finalX) {
        Debug.LogError("--MobileMenuManager_LerpLevels--");
        float t = 0f;
		while (t < 0.5f) {
			t += Time.deltaTime;
			levelPanel.anchoredPosition = new Vector2 (Mathf.Lerp (levelPanel.anchoredPosition.x, finalX, t * 2f),
				levelPanel.anchoredPosition.y);
			yield return new WaitForSeconds (0);
		}
	}

	/// <summary>
	/// The 0.2-second wait here and the 0.3-second wait in FadeAndLoad add up to the 0.5-second
	/// fade out started in Update.
	/// </summary>
	IEnumerator StartTouchedLevel(int levelNumber) {
        Debug.LogError("--MobileMenuManager_StartTouchedLevel--");
        yield return new WaitForSeconds(0.2f);
		StartCoroutine (FadeAndLoad (levelNumber));
	}

	IEnumerator FadeAndLoad(int levelNumber) {
        Debug.LogError("--MobileMenuManager_FadeAndLoad--");

        yield return new WaitForSeconds (0.3f);

		// Index 8 opens the editor scene straight away, without the loading panel.
		if (levelNumber == 8) {
			AsyncOperation o = SceneManager.LoadSceneAsync("LevelEditor");
			o.allowSceneActivation = true;
		} else {
			ShowMenu (loadingMenu);
			// Markers Here0 to Here6 exist for levels 0 to 6, so level 7 shows none.
			for (int i = 0; i < 7; i++) {
				if (i == levelNumber) {
					loadingMenu.GetComponent <RectTransform> ().Find ("Base/Here" + i).gameObject.SetActive (true);
				} else {
					loadingMenu.GetComponent <RectTransform> ().Find ("Base/Here" + i).gameObject.SetActive (false);
				}
			}

			if (levelNumber == 7) {
				// Level 7 creates a prefab that is kept alive across the scene load.
				DontDestroyOnLoad (Instantiate (Resources.Load ("Prefabs/ElevgenRandom")));
			}

			string sceneToLoad = string.Empty;
			// Each case hides two of the three map images (777, 320, 145) so that the matching one
			// stays visible. It also sets the plane and description text and picks the scene.
			switch (levelNumber) {
			case 0:
				loadingMenu.GetComponent <RectTransform> ().Find ("Base/MapImage777").gameObject.SetActive (false);
				loadingMenu.GetComponent <RectTransform> ().Find ("Base/MapImage145").gameObject.SetActive (false);
				loadingMenu.GetComponent <RectTransform> ().Find ("PlaneText").GetComponent <Text>().text = "空客 A320";
				loadingMenu.GetComponent <RectTransform> ().Find ("Base/LevelDescriptionText").GetComponent <Text>().text = "登机";
				sceneToLoad = "EG00_Tutorial_A320";
				break;
			case 1:
				loadingMenu.GetComponent <RectTransform> ().Find ("Base/MapImage320").gameObject.SetActive (false);
				loadingMenu.GetComponent <RectTransform> ().Find ("Base/MapImage145").gameObject.SetActive (false);
				loadingMenu.GetComponent <RectTransform> ().Find ("PlaneText").GetComponent <Text>().text = "波音 777";
				loadingMenu.GetComponent <RectTransform> ().Find ("Base/LevelDescriptionText").GetComponent <Text>().text = "冲出跑道与火灾";
				sceneToLoad = "EG01_Overrun_777";
				break;
			case 2:
				loadingMenu.GetComponent <RectTransform> ().Find ("Base/MapImage777").gameObject.SetActive (false);
				loadingMenu.GetComponent <RectTransform> ().Find ("Base/MapImage145").gameObject.SetActive (false);
				loadingMenu.GetComponent <RectTransform> ().Find ("PlaneText").GetComponent <Text>().text = "空客 A320";
				loadingMenu.GetComponent <RectTransform> ().Find ("Base/LevelDescriptionText").GetComponent <Text>().text = "严重鸟类撞击后的紧急水上降落";
				sceneToLoad = "EG02_UnplannedDitching_A320";
				break;
			case 3:
				loadingMenu.GetComponent <RectTransform> ().Find ("Base/MapImage320").gameObject.SetActive (false);
				loadingMenu.GetComponent <RectTransform> ().Find ("Base/MapImage145").gameObject.SetActive (false);
				loadingMenu.GetComponent <RectTransform> ().Find ("PlaneText").GetComponent <Text>().text = "波音 777";
				loadingMenu.GetComponent <RectTransform> ().Find ("Base/LevelDescriptionText").GetComponent <Text>().text = "跑道入侵后的飞机之间的地面碰撞";
				sceneToLoad = "EG03_AFatalEncounter";
				break;
			case 4:
				loadingMenu.GetComponent <RectTransform> ().Find ("Base/MapImage777").gameObject.SetActive (false);
				loadingMenu.GetComponent <RectTransform> ().Find ("Base/MapImage145").gameObject.SetActive (false);
				loadingMenu.GetComponent <RectTransform> ().Find ("PlaneText").GetComponent <Text>().text = "空客 A320";
				loadingMenu.GetComponent <RectTransform> ().Find ("Base/LevelDescriptionText").GetComponent <Text>().text = "发动机失控快速减压后的坠机着陆";
				sceneToLoad = "EG04_Survivor";
				break;
			case 5:
				loadingMenu.GetComponent <RectTransform> ().Find ("Base/MapImage777").gameObject.SetActive (false);
				loadingMenu.GetComponent <RectTransform> ().Find ("Base/MapImage320").gameObject.SetActive (false);
				loadingMenu.GetComponent <RectTransform> ().Find ("PlaneText").GetComponent <Text>().text = "巴航 145";
				loadingMenu.GetComponent <RectTransform> ().Find ("Base/LevelDescriptionText").GetComponent <Text>().text = "爆胎后拒绝起飞";
				sceneToLoad = "EG05_RejectedTakeOff";
				break;
			case 6:
				loadingMenu.GetComponent <RectTransform> ().Find ("Base/MapImage777").gameObject.SetActive (false);
				loadingMenu.GetComponent <RectTransform> ().Find ("Base/MapImage320").gameObject.SetActive (false);
				loadingMenu.GetComponent <RectTransform> ().Find ("PlaneText").GetComponent <Text>().text = "巴航 145";
				loadingMenu.GetComponent <RectTransform> ().Find ("Base/LevelDescriptionText").GetComponent <Text>().text = "最终着陆时机舱内有烟雾";
				sceneToLoad = "EG06_CabinSmoke";
				break;
			case 7:
				loadingMenu.GetComponent <RectTransform> ().Find ("Base/MapImage777").gameObject.SetActive (false);
				loadingMenu.GetComponent <RectTransform> ().Find ("Base/MapImage145").gameObject.SetActive (false);
				loadingMenu.GetComponent <RectTransform> ().Find ("PlaneText").GetComponent <Text>().text = "空客 A320";
				loadingMenu.GetComponent <RectTransform> ().Find ("Base/LevelDescriptionText").GetComponent <Text>().text = "正在自动生成一个新的疏散任务...";
				sceneToLoad = "AirbusA320";
				break;
			}

			FadeInOut.instance.FadeIn (0.5f);

			// With activation held back, loading stops at progress 0.9, so the loop waits for that
			// point and not for isDone.
			AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneToLoad);
			asyncLoad.allowSceneActivation = false;
			while (!asyncLoad.isDone && asyncLoad.progress < 0.9f) {
				yield return null;
			}
			// Cleared here, so any ContinueToScene call made during loading is ignored; only a
			// call after this point releases the wait.
			canLoadScene = false;
			loadingMenu.GetComponent <RectTransform> ().Find ("LoadingText").gameObject.SetActive (false);
			GameObject touchToStartButton = loadingMenu.GetComponent <RectTransform> ().Find ("TouchToStartButton").gameObject;
			// The start button blinks every half second until ContinueToScene is called.
			while (!canLoadScene) {
				touchToStartButton.SetActive (!touchToStartButton.activeSelf);
				yield return new WaitForSeconds (0.5f);
			}
			// The scene is activated only after the 0.3-second fade out has finished.
			FadeInOut.instance.FadeOut (0.3f);
			yield return new WaitForSeconds (0.3f);
			asyncLoad.allowSceneActivation = true;
		}
	}

	/// <summary>
	/// Button handler that releases the wait in FadeAndLoad; it has no effect unless that loop is
	/// running.
	/// </summary>
	public void ContinueToScene() {
        Debug.LogError("--ContinueToScene--");
        canLoadScene = true;
	}

	/// <summary>
	/// This and the four handlers below each open a fixed web page in the system browser.
	/// </summary>
	public void OpenMoreGames() {
		//处理点击URL跳转事件
		Application.OpenURL("http://www.games.example/privacy.jsp");
	}
		
	public void OpenSite() {
		Application.OpenURL("http://lab.example/");
	}

	public void OpenFacebook() {
		Application.OpenURL("https://www.facebook.com/examplelab/");
	}

	public void OpenTwitter() {
		Application.OpenURL("https://twitter.com/ExampleLab");
	}

	public void OpenYouTube() {
		Application.OpenURL("https://www.youtube.com/user/ExampleLab");
	}

	/// <summary>
	/// Centers the carousel on a page without a swipe. The level must be 0 to 8, and the Levels
	/// menu must have been opened so that the dot images exist.
	/// </summary>
	public void GoToLevel(int level){
        Debug.LogError("--MobileMenuManager_GoToLevel--");
        currentLevelCentered = level;
		for (int i = 0; i < NumOfLevels; i++) {
			if (i == currentLevelCentered) {
				levelPointImages [i].sprite = radioActiveSprite;
			} else {
				levelPointImages [i].sprite = radioDeactiveSprite;
			}
		}

		StartCoroutine(LerpLevels(currentLevelCentered * -levelPanelWidth));
	}
}
