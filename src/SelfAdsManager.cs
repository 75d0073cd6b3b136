/*
 * Shows an in-game promo for another app. ShowIfNeeded binds the caller menu's news button, then,
 * for players past the tutorial with a saved score, LoadAdsDetails posts to a promo server and
 * parses the first JSON entry into a GameAds. If that app isn't installed, LoadPicture fetches its
 * landscape image into the ads panel and reveals the button, whose label Update swaps every two
 * seconds. OpenStore and AdsBack return to the menu stored by ShowIfNeeded, so that call must come
 * first.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Net;
using System.Collections.Generic;
using System;
using System.IO;

public class SelfAdsManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently awakened instance is the one reachable here.
    /// </summary>
    public static SelfAdsManager instance;

    /// <summary>
    /// Stays empty until a promo entry is parsed; OpenStore then skips opening any URL.
    /// </summary>
    private string selectedAdsUrl = string.Empty;
    private UnityEngine.UI.Image imagePlane;
    private GameObject newsButton;
    private UnityEngine.UI.Text newsText;
    private GameAds selectedAds;
    /// <summary>
    /// Seconds since the last label swap.
    /// </summary>
    private float newsButtonUpdateTime;
    private MobileMenu callerMenu;

    /// <summary>
    /// One promo entry whose fields copy the JSON keys of the same names; appStoreUrl holds the
    /// link actually opened.
    /// </summary>
    [SerializeField]
    public class GameAds
    {
        public string bundleID;
        public string img_Url_l;
        public string img_Url_p;
        public string GooglePlay_Url;
        public string GooglePlay_Mrk;
        public string Amazon_Url;
        public string Amazon_Mrk;
        public string iTunes_Url;
        public string iTunes_Mrk;
        public string WindowsStore_Url;
        public string WindowsStore_Mrk;
        public string appStoreUrl;
        public int tier;
    }

    private void Awake()
    {
        instance = this;
        // These references are replaced by ShowIfNeeded with the caller menu's own button and
        // label.
        newsButton = transform.Find("Main").Find("NewsButton").gameObject;
        newsText = newsButton.transform.Find("Text").GetComponent<UnityEngine.UI.Text>();
        imagePlane = transform.Find("AdsPanel").Find("AdsImage").GetComponent<UnityEngine.UI.Image>();

        newsButton.SetActive(false);
    }

    private void Update()
    {
        if (newsButton.activeSelf)
        {
            // At 60 fps each frame adds about 0.0167, so the label swaps after roughly 120 frames;
            // the overshoot past 2 is discarded by resetting to 0.
            if (newsButtonUpdateTime < 2)
                newsButtonUpdateTime += Time.deltaTime;
            else
            {
                newsButtonUpdateTime = 0;
                if (newsText.text.Equals("READ MORE"))
                    newsText.text = "GREAT NEWS FROM PREPARE FOR IMPACT!";
                else
                    newsText.text = "READ MORE";
            }
        }
    }

    public void ShowIfNeeded(MobileMenu callerMenu)
    {
        this.callerMenu = callerMenu;
        newsButton = callerMenu.transform.Find("NewsButton").gameObject;
        newsText = newsButton.transform.Find("Text").GetComponent<UnityEngine.UI.Text>();
        // Requires a nonzero tutorial flag and a non-empty stored score; otherwise the button is
        // hidden and nothing is requested.
        if (PlayerPrefs.GetInt("TutorialPlayed", 0) != 0 && !PlayerPrefs.GetString("LV1BestScoreWings", string.Empty).Equals(string.Empty))
        {
            StartCoroutine(LoadAdsDetails());
        }
        else
        {
            newsButton.SetActive(false);
        }
    }

    IEnumerator LoadAdsDetails()
    {
        // Supplying a form body makes WWW send a POST with Basic authorization.
        WWWForm form = new WWWForm();
        form.AddField("request", "send");
        form.AddField("data", "");
        Dictionary<string, string> headers = new Dictionary<string, string>();
        string authorization = "Basic " + System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("USERNAME" + ":" + "PASSWORD"));
        headers.Add("Authorization", authorization);
        byte[] bytesData = form.data;
        string url = "https://promo.example/prepareforimpact/promo_.html";
        WWW www = new WWW(url, bytesData, headers);
        yield return www;

        // Any request error hides the button, so no stale promo stays visible.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
            newsButton.SetActive(false);
        }
        else
        {
            JSONObject j = new JSONObject(www.text);
            ArrayList images = new ArrayList();
            // Only the first array element is read; an empty response hides the button.
            if (j.Count > 0)
            {
                GameAds game = new GameAds();
                game.bundleID = j[0]["bundleID"].str;
                game.img_Url_l = j[0]["img_Url_L"].str;
                game.img_Url_p = j[0]["img_Url_P"].str;
                game.GooglePlay_Url = j[0]["GooglePlay_Url"].str;
                game.GooglePlay_Mrk = j[0]["GooglePlay_Mrk"].str;
                game.Amazon_Url = j[0]["Amazon_Url"].str;
                game.Amazon_Mrk = j[0]["Amazon_Mrk"].str;
                game.iTunes_Url = j[0]["iTunes_Url"].str;
                game.iTunes_Mrk = j[0]["iTunes_Mrk"].str;
                game.WindowsStore_Url = j[0]["WindowsStore_Url"].str;
                game.WindowsStore_Mrk = j[0]["WindowsStore_Mrk"].str;
                // The numeric tier is truncated by the cast, e.g. 2.7 becomes 2.
                game.tier = (int)j[0]["Tier"].n;
                // The Google Play web link is the default; the market link replaces it only when
                // the Google store is present and that field is non-empty.
                game.appStoreUrl = game.GooglePlay_Url;
                if (MobileUtility.GoogleStoreInstalled() && game.GooglePlay_Mrk != string.Empty)
                    game.appStoreUrl = game.GooglePlay_Mrk;

                selectedAds = game; selectedAdsUrl = selectedAds.appStoreUrl;
                // Skips the promo when the advertised app is already installed on the device.
                if (!MobileUtility.IsAppInstalled(game.bundleID))
                {
                    // Only the landscape image is requested.
                    StartCoroutine(LoadPicture(selectedAds.img_Url_l));
                }
                else
                {
                    newsButton.SetActive(false);
                }
            }
            else
            {
                newsButton.SetActive(false);
            }
        }
    }

    IEnumerator LoadPicture(string url)
    {
        WWWForm form = new WWWForm();
        form.AddField("request", "send");
        form.AddField("data", "");
        Dictionary<string, string> headers = new Dictionary<string, string>();
        string authorization = "Basic " + System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("USERNAME" + ":" + "PASSWORD"));
        headers.Add("Authorization", authorization);
        byte[] bytesData = form.data;
        WWW www = new WWW(url, bytesData, headers);
        yield return www;

        // On failure the button's state is left unchanged.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
        }
        else
        {
            // The sprite spans the whole texture with its pivot at the bottom-left corner.
            Sprite sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.zero);
            imagePlane.sprite = sprite;
            // Restarting the timer gives the first label a full two seconds before swapping.
            newsButtonUpdateTime = 0;
            newsText.text = "GREAT NEWS FROM PREPARE FOR IMPACT!";
            newsButton.SetActive(true);
        }
    }

    public void OpenStore()
    {
        if (selectedAdsUrl != string.Empty)
            Application.OpenURL(selectedAdsUrl);
        // Returns to the menu stored by ShowIfNeeded whether or not a URL was opened.
        MobileMenuManager.instance.ShowMenu(callerMenu);
        // The background scene is restored only when going back to the menu named "Main".
        if (callerMenu.name == "Main")
            FindObjectOfType<MenuBackSceneManager>().Show();
    }

    /// <summary>
    /// Same return path as OpenStore but without opening a store link.
    /// </summary>
    public void AdsBack()
    {
        MobileMenuManager.instance.ShowMenu(callerMenu);
        if (callerMenu.name == "Main")
            FindObjectOfType<MenuBackSceneManager>().Show();
    }
}
