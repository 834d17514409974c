// The scene table: what the scenes (made in Unity's editor, not in the repository) hold of the game's own
// objects. For each scene, the root objects the code finds by name, with the scripts on them; everything
// else in a scene is a placeholder that the engine stand-in makes when the code asks for it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Scenes
{
    // Build order: the index LoadScene(int) and nPreviousScene use.
    public static readonly string[] BuildOrder = {
        "PreLoad", "Prologue", "Main", "LevelSelect", "Loading", "GameScene", "MapEditor",
        "MapEditorLevel", "StoryScene", "Credit", "FoxRoom", "ADScene"
    };

    static readonly (string obj, string[] scripts) Camera = ("Main Camera", new[] { "UnityEngine.Camera" });
    static readonly string[] HistorySlot = { "UIButton", "UISprite", "HistorySlot" };
    static readonly string[] Palette = { "MapeditorObjectSelect" };
    static readonly (string obj, string[] scripts) Popups = ("PopupManager", new[] { "PopupManager" });

    public static readonly (string scene, (string obj, string[] scripts)[] objects)[] Table = {
        ("PreLoad", new[] {
            ("GameObject", new[] { "Global", "RequestNetwork", "ThirdParty_ADMob", "UnityEngine.AudioSource" }),
            ("PreLoad", new[] { "StartPreLoad" }),
            ("Fox", new[] { "Spine.Unity.SkeletonAnimation" }),
            // kept from the start (DontDestroyOnLoad): Main and Credit use it also when the prologue is not shown
            ("PrologueSound", new[] { "PrologueSound", "UnityEngine.AudioSource", "TweenVolume" }),
            // the lobby music, kept from the start as well
            ("MainSound", new[] { "MainSound", "UnityEngine.AudioSource" }),
            Popups, Camera }),
        ("Prologue", new[] {
            // six panels, a fade between each two
            ("PrologueManager", new[] { "Prologue Scenes=" + string.Join(",", Enumerable.Range(1, 6).Select(i => "Panels/Scene" + i))
                + " ChangeScenes=" + string.Join(",", Enumerable.Range(1, 5).Select(i => "Panels/Change" + i)) }),
            ("Panels/Scene6", new[] { "UnityEngine.Animator" }),
            ("btn_Next", new[] { "ToggleNext" }),
            Popups, Camera }),
        ("Main", new[] {
            // the chapter cards (placeholders; the first's ChapterNum is 0), their stars in a box each; the map cards; the tabs on a panel
            ("MainScene", new[] { "MainScene chapters=" + Cards("Chapter_{0}") + " chapterRating=" + Cards("Chapter_{0}/Stars/Rating")
                + " challengeChapters=" + Cards("Challenge_{0}") + " challengeChapterRating=" + Cards("Challenge_{0}/Stars/Rating")
                + " MapEditorButtons=Btn_MapEditor,MyMap,DailyMap,GloryHall,RandomLevel,Favorites btn_Challenge=Tabs/btn_Challenge"
                + " btn_Adventure=Tabs/btn_Adventure btn_Mapeditor=Tabs/btn_MapEditor", "StringManager" }),
            ("Chapter_2", new[] { "ChapterInformation ChapterNum=1" }),
            ("Chapter_3", new[] { "ChapterInformation ChapterNum=2" }),
            ("Chapter_4", new[] { "ChapterInformation ChapterNum=3" }),
            ("Chapter_5", new[] { "ChapterInformation ChapterNum=4" }),
            ("Challenge_2", new[] { "ChapterInformation ChapterNum=1 isChallenge=true" }),
            ("Challenge_3", new[] { "ChapterInformation ChapterNum=2 isChallenge=true" }),
            ("Challenge_4", new[] { "ChapterInformation ChapterNum=3 isChallenge=true" }),
            ("Challenge_5", new[] { "ChapterInformation ChapterNum=4 isChallenge=true" }),
            ("ScrollView", new[] { "ScrollSnapping" }),
            ("Logo", new[] { "LogoTitleSound" }),
            ("BannerAD", new[] { "BannerAD" }),
            ("btn_ShowAD", new[] { "ADButtonAlarm" }),
            // the custom-map tabs, passed to CustomMapLevelSelect by name
            ("btn_MapEditor", new string[0]), ("MyMap", new string[0]), ("DailyMap", new string[0]),
            ("GloryHall", new string[0]), ("RandomLevel", new string[0]), ("Favorites", new string[0]),
            Popups, Camera }),
        ("LevelSelect", new[] {
            ("LevelManager", new[] { "LevelManager NoneSelectLevel=NonSelect/NoneSelectLevel Arcade_Reward=ArcadeReward"
                + " Daily_Reward=Custom_DailyReward" }),
            ("ArcadeReward", new[] { "ChapterReward" }),
            // the daily list's star rewards, as the Custom_DailyReward prefab that ParsingTime puts in its place after a reset
            ("Custom_DailyReward", new[] { "ChapterReward" }),
            ("BannerAD", new[] { "BannerAD" }),
            ("btn_ShowAD", new[] { "ADButtonAlarm" }),
            // the random list's difficulty buttons, passed to SelectDifficulties by name
            ("btn_Easy", new string[0]), ("btn_Normal", new string[0]), ("btn_Hard", new string[0]),
            // the Glory hall's All and Daily buttons, passed to DailyRanking by name
            ("btn_All", new[] { "UIButton", "UISprite" }), ("btn_Daily", new[] { "UIButton", "UISprite" }),
            Popups, Camera }),
        ("Loading", new[] {
            ("Loading", new[] { "Loading" }),
            Camera }),
        ("GameScene", new[] {
            // the retry-mode toggles sit in their menus (GameEngine hides the menus at the start)
            // the chapter's star bar, shown after a clear that adds stars
            ("ChapterRewardPanel", new[] { "inactive", "UIPanel", "TweenAlpha", "ChapterReward" }),
            ("ChapterRewardPanel/Pos", new[] { "TweenPosition" }),
            // the result screens carry the names the back key and the banner switch on
            ("GameEngine", new[] { "GameEngine ChapterReward_Panel=ChapterRewardPanel ChapterReward_Pos=ChapterRewardPanel/Pos"
                + " ResultClear=Result_Clear ResultFail=Result_Fail"
                + " retryModeCheck_Clear=ClearMenu/RetryMode retryModeCheck_Fail=FailMenu/RetryMode"
                + " retryModeCheck_Menu=PauseMenu/RetryMode retryModeCheck_Clear_MapEditor=ClearMenu_MapEditor/RetryMode"
                + " retryModeCheck_Fail_MapEditor=FailMenu_MapEditor/RetryMode retryModeCheck_Menu_MapEditor=PauseMenu_MapEditor/RetryMode"
                + " ObjectTutorial=ObjectTutorial SetUserName_MapEditor=GameEngine/SetUserName_MapEditor"
                + " UserName=GameEngine/SetUserName_MapEditor/UserName"
                + " ink=Prefabs/BlackInk,Prefabs/BlueInk,Prefabs/RedInk,Prefabs/YellowInk,Prefabs/GreenInk,Prefabs/OrangeInk",
                "StringManager", "ReplayVideo", "UnityEngine.AudioSource" }),
            // the user-name prompt before publishing: its input's submit (wired in the scene) is PopupManager.SetUserName(this)
            ("GameEngine/SetUserName_MapEditor", new[] { "inactive", "TweenAlpha",
                "PopupInformation UserName=GameEngine/SetUserName_MapEditor/UserName" }),
            ("GameEngine/SetUserName_MapEditor/btn_Close", new[] { "UIButton" }),
            // the ink buttons and the eraser, by the names ToggleInk_temp reads from the pressed one
            ("ToggleWhite", new string[0]), ("ToggleBlue", new string[0]), ("ToggleRed", new string[0]),
            ("ToggleYellow", new string[0]), ("ToggleGreen", new string[0]), ("ToggleOrange", new string[0]),
            ("ToggleGameEraser", new string[0]),
            ("TutorialManager", new[] { "Tutorial" }),
            // the object help pages, a button per object or ink (the names ObjectTutorial knows)
            ("ObjectTutorial", new[] { "ObjectTutorial Buttons=" + string.Join(",", new[] { "Spike", "StarKey", "Marimo",
                "Wormhole", "Magnet", "Shield", "Gravity", "Blackhole", "WaterJet", "BlueWaterOrb", "GreenWaterOrb",
                "SuperChargedStar", "LightOrb", "WhiteBar", "YellowBar", "MagicStone", "White", "Blue", "Red", "Yellow",
                "Green", "Orange" }.Select(b => "ObjectTutorial/Buttons/" + b)), "TweenAlpha" }),
            ("StageBGM", new[] { "BGMPlayer", "UnityEngine.AudioSource" }),
            Popups, Camera }),
        ("MapEditor", new[] {
            ("EditorEngine", new[] { "MapEditor selectedObject= History=HistoryGrid/HistorySlot_1,HistoryGrid/HistorySlot_2,"
                + "HistoryGrid/HistorySlot_3,HistoryGrid/HistorySlot_4" }),
            ("HistoryGrid", new[] { "UIGrid" }),
            ("HistoryGrid/HistorySlot_1", HistorySlot),
            ("HistoryGrid/HistorySlot_2", HistorySlot),
            ("HistoryGrid/HistorySlot_3", HistorySlot),
            ("HistoryGrid/HistorySlot_4", HistorySlot),
            ("Tools/btn_Brush", new string[0]), ("Tools/btn_Eraser", new string[0]), ("Tools/btn_ObjectMode", new string[0]),
            // the palette's buttons (brushes and objects) that are clicked by name
            ("Palette/Ground", Palette), ("Palette/Obj_Fox", Palette), ("Palette/Obj_Goal", Palette),
            ("Palette/Obj_Star", Palette), ("Palette/Obj_Warp_Orange", Palette), ("Palette/Obj_Warp_Blue", Palette),
            ("Palette/Obj_Orb_Blue", Palette), ("Palette/Obj_WaterJet", Palette), ("Palette/Obj_MagicStone", Palette),
            ("Palette/Obj_Pillar_White", Palette),
            ("StageBGM", new[] { "BGMPlayer", "UnityEngine.AudioSource" }),
            Popups, Camera }),
        ("MapEditorLevel", new[] {
            ("LevelManager", new[] { "LevelManager NoneSelectLevel=NonSelect/NoneSelectLevel" }),
            Popups, Camera }),
        ("StoryScene", new[] {
            ("StoryScene", new[] { "StoryScene", "StoryStringManager", "UnityEngine.AudioSource" }),
            Camera }),
        ("Credit", new[] {
            ("CreditManager", new[] { "CreditManager" }),
            Camera }),
        ("FoxRoom", new[] {
            ("FoxRoom", new[] { "FoxRoom" }),
            ("Skins/Skin0", new[] { "SkinData SkinNum=0", "TweenScale" }),
            ("Skins/Skin1", new[] { "SkinData SkinNum=1", "TweenScale" }),
            ("Skins/Skin2", new[] { "SkinData SkinNum=2 bSelling=true", "TweenScale" }),
            ("CenterCollider", new string[0]),
            Popups, Camera }),
        ("ADScene", new[] {
            ("AD_BuyPopup", new[] { "AD_Popup" }),
            Popups, Camera }),
    };

    // The fox (a skin each), on the player's layer; the editor picks it by its collider.
    static readonly string[] Fox = { "layer=10", "Player", "UnityEngine.BoxCollider2D" };

    // A drawn ink dot: the eraser's tap reaches it (Destroy.OnMouseDown).
    static readonly string[] Ink = { "Destroy", "UnityEngine.CircleCollider2D" };

    // Prefabs (from Resources, by the path's last part; "Prefab/Child" for a child) -> the scripts on them.
    public static readonly (string prefab, string[] scripts)[] Prefabs = {
        ("DailyRewardPopup", new[] { "DailyReward" }),
        ("Player_0", Fox), ("Player_1", Fox), ("Player_2", Fox),
        ("BlackInk", Ink), ("BlueInk", Ink), ("RedInk", Ink), ("YellowInk", Ink), ("GreenInk", Ink), ("OrangeInk", Ink),
        // the editor picks the placed pieces by their colliders
        ("Brick", new[] { "UnityEngine.BoxCollider2D", "Destroy" }),
        ("WarpEnter", new[] { "UnityEngine.BoxCollider2D" }),
        ("WarpOut", new[] { "UnityEngine.BoxCollider2D" }),
        ("ChallengeTutorial", new[] { "ChallengeTutorial" }),
        ("UpdateNoticePopup", new[] { "UpdateNoticePopup" }),
        ("SettingPopup", new[] { "PopupInformation Setting_btn_ShareFacebook=btn_ShareFacebook Setting_btn_ShareTwitter=btn_ShareTwitter "
            + "Setting_btn_ShareInstagram=btn_ShareInstagram Setting_btn_ShareEtc=btn_ShareEtc Setting_btn_Quality_High=Resolution_High "
            + "Setting_btn_Quality_Medium=Resolution_Medium Setting_btn_Quality_Low=Resolution_Low SettingMenu5=StoryChapters" }),
        ("SettingPopup/SettingMenu6/kr", new[] { "SelectCountry" }),
        ("SettingPopup/SettingMenu6/fr", new[] { "SelectCountry" }),
        // the settings' story panel (SettingMenu[5]): the prologue, the stories of chapters 2-5, the epilogue
        ("SettingPopup/StoryChapters/Story1", new[] { "StoryChapter num=1" }),
        ("SettingPopup/StoryChapters/Story2", new[] { "StoryChapter num=2" }),
        ("SettingPopup/StoryChapters/Story3", new[] { "StoryChapter num=3" }),
        ("SettingPopup/StoryChapters/Story4", new[] { "StoryChapter num=4" }),
        ("SettingPopup/StoryChapters/Story5", new[] { "StoryChapter num=5" }),
        ("SettingPopup/StoryChapters/Story6", new[] { "StoryChapter num=6" }),
        ("ShopPopup", new[] { "SpecialItems", "ShopInformationUpdate" }),
        ("StaminaPopup", new[] { "StaminaTimer" }),
        ("ChapterReward", new[] { "ChapterRewardPopup" }),
        // the level backgrounds (their music)
        ("Background", new[] { "BackgroundEffects" }), ("Background_2", new[] { "BackgroundEffects" }),
        ("Background_3", new[] { "BackgroundEffects" }), ("Background_4", new[] { "BackgroundEffects" }),
        ("Background_5", new[] { "BackgroundEffects" }), ("StartBackground", new[] { "BackgroundEffects" }),
        ("Tuto_Background_1", new[] { "BackgroundEffects" }), ("Tuto_Background_2", new[] { "BackgroundEffects" }),
        ("Tuto_Background_3", new[] { "BackgroundEffects" }), ("Tuto_Background_4", new[] { "BackgroundEffects" }),
        ("Tuto_Background_5", new[] { "BackgroundEffects" }),
        // the daily list's star rewards (LevelSelect's TitlePanel_Daily)
        ("Custom_DailyReward", new[] { "ChapterReward" }),
    };

    // The five chapters' paths, for a list of placeholders (a card, or something on it).
    static string Cards(string path)
    {
        return string.Join(",", Enumerable.Range(1, 5).Select(i => string.Format(path, i)));
    }

    public static void Register()
    {
        Engine.BuildOrder = BuildOrder.ToList();
        foreach (var (scene, objects) in Table)
        {
            Engine.AddScene(scene, () =>
            {
                built.Clear();
                foreach (var (obj, scripts) in objects)
                    AddScripts(Place(obj).gameObject, scripts, null);
            });
        }
        foreach (var group in Prefabs.GroupBy(p => p.prefab.Split('/')[0]))
            Engine.AddPrefab(group.Key, go =>
            {
                foreach (var (prefab, scripts) in group)
                    AddScripts(Ref(prefab.Substring(group.Key.Length).TrimStart('/'), go.transform).gameObject, scripts, go.transform);
            });
    }

    // A listed object at the path "Root/Child/...", made where missing (roots: of the scene being built).
    static readonly List<Transform> built = new List<Transform>();
    static Transform Place(string path)
    {
        Transform parent = null;
        foreach (var part in path.Split('/'))
        {
            var child = parent != null ? parent.Find(part) : built.Find(r => r.name == part);
            if (child == null)
            {
                child = new GameObject(part).transform;
                if (parent != null)
                    child.SetParent(parent);
                else
                    built.Add(child);
            }
            parent = child;
        }
        return parent;
    }

    // The object a value names: "Prefabs/..." a prefab; else a path under the prefab being set up, or in the
    // scene being built (a listed object, else a placeholder, as the code would find it).
    static Transform Ref(string path, Transform prefab)
    {
        if (path.StartsWith("Prefabs/"))
            return Resources.Load<Transform>(path);
        Transform t = prefab;
        foreach (var part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
        {
            Transform next = t != null ? t.Find(part) : built.Find(r => r.name == part);
            if (next == null && t == null)
                built.Add(next = GameObject.Find(part).transform);
            else if (next == null)
            {
                next = new GameObject(part).transform;
                next.SetParent(t);
            }
            t = next;
        }
        return t;
    }

    // A value for a field: objects by path (a component: the one on that object), arrays and lists with commas.
    static object Value(Type type, string text, Transform prefab)
    {
        Type elem = type.IsArray ? type.GetElementType() : type.IsGenericType ? type.GetGenericArguments()[0] : null;
        if (elem != null)
        {
            var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elem));
            foreach (var item in text.Split(','))
                items.Add(Value(elem, item, prefab));
            if (!type.IsArray)
                return items;
            Array array = Array.CreateInstance(elem, items.Count);
            items.CopyTo(array, 0);
            return array;
        }
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
        {
            GameObject go = Ref(text, prefab).gameObject;
            return type == typeof(GameObject) ? go : go.GetComponent(type) ?? go.AddComponent(type);
        }
        return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    // A script is "Type" or "Type field=value ...", the values the scene gives its serialized fields (see
    // Value; empty: None, no placeholder; "Name=New" for an array element's placeholder: its name in the prefab);
    // "layer=N" sets the object's layer, "inactive" leaves it inactive.
    static void AddScripts(GameObject go, string[] scripts, Transform prefab)
    {
        foreach (var script in scripts)
        {
            if (script.StartsWith("layer="))
            {
                go.layer = int.Parse(script.Substring(6));
                continue;
            }
            if (script == "inactive")
            {
                go.SetActive(false);
                continue;
            }
            string[] parts = script.Split(' ');
            Type type = typeof(Engine).Assembly.GetType(parts[0]);
            if (type == null)
                continue;
            Component c = go.AddComponent(type);
            foreach (var value in parts.Skip(1).Select(p => p.Split('=')))
            {
                var field = type.GetField(value[0]);
                if (value[1] == "")
                    Engine.LeaveEmpty(c, value[0]);
                else if (field == null)
                    go.transform.Find(value[0]).name = value[1];
                else
                    field.SetValue(c, Value(field.FieldType, value[1], prefab));
            }
        }
    }
}
