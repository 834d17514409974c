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
            ("btn_ShowAD", new[] { "ADButtonAlarm" }),
            Popups, Camera }),
        ("LevelSelect", new[] {
            ("LevelManager", new[] { "LevelManager" }),
            ("BannerAD", new[] { "BannerAD" }),
            ("btn_ShowAD", new[] { "ADButtonAlarm" }),
            Popups, Camera }),
        ("Loading", new[] {
            ("Loading", new[] { "Loading" }),
            Camera }),
        ("GameScene", new[] {
            ("GameEngine", new[] { "GameEngine", "StringManager" }),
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
            ("Skins/Skin0", new[] { "SkinData SkinNum=0", "TweenScale" }),
            ("Skins/Skin1", new[] { "SkinData SkinNum=1", "TweenScale" }),
            ("Skins/Skin2", new[] { "SkinData SkinNum=2 bSelling=true", "TweenScale" }),
            ("Skins/Skin3", new[] { "SkinData SkinNum=3 bSelling=true", "TweenScale" }),
            ("CenterCollider", new string[0]),
            Popups, Camera }),
        ("ADScene", new[] {
            ("AD_Popup", new[] { "AD_Popup" }),
            Popups, Camera }),
    };

    // Prefabs (from Resources, by the path's last part) -> the scripts on them.
    public static readonly (string prefab, string[] scripts)[] Prefabs = {
        ("DailyRewardPopup", new[] { "DailyReward" }),
        ("ShopPopup", new[] { "SpecialItems", "ShopInformationUpdate" }),
        ("StaminaPopup", new[] { "StaminaTimer" }),
    };

    public static void Register()
    {
        Engine.BuildOrder = BuildOrder.ToList();
        foreach (var (scene, objects) in Table)
        {
            Engine.AddScene(scene, () =>
            {
                var roots = new System.Collections.Generic.Dictionary<string, Transform>();
                foreach (var (obj, scripts) in objects)
                {
                    Transform parent = null;
                    foreach (var part in obj.Split('/'))
                    {
                        Transform child = null;
                        if (parent != null) child = parent.Find(part);
                        else roots.TryGetValue(part, out child);
                        if (child == null)
                        {
                            child = new GameObject(part).transform;
                            if (parent != null)
                                child.SetParent(parent);
                            else
                                roots[part] = child;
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

    // A script is "Type" or "Type field=value ...", the values the scene gives its serialized fields.
    static void AddScripts(GameObject go, string[] scripts)
    {
        foreach (var script in scripts)
        {
            string[] parts = script.Split(' ');
            Type type = typeof(Engine).Assembly.GetType(parts[0]);
            if (type == null)
                continue;
            Component c = go.AddComponent(type);
            foreach (var value in parts.Skip(1).Select(p => p.Split('=')))
            {
                var field = type.GetField(value[0]);
                field.SetValue(c, Convert.ChangeType(value[1], field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
            }
        }
    }
}
