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
            Popups, Camera }),
        ("LevelSelect", new[] {
            ("LevelManager", new[] { "LevelManager Arcade_Reward=ArcadeReward" }),
            ("ArcadeReward", new[] { "ChapterReward" }),
            ("BannerAD", new[] { "BannerAD" }),
            Popups, Camera }),
        ("Loading", new[] {
            ("Loading", new[] { "Loading" }),
            Camera }),
        ("GameScene", new[] {
            // the chapter's star bar, shown after a clear that adds stars
            ("ChapterRewardPanel", new[] { "inactive", "UIPanel", "TweenAlpha", "ChapterReward" }),
            ("ChapterRewardPanel/Pos", new[] { "TweenPosition" }),
            // the retry-mode check marks sit in check boxes of their own (the code shows and hides the boxes)
            ("GameEngine", new[] { "GameEngine ChapterReward_Panel=ChapterRewardPanel ChapterReward_Pos=ChapterRewardPanel/Pos"
                + " retryModeCheck_Clear=RetryBox_Clear/Check retryModeCheck_Fail=RetryBox_Fail/Check"
                + " retryModeCheck_Menu=RetryBox_Menu/Check retryModeCheck_Clear_MapEditor=RetryBox_Clear_MapEditor/Check"
                + " retryModeCheck_Fail_MapEditor=RetryBox_Fail_MapEditor/Check retryModeCheck_Menu_MapEditor=RetryBox_Menu_MapEditor/Check",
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
        ("ChapterReward", new[] { "ChapterRewardPopup" }),
        // the level backgrounds (their music)
        ("Background", new[] { "BackgroundEffects" }), ("Background_2", new[] { "BackgroundEffects" }),
        ("Background_3", new[] { "BackgroundEffects" }), ("Background_4", new[] { "BackgroundEffects" }),
        ("Background_5", new[] { "BackgroundEffects" }), ("StartBackground", new[] { "BackgroundEffects" }),
        ("Tuto_Background_1", new[] { "BackgroundEffects" }), ("Tuto_Background_2", new[] { "BackgroundEffects" }),
        ("Tuto_Background_3", new[] { "BackgroundEffects" }), ("Tuto_Background_4", new[] { "BackgroundEffects" }),
        ("Tuto_Background_5", new[] { "BackgroundEffects" }),
        // the fox (one prefab per skin), on the fox's layer
        ("Player_0", new[] { "layer=10", "Player" }), ("Player_1", new[] { "layer=10", "Player" }), ("Player_2", new[] { "layer=10", "Player" }),
    };

    public static void Register()
    {
        Engine.BuildOrder = BuildOrder.ToList();
        foreach (var (scene, objects) in Table)
        {
            Engine.AddScene(scene, () =>
            {
                foreach (var (obj, scripts) in objects)
                    AddScripts(Place(obj).gameObject, scripts);
            });
        }
        foreach (var (prefab, scripts) in Prefabs)
            Engine.AddPrefab(prefab, go => AddScripts(go, scripts));
    }

    // The object at the path "Root/Child/...", made where missing (a root of that name is shared).
    static Transform Place(string path)
    {
        Transform parent = null;
        foreach (var part in path.Split('/'))
        {
            var child = parent != null ? parent.Find(part) : Engine.Find(part)?.transform;
            if (child == null)
            {
                child = new GameObject(part).transform;
                if (parent != null)
                    child.SetParent(parent);
            }
            parent = child;
        }
        return parent;
    }

    // A script is "Type" or "Type field=value ...", the values the scene gives its serialized fields: for an
    // object field the path of the scene object it refers to. "layer=N" sets the object's layer, "inactive"
    // leaves it inactive.
    static void AddScripts(GameObject go, string[] scripts)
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
                field.SetValue(c, field.FieldType == typeof(GameObject) ? Place(value[1]).gameObject
                    : typeof(Component).IsAssignableFrom(field.FieldType) ? Place(value[1]).gameObject.GetComponent(field.FieldType)
                    : Convert.ChangeType(value[1], field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
            }
        }
    }
}
