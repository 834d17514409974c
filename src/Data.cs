/*
 * Holds the game's shared static state and moves it between PlayerPrefs, the Global fields and the
 * player save object `pData`. Init writes a default for each missing PlayerPrefs key. LoadData
 * then reads those keys back into Global and pData, so Init has to run first. `pData` must be
 * assigned before LoadData or any stamina, statistic or skin-purchase method runs. UpdateTime
 * measures wall-clock ticks since `timeSinceLastSave`, adds whole seconds to the play-time counter
 * and passes the raw ticks to UpdateStamina. UpdateStamina counts `staminaCooltime` down and
 * grants stamina. Notification reads the same countdown to schedule local notifications.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts;
using UnityEngine.SceneManagement;
using Assets.SimpleAndroidNotifications;

public class Data
{
    /// <summary>
    /// 6,000,000,000 ticks at 100 ns each is 600 seconds, that is 10 minutes.
    /// </summary>
    public static long nRewardCooldown = 6000000000L;
    /// <summary>
    /// Uses of the reward cap that are left. RefreshRewardCap resets it to 5 and UseRewardCap
    /// lowers it by one. Each change is persisted under "RewardCap", and LoadData restores it with
    /// 5 as the default.
    /// </summary>
    public static int nRewardCap = 5;

    /// <summary>
    /// The player's save object. Every stamina, play-statistic and skin-purchase method here
    /// dereferences it, so it has to be set before those are called.
    /// </summary>
    public static PlayerData pData;
    public static int staminaMax = 5;
    /// <summary>
    /// Length of one stamina refill period in ticks (600 seconds). `staminaCooltime` is reset to
    /// this value whenever stamina is full.
    /// </summary>
    static long staminaUpdateTime = 6000000000L;
    /// <summary>
    /// Ticks left until the next single stamina point. UpdateStamina and CheckOfflineStamina count
    /// it down, and Init starts it at one full period.
    /// </summary>
    public static long staminaCooltime;
    /// <summary>
    /// Whether stamina was at or above `staminaMax` at the last check. It is recomputed on every
    /// stamina update.
    /// </summary>
    static bool bStaminaFull = true;
    public static bool bNotify = true;
    /// <summary>
    /// Set when a stamina-full notification is scheduled and cleared by CancelStaminaNotification.
    /// </summary>
    static bool bNotified = false;


    //Infinity Stamina
    static long InfStaminaTime = 864000000000L;
    /// <summary>
    /// Ticks left on the timed infinite-stamina item. UpdateStamina recomputes it as
    /// `InfStaminaTime` (864,000,000,000 ticks, that is 24 hours) minus the time since purchase.
    /// </summary>
    public static long InfStaminaRemain = 0L;
    /// <summary>
    /// Item id whose recorded purchase time drives the 24-hour infinite-stamina countdown in
    /// UpdateStamina.
    /// </summary>
    public static string strISpid = "stellarfox_item_infinity_energy_1day";
    public static string strPermISpis = "stellarfox_item_infinity_energy_permanent";

    //Shop data
    public static long rewardTime;
    /// <summary>
    /// 864,000,000,000 ticks is one day.
    /// </summary>
    public static long nDailyRewardCooldown = 864000000000L;
    public static bool bViewChallengeTutorial = false;

    //Daily Reward
    public static int nDailyRewardNum = 1;

    //TimestampForWhenSaved
    public static long timeSinceLastSave;

    //Chapter-LevelAccess
    public static int[] chapterPrice;

    //Data Items
    public static string[] datastrings = new string[] { "TotalStrokes", "TotalRetries", "TotalFreshRetries", "TotalDirtyRetries", "StarsCollected", "ClonesCreated", "TotalDeaths", "TotalStagesCleared", "TotalPlayed" };

    /// <summary>
    /// Seeds each PlayerPrefs key that is absent with the current Global or static value and leaves
    /// existing keys untouched. This lets LoadData parse every key without a fallback. It also
    /// loads the chapter story flags, starts the stamina countdown and rebuilds `chapterPrice` on
    /// every call.
    /// </summary>
    public static void Init()
    {
        // Cleared here and later overwritten by LoadData from the "RewardTime" key.
        rewardTime = 0;

        //set up player prefs
        if (!PlayerPrefs.HasKey("RewardTime"))
            PlayerPrefs.SetString("RewardTime", "0");

        //Save Finish Prologue
        if (!PlayerPrefs.HasKey("bFinishPrologue"))
            PlayerPrefs.SetInt("bFinishPrologue", Global.finishPrologue);

        //Save Latest Played Story Chapter
        if (!PlayerPrefs.HasKey("LatestPlayChapter"))
            PlayerPrefs.SetInt("LatestPlayChapter", Global.nLatestChapter);

        //Save Latest Played Challenge Chapter
        if (!PlayerPrefs.HasKey("LatestPlayChallengeChapter"))
            PlayerPrefs.SetInt("LatestPlayChallengeChapter", Global.nLatestChallengeChapter);

        //Save Latest Played Stage
        if (!PlayerPrefs.HasKey("LatestPlayStage"))
            PlayerPrefs.SetInt("LatestPlayStage", Global.nLatestStage);

        //Save Latest Played  Challenge Stage
        if (!PlayerPrefs.HasKey("LatestPlayStage_Ch"))
            PlayerPrefs.SetInt("LatestPlayStage_Ch", Global.nLatestChallengeStage);

        //Save Latest Stage
        if (!PlayerPrefs.HasKey("LatestStage"))
            PlayerPrefs.SetInt("LatestStage", Global.selectedLevel);

        //Save Custom Latest Type
        if (!PlayerPrefs.HasKey("LatestCustomType"))
            PlayerPrefs.SetInt("LatestCustomType", Global.nSelectedCustomType);

        //Save OnOff of Recording
        if (!PlayerPrefs.HasKey("Recording"))
            PlayerPrefs.SetString("Recording", Global.isRecording.ToString());

        //Save and Control BGM of game
        if (!PlayerPrefs.HasKey("BGM"))
            PlayerPrefs.SetString("BGM", Global.isBGM.ToString());

        //Save and Control sound effect of game
        if (!PlayerPrefs.HasKey("SFX"))
            PlayerPrefs.SetString("SFX", Global.isSFX.ToString());

        //Save and Control Hint tutorial of game
        if (!PlayerPrefs.HasKey("HintTutorial"))
            PlayerPrefs.SetString("HintTutorial", Global.bIsFirstHint.ToString());

        //Save OnOff of Notification
        if (!PlayerPrefs.HasKey("Notification"))
            PlayerPrefs.SetString("Notification", bNotify.ToString());

        //Save Review
        if (!PlayerPrefs.HasKey("Review"))
            PlayerPrefs.SetString("Review", Global.bFinishReview.ToString());

        // Stored as an int. The flags above are stored as their `ToString` text ("True"/"False"),
        // and LoadData parses them back with `Convert.ToBoolean`.
        if (!PlayerPrefs.HasKey("ReviewCount"))
            PlayerPrefs.SetInt("ReviewCount", Global.nReviewCount);

        //Load Local Language
        if (!PlayerPrefs.HasKey("Language"))
            Global.GetLocalLanguage();

        //RESOLUTION설정
        if (!PlayerPrefs.HasKey("Resolution"))
            Global.SetResolution();

        //Save Resolution Change
        if (!PlayerPrefs.HasKey("ChangeResolution"))
            PlayerPrefs.SetString("ChangeResolution", Global.bChangedResMode.ToString());

        //Save Story/Challenge/Custom Mode
        if (!PlayerPrefs.HasKey("LevelType"))
            PlayerPrefs.SetInt("LevelType", Global.LevelType);

        //Save Start Time On Launch
        if (!PlayerPrefs.HasKey("StartTime"))
            PlayerPrefs.SetInt("StartTime", Global.startTime);

        //Save "Do Not Ask Again" For Update Notice
        if (!PlayerPrefs.HasKey("DoNotAsk"))
            PlayerPrefs.SetString("DoNotAsk", Global.bDoNotAsk.ToString());

        //Save Challenge Tutorial
        if (!PlayerPrefs.HasKey("ChallengeTutorial"))
            PlayerPrefs.SetString("ChallengeTutorial", bViewChallengeTutorial.ToString());

        if (!PlayerPrefs.HasKey("SetDifficulty"))
            PlayerPrefs.SetInt("SetDifficulty", Global.nMapEditorDifficulty);


        // Five entries. Index i holds key "ChapterStory_" + (i+1), so index 0 reads
        // "ChapterStory_1", and a missing key yields 0.
        Global.bViewStories = new int[5];
        for (int i = 0; i < 5; ++i) 
        {
            Global.bViewStories[i] = PlayerPrefs.GetInt("ChapterStory_" + (i + 1), 0);
        }

        // Starts the countdown at a full period. CheckOfflineStamina then subtracts any offline
        // time from it.
        staminaCooltime = staminaUpdateTime;

        //Set Chapter Price
        chapterPrice = new int[4];
        // Fixed prices for indices 0 to 3, rewritten each time Init runs.
        chapterPrice[0] = 20;
        chapterPrice[1] = 27;
        chapterPrice[2] = 40;
        chapterPrice[3] = 80;
    }

    /// <summary>
    /// Reads the stored skin index (0 when the key is missing) and loads that skin's player, star
    /// and death-star prefabs from Resources into Global. An index other than 0, 1 or 2 matches no
    /// case and leaves the earlier references in place.
    /// </summary>
    public static void LoadSkinData()
    {
        Global.nSelectedSkin = PlayerPrefs.GetInt("Skin");
        switch (Global.nSelectedSkin)
        {
            case 0:
                Global.Player = Resources.Load<Transform>("Prefabs/Player_0");
                Global.Star = Resources.Load<Transform>("Prefabs/Star");
                Global.BlackStar = Resources.Load<Transform>("Prefabs/DeathStar");
                break;
            case 1:
                Global.Player = Resources.Load<Transform>("Prefabs/Player_1");
                Global.Star = Resources.Load<Transform>("Prefabs/Star_Skin_1");
                Global.BlackStar = Resources.Load<Transform>("Prefabs/DeathStar_Skin_1");
                break;
            case 2:
                Global.Player = Resources.Load<Transform>("Prefabs/Player_2");
                Global.Star = Resources.Load<Transform>("Prefabs/Star_Skin_2");
                Global.BlackStar = Resources.Load<Transform>("Prefabs/DeathStar_Skin_2");
                break;
        }

        // Renames the loaded prefab assets so that objects from every skin share the same base
        // names.
        Global.Player.name = "Player";
        Global.Star.name = "Star";
        Global.BlackStar.name = "DeathStar";
    }

    /// <summary>
    /// Persists `Global.nSelectedSkin` and then loads the same prefabs as LoadSkinData. The caller
    /// must set the index before calling.
    /// </summary>
    public static void SelectSkin()
    {
        PlayerPrefs.SetInt("Skin", Global.nSelectedSkin);

        switch (Global.nSelectedSkin)
        {
            case 0:
                Global.Player = Resources.Load<Transform>("Prefabs/Player_0");
                Global.Star = Resources.Load<Transform>("Prefabs/Star");
                Global.BlackStar = Resources.Load<Transform>("Prefabs/DeathStar");
                break;
            case 1:
                Global.Player = Resources.Load<Transform>("Prefabs/Player_1");
                Global.Star = Resources.Load<Transform>("Prefabs/Star_Skin_1");
                Global.BlackStar = Resources.Load<Transform>("Prefabs/DeathStar_Skin_1");
                break;
            case 2:
                Global.Player = Resources.Load<Transform>("Prefabs/Player_2");
                Global.Star = Resources.Load<Transform>("Prefabs/Star_Skin_2");
                Global.BlackStar = Resources.Load<Transform>("Prefabs/DeathStar_Skin_2");
                break;
        }

        Global.Player.name = "Player";
        Global.Star.name = "Star";
        Global.BlackStar.name = "DeathStar";
    }

    /// <summary>
    /// Records the purchase on `pData` and writes the save immediately, so the skin stays owned if
    /// the game closes right after.
    /// </summary>
    public static void BuySkin(int id)
    {
        pData.PurchaseSkin(id);
        Player_IO.Save();
    }



    /// <summary>
    /// Persists `Global.Language`, so the caller changes the global first.
    /// </summary>
    public static void LanguageChanged()
    {
        PlayerPrefs.SetInt("Language", Global.Language);
    }

    /// <summary>
    /// One-way: it only ever sets the flag to true and stores it as text.
    /// </summary>
    public static void ChangeResolution()
    {
        Global.bChangedResMode = true;
        PlayerPrefs.SetString("ChangeResolution", Global.bChangedResMode.ToString());
    }

    /// <summary>
    /// Toggles rather than sets, so two calls return the flag to its old value.
    /// </summary>
    public static void ReviewFinish()
    {
        Global.bFinishReview = !Global.bFinishReview;
        PlayerPrefs.SetString("Review", Global.bFinishReview.ToString());
    }

    /// <summary>
    /// Increments and stores the counter as an int. LoadData reads it back with 0 as the default.
    /// </summary>
    public static void ReviewCount()
    {
        Global.nReviewCount++;
        PlayerPrefs.SetInt("ReviewCount", Global.nReviewCount);
    }

    /// <summary>
    /// Toggles the flag and persists it as "True"/"False" text.
    /// </summary>
    public static void ChangeNotify()
    {
        bNotify = !bNotify;
        PlayerPrefs.SetString("Notification", bNotify.ToString());
    }

    public static void RefreshRewardCap()
    {
        nRewardCap = 5;
        PlayerPrefs.SetInt("RewardCap", nRewardCap);
    }

    public static void UseRewardCap()
    {
        nRewardCap--;
        PlayerPrefs.SetInt("RewardCap", nRewardCap);
    }

    public static int GetRewardCap()
    {
        return nRewardCap;
    }

    /// <summary>
    /// Only runs once `Global.bLoaded` is set, and acts only after at least 10,000,000 ticks (1 s)
    /// have built up. For example, 2.5 s elapsed is 25,000,000 ticks, so 2 seconds go to
    /// TotalPlayed and the 0.5 s remainder is dropped from it. UpdateStamina still receives the
    /// full 25,000,000 ticks.
    /// </summary>
    public static void UpdateTime()
    {
        if (Global.bLoaded)
        {
            long now = System.DateTime.Now.Ticks;
            long timeDifference = now - timeSinceLastSave;

            if (timeDifference >= 10000000)
            {
                // Moves the reference point to now. The next call then measures only new time.
                timeSinceLastSave = now;
                int seconds = (int)(timeDifference / 10000000);
                Data.pData.playData["TotalPlayed"] += seconds;
                PlayerPrefs.SetInt("TotalPlayed", Data.pData.playData["TotalPlayed"]);

                // The stamina countdown gets the exact tick difference, not the truncated seconds.
                UpdateStamina(timeDifference);
            }
        }
    }

    /// <summary>
    /// Credits regeneration for the time since `pData`'s stored stamina update time. For example,
    /// with stamina 2 of 5 and 15,000,000,000 ticks (25 min) elapsed, 15e9/6e9 gives 2 refills.
    /// That is capped by the 3 missing points, so stamina becomes 4. The 3,000,000,000-tick (5 min)
    /// remainder then comes off `staminaCooltime`.
    /// </summary>
    public static void CheckOfflineStamina()
    {
        if (Data.pData.GetStamina() >= Data.staminaMax)
        {
            Data.bStaminaFull = true;
        }
        else
        {
            Data.bStaminaFull = false;
            long elapsed = System.DateTime.Now.Ticks - Data.pData.GetStaminaUpdateTime();
            // The Min cap keeps stamina from passing `staminaMax`: with 1 point missing and 5
            // periods elapsed, only 1 point is added.
            int addedStaminas = System.Math.Min((int)(elapsed / staminaUpdateTime), staminaMax - Data.pData.GetStamina());

            if (addedStaminas > 0)
            {
                Data.pData.AddStamina((short)addedStaminas);

                if (Data.pData.GetStamina() == staminaMax)
                {
                    Data.bStaminaFull = true;
                }

                // Stamps the stored update time with now after granting points, so the next
                // offline check counts from here.
                Data.pData.SetStaminaUpdateTime();
                Player_IO.Save();

                // Only the part of a period not turned into points is taken off the live
                // countdown.
                staminaCooltime -= elapsed % staminaUpdateTime;
            }
            else
            {
                // Less than one period passed, so the whole elapsed time comes off the countdown.
                staminaCooltime -= elapsed;
            }
        }
    }

    /// <summary>
    /// A zero `timeSinceLastSave` is first set to now, which makes the gap 0. A gap of 3 hours or
    /// more reloads the "Main" scene. UpdateTime advances `timeSinceLastSave` every second, so the
    /// gap measures time since UpdateTime last ran.
    /// </summary>
    public static void CheckOfflineTime()
    {
        if (timeSinceLastSave == 0)
        {
            timeSinceLastSave = System.DateTime.Now.Ticks;
        }

        long timegap = System.DateTime.Now.Ticks - timeSinceLastSave;

        //1 tick = 100 nanoseconds
        if (timegap >= 108000000000L)//3 hours = 10800 seconds = 108,000,000,000 ticks
        {
            SceneManager.LoadScene("Main");
        }
    }

    /// <summary>
    /// Uses the same gap as CheckOfflineTime with a 1-second threshold. In "GameScene", it calls
    /// the engine's HomeButton only when loading is done and `GameEngine.loadedObjects` is empty.
    /// </summary>
    public static void CheckNoneFocusTime()
    {
        if (timeSinceLastSave == 0)
        {
            timeSinceLastSave = System.DateTime.Now.Ticks;
        }

        long timegap = System.DateTime.Now.Ticks - timeSinceLastSave;

        if (timegap >= 10000000L)//1sec = 10,000,000 ticks
        {
            if (SceneManager.GetActiveScene().name == "GameScene")
            {

                // Relies on a GameObject named "GameEngine" carrying a GameEngine component in
                // that scene.
                if (GameObject.Find("GameEngine").GetComponent<GameEngine>().bDoneLoading && GameEngine.loadedObjects.Count == 0)
                    GameObject.Find("GameEngine").GetComponent<GameEngine>().HomeButton();
            }
        }
    }

    /// <summary>
    /// Cancels every pending notification and reschedules them: stamina-full (only when stamina is
    /// below max), the daily reward, and the 3-day and 7-day reminders.
    /// </summary>
    public static void Notification()
    {
        NotificationHelper.CancelAll();

        //Receive Stamina
        short stamina = Data.pData.GetStamina();
        if (stamina < Data.staminaMax)
        {
            // Points still missing, minus the one already counting down. For example, stamina 2 of
            // 5 gives 2 later refills. With 4 minutes left on the countdown, the delay is 2×10 min
            // + 4 min = 24 minutes.
            int laterRefills = Data.staminaMax - stamina - 1;

            long untilFull = laterRefills * Data.staminaUpdateTime + Data.staminaCooltime;

            // A zero or negative delay schedules nothing and leaves `bNotified` unchanged.
            if (untilFull > 0)
            {
                NotificationHelper.SendWithAppIcon(System.TimeSpan.FromTicks(untilFull), Global.Strings[0][38], Global.Strings[0][37], new Color(0, 0.6f, 1), NotificationIcon.Star);
                Data.bNotified = true;
            }
        }

        //Daily Reward
        if (System.DateTime.Now.Hour < 4)
        {
            System.DateTime today = System.DateTime.Today;

            // 648,000,000,000 ticks is 18 hours, so before 04:00 the daily-reward notice targets
            // 18:00 today.
            long notifyTime = today.Ticks + 648000000000L;

            NotificationHelper.SendWithAppIcon(System.TimeSpan.FromTicks(notifyTime - System.DateTime.Now.Ticks), Global.Strings[0][99], Global.Strings[0][102], new Color(0, 0.6f, 1), NotificationIcon.Star);
        }
        else
        {
            long today = System.DateTime.Today.Ticks;
            long notifyOffset = 648000000000L;
            // One day minus the time since midnight reaches the next midnight, and adding 18 hours
            // gives 18:00 tomorrow. For example, at 10:00 that is 24h − 10h + 18h = 32 hours
            // ahead.
            long tomorrowNotify = 864000000000L - (System.DateTime.Now.Ticks - today) + notifyOffset;

            NotificationHelper.SendWithAppIcon(System.TimeSpan.FromTicks(tomorrowNotify), Global.Strings[0][99], Global.Strings[0][102], new Color(0, 0.6f, 1), NotificationIcon.Star);
        }


        //Remind
        NotificationHelper.SendWithAppIcon(System.TimeSpan.FromDays(3), Global.Strings[0][100], Global.Strings[0][102], new Color(0, 0.6f, 1), NotificationIcon.Star);
        // Like the 3-day reminder, this one is relative to the call. Because CancelAll runs first,
        // each call pushes both reminders out again.
        NotificationHelper.SendWithAppIcon(System.TimeSpan.FromDays(7), Global.Strings[0][101], Global.Strings[0][102], new Color(0, 0.6f, 1), NotificationIcon.Star);
    }

    /// <summary>
    /// Takes one point through `pData`, stamps the update time so offline regeneration counts from
    /// now, and saves.
    /// </summary>
    public static void UseStamina()
    {
        Data.pData.UseStamina();
        Data.pData.SetStaminaUpdateTime();
        Player_IO.Save();
    }

    /// <summary>
    /// Clears the flag and cancels all pending notifications, not only the stamina one.
    /// </summary>
    public static void CancelStaminaNotification()
    {
        Data.bNotified = false;
        NotificationHelper.CancelAll();
    }

    /// <summary>
    /// Permanent infinite stamina returns at once, which also skips the timed-item expiry check
    /// below. At max, the countdown is held at a full period. Below max, it is lowered by the
    /// elapsed ticks. At most one point is added per call, and a countdown still negative after
    /// adding a period yields another point on the next call.
    /// </summary>
    public static void UpdateStamina(long timesincelastframe)
    {
        if (Data.pData.IsPermInfStamina())
            return;

        if (Data.pData.GetStamina() >= Data.staminaMax)
        {
            Data.bStaminaFull = true;
            // Holding the countdown at a full period means regeneration starts fresh once a point
            // is spent.
            Data.staminaCooltime = Data.staminaUpdateTime;
        }
        else if (Data.pData.GetStamina() < Data.staminaMax)
        {
            if (Data.bStaminaFull)
            {
                Data.bStaminaFull = false;
            }

            Data.staminaCooltime -= timesincelastframe;

            if (Data.staminaCooltime <= 0)
            {
                Data.pData.AddStamina();
                Data.pData.SetStaminaUpdateTime();

                Player_IO.Save();

                // Adding rather than assigning keeps any overshoot. For example, 0.4 s left and 1
                // s elapsed gives −0.6 s, which becomes 600 − 0.6 seconds.
                Data.staminaCooltime += Data.staminaUpdateTime;
            }
        }

        if (Data.pData.IsInfStamina())
        {
            // For example, an item bought 20 hours ago has 24 − 20 = 4 hours left. At zero or
            // below, the purchase is removed and the flag cleared.
            InfStaminaRemain = InfStaminaTime - (System.DateTime.Now.Ticks - Data.pData.SIGetPurchasedTime(strISpid));
            if (InfStaminaRemain <= 0)
            {
                Data.pData.SIUnPurchaseSpcItem(strISpid);
                Data.pData.SetInfStamina(false);
            }
        }
    }

    /// <summary>
    /// Increments the named counter and persists it. The key must already be in `playData`, because
    /// the Dictionary indexer throws KeyNotFoundException otherwise. LoadData adds every
    /// `datastrings` key.
    /// </summary>
    public static void SaveData(string updateData)
    {
        Data.pData.playData[updateData]++;
        PlayerPrefs.SetInt(updateData, Data.pData.playData[updateData]);
    }

    /// <summary>
    /// Writes each counter in `datastrings` to PlayerPrefs under its own name.
    /// </summary>
    public static void SaveAll()
    {
        foreach (string s in datastrings)
        {
            PlayerPrefs.SetInt(s, Data.pData.playData[s]);
        }
    }

    /// <summary>
    /// Fills `pData.playData` and the Global settings from PlayerPrefs. It then pads `pData`'s
    /// chapter lists, registers skins and rewards, ensures skin 0 is owned, and saves. It expects
    /// Init to have run so that the string keys parsed below exist.
    /// </summary>
    public static void LoadData()
    {
        // Creates the dictionary when the save has none, so the loop below can add keys.
        if (Data.pData.playData == null)
            Data.pData.playData = new Dictionary<string, int>();

        foreach (string s in datastrings)
        {
            // Existing keys take the PlayerPrefs value (0 when absent), and keys new to the save
            // start at 0.
            if (Data.pData.playData.ContainsKey(s))
                Data.pData.playData[s] = PlayerPrefs.GetInt(s);
            else
                Data.pData.playData.Add(s, 0);
        }

        // `long.Parse` needs the key present, and Init guarantees it by writing "0".
        rewardTime = long.Parse(PlayerPrefs.GetString("RewardTime"));

        Global.finishPrologue = PlayerPrefs.GetInt("bFinishPrologue");

        Global.LevelType = PlayerPrefs.GetInt("LevelType", 0);

        Global.nMapEditorDifficulty = PlayerPrefs.GetInt("SetDifficulty", 0);

        // The defaults of 1 apply when a key was never written.
        Global.selectedChapter = PlayerPrefs.GetInt("LatestChapter", 1);
        Global.selectedLevel = PlayerPrefs.GetInt("LatestStage", 1);

        Global.nLatestChapter = PlayerPrefs.GetInt("LatestPlayChapter", 1);
        Global.nLatestChallengeChapter = PlayerPrefs.GetInt("LatestPlayChallengeChapter", 1);
        Global.nLatestStage = PlayerPrefs.GetInt("LatestPlayStage", 1);
        Global.nLatestChallengeStage = PlayerPrefs.GetInt("LatestPlayStage_Ch", 1);

        // `Convert.ToBoolean` parses the "True"/"False" text written by Init and by the setters
        // above.
        Global.isRecording = System.Convert.ToBoolean(PlayerPrefs.GetString("Recording"));
        Global.isBGM = System.Convert.ToBoolean(PlayerPrefs.GetString("BGM"));
        Global.isSFX = System.Convert.ToBoolean(PlayerPrefs.GetString("SFX"));

        Global.bIsFirstHint = System.Convert.ToBoolean(PlayerPrefs.GetString("HintTutorial"));

        bNotify = System.Convert.ToBoolean(PlayerPrefs.GetString("Notification"));
        Global.bFinishReview = System.Convert.ToBoolean(PlayerPrefs.GetString("Review"));
        Global.nReviewCount = PlayerPrefs.GetInt("ReviewCount", 0);

        Global.Language = PlayerPrefs.GetInt("Language");

        Global.bChangedResMode = System.Convert.ToBoolean(PlayerPrefs.GetString("ChangeResolution"));
        Global.bResolutionMode = PlayerPrefs.GetInt("Resolution");

        Global.startTime = PlayerPrefs.GetInt("StartTime", 0);

        Global.bDoNotAsk = System.Convert.ToBoolean(PlayerPrefs.GetString("DoNotAsk"));

        bViewChallengeTutorial = System.Convert.ToBoolean(PlayerPrefs.GetString("ChallengeTutorial"));

        Global.nSelectedSkin = PlayerPrefs.GetInt("Skin", 0);
        nRewardCap = PlayerPrefs.GetInt("RewardCap", 5);

        Global.nSelectedCustomType = PlayerPrefs.GetInt("LatestCustomType", 1);

        // Restarts the reference point so that the first UpdateTime after loading does not count
        // time from before it.
        timeSinceLastSave = System.DateTime.Now.Ticks;


        // Adds any chapters the save lacks for type 0, using each chapter's level count. For
        // example, 3 stored and 5 defined adds the chapters at indices 3 and 4. Type 1 below does
        // the same for challenge chapters.
        int chapterCount = pData.getChapterCount(0);
        if (chapterCount < Global.chapterLevelCount.Length)
            for (int c = chapterCount; c < Global.chapterLevelCount.Length; c++)
                pData.AddChapter(Global.chapterLevelCount[c], 0);

        chapterCount = pData.getChapterCount(1);
        if (chapterCount < Global.challengeLevelCount.Length)
            for (int c = chapterCount; c < Global.challengeLevelCount.Length; c++)
                pData.AddChapter(Global.challengeLevelCount[c], 1);

        // Registers skins by price and index on every load.
        pData.AddSkin(0, 0);//normalskin
        pData.AddSkin(0, 1);//skin1
        pData.AddSkin(300, 2);//skin2
        pData.AddSkin(300, 3);//skin3

        pData.SetSkinPrice(300, 2);

        pData.AddReward(0, 1, 5, 1);

        // Makes sure the default skin is owned.
        if (!pData.isSkinPurchased(0))
            pData.PurchaseSkin(0);

        // Saves once, after all the padding and registration.
        Player_IO.Save();
    }

    /// <summary>
    /// Deletes every PlayerPrefs key. Init has to run again before LoadData, or the parse of
    /// "RewardTime" gets an empty string and throws FormatException.
    /// </summary>
    public static void ResetData()
    {
        PlayerPrefs.DeleteAll();
        timeSinceLastSave = System.DateTime.Now.Ticks;
    }

    /// <summary>
    /// Empties all four shop lists.
    /// </summary>
    public static void ResetShopData()
    {
        staminaShop.Clear();
        solutionShop.Clear();
        gemShop.Clear();
        specialShop.Clear();
    }

    /// <summary>
    /// Shop items by category, shared statically and emptied together by ResetShopData.
    /// </summary>
    public static List<ShopItem> staminaShop = new List<ShopItem>();
    public static List<ShopItem> solutionShop = new List<ShopItem>();
    public static List<ShopItem> gemShop = new List<ShopItem>();
    public static List<ShopItem> specialShop = new List<ShopItem>();
}
