// The scene table: what the scenes (made in Unity's editor, not in the repository) hold of the game's own
// objects. For each scene, the root objects the code finds by name, with the scripts on them; everything
// else in a scene is a placeholder that the engine stand-in makes when the code asks for it.
using System;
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
            // the retry-mode toggles sit in their menus (GameEngine hides the menus at the start)
            ("GameEngine", new[] { "GameEngine retryModeCheck_Clear=ClearMenu/RetryMode retryModeCheck_Fail=FailMenu/RetryMode"
                + " retryModeCheck_Menu=PauseMenu/RetryMode retryModeCheck_Clear_MapEditor=ClearMenu_MapEditor/RetryMode"
                + " retryModeCheck_Fail_MapEditor=FailMenu_MapEditor/RetryMode retryModeCheck_Menu_MapEditor=PauseMenu_MapEditor/RetryMode",
                "StringManager", "ReplayVideo" }),
            ("TutorialManager", new[] { "Tutorial" }),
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
            // the palette's buttons (brushes and objects) that the jobs use
            ("Palette/Ground", Palette), ("Palette/Obj_Fox", Palette), ("Palette/Obj_Goal", Palette),
            ("Palette/Obj_Star", Palette), ("Palette/Obj_Warp_Orange", Palette), ("Palette/Obj_Warp_Blue", Palette),
            ("Palette/Obj_Orb_Blue", Palette), ("Palette/Obj_WaterJet", Palette), ("Palette/Obj_MagicStone", Palette),
            ("Palette/Obj_Pillar_White", Palette),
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
        // the editor picks the placed pieces by their colliders
        ("Brick", new[] { "UnityEngine.BoxCollider2D", "Destroy" }),
        ("Player_0", new[] { "UnityEngine.BoxCollider2D" }),
        ("Player_1", new[] { "UnityEngine.BoxCollider2D" }),
        ("Player_2", new[] { "UnityEngine.BoxCollider2D" }),
        ("WarpEnter", new[] { "UnityEngine.BoxCollider2D" }),
        ("WarpOut", new[] { "UnityEngine.BoxCollider2D" }),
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
        foreach (var (prefab, scripts) in Prefabs)
            Engine.AddPrefab(prefab, go => AddScripts(go, scripts));
    }

    // The roots of the scene being built, by name.
    static readonly Dictionary<string, Transform> built = new Dictionary<string, Transform>();

    // The object at the path "Root/Child/...", made where missing.
    static Transform Place(string path)
    {
        Transform parent = null;
        foreach (var part in path.Split('/'))
        {
            var child = parent != null ? parent.Find(part) : built.GetValueOrDefault(part);
            if (child == null)
            {
                child = new GameObject(part).transform;
                if (parent != null)
                    child.SetParent(parent);
                else
                    built[part] = child;
            }
            parent = child;
        }
        return parent;
    }

    // A script is "Type" or "Type field=value ...", the values the scene gives its serialized fields: for an
    // object field the path of the scene object it refers to (a list: paths joined by commas), empty for None.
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
                if (value[1] == "")
                    Engine.LeaveEmpty(c, field.Name);
                else
                    field.SetValue(c, Value(field.FieldType, value[1]));
            }
        }
    }

    static object Value(Type type, string text)
    {
        if (type == typeof(GameObject))
            return Place(text).gameObject;
        if (typeof(Component).IsAssignableFrom(type))
            return Place(text).gameObject.GetComponent(type);
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            var list = (System.Collections.IList)Activator.CreateInstance(type);
            foreach (var path in text.Split(','))
                list.Add(Value(type.GetGenericArguments()[0], path));
            return list;
        }
        return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
    }
}
