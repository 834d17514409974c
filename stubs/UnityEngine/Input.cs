// Stand-in for Unity's Input and KeyCode (UnityEngine): the mouse and keys the host sets for a frame.
// No touches: the pointer is the mouse.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

    public static class Input
    {
        static bool down, up;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return 0; } }
        public static bool multiTouchEnabled { get; set; } = true;

        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }

        // Host: the pointer for the next frame; phase 0 press, 1 drag, 2 release.
        public static void SetMouse(Vector3 position, int phase)
        {
            mousePosition = position;
            down = phase == 0;
            up = phase == 2;
        }

        // Host: a key held during the next frame.
        public static void PressKey(KeyCode key) { keys.Add(key); }

        internal static void EndFrame()
        {
            down = up = false;
            keys.Clear();
        }
    }
}
