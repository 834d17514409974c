/*
 * Drives the startup loading screen. Start checks the network and the storage permission, finds
 * the fox animation and the fade overlay, and initialises sound. Update then starts one audio load
 * every third frame through IterativeSoundLoad. Once the last clip's load has been started,
 * EndAnimation runs once: it plays the fox roll and the fade to black, then calls FinishedLoading,
 * which picks the next scene from global state. The permission popup pauses scaled time and
 * CheckAndroidPermissions resumes it, which matters because the WaitForSeconds delays here do not
 * advance while Time.timeScale is 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using Spine.Unity;
using Spine;

public class StartPreLoad : MonoBehaviour
{
    private AsyncOperation async = null;
    private AsyncOperation async_next = null;


    public UILabel progressLabel;
    public UIProgressBar progressBar;
    private static GameObject fade;
    public Transform UI_Camera;


    /// <summary>
    /// Static, so it keeps its value across scene loads; it is set at the end of a Start that gets
    /// past the network check and is read by Awake of any instance created later.
    /// </summary>
    static bool bCreated = false;


    public bool bFinishLogin = false;
    bool bAudioLoaded = false;
    /// <summary>
    /// Frame counter for IterativeSoundLoad; a load is started only when it is a multiple of time,
    /// so with time = 3 loads begin on counts 0, 3, 6 and so on.
    /// </summary>
    int count = 0;
    int time = 3;
    /// <summary>
    /// Makes sure EndAnimation is started only once after audio loading reports completion.
    /// </summary>
    bool bFinished = false;
    bool phase_1 = false;
    bool phase_2 = false;

    /// <summary>
    /// Static so the static FoxAnimation and FoxTransformSkin can reach the fox found in Start.
    /// </summary>
    static SkeletonAnimation spineAnim = null;

    void Start()
    {
        Global.rNetwork.CheckNetwork();
        // Without a connection only a quit popup is shown and the rest of Start is skipped, so the
        // fox, fade and sound setup do not run and bCreated is not set.
        if (!Global.bConnectNetwork)
        {
            GameObject t_PopupImformation = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/NoticePopup"));
            PopupInformation Info = t_PopupImformation.GetComponent<PopupInformation>();
            t_PopupImformation.transform.SetParent(this.UI_Camera);
            t_PopupImformation.transform.localPosition = new Vector3(0, 0, 0);
            t_PopupImformation.transform.localScale = new Vector3(1, 1, 1);
            t_PopupImformation.GetComponent<UIPanel>().sortingOrder = 12;
            // Language is treated as 1-based here: Language 1 selects Fonts[0].
            t_PopupImformation.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
            t_PopupImformation.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

            t_PopupImformation.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
            t_PopupImformation.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[19][95];

            EventDelegate.Add(Info.btn_Yes.onClick, delegate ()
            {
                Application.Quit();
            });

            return;
        }

        if (!UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE))
        {
            // Pausing scaled time also stalls the WaitForSeconds delays in EndAnimation until
            // Permissions sets timeScale back to 1.
            Time.timeScale = 0;
            PopupManager Manager = GameObject.Find("PopupManager").GetComponent<PopupManager>();
            Manager.CheckPermission();
        }

        spineAnim = GameObject.Find("Fox").GetComponent<SkeletonAnimation>();

        fade = GameObject.Find("FadeBlack");

        Application.backgroundLoadingPriority = ThreadPriority.High;

        SoundManager.Init();

        bCreated = true;
    }

    public void CheckAndroidPermissions()
    {
        StartCoroutine(Permissions());
    }

    IEnumerator Permissions()
    {
        // Time must be resumed before the wait below, since a WaitForSeconds under timeScale 0
        // would not finish.
        Time.timeScale = 1;
        yield return new WaitForSeconds(0.1f);

        if (!UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE))
        {
            // Both result callbacks are empty, so the outcome of the request changes nothing in
            // this class.
            UniAndroidPermission.RequestPremission(AndroidPermission.WRITE_EXTERNAL_STORAGE, ()=>
            {
            }, ()=>
            {
            });
        }
        yield return new WaitForSeconds(0.1f);
    }

    void Awake()
    {
        // Awake runs before Start, so the first instance sees bCreated false and is not kept; only
        // an instance awakened after some Start has set the flag is kept across scene loads.
        if (bCreated)
        {
            DontDestroyOnLoad(transform.gameObject);
        }
    }

    public IEnumerator EndAnimation()
    {
        // Timeline: a 0.5 s pause, then the fox roll with a 2 s fade to black, then after 2 s more
        // the scene switch.
        yield return new WaitForSeconds(0.5f);
        FoxAnimation();
        yield return new WaitForSeconds(2f);
        FinishedLoading();

    }

    public bool IterativeSoundLoad()
    {
        // Only every time-th call does work. Example with total = 4: count 0 starts clip 0, count
        // 3 clip 1, count 6 clip 2, and count 9 starts clip 3 and returns true. Returning true
        // skips the increment below. With a total of 0 no clip is started and it returns false on
        // every call.
        if (count % time == 0)
        {
            int i = count / time;
            if (i < SoundManager.total)
            {
                StartCoroutine(SoundManager.IterativeAudioLoad(i));
                if (i == SoundManager.total - 1)
                {
                    return true;
                }
            }
        }
        count++;
        return false;
    }

    public void StartAnimation()
    {
        StartCoroutine(EndAnimation());
    }

    void Update()
    {
        if (!bAudioLoaded)
        {
            // Called each frame until a call reports that the last clip's load has been started;
            // the started loads may still be running when the end animation begins.
            bAudioLoaded = IterativeSoundLoad();
        }
        else
        {
            if (bAudioLoaded && !bFinished)
            {
                bFinished = true;
                StartCoroutine(EndAnimation());
            }
        }
    }

    /// <summary>
    /// Static, so it can be called without an instance; it reads only global state to pick the next
    /// scene, and the non-dynamic branches each start an asynchronous scene load whose operation is
    /// not kept.
    /// </summary>
    public static void FinishedLoading()
    {
        // 딥 링크인지 확인하고 다이나믹스인 경우 맵에디터 맵 다운로드 요청. 맵데이타가 무사히 다운로드 되면 게임플레이[로딩]화면으로 전환.
        if (Global.bDynamic)
        {
            Debug.Log("OnScreen DynamicLink_1");
            // Offline, a dynamic link leads to no scene change from this method.
            if (Global.bConnectNetwork)
            {
                Debug.Log("DownLoad Request_1");
                Debug.Log(Global.mapid);
                StorageHelper.DownloadMap(Global.mapid);
            }
            else
            {
            }
        }

        else if (Global.nMode != Global.Mode.CustomMap_Play)
        {
            // The prologue plays only while it is unfinished and level (0,1,0) is not yet
            // available; otherwise the flag is set to 1 and saved to PlayerPrefs, so later
            // launches take the Main branch.
            if (Global.finishPrologue == 0 && !Data.pData.GetLevelAvailability(0, 1, 0))
                SceneManager.LoadSceneAsync("Prologue");
            else
            {
                Global.finishPrologue = 1;
                PlayerPrefs.SetInt("bFinishPrologue", Global.finishPrologue);
                SceneManager.LoadSceneAsync("Main");
            }
               
        }
        else if (SceneManager.GetActiveScene().name == "GameScene")
        {
            // 배너 광고 꺼주기
            if (!Data.pData.PurchasedGame())
            {
                Global.bInGameBanner = false;
                Global.isShowBanner = false;
                Global.pTP_ADMOB.HideBanner();
                GameEngine.engine.BannerAD.SetActive(Global.isShowBanner);
            }

            // 효과음 꺼주기
            Global.SFX.Stop();

            // timeScale is global and persists across scene loads, so it is reset to 1 before
            // switching to the loading scene.
            Time.timeScale = 1;


            Everyplay.StopRecording();

            GameEngine.bGameStart = false;
            Global.bDynamic = true;
            SceneManager.LoadSceneAsync("Loading");
        }
        else// 로딩
        {
            Global.bDynamic = true;
            SceneManager.LoadSceneAsync("Loading");
        }
    }

    public static void FoxAnimation()
    {
        // Fades the fade object to fully opaque over 2 seconds while the fox plays its roll
        // animation once on track 0.
        TweenAlpha.Begin(fade, 2f, 1f);
        spineAnim.state.SetAnimation(0, "Rolling", false);
        // FoxTransformSkin then runs on any Spine event of this animation state; the handler is
        // added on each call and is not removed in this class.
        spineAnim.AnimationState.Event += FoxTransformSkin;
    }

    static void FoxTransformSkin(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        // Clearing the data asset and reinitialising rebuild the skeleton before the RollingFox
        // skin is applied; SetSlotsToSetupPose then refreshes the slot attachments for the new
        // skin.
        spineAnim.skeletonDataAsset.Clear();
        spineAnim.Initialize(true);
        spineAnim.skeleton.SetSkin("RollingFox");
        spineAnim.skeleton.SetSlotsToSetupPose();
    }
}
