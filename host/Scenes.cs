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
            // six panels, a fade between each two
            ("PrologueManager", new[] { "Prologue Scenes=" + string.Join(",", Enumerable.Range(1, 6).Select(i => "Panels/Scene" + i))
                + " ChangeScenes=" + string.Join(",", Enumerable.Range(1, 5).Select(i => "Panels/Change" + i)) }),
            ("btn_Next", new[] { "ToggleNext" }),
            Popups, Camera }),
        ("Main", new[] {
            ("MainSound", new[] { "MainSound", "UnityEngine.AudioSource" }),
            // the title music (kept from the prologue when that ran; a returning player starts here)
            ("PrologueSound", new[] { "PrologueSound", "UnityEngine.AudioSource", "TweenVolume" }),
            // the chapter cards (placeholders; the first's ChapterNum is 0), their stars in a box each; the map cards; the tabs
            ("MainScene", new[] { "MainScene chapters=" + Cards("Chapter_{0}") + " chapterRating=" + Cards("Chapter_{0}/Stars/Rating")
                + " challengeChapters=" + Cards("Challenge_{0}") + " challengeChapterRating=" + Cards("Challenge_{0}/Stars/Rating")
                + " MapEditorButtons=Btn_MapEditor,MyMap,DailyMap,GloryHall,RandomLevel,Favorites btn_Mapeditor=btn_MapEditor", "StringManager" }),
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
                {
                    Transform parent = null;
                    foreach (var part in obj.Split('/'))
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
                    AddScripts(parent.gameObject, scripts);
                }
            });
        }
        foreach (var (prefab, scripts) in Prefabs)
            Engine.AddPrefab(prefab, go => AddScripts(go, scripts));
    }

    // The roots made for the scene being built (a later entry of the same name adds to the first).
    static readonly System.Collections.Generic.List<Transform> built = new System.Collections.Generic.List<Transform>();

    // A scene object of the path "Root/Child/...", a placeholder where missing.
    static GameObject Ref(string path)
    {
        string[] parts = path.Split('/');
        Transform t = built.Find(r => r.name == parts[0]);
        if (t == null)
            built.Add(t = GameObject.Find(parts[0]).transform);
        return parts.Skip(1).Aggregate(t, (p, part) => p.Find(part)).gameObject;
    }

    // A script is "Type" or "Type field=value ...", the values the scene gives its serialized fields
    // (for an object or component, the path of the object; for a list, the paths with commas).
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
                Type elem = field.FieldType.GetElementType() ?? field.FieldType;
                if (elem == typeof(GameObject) || typeof(Component).IsAssignableFrom(elem))
                {
                    Array list = Array.CreateInstance(elem, value[1].Split(',').Length);
                    foreach (var (path, i) in value[1].Split(',').Select((p, i) => (p, i)))
                        list.SetValue(elem == typeof(GameObject) ? Ref(path) : (object)Ref(path).GetComponent(elem), i);
                    field.SetValue(c, field.FieldType.IsArray ? list : list.GetValue(0));
                }
                else
                    field.SetValue(c, Convert.ChangeType(value[1], field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
            }
        }
    }
}
