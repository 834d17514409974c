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
            Popups, Camera }),
        ("LevelSelect", new[] {
            ("LevelManager", new[] { "LevelManager" }),
            ("BannerAD", new[] { "BannerAD" }),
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
            ("StoryScene", new[] { "StoryScene", "StoryStringManager", "UnityEngine.AudioSource" }),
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

    // Prefabs (from Resources, by the path's last part; "Prefab/Child" for a child) -> the scripts on them.
    // "Child=Name" names a placeholder child (made for the object field or array element of that name) as the
    // prefab names it, where the code goes by the name.
    public static readonly (string prefab, string[] scripts)[] Prefabs = {
        ("DailyRewardPopup", new[] { "DailyReward" }),
        ("SettingPopup", new[] { "PopupInformation Setting_btn_ShareFacebook=btn_ShareFacebook Setting_btn_ShareTwitter=btn_ShareTwitter "
            + "Setting_btn_ShareInstagram=btn_ShareInstagram Setting_btn_ShareEtc=btn_ShareEtc Setting_btn_Quality_High=Resolution_High "
            + "Setting_btn_Quality_Medium=Resolution_Medium Setting_btn_Quality_Low=Resolution_Low SettingMenu5=StoryChapters" }),
        ("SettingPopup/SettingMenu6/kr", new[] { "SelectCountry" }),
        ("SettingPopup/SettingMenu6/fr", new[] { "SelectCountry" }),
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
        foreach (var entries in Prefabs.GroupBy(p => p.prefab.Split('/')[0]))
            Engine.AddPrefab(entries.Key, go =>
            {
                foreach (var (prefab, scripts) in entries)
                    AddScripts(prefab.Contains('/') ? go.transform.Find(prefab.Substring(prefab.IndexOf('/') + 1)).gameObject : go, scripts);
            });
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
                if (field == null || !field.FieldType.IsValueType && field.FieldType != typeof(string))
                    go.transform.Find(value[0]).name = value[1];
                else
                    field.SetValue(c, Convert.ChangeType(value[1], field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
            }
        }
    }
}
