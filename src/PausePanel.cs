/*
 * Runs an in-game pause panel. Start finds the panel's button, menu and settings widgets, loads
 * the toggle and radio sprites from Resources, and restores the sensitivity, axis-inversion and
 * subtitle choices from PlayerPrefs, saving defaults where none exist. PauseGame and ResumeGame
 * mirror each other: pausing sets timeScale to 0, pauses every AudioSource found and mutes the
 * listener, and resuming undoes those steps and pushes the stored settings to other components.
 * The Set methods are UI callbacks that update sprites and flags and save each choice at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PausePanel : MonoBehaviour
{
    private GameObject pauseButton;
    private GameObject pauseMenu;

    private Slider sensitivitySlider;
    private Text sensitivityText;

    private Image toggleXImage;
    private Image toggleYImage;
    private Sprite toggleActiveSprite;
    private Sprite toggleDeactiveSprite;
    private bool invertedX;
    private bool invertedY;

    private Image radioSubOffImage;
    private Image radioSubOnImage;
    private Sprite radioActiveSprite;
    private Sprite radioDeactiveSprite;

    /// <summary>
    /// PauseGame fills this and ResumeGame reuses it, so only sources that existed at pause time
    /// are unpaused; it stays null until the first pause.
    /// </summary>
    private AudioSource[] audioSources;

    public bool paused;

	// Use this for initialization
	void Start () {
        paused = false;

        // Both objects are searched for by name among this object's children, so a missing child
        // makes .gameObject throw.
        pauseButton = transform.Find("PauseButton").gameObject;
        pauseMenu = transform.Find("PauseMenu").gameObject;
        pauseButton.SetActive(true);

        toggleActiveSprite = Resources.Load<Sprite>("Toggle_Active");
        toggleDeactiveSprite = Resources.Load<Sprite>("Toggle_Deactive");
        radioActiveSprite = Resources.Load<Sprite>("Radio_Active");
        radioDeactiveSprite = Resources.Load<Sprite>("Radio_Deactive");

        // =======================================================================
        // Load Settings
        // Sensitivity
        sensitivitySlider = GameObject.Find("Canvas/PausePanel/PauseMenu/Controls/Slider").GetComponent<Slider>();
        sensitivityText = GameObject.Find("Canvas/PausePanel/PauseMenu/Controls/Perc").GetComponent<Text>();

        // The -1 default marks a key that was never saved. On first run 50 is stored and "50%" is
        // shown; later runs set only the slider from the stored value.
        int storedSensitivity = PlayerPrefs.GetInt("IntSensitivity", -1);
        if (storedSensitivity == -1)
        {
            PlayerPrefs.SetInt("IntSensitivity", 50);
            PlayerPrefs.Save();
            storedSensitivity = 50;
            sensitivityText.text = "50%";
        }
        sensitivitySlider.value = storedSensitivity;


        // Aircraft Controls
        toggleXImage = GameObject.Find("Canvas/PausePanel/PauseMenu/Controls/Toggle_X").GetComponent<Image>();
        toggleYImage = GameObject.Find("Canvas/PausePanel/PauseMenu/Controls/Toggle_Y").GetComponent<Image>();

        // Any stored value other than exactly "Yes", including a missing key, leaves the axis
        // uninverted.
        if (PlayerPrefs.GetString("InvertVerticalAxis").Equals("Yes"))
        {
            toggleYImage.sprite = toggleActiveSprite;
            invertedY = true;
        } else
        {
            toggleYImage.sprite = toggleDeactiveSprite;
            invertedY = false;
        }

        if (PlayerPrefs.GetString("InvertHorizontalAxis").Equals("Yes"))
        {
            toggleXImage.sprite = toggleActiveSprite;
            invertedX = true;
        }
        else
        {
            toggleXImage.sprite = toggleDeactiveSprite;
            invertedX = false;
        }

        // Subtitles
        radioSubOnImage = GameObject.Find("Canvas/PausePanel/PauseMenu/Subtitles/Toggle_Enabled").GetComponent<Image>();
        radioSubOffImage = GameObject.Find("Canvas/PausePanel/PauseMenu/Subtitles/Toggle_Disabled").GetComponent<Image>();

        // UseSubtitles holds 1 for on and 0 for off; the -1 default marks a missing or other value
        // and falls through to the locale branch.
        if (PlayerPrefs.GetInt("UseSubtitles", -1) == 1)
        {
            radioSubOffImage.sprite = radioDeactiveSprite;
            radioSubOnImage.sprite = radioActiveSprite;
        }
        else if (PlayerPrefs.GetInt("UseSubtitles", -1) == 0)
        {
            radioSubOffImage.sprite = radioActiveSprite;
            radioSubOnImage.sprite = radioDeactiveSprite;
        }
        // NO SETTING FOUND, SET DEFAULT BY LOCALE

        else
        {   
            // An English system language defaults subtitles off and any other language defaults
            // them on; the choice is saved, so this branch runs only while no 0 or 1 is stored.
            if (Application.systemLanguage == SystemLanguage.English)
            {
                radioSubOffImage.sprite = radioActiveSprite;
                radioSubOnImage.sprite = radioDeactiveSprite;
                PlayerPrefs.SetInt("UseSubtitles", 0);
            } else
            {
                radioSubOffImage.sprite = radioDeactiveSprite;
                radioSubOnImage.sprite = radioActiveSprite;
                PlayerPrefs.SetInt("UseSubtitles", 1);
            }

            PlayerPrefs.Save();
        }
        // Hidden only now: GameObject.Find above skips the menu's children once it is inactive.
        pauseMenu.SetActive(false);
    }

    public void PauseGame()
    {
        Debug.LogError("--PauseGame--");
        paused = true;
        pauseButton.SetActive(false);
        pauseMenu.SetActive(true);

        EvacGameLogger.loggerInstance.GamePaused();

        // A timeScale of 0 stops time-scaled updates but not audio, so each source is paused and
        // the listener muted as well.
        Time.timeScale = 0;
        audioSources = GameObject.FindObjectsOfType<AudioSource>();
        for (int i = 0; i < audioSources.Length; i++)
        {
            audioSources[i].Pause();
        }

        AudioListener.volume = 0;

        // Calls a static Java method through Unity's Android bridge, which works only in an
        // Android player.
        AndroidJavaClass javaAdClass = new AndroidJavaClass("com.example.ucad.ADManager");

		javaAdClass.CallStatic("ShowInsert");

    }

    public void ResumeGame()
    {
        Debug.LogError("--ResumeGame--");
		AndroidJavaClass javaAdClass = new AndroidJavaClass("com.example.ucad.ADManager");

		javaAdClass.CallStatic("ShowBanner");

        paused = false;
        pauseButton.SetActive(true);
        pauseMenu.SetActive(false);

        EvacGameLogger.loggerInstance.GameResumed();

        // Settings changed in the menu take effect here: the user object rereads sensitivity, and
        // the subtitle choice is copied to SimulationManager.
        GameObject.Find("MaleUser").GetComponent<UserControls>().UpdateSensitivity();
        // new Int32() is 0, so a missing key counts as off; turning subtitles off also starts an
        // empty subtitle, replacing any line on screen.
        if (PlayerPrefs.GetInt("UseSubtitles", new Int32()) == 0)
        {
            SimulationManager.simulationManagerInstance.useSubtitles = false;
            SubtitleManager.subtitleManagerInstance.StartNewSubtitle("");
        } else
        {
            SimulationManager.simulationManagerInstance.useSubtitles = true;
        }


        Time.timeScale = 1;
        // Iterates the array cached by PauseGame, so ResumeGame needs a prior PauseGame call or
        // the array is null.
        for (int i = 0; i < audioSources.Length; i++)
        {
            audioSources[i].UnPause();
        }

        AudioListener.volume = 1;
    }

    public void ExitToMenu()
    {
		AndroidJavaClass javaAdClass = new AndroidJavaClass("com.example.ucad.ADManager");

		javaAdClass.CallStatic("ShowBanner");
        Debug.LogError("--PausePanel_ExitToMenu--");

        GameObject.Find("MaleUser").GetComponent<UserControls>().ReturnToMenu();
        
        // Time scale and listener volume are restored so the next scene does not start paused or
        // muted; the sources paused here are not unpaused.
        Time.timeScale = 1;
        AudioListener.volume = 1;
        
    }

    public void SetSensitivity()
    {
        // The cast truncates, so a slider value of 37.8 shows "37%" and stores 37.
        sensitivityText.text = ((int)sensitivitySlider.value) + "%";
        PlayerPrefs.SetInt("IntSensitivity", (int)sensitivitySlider.value);
        PlayerPrefs.Save();
    }

    public void SetInvertVAxis()
    {
        // The cached flag is flipped rather than rereading PlayerPrefs, so it must match what
        // Start loaded.
        if (invertedY)
        {
            toggleYImage.sprite = toggleDeactiveSprite;
            invertedY = false;
            PlayerPrefs.SetString("InvertVerticalAxis", "No");
 
        } else
        {
            toggleYImage.sprite = toggleActiveSprite;
            invertedY = true;
            PlayerPrefs.SetString("InvertVerticalAxis", "Yes");
        }
        PlayerPrefs.Save();
    }

    public void SetInvertHAxis()
    {
        if (invertedX)
        {
            toggleXImage.sprite = toggleDeactiveSprite;
            invertedX = false;
            PlayerPrefs.SetString("InvertHorizontalAxis", "No");
        }
        else
        {
            toggleXImage.sprite = toggleActiveSprite;
            invertedX = true;
            PlayerPrefs.SetString("InvertHorizontalAxis", "Yes");
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 0 means off and any other value on, and the raw value is stored: passing 2 stores 2, which
    /// ResumeGame treats as on but the next Start treats as unset and replaces with the locale
    /// default.
    /// </summary>
    public void SetSubtitles(int onOff)
    {
        if (onOff == 0) //Off
        {
            radioSubOnImage.sprite = radioDeactiveSprite;
            radioSubOffImage.sprite = radioActiveSprite;
        } else  //On
        {
            radioSubOffImage.sprite = radioDeactiveSprite;
            radioSubOnImage.sprite = radioActiveSprite;
        }
        PlayerPrefs.SetInt("UseSubtitles", onOff);
        PlayerPrefs.Save();
    }
}
