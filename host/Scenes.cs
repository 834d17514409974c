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
            ("LevelManager", new[] { "LevelManager" }),
            ("BannerAD", new[] { "BannerAD" }),
            Popups, Camera }),
        ("Loading", new[] {
            ("Loading", new[] { "Loading" }),
            Camera }),
        ("GameScene", new[] {
            // the retry-mode checks sit in toggles of their own (GameEngine hides the toggles)
            ("RetryToggle_Clear/Check", new string[0]), ("RetryToggle_Fail/Check", new string[0]),
            ("RetryToggle_Menu/Check", new string[0]), ("RetryToggle_Clear_MapEditor/Check", new string[0]),
            ("RetryToggle_Fail_MapEditor/Check", new string[0]), ("RetryToggle_Menu_MapEditor/Check", new string[0]),
            ("GameEngine", new[] { "GameEngine retryModeCheck_Clear=RetryToggle_Clear/Check retryModeCheck_Fail=RetryToggle_Fail/Check"
                + " retryModeCheck_Menu=RetryToggle_Menu/Check retryModeCheck_Clear_MapEditor=RetryToggle_Clear_MapEditor/Check"
                + " retryModeCheck_Fail_MapEditor=RetryToggle_Fail_MapEditor/Check retryModeCheck_Menu_MapEditor=RetryToggle_Menu_MapEditor/Check"
                + " ink=Prefabs/BlackInk,Prefabs/BlueInk,Prefabs/RedInk,Prefabs/YellowInk,Prefabs/GreenInk,Prefabs/OrangeInk",
                "StringManager", "UnityEngine.AudioSource" }),
            // the ink buttons and the eraser, by the names ToggleInk_temp reads from the pressed one
            ("ToggleWhite", new string[0]), ("ToggleBlue", new string[0]), ("ToggleRed", new string[0]),
            ("ToggleYellow", new string[0]), ("ToggleGreen", new string[0]), ("ToggleOrange", new string[0]),
            ("ToggleGameEraser", new string[0]),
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

    // The fox (a skin each), on the player's layer.
    static readonly string[] Fox = { "layer=10", "Player" };

    // A drawn ink dot: the eraser's tap reaches it (Destroy.OnMouseDown).
    static readonly string[] Ink = { "Destroy", "UnityEngine.CircleCollider2D" };

    // Prefabs (from Resources, by the path's last part) -> the scripts on them.
    public static readonly (string prefab, string[] scripts)[] Prefabs = {
        ("DailyRewardPopup", new[] { "DailyReward" }),
        ("Player_0", Fox), ("Player_1", Fox), ("Player_2", Fox),
        ("BlackInk", Ink), ("BlueInk", Ink), ("RedInk", Ink), ("YellowInk", Ink), ("GreenInk", Ink), ("OrangeInk", Ink),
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

    static object Value(Type type, string text)
    {
        if (type.IsArray)
        {
            string[] items = text.Split(',');
            Array array = Array.CreateInstance(type.GetElementType(), items.Length);
            for (int i = 0; i < items.Length; i++) array.SetValue(Value(type.GetElementType(), items[i]), i);
            return array;
        }
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
        {
            GameObject go = Engine.Find(text) ?? Resources.Load<GameObject>(text);
            return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
        }
        return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    // A script is "Type" or "Type field=value ...", the values the scene gives its serialized fields
    // ("layer=N" sets the object's layer)
    // (for an object field, the path of an object made before it in the table, else of a prefab in
    // Resources; for an array, values separated by commas).
    static void AddScripts(GameObject go, string[] scripts)
    {
        foreach (var script in scripts)
        {
            string[] parts = script.Split(' ');
            if (parts[0].StartsWith("layer="))
                go.layer = int.Parse(parts[0].Substring(6));
            Type type = typeof(Engine).Assembly.GetType(parts[0]);
            if (type == null)
                continue;
            Component c = go.AddComponent(type);
            foreach (var value in parts.Skip(1).Select(p => p.Split('=')))
            {
                var field = type.GetField(value[0]);
                field.SetValue(c, Value(field.FieldType, value[1]));
            }
        }
    }
}
