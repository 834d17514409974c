/*
 * Builds, shows and closes the game's popup dialogs from prefabs under Resources, and runs the
 * shop, settings, purchase, rewarded-ad and social-share flows that pass through them. Each popup
 * is instantiated under the UI camera and pushed onto a scene-specific stack:
 * GameEngine.loadedObjects in GameScene, Global.loadedObjects elsewhere. Its buttons are wired
 * with NGUI EventDelegates that mostly end in ExitButton, which pops the top of that stack and
 * fades the popup out. Rewards are reported through instance flags that a caller sets before
 * GetPopup, which shows the matching rows and clears each flag. Gem purchases call
 * Global.pUnityIAP and return through the Billing* callbacks, while scene reloads carry state only
 * in statics such as bRestartPopup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts;
using SA.Common.Pattern;
using SA.IOSNative.Social;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.UI;

/// <summary>
/// One instance per scene, reached by other scripts through the static popupManager field. Most
/// public methods are either button targets set in the inspector or callbacks from ad, billing and
/// network helpers. Every popup it creates relies on the scene holding objects named UI_Camera,
/// FadeBlack and GameObject, all looked up in Awake.
/// </summary>
public class PopupManager : MonoBehaviour
{
    // Shop(int) pages
    public enum ShopPage { Special = 0, Item = 1, Stamina = 2, Gem = 3, Donation = 4 }

    /// <summary>
    /// RequestNetwork component found on the scene object named "GameObject". The share, Facebook,
    /// login and shop methods call its CheckNetwork before they read Global.bConnectNetwork.
    /// </summary>
    RequestNetwork checkNetwork;

    /// <summary>
    /// Static handle to the most recently awakened instance, so a scene reload replaces it with the
    /// new scene's manager.
    /// </summary>
    public static PopupManager popupManager = null;

    /// <summary>
    /// Full-screen blocker shown by PreventTouchStart and hidden again at the end of
    /// HandleRewardAd, so input is held off while a rewarded video is pending.
    /// </summary>
    public GameObject PreventTouch;

    /// <summary>
    /// Black sprite that is tweened to full alpha in 0.5 seconds before every scene load this class
    /// starts, so the switch happens behind a black screen.
    /// </summary>
    private UISprite fade;
    /// <summary>
    /// Parent for every instantiated popup; the NGUI camera root found by name in Awake.
    /// </summary>
    private Transform UI_Camera;
    /// <summary>
    /// Destroyed by both special-billing callbacks when it is not null.
    /// </summary>
    private GameObject LoadingPanel;

    /// <summary>
    /// Static and reset to false in each Awake; set to true whenever a gem, stamina or hint reward
    /// from a rewarded video is granted in HandleRewardAd, so other scripts can see that an ad was
    /// watched in this scene.
    /// </summary>
    public static bool bViewStaminaAD;
    private bool bBanner;

    /// <summary>
    /// Static guard so LoadPopups runs once per application run rather than once per scene.
    /// </summary>
    private static bool bLoaded = false;

    /// <summary>
    /// Survives scene reloads because it is static. ApplyLanguage and LoginApply set it before
    /// reloading, Start then reopens Settings, and Settings jumps straight to the options page and
    /// clears it.
    /// </summary>
    public static bool bRestartPopup;
    /// <summary>
    /// Set by GoogleLogin after it starts a login.
    /// </summary>
    public static bool bLoginChange;
    /// <summary>
    /// Polled every frame by the Change coroutine, which waits until one of these two becomes true;
    /// something outside the code shown here must set them.
    /// </summary>
    public static bool bLoggedIn;
    public static bool bFailed;

    /// <summary>
    /// Set by CreateSolutionGoods, CreateStaminaGoods and CreateGemGoods when any item in their
    /// list is on sale, and read later in the same Shop call to show the "best" badge on the
    /// matching tab. They are never cleared here, so a badge stays for the instance's lifetime.
    /// </summary>
    private bool bGemBest;
    private bool bSolutionBest;
    private bool bStaminaBest;
    private bool bSpecialBest;
    /// <summary>
    /// Pending-reward flags. A purchase or reward path sets one or more, then calls GetPopup, which
    /// shows the item row for each set flag and resets it to false. Setting a flag without calling
    /// GetPopup leaves it to appear in the next reward popup.
    /// </summary>
    public bool bGem;
    public bool bSolution;
    public bool bStamina;
    public bool bAd;
    public bool bInfinity_One;
    public bool bInfinity_Perm;
    public bool bInfinity_Package;

    /// <summary>
    /// Index into Data.specialShop of the ad-removal sale package, found by RemoveAD. If the search
    /// finds nothing, the previous value is kept, which starts at 0.
    /// </summary>
    private int nRemoveAD;

    /// <summary>
    /// Set when StaminaStatus opens the regular stamina popup rather than the infinite-stamina
    /// notice.
    /// </summary>
    public bool bOpenStaminaPopup;

    int chapter_unlock_price;

    /// <summary>
    /// Label holding the custom-map link that CopyURL puts on the clipboard and ShareCustomMap
    /// appends to the share text.
    /// </summary>
    public UILabel ShareURL;

    // Use this for initialization
    void Awake()
    {
        // Assigned before anything else so other objects' Awake or Start calls can use
        // PopupManager.popupManager.
        popupManager = this;
        // bLoaded is static, so LoadPopups runs only on the first scene that creates this manager,
        // not on every reload.
        if (!bLoaded)
        {
            LoadPopups();
            bLoaded = true;
        }

        // Each GameObject.Find matches by exact name, and each lookup here throws if the scene
        // lacks that object, because the result is dereferenced immediately.
        UI_Camera = GameObject.Find("UI_Camera").transform;
        fade = GameObject.Find("FadeBlack").GetComponent<UISprite>();
        checkNetwork = GameObject.Find("GameObject").GetComponent<RequestNetwork>();

        // Cleared on every scene entry, so it only reports ads watched since this scene loaded.
        bViewStaminaAD = false;
    }

    /// <summary>
    /// Runs after every object's Awake, so Settings can reopen only once fade, UI_Camera and
    /// checkNetwork are all set.
    /// </summary>
    void Start()
    {
        // Reopens Settings after a reload only when bRestartPopup was left true by ApplyLanguage
        // or LoginApply.
        RestartSettingPopup();
    }

    private void LoadPopups()
    {

    }

    /// <summary>
    /// Target of the Exit popup's Yes button.
    /// </summary>
    public void QuitGame()
    {
        // Destroys the first entry of the global popup stack before quitting.
        Destroy(Global.loadedObjects[0]);
        Application.Quit();

    }

    /// <summary>
    /// Standard close handler. It pops the top entry of the current scene's stack, which is not
    /// necessarily the popup that owns the pressed button, then fades pressed.parent and destroys
    /// it. The button must be a direct child of the popup root, and that popup must be on top of
    /// the stack, for the stack and the screen to stay in step.
    /// </summary>
    public void ExitButton(Transform pressed)
    {
        // Plays the click sound, then disables the button so a second tap during the 0.2 second
        // fade cannot pop another stack entry.
        pressed.GetComponent<ButtonSFX>().OnClick();
        pressed.GetComponent<UIButton>().enabled = false;

        // GameScene keeps its own popup stack on GameEngine; every other scene uses
        // Global.loadedObjects.
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.RemoveAt(GameEngine.loadedObjects.Count - 1);
        }
        else
        {
            Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);
        }
        // Fades the popup from alpha 1 to 0 over 0.2 seconds, matching the Destroy delay below, so
        // the object vanishes just as the fade ends.
        pressed.parent.GetComponent<TweenAlpha>().from = 1f;
        pressed.parent.GetComponent<TweenAlpha>().to = 0f;
        pressed.parent.GetComponent<TweenAlpha>().duration = 0.2f;
        pressed.parent.GetComponent<TweenAlpha>().ResetToBeginning();
        pressed.parent.GetComponent<TweenAlpha>().enabled = true;
        // Clears the pending buy confirmation, so closing a question popup with No makes the next
        // Buy* click ask again instead of buying at once.
        Global.bQuestion = false;
        // Destruction is delayed rather than immediate so the fade can play.
        Destroy(pressed.parent.gameObject, 0.2f);

    }

    /// <summary>
    /// Hides and pops the top popup without a fade and without destroying it, so that object can be
    /// reactivated later.
    /// </summary>
    public void ClosePopup()
    {
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects[GameEngine.loadedObjects.Count - 1].SetActive(false);
            GameEngine.loadedObjects.RemoveAt(GameEngine.loadedObjects.Count - 1);
        }
        else
        {
            Global.loadedObjects[Global.loadedObjects.Count - 1].SetActive(false);
            Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);
        }
    }

    /// <summary>
    /// Puts time back to normal speed before closing, for popups opened while the game was paused
    /// with Time.timeScale = 0.
    /// </summary>
    public void ExitVersionCheck(Transform pressed)
    {
        Time.timeScale = 1.0f;
        ExitButton(pressed);
    }

    /// <summary>
    /// Quit-confirmation dialog. It is always pushed onto Global.loadedObjects, whatever the scene.
    /// </summary>
    public void ExitPopup()
    {
        // Shared popup pattern: instantiate the prefab, parent it to the UI camera, then reset
        // local position and scale. SetParent keeps the world transform by default, so without the
        // reset the popup would be offset and scaled by the camera's transform.
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/ExitPopup"));
        PopupInformation Info = obj.GetComponent<PopupInformation>();
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        // Registered on the stack so ExitButton's pop and the back-button handling elsewhere treat
        // it as the top popup.
        Global.loadedObjects.Add(obj);

        // Hides the ad area of the exit prefab and moves the description up to y 65 to fill the
        // gap.
        Info.Exit_Ads.SetActive(false);
        obj.transform.FindChild("txt_Description").transform.localPosition = new Vector3(0f, 65f, 0f);

        // Fonts are indexed by Global.Language - 1 because Language is 1-based; ApplyLanguage
        // stores languageNum + 1, so choosing the second language gives Language 2 and Fonts[1].
        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][8];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][9];

        // Yes quits the application; No closes the dialog through the usual stack pop and fade.
        EventDelegate.Add(Info.btn_Yes.onClick, delegate
        {
            QuitGame();
        });

        EventDelegate.Add(Info.btn_No.onClick, delegate
         {
             ExitButton(Info.btn_No.transform);
         });
    }

    /// <summary>
    /// Opens a store page chosen by the pressed button's exact name after logging a Firebase event.
    /// Any other name does nothing.
    /// </summary>
    public void PromotionLink(GameObject pressed)
    {
        if (pressed.name == "btn_Promotion_1")
        {
            Global.FirebaseLog("Promotion_1", string.Empty, string.Empty);
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.promotionone");
        }
        else if (pressed.name == "btn_Promotion_2")
        {
            Global.FirebaseLog("Promotion_2", string.Empty, string.Empty);
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.promotiontwo");
        }
    }

    /// <summary>
    /// Explains a permission request and, on Yes, asks the PreLoad scene's StartPreLoad to run the
    /// Android permission check, then closes. It also hides the AdMob banner while the notice is
    /// up.
    /// </summary>
    public void CheckPermission()
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/PermissionNotice"));
        PopupInformation Info = obj.GetComponent<PopupInformation>();
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(obj);
        }
        else
        {
            Global.loadedObjects.Add(obj);
        }

        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        obj.transform.FindChild("txt_Description_1").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        obj.transform.FindChild("txt_Description_2").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][54];
        obj.transform.FindChild("txt_Description_1").GetComponent<UILabel>().text = Global.Strings[0][55];
        obj.transform.FindChild("txt_Description_2").GetComponent<UILabel>().text = Global.Strings[0][56];

        // Two delegates on one button run in the order they were added, so the permission request
        // starts before ExitButton disables the button and fades the popup.
        EventDelegate.Add(Info.btn_Yes.onClick, delegate
        {
            // Requires an object named PreLoad with StartPreLoad in the current scene; otherwise
            // the lookup throws.
            GameObject.Find("PreLoad").GetComponent<StartPreLoad>().CheckAndroidPermissions();
        });

        EventDelegate.Add(Info.btn_Yes.onClick, delegate
        {
            ExitButton(Info.btn_Yes.transform);
        });

        // Hides the banner so it cannot cover or compete with the permission notice.
        Global.pTP_ADMOB.HideBanner();
    }

    /// <summary>
    /// Plays the reward sound when sound effects are on, then shows a one-button notice. Called
    /// from BillingSpecialSuccess for donation products instead of the item popup.
    /// </summary>
    public void ThanksToDonation()
    {
        if (Global.isSFX)
        {
            Global.SFX.PlayOneShot(SoundManager.audioResource[60]);
        }
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/NoticePopup"));
        PopupInformation Info = obj.GetComponent<PopupInformation>();
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(obj);
        }
        else
        {
            Global.loadedObjects.Add(obj);
        }
        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[19][108];

        EventDelegate.Add(Info.btn_Yes.onClick, delegate
         {
             ExitButton(Info.btn_Yes.transform);
         });
    }

    /// <summary>
    /// One notice prefab whose text depends on the exact name of the button that opened it. A name
    /// matching none of the branches keeps whatever text the prefab carries; the names are compared
    /// as written, including btn_Languae.
    /// </summary>
    public void NoticePopup(GameObject pressed)
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/NoticePopup"));
        PopupInformation Info = obj.GetComponent<PopupInformation>();
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(obj);
        }
        else
        {
            Global.loadedObjects.Add(obj);
        }
        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        // Only the description changes between branches; the first five use the same title string.
        if (pressed.gameObject.name == "btn_MapEditor")
        {
            obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
            obj.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][10];
        }
        else if (pressed.gameObject.name == "btn_WatchAD")
        {
            obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
            obj.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][24];
        }
        else if (pressed.gameObject.name == "btn_Languae")
        {
            obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
            obj.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][26];
        }

        else if (pressed.gameObject.name == "btn_NextStage")
        {
            obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
            obj.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][39];
        }

        else if (pressed.gameObject.name == "btn_Challenge")
        {
            obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
            obj.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][58];
        }
        else if (pressed.gameObject.name == "btn_Help")
        {
            obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][81];
            obj.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][82];
        }

        // Every variant closes with the usual stack pop and fade.
        EventDelegate.Add(Info.btn_Yes.onClick, delegate
        {
            ExitButton(Info.btn_Yes.transform);
        });
    }

    /// <summary>
    /// Shows the same description string as the btn_NextStage variant of NoticePopup.
    /// </summary>
    public void UpdateSoonPopup()
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/NoticePopup"));
        PopupInformation Info = obj.GetComponent<PopupInformation>();
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(obj);
        }
        else
        {
            Global.loadedObjects.Add(obj);
        }
        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][39];

        EventDelegate.Add(Info.btn_Yes.onClick, delegate
        {
            ExitButton(Info.btn_Yes.transform);
        });
    }

    /// <summary>
    /// Notice that swaps the plain description for a story panel with a "view story" button.
    /// </summary>
    public void UpdateChapter()
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/NoticePopup"));
        PopupInformation Info = obj.GetComponent<PopupInformation>();
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(obj);
        }
        else
        {
            Global.loadedObjects.Add(obj);
        }
        // The description is moved to y 180 and then hidden below, so the story panel takes the
        // visible space.
        obj.transform.FindChild("txt_Description").transform.localPosition = new Vector3(0f, 180f, 0f);
        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        Info.txt_ViewStory.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.txt_StoryDescription.bitmapFont = Global.Fonts[Global.Language - 1];

        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        // The story panel texts come from string table 19 while the title stays the shared title.
        obj.transform.FindChild("txt_Description").gameObject.SetActive(false);
        Info.txt_StoryDescription.text = Global.Strings[19][68];
        Info.txt_ViewStory.text = Global.Strings[19][69];

        Info.Story.SetActive(true);

        // ViewStory(5) reaches case 5 in StoryScene, which sets Global.nViewStoryChapter to 4 and
        // loads StoryScene.
        EventDelegate.Add(Info.btn_ViewStory.onClick, delegate
        {
            ViewStory(5);
        });

        EventDelegate.Add(Info.btn_Yes.onClick, delegate
        {
            ExitButton(Info.btn_Yes.transform);
        });
    }

    /// <summary>
    /// Out-of-stamina dialog offering share, Facebook like, two shop entries and a rewarded ad,
    /// each logged to Firebase under "NoStamina".
    /// </summary>
    public void LackStaminaPopup()
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/LackStamina"));
        PopupInformation Info = obj.GetComponent<PopupInformation>();
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(obj);
        }
        else
        {
            Global.loadedObjects.Add(obj);
        }
        Info.LackStamina_Title.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.LackStamina_Description_1.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.LackStamina_Description_2.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.LackStamina_Timer.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.LackStamina_Text_Share.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.LackStamina_Text_Like.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.LackStamina_Text_Shop.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.LackStamina_Text_AD.bitmapFont = Global.Fonts[Global.Language - 1];
        // The infinity shop button's label is found by child name txt_GoShop, so renaming that
        // child breaks this line.
        Info.LackStamina_btn_ShopInfinity.transform.FindChild("txt_GoShop").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        Info.LackStamina_Title.text = Global.Strings[0][62];
        Info.LackStamina_Description_1.text = Global.Strings[0][63];
        Info.LackStamina_Description_2.text = Global.Strings[0][64];
        Info.LackStamina_Text_Share.text = Global.Strings[0][65];
        Info.LackStamina_Text_Like.text = Global.Strings[0][66];
        Info.LackStamina_Text_Shop.text = Global.Strings[0][32];
        Info.LackStamina_Text_AD.text = Global.Strings[0][31];
        Info.LackStamina_btn_ShopInfinity.transform.FindChild("txt_GoShop").GetComponent<UILabel>().text = Global.Strings[0][68];

        // Share and like rewards are one-time. Their buttons are hidden when already claimed, and
        // the grid is re-enabled so NGUI repositions the remaining buttons without gaps.
        if (Data.pData.CheckShared())
        {
            Info.LackStamina_btn_Share.gameObject.SetActive(false);
            Info.Lackstamina_Grid.enabled = true;
        }

        if (Data.pData.CheckLiked())
        {
            Info.LackStamina_btn_Like.gameObject.SetActive(false);
            Info.Lackstamina_Grid.enabled = true;
        }

        Global.FirebaseLog("NoStamina", "Popup_Enter", string.Empty);

        // Opens the system share sheet with a localized message, then starts the delayed reward
        // only if the player has not shared before. The button is hidden at once either way.
        EventDelegate.Add(Info.LackStamina_btn_Share.onClick, delegate
        {
            // The message is picked from string table 8 by Global.Language, which is 1-based here
            // with no offset.
            SPShareUtility.ShareMedia("Share Stellar Fox!", Global.Strings[8][Global.Language]);
            if (!Data.pData.CheckShared())
            {
                StartCoroutine(ShareReward());
            }

            Info.LackStamina_btn_Share.gameObject.SetActive(false);
            Info.Lackstamina_Grid.enabled = true;
            Global.FirebaseLog("NoStamina", "Share", string.Empty);
        });

        // Facebook(Info) handles the network check and any reward; this handler only hides the
        // button and logs.
        EventDelegate.Add(Info.LackStamina_btn_Like.onClick, delegate
        {
            Facebook(Info);
            Info.LackStamina_btn_Like.gameObject.SetActive(false);
            Info.Lackstamina_Grid.enabled = true;
            Global.FirebaseLog("NoStamina", "Like_Facebook", string.Empty);
        });

        // Opens the shop on the Special page, which holds the infinite-stamina items.
        EventDelegate.Add(Info.LackStamina_btn_ShopInfinity.onClick, delegate
        {
            Shop((int)ShopPage.Special);
            Global.FirebaseLog("NoStamina", "EnterShop_Event", string.Empty);
        });

        // Opens the shop on the Stamina page; this popup stays open underneath.
        EventDelegate.Add(Info.LackStamina_btn_Shop.onClick, delegate
        {
            Shop((int)ShopPage.Stamina);
            Global.FirebaseLog("NoStamina", "EnterShop_Common", string.Empty);
        });

        // WatchAdtoStamina either starts a rewarded video or shows a notice when stamina is
        // already full.
        EventDelegate.Add(Info.LackStamina_btn_AD.onClick, delegate
        {
            WatchAdtoStamina(Info.LackStamina_btn_AD.gameObject);
            Global.FirebaseLog("NoStamina", "ViewStaminaAD", string.Empty);
        });

        EventDelegate.Add(Info.btn_No.onClick, delegate
        {
            ExitButton(Info.btn_No.transform);
        });
    }

    /// <summary>
    /// Version notice whose Yes button opens the store page through ConnectUpdatePage. That handler
    /// does not pop the popup, so it stays on screen and on the stack.
    /// </summary>
    public void NewVersionNoticePopup()
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/NoticePopup"));
        PopupInformation Info = obj.GetComponent<PopupInformation>();
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(obj);
        }
        else
        {
            Global.loadedObjects.Add(obj);
        }
        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][46];

        EventDelegate.Add(Info.btn_Yes.onClick, delegate
        {
            ConnectUpdatePage(Info.btn_Yes.transform);
        });
    }

    /// <summary>
    /// Shown by Shop when Global.isUpdateShop is false, meaning the shop data is not ready.
    /// </summary>
    public void NotLoadedShop()
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/NoticePopup"));
        PopupInformation Info = obj.GetComponent<PopupInformation>();
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(obj);
        }
        else
        {
            Global.loadedObjects.Add(obj);
        }
        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][78];

        EventDelegate.Add(Info.btn_Yes.onClick, delegate
        {
            ExitButton(Info.btn_Yes.transform);
        });
    }

    /// <summary>
    /// Plays the reward sound and shows the chapter-reward prefab. Its ChapterRewardPopup component
    /// receives the type and does its own text and buttons; none are wired here.
    /// </summary>
    public void ChapterRewardPopup(int type)
    {
        if (Global.isSFX)
        {
            Global.SFX.PlayOneShot(SoundManager.audioResource[60]);
        }
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/ChapterReward"));
        ChapterRewardPopup Info = obj.GetComponent<ChapterRewardPopup>();
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        // Set before the popup is registered, and before its Start would run on the next frame, so
        // the component sees the right type when it initialises.
        Info.Type = type;
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(obj);
        }
        else
        {
            Global.loadedObjects.Add(obj);
        }
    }

    /// <summary>
    /// Same as ChapterRewardPopup but with the daily-challenge prefab, which uses the same
    /// ChapterRewardPopup component.
    /// </summary>
    public void DailyChapterRewardPopup(int type)
    {
        if (Global.isSFX)
        {
            Global.SFX.PlayOneShot(SoundManager.audioResource[60]);
        }
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/DailyChallengeReward"));
        ChapterRewardPopup Info = obj.GetComponent<ChapterRewardPopup>();
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        Info.Type = type;
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(obj);
        }
        else
        {
            Global.loadedObjects.Add(obj);
        }
    }

    /// <summary>
    /// Generic "no connection" notice. Shop, ShareToSocial, Facebook, GoogleLogin and
    /// ShareCustomMap show it when Global.bConnectNetwork is false after a network check.
    /// </summary>
    public void DisconnectNetwork()
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/NoticePopup"));
        PopupInformation Info = obj.GetComponent<PopupInformation>();
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(obj);
        }
        else
        {
            Global.loadedObjects.Add(obj);
        }
        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][25];

        EventDelegate.Add(Info.btn_Yes.onClick, delegate
        {
            ExitButton(Info.btn_Yes.transform);
        });
    }

    /// <summary>
    /// Notice used when a rewarded video cannot be shown; the description comes from the shop
    /// string table 7.
    /// </summary>
    public void ADNotLoaded()
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/NoticePopup"));
        PopupInformation Info = obj.GetComponent<PopupInformation>();
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(obj);
        }
        else
        {
            Global.loadedObjects.Add(obj);
        }
        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[7][11];

        EventDelegate.Add(Info.btn_Yes.onClick, delegate
        {
            ExitButton(Info.btn_Yes.transform);
        });
    }

    /// <summary>
    /// Lack-of-stars notice whose description depends on the level type.
    /// </summary>
    public void LackStars()
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/NoticePopup"));
        PopupInformation Info = obj.GetComponent<PopupInformation>();
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(obj);
        }
        else
        {
            Global.loadedObjects.Add(obj);
        }
        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        // Relies on the ordering of the MAIN values: any type ordered before MAPEDITOR gets the
        // first text, the map editor and later types get the second.
        if (Global.LevelType < MAIN.MAPEDITOR)
        {
            obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
            obj.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][77];
        }
        else
        {
            obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
            obj.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[19][24];
        }

        EventDelegate.Add(Info.btn_Yes.onClick, delegate
        {
            ExitButton(Info.btn_Yes.transform);
        });
    }

    /// <summary>
    /// Asks whether to link the current account. Time.timeScale is set to 0 first, pausing
    /// time-based updates while the question is open.
    /// </summary>
    public void LinkAccountQuestionPopup()
    {
        Time.timeScale = 0f;
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/LinkAccountPopup"));
        PopupInformation Info = obj.GetComponent<PopupInformation>();
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(obj);
        }
        else
        {
            Global.loadedObjects.Add(obj);
        }
        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        Info.LinkAccount_txt_Description_1.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.LinkAccount_txt_Description_2.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.LinkAccount_txt_Yes.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.LinkAccount_txt_No.bitmapFont = Global.Fonts[Global.Language - 1];

        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        Info.LinkAccount_txt_Description_1.text = Global.Strings[0][47];
        Info.LinkAccount_txt_Description_2.text = Global.Strings[0][48];
        Info.LinkAccount_txt_Yes.text = Global.Strings[0][50];
        Info.LinkAccount_txt_No.text = Global.Strings[0][49];

        // Each button gets two delegates that run in order: report the choice to the network layer
        // with CHANGE_PLAYER_DATA, then close.
        EventDelegate.Add(Info.LinkAccount_btn_Yes.onClick, delegate
        {
            Global.pNetwork.CHANGE_PLAYER_DATA(true);
        });

        // Both buttons close through Info.btn_No's transform, so ExitButton fades the popup root
        // that btn_No belongs to.
        EventDelegate.Add(Info.LinkAccount_btn_Yes.onClick, delegate
        {
            ExitButton(Info.btn_No.transform);
        });

        EventDelegate.Add(Info.LinkAccount_btn_No.onClick, delegate
        {
            Global.pNetwork.CHANGE_PLAYER_DATA(false);
        });

        EventDelegate.Add(Info.LinkAccount_btn_No.onClick, delegate
        {
            ExitButton(Info.btn_No.transform);
        });
    }

    /// <summary>
    /// Question popup for unlocking a chapter. Only the No button is wired here, so it closes the
    /// dialog.
    /// </summary>
    public void UnlockQuestionPopup(int chapter, int price, int type)
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/QuestionPopup"));
        PopupInformation Info = obj.GetComponent<PopupInformation>();
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(obj);
        }
        else
        {
            Global.loadedObjects.Add(obj);
        }
        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][15];

        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        EventDelegate.Add(Info.btn_No.onClick, delegate
        {
            ExitButton(Info.btn_No.transform);
        });
    }

    /// <summary>
    /// Confirmation dialog for an in-game-currency purchase. Yes calls back into the Buy* method of
    /// the given type with the same goods index and the shop's PopupInformation. Global.bQuestion
    /// is already true by then, so that second call performs the purchase.
    /// </summary>
    public void BuyQuestionPopup(int type, int goodsNum, int price, PopupInformation info)
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/QuestionPopup"));
        PopupInformation Info = obj.GetComponent<PopupInformation>();
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(obj);
        }
        else
        {
            Global.loadedObjects.Add(obj);
        }
        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][15];

        // The type codes are 0 gems, 1 hint solutions and 2 stamina. Any other value leaves Yes
        // with no handler.
        if (type == 0)
        {
            EventDelegate.Add(Info.btn_Yes.onClick, delegate
            {
                BuyGem(goodsNum, info, Info.btn_Yes);
            });
        }
        else if (type == 1)
        {
            EventDelegate.Add(Info.btn_Yes.onClick, delegate
            {
                BuySolution(goodsNum, info, Info.btn_Yes);
            });
        }
        else if (type == 2)
        {
            EventDelegate.Add(Info.btn_Yes.onClick, delegate
            {
                BuyStamina(goodsNum, info, Info.btn_Yes);
            });
        }

        EventDelegate.Add(Info.btn_No.onClick, delegate
        {
            ExitButton(Info.btn_No.transform);
        });
    }

    /// <summary>
    /// Asks the player to leave a store review. Yes goes to ConnectReview; No records a decline
    /// with Data.ReviewCount and then closes.
    /// </summary>
    public void ReviewQuestionPopup()
    {
        GameObject Popup = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/ReviewPopup"));
        PopupInformation Info = Popup.GetComponent<PopupInformation>();
        Popup.transform.SetParent(UI_Camera);
        Popup.transform.localPosition = new Vector3(0f, 0f, 0f);
        Popup.transform.localScale = new Vector3(1f, 1f, 1f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(Popup);
        }
        else
        {
            Global.loadedObjects.Add(Popup);
        }
        Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        Popup.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        Popup.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][40];

        EventDelegate.Add(Info.btn_Yes.onClick, delegate
        {
            ConnectReview(Popup);
        });

        // Data.ReviewCount runs before the close because delegates on one button run in the order
        // added.
        EventDelegate.Add(Info.btn_No.onClick, delegate
        {
            Data.ReviewCount();
        });

        EventDelegate.Add(Info.btn_No.onClick, delegate
        {
            ExitButton(Info.btn_No.transform);
        });
    }

    /// <summary>
    /// Reward summary popup. The item rows come from the pending flags (bGem, bSolution, bStamina,
    /// bAd, bInfinity_*), not from the counts, and each flag used is reset. The counts only fill
    /// the "x N" labels, so a caller must set the flag and pass the amount together.
    /// </summary>
    public void GetPopup(int gem, int solution, int stamina, bool isBuy, bool isAlone)
    {
        if (Global.isSFX)
        {
            Global.SFX.PlayOneShot(SoundManager.audioResource[60]);
        }
        GameObject Popup = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/GetPopup"));
        PopupInformation Info = Popup.GetComponent<PopupInformation>();
        Popup.transform.SetParent(UI_Camera);
        Popup.transform.localPosition = new Vector3(0f, 0f, 0f);
        Popup.transform.localScale = new Vector3(1f, 1f, 1f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(Popup);
        }
        else
        {
            Global.loadedObjects.Add(Popup);
        }
        Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        Info.txt_Item_Descript.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.txt_Desript.bitmapFont = Global.Fonts[Global.Language - 1];

        Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        Info.txt_Desript.text = Global.Strings[0][16];
        // The generic description is hidden and the item panel used instead.
        Info.txt_Desript.gameObject.SetActive(false);
        Info.Item.SetActive(true);

        // Purchase mode: one shared description, and up to six rows (0 gem, 1 solution, 2 stamina,
        // 3 ad removal, 4 one-day infinity, 5 permanent infinity). The package flag turns on rows
        // 3 and 5 together.
        if (isBuy)
        {
            Info.txt_Item_Descript.text = Global.Strings[0][16];
            if (bGem)
            {
                Info.Items[0].transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x " + gem;
                Info.Items[0].SetActive(true);
                bGem = false;
            }
            if (bSolution)
            {
                Info.Items[1].transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x " + solution;
                Info.Items[1].SetActive(true);
                bSolution = false;
            }
            if (bStamina)
            {
                Info.Items[2].transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x " + stamina;
                Info.Items[2].SetActive(true);
                bStamina = false;
            }
            if (bAd)
            {
                Info.Items[3].SetActive(true);
                bAd = false;
            }
            if (bInfinity_One)
            {
                Info.Items[4].SetActive(true);
                bInfinity_One = false;
            }
            if (bInfinity_Perm)
            {
                Info.Items[5].SetActive(true);
                bInfinity_Perm = false;
            }
            if (bInfinity_Package)
            {
                Info.Items[3].SetActive(true);
                Info.Items[5].SetActive(true);
                bInfinity_Package = false;
            }
        }
        else
        {
            // Reward mode: each set flag overwrites the description, so when several are set the
            // last one checked (stamina) decides the text.
            if (bGem)
            {
                Info.txt_Item_Descript.text = Global.Strings[0][17];
                Info.Items[0].transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x " + gem;
                Info.Items[0].SetActive(true);
                bGem = false;
            }
            if (bSolution)
            {
                Info.txt_Item_Descript.text = Global.Strings[0][19];
                Info.Items[1].transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x " + solution;
                Info.Items[1].SetActive(true);
                bSolution = false;
            }
            if (bStamina)
            {
                Info.txt_Item_Descript.text = Global.Strings[0][18];
                Info.Items[2].transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x " + stamina;
                Info.Items[2].SetActive(true);
                bStamina = false;
            }
            // With isAlone false, a combined description replaces any single-item text set above.
            if (!isAlone)
            {
                Info.txt_Item_Descript.text = Global.Strings[0][36];
            }
        }
        // Enabling the grid makes NGUI lay out only the rows activated above.
        Info.ItemGrid.enabled = true;

        // Closing depends on the scene: GameScene hands the popup to GameEngine.Back, ADScene
        // closes the AD_BuyPopup owner, and all other scenes use ExitButton.
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            EventDelegate.Add(Info.btn_Yes.onClick, delegate
             {
                 GameObject.Find("GameEngine").GetComponent<GameEngine>().Back(Popup);
             });
        }
        else if (SceneManager.GetActiveScene().name == "ADScene")
        {
            EventDelegate.Add(Info.btn_Yes.onClick, delegate
            {
                GameObject.Find("AD_BuyPopup").GetComponent<AD_Popup>().Exit();
            });
        }
        else
        {
            EventDelegate.Add(Info.btn_Yes.onClick, delegate
            {
                ExitButton(Info.btn_Yes.transform);
            });
        }
    }

    /// <summary>
    /// Not-enough-gems dialog. Its Yes action depends on whether a shop popup is already open.
    /// </summary>
    public void GemInfficientPopup()
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/InfficientPopup"));
        PopupInformation Info = obj.GetComponent<PopupInformation>();
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(obj);
        }
        else
        {
            Global.loadedObjects.Add(obj);
        }
        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        obj.transform.FindChild("txt_Buy").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][20];
        obj.transform.FindChild("txt_Buy").GetComponent<UILabel>().text = Global.Strings[0][35];
        // Moves the buy label to y -180 because the gem image is hidden.
        obj.transform.FindChild("txt_Buy").transform.localPosition = new Vector3(0f, -180f, 0f);

        obj.transform.FindChild("img_gem").gameObject.SetActive(false);

        // Without a shop, Yes closes this dialog and opens the shop on the Gem page. With an
        // active shop, Yes closes this dialog and switches that shop to its gem tab. If a shop
        // exists but is inactive, this method adds no Yes handler.
        if (GameObject.Find("ShopPopup(Clone)") == null)
        {
            EventDelegate.Add(Info.btn_Yes.onClick, delegate
            {
                ExitButton(Info.btn_Yes.transform);
            });
            EventDelegate.Add(Info.btn_Yes.onClick, delegate
            {
                Shop((int)ShopPage.Gem);
            });
        }
        else
        {
            if (GameObject.Find("ShopPopup(Clone)").activeInHierarchy)
            {
                EventDelegate.Add(Info.btn_Yes.onClick, delegate
                {
                    ExitButton(Info.btn_Yes.transform);
                });
                EventDelegate.Add(Info.btn_Yes.onClick, delegate
                {
                    // The shop is found again when the button is pressed, using the "(Clone)" name
                    // Unity gives instantiated prefabs.
                    GemTab(GameObject.Find("ShopPopup(Clone)").GetComponent<PopupInformation>());
                });
            }
        }

        EventDelegate.Add(Info.btn_No.onClick, delegate
        {
            ExitButton(Info.btn_No.transform);
        });
    }

    /// <summary>
    /// Not-enough-hints dialog. Yes opens the shop on the Item page without closing this one, so
    /// the shop is pushed above it on the stack.
    /// </summary>
    public void HintInfficientPopup()
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/InfficientPopup"));
        PopupInformation Info = obj.GetComponent<PopupInformation>();
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(obj);
        }
        else
        {
            Global.loadedObjects.Add(obj);
        }
        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        obj.transform.FindChild("txt_Buy").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][22];
        obj.transform.FindChild("txt_Buy").GetComponent<UILabel>().text = Global.Strings[0][23];

        EventDelegate.Add(Info.btn_Yes.onClick, delegate
        {
            Shop((int)ShopPage.Item);
        });

        EventDelegate.Add(Info.btn_No.onClick, delegate
        {
            ExitButton(Info.btn_No.transform);
        });
    }

    /// <summary>
    /// Close handler for the Settings popup. Same fade-and-destroy as ExitButton, but it always
    /// pops Global.loadedObjects and takes the popup root explicitly instead of pressed.parent.
    /// </summary>
    public void SettingClose(GameObject parent, UIButton pressed)
    {
        pressed.GetComponent<ButtonSFX>().OnClick();
        pressed.GetComponent<UIButton>().enabled = false;
        Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);
        parent.GetComponent<TweenAlpha>().from = 1f;
        parent.GetComponent<TweenAlpha>().to = 0f;
        parent.GetComponent<TweenAlpha>().duration = 0.2f;
        parent.GetComponent<TweenAlpha>().ResetToBeginning();
        parent.GetComponent<TweenAlpha>().enabled = true;
        Destroy(parent, 0.2f);

    }

    /// <summary>
    /// Builds the Settings popup. It fills its labels, wires every sub-page button, and opens the
    /// options page at once when returning from credits or a story scene, or after a restart. The
    /// sub-pages are panels inside this popup (SettingMenu indices 1 profile, 2 options, 3 share, 4
    /// language, 5 story chapters, 6 country) that are pushed onto Global.loadedObjects when shown.
    /// </summary>
    public void Settings()
    {
        GameObject Popup = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/SettingPopup"));
        PopupInformation Info = Popup.GetComponent<PopupInformation>();
        Popup.transform.SetParent(UI_Camera);
        Popup.transform.localPosition = new Vector3(0f, 0f, 0f);
        Popup.transform.localScale = new Vector3(1f, 1f, 1f);
        // Always the global stack; Settings, SettingClose and the sub-page handlers all use
        // Global.loadedObjects.
        Global.loadedObjects.Add(Popup);

        // The like and share reward markers are shown only while each one-time reward is still
        // unclaimed.
        Info.LikeFacebook.SetActive(!Data.pData.CheckLiked());
        Info.ShareReward.SetActive(!Data.pData.CheckShared());

        // Labels map one-to-one to string table 6 from entry 1: label 0 gets entry 1, label 1 gets
        // entry 2, and so on.
        for (int i = 0; i < Info.SettingStrings.Length; i++)
        {
            Info.SettingStrings[i].text = Global.Strings[6][i + 1];
            Info.SettingStrings[i].bitmapFont = Global.Fonts[Global.Language - 1];
        }

        // Labels 0 to 3 get one on/off caption and 4 to 7 the other, one per toggle (BGM, SFX,
        // recording, push), and labels 10 and 11 share a third string. Every label gets the
        // current font, and labels 8, 9 and 12 to 17 get their text after the loop, so the array
        // needs at least 18 entries.
        for (int i = 0; i < Info.SettingStrings_2.Length; i++)
        {
            Info.SettingStrings_2[i].bitmapFont = Global.Fonts[Global.Language - 1];
            if (i < 4)
            {
                Info.SettingStrings_2[i].text = Global.Strings[0][1];
            }
            else if (i >= 4 && i < 8)
            {
                Info.SettingStrings_2[i].text = Global.Strings[0][2];
            }
            else if (i >= 10 && i < 12)
            {
                Info.SettingStrings_2[i].text = Global.Strings[0][27];
            }
        }

        Info.Setting_txt_Title.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.Setting_txt_Title.text = Global.Strings[0][41];
        // Label 8 is replaced again in Options according to the Google login state.
        Info.SettingStrings_2[8].text = Global.Strings[0][28];
        Info.SettingStrings_2[9].text = Global.Strings[0][29];
        Info.SettingStrings_2[12].text = Global.Strings[6][27];
        Info.SettingStrings_2[13].text = Global.Strings[6][30];
        Info.SettingStrings_2[14].text = Global.Strings[6][29];
        Info.SettingStrings_2[15].text = Global.Strings[6][28];
        Info.SettingStrings_2[16].text = Global.Strings[19][22];
        Info.SettingStrings_2[17].text = Global.Strings[19][23];

        EventDelegate.Add(Info.Setting_btn_Profile.onClick, delegate
        {
            Profile(Info);
        });

        EventDelegate.Add(Info.Setting_btn_Setting.onClick, delegate
        {
            Options(Info);
        });

        EventDelegate.Add(Info.Setting_btn_Contact.onClick, delegate
        {
            Contact();
        });

        EventDelegate.Add(Info.Setting_btn_Facebook.onClick, delegate
        {
            Facebook(Info);
        });

        EventDelegate.Add(Info.Setting_btn_EveryPlay.onClick, delegate
        {
            EveryPlay();
        });

        EventDelegate.Add(Info.Setting_btn_Share.onClick, delegate
        {
            Share(Info);
        });

        EventDelegate.Add(Info.Setting_btn_GooglePlay.onClick, delegate
        {
            GoogleAchivement();
        });

        EventDelegate.Add(Info.Setting_btn_Exit.onClick, delegate
        {
            SettingClose(Popup, Info.Setting_btn_Exit);
        });

        EventDelegate.Add(Info.Setting_btn_LoginFacebook.onClick, delegate
        {
            FacebookConnect();
        });

        EventDelegate.Add(Info.Setting_btn_ProfileBack.onClick, delegate
        {
            SettingBackButton(Info);
        });

        EventDelegate.Add(Info.Setting_btn_BGM.onClick, delegate
        {
            BGMOnOff(Info.Setting_btn_BGM.GetComponent<UISprite>(), Info.Setting_btn_BGM.GetComponent<UIButton>(), Info);
        });

        EventDelegate.Add(Info.Setting_btn_SFX.onClick, delegate
        {
            SFXOnOff(Info.Setting_btn_SFX.GetComponent<UISprite>(), Info.Setting_btn_SFX.GetComponent<UIButton>(), Info);
        });

        EventDelegate.Add(Info.Setting_btn_Record.onClick, delegate
        {
            VideoRecordingOnOff(Info.Setting_btn_Record.GetComponent<UISprite>(), Info.Setting_btn_Record.GetComponent<UIButton>(), Info);
        });

        EventDelegate.Add(Info.Setting_btn_Push.onClick, delegate
        {
            Push(Info.Setting_btn_Push.GetComponent<UISprite>(), Info.Setting_btn_Push.GetComponent<UIButton>(), Info);
        });

        EventDelegate.Add(Info.Setting_btn_Language.onClick, delegate
        {
            LanguagePopup(Info);
        });

        EventDelegate.Add(Info.Setting_btn_LanguageClose.onClick, delegate
        {
            LanguageClose(Info);
        });

        EventDelegate.Add(Info.Setting_btn_CountryClose.onClick, delegate
        {
            CountryClose(Info);
        });

        EventDelegate.Add(Info.Setting_btn_StoryClose.onClick, delegate
        {
            StoryClose(Info);
        });

        EventDelegate.Add(Info.Setting_btn_Quality_High.onClick, delegate
        {
            SetGraphicQuality(Info.Setting_btn_Quality_High.gameObject, Info);
        });

        EventDelegate.Add(Info.Setting_btn_Quality_Medium.onClick, delegate
        {
            SetGraphicQuality(Info.Setting_btn_Quality_Medium.gameObject, Info);
        });

        EventDelegate.Add(Info.Setting_btn_Quality_Low.onClick, delegate
        {
            SetGraphicQuality(Info.Setting_btn_Quality_Low.gameObject, Info);
        });

        EventDelegate.Add(Info.ChangeCountry.onClick, delegate
        {
            ChangeCountry(Info);
        });

        EventDelegate.Add(Info.Setting_btn_SetUserName.onClick, delegate
        {
            ChangeUserName(Info.UserName);
        });

        EventDelegate.Add(Info.UserName.onSubmit, delegate
        {
            SetUserName(Info);
        });

        EventDelegate.Add(Info.Setting_btn_Languages[0].onClick, delegate
        {
            SelectLanguage(Info.Setting_btn_Languages[0], Info, 0);
        });

        EventDelegate.Add(Info.Setting_btn_Languages[1].onClick, delegate
        {
            SelectLanguage(Info.Setting_btn_Languages[1], Info, 1);
        });


        EventDelegate.Add(Info.Setting_btn_Languages[2].onClick, delegate
        {
            SelectLanguage(Info.Setting_btn_Languages[2], Info, 2);
        });

        // On iPhone the Google sign-in and Google Play buttons are hidden and the restore button
        // is wired.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Info.Setting_btn_Google.gameObject.SetActive(false);
            Info.Setting_btn_GooglePlay.gameObject.SetActive(false);

            EventDelegate.Add(Info.Setting_btn_Restore.onClick, delegate
            {
                Restore(Info);
            });
        }
        else
        {
            // Elsewhere the restore button is disabled and every sprite state is set to the gray
            // button, so it looks inactive in all states.
            Info.Setting_btn_Restore.enabled = false;
            Info.Setting_btn_Restore.normalSprite = "Btn_Setting_4";
            Info.Setting_btn_Restore.disabledSprite = "Btn_Setting_4";
            Info.Setting_btn_Restore.hoverSprite = "Btn_Setting_4";
            Info.Setting_btn_Restore.pressedSprite = "Btn_Setting_4";

            Info.Setting_btn_Restore.GetComponent<UISprite>().spriteName = "Btn_Setting_4";
        }

        EventDelegate.Add(Info.Setting_btn_Google.onClick, delegate
        {
            GoogleLogin(Info.Setting_btn_Google, Info);
        });

        EventDelegate.Add(Info.Setting_btn_Credit.onClick, delegate
        {
            Credit();
        });

        EventDelegate.Add(Info.Setting_btn_Prologue.onClick, delegate
        {
            SelectStoryChapter(Info);
        });

        EventDelegate.Add(Info.Setting_btn_OptionBack.onClick, delegate
        {
            SettingBackButton(Info);
        });

        EventDelegate.Add(Info.Setting_btn_ShareBack.onClick, delegate
        {
            SettingBackButton(Info);
        });

        EventDelegate.Add(Info.Setting_btn_ShareFacebook.onClick, delegate
         {
             ShareToSocial(Info.Setting_btn_ShareFacebook.gameObject);
         });

        EventDelegate.Add(Info.Setting_btn_ShareTwitter.onClick, delegate
        {
            ShareToSocial(Info.Setting_btn_ShareTwitter.gameObject);
        });

        EventDelegate.Add(Info.Setting_btn_ShareInstagram.onClick, delegate
        {
            ShareToSocial(Info.Setting_btn_ShareInstagram.gameObject);
        });

        EventDelegate.Add(Info.Setting_btn_ShareEtc.onClick, delegate
        {
            ShareToSocial(Info.Setting_btn_ShareEtc.gameObject);
        });

        // Returning from the credits scene reopens the options page, where the credits button
        // lives.
        if (Global.bViewCredit)
        {
            Options(Info);
        }

        // Returning from the prologue or a story scene reopens options and then the chapter list
        // on top, so the stack order is options, then story chapters.
        if (Global.bViewPrologue || Global.bViewStory)
        {
            Options(Info);
            SelectStoryChapter(Info);
        }

        // After a language change or login restart, options is reopened once and the flag cleared
        // so later Settings calls open on the main page.
        if (bRestartPopup)
        {
            Options(Info);
            bRestartPopup = false;
        }
    }

    /// <summary>
    /// Marks the chosen language button as selected and disabled, resets the others, then applies
    /// the change. The disabled state stops a second tap on the current language.
    /// </summary>
    public void SelectLanguage(UIButton btn, PopupInformation info, int languageNum)
    {
        for (int i = 0; i < info.Setting_btn_Languages.Length; i++)
        {
            if (i == languageNum)
            {
                info.Setting_btn_Languages[i].GetComponent<UISprite>().spriteName = "Btn_Setting_2";
                info.Setting_btn_Languages[i].normalSprite = "Btn_Setting_2";
                info.Setting_btn_Languages[i].hoverSprite = "Btn_Setting_2";
                info.Setting_btn_Languages[i].pressedSprite = "Btn_Setting_2";
                info.Setting_btn_Languages[i].disabledSprite = "Btn_Setting_2";

                info.Setting_btn_Languages[i].enabled = false;
            }
            else
            {
                info.Setting_btn_Languages[i].GetComponent<UISprite>().spriteName = "Btn_Setting_4";
                info.Setting_btn_Languages[i].normalSprite = "Btn_Setting_4";
                info.Setting_btn_Languages[i].hoverSprite = "Btn_Setting_4";
                info.Setting_btn_Languages[i].pressedSprite = "Btn_Setting_4";
                info.Setting_btn_Languages[i].disabledSprite = "Btn_Setting_4";

                info.Setting_btn_Languages[i].enabled = true;
            }
        }

        // Runs as a coroutine because applying waits for the fade before reloading the scene.
        StartCoroutine(ApplyLanguage(languageNum));
    }

    /// <summary>
    /// Stores the language as 1-based (button 0 gives Language 1), reloads the strings, fades to
    /// black over 0.5 seconds, then reloads the current scene with bRestartPopup set so Start
    /// reopens Settings on the options page.
    /// </summary>
    public IEnumerator ApplyLanguage(int languageNum)
    {
        Global.Language = languageNum + 1;
        Data.LanguageChanged();
        Global.LoadStrings();

        TweenAlpha.Begin(fade.gameObject, 0.5F, 1F);

        yield return new WaitForSeconds(0.5f);

        bRestartPopup = true;
        // The scene reload destroys every popup, so the global stack is emptied to match.
        Global.loadedObjects.Clear();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Called from Start; see bRestartPopup.
    /// </summary>
    void RestartSettingPopup()
    {
        if (bRestartPopup)
        {
            Settings();

        }
    }

    /// <summary>
    /// Opens the language panel inside Settings with the current language highlighted and disabled.
    /// Global.Language - 1 converts the 1-based setting to the button index.
    /// </summary>
    public void LanguagePopup(PopupInformation info)
    {
        for (int i = 0; i < info.Setting_btn_Languages.Length; i++)
        {
            if (i == Global.Language - 1)
            {
                info.Setting_btn_Languages[i].GetComponent<UISprite>().spriteName = "Btn_Setting_2";
                info.Setting_btn_Languages[i].normalSprite = "Btn_Setting_2";
                info.Setting_btn_Languages[i].hoverSprite = "Btn_Setting_2";
                info.Setting_btn_Languages[i].pressedSprite = "Btn_Setting_2";
                info.Setting_btn_Languages[i].disabledSprite = "Btn_Setting_2";

                info.Setting_btn_Languages[i].enabled = false;
            }
            else
            {
                info.Setting_btn_Languages[i].GetComponent<UISprite>().spriteName = "Btn_Setting_4";
                info.Setting_btn_Languages[i].normalSprite = "Btn_Setting_4";
                info.Setting_btn_Languages[i].hoverSprite = "Btn_Setting_4";
                info.Setting_btn_Languages[i].pressedSprite = "Btn_Setting_4";
                info.Setting_btn_Languages[i].disabledSprite = "Btn_Setting_4";

                info.Setting_btn_Languages[i].enabled = true;
            }
        }
        // The close button is re-enabled here because LanguageClose disables it to block double
        // taps.
        info.Setting_btn_LanguageClose.enabled = true;
        // Pushed so a back action pops this panel before the Settings popup itself.
        Global.loadedObjects.Add(info.SettingMenu[4]);
        info.SettingMenu[4].SetActive(true);
        info.SettingMenu[4].GetComponent<TweenAlpha>().from = 0f;
        info.SettingMenu[4].GetComponent<TweenAlpha>().to = 1f;
        info.SettingMenu[4].GetComponent<TweenAlpha>().duration = 0.2f;
        info.SettingMenu[4].GetComponent<TweenAlpha>().ResetToBeginning();
        info.SettingMenu[4].GetComponent<TweenAlpha>().enabled = true;
    }

    /// <summary>
    /// Fades the language panel out, deactivates it after 0.2 seconds through FadePopup and pops
    /// the top stack entry, assumed to be this panel. The panel is deactivated, not destroyed,
    /// because it belongs to the Settings prefab.
    /// </summary>
    public void LanguageClose(PopupInformation info)
    {
        if (Global.isSFX)
        {
            Global.SFX.PlayOneShot(SoundManager.audioResource[46]);
        }
        info.Setting_btn_LanguageClose.enabled = false;
        info.SettingMenu[4].GetComponent<TweenAlpha>().from = 1f;
        info.SettingMenu[4].GetComponent<TweenAlpha>().to = 0f;
        info.SettingMenu[4].GetComponent<TweenAlpha>().duration = 0.2f;
        info.SettingMenu[4].GetComponent<TweenAlpha>().ResetToBeginning();
        info.SettingMenu[4].GetComponent<TweenAlpha>().enabled = true;

        StartCoroutine(FadePopup(0.2f, info.SettingMenu[4]));
        Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);
    }

    /// <summary>
    /// Shows the story-chapter panel over the options page and pushes it. StoryScene checks for a
    /// top entry named StoryChapters to know the player came from this list.
    /// </summary>
    public void SelectStoryChapter(PopupInformation info)
    {
        info.Setting_btn_StoryClose.enabled = true;
        Global.loadedObjects.Add(info.SettingMenu[5]);
        info.SettingMenu[5].SetActive(true);
        info.SettingMenu[5].GetComponent<TweenAlpha>().from = 0f;
        info.SettingMenu[5].GetComponent<TweenAlpha>().to = 1f;
        info.SettingMenu[5].GetComponent<TweenAlpha>().duration = 0.2f;
        info.SettingMenu[5].GetComponent<TweenAlpha>().ResetToBeginning();
        info.SettingMenu[5].GetComponent<TweenAlpha>().enabled = true;
    }

    /// <summary>
    /// Mirror of LanguageClose for the story-chapter panel.
    /// </summary>
    public void StoryClose(PopupInformation info)
    {
        if (Global.isSFX)
        {
            Global.SFX.PlayOneShot(SoundManager.audioResource[46]);
        }
        info.Setting_btn_StoryClose.enabled = false;
        info.SettingMenu[5].GetComponent<TweenAlpha>().from = 1f;
        info.SettingMenu[5].GetComponent<TweenAlpha>().to = 0f;
        info.SettingMenu[5].GetComponent<TweenAlpha>().duration = 0.2f;
        info.SettingMenu[5].GetComponent<TweenAlpha>().ResetToBeginning();
        info.SettingMenu[5].GetComponent<TweenAlpha>().enabled = true;

        StartCoroutine(FadePopup(0.2f, info.SettingMenu[5]));
        Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);
    }

    /// <summary>
    /// Shared back handler for the profile, options and share pages. It fades and deactivates
    /// whatever panel is on top of Global.loadedObjects and pops it. The click sound and the
    /// disable always use the options back button, whichever back button was pressed.
    /// </summary>
    public void SettingBackButton(PopupInformation info)
    {
        info.Setting_btn_OptionBack.GetComponent<ButtonSFX>().OnClick();
        info.Setting_btn_OptionBack.enabled = false;
        Global.loadedObjects[Global.loadedObjects.Count - 1].GetComponent<TweenAlpha>().from = 1f;
        Global.loadedObjects[Global.loadedObjects.Count - 1].GetComponent<TweenAlpha>().to = 0f;
        Global.loadedObjects[Global.loadedObjects.Count - 1].GetComponent<TweenAlpha>().duration = 0.2f;
        Global.loadedObjects[Global.loadedObjects.Count - 1].GetComponent<TweenAlpha>().ResetToBeginning();
        Global.loadedObjects[Global.loadedObjects.Count - 1].GetComponent<TweenAlpha>().enabled = true;

        // The top entry is captured as the coroutine argument before RemoveAt, so the right panel
        // is deactivated after the fade.
        StartCoroutine(FadePopup(0.2f, Global.loadedObjects[Global.loadedObjects.Count - 1]));
        Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);
    }

    /// <summary>
    /// Deactivates a panel after the given delay, once its fade-out is done; used for sub-panels
    /// that are reused rather than destroyed.
    /// </summary>
    IEnumerator FadePopup(float time, GameObject parent)
    {
        yield return new WaitForSeconds(time);
        parent.SetActive(false);
    }

    /// <summary>
    /// Focuses the name input so the on-screen keyboard opens.
    /// </summary>
    public void ChangeUserName(UIInput input)
    {
        input.isSelected = true;
    }

    /// <summary>
    /// Submit handler for the name input. A non-empty name updates the label, the user data and the
    /// database record; an empty one shows the name-length notice and changes nothing.
    /// </summary>
    public void SetUserName(PopupInformation info)
    {
        if (info.UserName.value.Length > 0)
        {
            info.Setting_txt_ProfileID.text = info.UserName.value;
            Global.userData.username = info.UserName.value;

            // The record is keyed by the player's UUID as a string.
            Singleton<DBHelper>.Instance.UpdateUser(Global.userData, Data.pData.GetUUID().ToString());

            // In GameScene the name is asked for before publishing a map, so after saving the top
            // popup is closed through GameEngine.Back and the map is published.
            if (SceneManager.GetActiveScene().name == "GameScene")
            {
                GameEngine.engine.Back(GameEngine.loadedObjects[GameEngine.loadedObjects.Count - 1]);
                GameEngine.engine.PublishMap();
            }
        }
        else
        {
            NoticeNameLength();
        }
    }

    /// <summary>
    /// Shows the country panel and pushes it onto the global stack, like the other Settings
    /// sub-panels.
    /// </summary>
    public void ChangeCountry(PopupInformation info)
    {
        info.Setting_btn_CountryClose.enabled = true;
        Global.loadedObjects.Add(info.SettingMenu[6]);
        info.SettingMenu[6].SetActive(true);
        info.SettingMenu[6].GetComponent<TweenAlpha>().from = 0f;
        info.SettingMenu[6].GetComponent<TweenAlpha>().to = 1f;
        info.SettingMenu[6].GetComponent<TweenAlpha>().duration = 0.2f;
        info.SettingMenu[6].GetComponent<TweenAlpha>().ResetToBeginning();
        info.SettingMenu[6].GetComponent<TweenAlpha>().enabled = true;
    }

    /// <summary>
    /// Mirror of LanguageClose for the country panel.
    /// </summary>
    public void CountryClose(PopupInformation info)
    {
        if (Global.isSFX)
        {
            Global.SFX.PlayOneShot(SoundManager.audioResource[46]);
        }
        info.Setting_btn_CountryClose.enabled = false;
        info.SettingMenu[6].GetComponent<TweenAlpha>().from = 1f;
        info.SettingMenu[6].GetComponent<TweenAlpha>().to = 0f;
        info.SettingMenu[6].GetComponent<TweenAlpha>().duration = 0.2f;
        info.SettingMenu[6].GetComponent<TweenAlpha>().ResetToBeginning();
        info.SettingMenu[6].GetComponent<TweenAlpha>().enabled = true;

        StartCoroutine(FadePopup(0.2f, info.SettingMenu[6]));
        Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);
    }

    /// <summary>
    /// Opens the profile page and fills its statistics. Global.GetCreateMaps is called first so
    /// Global.createMaps can be shown further down.
    /// </summary>
    public void Profile(PopupInformation info)
    {
        Global.GetCreateMaps();

        info.Setting_txt_ProfileID.bitmapFont = Global.Fonts[Global.Language - 1];
        info.totalCustomMapStars.bitmapFont = Global.Fonts[Global.Language - 1];
        info.totalCreateMaps.bitmapFont = Global.Fonts[Global.Language - 1];

        info.Setting_txt_ProfileID.text = Global.userData.username;
        info.CountryFlag.spriteName = Global.userData.country;

        info.Setting_btn_ProfileBack.enabled = true;
        // Only one of the profile, options and share pages is active at a time; showing one hides
        // the other two.
        Global.loadedObjects.Add(info.SettingMenu[1]);
        info.SettingMenu[1].SetActive(true);
        info.SettingMenu[2].SetActive(false);
        info.SettingMenu[3].SetActive(false);
        info.SettingMenu[1].GetComponent<TweenAlpha>().from = 0f;
        info.SettingMenu[1].GetComponent<TweenAlpha>().to = 1f;
        info.SettingMenu[1].GetComponent<TweenAlpha>().duration = 0.2f;
        info.SettingMenu[1].GetComponent<TweenAlpha>().ResetToBeginning();
        info.SettingMenu[1].GetComponent<TweenAlpha>().enabled = true;

        info.totalRetry.text = Data.pData.playData["TotalRetries"].ToString();
        info.totalGetStars.text = Data.pData.playData["StarsCollected"].ToString();
        // Total play time is stored in seconds. For example 3725 seconds gives Hours 1, Minutes 2,
        // Seconds 5 and shows "01h:02m:05s".
        TimeSpan timespan = TimeSpan.FromSeconds(Data.pData.playData["TotalPlayed"]);
        info.totalPlayTime.text = string.Format("{0:D2}h:{1:D2}m:{2:D2}s", timespan.Hours, timespan.Minutes, timespan.Seconds);
        info.totalClearStage.text = Data.pData.playData["TotalStagesCleared"].ToString();
        info.totalCreateMaps.text = Global.createMaps.ToString();
        info.totalCustomMapStars.text = Global.userData.star.ToString();
    }

    /// <summary>
    /// Opens the options page and syncs every control on it with the current global settings: user
    /// info, language, Google login, BGM, SFX, recording, push and graphics quality.
    /// </summary>
    public void Options(PopupInformation info)
    {
        info.Setting_txt_UserInformation.bitmapFont = Global.Fonts[Global.Language - 1];
        info.Setting_txt_Version.bitmapFont = Global.Fonts[Global.Language - 1];

        // The version string from the player settings is appended to a localized prefix.
        info.Setting_txt_Version.text = Global.Strings[0][53] + Application.version;

        // When logged in to Google Play Games, the display name comes from the active social
        // platform cast to PlayGamesPlatform, followed by the UUID; otherwise only the UUID is
        // shown.
        if (Global.pTP_GPS.isLogin)
        {
            info.Setting_txt_UserInformation.text = Global.Strings[0][43] + ((GooglePlayGames.PlayGamesPlatform)UnityEngine.Social.Active).GetUserDisplayName() + "      " + Global.Strings[0][44] + Data.pData.GetUUID();
        }
        else
        {
            info.Setting_txt_UserInformation.text = Global.Strings[0][44] + Data.pData.GetUUID().ToString();
        }

        SetLanguageFlag(info);
        info.Setting_btn_OptionBack.enabled = true;
        info.RestoreButton.SetActive(true);
        info.Restored.SetActive(false);
        info.RestoreButton.transform.FindChild("txt_On").gameObject.SetActive(true);
        // Pushed so SettingBackButton can fade and pop it.
        Global.loadedObjects.Add(info.SettingMenu[2]);
        info.SettingMenu[1].SetActive(false);
        info.SettingMenu[2].SetActive(true);
        info.SettingMenu[3].SetActive(false);
        info.SettingMenu[2].GetComponent<TweenAlpha>().from = 0f;
        info.SettingMenu[2].GetComponent<TweenAlpha>().to = 1f;
        info.SettingMenu[2].GetComponent<TweenAlpha>().duration = 0.2f;
        info.SettingMenu[2].GetComponent<TweenAlpha>().ResetToBeginning();
        info.SettingMenu[2].GetComponent<TweenAlpha>().enabled = true;

        // Language names are literal, not localized, and only the first three languages have an
        // entry; any other value leaves the label as it was.
        switch (Global.Language - 1)
        {
            case 0:
                info.Setting_txt_Language.text = "한국어";
                break;
            case 1:
                info.Setting_txt_Language.text = "English";
                break;
            case 2:
                info.Setting_txt_Language.text = "français";
                break;
        }

        // When already logged in, the Google button is disabled and grayed and label 8 shows the
        // logged-in caption; otherwise the button is enabled with the normal sprite.
        if (Global.pTP_GPS.isLogin)
        {
            info.Setting_btn_Google.enabled = false;
            info.Setting_btn_Google.GetComponent<UISprite>().spriteName = "Btn_Setting_4";
            info.Setting_btn_Google.normalSprite = "Btn_Setting_4";
            info.Setting_btn_Google.hoverSprite = "Btn_Setting_4";
            info.Setting_btn_Google.pressedSprite = "Btn_Setting_4";
            info.Setting_btn_Google.disabledSprite = "Btn_Setting_4";
            info.SettingStrings_2[8].text = Global.Strings[0][29];
        }
        else
        {
            info.Setting_btn_Google.enabled = true;
            info.Setting_btn_Google.GetComponent<UISprite>().spriteName = "Btn_Setting_2";
            info.Setting_btn_Google.normalSprite = "Btn_Setting_2";
            info.Setting_btn_Google.hoverSprite = "Btn_Setting_2";
            info.Setting_btn_Google.pressedSprite = "Btn_Setting_2";
            info.Setting_btn_Google.disabledSprite = "Btn_Setting_2";
            info.SettingStrings_2[8].text = Global.Strings[0][28];
        }

        // Each toggle pairs its "on" label (indices 0 to 3) with an "off" label four places later
        // (4 to 7). The label for the current state is drawn at full alpha and the other at half
        // alpha.
        if (Global.isBGM)
        {
            info.BGMButton.GetComponent<UISprite>().spriteName = "Btn_Setting_On";
            info.BGMButton.normalSprite = "Btn_Setting_On";
            info.BGMButton.hoverSprite = "Btn_Setting_On";
            info.BGMButton.pressedSprite = "Btn_Setting_On";
            info.BGMButton.disabledSprite = "Btn_Setting_On";

            info.SettingStrings_2[0].color = new Color(1f, 1f, 1f, 1f);
            info.SettingStrings_2[4].color = new Color(1f, 1f, 1f, 0.5f);
        }
        else
        {
            info.BGMButton.GetComponent<UISprite>().spriteName = "Btn_Setting_Off";
            info.BGMButton.normalSprite = "Btn_Setting_Off";
            info.BGMButton.hoverSprite = "Btn_Setting_Off";
            info.BGMButton.pressedSprite = "Btn_Setting_Off";
            info.BGMButton.disabledSprite = "Btn_Setting_Off";

            info.SettingStrings_2[0].color = new Color(1f, 1f, 1f, 0.5f);
            info.SettingStrings_2[4].color = new Color(1f, 1f, 1f, 1f);
        }

        if (Global.isSFX)
        {
            info.SFXButton.GetComponent<UISprite>().spriteName = "Btn_Setting_On";
            info.SFXButton.normalSprite = "Btn_Setting_On";
            info.SFXButton.hoverSprite = "Btn_Setting_On";
            info.SFXButton.pressedSprite = "Btn_Setting_On";
            info.SFXButton.disabledSprite = "Btn_Setting_On";

            info.SettingStrings_2[1].color = new Color(1f, 1f, 1f, 1.0f);
            info.SettingStrings_2[5].color = new Color(1f, 1f, 1f, 0.5f);
        }
        else
        {
            info.SFXButton.GetComponent<UISprite>().spriteName = "Btn_Setting_Off";
            info.SFXButton.normalSprite = "Btn_Setting_Off";
            info.SFXButton.hoverSprite = "Btn_Setting_Off";
            info.SFXButton.pressedSprite = "Btn_Setting_Off";
            info.SFXButton.disabledSprite = "Btn_Setting_Off";

            info.SettingStrings_2[1].color = new Color(1f, 1f, 1f, 0.5f);
            info.SettingStrings_2[5].color = new Color(1f, 1f, 1f, 1f);
        }

        if (Global.isRecording)
        {
            info.RecordingButton.GetComponent<UISprite>().spriteName = "Btn_Setting_On";
            info.RecordingButton.normalSprite = "Btn_Setting_On";
            info.RecordingButton.hoverSprite = "Btn_Setting_On";
            info.RecordingButton.pressedSprite = "Btn_Setting_On";
            info.RecordingButton.disabledSprite = "Btn_Setting_On";

            info.SettingStrings_2[2].color = new Color(1f, 1f, 1f, 1.0f);
            info.SettingStrings_2[6].color = new Color(1f, 1f, 1f, 0.5f);
        }
        else
        {
            info.RecordingButton.GetComponent<UISprite>().spriteName = "Btn_Setting_Off";
            info.RecordingButton.normalSprite = "Btn_Setting_Off";
            info.RecordingButton.hoverSprite = "Btn_Setting_Off";
            info.RecordingButton.pressedSprite = "Btn_Setting_Off";
            info.RecordingButton.disabledSprite = "Btn_Setting_Off";

            info.SettingStrings_2[2].color = new Color(1f, 1f, 1f, 0.5f);
            info.SettingStrings_2[6].color = new Color(1f, 1f, 1f, 1f);
        }

        if (Data.bNotify)
        {
            info.Setting_btn_Push.GetComponent<UISprite>().spriteName = "Btn_Setting_On";
            info.Setting_btn_Push.normalSprite = "Btn_Setting_On";
            info.Setting_btn_Push.hoverSprite = "Btn_Setting_On";
            info.Setting_btn_Push.pressedSprite = "Btn_Setting_On";
            info.Setting_btn_Push.disabledSprite = "Btn_Setting_On";

            info.SettingStrings_2[3].color = new Color(1f, 1f, 1f, 1f);
            info.SettingStrings_2[7].color = new Color(1f, 1f, 1f, 0.5f);
        }
        else
        {
            info.Setting_btn_Push.GetComponent<UISprite>().spriteName = "Btn_Setting_Off";
            info.Setting_btn_Push.normalSprite = "Btn_Setting_Off";
            info.Setting_btn_Push.hoverSprite = "Btn_Setting_Off";
            info.Setting_btn_Push.pressedSprite = "Btn_Setting_Off";
            info.Setting_btn_Push.disabledSprite = "Btn_Setting_Off";

            info.SettingStrings_2[3].color = new Color(1f, 1f, 1f, 0.5f);
            info.SettingStrings_2[7].color = new Color(1f, 1f, 1f, 1f);
        }

        // All three quality buttons are reset to "off" and their labels (13 low, 14 medium, 15
        // high) dimmed, then the switch lights only the current mode. A value matching no case
        // leaves all three off.
        info.Setting_btn_Quality_High.GetComponent<UISprite>().spriteName = "Btn_option_medium_round_off";
        info.Setting_btn_Quality_High.normalSprite = "Btn_option_medium_round_off";
        info.Setting_btn_Quality_High.hoverSprite = "Btn_option_medium_round_off";
        info.Setting_btn_Quality_High.pressedSprite = "Btn_option_medium_round_off";
        info.Setting_btn_Quality_High.disabledSprite = "Btn_option_medium_round_off";

        info.Setting_btn_Quality_Medium.GetComponent<UISprite>().spriteName = "Btn_option_medium_rect_off";
        info.Setting_btn_Quality_Medium.normalSprite = "Btn_option_medium_rect_off";
        info.Setting_btn_Quality_Medium.hoverSprite = "Btn_option_medium_rect_off";
        info.Setting_btn_Quality_Medium.pressedSprite = "Btn_option_medium_rect_off";
        info.Setting_btn_Quality_Medium.disabledSprite = "Btn_option_medium_rect_off";

        info.Setting_btn_Quality_Low.GetComponent<UISprite>().spriteName = "Btn_option_medium_round_off";
        info.Setting_btn_Quality_Low.normalSprite = "Btn_option_medium_round_off";
        info.Setting_btn_Quality_Low.hoverSprite = "Btn_option_medium_round_off";
        info.Setting_btn_Quality_Low.pressedSprite = "Btn_option_medium_round_off";
        info.Setting_btn_Quality_Low.disabledSprite = "Btn_option_medium_round_off";

        info.SettingStrings_2[13].color = new Color(1f, 1f, 1f, 0.5f);
        info.SettingStrings_2[14].color = new Color(1f, 1f, 1f, 0.5f);
        info.SettingStrings_2[15].color = new Color(1f, 1f, 1f, 0.5f);

        switch (Global.bResolutionMode)
        {
            case (int)Global.ResolutionMode.Medium:
                info.Setting_btn_Quality_Medium.GetComponent<UISprite>().spriteName = "Btn_option_medium_rect_on";
                info.Setting_btn_Quality_Medium.normalSprite = "Btn_option_medium_rect_on";
                info.Setting_btn_Quality_Medium.hoverSprite = "Btn_option_medium_rect_on";
                info.Setting_btn_Quality_Medium.pressedSprite = "Btn_option_medium_rect_on";
                info.Setting_btn_Quality_Medium.disabledSprite = "Btn_option_medium_rect_on";

                info.SettingStrings_2[14].color = new Color(1f, 1f, 1f, 1f);
                break;
            case (int)Global.ResolutionMode.High:
                info.Setting_btn_Quality_High.GetComponent<UISprite>().spriteName = "Btn_option_medium_round_on";
                info.Setting_btn_Quality_High.normalSprite = "Btn_option_medium_round_on";
                info.Setting_btn_Quality_High.hoverSprite = "Btn_option_medium_round_on";
                info.Setting_btn_Quality_High.pressedSprite = "Btn_option_medium_round_on";
                info.Setting_btn_Quality_High.disabledSprite = "Btn_option_medium_round_on";

                info.SettingStrings_2[15].color = new Color(1f, 1f, 1f, 1f);
                break;
            case (int)Global.ResolutionMode.Low:
                info.Setting_btn_Quality_Low.GetComponent<UISprite>().spriteName = "Btn_option_medium_round_on";
                info.Setting_btn_Quality_Low.normalSprite = "Btn_option_medium_round_on";
                info.Setting_btn_Quality_Low.hoverSprite = "Btn_option_medium_round_on";
                info.Setting_btn_Quality_Low.pressedSprite = "Btn_option_medium_round_on";
                info.Setting_btn_Quality_Low.disabledSprite = "Btn_option_medium_round_on";

                info.SettingStrings_2[13].color = new Color(1f, 1f, 1f, 1f);
                break;
        }
    }

    /// <summary>
    /// Picks the flag sprite for the 1-based language index; values outside 1 to 4 leave the flag
    /// unchanged.
    /// </summary>
    public void SetLanguageFlag(PopupInformation info)
    {
        switch (Global.Language)
        {
            case 1:
                info.LanguageCountryFlag.spriteName = "kr";
                break;
            case 2:
                info.LanguageCountryFlag.spriteName = "Ico_English";
                break;
            case 3:
                info.LanguageCountryFlag.spriteName = "fr";
                break;
            case 4:
                info.LanguageCountryFlag.spriteName = "jp";
                break;
            default:
                break;

        }
    }

    /// <summary>
    /// Quality button handler. It clears all three buttons, lights the one whose GameObject name
    /// matches, stores the mode in Global.bResolutionMode and PlayerPrefs under "Resolution", then
    /// applies a Unity quality level.
    /// </summary>
    public void SetGraphicQuality(GameObject pressed, PopupInformation info)
    {
        info.Setting_btn_Quality_High.GetComponent<UISprite>().spriteName = "Btn_option_medium_round_off";
        info.Setting_btn_Quality_High.normalSprite = "Btn_option_medium_round_off";
        info.Setting_btn_Quality_High.hoverSprite = "Btn_option_medium_round_off";
        info.Setting_btn_Quality_High.pressedSprite = "Btn_option_medium_round_off";
        info.Setting_btn_Quality_High.disabledSprite = "Btn_option_medium_round_off";

        info.Setting_btn_Quality_Medium.GetComponent<UISprite>().spriteName = "Btn_option_medium_rect_off";
        info.Setting_btn_Quality_Medium.normalSprite = "Btn_option_medium_rect_off";
        info.Setting_btn_Quality_Medium.hoverSprite = "Btn_option_medium_rect_off";
        info.Setting_btn_Quality_Medium.pressedSprite = "Btn_option_medium_rect_off";
        info.Setting_btn_Quality_Medium.disabledSprite = "Btn_option_medium_rect_off";

        info.Setting_btn_Quality_Low.GetComponent<UISprite>().spriteName = "Btn_option_medium_round_off";
        info.Setting_btn_Quality_Low.normalSprite = "Btn_option_medium_round_off";
        info.Setting_btn_Quality_Low.hoverSprite = "Btn_option_medium_round_off";
        info.Setting_btn_Quality_Low.pressedSprite = "Btn_option_medium_round_off";
        info.Setting_btn_Quality_Low.disabledSprite = "Btn_option_medium_round_off";

        info.SettingStrings_2[13].color = new Color(1f, 1f, 1f, 0.5f);
        info.SettingStrings_2[14].color = new Color(1f, 1f, 1f, 0.5f);
        info.SettingStrings_2[15].color = new Color(1f, 1f, 1f, 0.5f);

        // Matches the exact button object names. An unknown name leaves all buttons off and
        // bResolutionMode unchanged, and that value is still saved and applied below.
        switch (pressed.name)
        {
            case "Resolution_Low":
                info.Setting_btn_Quality_Low.GetComponent<UISprite>().spriteName = "Btn_option_medium_round_on";
                info.Setting_btn_Quality_Low.normalSprite = "Btn_option_medium_round_on";
                info.Setting_btn_Quality_Low.hoverSprite = "Btn_option_medium_round_on";
                info.Setting_btn_Quality_Low.pressedSprite = "Btn_option_medium_round_on";
                info.Setting_btn_Quality_Low.disabledSprite = "Btn_option_medium_round_on";

                info.SettingStrings_2[13].color = new Color(1f, 1f, 1f, 1f);

                Global.bResolutionMode = (int)Global.ResolutionMode.Low;
                break;
            case "Resolution_Medium":
                info.Setting_btn_Quality_Medium.GetComponent<UISprite>().spriteName = "Btn_option_medium_rect_on";
                info.Setting_btn_Quality_Medium.normalSprite = "Btn_option_medium_rect_on";
                info.Setting_btn_Quality_Medium.hoverSprite = "Btn_option_medium_rect_on";
                info.Setting_btn_Quality_Medium.pressedSprite = "Btn_option_medium_rect_on";
                info.Setting_btn_Quality_Medium.disabledSprite = "Btn_option_medium_rect_on";

                info.SettingStrings_2[14].color = new Color(1f, 1f, 1f, 1f);

                Global.bResolutionMode = (int)Global.ResolutionMode.Medium;
                break;
            case "Resolution_High":
                info.Setting_btn_Quality_High.GetComponent<UISprite>().spriteName = "Btn_option_medium_round_on";
                info.Setting_btn_Quality_High.normalSprite = "Btn_option_medium_round_on";
                info.Setting_btn_Quality_High.hoverSprite = "Btn_option_medium_round_on";
                info.Setting_btn_Quality_High.pressedSprite = "Btn_option_medium_round_on";
                info.Setting_btn_Quality_High.disabledSprite = "Btn_option_medium_round_on";

                info.SettingStrings_2[15].color = new Color(1f, 1f, 1f, 1f);

                Global.bResolutionMode = (int)Global.ResolutionMode.High;
                break;
        }
        // Data.ChangeResolution runs after the mode is updated so it sees the new value.
        Data.ChangeResolution();
        PlayerPrefs.SetInt("Resolution", Global.bResolutionMode);
        // Low maps to quality level 0; every other mode uses its enum value as the level index
        // directly.
        if (Global.bResolutionMode == (int)Global.ResolutionMode.Low)
        {
            QualitySettings.SetQualityLevel(0);
        }
        else
        {
            QualitySettings.SetQualityLevel(Global.bResolutionMode);
        }
    }

    /// <summary>
    /// Shows the share page and hides the profile and options pages, then pushes it onto the global
    /// stack.
    /// </summary>
    public void Share(PopupInformation info)
    {
        info.Setting_btn_ShareBack.enabled = true;
        Global.loadedObjects.Add(info.SettingMenu[3]);
        info.SettingMenu[1].SetActive(false);
        info.SettingMenu[2].SetActive(false);
        info.SettingMenu[3].SetActive(true);
        info.SettingMenu[3].GetComponent<TweenAlpha>().from = 0f;
        info.SettingMenu[3].GetComponent<TweenAlpha>().to = 1f;
        info.SettingMenu[3].GetComponent<TweenAlpha>().duration = 0.2f;
        info.SettingMenu[3].GetComponent<TweenAlpha>().ResetToBeginning();
        info.SettingMenu[3].GetComponent<TweenAlpha>().enabled = true;
    }

    /// <summary>
    /// Shares the game through the service named by the pressed button and, on the player's first
    /// share, schedules the one-time reward. Any other button name shares nothing, and the reward
    /// is still scheduled if not yet claimed.
    /// </summary>
    public void ShareToSocial(GameObject pressed)
    {
        // The branch below reads Global.bConnectNetwork right after this call.
        checkNetwork.CheckNetwork();
        if (Global.bConnectNetwork)
        {
            Texture2D shareTexture = Resources.Load<Texture2D>("ShareImages/Img_ShareImage");

            switch (pressed.gameObject.name)
            {
                case "btn_ShareFacebook":
                    SPShareUtility.FacebookShare(Global.Strings[8][1]);
                    break;
                case "btn_ShareTwitter":
                    SPShareUtility.TwitterShare(Global.Strings[8][1]);
                    break;
                case "btn_ShareInstagram":
                    Singleton<SPInstagram>.Instance.Share(null, Global.Strings[8][1]);
                    break;
                case "btn_ShareEtc":
                    SPShareUtility.ShareMedia("Share Stellar Fox!", Global.Strings[8][1]);
                    break;
            }

            // Checked before each coroutine start; see ShareReward for the grant.
            if (!Data.pData.CheckShared())
            {
                StartCoroutine(ShareReward());
            }
        }
        else
        {
            DisconnectNetwork();
        }
    }

    /// <summary>
    /// Grants the one-time share reward two seconds after the share starts: 30 gems, the shared
    /// mark and a save, then a gem reward popup. It also hides the reward marker in Settings if
    /// that popup is open.
    /// </summary>
    IEnumerator ShareReward()
    {
        yield return new WaitForSeconds(2);

        Data.pData.AddCash(30);
        Data.pData.ShareGame();
        Player_IO.Save();

        // The flag must be set before GetPopup so the gem row appears; GetPopup clears it.
        bGem = true;
        GetPopup(30, 0, 0, false, true);
        // Looked up by the instantiated prefab's "(Clone)" name because the share may have come
        // from the out-of-stamina dialog, where no Settings popup exists.
        GameObject settingPopup = GameObject.Find("SettingPopup(Clone)");
        if (settingPopup != null)
        {
            settingPopup.GetComponent<PopupInformation>().ShareReward.SetActive(false);
        }
    }

    /// <summary>
    /// Opens a mailto link with a localized subject and a body that adds the device model, OS and
    /// player UUID for support.
    /// </summary>
    public void Contact()
    {
        string email = "support@mail.example";
        string subject = EscapeURL(Global.Strings[0][111]);
        string body = EscapeURL(Global.Strings[0][112] + "\n\n\n\n________Device Model : " + SystemInfo.deviceModel + "\n\nDevice OS : " + SystemInfo.operatingSystem + "\n\nUserID : " + Data.pData.GetUUID() + "\n\n________");
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    private string EscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    /// <summary>
    /// Opens the game's Facebook page, in the Facebook app when its package is installed and in the
    /// browser otherwise, then schedules the one-time like reward if it is unclaimed.
    /// </summary>
    public void Facebook(PopupInformation Info)
    {
        checkNetwork.CheckNetwork();
        if (Global.bConnectNetwork)
        {
            // The package check goes through Android's Java API, so this path depends on the
            // Android runtime.
            if (checkPackageAppIsPresent("com.facebook.katana"))
            {
                Application.OpenURL("fb://page/000000000000000");
            }
            else
            {
                Application.OpenURL("https://www.facebook.com/examplegamepage");
            }
            if (!Data.pData.CheckLiked())
            {
                StartCoroutine(FacebookLikeReward(Info));
            }
        }
        else
        {
            DisconnectNetwork();
        }
    }

    /// <summary>
    /// Asks Android's PackageManager for every installed package through JNI and compares each
    /// packageName with the given id. It returns true on the first exact, case-sensitive match and
    /// false after checking all of them.
    /// </summary>
    private bool checkPackageAppIsPresent(string package)
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject pm = ca.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject installed = pm.Call<AndroidJavaObject>("getInstalledPackages", 0);

        // The Java list is read by calling its size and get methods, since AndroidJavaObject
        // exposes no C# collection.
        int installedCount = installed.Call<int>("size");

        for (int i = 0; i < installedCount; i++)
        {
            AndroidJavaObject app = installed.Call<AndroidJavaObject>("get", i);
            string packageName = app.Get<string>("packageName");

            if (packageName.CompareTo(package) == 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Like reward, granted one second after the page opens: 30 gems, the liked mark and a save,
    /// then a gem popup, and the marker on the passed popup is hidden.
    /// </summary>
    IEnumerator FacebookLikeReward(PopupInformation Info)
    {
        yield return new WaitForSeconds(1);

        Data.pData.AddCash(30);
        Data.pData.LikePage();
        Player_IO.Save();

        bGem = true;
        GetPopup(30, 0, 0, false, true);
        Info.LikeFacebook.SetActive(false);
    }

    /// <summary>
    /// Opens the Everyplay overlay.
    /// </summary>
    public void EveryPlay()
    {
        Everyplay.Show();
    }

    /// <summary>
    /// Shows the achievements board through the Google Play Games wrapper.
    /// </summary>
    public void GoogleAchivement()
    {
        Global.pTP_GPS.ShowAchieveBoard();
    }

    public void FacebookConnect()
    {

    }

    /// <summary>
    /// Flips the BGM setting, updates the button sprites and the paired on/off labels, enables or
    /// disables the background music component, and saves the new value.
    /// </summary>
    public void BGMOnOff(UISprite sprite, UIButton button, PopupInformation info)
    {
        if (Global.isBGM)
        {
            sprite.spriteName = "Btn_Setting_Off";
            button.normalSprite = "Btn_Setting_Off";
            button.hoverSprite = "Btn_Setting_Off";
            button.pressedSprite = "Btn_Setting_Off";
            button.disabledSprite = "Btn_Setting_Off";

            info.SettingStrings_2[0].color = new Color(1f, 1f, 1f, 0.5f);
            info.SettingStrings_2[4].color = new Color(1f, 1f, 1f, 1f);

            Global.isBGM = false;
        }
        else
        {
            sprite.spriteName = "Btn_Setting_On";
            button.normalSprite = "Btn_Setting_On";
            button.hoverSprite = "Btn_Setting_On";
            button.pressedSprite = "Btn_Setting_On";
            button.disabledSprite = "Btn_Setting_On";

            info.SettingStrings_2[0].color = new Color(1f, 1f, 1f, 1f);
            info.SettingStrings_2[4].color = new Color(1f, 1f, 1f, 0.5f);

            Global.isBGM = true;
        }
        // The component is enabled or disabled rather than paused, so turning music back on
        // depends on how MainSound.BGM resumes when enabled.
        MainSound.BGM.enabled = Global.isBGM;
        // Stored as the bool's string form, "True" or "False", under the key BGM.
        PlayerPrefs.SetString("BGM", Global.isBGM.ToString());
    }

    /// <summary>
    /// Same toggle as BGMOnOff for sound effects. No audio component changes; the many calls
    /// guarded by Global.isSFX simply stop or start playing.
    /// </summary>
    public void SFXOnOff(UISprite sprite, UIButton button, PopupInformation info)
    {
        if (Global.isSFX)
        {
            sprite.spriteName = "Btn_Setting_Off";
            button.normalSprite = "Btn_Setting_Off";
            button.hoverSprite = "Btn_Setting_Off";
            button.pressedSprite = "Btn_Setting_Off";
            button.disabledSprite = "Btn_Setting_Off";

            info.SettingStrings_2[1].color = new Color(1f, 1f, 1f, 0.5f);
            info.SettingStrings_2[5].color = new Color(1f, 1f, 1f, 1f);

            Global.isSFX = false;

        }
        else
        {
            sprite.spriteName = "Btn_Setting_On";
            button.normalSprite = "Btn_Setting_On";
            button.hoverSprite = "Btn_Setting_On";
            button.pressedSprite = "Btn_Setting_On";
            button.disabledSprite = "Btn_Setting_On";

            info.SettingStrings_2[1].color = new Color(1f, 1f, 1f, 1f);
            info.SettingStrings_2[5].color = new Color(1f, 1f, 1f, 0.5f);

            Global.isSFX = true;
        }

        PlayerPrefs.SetString("SFX", Global.isSFX.ToString());
    }

    /// <summary>
    /// Same toggle pattern for gameplay recording, saved under "Recording".
    /// </summary>
    public void VideoRecordingOnOff(UISprite sprite, UIButton button, PopupInformation info)
    {
        if (Global.isRecording)
        {
            sprite.spriteName = "Btn_Setting_Off";
            button.normalSprite = "Btn_Setting_Off";
            button.hoverSprite = "Btn_Setting_Off";
            button.pressedSprite = "Btn_Setting_Off";
            button.disabledSprite = "Btn_Setting_Off";

            info.SettingStrings_2[2].color = new Color(1f, 1f, 1f, 0.5f);
            info.SettingStrings_2[6].color = new Color(1f, 1f, 1f, 1f);

            Global.isRecording = false;
        }
        else
        {
            sprite.spriteName = "Btn_Setting_On";
            button.normalSprite = "Btn_Setting_On";
            button.hoverSprite = "Btn_Setting_On";
            button.pressedSprite = "Btn_Setting_On";
            button.disabledSprite = "Btn_Setting_On";

            info.SettingStrings_2[2].color = new Color(1f, 1f, 1f, 1f);
            info.SettingStrings_2[6].color = new Color(1f, 1f, 1f, 0.5f);

            Global.isRecording = true;
        }
        PlayerPrefs.SetString("Recording", Global.isRecording.ToString());
    }

    /// <summary>
    /// Push-notification toggle. Sprites and labels are set from the state before the change, and
    /// both branches call Data.ChangeNotify to perform it.
    /// </summary>
    public void Push(UISprite sprite, UIButton button, PopupInformation info)
    {
        if (Data.bNotify)
        {
            sprite.spriteName = "Btn_Setting_Off";
            button.normalSprite = "Btn_Setting_Off";
            button.hoverSprite = "Btn_Setting_Off";
            button.pressedSprite = "Btn_Setting_Off";
            button.disabledSprite = "Btn_Setting_Off";

            info.SettingStrings_2[3].color = new Color(1f, 1f, 1f, 0.5f);
            info.SettingStrings_2[7].color = new Color(1f, 1f, 1f, 1f);

            Data.ChangeNotify();
        }
        else
        {
            sprite.spriteName = "Btn_Setting_On";
            button.normalSprite = "Btn_Setting_On";
            button.hoverSprite = "Btn_Setting_On";
            button.pressedSprite = "Btn_Setting_On";
            button.disabledSprite = "Btn_Setting_On";

            info.SettingStrings_2[3].color = new Color(1f, 1f, 1f, 1f);
            info.SettingStrings_2[7].color = new Color(1f, 1f, 1f, 0.5f);

            Data.ChangeNotify();
        }
    }

    /// <summary>
    /// iPhone-only restore handler. With an authenticated Game Center user it asks to restore the
    /// account; otherwise it asks the player to log in first.
    /// </summary>
    public void Restore(PopupInformation info)
    {
        if (UnityEngine.Social.localUser.authenticated)
        {
            NoticeRestoreAccount();
        }
        else
        {
            NoticeLoginGameCenter();
        }
    }

    /// <summary>
    /// Starts a Google Play Games login from the settings button when a network is reachable and
    /// marks that a login change is in progress.
    /// </summary>
    public void GoogleLogin(UIButton button, PopupInformation info)
    {
        checkNetwork.CheckNetwork();
        if (Global.bConnectNetwork)
        {
            Global.pTP_GPS.LoginFromButton(button, info);
            bLoginChange = true;
        }
        else
        {
            DisconnectNetwork();
        }
    }

    /// <summary>
    /// Coroutine that resets the two login flags and then waits one frame at a time until another
    /// script sets either. If bLoggedIn won, it continues with ChangeAccount.
    /// </summary>
    private IEnumerator Change(UIButton button, PopupInformation info)
    {
        Debug.Log("Wait for Google Login");
        bFailed = false;
        bLoggedIn = false;
        // The loop has no timeout; it ends only when bFailed or bLoggedIn becomes true.
        while (true)
        {
            if (bFailed || bLoggedIn)
            { break; }
            yield return null;
        }
        Debug.Log("Wait Finished");
        if (bLoggedIn)
        {
            ChangeAccount(button, info);
        }
        yield return true;
    }

    /// <summary>
    /// Asks the server whether the signed-in account already exists. If it does, the player is
    /// asked whether to link; if not, the current login is switched with CHANGE_LOGIN.
    /// </summary>
    void ChangeAccount(UIButton button, PopupInformation info)
    {
        Global.pNetwork.IS_ACCOUNT(delegate
        {
            if (Global.pNetwork.IsAccount())
            {
                LinkAccountQuestionPopup();
            }
            else
            {
                Debug.Log("Change Login from (" + Data.pData.GetID() + ")");
                Global.pNetwork.CHANGE_LOGIN();
            }
        });
    }

    /// <summary>
    /// True only while the Google Play Games wrapper reports a login.
    /// </summary>
    public bool CheckChangeLogin()
    {
        if (Global.pTP_GPS.isLogin)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Applies a changed login. In PreLoad it just destroys the top popup and clears the stack. In
    /// any other scene it fades out, sets bRestartPopup and reloads the scene so Settings comes
    /// back on the options page.
    /// </summary>
    public IEnumerator LoginApply()
    {
        if (SceneManager.GetActiveScene().name == "PreLoad")
        {
            Destroy(Global.loadedObjects[Global.loadedObjects.Count - 1]);
            Global.loadedObjects.Clear();
        }
        else
        {
            TweenAlpha.Begin(fade.gameObject, 0.5F, 1F);

            yield return new WaitForSeconds(0.5f);

            // The flag must be set before LoadScene so the new scene's Start sees it.
            bRestartPopup = true;
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            Global.loadedObjects.Clear();
        }
    }

    /// <summary>
    /// Entry point for the story and prologue buttons; the work is in StoryScene.
    /// </summary>
    public void ViewStory(int story)
    {
        StartCoroutine(StoryScene(story));
    }

    /// <summary>
    /// Fades music and screen out over 0.5 seconds, records where to return to, then loads the
    /// prologue (story 0) or the story scene for chapter story - 1 (stories 1 to 5). For example
    /// story 3 sets Global.nViewStoryChapter to 2. Any other value fades out without loading a
    /// scene.
    /// </summary>
    private IEnumerator StoryScene(int story)
    {
        TweenVolume.Begin(MainSound.BGM.gameObject, 0.5f, 0.0f);
        TweenAlpha.Begin(fade.gameObject, 0.5F, 1F);

        // The build index of the current scene is kept so the story scene can come back here.
        Global.nPreviousScene = SceneManager.GetActiveScene().buildIndex;
        // When the chapter list is on top, bViewStoryPopup is set so the list can be reopened on
        // return. The Count check avoids indexing an empty stack.
        if (Global.loadedObjects.Count > 0 && Global.loadedObjects[Global.loadedObjects.Count - 1].name == "StoryChapters")
        {
            Global.bViewStoryPopup = true;
        }

        yield return new WaitForSeconds(0.5f);

        switch (story)
        {
            case 0:
                Global.bViewPrologue = true;
                SceneManager.LoadScene("Prologue");
                break;
            case 1:
                Global.bViewStory = true;
                Global.nViewStoryChapter = 0;
                SceneManager.LoadScene("StoryScene");
                break;
            case 2:
                Global.bViewStory = true;
                Global.nViewStoryChapter = 1;
                SceneManager.LoadScene("StoryScene");
                break;
            case 3:
                Global.bViewStory = true;
                Global.nViewStoryChapter = 2;
                SceneManager.LoadScene("StoryScene");
                break;
            case 4:
                Global.bViewStory = true;
                Global.nViewStoryChapter = 3;
                SceneManager.LoadScene("StoryScene");
                break;
            case 5:
                Global.bViewStory = true;
                Global.nViewStoryChapter = 4;
                SceneManager.LoadScene("StoryScene");
                break;
        }
    }

    /// <summary>
    /// Fades music and screen out, records the return scene and sets bViewCredit, which makes
    /// Settings reopen options when it is built again.
    /// </summary>
    public void Credit()
    {
        TweenVolume.Begin(MainSound.BGM.gameObject, 0.5f, 0.0f);
        TweenAlpha.Begin(fade.gameObject, 0.5F, 1F);

        Global.nPreviousScene = SceneManager.GetActiveScene().buildIndex;
        Global.bViewCredit = true;

        StartCoroutine(CreditScene());
    }

    /// <summary>
    /// Waits for the 0.5 second fade, clears the popup stack because the scene change destroys
    /// those objects, then loads the credits scene.
    /// </summary>
    private IEnumerator CreditScene()
    {
        yield return new WaitForSeconds(0.5f);
        Global.loadedObjects.Clear();
        SceneManager.LoadScene("Credit");
    }

    /// <summary>
    /// Opens the shop on the given ShopPage. The shop data must be ready (Global.isUpdateShop) and
    /// the network reachable; otherwise a notice replaces it. ShopPage values do not equal tab
    /// indices: Special is page 0 but tab 3, Item is page 1 but tab 0.
    /// </summary>
    public void Shop(int type)
    {
        checkNetwork.CheckNetwork();
        if (Global.isUpdateShop)
        {
            if (Global.bConnectNetwork)
            {
                GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/ShopPopup"));
                PopupInformation Info = obj.GetComponent<PopupInformation>();
                obj.transform.SetParent(UI_Camera);
                obj.transform.localPosition = new Vector3(0f, 0f, 0f);
                obj.transform.localScale = new Vector3(1f, 1f, 1f);
                // The first fixed gem slot is a free-gems offer that plays rewarded video type 0,
                // the gem case in HandleRewardAd.
                EventDelegate.Add(Info.ShopGemGoods[0].transform.FindChild("btn_Buy").GetComponent<UIButton>().onClick, delegate
                {
                    Global.pTP_ADMOB.RewardVideoShow(0);
                });
                // Tab indices: 0 solutions, 1 stamina, 2 gems, 3 special, 4 donation; each tab
                // method shows the ShopMenu panel with the same index.
                EventDelegate.Add(Info.ShopTab[0].onClick, delegate
                {
                    LevelSolutionTab(Info);
                });
                EventDelegate.Add(Info.ShopTab[1].onClick, delegate
                {
                    StaminaTab(Info);
                });
                EventDelegate.Add(Info.ShopTab[2].onClick, delegate
                {
                    GemTab(Info);
                });
                EventDelegate.Add(Info.ShopTab[3].onClick, delegate
                {
                    SpecialTab(Info);
                });
                EventDelegate.Add(Info.ShopTab[4].onClick, delegate
                {
                    DonationTab(Info);
                });
                EventDelegate.Add(Info.Shop_btn_Exit.onClick, delegate
                {
                    ExitButton(Info.Shop_btn_Exit.transform);
                });
                // Registered after the buttons are wired but before any goods are built.
                if (SceneManager.GetActiveScene().name == "GameScene")
                {
                    GameEngine.loadedObjects.Add(obj);
                }
                else
                {
                    Global.loadedObjects.Add(obj);
                }

                Info.GemEA.text = Data.pData.GetCash().ToString();
                Info.HintEA.text = Data.pData.GetItemCount(0).ToString();
                Info.StaminaEA.text = Data.pData.GetStamina().ToString();

                // The last label gets the font but not text from table 7; index 4 is filled from
                // table 19 right after.
                for (int i = 0; i < Info.ShopStrings.Length; i++)
                {
                    Info.ShopStrings[i].bitmapFont = Global.Fonts[Global.Language - 1];
                    if (i < Info.ShopStrings.Length - 1)
                    {
                        Info.ShopStrings[i].text = Global.Strings[7][i + 1];
                    }
                }
                Info.ShopStrings[4].text = Global.Strings[19][10];

                // One goods panel per entry in each shop list. These calls also set the "best"
                // flags read a few lines below.
                for (int i = 0; i < Data.solutionShop.Count; i++)
                {
                    CreateSolutionGoods(Info, i);
                }
                for (int i = 0; i < Data.gemShop.Count; i++)
                {
                    CreateGemGoods(Info, i);
                }
                for (int i = 0; i < Data.staminaShop.Count; i++)
                {
                    CreateStaminaGoods(Info, i);
                }

                Info.Shop_txt_Title.bitmapFont = Global.Fonts[Global.Language - 1];
                Info.Shop_txt_Title.text = Global.Strings[0][42];
                Info.ShopGemGoods[0].transform.FindChild("txt_GoodsTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
                Info.ShopGemGoods[0].transform.FindChild("txt_GoodsTitle").GetComponent<UILabel>().text = Global.Strings[7][7];
                Info.ShopGemGoods[0].transform.FindChild("txt_Price").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];


                // Runs after the goods are built, so a sale found in this call already shows here.
                if (bGemBest)
                {
                    Info.ShopTab[2].transform.FindChild("img_Best").gameObject.SetActive(true);
                }
                if (bSolutionBest)
                {
                    Info.ShopTab[0].transform.FindChild("img_Best").gameObject.SetActive(true);
                }
                if (bStaminaBest)
                {
                    Info.ShopTab[1].transform.FindChild("img_Best").gameObject.SetActive(true);
                }
                if (bSpecialBest)
                {
                    Info.ShopTab[3].transform.FindChild("img_Best").gameObject.SetActive(true);
                }

                // Shows the Special tab first so a type matching none of the cases still opens a
                // valid page.
                SpecialTab(Info);
                switch (type)
                {
                    case (int)ShopPage.Special:
                        SpecialTab(Info);
                        break;
                    case (int)ShopPage.Item:
                        LevelSolutionTab(Info);
                        break;
                    case (int)ShopPage.Stamina:
                        StaminaTab(Info);
                        break;
                    case (int)ShopPage.Gem:
                        GemTab(Info);
                        break;
                    case (int)ShopPage.Donation:
                        DonationTab(Info);
                        break;
                }
            }
            else
            {
                DisconnectNetwork();
            }
        }
        else
        {
            NotLoadedShop();
        }
    }

    /// <summary>
    /// Builds one hint-solution goods panel from Data.solutionShop[i]. It is priced in gems, with a
    /// bonus flag above the first item, a hot-time badge on the last, and a sale badge replacing
    /// the price when on sale.
    /// </summary>
    public void CreateSolutionGoods(PopupInformation info, int i)
    {
        GameObject goodsTemplate = Instantiate(info.GoodsPanel);
        ShopGoods GoodsInfo = goodsTemplate.GetComponent<ShopGoods>();
        goodsTemplate.transform.SetParent(info.ShopSolutionGrid.transform);
        // Panels are scaled to 0.85 to fit the grid; enabling the grid makes NGUI lay out the new
        // child.
        goodsTemplate.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
        goodsTemplate.transform.localPosition = new Vector3(0f, 0f, 0f);
        info.ShopSolutionGrid.enabled = true;

        GoodsInfo.txt_Goods_Name.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_EA.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_Price.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_Currency.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_Bonus.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_Timer.bitmapFont = Global.Fonts[Global.Language - 1];

        GoodsInfo.txt_Goods_Currency.gameObject.SetActive(false);
        GoodsInfo.Goods_img_Currency.SetActive(true);
        GoodsInfo.Goods_BonusFlag.SetActive(false);

        GoodsInfo.txt_Goods_Price.alignment = NGUIText.Alignment.Right;

        // The index is stored on the panel so the buy handler uses the panel's own value, not the
        // loop variable.
        GoodsInfo.GoodsNum = i;
        GoodsInfo.BuyType = Data.solutionShop[i].itemType;

        GoodsInfo.txt_Goods_Name.text = Global.Strings[12][i + 1];
        GoodsInfo.Goods_Img.spriteName = Data.solutionShop[i].imgName_1;

        GoodsInfo.Goods_BuyButton.GetComponent<UISprite>().spriteName = Data.solutionShop[i].buttonImgName;
        GoodsInfo.Goods_BuyButton.normalSprite = Data.solutionShop[i].buttonImgName;
        GoodsInfo.Goods_BuyButton.hoverSprite = Data.solutionShop[i].buttonImgName;
        GoodsInfo.Goods_BuyButton.pressedSprite = Data.solutionShop[i].buttonImgName;
        GoodsInfo.Goods_BuyButton.disabledSprite = Data.solutionShop[i].buttonImgName;

        GoodsInfo.txt_Goods_EA.text = "x " + Data.solutionShop[i].EA_1;
        GoodsInfo.txt_Goods_Price.text = Data.solutionShop[i].normalPrice.ToString();

        GoodsInfo.RemoveAds.SetActive(false);

        // Only the last item in the list gets the hot-time badge.
        if (i == Data.solutionShop.Count - 1)
        {
            GoodsInfo.Goods_Hottime.SetActive(true);
        }

        // The bonus grows 10% per position after the first. For example i = 2 shows "+20%"; i = 0
        // shows no flag.
        if (i > 0)
        {
            GoodsInfo.Goods_BonusFlag.SetActive(true);
            GoodsInfo.txt_Goods_Bonus.text = "+" + i * 10 + "%";
        }

        // A sale hides the normal price, and BuySolution then charges salePrice instead of
        // normalPrice.
        if (Data.solutionShop[i].bSale)
        {
            bSolutionBest = true;
            GoodsInfo.Goods_Sale.SetActive(true);
            GoodsInfo.txt_Goods_Price.gameObject.SetActive(false);
        }
        else
        {
            GoodsInfo.Goods_Sale.SetActive(false);
            GoodsInfo.txt_Goods_Price.gameObject.SetActive(true);
        }

        // Buying goes through the two-step confirmation in BuySolution.
        EventDelegate.Add(GoodsInfo.Goods_BuyButton.onClick, delegate
        {
            BuySolution(GoodsInfo.GoodsNum, info, GoodsInfo.Goods_BuyButton);
        });
    }

    /// <summary>
    /// Same layout as CreateSolutionGoods for Data.staminaShop, with names from string table 10 and
    /// purchases through BuyStamina.
    /// </summary>
    public void CreateStaminaGoods(PopupInformation info, int i)
    {
        GameObject goodsTemplate = Instantiate(info.GoodsPanel);
        ShopGoods GoodsInfo = goodsTemplate.GetComponent<ShopGoods>();
        goodsTemplate.transform.SetParent(info.ShopStaminaGrid.transform);
        goodsTemplate.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
        goodsTemplate.transform.localPosition = new Vector3(0f, 0f, 0f);
        info.ShopStaminaGrid.enabled = true;

        GoodsInfo.txt_Goods_Name.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_EA.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_Price.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_Currency.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_Bonus.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_Timer.bitmapFont = Global.Fonts[Global.Language - 1];

        GoodsInfo.txt_Goods_Currency.gameObject.SetActive(false);
        GoodsInfo.Goods_img_Currency.SetActive(true);
        GoodsInfo.Goods_BonusFlag.SetActive(false);

        GoodsInfo.txt_Goods_Price.alignment = NGUIText.Alignment.Right;

        GoodsInfo.GoodsNum = i;
        GoodsInfo.BuyType = Data.staminaShop[i].itemType;

        GoodsInfo.txt_Goods_Name.text = Global.Strings[10][i + 1];
        GoodsInfo.Goods_Img.spriteName = Data.staminaShop[i].imgName_1;

        GoodsInfo.Goods_BuyButton.GetComponent<UISprite>().spriteName = Data.staminaShop[i].buttonImgName;
        GoodsInfo.Goods_BuyButton.normalSprite = Data.staminaShop[i].buttonImgName;
        GoodsInfo.Goods_BuyButton.hoverSprite = Data.staminaShop[i].buttonImgName;
        GoodsInfo.Goods_BuyButton.pressedSprite = Data.staminaShop[i].buttonImgName;
        GoodsInfo.Goods_BuyButton.disabledSprite = Data.staminaShop[i].buttonImgName;

        GoodsInfo.txt_Goods_EA.text = "x " + Data.staminaShop[i].EA_1;
        GoodsInfo.txt_Goods_Price.text = Data.staminaShop[i].normalPrice.ToString();

        GoodsInfo.RemoveAds.SetActive(false);

        if (i == Data.staminaShop.Count - 1)
        {
            GoodsInfo.Goods_Hottime.SetActive(true);
        }

        if (i > 0)
        {
            GoodsInfo.Goods_BonusFlag.SetActive(true);
            GoodsInfo.txt_Goods_Bonus.text = "+" + i * 10 + "%";
        }

        if (Data.staminaShop[i].bSale)
        {
            bStaminaBest = true;
            GoodsInfo.Goods_Sale.SetActive(true);
            GoodsInfo.txt_Goods_Price.gameObject.SetActive(false);
        }
        else
        {
            GoodsInfo.Goods_Sale.SetActive(false);
            GoodsInfo.txt_Goods_Price.gameObject.SetActive(true);
        }

        EventDelegate.Add(GoodsInfo.Goods_BuyButton.onClick, delegate
        {
            BuyStamina(GoodsInfo.GoodsNum, info, GoodsInfo.Goods_BuyButton);
        });
    }

    /// <summary>
    /// Builds one real-money gem panel from Data.gemShop[i]. The price is the store's localized
    /// price tag for the product id, so the gem-currency icon is hidden and the label is centered.
    /// </summary>
    public void CreateGemGoods(PopupInformation info, int i)
    {
        GameObject goodsTemplate = Instantiate(info.GoodsPanel);
        ShopGoods GoodsInfo = goodsTemplate.GetComponent<ShopGoods>();
        goodsTemplate.transform.SetParent(info.ShopGemGrid.transform);
        goodsTemplate.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
        goodsTemplate.transform.localPosition = new Vector3(0f, 0f, 0f);
        info.ShopGemGrid.enabled = true;

        GoodsInfo.txt_Goods_Name.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_EA.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_Price.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_Currency.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_Bonus.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_Timer.bitmapFont = Global.Fonts[Global.Language - 1];

        GoodsInfo.Goods_img_Currency.SetActive(false);
        GoodsInfo.Goods_BonusFlag.SetActive(false);

        // The price label moves to y -157 and gets a width of 150 because store price strings are
        // longer than gem counts.
        GoodsInfo.txt_Goods_Price.transform.localPosition = new Vector3(0f, -157f, -1f);
        GoodsInfo.txt_Goods_Price.alignment = NGUIText.Alignment.Center;
        GoodsInfo.txt_Goods_Price.width = 150;

        GoodsInfo.GoodsNum = i;
        GoodsInfo.BuyType = Data.gemShop[i].itemType;

        GoodsInfo.txt_Goods_Name.text = Global.Strings[11][i + 1];
        GoodsInfo.Goods_Img.spriteName = Data.gemShop[i].imgName_1;

        GoodsInfo.Goods_BuyButton.GetComponent<UISprite>().spriteName = Data.gemShop[i].buttonImgName;
        GoodsInfo.Goods_BuyButton.normalSprite = Data.gemShop[i].buttonImgName;
        GoodsInfo.Goods_BuyButton.hoverSprite = Data.gemShop[i].buttonImgName;
        GoodsInfo.Goods_BuyButton.pressedSprite = Data.gemShop[i].buttonImgName;
        GoodsInfo.Goods_BuyButton.disabledSprite = Data.gemShop[i].buttonImgName;

        GoodsInfo.txt_Goods_EA.text = "x " + Data.gemShop[i].EA_1;
        // Global.pUnityIAP supplies the price tag for the product id, so the text follows the
        // player's store and currency.
        GoodsInfo.txt_Goods_Price.text = Global.pUnityIAP.GetPriceTag(Data.gemShop[i].pid);
        GoodsInfo.txt_Goods_Timer.gameObject.SetActive(true);

        if (i > 0)
        {
            GoodsInfo.Goods_BonusFlag.SetActive(true);
            GoodsInfo.txt_Goods_Bonus.text = "+" + i * 10 + "%";
        }

        if (i == Data.gemShop.Count - 1)
        {
            GoodsInfo.Goods_Hottime.SetActive(true);
        }

        if (Data.gemShop[i].bSale)
        {
            bGemBest = true;
            GoodsInfo.Goods_Sale.SetActive(true);
            GoodsInfo.txt_Goods_Price.gameObject.SetActive(false);
        }
        else
        {
            GoodsInfo.Goods_Sale.SetActive(false);
            GoodsInfo.txt_Goods_Price.gameObject.SetActive(true);
        }

        EventDelegate.Add(GoodsInfo.Goods_BuyButton.onClick, delegate
        {
            BuyGem(GoodsInfo.GoodsNum, info, GoodsInfo.Goods_BuyButton);
        });
    }

    /// <summary>
    /// Asks SpecialItems.special to recheck its items. The product id argument is not passed on.
    /// </summary>
    void CheckSpecialItem(string pid)
    {
        SpecialItems.special.CheckItem();
    }

    /// <summary>
    /// Buys hint solutions with gems in two passes. The first valid click opens BuyQuestionPopup
    /// and sets Global.bQuestion. That popup's Yes calls back here with the flag set, and this pass
    /// spends the gems, adds the items, saves and shows the reward.
    /// </summary>
    public void BuySolution(int goodsNum, PopupInformation info, UIButton button)
    {
        // Sale and normal branches differ only in the price used and the Firebase event name.
        if (Data.solutionShop[goodsNum].bSale)
        {
            // Gems are checked on both passes. For example 100 gems against a sale price of 80
            // passes and leaves 20 after the purchase; 60 gems opens the not-enough-gems dialog
            // instead.
            if (Data.pData.GetCash() >= Data.solutionShop[goodsNum].salePrice)
            {
                // The flag belongs to the question popup opened on the first pass. ExitButton
                // clears it too, so closing that popup with No resets the flow.
                if (Global.bQuestion)
                {
                    button.GetComponent<UIButton>().enabled = false;
                    Data.pData.UseCash(Data.solutionShop[goodsNum].salePrice);
                    Data.pData.AddItem(0, Data.solutionShop[goodsNum].EA_1);
                    Player_IO.Save();
                    Global.bQuestion = false;
                    bSolution = true;
                    if (SceneManager.GetActiveScene().name == "GameScene")
                    {
                        // Closes the top popup, the confirmation dialog, through its btn_Close
                        // child. That popup must have a child of this exact name or the call
                        // throws.
                        ExitButton(GameEngine.loadedObjects[GameEngine.loadedObjects.Count - 1].transform.FindChild("btn_Close").transform);
                    }
                    else
                    {
                        ExitButton(Global.loadedObjects[Global.loadedObjects.Count - 1].transform.FindChild("btn_Close").transform);
                    }
                    // bSolution is set just above so GetPopup shows the solution row with the
                    // bought amount.
                    GetPopup(0, Data.solutionShop[goodsNum].EA_1, 0, true, false);
                    Global.FirebaseLog("Buy", "SaleSolution_" + goodsNum, null);
                }
                else
                {
                    // First pass: ask for confirmation and set the flag so the next call, from
                    // that popup's Yes, buys.
                    BuyQuestionPopup(1, goodsNum, Data.solutionShop[goodsNum].salePrice, info);
                    Global.bQuestion = true;
                }
            }
            else
            {
                GemInfficientPopup();
            }
        }
        else
        {
            if (Data.pData.GetCash() >= Data.solutionShop[goodsNum].normalPrice)
            {
                if (Global.bQuestion)
                {
                    button.GetComponent<UIButton>().enabled = false;
                    Data.pData.UseCash(Data.solutionShop[goodsNum].normalPrice);
                    Data.pData.AddItem(0, Data.solutionShop[goodsNum].EA_1);
                    Player_IO.Save();
                    Global.bQuestion = false;
                    bSolution = true;
                    if (SceneManager.GetActiveScene().name == "GameScene")
                    {
                        ExitButton(GameEngine.loadedObjects[GameEngine.loadedObjects.Count - 1].transform.FindChild("btn_Close").transform);
                    }
                    else
                    {
                        ExitButton(Global.loadedObjects[Global.loadedObjects.Count - 1].transform.FindChild("btn_Close").transform);
                    }
                    GetPopup(0, Data.solutionShop[goodsNum].EA_1, 0, true, false);
                    Global.FirebaseLog("Buy", "Solution_" + goodsNum, null);
                }
                else
                {
                    BuyQuestionPopup(1, goodsNum, Data.solutionShop[goodsNum].normalPrice, info);
                    Global.bQuestion = true;
                }
            }
            else
            {
                GemInfficientPopup();
            }
        }
        // The shop header counters refresh on every call, including the first pass, where nothing
        // has changed yet.
        info.GemEA.text = Data.pData.GetCash().ToString();
        info.HintEA.text = Data.pData.GetItemCount(0).ToString();
    }

    /// <summary>
    /// Same two-pass gem purchase as BuySolution, for stamina. With one-day or permanent infinite
    /// stamina the purchase is skipped and StaminaStatus shows the infinite-stamina notice instead.
    /// </summary>
    public void BuyStamina(int goodsNum, PopupInformation info, UIButton button)
    {
        if (!Data.pData.IsInfStamina() && !Data.pData.IsPermInfStamina())
        {
            if (Data.staminaShop[goodsNum].bSale)
            {
                if (Data.pData.GetCash() >= Data.staminaShop[goodsNum].salePrice)
                {
                    if (Global.bQuestion)
                    {
                        button.GetComponent<UIButton>().enabled = false;
                        Data.pData.UseCash(Data.staminaShop[goodsNum].salePrice);
                        Data.pData.AddStamina((short)Data.staminaShop[goodsNum].EA_1);
                        Player_IO.Save();
                        Global.bQuestion = false;
                        bStamina = true;
                        if (SceneManager.GetActiveScene().name == "GameScene")
                        {
                            ExitButton(GameEngine.loadedObjects[GameEngine.loadedObjects.Count - 1].transform.FindChild("btn_Close").transform);
                        }
                        else
                        {
                            ExitButton(Global.loadedObjects[Global.loadedObjects.Count - 1].transform.FindChild("btn_Close").transform);
                        }
                        // GameObject.Find returns null when no stamina popup exists, and the empty
                        // catch swallows the resulting exception, so the refill animation runs
                        // only if that popup is open.
                        try
                        {
                            if (GameObject.Find("StaminaPopup(Clone)").activeInHierarchy)
                            {
                                GameObject.Find("StaminaPopup(Clone)").GetComponent<StaminaTimer>().StaminaFill();
                            }
                        }
                        catch
                        {
                        }
                        GetPopup(0, 0, Data.staminaShop[goodsNum].EA_1, true, false);
                        Global.FirebaseLog("Buy", "SaleStamina_" + goodsNum, null);
                    }
                    else
                    {
                        BuyQuestionPopup(2, goodsNum, Data.staminaShop[goodsNum].salePrice, info);
                        Global.bQuestion = true;
                    }
                }
                else
                {
                    GemInfficientPopup();
                }
            }
            else
            {
                if (Data.pData.GetCash() >= Data.staminaShop[goodsNum].normalPrice)
                {
                    if (Global.bQuestion)
                    {
                        button.GetComponent<UIButton>().enabled = false;
                        Data.pData.UseCash(Data.staminaShop[goodsNum].normalPrice);
                        Data.pData.AddStamina((short)Data.staminaShop[goodsNum].EA_1);
                        Player_IO.Save();
                        Global.bQuestion = false;
                        bStamina = true;
                        if (SceneManager.GetActiveScene().name == "GameScene")
                        {
                            ExitButton(GameEngine.loadedObjects[GameEngine.loadedObjects.Count - 1].transform.FindChild("btn_Close").transform);
                        }
                        else
                        {
                            ExitButton(Global.loadedObjects[Global.loadedObjects.Count - 1].transform.FindChild("btn_Close").transform);
                        }
                        try
                        {
                            if (GameObject.Find("StaminaPopup(Clone)").activeInHierarchy)
                            {
                                GameObject.Find("StaminaPopup(Clone)").GetComponent<StaminaTimer>().StaminaFill();
                            }
                        }
                        catch
                        {
                        }
                        GetPopup(0, 0, Data.staminaShop[goodsNum].EA_1, true, false);
                        Global.FirebaseLog("Buy", "Stamina_" + goodsNum, null);
                    }
                    else
                    {
                        BuyQuestionPopup(2, goodsNum, Data.staminaShop[goodsNum].normalPrice, info);
                        Global.bQuestion = true;
                    }
                }
                else
                {
                    GemInfficientPopup();
                }
            }
            info.GemEA.text = Data.pData.GetCash().ToString();
            info.StaminaEA.text = Data.pData.GetStamina().ToString();
        }
        else if (Data.pData.IsInfStamina() || Data.pData.IsPermInfStamina())
        {
            StaminaStatus();
        }
    }

    /// <summary>
    /// Starts a real-money gem purchase for the given gem shop index, with BillingSuccess and
    /// BillingFailed as callbacks; the info and button arguments are not passed on.
    /// </summary>
    public void BuyGem(int goodsNum, PopupInformation info, UIButton button)
    {
        Global.pUnityIAP.Buy_Item(goodsNum, new Global.CALLBACK_INT(BillingSuccess), new Global.CALLBACK_NONE(BillingFailed));
    }

    /// <summary>
    /// Purchase callback: adds the gem amount for that index, saves locally, shows the gem reward
    /// popup, then pushes user data to the server.
    /// </summary>
    public void BillingSuccess(int goodsNum)
    {
        Data.pData.AddCash(Data.gemShop[goodsNum].EA_1);
        Player_IO.Save();
        bGem = true;
        GetPopup(Data.gemShop[goodsNum].EA_1, 0, 0, true, false);

        Global.pNetwork.SET_USER_DATA();
    }

    public void BillingFailed()
    {
        PaymentFailedPopup();
    }

    /// <summary>
    /// Payment failure notice. Sorting order 12 keeps it drawn above the shop panel that triggered
    /// the purchase.
    /// </summary>
    public void PaymentFailedPopup()
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/NoticePopup"));
        PopupInformation Info = obj.GetComponent<PopupInformation>();
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        obj.GetComponent<UIPanel>().sortingOrder = 12;
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(obj);
        }
        else
        {
            Global.loadedObjects.Add(obj);
        }
        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][21];

        EventDelegate.Add(Info.btn_Yes.onClick, delegate
         {
             ExitButton(Info.btn_Yes.transform);
         });
    }

    /// <summary>
    /// Real-money purchase of a special-shop item; the popup and goods panel are handed to the IAP
    /// helper and come back in the callbacks.
    /// </summary>
    public void BuySpecial(int goodsNum, PopupInformation info, SpecialItems GoodsInfo)
    {
        Global.pUnityIAP.Buy_Item_Special(goodsNum, info, GoodsInfo, new Global.CALLBACK_SPECIAL(BillingSpecialSuccess), new Global.CALLBACK_NONE(BillingSpecialFailed));

    }

    /// <summary>
    /// Finds the ad-removal sale package in the special shop by product id and buys it. Null popup
    /// and goods references are passed, so the success callback gets no shop panel.
    /// </summary>
    public void RemoveAD()
    {
        Global.FirebaseLog("RemoveBannerAD", "Clicked", string.Empty);
        // The loop stops at the first match; with no match nRemoveAD keeps its previous value.
        for (int i = 0; i < Data.specialShop.Count; i++)
        {
            if (Data.specialShop[i].pid == "stellarfox_item_perfect_package_sale")
            {
                nRemoveAD = i;
                break;
            }
        }

        Global.pUnityIAP.Buy_Item_Special(nRemoveAD, null, null, new Global.CALLBACK_SPECIAL(BillingSpecialSuccess), new Global.CALLBACK_NONE(BillingSpecialFailed));

    }

    /// <summary>
    /// Special-item purchase callback. It grants gems, solutions, stamina and ad removal according
    /// to the item's flags, records infinity purchases, logs progress and play time to Firebase,
    /// and shows either the donation thanks or the combined reward popup.
    /// </summary>
    public void BillingSpecialSuccess(int goodsNum, PopupInformation info, SpecialItems GoodsInfo)
    {
        if (LoadingPanel != null)
        {
            Destroy(LoadingPanel);
        }

        // Play time is computed once so every Firebase event for this purchase carries the same
        // value.
        TimeSpan timespan = TimeSpan.FromSeconds(Data.pData.playData["TotalPlayed"]);

        // Progress is the first level, out of 18, not yet available in the current chapter, or 18
        // if all are. For example, chapter 2 with levels 0 to 4 open gives level 5 and is logged
        // as "3-5".
        int chapter = Data.pData.GetClearedChapters(0);
        int level = 18;
        for (int i = 0; i < 18; i++)
        {
            if (!Data.pData.GetLevelAvailability(chapter, i, 0))
            {
                level = i;
                break;
            }
        }

        // Chapter is capped at 4, so the largest logged chapter is 5.
        if (chapter >= 4)
        {
            chapter = 4;
        }

        // Each grant flag sets the matching pending-reward flag so the final GetPopup shows that
        // row; EA_1, EA_2 and EA_3 are the gem, solution and stamina amounts.
        if (Data.specialShop[goodsNum].bSpecialGem)
        {
            Data.pData.AddCash(Data.specialShop[goodsNum].EA_1);
            bGem = true;
        }
        if (Data.specialShop[goodsNum].bSpecialSolution)
        {
            Data.pData.AddItem(0, Data.specialShop[goodsNum].EA_2);
            bSolution = true;
        }
        if (Data.specialShop[goodsNum].bSpecialStamina)
        {
            Data.pData.AddStamina((short)Data.specialShop[goodsNum].EA_3);
            bStamina = true;
        }
        // Ad removal marks the game as bought, records the ad-remove item and hides the banner
        // object of whichever known scene is active, as well as the AdMob banner.
        if (Data.specialShop[goodsNum].bSpecialAd)
        {
            Data.pData.BuyGame();
            Data.pData.SIPurchaseSpcItem("stellarfox_item_adremove");

            // Each scene keeps its banner in a different static or instance field, so the scene
            // name picks which one to hide.
            if (SceneManager.GetActiveScene().name == "Main")
            {
                MainScene.BannerAD.SetActive(false);
            }
            else if (SceneManager.GetActiveScene().name == "GameScene")
            {
                GameEngine.engine.BannerAD.SetActive(false);
            }
            else if (SceneManager.GetActiveScene().name == "LevelSelect")
            {
                LevelManager.BannerAD.SetActive(false);
            }

            Global.pTP_ADMOB.HideBanner();
            bAd = true;
            Global.FirebaseLog("Buy_Special", "Buy_ADremove_Progress", (chapter + 1) + "-" + level);
            Global.FirebaseLog("Buy_Special", "Buy_ADremove_Time", timespan.ToString());
        }
        Debug.Log("Succes6");
        // The infinity products also refresh the stamina UI. An object named Stamina with
        // StaminaUI must exist in the scene, or these cases throw.
        switch (Data.specialShop[goodsNum].pid)
        {
            case "stellarfox_item_infinity_energy_1day":
                Debug.Log("Succes7");
                Data.pData.SIPurchaseSpcItem(Data.specialShop[goodsNum].pid);
                GameObject.Find("Stamina").GetComponent<StaminaUI>().CheckInfinity();
                Debug.Log("Succes8");
                bInfinity_One = true;
                Global.FirebaseLog("Buy_Special", "Buy_1day_Progress", (chapter + 1) + "-" + level);
                Global.FirebaseLog("Buy_Special", "Buy_1day_Time", timespan.ToString());
                break;
            case "stellarfox_item_infinity_energy_permanent":
                Data.pData.SIPurchaseSpcItem(Data.specialShop[goodsNum].pid);

                GameObject.Find("Stamina").GetComponent<StaminaUI>().CheckInfinity();
                bInfinity_Perm = true;
                Global.FirebaseLog("Buy_Special", "Buy_Infinity_Progress", (chapter + 1) + "-" + level);
                Global.FirebaseLog("Buy_Special", "Buy_Infinity_Time", timespan.ToString());
                break;
            case "stellarfox_item_perfect_package":
                Data.pData.SIPurchaseSpcItem(Data.specialShop[goodsNum].pid);

                GameObject.Find("Stamina").GetComponent<StaminaUI>().CheckInfinity();
                bInfinity_Package = true;
                Global.FirebaseLog("Buy_Special", "Buy_Perfect_Progress", (chapter + 1) + "-" + level);
                Global.FirebaseLog("Buy_Special", "Buy_Perfect_Time", timespan.ToString());
                break;
            case "stellarfox_item_perfect_package_sale":
                Data.pData.SIPurchaseSpcItem(Data.specialShop[goodsNum].pid);
                // The sale package records both its own id and the regular package id, so checks
                // for either see it as owned.
                Data.pData.SIPurchaseSpcItem("stellarfox_item_perfect_package");

                GameObject.Find("Stamina").GetComponent<StaminaUI>().CheckInfinity();
                bInfinity_Package = true;
                Global.FirebaseLog("Buy_Special", "Buy_Perfect_Sale_Progress", (chapter + 1) + "-" + level);
                Global.FirebaseLog("Buy_Special", "Buy_Perfect_Sale_Time", timespan.ToString());
                break;
        }
        // The three donation ids get only a thanks popup, with no item rows.
        if (Data.specialShop[goodsNum].pid == "stellarfox_donation_1"
            || Data.specialShop[goodsNum].pid == "stellarfox_donation_2" ||
            Data.specialShop[goodsNum].pid == "stellarfox_donation_3")
        {
            ThanksToDonation();
        }
        else
        {
            Debug.Log("Succes9");
            // All three amounts are passed, but only rows whose flags were set above appear.
            GetPopup(Data.specialShop[goodsNum].EA_1, Data.specialShop[goodsNum].EA_2, Data.specialShop[goodsNum].EA_3, true, false);
            CheckSpecialItem(Data.specialShop[goodsNum].pid);
            Data.pData.SIPurchaseSpcItem(Data.specialShop[goodsNum].pid);

            Player_IO.Save();

            Global.pNetwork.SET_USER_DATA();
        }

    }

    public void BillingSpecialFailed()
    {
        if (LoadingPanel != null)
        {
            Destroy(LoadingPanel);
        }

        PaymentFailedPopup();
    }

    /// <summary>
    /// Shows the solution page and highlights its tab after setting every tab to the off sprite.
    /// The other four tab methods follow the same pattern for their index.
    /// </summary>
    public void LevelSolutionTab(PopupInformation info)
    {
        info.ShopMenu[0].SetActive(true);
        info.ShopMenu[1].SetActive(false);
        info.ShopMenu[2].SetActive(false);
        info.ShopMenu[3].SetActive(false);
        info.ShopMenu[4].SetActive(false);

        // Resetting every tab first means only one tab is ever highlighted, whichever one was on
        // before.
        for (int i = 0; i < info.ShopTab.Length; i++)
        {
            info.ShopTab[i].GetComponent<UISprite>().spriteName = "Btn_ShopTab_Off";
            info.ShopTab[i].normalSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].hoverSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].pressedSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].disabledSprite = "Btn_ShopTab_Off";
        }

        info.ShopTab[0].GetComponent<UISprite>().spriteName = "Btn_ShopTab_On";
        info.ShopTab[0].normalSprite = "Btn_ShopTab_On";
        info.ShopTab[0].hoverSprite = "Btn_ShopTab_On";
        info.ShopTab[0].pressedSprite = "Btn_ShopTab_On";
        info.ShopTab[0].disabledSprite = "Btn_ShopTab_On";
    }

    public void StaminaTab(PopupInformation info)
    {
        info.ShopMenu[0].SetActive(false);
        info.ShopMenu[1].SetActive(true);
        info.ShopMenu[2].SetActive(false);
        info.ShopMenu[3].SetActive(false);
        info.ShopMenu[4].SetActive(false);

        for (int i = 0; i < info.ShopTab.Length; i++)
        {
            info.ShopTab[i].GetComponent<UISprite>().spriteName = "Btn_ShopTab_Off";
            info.ShopTab[i].normalSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].hoverSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].pressedSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].disabledSprite = "Btn_ShopTab_Off";
        }

        info.ShopTab[1].GetComponent<UISprite>().spriteName = "Btn_ShopTab_On";
        info.ShopTab[1].normalSprite = "Btn_ShopTab_On";
        info.ShopTab[1].hoverSprite = "Btn_ShopTab_On";
        info.ShopTab[1].pressedSprite = "Btn_ShopTab_On";
        info.ShopTab[1].disabledSprite = "Btn_ShopTab_On";
    }

    public void GemTab(PopupInformation info)
    {
        info.ShopMenu[0].SetActive(false);
        info.ShopMenu[1].SetActive(false);
        info.ShopMenu[2].SetActive(true);
        info.ShopMenu[3].SetActive(false);
        info.ShopMenu[4].SetActive(false);

        for (int i = 0; i < info.ShopTab.Length; i++)
        {
            info.ShopTab[i].GetComponent<UISprite>().spriteName = "Btn_ShopTab_Off";
            info.ShopTab[i].normalSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].hoverSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].pressedSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].disabledSprite = "Btn_ShopTab_Off";
        }

        info.ShopTab[2].GetComponent<UISprite>().spriteName = "Btn_ShopTab_On";
        info.ShopTab[2].normalSprite = "Btn_ShopTab_On";
        info.ShopTab[2].hoverSprite = "Btn_ShopTab_On";
        info.ShopTab[2].pressedSprite = "Btn_ShopTab_On";
        info.ShopTab[2].disabledSprite = "Btn_ShopTab_On";
    }

    public void SpecialTab(PopupInformation info)
    {
        info.ShopMenu[0].SetActive(false);
        info.ShopMenu[1].SetActive(false);
        info.ShopMenu[2].SetActive(false);
        info.ShopMenu[3].SetActive(true);
        info.ShopMenu[4].SetActive(false);

        for (int i = 0; i < info.ShopTab.Length; i++)
        {
            info.ShopTab[i].GetComponent<UISprite>().spriteName = "Btn_ShopTab_Off";
            info.ShopTab[i].normalSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].hoverSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].pressedSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].disabledSprite = "Btn_ShopTab_Off";
        }

        info.ShopTab[3].GetComponent<UISprite>().spriteName = "Btn_ShopTab_On";
        info.ShopTab[3].normalSprite = "Btn_ShopTab_On";
        info.ShopTab[3].hoverSprite = "Btn_ShopTab_On";
        info.ShopTab[3].pressedSprite = "Btn_ShopTab_On";
        info.ShopTab[3].disabledSprite = "Btn_ShopTab_On";
    }

    public void DonationTab(PopupInformation info)
    {
        info.ShopMenu[0].SetActive(false);
        info.ShopMenu[1].SetActive(false);
        info.ShopMenu[2].SetActive(false);
        info.ShopMenu[3].SetActive(false);
        info.ShopMenu[4].SetActive(true);

        for (int i = 0; i < info.ShopTab.Length; i++)
        {
            info.ShopTab[i].GetComponent<UISprite>().spriteName = "Btn_ShopTab_Off";
            info.ShopTab[i].normalSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].hoverSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].pressedSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].disabledSprite = "Btn_ShopTab_Off";
        }

        info.ShopTab[4].GetComponent<UISprite>().spriteName = "Btn_ShopTab_On";
        info.ShopTab[4].normalSprite = "Btn_ShopTab_On";
        info.ShopTab[4].hoverSprite = "Btn_ShopTab_On";
        info.ShopTab[4].pressedSprite = "Btn_ShopTab_On";
        info.ShopTab[4].disabledSprite = "Btn_ShopTab_On";
    }

    /// <summary>
    /// With infinite stamina, a notice says so. Otherwise it opens the stamina popup with refill
    /// (shop), rewarded ad, infinity (special shop) and exit buttons.
    /// </summary>
    public void StaminaStatus()
    {
        if (Data.pData.IsInfStamina() || Data.pData.IsPermInfStamina())
        {
            GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/NoticePopup"));
            PopupInformation Info = obj.GetComponent<PopupInformation>();
            obj.transform.SetParent(UI_Camera);
            obj.transform.localPosition = new Vector3(0f, 0f, 0f);
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            if (SceneManager.GetActiveScene().name == "GameScene")
            {
                GameEngine.loadedObjects.Add(obj);
            }
            else
            {
                Global.loadedObjects.Add(obj);
            }
            obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
            obj.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

            obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
            obj.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][69];

            EventDelegate.Add(Info.btn_Yes.onClick, delegate
            {
                ExitButton(Info.btn_Yes.transform);
            });
        }
        else
        {
            // Marks that the regular stamina popup was opened; the StaminaTimer on it handles the
            // refill display.
            bOpenStaminaPopup = true;
            GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/StaminaPopup"));
            PopupInformation Info = obj.GetComponent<PopupInformation>();
            obj.transform.SetParent(UI_Camera);
            obj.transform.localPosition = new Vector3(0f, 0f, 0f);
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            if (SceneManager.GetActiveScene().name == "GameScene")
            {
                GameEngine.loadedObjects.Add(obj);
            }
            else
            {
                Global.loadedObjects.Add(obj);
            }
            for (int i = 0; i < Info.StaminaStrings.Length; i++)
            {
                Info.StaminaStrings[i].bitmapFont = Global.Fonts[Global.Language - 1];
            }
            Info.StaminaStrings[0].text = Global.Strings[0][33];
            Info.StaminaStrings[1].text = Global.Strings[0][31];
            Info.StaminaStrings[2].text = Global.Strings[0][32];
            Info.StaminaStrings[3].text = Global.Strings[0][68];

            // These buttons open the shop over this popup, so closing the shop returns here.
            EventDelegate.Add(Info.Stamina_btn_Refill.onClick, delegate
            {
                Shop((int)ShopPage.Stamina);
            });
            EventDelegate.Add(Info.Stamina_btn_WatchAd.onClick, delegate
            {
                WatchAdtoStamina(Info.Stamina_btn_WatchAd.gameObject);
            });
            EventDelegate.Add(Info.Stamina_btn_BuyInfinity.onClick, delegate
            {
                Shop((int)ShopPage.Special);
            });
            EventDelegate.Add(Info.Stamina_btn_Exit.onClick, delegate
            {
                ExitButton(Info.Stamina_btn_Exit.transform);
            });
        }
    }

    /// <summary>
    /// Plays rewarded video type 1, handled as the stamina case in HandleRewardAd, only while
    /// stamina is below Data.staminaMax. At full stamina it shows a notice whose text depends on
    /// the pressed button's name.
    /// </summary>
    public void WatchAdtoStamina(GameObject pressed)
    {
        if (Data.pData.GetStamina() < Data.staminaMax)
        {
            Global.pTP_ADMOB.RewardVideoShow(1);
        }
        else
        {
            NoticePopup(pressed.gameObject);
        }
    }

    /// <summary>
    /// Chapter-locked dialog. Adventure levels show a fixed message; other level types show the
    /// chapter number, 1-based, so chapter 2 appears as 3.
    /// </summary>
    public void ChapterLock(int chapter, int type)
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/AreaLockPopup"));
        PopupInformation Info = obj.GetComponent<PopupInformation>();
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(obj);
        }
        else
        {
            Global.loadedObjects.Add(obj);
        }
        for (int i = 0; i < Info.AreaLockStrings.Length; i++)
        {
            Info.AreaLockStrings[i].bitmapFont = Global.Fonts[Global.Language - 1];
        }
        Info.AreaLockStrings[0].text = Global.Strings[0][7];
        Info.AreaLockStrings[1].text = Global.Strings[0][30];
        Info.AreaLockStrings[2].text = Global.Strings[0][12];
        Info.AreaLockStrings[3].text = Global.Strings[0][13];
        if (Global.LevelType == MAIN.ADVENTURE)
        {
            Info.AreaLockStrings[4].text = (Global.Strings[0][11]);
        }
        else
        {
            Info.AreaLockStrings[4].text = (Global.Strings[0][84] + " " + (chapter + 1) + " " + Global.Strings[0][85]);
        }

        EventDelegate.Add(Info.Area_btn_Exit.onClick, delegate
        {
            ExitButton(Info.Area_btn_Exit.transform);
        });

        EventDelegate.Add(Info.Area_btn_Confirm.onClick, delegate
        {
            ExitButton(Info.Area_btn_Confirm.transform);
        });
    }

    /// <summary>
    /// Grants a rewarded-video reward by type: 0 gives 50 gems, 1 fills stamina, 2 grants one hint
    /// use in GameScene, 3 doubles the daily reward, 4 doubles a chapter reward. The types match
    /// the values passed to RewardVideoShow in this file. Touch blocking ends after every type.
    /// </summary>
    public void HandleRewardAd(int type)
    {
        // The next ad is requested before the reward is handled, so a video can be ready for the
        // next request.
        Global.pTP_ADMOB.RequestRewardAD();
        switch (type)
        {
            // Data.UseRewardCap is called before the 50 gems are added and saved.
            case 0:
                Data.UseRewardCap();
                Data.pData.AddCash(50);
                Player_IO.Save();
                bGem = true;
                GetPopup(50, 0, 0, false, true);
                bViewStaminaAD = true;
                if (SceneManager.GetActiveScene().name != "GameScene")
                {
                    if (GameObject.Find("ShowADPopup(Clone)") != null && GameObject.Find("ShowADPopup(Clone)").activeInHierarchy)
                    {
                        GameObject.Find("btn_ShowAD").GetComponent<ADButtonAlarm>().CheckAlarm();
                    }
                }
                else if (SceneManager.GetActiveScene().name == "GameScene")
                {
                    GameObject.Find("GameEngine").GetComponent<GameEngine>().CheckReawrdAD();
                }
                Global.FirebaseLog("Reward", "Gem", string.Empty);
                break;
            case 1:
                // Adds exactly the missing amount. For example, a max of 30 and current stamina of
                // 12 adds 18, and the popup shows 18.
                short plus = (short)(Data.staminaMax - Data.pData.GetStamina());
                Data.pData.AddStamina(plus);
                Player_IO.Save();
                if (GameObject.Find("StaminaPopup(Clone)") != null)
                {
                    GameObject.Find("StaminaPopup(Clone)").GetComponent<StaminaTimer>().StaminaFill();
                }
                bStamina = true;
                GetPopup(0, 0, plus, false, true);
                bViewStaminaAD = true;
                // The ad button alarm exists only in Main and LevelSelect, where this lookup
                // assumes an object named btn_ShowAD.
                if (SceneManager.GetActiveScene().name == "Main" || SceneManager.GetActiveScene().name == "LevelSelect")
                {
                    GameObject.Find("btn_ShowAD").GetComponent<ADButtonAlarm>().CheckAlarm();
                }
                if (GameObject.Find("ShowADPopup(Clone)") != null)
                {
                    ShowADPopupRefresh(GameObject.Find("ShowADPopup(Clone)").GetComponent<PopupInformation>());
                }
                // An open out-of-stamina dialog is closed through its No button, since the problem
                // it reported is gone.
                if (GameObject.Find("LackStamina(Clone)") != null)
                {
                    ExitButton(GameObject.Find("LackStamina(Clone)").GetComponent<PopupInformation>().btn_No.transform);
                }
                if (SceneManager.GetActiveScene().name == "GameScene")
                {
                    GameObject.Find("GameEngine").GetComponent<GameEngine>().CheckReawrdAD();
                }
                Global.FirebaseLog("Reward", "Stamina", string.Empty);
                break;
            // The hint reward sets flags on the game engine, closes the hint-ad popup if open and,
            // in GameScene, uses the hint immediately.
            case 2:
                bViewStaminaAD = true;
                GameEngine.engine.bViewHintAD = true;
                if (GameObject.Find("HintADPopup(Clone)") != null)
                {
                    ExitButton(GameObject.Find("HintADPopup(Clone)").GetComponent<PopupInformation>().btn_No.transform);
                }
                if (SceneManager.GetActiveScene().name == "GameScene")
                {
                    GameObject.Find("GameEngine").GetComponent<GameEngine>().CheckReawrdAD();
                    GameEngine.engine.UseHint();
                }
                Global.FirebaseLog("Reward", "Solution", string.Empty);
                break;
            // Daily and chapter rewards are doubled by setting ADBonus to 2 before calling
            // AfterADView on the open popup.
            case 3:
                if (GameObject.Find("DailyRewardPopup(Clone)") != null)
                {
                    GameObject.Find("DailyRewardPopup(Clone)").GetComponent<DailyReward>().ADBonus = 2;
                    GameObject.Find("DailyRewardPopup(Clone)").GetComponent<DailyReward>().AfterADView();
                }
                break;
            case 4:
                if (GameObject.Find("ChapterReward(Clone)") != null)
                {
                    GameObject.Find("ChapterReward(Clone)").GetComponent<ChapterRewardPopup>().ADBonus = 2;
                    GameObject.Find("ChapterReward(Clone)").GetComponent<ChapterRewardPopup>().AfterADView();
                }
                break;
        }

        // Runs after every type so input is restored after PreventTouchStart blocked it.
        PreventTouch.SetActive(false);
    }

    /// <summary>
    /// Blocks all touches until HandleRewardAd hides the blocker.
    /// </summary>
    public void PreventTouchStart()
    {
        PreventTouch.SetActive(true);
    }

    /// <summary>
    /// Blocks touches for one second and then releases them.
    /// </summary>
    private IEnumerator Prevent_Touch()
    {
        PreventTouch.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        PreventTouch.SetActive(false);
    }

    /// <summary>
    /// Review Yes handler. It pops the top stack entry, records the review as done, fades and
    /// destroys the review popup, then opens the store page.
    /// </summary>
    public void ConnectReview(GameObject popup)
    {
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.RemoveAt(GameEngine.loadedObjects.Count - 1);
        }
        else
        {
            Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);
        }
        Data.ReviewFinish();

        popup.GetComponent<TweenAlpha>().from = 1f;
        popup.GetComponent<TweenAlpha>().to = 0f;
        popup.GetComponent<TweenAlpha>().duration = 0.2f;
        popup.GetComponent<TweenAlpha>().ResetToBeginning();
        popup.GetComponent<TweenAlpha>().enabled = true;
        Destroy(popup, 0.2f);

        Application.OpenURL("https://store.example/app-page");
    }

    /// <summary>
    /// Opens the store page; the popup is left open.
    /// </summary>
    public void ConnectUpdatePage(Transform popup)
    {
        Application.OpenURL("https://store.example/app-page");
    }

    /// <summary>
    /// TV popup offering gems or stamina for a rewarded video. The stamina button's look depends on
    /// state, checked in this order: infinite stamina (disabled, gray), no ad loaded (default look,
    /// no alarm, new ad requested), full stamina (disabled, gray), otherwise enabled and blue with
    /// the alarm.
    /// </summary>
    public void ADPopup()
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/ShowADPopup"));
        PopupInformation Info = obj.GetComponent<PopupInformation>();
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(obj);
        }
        else
        {
            Global.loadedObjects.Add(obj);
        }
        Info.ShowAD_Title.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.ShowAD_Description.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.ShowAD_GetGem.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.ShowAD_GetStamina.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.ShowAD_ButtonText_Stamina.bitmapFont = Global.Fonts[Global.Language - 1];

        Info.ShowAD_GetStamina.text = Global.Strings[19][106];
        Info.ShowAD_Title.text = Global.Strings[7][7];
        Info.ShowAD_Description.text = Global.Strings[0][57];

        // Infinite stamina is checked first, so its text wins even when no ad is loaded.
        if (Data.pData.IsInfStamina() || Data.pData.IsPermInfStamina())
        {
            Info.ShowAD_ButtonText_Stamina.text = Global.Strings[0][70];
            Info.ShowAD_StaminaAD_Icon.SetActive(false);
            Info.ShowAD_ButtonText_Stamina.transform.localPosition = new Vector3(0f, 0f, 0f);
            Info.ShowAD_StaminaADButton.enabled = false;
            Info.ShowAD_StaminaADButton.GetComponent<UISprite>().spriteName = "Btn_Gray";
            Info.ShowAD_StaminaADButton.normalSprite = "Btn_Gray";
            Info.ShowAD_StaminaADButton.disabledSprite = "Btn_Gray";
            Info.ShowAD_StaminaADButton.pressedSprite = "Btn_Gray";
            Info.ShowAD_StaminaADButton.hoverSprite = "Btn_Gray";
            Info.ShowAD_StaminaADButton.transform.FindChild("img_Alarm").gameObject.SetActive(false);
        }
        else if (!Global.pTP_ADMOB.RewardVideoIsLoaded())
        {
            // While no ad is loaded the button keeps its prefab look and stays clickable; only the
            // alarm is hidden and a new ad is requested.
            Info.ShowAD_ButtonText_Stamina.text = Global.Strings[7][6];
            Info.ShowAD_StaminaADButton.transform.FindChild("img_Alarm").gameObject.SetActive(false);
            Global.pTP_ADMOB.RequestRewardAD();
        }
        else if (Data.pData.GetStamina() >= Data.staminaMax)
        {
            Info.ShowAD_ButtonText_Stamina.text = Global.Strings[0][59];
            Info.ShowAD_StaminaAD_Icon.SetActive(false);
            Info.ShowAD_ButtonText_Stamina.transform.localPosition = new Vector3(0f, 0f, 0f);
            Info.ShowAD_StaminaADButton.enabled = false;
            Info.ShowAD_StaminaADButton.GetComponent<UISprite>().spriteName = "Btn_Gray";
            Info.ShowAD_StaminaADButton.normalSprite = "Btn_Gray";
            Info.ShowAD_StaminaADButton.disabledSprite = "Btn_Gray";
            Info.ShowAD_StaminaADButton.pressedSprite = "Btn_Gray";
            Info.ShowAD_StaminaADButton.hoverSprite = "Btn_Gray";
            Info.ShowAD_StaminaADButton.transform.FindChild("img_Alarm").gameObject.SetActive(false);
        }
        else
        {
            Info.ShowAD_ButtonText_Stamina.text = Global.Strings[7][6];
            Info.ShowAD_StaminaAD_Icon.SetActive(true);
            Info.ShowAD_ButtonText_Stamina.transform.localPosition = new Vector3(30f, 0f, 0f);
            Info.ShowAD_StaminaADButton.enabled = true;
            Info.ShowAD_StaminaADButton.GetComponent<UISprite>().spriteName = "Btn_Blue";
            Info.ShowAD_StaminaADButton.normalSprite = "Btn_Blue";
            Info.ShowAD_StaminaADButton.disabledSprite = "Btn_Blue";
            Info.ShowAD_StaminaADButton.pressedSprite = "Btn_Blue";
            Info.ShowAD_StaminaADButton.hoverSprite = "Btn_Blue";
            Info.ShowAD_StaminaADButton.transform.FindChild("img_Alarm").gameObject.SetActive(true);
        }

        Global.FirebaseLog("Popup", "Television", string.Empty);

        EventDelegate.Add(Info.ShowAD_Help.onClick, delegate
        {
            NoticePopup(Info.ShowAD_Help.gameObject);
        });

        EventDelegate.Add(Info.ShowAD_GemADButton.onClick, delegate
        {
            Global.pTP_ADMOB.RewardVideoShow(0);
        });

        // The refresh runs right after the click, so the button reflects the state at that moment;
        // HandleRewardAd refreshes it again when the reward arrives.
        EventDelegate.Add(Info.ShowAD_StaminaADButton.onClick, delegate
        {
            WatchAdtoStamina(Info.ShowAD_StaminaADButton.gameObject);
            ShowADPopupRefresh(Info);
        });

        EventDelegate.Add(Info.ShowAD_ExitButton.onClick, delegate
        {
            ExitButton(Info.ShowAD_ExitButton.transform);
        });
    }

    /// <summary>
    /// Same stamina-button update as ADPopup, without the infinite-stamina case.
    /// </summary>
    public void ShowADPopupRefresh(PopupInformation Info)
    {
        if (!Global.pTP_ADMOB.RewardVideoIsLoaded())
        {
            Info.ShowAD_ButtonText_Stamina.text = Global.Strings[7][6];
            Info.ShowAD_StaminaADButton.transform.FindChild("img_Alarm").gameObject.SetActive(false);
            Global.pTP_ADMOB.RequestRewardAD();
        }
        else if (Data.pData.GetStamina() >= Data.staminaMax)
        {
            Info.ShowAD_ButtonText_Stamina.text = Global.Strings[0][59];
            Info.ShowAD_StaminaAD_Icon.SetActive(false);
            Info.ShowAD_ButtonText_Stamina.transform.localPosition = new Vector3(0f, 0f, 0f);
            Info.ShowAD_StaminaADButton.enabled = false;
            Info.ShowAD_StaminaADButton.GetComponent<UISprite>().spriteName = "Btn_Gray";
            Info.ShowAD_StaminaADButton.normalSprite = "Btn_Gray";
            Info.ShowAD_StaminaADButton.disabledSprite = "Btn_Gray";
            Info.ShowAD_StaminaADButton.pressedSprite = "Btn_Gray";
            Info.ShowAD_StaminaADButton.hoverSprite = "Btn_Gray";
            Info.ShowAD_StaminaADButton.transform.FindChild("img_Alarm").gameObject.SetActive(false);
        }
        else
        {
            Info.ShowAD_ButtonText_Stamina.text = Global.Strings[7][6];
            Info.ShowAD_StaminaAD_Icon.SetActive(true);
            Info.ShowAD_ButtonText_Stamina.transform.localPosition = new Vector3(30f, 0f, 0f);
            Info.ShowAD_StaminaADButton.enabled = true;
            Info.ShowAD_StaminaADButton.GetComponent<UISprite>().spriteName = "Btn_Blue";
            Info.ShowAD_StaminaADButton.normalSprite = "Btn_Blue";
            Info.ShowAD_StaminaADButton.disabledSprite = "Btn_Blue";
            Info.ShowAD_StaminaADButton.pressedSprite = "Btn_Blue";
            Info.ShowAD_StaminaADButton.hoverSprite = "Btn_Blue";
            Info.ShowAD_StaminaADButton.transform.FindChild("img_Alarm").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the update-notice prefab and registers it; its buttons are handled inside the prefab.
    /// </summary>
    public void UpdateNoticePopup()
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/UpdateNoticePopup"));
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(obj);
        }
        else
        {
            Global.loadedObjects.Add(obj);
        }
    }

    /// <summary>
    /// Offers a hint for watching a rewarded video of type 2, the hint case in HandleRewardAd.
    /// </summary>
    public void HintAD()
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/HintADPopup"));
        PopupInformation Info = obj.GetComponent<PopupInformation>();
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(obj);
        }
        else
        {
            Global.loadedObjects.Add(obj);
        }
        Info.HintAD_Title.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.HintAD_Descript.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.HintAD_btn_WatchAd.transform.FindChild("txt_AD").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        Info.HintAD_Title.text = Global.Strings[0][71];
        Info.HintAD_Descript.text = Global.Strings[0][72];
        Info.HintAD_btn_WatchAd.transform.FindChild("txt_AD").GetComponent<UILabel>().text = Global.Strings[0][31];

        EventDelegate.Add(Info.HintAD_btn_WatchAd.onClick, delegate
        {
            Global.pTP_ADMOB.RewardVideoShow(2);
        });
        EventDelegate.Add(Info.btn_No.onClick, delegate
        {
            ExitButton(Info.btn_No.transform);
        });

    }

    /// <summary>
    /// Closes the notice on top, if any, and takes the player to the Special shop tab, opening the
    /// shop when it is not already there.
    /// </summary>
    public void RemoveBannerAD()
    {
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            // In GameScene only a NoticePopup clone on top is closed; other scenes close the top
            // entry unconditionally.
            if (GameEngine.loadedObjects[GameEngine.loadedObjects.Count - 1].name == "NoticePopup(Clone)")
            {
                // Destruction is scheduled 0.2 seconds out before the fade is set up, so the same
                // object is still valid for the tween calls and the pop that follow.
                Destroy(GameEngine.loadedObjects[GameEngine.loadedObjects.Count - 1].gameObject, 0.2f);
                GameEngine.loadedObjects[GameEngine.loadedObjects.Count - 1].GetComponent<TweenAlpha>().from = 1f;
                GameEngine.loadedObjects[GameEngine.loadedObjects.Count - 1].GetComponent<TweenAlpha>().to = 0f;
                GameEngine.loadedObjects[GameEngine.loadedObjects.Count - 1].GetComponent<TweenAlpha>().duration = 0.2f;
                GameEngine.loadedObjects[GameEngine.loadedObjects.Count - 1].GetComponent<TweenAlpha>().ResetToBeginning();
                GameEngine.loadedObjects[GameEngine.loadedObjects.Count - 1].GetComponent<TweenAlpha>().enabled = true;
                GameEngine.loadedObjects.RemoveAt(GameEngine.loadedObjects.Count - 1);
            }
        }
        else
        {
            Destroy(Global.loadedObjects[Global.loadedObjects.Count - 1].gameObject, 0.2f);
            Global.loadedObjects[Global.loadedObjects.Count - 1].GetComponent<TweenAlpha>().from = 1f;
            Global.loadedObjects[Global.loadedObjects.Count - 1].GetComponent<TweenAlpha>().to = 0f;
            Global.loadedObjects[Global.loadedObjects.Count - 1].GetComponent<TweenAlpha>().duration = 0.2f;
            Global.loadedObjects[Global.loadedObjects.Count - 1].GetComponent<TweenAlpha>().ResetToBeginning();
            Global.loadedObjects[Global.loadedObjects.Count - 1].GetComponent<TweenAlpha>().enabled = true;
            Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);
        }
        // An active shop switches to its Special tab; with no shop, a new one opens on that page.
        // A shop that exists but is inactive is left as it is.
        if (GameObject.Find("ShopPopup(Clone)") != null)
        {
            if (GameObject.Find("ShopPopup(Clone)").activeInHierarchy)
            {
                SpecialTab(GameObject.Find("ShopPopup(Clone)").GetComponent<PopupInformation>());
            }
        }
        else
        {
            Shop((int)ShopPage.Special);
        }
        Global.FirebaseLog("RemoveBannerAD", "Clicked", string.Empty);
    }

    /// <summary>
    /// Skin purchase popup, always on the global stack. The skin number is 1-based: skin 1 shows
    /// Fox[0] and string 19's neighbour entry Strings[18][2].
    /// </summary>
    public void BuySkin(int SkinNum)
    {
        if (Global.isSFX)
        {
            Global.SFX.PlayOneShot(SoundManager.audioResource[60]);
        }
        GameObject obj = Instantiate(Resources.Load("Prefabs/Popups/GetSkin")) as GameObject;
        GetSkinPopup Info = obj.GetComponent<GetSkinPopup>();
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        Global.loadedObjects.Add(obj);

        Info.txt_Title.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.txt_Title.text = Global.Strings[0][7];

        Info.txt_Descript.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.txt_Descript.text = Global.Strings[18][SkinNum + 1] + " " +
            Global.Strings[0][96];

        // SkinNum 0 would index Fox[-1] and throw, so callers pass 1 or higher.
        Info.Fox[SkinNum - 1].SetActive(true);


        EventDelegate.Add(Info.btn_Yes.onClick, delegate
        {
            ExitButton(Info.btn_Yes.transform);
        });

    }

    /// <summary>
    /// Notice shown when a challenge is unlocked. On Yes it closes and plays the story for the
    /// selected chapter.
    /// </summary>
    public void NoticeUnlockChallenge()
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/NoticePopup"));
        PopupInformation Info = obj.GetComponent<PopupInformation>();
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        // Sorting order 22 draws it above other popups, and the fixed name lets other code find it
        // with GameObject.Find.
        obj.GetComponent<UIPanel>().sortingOrder = 22;
        obj.name = "NoticeUnlockChallenge";
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(obj);
        }
        else
        {
            Global.loadedObjects.Add(obj);
        }
        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][108];

        // Closes, starts ViewStory for Global.selectedChapter - 1, then disables Yes so a second
        // tap during the fade cannot start another story load.
        EventDelegate.Add(Info.btn_Yes.onClick, delegate
        {
            ExitButton(Info.btn_Yes.transform);
            ViewStory(Global.selectedChapter - 1);
            Info.btn_Yes.enabled = false;
        });
    }

    /// <summary>
    /// Asks the player to log in to Game Center before restoring.
    /// </summary>
    public void NoticeLoginGameCenter()
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/NoticePopup"));
        PopupInformation Info = obj.GetComponent<PopupInformation>();
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(obj);
        }
        else
        {
            Global.loadedObjects.Add(obj);
        }
        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][109];

        EventDelegate.Add(Info.btn_Yes.onClick, delegate
        {
            ExitButton(Info.btn_Yes.transform);
        });
    }

    /// <summary>
    /// Shown by SetUserName when the submitted name is empty.
    /// </summary>
    public void NoticeNameLength()
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/NoticePopup"));
        PopupInformation Info = obj.GetComponent<PopupInformation>();
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(obj);
        }
        else
        {
            Global.loadedObjects.Add(obj);
        }
        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        obj.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[19][111];

        EventDelegate.Add(Info.btn_Yes.onClick, delegate
        {
            ExitButton(Info.btn_Yes.transform);
        });
    }

    /// <summary>
    /// Restore-account question using the link-account prefab with one description line. Yes
    /// overwrites local data from the server and restarts from PreLoad; No closes.
    /// </summary>
    public void NoticeRestoreAccount()
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/LinkAccountPopup"));
        PopupInformation Info = obj.GetComponent<PopupInformation>();
        obj.transform.SetParent(UI_Camera);
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(obj);
        }
        else
        {
            Global.loadedObjects.Add(obj);
        }
        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        Info.LinkAccount_txt_Description_1.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.LinkAccount_txt_Description_2.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.LinkAccount_txt_Yes.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.LinkAccount_txt_No.bitmapFont = Global.Fonts[Global.Language - 1];

        obj.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        Info.LinkAccount_txt_Description_1.text = Global.Strings[0][110];
        Info.LinkAccount_txt_Description_2.gameObject.SetActive(false);
        Info.LinkAccount_txt_Yes.text = Global.Strings[0][5];
        Info.LinkAccount_txt_No.text = Global.Strings[0][6];

        // Clears the creation flags and destroys the persistent objects so PreLoad rebuilds them
        // for the restored account instead of keeping the old ones.
        EventDelegate.Add(Info.LinkAccount_btn_Yes.onClick, delegate
        {
            Global.pNetwork.CHANGE_PLAYER_DATA(true);
            Global.bCreated = false;
            MainSound.bCreated = false;
            PrologueSound.bCreated = false;
            Global.bLoaded = false;
            Destroy(GameObject.Find("GameObject"));
            Destroy(GameObject.Find("PrologueSound"));
            Destroy(GameObject.Find("MainSound"));
            SceneManager.LoadScene("PreLoad");
        });

        EventDelegate.Add(Info.LinkAccount_btn_No.onClick, delegate
        {
            ExitButton(Info.btn_No.transform);
        });
    }

    /// <summary>
    /// Copies the shown map link to the clipboard.
    /// </summary>
    public void CopyURL()
    {
        UniClipboard.SetText(ShareURL.text);
    }

    /// <summary>
    /// Shares a localized message plus the map link through the service named by the pressed
    /// button, after the network check. Unknown button names share nothing.
    /// </summary>
    public void ShareCustomMap(GameObject pressed)
    {
        string sharetext = Global.Strings[19][110] + " " + ShareURL.text;
        checkNetwork.CheckNetwork();
        if (Global.bConnectNetwork)
        {
            switch (pressed.gameObject.name)
            {
                case "btn_ShareFacebook":
                    SPShareUtility.FacebookShare(sharetext);
                    break;
                case "btn_ShareTwitter":
                    SPShareUtility.TwitterShare(sharetext);
                    break;
                case "btn_ShareInstagram":
                    Singleton<SPInstagram>.Instance.Share(null, sharetext);
                    break;
                case "btn_ShareEtc":
                    SPShareUtility.ShareMedia("Share Your Level!", sharetext);
                    break;
            }
        }
        else
        {
            DisconnectNetwork();
        }
    }

    /// <summary>
    /// Mirrors the input's current text into the given label.
    /// </summary>
    public void OnChangeName(UIInput input, UILabel name)
    {
        name.text = input.value;
    }
}
