// The start: does Unity's part for the game. Loads the first scene, then reads commands from standard
// input, one a line, until `quit` or the end of input (or Application.Quit):
//   frames N | wait S | send OBJECT METHOD [ARG] | click OBJECT | mouse X Y down|drag|up | key KEY
//   hit A B | link URL | pause true|false | offline on|off | show OBJECT | scene | quit
// Objects are named as GameObject.Find names them (or by a path "A/B"); a name with spaces is quoted.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    static void Main()
    {
        Scenes.Register();
        Engine.Boot("PreLoad");
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            if (words[0] == "quit") break;
            try { Command(words); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("bad command: " + line.Trim());
            }
        }
    }

    static void Command(string[] words)
    {
        switch (words[0])
        {
            case "frames":
                for (int i = int.Parse(words[1]); i > 0 && !Engine.QuitRequested; i--) Engine.Frame();
                break;
            case "wait":
                // Game seconds; when time stands still (timeScale 0), real seconds.
                float s = float.Parse(words[1], Inv), end = Time.time + s, realEnd = Time.realtimeSinceStartup + s;
                while (Time.time < end - 1e-4f && !Engine.QuitRequested && (Time.timeScale > 0f || Time.realtimeSinceStartup < realEnd - 1e-4f))
                    Engine.Frame();
                break;
            case "send":
                With(words[1], go => go.SendMessage(words[2], words.Length > 3 ? Arg(words[3]) : null));
                break;
            case "click":
                With(words[1], Click);
                break;
            case "mouse":
                int phase = Array.IndexOf(new[] { "down", "drag", "up" }, words[3]);
                Input.SetMouse(new Vector3(float.Parse(words[1], Inv), float.Parse(words[2], Inv), 0f), phase);
                Engine.Frame();
                break;
            case "key":
                Input.PressKey(Enum.Parse<KeyCode>(words[1], true));
                Engine.Frame();
                break;
            case "hit":
                With(words[1], x => With(words[2], y => { Meet(x, y, "OnTriggerEnter2D"); Meet(x, y, "OnCollisionEnter2D"); }));
                break;
            case "link":
                Engine.Run(() => Firebase.DynamicLinks.DynamicLinks.Receive(words[1]));
                break;
            case "pause":
                // the app is left (true) or comes back (false): every script hears it, as in Unity
                bool pause = bool.Parse(words[1]);
                Engine.Run(() => { Engine.Broadcast("OnApplicationFocus", !pause); Engine.Broadcast("OnApplicationPause", pause); });
                break;
            case "show":
                With(words[1], go => Show(go, Path(go)));
                break;
            case "offline":
                // the network drops (on) or comes back (off): Application.internetReachability reads GAME_OFFLINE
                Environment.SetEnvironmentVariable("GAME_OFFLINE", words[1] == "on" ? "1" : "0");
                break;
            case "scene":
                Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    // Runs the action on the named object inside the frame context.
    static void With(string name, Action<GameObject> action)
    {
        Engine.Run(() =>
        {
            GameObject go = Engine.Find(name);
            if (go == null) Console.WriteLine("no object " + name);
            else action(go);
        });
    }

    // A number, else the name of an existing object (that GameObject), else the text.
    static object Arg(string s)
    {
        if (int.TryParse(s, NumberStyles.Integer, Inv, out int i)) return i;
        if (float.TryParse(s, NumberStyles.Float, Inv, out float f)) return f;
        return (object)Engine.Find(s) ?? s;
    }

    // As NGUI does for a tap: the button's onClick (when enabled), then OnClick to the object's scripts.
    static void Click(GameObject go)
    {
        if (!go.activeInHierarchy)
        {
            Console.WriteLine("inactive " + go.name);
            return;
        }
        UIButton button = go.GetComponents<UIButton>().FirstOrDefault();
        if (button != null && button.isEnabled) EventDelegate.Execute(button.onClick);
        go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
    }

    // Both objects get the message about the other (its collider, or a Collision2D with it).
    static void Meet(GameObject x, GameObject y, string message)
    {
        foreach (var (self, other) in new[] { (x, y), (y, x) })
        {
            object arg = message == "OnTriggerEnter2D"
                ? other.GetComponents<Collider2D>().FirstOrDefault() ?? other.AddComponent<BoxCollider2D>()
                : new Collision2D(other);
            self.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }

    static string Path(GameObject go)
    {
        Transform p = go.transform.parent;
        return p == null ? go.name : Path(p.gameObject) + "/" + go.name;
    }

    // The object, its components' public values of simple types, and its children (names, indented).
    static void Show(GameObject go, string title)
    {
        Console.WriteLine(title + (go.activeSelf ? " (active)" : " (inactive)"));
        foreach (Component c in go.GetComponents<Component>())
        {
            Type t = c.GetType();
            var members = t.GetFields(BindingFlags.Public | BindingFlags.Instance).Cast<MemberInfo>()
                .Concat(t.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => Shown(p)));
            foreach (MemberInfo m in members.Where(m => typeof(Component).IsAssignableFrom(m.DeclaringType.BaseType)))
            {
                string text = m is FieldInfo f ? Format(f.GetValue(c), f.FieldType)
                    : Format(((PropertyInfo)m).GetValue(c), ((PropertyInfo)m).PropertyType);
                if (text != null) Console.WriteLine("  " + t.Name + "." + m.Name + " = " + text);
            }
        }
        ShowChildren(go.transform, "  ");
    }

    // Auto-properties, and the built-in components' properties (their getters change nothing).
    static bool Shown(PropertyInfo p)
    {
        return p.GetIndexParameters().Length == 0 && p.CanRead && (p.DeclaringType.Namespace == "UnityEngine"
            || p.DeclaringType.GetField("<" + p.Name + ">k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance) != null);
    }

    static void ShowChildren(Transform t, string indent)
    {
        foreach (Transform child in t)
        {
            Console.WriteLine(indent + "- " + child.name + (child.gameObject.activeSelf ? " (active)" : " (inactive)"));
            ShowChildren(child, indent + "  ");
        }
    }

    // Text for strings, numbers, bools, enums and the float structs (Vector2/3, Color); null for others.
    static string Format(object v, Type type)
    {
        if (type == typeof(string)) return v == null ? "null" : ((string)v).Replace("\n", "\\n");
        if (type == typeof(float) || type == typeof(double)) return ((IFormattable)v).ToString("0.###", Inv);
        if (type.IsPrimitive || type.IsEnum) return Convert.ToString(v, Inv);
        FieldInfo[] fs = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
        if (type.IsValueType && type.Namespace == "UnityEngine" && fs.Length > 0 && fs.All(f => f.FieldType == typeof(float)))
            return "(" + string.Join(", ", fs.Select(f => ((float)f.GetValue(v)).ToString("0.###", Inv))) + ")";
        return null;
    }
}
