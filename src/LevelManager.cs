/*
 * Runs the level-select scene in one of two modes: the built-in chapter or challenge list, and the
 * custom-map list. In the built-in mode, level buttons are built from text assets under Resources
 * and placed in a staggered grid. In the custom-map mode, map records arrive through DBHelper
 * callbacks into MapList and are rebuilt as rows in NGUI grids. Start picks the mode from
 * Global.nMode and Global.C_Type, sets up music, panels and fonts, then draws the stamina icons.
 * Picking a built-in level checks stamina and fades into the Loading scene, while picking a custom
 * map shows a preview first and LoadLevel_CustomMap starts play. Update keeps the stamina icons
 * and the daily countdown current from shared Global and Data.pData state.
 */
using Assets.Scripts;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// One instance per level-select scene; Start stores it in the static levelManager field so code
/// without a reference can reach its public methods.
/// </summary>
public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Holds one built-in level's resource name. The segment after the first '_' or '.' becomes the
    /// number shown on the button, and the whole name is passed to Level_IO.LoadLevel_Game on
    /// click.
    /// </summary>
    [Serializable]
    public class LevelInfo
    {
        public string LevelText;
    }

    /// <summary>
    /// Background music source taken from MainSound.BGM in Start; the scene-leaving coroutines
    /// tween its volume to zero before loading.
    /// </summary>
    private AudioSource audiosource = null;
    /// <summary>
    /// Start replaces this with the scene's PopupManager component in both of its branches, so the
    /// popup calls below go to that component.
    /// </summary>
    private PopupManager popupManager = new PopupManager();
    /// <summary>
    /// Reused by DataUI, which empties it before building each label so one label's text never
    /// carries into the next.
    /// </summary>
    private StringBuilder sb = new StringBuilder();

    /// <summary>
    /// Set in Start to the running instance.
    /// </summary>
    public static LevelManager levelManager;
    /// <summary>
    /// Found by name in Start and hidden in both setup branches.
    /// </summary>
    public static GameObject BannerAD;
    public AudioClip mainBGM;
    public GameObject levelbutton;
    public GameObject customLevelbutton;
    public Transform Spacer;
    public Transform Spacer_2;
    public GameObject CustomScroll_1;
    public GameObject CustomScroll_2;
    public GameObject TitlePanel_Default;
    public GameObject TitlePanel_Daily;
    public GameObject TitlePanel_Random;
    public GameObject TitlePanel_Ranking;
    public GameObject DragArea_1;
    public GameObject DragArea_2;
    /// <summary>
    /// Filled by getLevelList_Game in sorted order; CreateLevelButton reads it with the same index
    /// it stores as the button's stageNum.
    /// </summary>
    public List<LevelInfo> levellist = new List<LevelInfo>();
    public UILabel chapterNum, totalRating, chapterRating, chapterTitle;
    public GameObject overStamina;
    public Transform staminaGrid;
    /// <summary>
    /// Stamina icons, dimmed from index 0 upward: with stamina s below Data.staminaMax, icons 0
    /// through staminaMax - s - 1 are drawn at half alpha.
    /// </summary>
    public UISprite[] staminas = new UISprite[5];
    public GameObject Arcade_Reward, Daily_Reward;
    public GameObject Challenge_Stars;
    public AudioClip buttonSound;
    public GameObject AdventureStar, ChallengeStar, CustomMapStar;
    public GameObject AdventureStar_Under, ChallengeStar_Under;
    public GameObject wasteStaminaEffect;
    public GameObject chargeStaminaEffect;
    public GameObject ViewStory;

    //Custom Map Editor
    public GameObject MapEditor_Mode;
    public GameObject Loading;
    public UILabel NonSelectLevel_txt, LevelList_txt, Likes, Share, Play;
    public UILabel map_All_txt, map_Daily_txt, map_Preview_txt, map_Difficulty_easy, map_Difficulty_normal, map_Difficulty_hard;
    public UILabel Share_title, Share_description;

    /// <summary>
    /// Latched by the first locked button that is built, so nLatestOpenLevel is written once per
    /// scene.
    /// </summary>
    private bool bLocked = false;
    /// <summary>
    /// Instantiated built-in level buttons; HighlightLevel scans them, and LoadLevel_Game turns off
    /// all their colliders once a level is chosen.
    /// </summary>
    private List<GameObject> buttonList = new List<GameObject>();
    /// <summary>
    /// Seconds used by every fade tween and by the wait before each scene load, so the load happens
    /// just as the fade ends.
    /// </summary>
    public float fadeDuration = 0.5f;
    /// <summary>
    /// Index before the first locked level, e.g. a first locked button at index 7 gives 6; stays -1
    /// when every built button is unlocked.
    /// </summary>
    private int nLatestOpenLevel = -1;
    /// <summary>
    /// Maps owned by the current player, fetched in Start; CheckMyMap searches it so the player's
    /// own maps skip the stamina check.
    /// </summary>
    public static List<MapData> MyMaps = new List<MapData>();
    public GameObject LoadingCancel;

    /// <summary>
    /// Black overlay found in Start; its alpha is tweened to 1 before each scene change.
    /// </summary>
    private UISprite fade;

    public GameObject MapEditor_Preview;
    public SpriteRenderer CustomBackground;
    /// <summary>
    /// Map records now listed; each DBHelper callback replaces the whole list, and
    /// CreateLevelButton and the click handlers read it by index.
    /// </summary>
    public List<MapData> MapList = new List<MapData>();
    /// <summary>
    /// Buttons of the listed custom maps; every selection resets them all to the default sprite,
    /// and the list is cleared before a new fetch.
    /// </summary>
    public List<UIButton> CustomMapButtons = new List<UIButton>();
    /// <summary>
    /// Replaced with a fresh MapUser on each FavoriteMap call, so the entry added to the favorites
    /// list is never reused for another map.
    /// </summary>
    private MapUser mapUser = new MapUser();
    /// <summary>
    /// Difficulty sent with the Random search, kept in step with Global.nMapEditorDifficulty: 0
    /// Easy, 1 Normal, 2 Hard.
    /// </summary>
    private GameDifficulty difficulty;
    public UIButton[] DifficultyButtons;
    public UILabel NoneSelectLevel;
    public GameObject SearchingMap;
    public UILabel Daily_RemainTime;
    /// <summary>
    /// Set by ParsingTime once the server time has been handled; WaitCheckResetTime waits on it
    /// before building the daily list.
    /// </summary>
    private bool bCheckReset = false;
    private Scene currentScene;
    /// <summary>
    /// Root of the map shown in the preview; ScenePreview destroys the previous one before making a
    /// new one.
    /// </summary>
    private GameObject Map;
    public UIButton[] PreviewButtons;
    /// <summary>
    /// Ticks left until the daily reset, recomputed each frame by Update only in daily custom-map
    /// mode; StartLoadLevel_Game refetches instead of playing when it is zero or less.
    /// </summary>
    private long remainTime;
    /// <summary>
    /// Row of the custom map last selected; the preview, favorite, share and play actions all act
    /// on it.
    /// </summary>
    public CustomLevelButton CurrentMapData;
    private bool bRefreshDaily;

    /// <summary>
    /// Orders level assets by number instead of plain text. The second name segment is left-padded
    /// with zeros to ten characters before the segments are joined without separators, so Level_2
    /// becomes Level0000000002 and sorts before Level_10, which becomes Level0000000010. Each name
    /// needs a '_' or '.' and a second segment of at most ten characters, or the indexing or the
    /// padding count fails.
    /// </summary>
    public class TextAssetComparer : IComparer<TextAsset>
    {
        public int Compare(TextAsset x, TextAsset y)
        {
            var aSplitName = x.name.Split('_', '.');
            var bSplitName = y.name.Split('_', '.');

            int maxDigits_a = 10 - aSplitName[1].Length;
            int maxDigits_b = 10 - bSplitName[1].Length;

            aSplitName[1] = aSplitName[1].Insert(0, new string('0', maxDigits_a));
            bSplitName[1] = bSplitName[1].Insert(0, new string('0', maxDigits_b));

            var a = string.Join(string.Empty, aSplitName);
            var b = string.Join(string.Empty, bSplitName);

            return a.CompareTo(b);
        }
    }

    /// <summary>
    /// Same zero-padding comparison applied to file names that keep their extension: map_3.xml
    /// becomes map0000000003xml, so the extension only matters after the number.
    /// </summary>
    public class LevelNumberComparer : IComparer<System.IO.FileInfo>
    {
        public int Compare(System.IO.FileInfo x, System.IO.FileInfo y)
        {
            var aSplitName = x.Name.Split('_', '.');
            var bSplitName = y.Name.Split('_', '.');

            int maxDigits_a = 10 - aSplitName[1].Length;
            int maxDigits_b = 10 - bSplitName[1].Length;

            aSplitName[1] = aSplitName[1].Insert(0, new string('0', maxDigits_a));
            bSplitName[1] = bSplitName[1].Insert(0, new string('0', maxDigits_b));

            var a = string.Join(string.Empty, aSplitName);
            var b = string.Join(string.Empty, bSplitName);

            return a.CompareTo(b);
        }
    }

    /// <summary>
    /// Runs once on scene load. It sets the singleton, clears the object registries and loads
    /// custom-map user data before any list is built. It then takes the built-in or the custom-map
    /// setup path and ends with the popup flags and the stamina icons shared by both.
    /// </summary>
    private void Start()
    {
        levelManager = this;

        // Both registries are emptied so objects recorded in an earlier scene are not carried into
        // this one.
        Global.loadedObjects.Clear();

        GameEngine.loadedObjects.Clear();

        Global.GetCustomMapUserData();

        Global.bViewStoryGameScene = false;

        audiosource = MainSound.BGM;

        // Before the prologue is finished, a source with no clip gets the clip from
        // SoundManager.audioResource[67] and starts it; enabled follows the music setting.
        if (Global.finishPrologue == 0)
        {
            if (audiosource.clip == null)
            {
                audiosource.enabled = Global.isBGM;
                audiosource.clip = SoundManager.audioResource[67];
                audiosource.Play();
            }
        }
        // Any source still disabled, including one just left off above because music is off, is
        // set again from the music setting, given the same clip and full volume, and started.
        if (!audiosource.enabled)
        {
            audiosource.enabled = Global.isBGM;
            audiosource.clip = SoundManager.audioResource[67];
            audiosource.volume = 1f;
            audiosource.Play();
        }

        //UI 초기화
        if (Global.nMode == Global.Mode.Game_Play && Global.C_Type == default(Global.CustomMapLevelSelectType))
        {
            // Reached only for normal play with C_Type at its default value; every other
            // combination, custom-map play included, takes the editor branch below. The preview
            // and editor panels are hidden so only the built-in grid shows.
            MapEditor_Preview.SetActive(false);
            CustomBackground.gameObject.SetActive(false);
            MapEditor_Mode.SetActive(false);
            BannerAD = GameObject.Find("BannerAD");
            BannerAD.SetActive(false);
            // FillList_Game starts a coroutine, so buttons appear one by one after Start returns;
            // DataUI fills the rating and chapter labels right away.
            FillList_Game();
            DataUI();

            popupManager = GameObject.Find("PopupManager").GetComponent<PopupManager>();
            fade = GameObject.Find("FadeBlack").GetComponent<UISprite>();

            if (Global.LevelType == MAIN.ADVENTURE)
            {
                Arcade_Reward.SetActive(true);
                Challenge_Stars.SetActive(false);
                AdventureStar.SetActive(true);
                ChallengeStar.SetActive(false);
                AdventureStar_Under.SetActive(false);
                ChallengeStar_Under.SetActive(false);

                // Chapters 3 to 5 place their background higher (0.9, 1.33 and 0.9 units). A
                // selected chapter outside 1 to 5 gets no background.
                if (Global.selectedChapter == 1)
                    Instantiate(Resources.Load("Prefabs/SelectBackground_1"), new Vector3(0, 0, 0), Quaternion.identity);
                else if (Global.selectedChapter == 2)
                    Instantiate(Resources.Load("Prefabs/SelectBackground_2"), new Vector3(0, 0, 0), Quaternion.identity);
                else if (Global.selectedChapter == 3)
                    Instantiate(Resources.Load("Prefabs/SelectBackground_3"), new Vector3(0, 0+0.9f, 0), Quaternion.identity);
                else if (Global.selectedChapter == 4)
                    Instantiate(Resources.Load("Prefabs/SelectBackground_4"), new Vector3(0, 0+1.33f, 0), Quaternion.identity);
                else if (Global.selectedChapter == 5)
                    Instantiate(Resources.Load("Prefabs/SelectBackground_5"), new Vector3(0, 0+0.9f, 0), Quaternion.identity);
            }
            else if (Global.LevelType == MAIN.CHALLENGE)
            {
                // Challenge mode uses the same chapter backgrounds and swaps only which star icon
                // is visible.
                Arcade_Reward.SetActive(true);
                Challenge_Stars.SetActive(false);
                ChallengeStar.SetActive(true);
                AdventureStar.SetActive(false);
                AdventureStar_Under.SetActive(false);
                ChallengeStar_Under.SetActive(false);

                if (Global.selectedChapter == 1)
                    Instantiate(Resources.Load("Prefabs/SelectBackground_1"), new Vector3(0, 0, 0), Quaternion.identity);
                else if (Global.selectedChapter == 2)
                    Instantiate(Resources.Load("Prefabs/SelectBackground_2"), new Vector3(0, 0, 0), Quaternion.identity);
                else if (Global.selectedChapter == 3)
                    Instantiate(Resources.Load("Prefabs/SelectBackground_3"), new Vector3(0, 0+0.9f, 0), Quaternion.identity);
                else if (Global.selectedChapter == 4)
                    Instantiate(Resources.Load("Prefabs/SelectBackground_4"), new Vector3(0, 0+1.33f, 0), Quaternion.identity);
                else if (Global.selectedChapter == 5)
                    Instantiate(Resources.Load("Prefabs/SelectBackground_5"), new Vector3(0, 0+0.9f, 0), Quaternion.identity);
            }

            if (Global.LevelType == MAIN.ADVENTURE)
                ViewStory.SetActive(true);
            else
                ViewStory.SetActive(false);

            // Offers a chapter's story once, when bViewStories has 0 for it. For chapter 3 this
            // checks bViewStories[1] and passes 2 to ViewStory, matching the index StartLoadStory
            // stores in nViewStoryChapter.
            if (Global.selectedChapter > 1 && Global.LevelType == MAIN.ADVENTURE && Global.bViewStories[Global.selectedChapter - 2] == 0)
            {
                Global.bViewStoryPopup = false;
                popupManager.ViewStory(Global.selectedChapter - 1);
            }
        }

        //Map Editor
        else
        {
            // Restores the difficulty saved by SelectDifficulties; any value other than 0, 1 or 2
            // leaves the field unchanged.
            switch (Global.nMapEditorDifficulty)
            {
                case 0:
                    difficulty = GameDifficulty.Easy;
                    break;
                case 1:
                    difficulty = GameDifficulty.Normal;
                    break;
                case 2:
                    difficulty = GameDifficulty.Hard;
                    break;
            }

            // Shows the drag area, title panel and scroll view that suit Global.C_Type before the
            // list is fetched.
            SetPanels();

            AdventureStar.SetActive(false);
            CustomMapStar.SetActive(true);
            ViewStory.SetActive(false);

            NoneSelectLevel.transform.parent.gameObject.SetActive(true);

            BannerAD = GameObject.Find("BannerAD");
            BannerAD.SetActive(false);

            popupManager = GameObject.Find("PopupManager").GetComponent<PopupManager>();
            fade = GameObject.Find("FadeBlack").GetComponent<UISprite>();

            MapEditor_Mode.SetActive(true);
            MapEditor_Preview.SetActive(true);
            Arcade_Reward.SetActive(false);

            // Global.Language counts from 1, so the font for language n is Global.Fonts[n - 1];
            // the same index is used for every label in this scene.
            chapterNum.bitmapFont = Global.Fonts[Global.Language - 1];
            totalRating.bitmapFont = Global.Fonts[Global.Language - 1];
            chapterTitle.bitmapFont = Global.Fonts[Global.Language - 1];
            NonSelectLevel_txt.bitmapFont = Global.Fonts[Global.Language - 1];
            LevelList_txt.bitmapFont = Global.Fonts[Global.Language - 1];
            Likes.bitmapFont = Global.Fonts[Global.Language - 1];
            Share.bitmapFont = Global.Fonts[Global.Language - 1];
            Play.bitmapFont = Global.Fonts[Global.Language - 1];
            map_All_txt.bitmapFont = Global.Fonts[Global.Language - 1];
            map_Daily_txt.bitmapFont = Global.Fonts[Global.Language - 1];
            map_Preview_txt.bitmapFont = Global.Fonts[Global.Language - 1];
            map_Difficulty_easy.bitmapFont = Global.Fonts[Global.Language - 1];
            map_Difficulty_normal.bitmapFont = Global.Fonts[Global.Language - 1];
            map_Difficulty_hard.bitmapFont = Global.Fonts[Global.Language - 1];
            Share_title.bitmapFont = Global.Fonts[Global.Language - 1];
            Share_description.bitmapFont = Global.Fonts[Global.Language - 1];

            // All labels in this mode come from table 19 of Global.Strings; the share popup title
            // reuses the Share button's entry.
            NonSelectLevel_txt.text = Global.Strings[19][17];
            LevelList_txt.text = Global.Strings[19][21];
            Likes.text = Global.Strings[19][18];
            Share.text = Global.Strings[19][19];
            Play.text = Global.Strings[19][20];
            map_All_txt.text = Global.Strings[19][25];
            map_Daily_txt.text = Global.Strings[19][26];
            map_Preview_txt.text = Global.Strings[19][27];
            map_Difficulty_easy.text = Global.Strings[19][88];
            map_Difficulty_normal.text = Global.Strings[19][89];
            map_Difficulty_hard.text = Global.Strings[19][90];

            Share_title.text = Global.Strings[19][19];
            Share_description.text = Global.Strings[19][76];


            // In this mode the total shows the star count from the custom-map user data instead of
            // the value DataUI would compute.
            totalRating.text = Global.userData.star.ToString();
            chapterNum.text = Global.Strings[3][3];


            // With infinite stamina the stamina check is skipped anyway, so the owned-map list is
            // fetched only when it can change the outcome; otherwise MyMaps keeps its previous
            // contents.
            if (!Data.pData.IsInfStamina())
            {
                DBHelper.Instance.SearchMap(Data.pData.GetUUID().ToString(), maps =>
                {
                    if (maps != null)
                        LevelManager.MyMaps = maps;
                });
            }

            // Starts the fetch for the current list type; the buttons are built later in its
            // callbacks.
            DownLoadMapData();
        }

        //팝업창
        if ((Global.bViewPrologue && Global.bViewStoryPopup) || Global.bViewCredit || (Global.bViewStory && Global.bViewStoryPopup))
        {
            // Reopens the settings popup after the prologue or a story with the popup flag set, or
            // after the credits. Only the first set flag, in prologue, credit, story order, is
            // cleared, so if two are set only one is cleared on this visit.
            popupManager.Settings();

            if (Global.bViewPrologue)
                Global.bViewPrologue = false;
            else if (Global.bViewCredit)
                Global.bViewCredit = false;
            else if (Global.bViewStory)
                Global.bViewStory = false;
        }
        else
        {
            // Without a popup all three flags are cleared so none of them affects a later visit.
            Global.bViewPrologue = false;
            Global.bViewCredit = false;
            Global.bViewStory = false;
        }

        Global.mainState = 2;

        // Draws the first stamina state and records Global.currentStamina, which UpdateStamina
        // later uses to find the icons that were just refilled.
        StaminaIndicator();
    }

    /// <summary>
    /// Searches MyMaps by map id, one entry at a time; an empty list or no match gives false.
    /// </summary>
    public static bool CheckMyMap(string mapid)
    {
        if (MyMaps.Count > 0)
        {
            for (int i = 0; i < MyMaps.Count; i++)
            {
                if (MyMaps[i].mapid == mapid)
                    return true;
            }

            return false;
        }

        else
            return false;
    }

    /// <summary>
    /// Loads every text asset in the chapter's or challenge's Resources folder and returns their
    /// names in numeric order. Chapter 2 in adventure mode reads Levels/Chapter2/.
    /// </summary>
    private List<LevelInfo> getLevelList_Game()
    {
        var ret = new List<LevelInfo>();
        string dirPath = null;

        if (Global.LevelType == MAIN.ADVENTURE)
            dirPath = "Levels/Chapter" + Global.selectedChapter + "/";
        else if (Global.LevelType == MAIN.CHALLENGE)
            dirPath = "Levels/Challenge" + Global.selectedChapter + "/";

        var files = Resources.LoadAll<TextAsset>(dirPath);
        // Resources.LoadAll gives no order, so the assets are sorted by level number before they
        // become button indexes.
        Array.Sort(files, new TextAssetComparer());

        foreach (var file in files)
        {
            var info = new LevelInfo();
            info.LevelText = file.name;

            ret.Add(info);
        }

        return ret;
    }

    /// <summary>
    /// Lists level files in a map folder on disk and returns the names ending in an xml extension,
    /// sorted by their number.
    /// </summary>
    private List<LevelInfo> getLevelList_Editor()
    {
        var ret = new List<LevelInfo>();
        var rootPath = "";

        // Desktop builds read the folder under Application.dataPath; other devices use the
        // writable Application.persistentDataPath.
        if (SystemInfo.deviceType == DeviceType.Desktop)
            rootPath = Application.dataPath;
        else
            rootPath = Application.persistentDataPath;

        var directoryInfo = new DirectoryInfo(rootPath + "/map");
        var fileInfo = directoryInfo.GetFiles();
        // Every file in the folder is sorted before the xml filter, so each file name must suit
        // LevelNumberComparer.
        Array.Sort(fileInfo, new LevelNumberComparer());

        foreach (var file in fileInfo)
        {
            // Contains rather than equality, so any extension that includes xml is accepted.
            if (file.Extension.Contains("xml"))
            {
                var info = new LevelInfo();
                info.LevelText = file.Name;

                ret.Add(info);
            }
        }

        return ret;
    }

    /// <summary>
    /// Clears the custom-map grids and starts the fetch for Global.C_Type; each callback that
    /// receives a non-null list replaces MapList and rebuilds the buttons. CreateLevelButton_Editor
    /// turns off the loading overlay when it builds the last button or reaches 40. A null or empty
    /// result leaves the overlay on, and CheckLoadingTime shows LoadingCancel after ten seconds.
    /// </summary>
    public void DownLoadMapData()
    {
        StartLoading();
        // Grid children are removed only when MapList already held entries.
        if (MapList.Count > 0)
        {
            if (Spacer.childCount > 0)
                NGUITools.DestroyChildren(Spacer);

            if (Spacer_2.childCount > 0)
                NGUITools.DestroyChildren(Spacer_2);
        }

        if (CustomMapButtons.Count > 0)
            CustomMapButtons.Clear();

        switch (Global.C_Type)
        {
            case Global.CustomMapLevelSelectType.MyMap:
                DBHelper.Instance.SearchMap(Data.pData.GetUUID().ToString(), maps =>
                {
                    if (maps != null)
                    {
                        MapList = maps;
                        FillList_Editor(false);
                    }
                });

                break;

            // The daily list needs both callbacks. The maps callback starts WaitCheckResetTime,
            // which builds nothing until ParsingTime, fed by the time callback, sets bCheckReset.
            // The coroutine is started by name so StopCheckCoroutine can stop it.
            case Global.CustomMapLevelSelectType.DailyMap:
                DBHelper.Instance.getDailyMap(maps =>
                {
                    if (maps != null)
                    {
                        // The old list object is emptied first, then Global.DailyMapList and
                        // MapList both point at the new list.
                        Global.DailyMapList.Clear();
                        Global.DailyMapList = maps;
                        MapList = maps;

                        StartCoroutine("WaitCheckResetTime");
                    }
                },
                time =>
                {
                    ParsingTime(time);
                });

                break;

            case Global.CustomMapLevelSelectType.Ranking:
                DBHelper.Instance.TopPlayMap(maps =>
                {
                    if (maps != null)
                    {
                        MapList = maps;
                        FillList_Editor(false);
                    }
                });

                break;

            case Global.CustomMapLevelSelectType.Random:
                DBHelper.Instance.SearchMap(difficulty, maps =>
                {
                    if (maps != null)
                    {
                        MapList = maps;
                        FillList_Editor(false);
                    }
                });

                break;

            // The favorites search takes ids only, so they are copied out of the user's favorite
            // entries in their stored order.
            case Global.CustomMapLevelSelectType.Favorites:
                List<string> mapids = new List<string>();
                for (int i = 0; i < Global.userData.favorites.Count; i++)
                {
                    mapids.Add(Global.userData.favorites[i].mapid);
                }

                DBHelper.Instance.SearchMap(mapids, maps =>
                {
                    if (maps != null)
                    {
                        MapList = maps;
                        FillList_Editor(false);
                    }
                });

                break;
        }
    }

    /// <summary>
    /// Polls once per frame until bCheckReset is set, then builds the daily buttons in forward
    /// order. bCheckReset is only ever set to true in this class, so after the first time check a
    /// later daily fetch builds its list as soon as the coroutine starts.
    /// </summary>
    private IEnumerator WaitCheckResetTime()
    {
        while (true)
        {
            if (bCheckReset == true)
            {
                FillList_Editor(true);
                break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Reads the level names and then starts the staggered button build.
    /// </summary>
    private void FillList_Game()
    {
        levellist = getLevelList_Game();
        StartCoroutine(CreateLevelButton_Game());
    }

    /// <summary>
    /// reverse = true builds from index 0 upward, which the daily list uses; false builds from the
    /// last record down.
    /// </summary>
    public void FillList_Editor(bool reverse)
    {
        CreateLevelButton_Editor(reverse);
    }

    /// <summary>
    /// Lays the buttons out in diagonal runs of three: column i / 3 * 2 + i % 3 and row 2 - (i + i
    /// / 17) % 3, scaled by the saved camera scale. The i / 17 term shifts the row pattern by one
    /// from level 17 onward, so level 17 starts a new run at the top row.
    /// </summary>
    private IEnumerator CreateLevelButton_Game()
    {
        float scale = 10f / Global.fSaveCamScale;
        float offset = 2.4f * scale;
        float x_pos = -14.35f * scale;
        float y_pos = -2f;

        // Loops over the level count set for the chapter, not over the assets found; indexes past
        // levellist build nothing but still wait 0.03 s.
        for (var i = 0; i < Global.chapterLevelCount[Global.selectedChapter - 1][0]; i++)
        {
            if (i < levellist.Count)
            {
                // With fSaveCamScale 10, scale is 1 and offset 2.4: i = 4 gives column 3 and row
                // 1, so x = -14.35 + 3 × 2.4 = -7.15 and y = -2 + 2.4 = 0.4.
                CreateLevelButton(i, x_pos + (i / 3 * 2 + i % 3) * offset, y_pos + (2 - (i + i / 17) % 3) * offset);
            }
            // Runs after each new button so the last-played stage lights up as soon as its button
            // exists.
            HighlightLevel();
            yield return new WaitForSeconds(0.03f);
        }
    }

    /// <summary>
    /// Builds at most 40 custom-map rows; the grid components place them, so every row is created
    /// at the origin.
    /// </summary>
    private void CreateLevelButton_Editor(bool upperAlign)
    {
        if (upperAlign)
        {
            for (int i = 0; i < MapList.Count; i++)
            {
                CreateLevelButton(i, 0, 0);

                // The overlay closes on the last record or at the cap, whichever comes first.
                if (i == MapList.Count - 1)
                    CancelLoading();

                // i + 1 counts the rows built so far, so the forward build stops after index 39.
                if (i + 1 >= 40)
                {
                    CancelLoading();
                    break;
                }
            }
        }

        else // downAlign
        {
            int cnt = 0;

            // Built from the last record down, so the newest entries of a longer list are the 40
            // kept; cnt counts rows because i counts downward.
            for (int i = MapList.Count - 1; i >= 0; i--)
            {
                cnt++;

                CreateLevelButton(i, 0, 0);

                if (i == 0)
                    CancelLoading();

                if (cnt >= 40)
                {
                    CancelLoading();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Each list type shows its own drag area and title panel. My Maps and Favorites use the first
    /// scroll view, and Daily, Random and Ranking use the second.
    /// </summary>
    private void SetPanels()
    {
        switch (Global.C_Type)
        {
            case Global.CustomMapLevelSelectType.MyMap:
                DragArea_1.SetActive(true);
                TitlePanel_Default.SetActive(true);

                CustomScroll_1.SetActive(true);
                CustomScroll_2.SetActive(false);

                chapterTitle.text = Global.Strings[19][2];

                break;

            case Global.CustomMapLevelSelectType.Favorites:
                DragArea_1.SetActive(true);
                TitlePanel_Default.SetActive(true);

                CustomScroll_1.SetActive(true);
                CustomScroll_2.SetActive(false);

                chapterTitle.text = Global.Strings[19][6];
                break;

            case Global.CustomMapLevelSelectType.DailyMap:
                DragArea_2.SetActive(true);
                TitlePanel_Daily.SetActive(true);

                CustomScroll_1.SetActive(false);
                CustomScroll_2.SetActive(true);

                chapterTitle.text = Global.Strings[19][3];

                break;

            case Global.CustomMapLevelSelectType.Random:
                DragArea_2.SetActive(true);
                TitlePanel_Random.SetActive(true);

                CustomScroll_1.SetActive(false);
                CustomScroll_2.SetActive(true);

                // All difficulty buttons are reset to the unselected sprite in every state before
                // the saved one is marked.
                for (int i = 0; i < DifficultyButtons.Length; i++)
                {
                    DifficultyButtons[i].enabled = true;
                    DifficultyButtons[i].GetComponent<UISprite>().spriteName = "CustomLevelListSelectBtn_False";
                    DifficultyButtons[i].normalSprite = "CustomLevelListSelectBtn_False";
                    DifficultyButtons[i].hoverSprite = "CustomLevelListSelectBtn_False";
                    DifficultyButtons[i].pressedSprite = "CustomLevelListSelectBtn_False";
                    DifficultyButtons[i].disabledSprite = "CustomLevelListSelectBtn_False";
                }

                // The selected difficulty button is disabled so it can't be pressed again;
                // Global.nMapEditorDifficulty must be a valid index into DifficultyButtons.
                DifficultyButtons[Global.nMapEditorDifficulty].enabled = false;
                DifficultyButtons[Global.nMapEditorDifficulty].GetComponent<UISprite>().spriteName = "CustomLevelListSelectBtn_Active";
                DifficultyButtons[Global.nMapEditorDifficulty].normalSprite = "CustomLevelListSelectBtn_Active";
                DifficultyButtons[Global.nMapEditorDifficulty].hoverSprite = "CustomLevelListSelectBtn_Active";
                DifficultyButtons[Global.nMapEditorDifficulty].pressedSprite = "CustomLevelListSelectBtn_Active";
                DifficultyButtons[Global.nMapEditorDifficulty].disabledSprite = "CustomLevelListSelectBtn_Active";

                chapterTitle.text = Global.Strings[19][5];

                break;

            case Global.CustomMapLevelSelectType.Ranking:
                DragArea_2.SetActive(true);
                TitlePanel_Ranking.SetActive(true);

                CustomScroll_1.SetActive(false);
                CustomScroll_2.SetActive(true);

                chapterTitle.text = Global.Strings[19][4];

                break;
        }
    }

    /// <summary>
    /// Builds one list button for index i. In game play it is a built-in level button placed at (x,
    /// y), with its lock state, stars and click handler. Otherwise it is a custom-map row filled
    /// from MapList[i] and placed under one of the two grids by list type.
    /// </summary>
    private void CreateLevelButton(int i, float x, float y)
    {
        //게임 선택 생성 버튼
        if (Global.nMode == Global.Mode.Game_Play)
        {
            GameObject level = Instantiate(levelbutton, new Vector3(x, y, -1), Quaternion.identity) as GameObject;
            LevelButton button = level.GetComponent<LevelButton>();
            button.LevelText.bitmapFont = Global.Fonts[Global.Language - 1];

            // The second name segment is the number shown on the button; the full name is kept for
            // loading.
            var filename = levellist[i].LevelText;
            var numtext = filename.Split('_', '.');

            buttonList.Add(level);
            // The button is created at its world position first, then parented to the UI camera
            // and given unit local scale.
            level.transform.SetParent(GameObject.Find("UI_Camera").transform);
            level.transform.localScale = new Vector3(1f, 1f, 1f);
            button.LevelText.text = numtext[1];
            button.stageNum = i;

            // Chapter and stage are both zero-based in this call, hence selectedChapter - 1 and i.
            button.unlocked = Data.pData.GetLevelAvailability(Global.selectedChapter - 1, i, Global.LevelType);

            if (button.unlocked)
            {
                level.transform.FindChild("LevelButton").GetComponent<UIButton>().isEnabled = true;
                button.img_Lock.SetActive(false);
                button.LevelText.gameObject.SetActive(true);
                button.Star1.SetActive(true);
                button.Star2.SetActive(true);
                button.Star3.SetActive(true);
            }
            else
            {
                level.transform.FindChild("LevelButton").GetComponent<UIButton>().isEnabled = false;
                button.img_Lock.SetActive(true);
                button.LevelText.gameObject.SetActive(false);
                button.Star1.SetActive(false);
                button.Star2.SetActive(false);
                button.Star3.SetActive(false);

                // Only the first locked button reached sets the latch.
                if (!bLocked)
                {
                    bLocked = true;
                    nLatestOpenLevel = i - 1;
                }
            }

            // Adventure and challenge stars use different sprites; the gray sprite marks stars not
            // yet earned.
            string starFileName = null;
            if (Global.LevelType == MAIN.ADVENTURE) starFileName = "Img_Star";
            else if (Global.LevelType == MAIN.CHALLENGE) starFileName = "Img_Star_Challenge";

            // A rating of 0 to 3 lights that many stars; any other value leaves the prefab's
            // sprites unchanged.
            if (Data.pData.GetLevelRating(Global.selectedChapter - 1, i, Global.LevelType) == 0)
            {
                button.Star1.GetComponent<UISprite>().spriteName = "Img_Star_Gray";
                button.Star2.GetComponent<UISprite>().spriteName = "Img_Star_Gray";
                button.Star3.GetComponent<UISprite>().spriteName = "Img_Star_Gray";
            }
            else if (Data.pData.GetLevelRating(Global.selectedChapter - 1, i, Global.LevelType) == 1)
            {
                button.Star1.GetComponent<UISprite>().spriteName = starFileName;
                button.Star2.GetComponent<UISprite>().spriteName = "Img_Star_Gray";
                button.Star3.GetComponent<UISprite>().spriteName = "Img_Star_Gray";
            }
            else if (Data.pData.GetLevelRating(Global.selectedChapter - 1, i, Global.LevelType) == 2)
            {
                button.Star1.GetComponent<UISprite>().spriteName = starFileName;
                button.Star2.GetComponent<UISprite>().spriteName = starFileName;
                button.Star3.GetComponent<UISprite>().spriteName = "Img_Star_Gray";
            }
            else if (Data.pData.GetLevelRating(Global.selectedChapter - 1, i, Global.LevelType) == 3)
            {
                button.Star1.GetComponent<UISprite>().spriteName = starFileName;
                button.Star2.GetComponent<UISprite>().spriteName = starFileName;
                button.Star3.GetComponent<UISprite>().spriteName = starFileName;
            }

            // The handler captures this call's filename and button object, so each button loads
            // its own level.
            EventDelegate.Add(level.transform.FindChild("LevelButton").GetComponent<UIButton>().onClick, () =>
            {
                LoadLevel_Game(filename, level);
            });
        }

        //맵 에디터 선택 생성 버튼
        else
        {
            GameObject level = Instantiate(customLevelbutton, new Vector3(x, y, -1), Quaternion.identity) as GameObject;
            CustomLevelButton button = level.GetComponent<CustomLevelButton>();
            var filename = MapList[i].mapname;

            switch (Global.C_Type)
            {
                case Global.CustomMapLevelSelectType.MyMap:
                    level.transform.SetParent(Spacer, false);
                    button.CustomUI.SetActive(true);
                    Spacer.GetComponent<UIGrid>().enabled = true;

                    // Shows how many rows the list holds against the 40-row limit, e.g. (12/40).
                    TitlePanel_Default.transform.Find("txt_ListEA").GetComponent<UILabel>().text = "(" + MapList.Count + "/40)";

                    break;

                case Global.CustomMapLevelSelectType.Favorites:
                    level.transform.SetParent(Spacer, false);
                    button.CustomUI.SetActive(true);
                    Spacer.GetComponent<UIGrid>().enabled = true;

                    TitlePanel_Default.transform.Find("txt_ListEA").GetComponent<UILabel>().text = "(" + MapList.Count + "/40)";

                    break;

                case Global.CustomMapLevelSelectType.DailyMap:
                    level.transform.SetParent(Spacer_2, false);
                    button.DailyUI.SetActive(true);

                    // The stars already earned on this daily map are lit from the first; the count
                    // must not exceed button.Stars.Length.
                    int starCnt = Data.pData.GetDailyStar(MapList[i].mapid);
                    for (int j = 0; j < starCnt; j++)
                    {
                        button.Stars[j].spriteName = "Img_Star_CustomLevel";
                    }

                    Spacer_2.GetComponent<UIGrid>().enabled = true;

                    break;

                case Global.CustomMapLevelSelectType.Random:
                    level.transform.SetParent(Spacer_2, false);
                    button.CustomUI.SetActive(true);
                    Spacer_2.GetComponent<UIGrid>().enabled = true;

                    break;

                case Global.CustomMapLevelSelectType.Ranking:
                    level.transform.SetParent(Spacer_2, false);
                    button.CustomUI.SetActive(true);
                    // Ranking rows move the map name to make room for the rank badge.
                    button.MapName.transform.localPosition = new Vector3(-258, -24, 0);

                    // Rows are built from the last record down, so the last three records get
                    // badges 0, 1 and 2. With 10 maps, index 9 gets Ranking[0], 8 gets [1], 7 gets
                    // [2], and 0 to 6 get Ranking[3].
                    if (i > MapList.Count - 4)
                    {
                        if (i == MapList.Count - 1)
                            button.Ranking[0].SetActive(true);
                        else if (i == MapList.Count - 2)
                            button.Ranking[1].SetActive(true);
                        else if (i == MapList.Count - 3)
                            button.Ranking[2].SetActive(true);
                    }

                    else
                        button.Ranking[3].SetActive(true);

                    Spacer_2.GetComponent<UIGrid>().enabled = true;

                    break;
            }
            
            button.MapName.text = MapList[i].mapname;
            button.Creator.text = MapList[i].username;
            button.PlayTime.text = MapList[i].playcount.ToString();

            // A map never played shows 0%. Otherwise the clear rate is scaled to percent and
            // truncated, so 0.456 shows 45%.
            if (MapList[i].playcount == 0)
                button.Rating.text = "0%";
            else
                button.Rating.text = (int)(MapList[i].PerfactClearRate() * 100) + "%";

            button.Like.text = MapList[i].good.ToString();
            button.DisLike.text = MapList[i].bad.ToString();
            button.mapid = MapList[i].mapid;
            // A row is marked as a favorite when the user's favorites contain its map id.
            button.Favorite = Global.userData.favorites.Exists(j => j.mapid == MapList[i].mapid);
            button.URL = DynamicLinkHelper.MakeDynamicLink(MapList[i].mapid).ToString();

            button.Country.spriteName = MapList[i].country;

            CustomMapButtons.Add(level.GetComponent<UIButton>());
            // i is this method's parameter, so each handler keeps its own index; MapList[i] is
            // read when the click happens, from whatever list MapList holds then.
            EventDelegate.Add(level.GetComponent<UIButton>().onClick, () =>
            {
                LoadLevel_MapEditor(filename, button, MapList[i], level.GetComponent<UIButton>(), i);
            });
        }
    }

    /// <summary>
    /// Builds a scaled-down copy of Global.activeLevel under a fresh Map object, shows the
    /// background for its terrain and enables the like, share and play buttons. LoadLevel_MapEditor
    /// calls it after activeLevel has been set.
    /// </summary>
    public void ScenePreview()
    {
        Global.bPreviewMap = true;

        // The previous preview and GameEngine.FoxFire are destroyed first, so only one map shows
        // at a time.
        if (Map != null)
        {
            Destroy(GameEngine.FoxFire);
            Destroy(Map);
            Map = null;
        }

        Map = Instantiate(Resources.Load("Prefabs/Map"), new Vector3(4.45f, 5.8f, -2.0f), Quaternion.identity) as GameObject;
        // The object list is emptied before the layout loads, so the loop below reparents only
        // this level's objects.
        GameEngine.gMapObjects.Clear();
        GameEngine.loadlayout(Global.activeLevel);
        for (int i = 0; i < GameEngine.gMapObjects.Count; i++)
        {
            GameEngine.gMapObjects[i].transform.SetParent(Map.transform);
        }

        // The scale is applied after reparenting, so the whole map shrinks as one.
        Map.transform.localScale = new Vector3(0.347f, 0.347f, 0.347f);

        // Hides the panel shown while no map is selected.
        NoneSelectLevel.transform.parent.gameObject.SetActive(false);

        CustomBackground.gameObject.SetActive(true);

        // The preview buttons are enabled only once a map is shown.
        for (int i = 0; i < PreviewButtons.Length; i++)
        {
            PreviewButtons[i].enabled = true;
            PreviewButtons[i].GetComponent<UIButtonScale>().enabled = true;
        }

        // The like button's sprite reflects the selected row's Favorite flag, which FavoriteMap
        // toggles.
        if (CurrentMapData.Favorite)
        {
            PreviewButtons[0].normalSprite = "CustomLevelLikeBtn_Active";
            PreviewButtons[0].GetComponent<UISprite>().spriteName = "CustomLevelLikeBtn_Active";
        }

        else
        {
            PreviewButtons[0].normalSprite = "CustomLevelLikeBtn_False";
            PreviewButtons[0].GetComponent<UISprite>().spriteName = "CustomLevelLikeBtn_False";
        }

        PreviewButtons[1].normalSprite = "CustomLevelShareBtn_Active";
        PreviewButtons[1].GetComponent<UISprite>().spriteName = "CustomLevelShareBtn_Active";

        PreviewButtons[2].normalSprite = "CustomLevelPlayBtn_Active";
        PreviewButtons[2].GetComponent<UISprite>().spriteName = "CustomLevelPlayBtn_Active";

        //Background Images
        switch (Global.activeLevel.nTerrain)
        {
            // Terrains 0 to 4 use the chapter 1 to 5 backgrounds, 5 to 9 use Tuto_1 to Tuto_5, 10
            // uses Tuto_0, and any other value falls back to chapter 1.
            case 0:
                CustomBackground.sprite = Resources.Load<Sprite>("BackgroundImages/Chapter_1_Low");
                break;

            case 1:
                CustomBackground.sprite = Resources.Load<Sprite>("BackgroundImages/Chapter_2_Low");
                break;

            case 2:
                CustomBackground.sprite = Resources.Load<Sprite>("BackgroundImages/Chapter_3_Low");
                break;

            case 3:
                CustomBackground.sprite = Resources.Load<Sprite>("BackgroundImages/Chapter_4_Low");
                break;

            case 4:
                CustomBackground.sprite = Resources.Load<Sprite>("BackgroundImages/Chapter_5_Low");
                break;

            case 5:
                CustomBackground.sprite = Resources.Load<Sprite>("BackgroundImages/Tuto_1_Low");
                break;

            case 6:
                CustomBackground.sprite = Resources.Load<Sprite>("BackgroundImages/Tuto_2_Low");
                break;

            case 7:
                CustomBackground.sprite = Resources.Load<Sprite>("BackgroundImages/Tuto_3_Low");
                break;

            case 8:
                CustomBackground.sprite = Resources.Load<Sprite>("BackgroundImages/Tuto_4_Low");
                break;

            case 9:
                CustomBackground.sprite = Resources.Load<Sprite>("BackgroundImages/Tuto_5_Low");
                break;
            case 10:
                CustomBackground.sprite = Resources.Load<Sprite>("BackgroundImages/Tuto_0_Low");
                break;

            default:
                CustomBackground.sprite = Resources.Load<Sprite>("BackgroundImages/Chapter_1_Low");
                break;
        }
    }

    /// <summary>
    /// Fades the music and screen out over fadeDuration and then loads the Loading scene. In the
    /// daily list, a reset that has already passed refetches the list instead.
    /// </summary>
    private IEnumerator StartLoadLevel_Game()
    {
        if (Global.C_Type == Global.CustomMapLevelSelectType.DailyMap)
        {
            // remainTime is zero or less once the reset time stored in Data.pData has passed.
            if (remainTime <= 0)
            {
                DownLoadMapData();
            }

            else
            {
                TweenVolume.Begin(audiosource.gameObject, fadeDuration, 0f);
                TweenAlpha.Begin(fade.gameObject, fadeDuration, 1);
                yield return new WaitForSeconds(fadeDuration);

                SceneManager.LoadScene("Loading");
            }
        }

        else
        {
            TweenVolume.Begin(audiosource.gameObject, fadeDuration, 0f);
            TweenAlpha.Begin(fade.gameObject, fadeDuration, 1);
            yield return new WaitForSeconds(fadeDuration);

            SceneManager.LoadScene("Loading");
        }
    }

    /// <summary>
    /// Refuses with the stamina popup when stamina is 0 or below and not infinite. Otherwise it
    /// stores the chosen level and progress in Global and PlayerPrefs, locks every button and
    /// starts the fade to the Loading scene.
    /// </summary>
    private void LoadLevel_Game(string filename, GameObject pressed)
    {
        if ((Data.pData.GetStamina() <= 0) && !Data.pData.IsInfStamina())
            popupManager.LackStaminaPopup();

        else
        {
            // In adventure mode the chapter decides the terrain (chapter 2 gives terrain 1);
            // challenge levels keep the terrain stored in the level.
            Global.activeLevel = Assets.Scripts.Level_IO.LoadLevel_Game(filename);
            if (Global.LevelType == MAIN.ADVENTURE)
            {
                Global.activeLevel.nTerrain = Global.selectedChapter - 1;
            }
            
            // stageNum counts from 0 and selectedLevel from 1, so the fifth button, stageNum 4,
            // sets level 5.
            Global.selectedLevel = pressed.GetComponent<LevelButton>().stageNum + 1;

            // These saved values are what HighlightLevel reads next time to mark the last stage
            // played.
            if (Global.LevelType == MAIN.ADVENTURE)
            {
                Global.nLatestStage = Global.selectedLevel;
                PlayerPrefs.SetInt("LatestPlayStage", Global.nLatestStage);

                Global.nLatestChapter = Global.selectedChapter;
                PlayerPrefs.SetInt("LatestPlayChapter", Global.nLatestChapter);
            }
            else if (Global.LevelType == MAIN.CHALLENGE)
            {
                Global.nLatestChallengeStage = Global.selectedLevel;
                PlayerPrefs.SetInt("LatestPlayStage_Ch", Global.nLatestChallengeStage);

                Global.nLatestChallengeChapter = Global.selectedChapter;
                PlayerPrefs.SetInt("LatestPlayChallengeChapter", Global.nLatestChallengeChapter);
            }

            Global.sCurrentFile = filename;

            //다른 버튼 선택 못하게 막음
            for (int i = 0; i < buttonList.Count; i++)
            {
                // The scene loads only after the fade, so a second click in that time would start
                // another load.
                buttonList[i].transform.FindChild("LevelButton").GetComponent<BoxCollider2D>().enabled = false;
            }

            StartCoroutine(StartLoadLevel_Game());
        }
    }

    /// <summary>
    /// Marks the pressed row as selected and records the map for the preview. A map whose file is
    /// not found locally starts the loading overlay and a download; otherwise the file becomes
    /// Global.activeLevel and is previewed.
    /// </summary>
    private void LoadLevel_MapEditor(string filename, CustomLevelButton data, MapData mapdata, UIButton pressed, int index)
    {
        Global.nSelectedCustomMap = index;

        // Every row goes back to the default sprite in all states first, so only the pressed row
        // keeps the selected sprite.
        for (int i = 0; i < CustomMapButtons.Count; i++)
        {
            CustomMapButtons[i].GetComponent<UISprite>().spriteName = "CustomLevelList_Default";
            CustomMapButtons[i].normalSprite = "CustomLevelList_Default";
            CustomMapButtons[i].disabledSprite = "CustomLevelList_Default";
            CustomMapButtons[i].hoverSprite = "CustomLevelList_Default";
            CustomMapButtons[i].pressedSprite = "CustomLevelList_Default";
        }

        pressed.GetComponent<UISprite>().spriteName = "CustomLevelList_Selected";
        pressed.normalSprite = "CustomLevelList_Selected";
        pressed.disabledSprite = "CustomLevelList_Selected";
        pressed.hoverSprite = "CustomLevelList_Selected";
        pressed.pressedSprite = "CustomLevelList_Selected";

        CurrentMapData = data;
        GameEngine.CurrentCustomMapData = mapdata;
        // Local map files are named after the map id with an xml extension.
        if(Level_IO.LoadLevel(mapdata.mapid + ".xml") == null)
        {
            StartLoading();
            StorageHelper.DownloadMap(mapdata.mapid);
        }
        else
        { 
            // The file is read a second time here to set the active level.
            Global.activeLevel = Assets.Scripts.Level_IO.LoadLevel(mapdata.mapid + ".xml");
            Global.sCurrentFile = mapdata.mapid;
            ScenePreview();
        }
    }

    /// <summary>
    /// Starts play of the selected custom map. Maps in MyMaps skip the stamina check; any other map
    /// needs stamina above 0 or infinite stamina.
    /// </summary>
    public void LoadLevel_CustomMap()
    {
        var mapid = CurrentMapData.mapid;
        
        if (!CheckMyMap(mapid))
        {
            if ((Data.pData.GetStamina() <= 0) && !Data.pData.IsInfStamina())
                popupManager.LackStaminaPopup();

            else
            {
                Global.currentMapid = mapid;
                StartCoroutine(StartLoadLevel_Game());
            }
        }

        else
        {
            Global.currentMapid = mapid;
            StartCoroutine(StartLoadLevel_Game());
        }

    }

    /// <summary>
    /// Fades the screen out, then returns to the Main scene with mainState set so Main knows it
    /// came from level select.
    /// </summary>
    private IEnumerator StartBack()
    {
        TweenAlpha.Begin(fade.gameObject, fadeDuration, 1);
        yield return new WaitForSeconds(fadeDuration);

        Global.mainState = MainState.FromLevel;
        SceneManager.LoadScene("Main");
    }

    /// <summary>
    /// Play modes go back through the faded return to Main. The map editor level scene goes
    /// straight to Loading without a fade, and any other case does nothing.
    /// </summary>
    public void Back()
    {
        if (Global.nMode == Global.Mode.Game_Play || Global.nMode == Global.Mode.CustomMap_Play)
        {
            StartCoroutine(StartBack());
        }

        else if (SceneManager.GetActiveScene().name == "MapEditorLevel")
        {
            Global.mainState = MainState.FromLevel;
            SceneManager.LoadScene("Loading");
        }
    }

    /// <summary>
    /// Gives the last-played stage's button the selected sprite and its particle effect, but only
    /// when that stage belongs to the chapter being shown. Adventure and challenge each keep their
    /// own last chapter and stage.
    /// </summary>
    private void HighlightLevel()
    {
        if (Global.nMode == Global.Mode.Game_Play)
        {
            if (Global.LevelType == MAIN.ADVENTURE)
            {
                for (int i = 0; i < buttonList.Count; i++)
                {
                    // nLatestStage counts from 1 and stageNum from 0, so a last stage of 5 lights
                    // the button with stageNum 4.
                    if (Global.nLatestChapter == Global.selectedChapter && buttonList[i].GetComponent<LevelButton>().stageNum == Global.nLatestStage - 1)
                    {
                        buttonList[i].transform.FindChild("LevelButton").GetComponent<UISprite>().spriteName = "Btn_Stage_Selected";
                        buttonList[i].transform.FindChild("LevelButton").GetComponent<UIButton>().normalSprite = "Btn_Stage_Selected";
                        buttonList[i].transform.FindChild("LevelButton").GetComponent<UIButton>().hoverSprite = "Btn_Stage_Selected";
                        buttonList[i].transform.FindChild("LevelButton").GetComponent<UIButton>().disabledSprite = "Btn_Stage_Selected";
                        buttonList[i].transform.FindChild("LevelButton").GetComponent<UIButton>().pressedSprite = "Btn_Stage_Selected";
                        buttonList[i].transform.FindChild("Particle").gameObject.SetActive(true);
                    }
                }
            }
            else if (Global.LevelType == MAIN.CHALLENGE)
            {
                for (int i = 0; i < buttonList.Count; i++)
                {
                    if (Global.nLatestChallengeChapter == Global.selectedChapter && buttonList[i].GetComponent<LevelButton>().stageNum == Global.nLatestChallengeStage - 1)
                    {
                        buttonList[i].transform.FindChild("LevelButton").GetComponent<UISprite>().spriteName = "Btn_Stage_Selected";
                        buttonList[i].transform.FindChild("LevelButton").GetComponent<UIButton>().normalSprite = "Btn_Stage_Selected";
                        buttonList[i].transform.FindChild("LevelButton").GetComponent<UIButton>().hoverSprite = "Btn_Stage_Selected";
                        buttonList[i].transform.FindChild("LevelButton").GetComponent<UIButton>().disabledSprite = "Btn_Stage_Selected";
                        buttonList[i].transform.FindChild("LevelButton").GetComponent<UIButton>().pressedSprite = "Btn_Stage_Selected";
                        buttonList[i].transform.FindChild("Particle").gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Set when the application loses focus; the next Update redraws the stamina icons once and
    /// clears it.
    /// </summary>
    bool update = false;

    void OnApplicationFocus(bool bFocus)
    {
        if (!bFocus)
        {
            update = true;
        }
    }

    /// <summary>
    /// Lights the icons refilled since the last draw, with a charge effect on each, or shows the
    /// overflow count above the maximum. It then stores the new stamina and clears the request
    /// flag. With infinite stamina it changes nothing.
    /// </summary>
    public void UpdateStamina()
    {
        if (!Data.pData.IsInfStamina() && !Data.pData.IsPermInfStamina())
        {
            if (Data.pData.GetStamina() <= Data.staminaMax)
            {
                overStamina.SetActive(false);
                staminaGrid.localPosition = new Vector3(0, 0, 0);

                // The number of empty icons at the last draw, taken from Global.currentStamina
                // before it is updated below.
                int emptyShown = Data.staminaMax - Global.currentStamina;

                // Lights from the old last empty icon down to the new first empty index. With a
                // maximum of 5, stamina going from 2 to 4 lights icons 2 and 1; if stamina fell,
                // the start is below the end and nothing runs.
                for (int i = (Data.staminaMax - Data.pData.GetStamina()), j = emptyShown - 1; j >= i; j--)
                {
                    staminas[j].color = new Color(1, 1, 1, 1);
                    staminas[j].transform.FindChild("Glow").gameObject.SetActive(true);

                    // Each refilled icon gets its own charge effect as a child, placed at a fixed
                    // offset inside it.
                    var chargingStamina = Instantiate(chargeStaminaEffect);
                    chargingStamina.transform.SetParent(staminas[j].transform);
                    chargingStamina.transform.localPosition = new Vector3(-5.5f, -8.5f, 0);
                    chargingStamina.transform.localScale = new Vector3(1, 1, 1);
                }
            }

            else if (Data.pData.GetStamina() > Data.staminaMax)
            {
                // Above the maximum, the grid shifts left to make room for the +N label, e.g. 7 of
                // 5 shows +2.
                overStamina.SetActive(true);
                staminaGrid.localPosition = new Vector3(-43, 0, 0);
                overStamina.transform.FindChild("txt_OverStamina").GetComponent<UILabel>().text = "+" + (Data.pData.GetStamina() - Data.staminaMax);
                for (int i = 0; i < staminas.Length; i++)
                {
                    staminas[i].color = new Color(1, 1, 1, 1);
                    staminas[i].transform.FindChild("Glow").gameObject.SetActive(true);
                }
            }

            // Recording the drawn value makes the next call light only what changed after this
            // one.
            Global.currentStamina = Data.pData.GetStamina();
            Global.bGetStamina = false;
            Global.tempRefreshStamina = true;
        }
    }

    /// <summary>
    /// Draws the stamina icons from scratch for the current stamina: below the maximum it dims the
    /// empty icons from index 0, at the maximum it lights them all, and above it also shows the +N
    /// overflow label.
    /// </summary>
    private void StaminaIndicator()
    {
        if (Data.pData.GetStamina() < Data.staminaMax)
        {
            overStamina.SetActive(false);
            staminaGrid.localPosition = new Vector3(0, 0, 0);
            // Only the empty icons are changed here; the others keep their present look. Stamina 3
            // of 5 dims icons 0 and 1.
            for (int i = 0; i < (Data.staminaMax - Data.pData.GetStamina()); i++)
            {
                staminas[i].color = new Color(1, 1, 1, 0.5f);
                staminas[i].transform.FindChild("Glow").gameObject.SetActive(false);
            }
        }
        else if (Data.pData.GetStamina() == Data.staminaMax)
        {
            overStamina.SetActive(false);
            staminaGrid.localPosition = new Vector3(0, 0, 0);

            for (int i = 0; i < staminas.Length; i++)
            {
                staminas[i].color = new Color(1, 1, 1, 1);
                staminas[i].transform.FindChild("Glow").gameObject.SetActive(true);
            }
        }
        else if (Data.pData.GetStamina() > Data.staminaMax)
        {
            overStamina.SetActive(true);
            staminaGrid.localPosition = new Vector3(-43, 0, 0);
            overStamina.transform.FindChild("txt_OverStamina").GetComponent<UILabel>().text = "+" + (Data.pData.GetStamina() - Data.staminaMax);
            for (int i = 0; i < staminas.Length; i++)
            {
                staminas[i].color = new Color(1, 1, 1, 1);
                staminas[i].transform.FindChild("Glow").gameObject.SetActive(true);
            }
        }
        // UpdateStamina relies on this value to know which icons were empty at this draw.
        Global.currentStamina = Data.pData.GetStamina();
    }

    /// <summary>
    /// Fills the total and chapter rating labels and picks the chapter number and title strings for
    /// the mode.
    /// </summary>
    private void DataUI()
    {
        // The shared builder is emptied before each label so texts don't run together.
        sb.Remove(0, sb.Length);
        totalRating.bitmapFont = Global.Fonts[Global.Language - 1];
        totalRating.text = sb.Append(Data.pData.GetTotalRating(Global.LevelType)).ToString();

        sb.Remove(0, sb.Length);
        chapterRating.bitmapFont = Global.Fonts[Global.Language - 1];
        // Each level can earn three stars, so a chapter of 20 levels shows a maximum of 60.
        chapterRating.text = sb.AppendFormat("{0}/{1}",
            Data.pData.GetChapterRating(Global.selectedChapter - 1, Global.LevelType),
            Global.chapterLevelCount[Global.selectedChapter - 1][0] * 3)
            .ToString();

        if (Global.LevelType == MAIN.ADVENTURE)
        {
            chapterNum.bitmapFont = Global.Fonts[Global.Language - 1];
            // Each chapter has a pair of string entries; in adventure mode chapter 2 uses entry 7
            // for the number and 6 for the title.
            chapterNum.text = Global.Strings[3][(Global.selectedChapter * 2) + 3];
            chapterTitle.bitmapFont = Global.Fonts[Global.Language - 1];
            chapterTitle.text = Global.Strings[3][(Global.selectedChapter * 2) + 2];
        }
        else if (Global.LevelType == MAIN.CHALLENGE)
        {
            chapterNum.bitmapFont = Global.Fonts[Global.Language - 1];
            // Challenge entries sit 14 places after the adventure ones, so chapter 2 uses entries
            // 21 and 20.
            chapterNum.text = Global.Strings[3][(Global.selectedChapter * 2) + 17];
            chapterTitle.bitmapFont = Global.Fonts[Global.Language - 1];
            chapterTitle.text = Global.Strings[3][(Global.selectedChapter * 2) + 16];
        }
    }

    /// <summary>
    /// Each frame it handles a pending stamina refresh, a redraw after focus loss, and in daily
    /// custom-map mode the countdown to the daily reset.
    /// </summary>
    void Update()
    {
        if (Global.bGetStamina)
            UpdateStamina();

        if (update)
        {
            StaminaIndicator();
            update = false;
        }

        if (Global.nMode == Global.Mode.CustomMap_Play && Global.C_Type == Global.CustomMapLevelSelectType.DailyMap)
        {
            // A tick is 100 ns, so 1.5 hours left is 54,000,000,000 ticks.
            remainTime = Data.pData.GetDailyResetTime() - DateTime.Now.Ticks;
            
            if(remainTime >= 0)
            {
                // Only hours, minutes and seconds are shown; whole days are dropped from the text.
                TimeSpan t = TimeSpan.FromTicks(remainTime);

                Daily_RemainTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds) + Global.Strings[19][94];
            }
            else
            {
                // A reset that has already passed shows 00:00:00.
                Daily_RemainTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", 0, 0, 0) + Global.Strings[19][94];
            }
        }
    }

    public void StoryScene()
    {
        StartCoroutine(StartLoadStory());
    }

    /// <summary>
    /// From chapter 2 on in adventure mode, fades to the story scene for that chapter. In every
    /// other case it fades to the prologue and sets bViewPrologue, a flag Start checks on the next
    /// visit. The current scene index is stored in nPreviousScene before either load.
    /// </summary>
    private IEnumerator StartLoadStory()
    {
        if (Global.selectedChapter > 1 && Global.LevelType == MAIN.ADVENTURE)
        {
            TweenVolume.Begin(audiosource.gameObject, fadeDuration, 0f);
            TweenAlpha.Begin(fade.gameObject, fadeDuration, 1);
            Global.nPreviousScene = SceneManager.GetActiveScene().buildIndex;
            // Stores the same zero-based story index that Start checks in bViewStories.
            Global.nViewStoryChapter = Global.selectedChapter - 2;
            Global.bViewStory = false;
            Global.bViewStoryPopup = false;
            yield return new WaitForSeconds(fadeDuration);

            SceneManager.LoadScene("StoryScene");
        }

        else
        {
            TweenVolume.Begin(audiosource.gameObject, fadeDuration, 0f);
            TweenAlpha.Begin(fade.gameObject, fadeDuration, 1);
            Global.nPreviousScene = SceneManager.GetActiveScene().buildIndex;
            Global.bViewPrologue = true;
            Global.bViewStoryPopup = false;
            yield return new WaitForSeconds(fadeDuration);

            SceneManager.LoadScene("Prologue");
        }
    }

    public void FoxRoom()
    {
        StartCoroutine(LoadFoxRoom());
    }

    /// <summary>
    /// Fades the screen out, records the current scene and state, then loads the fox room scene.
    /// </summary>
    private IEnumerator LoadFoxRoom()
    {
        TweenAlpha.Begin(fade.gameObject, fadeDuration, 1);
        yield return new WaitForSeconds(fadeDuration);

        Global.nPreviousScene = SceneManager.GetActiveScene().buildIndex;
        Global.mainState = MainState.FoxRoom;
        SceneManager.LoadScene("FoxRoom");
    }

    /// <summary>
    /// Toggles the selected map's favorite state, updates the like button and the user's favorites
    /// list, then sends the whole user record to DBHelper.
    /// </summary>
    public void FavoriteMap()
    {
        CurrentMapData.Favorite = !CurrentMapData.Favorite;

        mapUser = new MapUser();
        mapUser.mapid = CurrentMapData.mapid;

        if (CurrentMapData.Favorite)
        {
            PreviewButtons[0].normalSprite = "CustomLevelLikeBtn_Active";
            PreviewButtons[0].GetComponent<UISprite>().spriteName = "CustomLevelLikeBtn_Active";

            Global.userData.favorites.Add(mapUser);
        }

        else
        {
            PreviewButtons[0].normalSprite = "CustomLevelLikeBtn_False";
            PreviewButtons[0].GetComponent<UISprite>().spriteName = "CustomLevelLikeBtn_False";

            // Removal expects the map id to be in the favorites; otherwise FindIndex returns -1
            // and RemoveAt throws.
            Global.userData.favorites.RemoveAt(Global.userData.favorites.FindIndex(i => i.mapid == mapUser.mapid));
        }

        DBHelper.Instance.UpdateUser(Global.userData, Data.pData.GetUUID().ToString());
    }

    public GameObject SharePopup;

    /// <summary>
    /// Fills the share popup with the selected row's URL and replays its fade-in from the start.
    /// </summary>
    public void ShareMap()
    {
        PopupManager.popupManager.ShareURL.text = CurrentMapData.URL;
        SharePopup.GetComponent<TweenAlpha>().ResetToBeginning();
        SharePopup.GetComponent<TweenAlpha>().enabled = true;
        SharePopup.SetActive(true);
        // Registered in Global.loadedObjects, which Start empties on the next visit to this scene.
        Global.loadedObjects.Add(SharePopup);
    }

    /// <summary>
    /// Maps the pressed button's name to a difficulty and its index, marks that button, fetches the
    /// list again and saves the choice. An unknown name changes neither value.
    /// </summary>
    public void SelectDifficulties(GameObject pressed)
    {
        switch (pressed.name)
        {
            case "btn_Easy":
                difficulty = GameDifficulty.Easy;
                Global.nMapEditorDifficulty = 0;
                break;

            case "btn_Normal":
                difficulty = GameDifficulty.Normal;
                Global.nMapEditorDifficulty = 1;
                break;

            case "btn_Hard":
                difficulty = GameDifficulty.Hard;
                Global.nMapEditorDifficulty = 2;
                break;
        }

        for (int i = 0; i < DifficultyButtons.Length; i++)
        {
            DifficultyButtons[i].enabled = true;
            DifficultyButtons[i].GetComponent<UISprite>().spriteName = "CustomLevelListSelectBtn_False";
            DifficultyButtons[i].normalSprite = "CustomLevelListSelectBtn_False";
            DifficultyButtons[i].hoverSprite = "CustomLevelListSelectBtn_False";
            DifficultyButtons[i].pressedSprite = "CustomLevelListSelectBtn_False";
            DifficultyButtons[i].disabledSprite = "CustomLevelListSelectBtn_False";
        }

        // Disabling the chosen button keeps the same difficulty from being fetched twice in a row.
        DifficultyButtons[Global.nMapEditorDifficulty].enabled = false;
        DifficultyButtons[Global.nMapEditorDifficulty].GetComponent<UISprite>().spriteName = "CustomLevelListSelectBtn_Active";
        DifficultyButtons[Global.nMapEditorDifficulty].normalSprite = "CustomLevelListSelectBtn_Active";
        DifficultyButtons[Global.nMapEditorDifficulty].hoverSprite = "CustomLevelListSelectBtn_Active";
        DifficultyButtons[Global.nMapEditorDifficulty].pressedSprite = "CustomLevelListSelectBtn_Active";
        DifficultyButtons[Global.nMapEditorDifficulty].disabledSprite = "CustomLevelListSelectBtn_Active";

        // The Random search reads the difficulty field just set.
        DownLoadMapData();

        // Start restores difficulty from Global.nMapEditorDifficulty, and this PlayerPrefs key
        // keeps the index between sessions.
        PlayerPrefs.SetInt("SetDifficulty", Global.nMapEditorDifficulty);
    }

    /// <summary>
    /// Switches the ranking list between all-time and daily top maps. It clears both grids and
    /// MapList, marks the pressed tab and resets the other tab by name, then fetches the list. The
    /// loading overlay is not started here.
    /// </summary>
    public void DailyRanking(GameObject pressed)
    {
        if(MapList.Count > 0)
        {
            if (Spacer.childCount > 0)
                NGUITools.DestroyChildren(Spacer);

            if (Spacer_2.childCount > 0)
                NGUITools.DestroyChildren(Spacer_2);

            MapList.Clear();
        }

        if(CustomMapButtons.Count > 0)
            CustomMapButtons.Clear ();
 
        // The pressed tab is disabled so the same ranking is not fetched again.
        pressed.GetComponent<UIButton>().enabled = false;
        pressed.GetComponent<UISprite>().spriteName = "CustomLevelListSelectBtn_Active";
        pressed.GetComponent<UIButton>().normalSprite = "CustomLevelListSelectBtn_Active";
        pressed.GetComponent<UIButton>().hoverSprite = "CustomLevelListSelectBtn_Active";
        pressed.GetComponent<UIButton>().pressedSprite = "CustomLevelListSelectBtn_Active";
        pressed.GetComponent<UIButton>().disabledSprite = "CustomLevelListSelectBtn_Active";

        switch (pressed.name)
        {
            case "btn_All":
                GameObject.Find("btn_Daily").GetComponent<UIButton>().enabled = true;
                GameObject.Find("btn_Daily").GetComponent<UISprite>().spriteName = "CustomLevelListSelectBtn_False";
                GameObject.Find("btn_Daily").GetComponent<UIButton>().normalSprite = "CustomLevelListSelectBtn_False";
                GameObject.Find("btn_Daily").GetComponent<UIButton>().hoverSprite = "CustomLevelListSelectBtn_False";
                GameObject.Find("btn_Daily").GetComponent<UIButton>().pressedSprite = "CustomLevelListSelectBtn_False";
                GameObject.Find("btn_Daily").GetComponent<UIButton>().disabledSprite = "CustomLevelListSelectBtn_False";

                DBHelper.Instance.TopPlayMap(maps =>
                {
                    if (maps != null)
                    {
                        MapList = maps;
                        FillList_Editor(false);
                    }
                });

                break;

            case "btn_Daily":
                GameObject.Find("btn_All").GetComponent<UIButton>().enabled = true;
                GameObject.Find("btn_All").GetComponent<UISprite>().spriteName = "CustomLevelListSelectBtn_False";
                GameObject.Find("btn_All").GetComponent<UIButton>().normalSprite = "CustomLevelListSelectBtn_False";
                GameObject.Find("btn_All").GetComponent<UIButton>().hoverSprite = "CustomLevelListSelectBtn_False";
                GameObject.Find("btn_All").GetComponent<UIButton>().pressedSprite = "CustomLevelListSelectBtn_False";
                GameObject.Find("btn_All").GetComponent<UIButton>().disabledSprite = "CustomLevelListSelectBtn_False";

                // The time callback is left empty, so this list never touches the daily reset
                // handling.
                DBHelper.Instance.TopPlayMapDaily(maps =>
                {
                    if (maps != null)
                    {
                        MapList = maps;
                        FillList_Editor(false);
                    }
                }, time =>
                {
                });

                break;
        }
    }

    /// <summary>
    /// Works because WaitCheckResetTime is started by its name as a string.
    /// </summary>
    public void StopCheckCoroutine()
    {
        StopCoroutine("WaitCheckResetTime");
    }

    /// <summary>
    /// On a server time string that differs from the stored one, it stores the new reset time,
    /// clears the daily stars and replaces the daily reward popup. Either way it sets bCheckReset
    /// so the waiting daily list can be built.
    /// </summary>
    private void ParsingTime(string datetime)
    {
        if (datetime != Data.pData.GetDailyResetTimeString())
        {
            IFormatProvider iFormatProvider = new CultureInfo("ko-KR", true);
            // The string must match yyyyMMddHHmmss exactly, or ParseExact throws a
            // FormatException.
            DateTime parsedDateTime = DateTime.ParseExact(datetime, "yyyyMMddHHmmss", iFormatProvider);
            // TimeSpan.TicksPerHour is 36,000,000,000, so 9 hours adds 324,000,000,000 ticks.
            long resetDailyTime = (parsedDateTime.Ticks + TimeSpan.TicksPerHour * 9);
            // ( 퍼블리싱 서버의 시간 + 9 hour ) 이 하루 체크 기준

            Debug.Log("ResetDaily!");
            Data.pData.SetDailyResetTimeString(datetime);
            Data.pData.SetDailyResetTime(resetDailyTime);
            Data.pData.ResetDailyStars();

            // The old reward popup is destroyed and a new one is made under the daily title panel
            // at a fixed scale and position.
            Destroy(Daily_Reward);
            Daily_Reward = Instantiate(Resources.Load("Prefabs/Popups/Custom_DailyReward")) as GameObject;
            Daily_Reward.transform.SetParent(TitlePanel_Daily.transform);
            Daily_Reward.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
            Daily_Reward.transform.localPosition = new Vector3(300, -531, 0);
            bCheckReset = true;
        }

        else
        {
            bCheckReset = true;
        }
    }

    /// <summary>
    /// Shows the loading overlay and starts a ten-second timer, by name so CancelLoading can stop
    /// it.
    /// </summary>
    public void StartLoading()
    {
        StartCoroutine("CheckLoadingTime");
        Loading.SetActive(true);
    }

    /// <summary>
    /// If no list arrives within ten seconds, the cancel button is shown and its scale tween is
    /// replayed from zero.
    /// </summary>
    public IEnumerator CheckLoadingTime()
    {
        yield return new WaitForSeconds(10f);
        LoadingCancel.transform.localScale = Vector3.zero;
        LoadingCancel.GetComponent<TweenScale>().ResetToBeginning();
        LoadingCancel.GetComponent<TweenScale>().enabled = true;
        LoadingCancel.SetActive(true);
    }

    /// <summary>
    /// Stops the timer, then hides both the overlay and the cancel button.
    /// </summary>
    public void CancelLoading()
    {
        StopCoroutine("CheckLoadingTime");
        Loading.SetActive(false);
        LoadingCancel.SetActive(false);
    }
}
