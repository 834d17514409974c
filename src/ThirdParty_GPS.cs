/*
 * Wraps Google Play Games sign-in, leaderboards and achievements through Unity's Social API. Awake
 * first activates Play Games as the social platform and then signs in. Successful sign-in sets
 * isLogin, which gates score and achievement reporting. Login also tells the PreLoad scene's
 * StartPreLoad that sign-in has finished, whether it succeeded or not. LoginFromButton goes on to
 * check the server account through Global.pNetwork. Logout signs out and falls back to the device
 * identifier as the player ID.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class ThirdParty_GPS : MonoBehaviour {

    public PlayGamesClientConfiguration config;
    /// <summary>
    /// Set to true only in the sign-in callbacks and reset by Logout. The reporting methods return
    /// early while it is false.
    /// </summary>
    public bool isLogin;

    private string leaderboardStage = "YOUR_LEADERBOARD_ID_STAGE"; // Stage
    private string leaderboardNumber = "YOUR_LEADERBOARD_ID_NUMBER"; // Number
    private string achievement = string.Empty;

    void Awake()
    {
        // The order matters: Login's Authenticate call must run after Play Games has been
        // activated.
        ActiveGPGS();
        Login();
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public bool IsLogin()
    {
        return isLogin;
    }

    public void ActiveGPGS()
    {
        // Runs before Activate, so it authenticates against whatever Social.Active is at that
        // moment and only logs the outcome.
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Debug.Log("google play service Active Before Auth Success");
            }
            else
            {
                Debug.Log("google play service Active Before Auth Failed");
            }
        });

        config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
    }

    // GPGS 설정의 로그인 버튼
    public void LoginFromButton(UIButton button, PopupInformation info)
    {
        if (Social.localUser.authenticated == false)
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    isLogin = true;
                    Debug.Log("google play service login success");
                    // Once the server answers, an existing account prompts a link question;
                    // otherwise CHANGE_LOGIN is called.
                    Global.pNetwork.IS_ACCOUNT(() =>
                    {
                        PopupManager popup = GameObject.Find("PopupManager").GetComponent<PopupManager>();

                        if (Global.pNetwork.IsAccount())
                        {
                            popup.LinkAccountQuestionPopup();
                        }
                        else
                        {
                            Global.pNetwork.CHANGE_LOGIN();
                        }
                    });
                }
                else
                {
                    Debug.Log("google play service login failed");
                }
            });
        }
    }

    public void Login(System.Action onLogin = null)
    {
        // When the user is already authenticated nothing runs, and onLogin is never called.
        if (Social.localUser.authenticated == false)
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    isLogin = true;
                    PopupManager.bLoggedIn = true;
                    // The callback runs before the PreLoad flag is set, so it fires in any scene.
                    if (onLogin != null)
                        onLogin();
                    if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "PreLoad")
                    {
                        GameObject.Find("PreLoad").GetComponent<StartPreLoad>().bFinishLogin = true;
                    }
                    Debug.Log("google play service login success");
                }
                else
                {
                    // Failure still sets bFinishLogin below, so the PreLoad scene learns that
                    // sign-in has ended.
                    PopupManager.bFailed = true;
                    if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "PreLoad")
                    {
                        GameObject.Find("PreLoad").GetComponent<StartPreLoad>().bFinishLogin = true;
                    }
                    Debug.Log("google play service login failed");
                }
            });
        }
    }

    public void Logout()
    {
        // The cast relies on ActiveGPGS having made PlayGamesPlatform the active social platform.
        PlayGamesPlatform instance = (PlayGamesPlatform)Social.Active;
        instance.SignOut();
        isLogin = false;
        // After sign-out, the device's unique identifier becomes the stored player ID.
        Data.pData.SetID(SystemInfo.deviceUniqueIdentifier);
        Debug.Log("google play service logout");
    }

    public string Get_GPGS_ID()
    {
        PlayGamesPlatform instance = (PlayGamesPlatform)Social.Active;
        return instance.GetUserId();
    }

    public void SendLeaderBoardScore(int type, int score)
    {
        if (isLogin == false)
            return;

        string boardID = string.Empty;

        // Type 0 selects the stage board and type 1 the number board. Any other type leaves the
        // board ID empty.
        switch (type)
        {
            case 0:
                boardID = leaderboardStage; // Stage
                break;
            case 1:
                boardID = leaderboardNumber; // Number
                break;
        }

        Social.ReportScore(score, boardID, (bool success) =>
        {
            if (success)
            {
                Debug.Log("google play service SendLeaderBoardScore success");
            }
            else
            {
                Debug.Log("google play service SendLeaderBoardScore failed");
            }
        });
    }

    public void SendAchievementScore(string id, double score)
    {
        if (isLogin == false)
            return;

        // The score is passed as the progress value for the given achievement ID.
        Social.ReportProgress(id, score, (bool success) =>
        {
            if (success)
            {
                Debug.Log("google play service SendAchievementScore success");
            }
            else
            {
                Debug.Log("google play service SendAchievementScore failed");
            }
        });
    }

    // Sign-in answers later, so a player not yet signed in sees the board once it succeeds.
    public void ShowLeaderBoard()
    {
        if (Social.localUser.authenticated)
            Social.ShowLeaderboardUI(); // 리더보드 화면으로 이동
        else
            Login(Social.ShowLeaderboardUI);
    }

    public void ShowAchieveBoard()
    {
        if (Social.localUser.authenticated)
            Social.ShowAchievementsUI(); // 업적 화면으로 이동
        else
            Login(Social.ShowAchievementsUI);
    }
}
