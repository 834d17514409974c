// Stand-in for Unity's Camera and Screen (UnityEngine): an orthographic camera mapping the 1280x720
// screen to the world around its position.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static float dpi { get { return 320f; } }
    }

    public class Camera : Behaviour
    {
        float? aspectSet;

        public float orthographicSize { get; set; } = 5f;
        public RenderTexture targetTexture { get; set; }

        public float aspect
        {
            get { return aspectSet ?? (float)Screen.width / Screen.height; }
            set { aspectSet = value; }
        }

        // The enabled camera on "Main Camera", else the first enabled one, else a placeholder "Main Camera".
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (GameObject root in Engine.roots.ToArray())
                    foreach (Camera c in root.GetComponentsInChildren<Camera>())
                    {
                        if (!c.enabled) continue;
                        if (c.name == "Main Camera") return c;
                        if (first == null) first = c;
                    }
                // Unity matches the MainCamera tag rather than the object's name, and gives null
                // when no such camera exists instead of a placeholder.
                return first ?? GameObject.Find("Main Camera").GetComponent<Camera>();
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3(c.x + (position.x / Screen.width * 2f - 1f) * w,
                c.y + (position.y / Screen.height * 2f - 1f) * h, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3(((position.x - c.x) / w + 1f) / 2f * Screen.width,
                ((position.y - c.y) / h + 1f) / 2f * Screen.height, position.z - c.z);
        }
    }
}
