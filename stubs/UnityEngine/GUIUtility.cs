// Stand-in for Unity's GUIUtility (UnityEngine): the system copy buffer, kept in <data>/clipboard.txt (outside the game, as the system's is).
using System.IO;

namespace UnityEngine
{
    public static class GUIUtility
    {
        static string file { get { return Path.Combine(Application.persistentDataPath, "clipboard.txt"); } }

        public static string systemCopyBuffer
        {
            get { return File.Exists(file) ? File.ReadAllText(file) : ""; }
            set { File.WriteAllText(file, value); }
        }
    }
}
