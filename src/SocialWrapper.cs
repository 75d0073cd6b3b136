using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class SocialWrapper : MonoBehaviour
{
    private static bool waitingForAuthentication = false;

    public static bool Authenticated
    {
        get
        {
            return Social.localUser.authenticated;
        }
    }
    void Awake()
    {
        #if UNITY_ANDROID
        PlayGamesPlatform.Activate();
        #endif
        AuthenticateAtStart();
        DontDestroyOnLoad(gameObject);
    }

    public static void AuthenticateAtStart()
    {
        switch (PlayerPrefs.GetInt("SocialAuthenticated", 0))
        {
            case 0: //first time
                {
                    Authenticate();
                    break;
                }
            case 1://Successful
                {
                    Authenticate();
                    break;
                }
            case 2: //First time fail
                {
                    break;
                }
        }
    }

    public static void Authenticate()
    {
        if (!waitingForAuthentication && !Social.localUser.authenticated)
        {
            waitingForAuthentication = true;
            Social.localUser.Authenticate((bool result) =>
            {
                if (result)
                {
                    Debug.Log("Success " + Social.localUser.userName);
                    PlayerPrefs.SetInt("SocialAuthenticated", 1);
                }
                else
                {
                    PlayerPrefs.SetInt("SocialAuthenticated", 2);
                    Debug.Log("Failed");
                }
                waitingForAuthentication = false;
            });
        }
    }

    public static void ReportScore(long score, string board)
    {
        Social.ReportScore(score, board, (bool result) =>
        {
            if (result)
            {
                Debug.Log("Success Post");
            }
            else
            {
                Debug.Log("Failed Post");
            }
        });
    }

    public static void ShowLeaderboardUI()
    {
        Social.ShowLeaderboardUI();
    }

    public static void ReportProgress(string achievementID, double progress)
    {
        Social.ReportProgress(achievementID, progress, (bool result) =>
        {
            if (result)
            {
                Debug.Log("Success Ack");
            }
            else
            {
                Debug.Log("Failed Ack");
            }
        });
    }

    public static void ShowAchievementsUI()
    {
        Social.ShowAchievementsUI();
    }

    public static string GetPlayerID()
    {
        if (Social.localUser.authenticated)
            return Social.localUser.id;
        return string.Empty;
    }
}
