// Stand-in for Unity's GameObject (UnityEngine): name, active state, layer, components, Find (a placeholder
// root when the scene has no such object) and SendMessage. Placeholders add the components asked of them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;        // a prefab from Resources: in no scene, never active
        internal bool keepOnLoad;   // DontDestroyOnLoad
        internal bool placeholder;  // stands for content that isn't written (see Engine)
        internal bool sceneObject;  // built from the host's scene table
        internal int depth;         // placeholder nesting, to stop filling fields

        public GameObject(string name)
        {
            this.name = name;
            sceneObject = Engine.building;
            var t = new Transform();
            t.gameObject = this;
            components.Add(t);
            Engine.roots.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy
        {
            get
            {
                Transform p = transform.parent;
                return activeSelf && (p == null ? !asset : p.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            activeSelf = value;
            if (value) Engine.Activate(this);
            else Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            // A scene's own objects get theirs once the whole scene is built (Engine.LoadNow).
            if ((placeholder || sceneObject && !Engine.building) && depth < Engine.PlaceholderDepth) Engine.FillFields(c);
            if (c is MonoBehaviour m && activeInHierarchy && !Engine.building) Engine.Awaken(m);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            if (placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) return AddComponent(type);
            if (placeholder && type == typeof(Collider2D)) return AddComponent(typeof(BoxCollider2D));
            return null;
        }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        // On a placeholder, a missing component is added to the object itself (as GetComponent does).
        public T GetComponentInChildren<T>()
        {
            T found = GetComponentsInChildren<T>().FirstOrDefault();
            return found == null && placeholder && activeInHierarchy ? GetComponent<T>() : found;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, found, includeInactive);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children) Collect(child.gameObject, found, includeInactive);
        }

        // The active object of that name; when none, a placeholder root (null for run-time "(Clone)" names).
        public static GameObject Find(string name)
        {
            GameObject go = Engine.FindObject(name, true);
            if (go != null || name.Contains("(Clone)")) return go;
            return new GameObject(name) { placeholder = true };
        }

        // Calls the method on every MonoBehaviour of the object, with the value when it takes one.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToArray())
                received |= Engine.Call(m, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
