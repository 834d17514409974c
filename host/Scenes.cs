// The scene table: what the scenes (made in Unity's editor, not in the repository) hold of the game's own
// objects. For each scene, the root objects the code finds by name, with the scripts on them; everything
// else in a scene is a placeholder that the engine stand-in makes when the code asks for it.
using System;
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
    static readonly (string obj, string[] scripts) Popups = ("PopupManager", new[] { "PopupManager" });

    public static readonly (string scene, (string obj, string[] scripts)[] objects)[] Table = {
        ("PreLoad", new[] {
            ("GameObject", new[] { "Global", "RequestNetwork", "ThirdParty_ADMob", "UnityEngine.AudioSource" }),
            ("PreLoad", new[] { "StartPreLoad" }),
            ("Fox", new[] { "Spine.Unity.SkeletonAnimation" }),
            // kept from the start (DontDestroyOnLoad): Main and Credit use it also when the prologue is not shown
            ("PrologueSound", new[] { "PrologueSound", "UnityEngine.AudioSource", "TweenVolume" }),
            Popups, Camera }),
        ("Prologue", new[] {
            ("PrologueManager", new[] { "Prologue" }),
            ("btn_Next", new[] { "ToggleNext" }),
            Popups, Camera }),
        ("Main", new[] {
            ("MainSound", new[] { "MainSound", "UnityEngine.AudioSource" }),
            ("MainScene", new[] { "MainScene", "StringManager" }),
            ("ScrollView", new[] { "ScrollSnapping" }),
            ("Logo", new[] { "LogoTitleSound" }),
            ("BannerAD", new[] { "BannerAD" }),
            ("btn_ShowAD", new[] { "ADButtonAlarm" }),
            // the custom-map tabs, passed to CustomMapLevelSelect by name
            ("btn_MapEditor", new string[0]), ("MyMap", new string[0]), ("DailyMap", new string[0]),
            ("GloryHall", new string[0]), ("RandomLevel", new string[0]), ("Favorites", new string[0]),
            Popups, Camera }),
        ("LevelSelect", new[] {
            ("LevelManager", new[] { "LevelManager NoneSelectLevel=NonSelect/NoneSelectLevel" }),
            ("BannerAD", new[] { "BannerAD" }),
            ("btn_ShowAD", new[] { "ADButtonAlarm" }),
            // the random list's difficulty buttons, passed to SelectDifficulties by name
            ("btn_Easy", new string[0]), ("btn_Normal", new string[0]), ("btn_Hard", new string[0]),
            Popups, Camera }),
        ("Loading", new[] {
            ("Loading", new[] { "Loading" }),
            Camera }),
        ("GameScene", new[] {
            // the retry-mode toggles sit in their menus (GameEngine hides the menus at the start)
            ("GameEngine", new[] { "GameEngine retryModeCheck_Clear=ClearMenu/RetryMode retryModeCheck_Fail=FailMenu/RetryMode"
                + " retryModeCheck_Menu=PauseMenu/RetryMode retryModeCheck_Clear_MapEditor=ClearMenu_MapEditor/RetryMode"
                + " retryModeCheck_Fail_MapEditor=FailMenu_MapEditor/RetryMode retryModeCheck_Menu_MapEditor=PauseMenu_MapEditor/RetryMode"
                + " ObjectTutorial=ObjectTutorial",
                "StringManager", "ReplayVideo", "UnityEngine.AudioSource" }),
            ("TutorialManager", new[] { "Tutorial" }),
            // the object help pages, a button per object or ink (the names ObjectTutorial knows)
            ("ObjectTutorial", new[] { "ObjectTutorial Buttons=" + string.Join(",", new[] { "Spike", "StarKey", "Marimo",
                "Wormhole", "Magnet", "Shield", "Gravity", "Blackhole", "WaterJet", "BlueWaterOrb", "GreenWaterOrb",
                "SuperChargedStar", "LightOrb", "WhiteBar", "YellowBar", "MagicStone", "White", "Blue", "Red", "Yellow",
                "Green", "Orange" }.Select(b => "ObjectTutorial/Buttons/" + b)), "TweenAlpha" }),
            ("StageBGM", new[] { "BGMPlayer", "UnityEngine.AudioSource" }),
            Popups, Camera }),
        ("MapEditor", new[] {
            ("EditorEngine", new[] { "MapEditor" }),
            ("StageBGM", new[] { "BGMPlayer", "UnityEngine.AudioSource" }),
            Popups, Camera }),
        ("MapEditorLevel", new[] {
            ("LevelManager", new[] { "LevelManager" }),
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
            ("Skins/Skin3", new[] { "SkinData SkinNum=3 bSelling=true", "TweenScale" }),
            ("CenterCollider", new string[0]),
            Popups, Camera }),
        ("ADScene", new[] {
            ("AD_BuyPopup", new[] { "AD_Popup" }),
            Popups, Camera }),
    };

    // Prefabs (from Resources, by the path's last part; "Prefab/Child" for a child) -> the scripts on them.
    // "Child=Name" names a placeholder child (made for the object field or array element of that name) as the
    // prefab names it, where the code goes by the name.
    public static readonly (string prefab, string[] scripts)[] Prefabs = {
        ("DailyRewardPopup", new[] { "DailyReward" }),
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
        // the daily list's star rewards (LevelSelect's TitlePanel_Daily)
        ("Custom_DailyReward", new[] { "ChapterReward" }),
        // the fox (one prefab per skin), on the player layer, which the goal checks
        ("Player_0", new[] { "Player", "layer=10" }), ("Player_1", new[] { "Player", "layer=10" }),
        ("Player_2", new[] { "Player", "layer=10" }),
    };

    public static void Register()
    {
        Engine.BuildOrder = BuildOrder.ToList();
        foreach (var (scene, objects) in Table)
        {
            Engine.AddScene(scene, () =>
            {
                built.Clear();
                foreach (var (obj, scripts) in objects)
                    AddScripts(Place(obj).gameObject, scripts);
            });
        }
        foreach (var group in Prefabs.GroupBy(p => p.prefab.Split('/')[0]))
            Engine.AddPrefab(group.Key, go =>
            {
                foreach (var (prefab, scripts) in group)
                    AddScripts(prefab.Split('/').Skip(1).Aggregate(go.transform, (t, part) => t.Find(part)).gameObject, scripts);
            });
    }

    // The object at the path "Root/Child/...", made where missing (roots: of the scene being built).
    static readonly System.Collections.Generic.List<Transform> built = new System.Collections.Generic.List<Transform>();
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

    // A script is "Type" or "Type field=value ...", the values the scene gives its serialized fields
    // (for a GameObject field, the path of the scene object it refers to; for a GameObject[], paths with commas;
    // for a component field, "Root/Child": a placeholder at that path); "layer=N" sets the object's layer.
    static void AddScripts(GameObject go, string[] scripts)
    {
        foreach (var script in scripts)
        {
            if (script.StartsWith("layer="))
            {
                go.layer = int.Parse(script.Substring(6));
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
                if (field != null && typeof(Component).IsAssignableFrom(field.FieldType) && value[1].Contains('/'))
                    field.SetValue(c, Placeholder(value[1], field.FieldType));
                else if (field == null || !field.FieldType.IsValueType && field.FieldType != typeof(string)
                    && field.FieldType != typeof(GameObject) && field.FieldType != typeof(GameObject[]))
                    go.transform.Find(value[0]).name = value[1];
                else
                    field.SetValue(c, field.FieldType == typeof(GameObject) ? Place(value[1]).gameObject
                        : field.FieldType == typeof(GameObject[]) ? value[1].Split(',').Select(v => Place(v).gameObject).ToArray()
                        : Convert.ChangeType(value[1], field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
            }
        }
    }

    // A component on a placeholder object at "Root/Child", for a field whose code reaches its parent (e.g.
    // hides the panel that holds it).
    static Component Placeholder(string path, Type type)
    {
        string[] parts = path.Split('/', 2);
        return GameObject.Find(parts[0]).transform.Find(parts[1]).gameObject.GetComponent(type);
    }
}
