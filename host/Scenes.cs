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
            Popups, Camera }),
        ("Prologue", new[] {
            ("PrologueSound", new[] { "PrologueSound", "UnityEngine.AudioSource" }),
            ("PrologueManager", new[] { "Prologue" }),
            ("btn_Next", new[] { "ToggleNext" }),
            Popups, Camera }),
        ("Main", new[] {
            ("MainSound", new[] { "MainSound", "UnityEngine.AudioSource" }),
            ("MainScene", new[] { "MainScene", "StringManager" }),
            ("ScrollView", new[] { "ScrollSnapping" }),
            ("Logo", new[] { "LogoTitleSound" }),
            ("BannerAD", new[] { "BannerAD" }),
            // the custom-map tabs, passed to CustomMapLevelSelect by name
            ("btn_MapEditor", new string[0]), ("MyMap", new string[0]), ("DailyMap", new string[0]),
            ("GloryHall", new string[0]), ("RandomLevel", new string[0]), ("Favorites", new string[0]),
            Popups, Camera }),
        ("LevelSelect", new[] {
            ("LevelManager", new[] { "LevelManager NoneSelectLevel=NonSelect/NoneSelectLevel" }),
            ("BannerAD", new[] { "BannerAD" }),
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
                + " retryModeCheck_Fail_MapEditor=FailMenu_MapEditor/RetryMode retryModeCheck_Menu_MapEditor=PauseMenu_MapEditor/RetryMode",
                "StringManager", "UnityEngine.AudioSource" }),
            ("TutorialManager", new[] { "Tutorial" }),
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
            ("StoryScene", new[] { "StoryScene", "StoryStringManager" }),
            Camera }),
        ("Credit", new[] {
            ("CreditManager", new[] { "CreditManager" }),
            Camera }),
        ("FoxRoom", new[] {
            ("FoxRoom", new[] { "FoxRoom" }),
            ("Skins/Skin0", new[] { "SkinData SkinNum=0" }),
            ("Skins/Skin1", new[] { "SkinData SkinNum=1" }),
            ("Skins/Skin2", new[] { "SkinData SkinNum=2 bSelling=true" }),
            ("Skins/Skin3", new[] { "SkinData SkinNum=3 bSelling=true" }),
            ("CenterCollider", new string[0]),
            Popups, Camera }),
        ("ADScene", new[] {
            ("AD_Popup", new[] { "AD_Popup" }),
            Popups, Camera }),
    };

    // Prefabs (from Resources, by the path's last part) -> the scripts on them.
    public static readonly (string prefab, string[] scripts)[] Prefabs = {
        ("DailyRewardPopup", new[] { "DailyReward" }),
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
                foreach (var (obj, scripts) in objects)
                {
                    Transform parent = null;
                    foreach (var part in obj.Split('/'))
                    {
                        var child = parent != null ? parent.Find(part) : null;
                        if (child == null)
                        {
                            child = new GameObject(part).transform;
                            if (parent != null)
                                child.SetParent(parent);
                        }
                        parent = child;
                    }
                    AddScripts(parent.gameObject, scripts);
                }
            });
        }
        foreach (var (prefab, scripts) in Prefabs)
            Engine.AddPrefab(prefab, go => AddScripts(go, scripts));
    }

    // A script is "Type" or "Type field=value ...", the values the scene gives its serialized fields;
    // "layer=N" sets the object's layer.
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
                field.SetValue(c, typeof(Component).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(GameObject)
                    ? Placeholder(value[1], field.FieldType)
                    : Convert.ChangeType(value[1], field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
            }
        }
    }

    // An object or component field's value "Root/Child": a placeholder object at that path (or that
    // component on it), for a field whose code reaches its parent (e.g. hides the panel that holds it).
    static object Placeholder(string path, Type type)
    {
        string[] parts = path.Split('/', 2);
        Transform t = GameObject.Find(parts[0]).transform;
        GameObject go = (parts.Length > 1 ? t.Find(parts[1]) : t).gameObject;
        return type == typeof(GameObject) ? go : go.GetComponent(type);
    }
}
