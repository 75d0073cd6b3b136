using UnityEngine;

public class GameServiceButton : MonoBehaviour
{


    public Sprite androidIcon;
    public Sprite iosIcon;
    private GameObject activePanel;
    private GameObject deactivePanel;
    private bool preState;
    // Use this for initialization
    void Start()
    {
        #if UNITY_ANDROID
        Utility.RecursiveSearch(transform, "ButtonImage").GetComponent<UnityEngine.UI.Image>().sprite = androidIcon;
        #else
        Utility.RecursiveSearch(transform, "ButtonImage").GetComponent<UnityEngine.UI.Image>().sprite = iosIcon;

        #endif
        activePanel = Utility.RecursiveSearch(transform, "Active").gameObject;
        deactivePanel = Utility.RecursiveSearch(transform, "Deactive").gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        if (SocialWrapper.Authenticated != preState)
        {
            if (SocialWrapper.Authenticated)
            {
                activePanel.SetActive(true);
                deactivePanel.SetActive(false);
            }
            else
            {
                activePanel.SetActive(false);
                deactivePanel.SetActive(true);
            }
            preState = SocialWrapper.Authenticated;
        }
    }

    public void AuthenticateGameService()
    {
        SocialWrapper.Authenticate();
    }

    public void ShowLeaderboardUI()
    {
        SocialWrapper.ShowLeaderboardUI();
    }

    public void ShowAchievementsUI()
    {
        SocialWrapper.ShowAchievementsUI();
    }
}
